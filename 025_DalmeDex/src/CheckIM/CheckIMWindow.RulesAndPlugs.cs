/*
 * Builds and edits the rule queries and reports shown in the CheckIM panel. Model objects that are
 * not IFC objects are added to a rule query as serialized geometry, a property dictionary and an
 * optional center line, all keyed by object handle. Rule and report dictionaries on ActiveDocRep
 * are kept in step with the export button states. Serialized objects are packed into JSON array
 * blocks of limited length. Fixed small geometries (a unit segment and a box) can be serialized
 * once and reused for every object. Three nullable flags, set from the combo box's rule and side,
 * decide which object classes pass the collection filter.
 */
namespace DalmeDex.CheckIM
{
    using MbCartPoint3D = BelneNor.MbCartPoint3D; using MbSolid = BelneNor.MbSolid; using MbWireFrame = BelneNor.MbWireFrame; using MbCurve3D = BelneNor.MbCurve3D; using MbRefItem = BelneNor.MbRefItem; using MbSNameMaker = BelneNor.MbSNameMaker; using MbLoftedCurvesShellParams = BelneNor.MbLoftedCurvesShellParams;
    using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
    using WriterC3D = BelneNor.WriterMELROZO;
    using IFC;

    using Pelvira;
    using Pelvira.AplicationServices; using Pelvira.ApplicationServices;
    using Pelvira.CustomObjectBase;
    using Pelvira.DatabaseServices;
    using Pelvira.DatabaseServices.StandardObjects;
    using Pelvira.DataServices;
    using Pelvira.Geometry;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

    using BelneNor;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Media.Media3D;

    using winforms = System.Windows.Forms;

    /// <summary>
    /// Класс интерфейса пользователя ("viewmodel" по шаблону MVVM) для работы плагина CheckIM.
    /// </summary>
    public partial class CheckIMWindow : UserControl, IStyleConnector
    {
        /// <summary>
        /// Adds one non-IFC object to the left or right side of a rule. Nothing happens, not even a
        /// property refresh, if the object is not in ActiveDocRep.CheckableNotIfcObjects or its
        /// handle is already on that side. Flat wireframe geometry is tried first, then a solid.
        /// The handle is recorded on the side only when some geometry bytes were obtained.
        /// </summary>
        private void AddNotIfcObjectToRule(McObjectId objectId,
            RuleClasses.JsRuleQuery jsRQ,
            bool isLeft, bool isNeedToAddCenterLines, bool isSelectedFromModel, bool isUsePlugs = false)
        {
            if (objectId.IsNull || jsRQ == null || ActiveDocRep == null
                || !ActiveDocRep.CheckableNotIfcObjects.Contains(objectId))
                return;

            var handle = objectId.Handle;
            var propSource = (isLeft ? jsRQ.NotIfcObjectIdsLeft : jsRQ.NotIfcObjectIdsRight);
            if (!propSource.Contains(handle))
            {
                byte[] wireFrameWithMbCurve3DByteArray = null;
                List<string> polyline3dStrings = null;

                // Flat geometry is read for an explicit model selection or when the side's flat
                // geometry flag is set.
                if ((isSelectedFromModel || (isLeft ? jsRQ.IsCheckFlatGeometryLeft : jsRQ.IsCheckFlatGeometryRight)))
                {
                    // Plug data is used only when both plug fields exist, so the wireframe bytes
                    // and polyline strings always come from the same source.
                    if (isUsePlugs && m_wireFramePlugByteArray != null && m_polyline3dStringsPlug != null)
                    {
                        wireFrameWithMbCurve3DByteArray = m_wireFramePlugByteArray;
                        polyline3dStrings = m_polyline3dStringsPlug;
                    }

                    // A DbGeometry object is converted directly. Other objects fall through to the
                    // next step, which starts from the object id.
                    if (wireFrameWithMbCurve3DByteArray == null && polyline3dStrings == null
                        && McObjectManager.GetObject(objectId) is DbGeometry dbGeometry)
                    {
                        GetMbWireFrameWithMbCurve3DByteArray(
                            dbGeometry,
                            out wireFrameWithMbCurve3DByteArray,
                            out polyline3dStrings);
                    }

                    if (wireFrameWithMbCurve3DByteArray == null && polyline3dStrings == null)
                    {
                        GetMbWireFrameWithMbCurves3DByteArray(
                            objectId,
                            out wireFrameWithMbCurve3DByteArray,
                            out polyline3dStrings);
                    }
                }

                // A solid is built only when flat geometry gave no bytes and the object was chosen
                // from the model or the side's "other objects" flag is set.
                if (wireFrameWithMbCurve3DByteArray == null
                    && (isSelectedFromModel
                    || (isLeft ? jsRQ.IsCheckOtherObjectsLeft : jsRQ.IsCheckOtherObjectsRight)))
                {
                    if (isUsePlugs && m_solidPlugByteArray != null)
                    {
                        wireFrameWithMbCurve3DByteArray = m_solidPlugByteArray;
                    }
                    else
                    {
                        wireFrameWithMbCurve3DByteArray = GetMbSolidByteArray(objectId);
                    }
                }

                if (wireFrameWithMbCurve3DByteArray != null)
                {
                    // NotIfcObjects is shared by both sides and is keyed only by handle. An object
                    // already stored from the other side keeps its first geometry, and only this
                    // side's handle set grows.
                    propSource.Add(handle);

                    if (!jsRQ.NotIfcObjects.ContainsKey(handle))
                    {
                        jsRQ.NotIfcObjects.Add(
                            handle,
                            new NotIfcObject(
                                handle,
                                objectId.ClassName,
                                wireFrameWithMbCurve3DByteArray,
                                polyline3dStrings));
                    }

                    // These flags record that the side holds a model selection.
                    // ClearSelectFromModel resets them.
                    if (isSelectedFromModel)
                    {
                        if (isLeft)
                        {
                            jsRQ.IsNotIfcObjectsSelectedLeft = true;
                        }
                        else
                        {
                            jsRQ.IsNotIfcObjectsSelectedRight = true;
                        }
                    }
                }

                // Properties are refreshed for every newly seen handle, even when no geometry
                // bytes were produced. Center lines are added only for model selections or when
                // the caller asks for them.
                AddNotIfcObjectPropertiesToRule(handle, jsRQ);
                if (isSelectedFromModel || isNeedToAddCenterLines)
                {
                    AddNotIfcObjectCenterLineToRule(handle, jsRQ);
                }
            }
        }

        /// <summary>
        /// Stores a center line as six doubles: start X, Y, Z, then end X, Y, Z. For example, a
        /// line from (0,0,0) to (5,0,2) gives {0,0,0,5,0,2}. Only DbLine objects and custom objects
        /// whose primitive is a curve produce one. A handle that already has a center line keeps
        /// its first value.
        /// </summary>
        private void AddNotIfcObjectCenterLineToRule(long handle, RuleClasses.JsRuleQuery jsRQ)
        {
            if (jsRQ != null && handle > 0
                && !jsRQ.NotIfcObjectsCenterLines.ContainsKey(handle))
            {
                McObjectId objId = McObjectId.FromHandle(handle);
                if (!objId.IsNull)
                {
                    Point3d p1 = new Point3d();
                    Point3d p2 = new Point3d();
                    bool isGetCurvePoints = false;
                    McObject mcObject = objId.GetObject();
                    if (mcObject is DbLine mcDbLine)
                    {
                        p1 = mcDbLine.StartPoint;
                        p2 = mcDbLine.EndPoint;
                        isGetCurvePoints = true;
                    }
                    else
                    {
                        McCustomBase mcCustomBase = objId.GetObjectOfType<McCustomBase>();
                        if (mcCustomBase != null)
                        {
                            EntityGeometry geom = mcCustomBase.GetAsPrimitive();
                            if (geom != null)
                            {
                                Curve3d cv = geom.AsCurve();
                                if (cv != null)
                                {
                                    p1 = cv.StartPoint;
                                    p2 = cv.EndPoint;
                                    isGetCurvePoints = true;
                                }
                            }
                        }
                    }

                    // A default Point3d is never stored, because the flag is set only after both
                    // end points were read from a real curve.
                    if (isGetCurvePoints)
                    {
                        jsRQ.NotIfcObjectsCenterLines.Add(
                            handle,
                            new double[] { p1.X, p1.Y, p1.Z, p2.X, p2.Y, p2.Z });
                    }
                }
            }
        }

        /// <summary>
        /// Collects every property of the object, for each property type in m_propertyTypes, into a
        /// name-to-text dictionary. It then stores that dictionary for the handle, replacing any
        /// earlier one, so calling it again refreshes the values.
        /// </summary>
        private void AddNotIfcObjectPropertiesToRule(long handle, RuleClasses.JsRuleQuery jsRQ)
        {
            if (handle > 0 && jsRQ != null)
            {
                McObjectId mcObjId = McObjectId.FromHandle(handle);
                if (!mcObjId.IsNull)
                {
                    McObject mcObject = McObjectManager.GetObject(mcObjId);
                    if (mcObject != null)
                    {
                        McDbEntity mcDbEntity = mcObject.Cast<McDbEntity>();
                        if (mcDbEntity != null)
                        {
                            var dictProps = new Dictionary<string, string>();
                            // Types are read in the order of m_propertyTypes. When two types have
                            // the same display name, the first value read is kept. Entries with a
                            // null name or a null converted value are skipped.
                            foreach (var propType in m_propertyTypes)
                            {
                                Pelvira.McProperties mcProps = mcDbEntity.GetProperties(propType);
                                if (mcProps != null)
                                {
                                    foreach (McProperty mcProp in mcProps)
                                    {
                                        string key = mcProp.DisplayName;
                                        if (key != null)
                                        {
                                            string value = Utils.ConvertToString(mcProp.GetValue());
                                            if (value != null && !dictProps.ContainsKey(key))
                                            {
                                                dictProps.Add(key, value);
                                            }
                                        }
                                    }
                                }
                            }

                            if (jsRQ.NotIfcObjectsProperties.ContainsKey(handle))
                            {
                                jsRQ.NotIfcObjectsProperties[handle] = dictProps;
                            }
                            else
                            {
                                jsRQ.NotIfcObjectsProperties.Add(handle, dictProps);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings the report panel tab to the front. It does nothing when there is no tab manager
        /// or no panel wrapper that is an IMgdBaseDialog.
        /// </summary>
        private void ActivateReportPanel()
        {
            McTabManager tabManager = McContext.GetTabManager();
            if (tabManager != null
                && Initializer.CheckIMReportPanelInstance != null
                && Initializer.CheckIMReportPanelInstance.PanelWrapper is
                IMgdBaseDialog iMgdBaseDialog)
            {
                tabManager.Activate(iMgdBaseDialog);
            }
        }

        /// <summary>
        /// Only a folder that has a parent enters rename mode, so a top-level folder cannot be
        /// renamed this way.
        /// </summary>
        private void BeginFolderRename()
        {
            if (treeView.SelectedItem is RuleClasses.JsRuleQuery && ((RuleClasses.JsRuleQuery)treeView.SelectedItem).IsFolder
                && ((RuleClasses.JsRuleQuery)treeView.SelectedItem).Parent != null)
            {
                ((RuleClasses.JsRuleQuery)treeView.SelectedItem).IsFolderEditMode = true;
            }
        }

        /// <summary>
        /// Writes the check box state to IsEnabled of the rule bound to that check box.
        /// </summary>
        private void CheckBoxIsRuleEnabledCheckedChanged(object sender, RoutedEventArgs e, bool isCheckded)
        {
            if (sender is CheckBox checkBox && checkBox.DataContext is RuleClasses.JsRuleQuery)
            {
                ((RuleClasses.JsRuleQuery)checkBox.DataContext).IsEnabled = isCheckded;
            }
        }

        /// <summary>
        /// Handles a change of the input-set combo box on one side. The previous choice is undone,
        /// then the side's rules combo box is refreshed. Sibling controls are found in the parent
        /// grid by base name plus "Left" or "Right". m_isComboBoxInputSetInitializing stays true
        /// for the whole handler and is cleared in finally, even when an exception is caught and
        /// logged.
        /// </summary>
        private void ComboBoxInputSetSelectionChanged(
            object sender,
            SelectionChangedEventArgs e,
            bool isLeft)
        {
            try
            {
                m_isComboBoxInputSetInitializing = true;

                if (sender is ComboBox comboBox && comboBox.Parent is Grid parentGrid)
                {
                    string strLeftRight = isLeft ? "Left" : "Right";
                    // Only a change that removes exactly one item is treated as leaving the
                    // previous choice.
                    if (e != null && e.RemovedItems != null && e.RemovedItems.Count == 1)
                    {
                        object removedItem = e.RemovedItems[0];
                        // Leaving "Select" drops the side's model selection, updates the count
                        // shown on the select button and marks the document as changed.
                        if (removedItem is KeyValuePair<string, string> && ((KeyValuePair<string, string>)removedItem).Key == "Select")
                        {
                            string strNameButtonSelectFromModel = "buttonSelectFromModel";
                            string strNameComplete = strNameButtonSelectFromModel + strLeftRight;
                            object namedElement = parentGrid.FindName(strNameComplete);
                            if (namedElement is Button buttonSelectFromModel && buttonSelectFromModel.DataContext is RuleClasses.JsRuleQuery)
                            {
                                RuleClasses.JsRuleQuery jsRQ = (RuleClasses.JsRuleQuery)buttonSelectFromModel.DataContext;
                                ClearSelectFromModel(jsRQ, isLeft);
                                ShowObjectsCountInButton(buttonSelectFromModel, isLeft);
                                Initializer.SetDocumentChangedByCheckIMPanels();
                            }
                        }
                        else if (removedItem is KeyValuePair<string, string> && ((KeyValuePair<string, string>)removedItem).Key == "Check")
                        {
                            string strNameStackPanelCheck = "stackPanelCheck";
                            string strNameComplete = strNameStackPanelCheck + strLeftRight;
                            object namedElement = parentGrid.FindName(strNameComplete);
                            if (namedElement is StackPanel stackPanelCheck && stackPanelCheck.DataContext is RuleClasses.JsRuleQuery)
                            {
                                RuleClasses.JsRuleQuery jsRQ = (RuleClasses.JsRuleQuery)stackPanelCheck.DataContext;
                                if (isLeft)
                                {
                                    jsRQ.InputSetCheckGuidLeft = null;
                                }
                                else
                                {
                                    jsRQ.InputSetCheckGuidRight = null;
                                }
                            }
                        }
                    }

                    string strNameComboBoxRules = "comboBoxRules";
                    string strNameComboBoxRulesComplete = strNameComboBoxRules + strLeftRight;
                    object objComboBoxRules = parentGrid.FindName(strNameComboBoxRulesComplete);
                    if (objComboBoxRules is ComboBox)
                    {
                        // The refresh runs only when a rules combo box with the composed name
                        // exists in the same grid.
                        UpdateComboBoxRulesItemsSource(sender, isLeft);
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            finally
            {
                m_isComboBoxInputSetInitializing = false;
            }
        }

        /// <summary>
        /// Copies the chosen string value into SelectLeft or SelectRight. Values that are not
        /// strings are ignored.
        /// </summary>
        private void ComboBoxSelectSelectionChanged(
            object sender,
            SelectionChangedEventArgs e,
            bool isLeft)
        {
            if (sender is ComboBox comboBox && comboBox.DataContext is RuleClasses.JsRuleQuery)
            {
                if (comboBox.SelectedValue is string)
                {
                    string value = comboBox.SelectedValue.ToString();
                    RuleClasses.JsRuleQuery jsRuleQuery = (RuleClasses.JsRuleQuery)comboBox.DataContext;
                    if (isLeft)
                    {
                        jsRuleQuery.SelectLeft = value;
                    }
                    else
                    {
                        jsRuleQuery.SelectRight = value;
                    }
                }
            }
        }

        private void ComboBoxWhichSelectionChanged(
            object sender,
            SelectionChangedEventArgs e,
            bool isLeft)
        {
            if (sender is ComboBox comboBox && comboBox.DataContext is RuleClasses.JsRuleQuery)
            {
                RuleClasses.JsRuleQuery jsRuleQuery = (RuleClasses.JsRuleQuery)comboBox.DataContext;
                if (comboBox.SelectedValue is string)
                {
                    string stringValue = comboBox.SelectedValue.ToString();
                    // When the rule selects pairs, a choice on either side is written to both
                    // sides so they stay equal.
                    bool isSelectPairs = jsRuleQuery.IsSelectPairs();
                    if (isLeft)
                    {
                        jsRuleQuery.WhichLeft = stringValue;
                        if (isSelectPairs)
                        {
                            jsRuleQuery.WhichRight = stringValue;
                        }
                    }
                    else
                    {
                        jsRuleQuery.WhichRight = stringValue;
                        if (isSelectPairs)
                        {
                            jsRuleQuery.WhichLeft = stringValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the system name, the single-list flag and the parameters from a template into a
        /// rule. Clearing first makes the template's parameters replace the rule's parameters
        /// instead of adding to them. Any parameter whose copy is not a JsRuleQueryParameter is
        /// dropped.
        /// </summary>
        private void ConfigureRule(
            RuleClasses.JsRuleQuery jsRQ,
            RuleClasses.JsRuleQueryTemplate jsRQT)
        {
            if (jsRQ == null || jsRQT == null)
            {
                return;
            }

            jsRQ.SysName = jsRQT.SysName;
            jsRQ.IsSingleObjectList = jsRQT.IsSingleObjectList;
            jsRQ.Parameters.Clear();
            foreach (RuleClasses.JsRuleQueryParameter jsParameter in jsRQT.Parameters)
            {
                var parameterCopy = Utils.CreateObjectCopy(jsParameter);
                if (parameterCopy is RuleClasses.JsRuleQueryParameter)
                {
                    jsRQ.Parameters.Add((RuleClasses.JsRuleQueryParameter)parameterCopy);
                }
            }
        }

        /// <summary>
        /// Returns true only when a new rule guid was actually added. A null guid or a guid already
        /// present leaves the dictionary unchanged and returns false. Export is enabled only above
        /// one entry, as explained where rules are removed; for example, going from 1 to 2 entries
        /// enables it.
        /// </summary>
        private bool CheckIMRulesDictAdd(RuleClasses.JsRuleQuery jsRQ)
        {
            bool result = false;
            if (jsRQ != null && jsRQ.Guid != null && ActiveDocRep != null
                && ActiveDocRep.CheckIMRulesDict != null && !ActiveDocRep.CheckIMRulesDict.ContainsKey(jsRQ.Guid))
            {
                int oldCount = ActiveDocRep.CheckIMRulesDict.Count;
                ActiveDocRep.CheckIMRulesDict.Add(jsRQ.Guid, jsRQ);
                int newCount = ActiveDocRep.CheckIMRulesDict.Count;
                if (newCount - oldCount == 1)
                {
                    result = true;
                    ButtonStateProvider.ButtonState.ButtonRulesExportEnabled = newCount > 1;
                }
            }
            return result;
        }

        private bool CheckIMRulesDictRemove(RuleClasses.JsRuleQuery jsRQ)
        {
            bool result = false;
            // Remove returns false for an absent guid, so the method returns false and the export
            // state is not touched.
            if (jsRQ != null && ActiveDocRep != null
                && ActiveDocRep.CheckIMRulesDict != null && ActiveDocRep.CheckIMRulesDict.Remove(jsRQ.Guid))
            {
                result = true;
                ButtonStateProvider.ButtonState.ButtonRulesExportEnabled = ActiveDocRep.CheckIMRulesDict.Count > 1;   // единица скидывается из-за автоматического добавления объекта по-умолчанию
            }
            return result;
        }

        /// <summary>
        /// Returns true when the dictionary is empty after clearing, and then disables rule export.
        /// </summary>
        private bool CheckIMRulesDictClear()
        {
            bool result = false;
            if (ActiveDocRep != null && ActiveDocRep.CheckIMRulesDict != null)
            {
                ActiveDocRep.CheckIMRulesDict.Clear();
                if (!ActiveDocRep.CheckIMRulesDict.Any())
                {
                    result = true;
                    ButtonStateProvider.ButtonState.ButtonRulesExportEnabled = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Registers a report under its guid unless that guid is already present. New entries
        /// enable report export.
        /// </summary>
        private void CheckIMReportsDictAdd(string reportGuid, ReportClasses.JsReport report)
        {
            if (reportGuid != null && report != null && ActiveDocRep != null
                && ActiveDocRep.CheckIMReportsDict != null && !ActiveDocRep.CheckIMReportsDict.ContainsKey(reportGuid))
            {
                // Every check gets a view over its own entries.
                foreach (ReportClasses.JsReportCheck check in report.Checks)
                {
                    check.EntriesLCV = new ListCollectionView(check.Entries);
                }

                ActiveDocRep.CheckIMReportsDict.Add(reportGuid, report);
                ButtonStateProvider.ButtonState.ButtonReportsExportEnabled = true;
            }
        }

        /// <summary>
        /// Unlike rules, report export stays enabled while at least one report remains.
        /// </summary>
        private void CheckIMReportsDictRemove(string reportGuid)
        {
            if (reportGuid != null && ActiveDocRep != null
                && ActiveDocRep.CheckIMReportsDict != null && ActiveDocRep.CheckIMReportsDict.Remove(reportGuid))
            {
                ButtonStateProvider.ButtonState.ButtonReportsExportEnabled
                    = ActiveDocRep.CheckIMReportsDict.Any();
            }
        }

        private void CheckIMReportsDictClear()
        {
            if (ActiveDocRep != null && ActiveDocRep.CheckIMReportsDict != null)
            {
                ActiveDocRep.CheckIMReportsDict.Clear();
                ButtonStateProvider.ButtonState.ButtonReportsExportEnabled = false;
            }
        }

        /// <summary>
        /// Sets the three check flags from the rule and side that own the combo box. First the
        /// nearest visual parent whose DataContext is a rule query is found. Inside a ListView, the
        /// side is chosen by reference comparison with the right filter set's Filters, and any
        /// other list is treated as left. Inside a DataGrid, the grid must be bound to one of the
        /// two object type collections.
        /// </summary>
        private bool CheckFlagsUpdateByComboBox(ComboBox comboBox)
        {
            CheckFlagsReset();
            var objRuleQueryParent = Utils.GetVisualParentWidthDataContextOfType(
                comboBox,
                typeof(RuleClasses.JsRuleQuery));
            if (objRuleQueryParent is FrameworkElement fe && fe.DataContext is RuleClasses.JsRuleQuery jsRQ)
            {
                var lvParent = Utils.GetVisualParentOfType(
                    comboBox,
                    typeof(ListView));
                if (lvParent is ListView lv)
                {
                    if (lv.ItemsSource == jsRQ.FilterSetRight.Filters)
                    {
                        m_checkFlagIfc = new bool?(jsRQ.IsCheckIfcObjectsRight);
                        m_checkFlagFlat = new bool?(jsRQ.IsCheckFlatGeometryRight);
                        m_checkFlagOther = new bool?(jsRQ.IsCheckOtherObjectsRight);
                    }
                    else
                    {
                        m_checkFlagIfc = new bool?(jsRQ.IsCheckIfcObjectsLeft);
                        m_checkFlagFlat = new bool?(jsRQ.IsCheckFlatGeometryLeft);
                        m_checkFlagOther = new bool?(jsRQ.IsCheckOtherObjectsLeft);
                    }
                }
                else
                {
                    var dgParent = Utils.GetVisualParentOfType(
                        comboBox,
                        typeof(DataGrid));
                    if (dgParent is DataGrid dg)
                    {
                        // A DataGrid bound to neither collection leaves the flags null, and the
                        // method then returns false.
                        if (dg.ItemsSource == jsRQ.ObjectTypesCollectionLeft)
                        {
                            m_checkFlagIfc = new bool?(jsRQ.IsCheckIfcObjectsLeft);
                            m_checkFlagFlat = new bool?(jsRQ.IsCheckFlatGeometryLeft);
                            m_checkFlagOther = new bool?(jsRQ.IsCheckOtherObjectsLeft);
                        }
                        else if (dg.ItemsSource == jsRQ.ObjectTypesCollectionRight)
                        {
                            m_checkFlagIfc = new bool?(jsRQ.IsCheckIfcObjectsRight);
                            m_checkFlagFlat = new bool?(jsRQ.IsCheckFlatGeometryRight);
                            m_checkFlagOther = new bool?(jsRQ.IsCheckOtherObjectsRight);
                        }
                    }
                }
            }

            // Success needs all three flags. Anything less resets them, so
            // FilterConditionCheckFlags lets no item through.
            bool result = (m_checkFlagIfc != null) && (m_checkFlagFlat != null) && (m_checkFlagOther != null);
            if (!result)
            {
                CheckFlagsReset();
            }
            return result;
        }

        private void CheckFlagsReset()
        {
            m_checkFlagIfc = null;
            m_checkFlagFlat = null;
            m_checkFlagOther = null;
        }

        /// <summary>
        /// Appends one object to the open JSON array block, the last builder in sbBlocks. The
        /// object is serialized, optionally without the listed properties. Its JSON text is then
        /// serialized again as a JSON string, so it is stored quoted and escaped. sbBlocks must not
        /// be empty and its last builder must start with "[". This method never closes or stores
        /// the last open block.
        /// </summary>
        private void CreateBlockPart(object obj, List<string> ignoreProps,
            int maxBlockSymbolsCount,
            List<StringBuilder> sbBlocks, List<string> blocks)
        {
            if (obj == null || maxBlockSymbolsCount <= 0 || sbBlocks == null || blocks == null)
            {
                return;
            }

            string strSerializedProcessedObject = null;
            if (ignoreProps != null && ignoreProps.Any())
            {
                strSerializedProcessedObject = JsonConvert.SerializeObject(
                    obj,
                    new JsonSerializerSettings
                    {
                        ContractResolver = new JsonIgnorePropertiesContractResolver(ignoreProps),
                    });
            }
            else
            {
                strSerializedProcessedObject = JsonConvert.SerializeObject(obj);
            }

            if (!string.IsNullOrEmpty(strSerializedProcessedObject))
            {
                // Serializing a one-element list and stripping the outer brackets gives the
                // escaped, quoted form of the text, for example "{\"A\":1}".
                var sbStrSerializedProcessedObject = new StringBuilder(
                    JsonConvert.SerializeObject(
                        new List<string>() { strSerializedProcessedObject }));
                sbStrSerializedProcessedObject.Remove(0, 1);                             // Удаляю лишние квадратные скобки в начале строки.
                sbStrSerializedProcessedObject.Remove(sbStrSerializedProcessedObject.Length - 1, 1);    // Удаляю лишние квадратные скобки в конце строки.
                // The extra 2 leaves room for a comma and the closing bracket. With a limit of 20,
                // an open block of length 4 and an item of length 10: 4+10+2=16 fits, so a comma
                // and the item are added, giving length 15. A second item of length 10 gives
                // 15+10+2=27, so the block is closed and the item starts a new block.
                if (sbBlocks.Last().Length + sbStrSerializedProcessedObject.Length + 2 > maxBlockSymbolsCount)
                {
                    // В запись добавлять нельзя, заканчиваю достраивать строку блока.
                    sbBlocks.Last().Append("]");

                    // Блок строк считаю готовым до конструирования, сохраняю его в список готовых блоков.
                    blocks.Add(sbBlocks.Last().ToString());

                    // Следующую запись сразу делаю первой в новом блоке.
                    sbBlocks.Add(new StringBuilder("["));
                }
                else if (sbBlocks.Last().Length > 1)
                {
                    // В запись добавлять можно и это уже не первая запись в блоке.
                    sbBlocks.Last().Append(",");
                }

                // An item longer than the limit still goes into a block of its own, so such a
                // block can exceed maxBlockSymbolsCount.
                sbBlocks.Last().Append(sbStrSerializedProcessedObject);
            }
        }

        /// <summary>
        /// Builds a lofted shell through the curves of the object's exploded graphics. isECSExist
        /// is false here, so the default matrix passed with it is never applied. Exceptions are
        /// logged and give null.
        /// </summary>
        private MbSolid CreateSolidByObjectExplodedGraphics(McObjectId mcObjectId)
        {
            // Не работает для сжатой полилинии, размерных линий и пока возможно, для некоторых других объектов.
            MbSolid resMbSolid = null;
            try
            {
                var curves3D = new List<MbCurve3D>();
                Matrix3d ecs = new Matrix3d();
                foreach (EntityGeometry entityGeometry in McObjectManager.GetObjectExplodedGraphics(mcObjectId))
                {
                    MbCurve3D curve3D = ConvertEntityGeometryToMbCurve3D(entityGeometry, ecs, false);
                    if (curve3D != null)
                    {
                        curves3D.Add(curve3D);
                    }
                    else
                    {
                        // One element that is not a curve makes the whole conversion return null
                        // instead of lofting through fewer curves.
                        return null;
                    }
                }

                uint index = 0;
                ActionShell.LoftedShell(new MbLoftedCurvesShellParams(curves3D, new MbSNameMaker(), ref index), ref resMbSolid);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            return resMbSolid;
        }

        /// <summary>
        /// Serializes a wireframe made of a single segment from (0,0,0) to (1,0,0) with the C3D
        /// writer. The same bytes can then be reused for objects when plugs are used. Returns null
        /// if the segment cannot be built or writing fails.
        /// </summary>
        private byte[] CreateWireFramePlugByteArray()
        {
            byte[] resByteArray = null;
            try
            {
                MbCurve3D curve3D = null;
                var p1 = new MbCartPoint3D(0D, 0D, 0D);
                var p2 = new MbCartPoint3D(1D, 0D, 0D);
                MbResultType result = ActionCurve3d.Segment(
                    p1,
                    p2,
                    ref curve3D);

                if (result == MbResultType.rt_Success && curve3D != null)
                {
                    var mbMireFrame = new MbWireFrame(curve3D);
                    if (mbMireFrame != null)
                    {
                        using (var stream = new MemoryStream())
                        {
                            WriterC3D.WriteItem(mbMireFrame, stream);
                            resByteArray = stream.ToArray();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            return resByteArray;
        }

        /// <summary>
        /// Returns the string serialization of a one-segment Polyline3d from (0,0,0) to (1,0,0). On
        /// any failure it returns an empty list, not null.
        /// </summary>
        private List<string> CreatePolyline3dStringsPlug()
        {
            var resStrings = new List<string>();
            try
            {
                MbCurve3D curve3D = null;
                var p1 = new MbCartPoint3D(0, 0, 0);
                var p2 = new MbCartPoint3D(1, 0, 0);
                MbResultType result = ActionCurve3d.Segment(
                    p1,
                    p2,
                    ref curve3D);

                // The modeler segment is used here only as a success check; the polyline is built
                // separately from a Line3d with the same end points.
                if (result == MbResultType.rt_Success && curve3D != null)
                {
                    var polyline3d = new Polyline3d(new Line3d(new Point3d(0, 0, 0), new Point3d(1, 0, 0)));
                    if (polyline3d != null)
                    {
                        string stringSerialization = polyline3d.SerializeToString();
                        if (!string.IsNullOrWhiteSpace(stringSerialization))
                        {
                            resStrings.Add(stringSerialization);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            return resStrings;
        }

        /// <summary>
        /// Builds a block solid from four points and serializes it with the C3D writer for reuse as
        /// the solid plug. Returns null if no solid is produced or writing throws.
        /// </summary>
        private byte[] CreateSolidPlugByteArray()
        {
            byte[] resByteArray = null;
            try
            {
                // Создаю параллелепипед.
                MbCartPoint3D_StdVector points = new MbCartPoint3D_StdVector();
                // The first point is a corner at (-1,-1,-1). The other three lie on edges along X,
                // Y and Z from that corner, each edge 2 long.
                points.Add(new MbCartPoint3D(-1, -1, -1));
                points.Add(new MbCartPoint3D(1, -1, -1));
                points.Add(new MbCartPoint3D(-1, 1, -1));
                points.Add(new MbCartPoint3D(-1, -1, 1));

                ElementaryShellType type = ElementaryShellType.et_Block;
                var sNameMaker = new MbSNameMaker(
                    0,
                    MbSNameMaker.ESides.SideNone,
                    0);
                var results = new MbElementarySolidResults();

                ActionSolid.ElementarySolid(
                    new MbElementarySolidParams(
                        ref type,
                        points,
                        sNameMaker),
                    results);
                MbSolid resultSolid = results.GetResultSolid();
                if (resultSolid != null)
                {
                    using (var stream = new MemoryStream())
                    {
                        WriterC3D.WriteItem(resultSolid, stream);
                        resByteArray = stream.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            return resByteArray;
        }

        /// <summary>
        /// Drops one side's model selection: its IFC ids, its non-IFC handles and its selected
        /// flag.
        /// </summary>
        private void ClearSelectFromModel(RuleClasses.JsRuleQuery jsRQ, bool isLeft)
        {
            if (jsRQ == null)
            {
                return;
            }

            var ifcObjs = isLeft ? jsRQ.IfcObjectIdsLeft : jsRQ.IfcObjectIdsRight;
            HashSet<long> otherObjs = isLeft ? jsRQ.NotIfcObjectIdsLeft : jsRQ.NotIfcObjectIdsRight;
            ifcObjs.Clear();
            otherObjs.Clear();
            // The center line dictionary is not split by side, so center lines of both sides are
            // cleared. NotIfcObjects and NotIfcObjectsProperties are left as they are.
            jsRQ.NotIfcObjectsCenterLines.Clear();

            if (isLeft)
            {
                jsRQ.IsNotIfcObjectsSelectedLeft = false;
            }
            else
            {
                jsRQ.IsNotIfcObjectsSelectedRight = false;
            }
        }

        /// <summary>
        /// Converts a geometry element to a modeler curve through a native pointer. The curve is
        /// cloned before any transform, so the entity's own geometry is left unchanged. The result
        /// is null when the element is not a curve or the pointer is zero.
        /// </summary>
        private unsafe MbCurve3D ConvertEntityGeometryToMbCurve3D(EntityGeometry entityGeometry, Matrix3d ecs, bool isECSExist)
        {
            MbCurve3D resMbCurve3D = null;
            if (entityGeometry != null)
            {
                var curve3d = entityGeometry.AsCurve();
                if (curve3d != null)
                {
                    object curveClone = curve3d.Clone();
                    if (curveClone is Curve3d curve3DTemp)
                    {
                        if (isECSExist)
                        {
                            curve3DTemp.TransformBy(ecs);
                        }

                        IntPtr curve3dPtr = curve3DTemp.To3dModelerCurve();
                        if (curve3dPtr != IntPtr.Zero)
                        {
                            resMbCurve3D = new MbCurve3D((MbRefItem*)(void*)curve3dPtr);
                        }
                    }
                }
            }

            return resMbCurve3D;
        }

        /// <summary>
        /// Filter predicate for collection items. An item passes only when the flag for its object
        /// class is true, and a null flag counts as false. With the flags reset, or for any other
        /// class, nothing passes.
        /// </summary>
        private bool FilterConditionCheckFlags(FilteringCollectionItem item)
        {
            bool result = false;
            if (item != null)
            {
                if ((item.ObjectClass == ObjectClass.Ifc && (m_checkFlagIfc.GetValueOrDefault()))
                || (item.ObjectClass == ObjectClass.Flat && (m_checkFlagFlat.GetValueOrDefault()))
                || (item.ObjectClass == ObjectClass.Other && (m_checkFlagOther.GetValueOrDefault())))
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
