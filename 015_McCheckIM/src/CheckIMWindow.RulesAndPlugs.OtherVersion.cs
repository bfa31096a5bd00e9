/*
 * Builds and maintains the rule queries that drive model checking in a WPF control. For a rule's
 * left or right side, it attaches model objects that are not part of the IFC model, keyed by
 * handle, together with their serialized geometry, properties and centre lines. The geometry is
 * wireframe bytes plus polyline strings, or solid bytes, or prebuilt plug arrays when requested.
 * The same code keeps the active document repository's rule and report dictionaries in step with
 * the enabled state of the export buttons, and reacts to check box and combo box changes in the
 * rule editor. It also fills the shared m_checkFlag* fields that FilterConditionCheckFlags reads,
 * and packs serialized JSON into length-limited array blocks.
 */
using McCheckIM.ReportClasses;
using McCheckIM.RuleClasses;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.McProperties;
using Pelvira.Runtime;
using BelneNor;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace McCheckIM
{
    /// <summary>
    /// Логика взаимодействия для CheckIMWindow.xaml
    /// </summary>
    public partial class CheckIMWindow : UserControl
    {
        #region Private methods

        /// <summary>
        /// Добавляет представление объекта, не являющего частью ИМ, в правило выбора объектов.
        /// </summary>
        /// <param name="objectId">Идентификатор объекта.</param>
        /// <param name="jsRQ">Правило выбора объектов.</param>
        /// <param name="isLeft">Это левый запрос правила?</param>
        /// <param name="isNeedToAddCenterLines">Нужно ли обязательно добавлять центральные линии?</param>
        /// <param name="isSelectedFromModel">Был ли он выбран из модели с помощью McUserInput.AcquirePoints(...)?</param>
        /// <param name="isUsePlugs">Нужно ли использовать для оттестирования заглушки, а не полные объекты?</param>
        private void AddNotIfcObjectToRule(McObjectId objectId, JsRuleQuery jsRQ, bool isLeft, bool isNeedToAddCenterLines = false, bool isSelectedFromModel = false, bool isUsePlugs = false)
        {
            // Returns with no change for a null id, a missing rule or repository, or an object
            // absent from CheckableNotIfcObjects. Only objects the repository lists as checkable
            // can be attached to a rule.
            if (objectId.IsNull || jsRQ == null || ActiveDocRep == null || !ActiveDocRep.CheckableNotIfcObjects.Contains(objectId)) return;

            // Every rule collection is keyed by the handle rather than the id. The rule can hold
            // plain numbers, and they are resolved back with McObjectId.FromHandle in the other
            // methods here.
            long handle = objectId.Handle;

            // Picks the handle set of the requested side. The same set gets the handle below once
            // geometry has been obtained.
            HashSet<long> ids = isLeft ?
                jsRQ.NotIfcObjectIdsLeft :
                jsRQ.NotIfcObjectIdsRight;

            // A handle already present for this side is skipped entirely, including the property
            // and centre line updates at the end.
            if (!ids.Contains(handle))
            {
                byte[] byteArray = null;
                List<string> polyline3dStrings = null;

                // Wireframe geometry is produced when the object was picked from the model, or
                // when this side checks flat geometry. Either condition is enough.
                bool isCheckFlatGeometryAndIsSelectedFromModel = 
                    isSelectedFromModel || 
                    (isLeft ? 
                    jsRQ.IsCheckFlatGeometryLeft : 
                    jsRQ.IsCheckFlatGeometryRight);

                if (isCheckFlatGeometryAndIsSelectedFromModel)
                {
                    // Plugs are used only when both plug fields are prepared. If either is null,
                    // real geometry is computed below instead.
                    if (isUsePlugs && m_wireFramePlugByteArray != null && m_polyline3dStringsPlug != null)
                    {
                        byteArray = m_wireFramePlugByteArray;
                        polyline3dStrings = m_polyline3dStringsPlug;
                    }
                    // First tries the object as DbGeometry. Both out values are tested again
                    // afterwards, because the conversion may leave them null.
                    if (byteArray == null && polyline3dStrings == null)
                    {
                        DbGeometry? dbGeometry = McObjectManager.GetObject(objectId) as DbGeometry;
                        if (dbGeometry != null)
                        {
                            GetMbWireFrameWithMbCurve3DByteArray(dbGeometry, out byteArray, out polyline3dStrings);
                        }
                    }
                    // Second attempt, working from the object id, when the DbGeometry route gave
                    // neither bytes nor strings. This also covers objects that are not DbGeometry.
                    if (byteArray == null && polyline3dStrings == null)
                    {
                        GetMbWireFrameWithMbCurves3DByteArray(objectId, out byteArray, out polyline3dStrings);
                    }
                }
                // A solid is attempted only while byteArray is still null, so a successful
                // wireframe prevents a solid even when this side also checks other objects.
                // Polyline strings obtained without bytes are kept and stored with the solid
                // bytes.
                bool isCheckOtherObjectsAndIsSelectedFromModel = isSelectedFromModel || (isLeft ? jsRQ.IsCheckOtherObjectsLeft : jsRQ.IsCheckOtherObjectsRight);
                if (byteArray == null && isCheckOtherObjectsAndIsSelectedFromModel)
                {
                    // The solid plug depends only on its own array, independently of the wireframe
                    // plug fields.
                    if (isUsePlugs && m_solidPlugByteArray != null)
                    {
                        byteArray = m_solidPlugByteArray;
                    }
                    else
                    {
                        byteArray = GetMbSolidByteArray(objectId);
                    }
                }
                // The handle enters the side set only when some geometry bytes exist. An object
                // that yielded nothing stays unmarked, so a later call tries it again.
                if (byteArray != null)
                {
                    ids.Add(handle);
                    // NotIfcObjects is shared by both sides, so an object already stored for the
                    // other side keeps its existing entry and geometry.
                    if (!jsRQ.NotIfcObjects.ContainsKey(handle))
                    {
                        jsRQ.NotIfcObjects.Add(handle, new NotIfcObject(handle, objectId.ClassName, byteArray, polyline3dStrings));
                    }
                    // Only interactive picks set the per-side "selected" flag, which
                    // ClearSelectFromModel resets.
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

                // Properties are refreshed for every handle that was new to this side, even when
                // no geometry was produced and the handle was not added.
                AddNotIfcObjectPropertiesToRule(handle, jsRQ);

                // Centre lines are stored for model picks, or when the caller demands them through
                // isNeedToAddCenterLines.
                if (isSelectedFromModel || isNeedToAddCenterLines)
                {
                    AddNotIfcObjectCenterLineToRule(handle, jsRQ);
                }
            }
        }

        /// <summary>
        /// Добавляет центральные линии объекта, не являющегося частью ИМ, в правило выбора объектов.
        /// </summary>
        /// <param name="handle">Хэндл.</param>
        /// <param name="jsRQ">Правило выбора объектов.</param>
        private void AddNotIfcObjectCenterLineToRule(long handle, JsRuleQuery jsRQ)
        {
            // Skips handles of zero or less, and handles that already have a centre line. The
            // first stored line stays until ClearSelectFromModel clears the dictionary.
            if (jsRQ != null && handle > 0 && !jsRQ.NotIfcObjectsCenterLines.ContainsKey(handle))
            {
                McObjectId objectId = McObjectId.FromHandle(handle);
                if (!objectId.IsNull)
                {
                    Point3d p1 = new Point3d();
                    Point3d p2 = new Point3d();
                    bool result = false;
                    McObject? mcObject = objectId.GetObject();
                    // A DbLine supplies its endpoints directly. Any other object must be an
                    // McCustomBase whose primitive converts to a curve; otherwise result stays
                    // false.
                    if (mcObject is DbLine)
                    {
                        DbLine dbLine = (DbLine)mcObject;
                        p1 = dbLine.StartPoint;
                        p2 = dbLine.EndPoint;
                        result = true;
                    }
                    else
                    {
                        McCustomBase mcCustomBase = objectId.GetObjectOfType<McCustomBase>();
                        if (mcCustomBase != null)
                        {
                            EntityGeometry? entityGeometry = mcCustomBase.GetAsPrimitive();
                            if (entityGeometry != null)
                            {
                                Curve3d? curve3d = entityGeometry.AsCurve();
                                if (curve3d != null)
                                {
                                    p1 = curve3d.StartPoint;
                                    p2 = curve3d.EndPoint;
                                    result = true;
                                }
                            }
                        }
                    }
                    // Stored as six doubles: start X, Y, Z, then end X, Y, Z. For example, a line
                    // from (0,0,0) to (10,0,5) gives [0,0,0,10,0,5]. Objects matching neither case
                    // get no entry.
                    if (result)
                    {
                        jsRQ.NotIfcObjectsCenterLines.Add(handle, new double[] { p1.X, p1.Y, p1.Z, p2.X, p2.Y, p2.Z });
                    }
                }
            }
        }

        /// <summary>
        /// Добавляет свойства объекта, не являющегося частью ИМ, в правило выбора объектов.
        /// </summary>
        /// <param name="handle">Хэндл.</param>
        /// <param name="jsRQ">Правило выбора объектов.</param>
        private void AddNotIfcObjectPropertiesToRule(long handle, JsRuleQuery? jsRQ = null)
        {
            // Non-positive handles, a missing rule, unresolvable ids and objects that are not
            // McDbEntity all leave the rule untouched.
            if (handle <= 0 || jsRQ == null) return;
            McObjectId objectId = McObjectId.FromHandle(handle);
            if (objectId.IsNull) return;
            McObject? mcObject = McObjectManager.GetObject(objectId);
            if (mcObject == null) return;
            McDbEntity? entity = mcObject.Cast<McDbEntity>();
            if (entity == null) return;

            // Maps property display names to string values, gathered over every property type
            // listed in m_propertyTypes.
            Dictionary<string, string> dict = new Dictionary<string, string>();

            foreach (var type in m_propertyTypes)
            {
                McProperties? mcProperties = entity.GetProperties(type);
                if (mcProperties != null)
                {
                    foreach (McProperty mcProperty in mcProperties)
                    {
                        if (mcProperty.DisplayName is string key)
                        {
                            string? val = DalmeDex.Utils.ConvertToString(mcProperty.GetValue());
                            // The first type in m_propertyTypes that supplies a given display name
                            // wins, and later duplicates are ignored. Properties whose value
                            // converts to null are left out.
                            if (val != null && !dict.ContainsKey(key))
                            {
                                dict.Add(key, val);
                            }
                        }
                    }
                }
            }
            // Replaces any earlier dictionary for the handle, so repeated calls refresh the
            // properties rather than merge them.
            if (jsRQ.NotIfcObjectsProperties.ContainsKey(handle))
            {
                jsRQ.NotIfcObjectsProperties[handle] = dict;
            }
            else
            {
                jsRQ.NotIfcObjectsProperties.Add(handle, dict);
            }
        }

        /// <summary>
        /// Активирует панель отчетов о проверке ИМ.
        /// </summary>
        private void ActivateReportPanel()
        {
            // Does nothing unless a tab manager exists and the report panel's wrapper is an
            // IMgdBaseDialog.
            McTabManager tabManager = McContext.GetTabManager();
            if (tabManager != null &&
                Initializer.CheckIMReportPanelInstance != null &&
                Initializer.CheckIMReportPanelInstance.PanelWrapper is IMgdBaseDialog)
            {
                tabManager.Activate((IMgdBaseDialog)Initializer.CheckIMReportPanelInstance.PanelWrapper);
            }
        }

        /// <summary>
        /// Начинает режим редактирования для переименования папки.
        /// </summary>
        private void BeginFolderRename()
        {
            // Only a folder item that has a Parent enters edit mode. Folders with a null Parent,
            // and non-folder rules, cannot be renamed this way.
            if (treeView.SelectedItem is JsRuleQuery && ((JsRuleQuery)treeView.SelectedItem).IsFolder && ((JsRuleQuery)treeView.SelectedItem).Parent != null)
            {
                ((JsRuleQuery)treeView.SelectedItem).IsFolderEditMode = true;
            }
        }

        /// <summary>
        /// Обработчик для CheckBox IsRuleEnabled Checked и Unchecked.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы события.</param>
        /// <param name="isCheckded">true - отметить правило, false - снять отметку с правила</param>
        private void CheckBoxIsRuleEnabledCheckedChanged(object sender, RoutedEventArgs e, bool isCheckded)
        {
            // Shared body for the Checked and Unchecked events. The new state comes from
            // isCheckded rather than from the check box, so each event must pass the matching
            // value.
            if (sender is CheckBox)
            {
                CheckBox? checkBox = sender as CheckBox;
                if (checkBox != null)
                {
                    if (checkBox.DataContext is JsRuleQuery)
                    {
                        ((JsRuleQuery)checkBox.DataContext).IsEnabled = isCheckded;
                    }
                }
            }
        }

        /// <summary>
        /// Обработчик для выбора источника входного набора данных.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы события.</param>
        /// <param name="isLeft">Это левый запрос правила?</param>
        private void ComboBoxInputSetSelectionChanged(object sender, SelectionChangedEventArgs e, bool isLeft)
        {
            try
            {
                // Set for the whole handler and reset in finally, so the flag returns to false
                // even when an exception is caught below.
                m_isComboBoxInputSetInitializing = true;

                if (sender is ComboBox)
                {
                    ComboBox? comboBox = sender as ComboBox;
                    if (comboBox != null &&
                        comboBox.Parent is Grid)
                    {
                        Grid grid = (Grid)comboBox.Parent;
                        // Left and right controls share names that differ only by suffix, for
                        // example buttonSelectFromModelLeft or comboBoxRulesRight. They are looked
                        // up in the combo box's parent Grid.
                        string grad_d = isLeft ? "Left" : "Right";

                        // Only a single deselected KeyValuePair is inspected. Its key names the
                        // input source that was left, and that source's stored state is discarded.
                        if (e != null &&
                            e.RemovedItems != null &&
                            e.RemovedItems.Count == 1 &&
                            e.RemovedItems[0] is KeyValuePair<string, string>)
                        {
                            string key = ((KeyValuePair<string, string>)e.RemovedItems[0]).Key;
                            // Leaving "Select" clears this side's model picks, refreshes the
                            // object count shown on the button, and marks the document as changed
                            // by the panels.
                            if (key == "Select")
                            {
                                string name = "buttonSelectFromModel";
                                object? obj = grid.FindName(name + grad_d);
                                if (obj is Button)
                                {
                                    Button? button = obj as Button;
                                    if (button != null &&
                                        button.DataContext is JsRuleQuery)
                                    {
                                        JsRuleQuery jsRQ = (JsRuleQuery)button.DataContext;
                                        ClearSelectFromModel(jsRQ, isLeft);
                                        ShowObjectsCountInButton(button, isLeft);

                                        Initializer.SetDocumentChangedByCheckIMPanels();
                                    }
                                }
                            }
                            else if (key == "Check")
                            {
                                // Leaving "Check" drops this side's input set Guid, so the
                                // previously chosen check result no longer feeds the rule.
                                string name = "stackPanelCheck";
                                object? obj = grid.FindName(name + grad_d);
                                if (obj is StackPanel)
                                {
                                    StackPanel? stackPanel = obj as StackPanel;
                                    if (stackPanel != null &&
                                        stackPanel.DataContext is JsRuleQuery)
                                    {
                                        JsRuleQuery jsRQ = (JsRuleQuery)stackPanel.DataContext;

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
                        }

                        // The rules combo box items are rebuilt whichever source was chosen,
                        // provided comboBoxRules plus the side suffix exists in the grid.
                        string name2 = "comboBoxRules";
                        object? obj2 = grid.FindName(name2 + grad_d);
                        if (obj2 is ComboBox)
                        {
                            UpdateComboBoxRulesItemsSource(sender, isLeft);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only written to debug output and are not rethrown to the WPF
                // event.
                McContext.DebugOutputMessage(ex);
            }
            finally
            {
                m_isComboBoxInputSetInitializing = false;
            }
        }

        /// <summary>
        /// Обработчик для выбора элемента ComboBoxSelect.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        /// <param name="e">Аргументы события.</param>
        /// <param name="isLeft">Это левый запрос правила?</param>
        private void ComboBoxSelectSelectionChanged(object sender, SelectionChangedEventArgs e, bool isLeft)
        {
            // Copies the choice into SelectLeft or SelectRight only when SelectedValue is a
            // string. Any other value, including null, leaves the rule unchanged.
            if (sender is ComboBox)
            {
                ComboBox? comboBox = sender as ComboBox;
                if (comboBox != null &&
                    comboBox.DataContext is JsRuleQuery)
                {
                    if (comboBox.SelectedValue is string)
                    {
                        string? selectStr = comboBox.SelectedValue.ToString();
                        JsRuleQuery jsRQ = (JsRuleQuery)comboBox.DataContext;
                        if (isLeft)
                        {
                            jsRQ.SelectLeft = selectStr;
                        }
                        else
                        {
                            jsRQ.SelectRight = selectStr;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Обработчик для выбора элемента ComboBoxWhich.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        /// <param name="e">Аргументы события.</param>
        /// <param name="isLeft">Это левый запрос правила?</param>
        private void ComboBoxWhichSelectionChanged(object sender, SelectionChangedEventArgs e, bool isLeft)
        {
            if (sender is ComboBox)
            {
                ComboBox? comboBox = sender as ComboBox;
                if (comboBox != null &&
                    comboBox.DataContext is JsRuleQuery)
                {
                    JsRuleQuery jsRQ = (JsRuleQuery)comboBox.DataContext;
                    if (comboBox.SelectedValue is string)
                    {
                        string? whichStr = comboBox.SelectedValue.ToString();
                        // When the rule selects pairs, both sides must use the same Which value.
                        // Changing either side therefore writes both: choosing a value on the left
                        // also sets WhichRight.
                        bool isSelectPairs = jsRQ.IsSelectPairs();
                        if (isLeft)
                        {
                            jsRQ.WhichLeft = whichStr;
                            if (isSelectPairs)
                            {
                                jsRQ.WhichRight = whichStr;
                            }
                        }
                        else
                        {
                            jsRQ.WhichRight = whichStr;
                            if (isSelectPairs)
                            {
                                jsRQ.WhichLeft = whichStr;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Конфигурирует правило выбора объектов с учетом шаблона.
        /// </summary>
        /// <param name="jsRQ">Правило выбора объектов.</param>
        /// <param name="jsRQT">Шаблон.</param>
        private void ConfigureRule(JsRuleQuery jsRQ, JsRuleQueryTemplate jsRQT)
        {
            // Takes SysName and IsSingleObjectList from the template. Existing parameters are then
            // replaced by results of DalmeDex.Utils.CreateObjectCopy, and only results that are
            // JsRuleQueryParameter are added.
            if (jsRQ != null && jsRQT != null)
            {
                jsRQ.SysName = jsRQT.SysName;
                jsRQ.IsSingleObjectList = jsRQT.IsSingleObjectList;

                jsRQ.Parameters.Clear();
                foreach (JsRuleQueryParameter jsRQP in jsRQT.Parameters)
                {
                    object? objCopy = DalmeDex.Utils.CreateObjectCopy(jsRQP);
                    if (objCopy is JsRuleQueryParameter)
                    {
                        jsRQ.Parameters.Add((JsRuleQueryParameter)objCopy);
                    }
                }
            }
        }

        /// <summary>
        /// Добавление правила в словарь правил ИМ.
        /// </summary>
        /// <param name="jsRQ">Правило выбора объекта.</param>
        /// <returns>bool result - true: добавлено, false: нет.</returns>
        private bool CheckIMRulesDictAdd(JsRuleQuery jsRQ)
        {
            bool result = false;

            // Rejects null rules, rules with a null Guid and Guids already present, so an existing
            // rule is never replaced.
            if (jsRQ != null &&
                jsRQ.Guid != null &&
                ActiveDocRep != null &&
                ActiveDocRep.CheckIMRulesDict != null &&
                !ActiveDocRep.CheckIMRulesDict.ContainsKey(jsRQ.Guid))
            {
                int countBefore = ActiveDocRep.CheckIMRulesDict.Count;
                ActiveDocRep.CheckIMRulesDict.Add(jsRQ.Guid, jsRQ);
                int countAfter = ActiveDocRep.CheckIMRulesDict.Count;
                // The count difference confirms the insert. Export is enabled only when more than
                // one rule exists afterwards: adding the first rule (0→1) leaves it disabled, and
                // the second (1→2) enables it.
                if (countAfter - countBefore == 1)
                {
                    result = true;
                    ButtonStateProvider.ButtonState.ButtonRulesExportEnabled = countAfter > 1;
                }
            }

            return result;
        }

        /// <summary>
        /// Удаление правила из словаря правил ИМ.
        /// </summary>
        /// <param name="jsRQ">Правило выбора объекта.</param>
        /// <returns>bool result - true: удалено, false: нет.</returns>
        private bool CheckIMRulesDictRemove(JsRuleQuery jsRQ)
        {
            bool result = false;

            // Dictionary.Remove returns false for an absent Guid, in which case nothing else
            // changes and false is returned.
            if (jsRQ != null &&
                ActiveDocRep != null &&
                ActiveDocRep.CheckIMRulesDict != null &&
                ActiveDocRep.CheckIMRulesDict.Remove(jsRQ.Guid))
            {
                result = true;

                // Uses the same threshold as adding. Going from 3 rules to 2 keeps export enabled,
                // while going from 2 to 1 disables it.
                ButtonStateProvider.ButtonState.ButtonRulesExportEnabled = ActiveDocRep.CheckIMRulesDict.Count > 1;
            }

            return result;
        }

        /// <summary>
        /// Очищает словарь правил ИМ.
        /// </summary>
        /// <returns>bool result - true: очистка выполнена, false: очистка не выполнена.</returns>
        private bool CheckIMRulesDictClear()
        {
            bool result = false;

            if (ActiveDocRep != null &&
                ActiveDocRep.CheckIMRulesDict != null)
            {
                ActiveDocRep.CheckIMRulesDict.Clear();
                // Reports success only when the dictionary is verified empty after Clear, and only
                // then disables export.
                if (!ActiveDocRep.CheckIMRulesDict.Any())
                {
                    result = true;
                    ButtonStateProvider.ButtonState.ButtonRulesExportEnabled = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Добавление отчета в словарь отчетов о проверке ИМ.
        /// </summary>
        /// <param name="reportGuid">Ключ отчета.</param>
        /// <param name="report">Отчет о проверке ИМ.</param>
        private void CheckIMReportsDictAdd(string reportGuid, JsReport report)
        {
            // A report whose key is already present is ignored rather than overwriting the stored
            // one.
            if (reportGuid != null &&
                report != null &&
                ActiveDocRep != null &&
                ActiveDocRep.CheckIMReportsDict != null &&
                !ActiveDocRep.CheckIMReportsDict.ContainsKey(reportGuid))
            {
                foreach (JsReportCheck check in report.Checks)
                {
                    // Each check gets a ListCollectionView over its Entries before storage, giving
                    // bound views a collection view to sort and filter.
                    check.EntriesLCV = new ListCollectionView(check.Entries);
                }
                ActiveDocRep.CheckIMReportsDict.Add(reportGuid, report);

                ButtonStateProvider.ButtonState.ButtonReportsExportEnabled = true;
            }
        }

        /// <summary>
        /// Удаление отчета из словаря отчетов о проверке ИМ.
        /// </summary>
        /// <param name="reportGuid">Ключ отчета.</param>
        private void CheckIMReportsDictRemove(string reportGuid)
        {
            if (reportGuid != null &&
                ActiveDocRep != null &&
                ActiveDocRep.CheckIMReportsDict != null &&
                ActiveDocRep.CheckIMReportsDict.Remove(reportGuid))
            {
                // Export stays enabled while at least one report remains, unlike rules, which need
                // more than one.
                ButtonStateProvider.ButtonState.ButtonReportsExportEnabled = ActiveDocRep.CheckIMReportsDict.Any();
            }
        }

        /// <summary>
        /// Очищает словарь отчетов о проверке ИМ.
        /// </summary>
        private void CheckIMReportsDictClear()
        {
            if (ActiveDocRep != null &&
                ActiveDocRep.CheckIMReportsDict != null)
            {
                ActiveDocRep.CheckIMReportsDict.Clear();
                ButtonStateProvider.ButtonState.ButtonReportsExportEnabled = false;
            }
        }

        /// <summary>
        /// Обновляет глобальные флаги отбора объектов по их классу в зависимости от того, какой правый/левый отбор использует
        /// выпадающий список ComboBox comboBox.
        /// </summary>
        /// <param name="comboBox">Выпадающий список.</param>
        private bool CheckFlagsUpdateByComboBox(ComboBox comboBox)
        {
            // Starts from null flags so values from a previously handled combo box cannot carry
            // over.
            CheckFlagsReset();
            DependencyObject? dataContextParentEx = DalmeDex.Utils.GetVisualParentWidthDataContextOfType(comboBox, typeof(JsRuleQuery));
            if (dataContextParentEx is FrameworkElement && ((FrameworkElement)dataContextParentEx).DataContext is JsRuleQuery)
            {
                JsRuleQuery jsRQ = (JsRuleQuery)((FrameworkElement)dataContextParentEx).DataContext;
                // Inside a ListView the combo box belongs to a filter list. The right flags are
                // used only when the ListView shows FilterSetRight.Filters, and any other ListView
                // falls back to the left flags.
                DependencyObject? objListView = DalmeDex.Utils.GetVisualParentOfType(comboBox, typeof(ListView));
                if (objListView is ListView)
                {
                    ListView listView = (ListView)objListView;
                    if (listView.ItemsSource == jsRQ.FilterSetRight.Filters)
                    {
                        m_checkFlagIfc = jsRQ.IsCheckIfcObjectsRight;
                        m_checkFlagFlat = jsRQ.IsCheckFlatGeometryRight;
                        m_checkFlagOther = jsRQ.IsCheckOtherObjectsRight;
                    }
                    else
                    {
                        m_checkFlagIfc = jsRQ.IsCheckIfcObjectsLeft;
                        m_checkFlagFlat = jsRQ.IsCheckFlatGeometryLeft;
                        m_checkFlagOther = jsRQ.IsCheckOtherObjectsLeft;
                    }
                }
                else
                {
                    // Outside a ListView, the DataGrid of object types is matched by reference to
                    // the left or right collection. A grid bound to neither leaves all three flags
                    // null.
                    DependencyObject? objDataGrid = DalmeDex.Utils.GetVisualParentOfType(comboBox, typeof(DataGrid));
                    if (objDataGrid is DataGrid)
                    {
                        DataGrid dataGrid = (DataGrid)objDataGrid;
                        if (dataGrid.ItemsSource == jsRQ.ObjectTypesCollectionLeft)
                        {
                            m_checkFlagIfc = jsRQ.IsCheckIfcObjectsLeft;
                            m_checkFlagFlat = jsRQ.IsCheckFlatGeometryLeft;
                            m_checkFlagOther = jsRQ.IsCheckOtherObjectsLeft;
                        }
                        else if (dataGrid.ItemsSource == jsRQ.ObjectTypesCollectionRight)
                        {
                            m_checkFlagIfc = jsRQ.IsCheckIfcObjectsRight;
                            m_checkFlagFlat = jsRQ.IsCheckFlatGeometryRight;
                            m_checkFlagOther = jsRQ.IsCheckOtherObjectsRight;
                        }
                    }
                }
            }
            // Succeeds only when all three flags received values. If any stayed null, all are
            // reset and false is returned, so FilterConditionCheckFlags then accepts no items.
            bool result = m_checkFlagIfc != null && m_checkFlagFlat != null && m_checkFlagOther != null;
            if (!result)
            {
                CheckFlagsReset();
            }
            return result;
        }

        /// <summary>
        /// Сбрасывает глобальные флаги отбора объектов по их классу.
        /// </summary>
        private void CheckFlagsReset()
        {
            // A null flag makes FilterConditionCheckFlags reject items of the corresponding class.
            m_checkFlagIfc = null;
            m_checkFlagFlat = null;
            m_checkFlagOther = null;
        }

        /// <summary>
        /// Создает фрагмент блока, в который входит сереализованный объект.
        /// </summary>
        /// <param name="obj">Объект для сереализации.</param>
        /// <param name="ignoreProps">Список игнорируемых при сереализации свойств объекта.</param>
        /// <param name="maxBlockSymbolsCount">Максимальное количество символов в блоке.</param>
        /// <param name="sbBlocks">Список блоков.</param>
        /// <param name="blocks">Список блоков с фрагментами JSON объекта.</param>
        private void CreateBlockPart(object obj, List<string> ignoreProps, int maxBlockSymbolsCount, List<StringBuilder>? sbBlocks = null, List<string>? blocks = null)
        {
            // sbBlocks must already hold at least one builder started with "[", since Last() is
            // used below. The final block is never closed here and is left for the caller to
            // finish.
            if (obj == null || maxBlockSymbolsCount <= 0 || sbBlocks == null || blocks == null) return;
            string json = null;
            // Properties named in ignoreProps are omitted through
            // JsonIgnorePropertiesContractResolver. With no names given, plain serialization is
            // used.
            if (ignoreProps != null && ignoreProps.Any())
            {
                json = JsonConvert.SerializeObject(
                           obj,
                           new JsonSerializerSettings
                           {
                               ContractResolver = new JsonIgnorePropertiesContractResolver(ignoreProps)
                           });
            }
            else
            {
                json = JsonConvert.SerializeObject(obj);
            }
            if (!String.IsNullOrEmpty(json))
            {
                // Serializing a one-element string list and stripping its brackets turns the JSON
                // into a quoted, escaped string literal. For example, {"a":1} becomes "{\"a\":1}",
                // which can be placed as one element of the block array.
                StringBuilder sb = new StringBuilder(JsonConvert.SerializeObject(new List<string>() { json }));
                sb.Remove(0, 1);//[
                sb.Remove(sb.Length - 1, 1);//]

                // The extra 2 reserves room for a comma and the closing "]". For example, with a
                // limit of 20, a current block ["ab" (length 5) and a fragment of length 14:
                // 5+14+2=21>20, so the block is closed and stored, and the fragment opens a new
                // "[" block.
                if (sbBlocks.Last().Length + sb.Length + 2 > maxBlockSymbolsCount)
                {
                    sbBlocks.Last().Append("]");
                    blocks.Add(sbBlocks.Last().ToString());
                    sbBlocks.Add(new StringBuilder("["));
                }
                else if (sbBlocks.Last().Length > 1)
                {
                    sbBlocks.Last().Append(",");
                }
                sbBlocks.Last().Append(sb);
            }
        }

        /// <summary>
        /// Создает NetC3D.MbSolid на основе exploded графических представлений объекта.
        /// </summary>
        /// <param name="mcObjectId">Идентификатор объекта.</param>
        /// <returns>MbSolid либо null.</returns>
        private MbSolid? CreateSolidByObjectExplodedGraphics(McObjectId mcObjectId)
        {
            MbSolid? mbSolid = null;
            try
            {
                List<MbCurve3D> mbCurve3DList = new List<MbCurve3D>();
                // The matrix is passed with isECSExist false, so it is not applied to the curves.
                Matrix3d ecs = new Matrix3d();
                EntityGeometryCollection col = McObjectManager.GetObjectExplodedGraphics(mcObjectId);
                // Any exploded piece that fails to convert to a curve aborts with null. A solid is
                // attempted only when every piece converts.
                foreach (EntityGeometry entityGeometry in col)
                {
                    MbCurve3D? mbCurve3D = ConvertEntityGeometryToMbCurve3D(entityGeometry, ecs, false);
                    if (mbCurve3D != null)
                    {
                        mbCurve3DList.Add(mbCurve3D);
                    }
                    else
                    {
                        return null;
                    }

                }
                // The collected curves are lofted into a shell by ActionShell.LoftedShell, which
                // writes its result into mbSolid. On an exception the error is logged and
                // mbSolid's current value is returned.
                uint mbResultType = 0;
                ActionShell.LoftedShell(
                    new MbLoftedCurvesShellParams(
                        mbCurve3DList,
                        new MbSNameMaker(),
                        ref mbResultType),
                    ref mbSolid);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            return mbSolid;
        }

        /// <summary>
        /// Создает заглушку в виде байтового массива из каркаса с отрезком с длиной 1 мм.
        /// </summary>
        /// <returns>Заглушка в виде байтового массива.</returns>
        private byte[]? CreateWireFramePlugByteArray()
        {
            byte[]? result = null;

            try
            {
                MbCurve3D? mbCurve3D = null;
                // Builds a segment from (0,0,0) to (1,0,0), wraps it in a wireframe and writes it
                // in C3D format to a byte array. Returns null if the segment fails or an exception
                // is logged.
                if (ActionCurve3d.Segment(new MbCartPoint3D(0, 0, 0), new MbCartPoint3D(1, 0, 0), ref mbCurve3D) == MbResultType.mrOk && mbCurve3D != null)
                {
                    MbWireFrame? wireFrame = new MbWireFrame(mbCurve3D);
                    if (wireFrame != null)
                    {
                        MemoryStream ms = new MemoryStream();
                        WriterC3D.WriteItem(wireFrame, ms);
                        result = ms.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            return result;
        }

        /// <summary>
        /// Создает заглушку в виде массива строк Polyline3d из каркаса с отрезком с длиной 1 мм.
        /// </summary>
        /// <returns>Заглушка в виде массива строк.</returns>
        private List<string> CreatePolyline3dStringsPlug()
        {
            // The returned list is never null: on failure or a blank serialization it is simply
            // empty.
            List<string> result = new List<string>();

            try
            {
                MbCurve3D? mbCurve3D = null;
                if (ActionCurve3d.Segment(new MbCartPoint3D(0, 0, 0), new MbCartPoint3D(1, 0, 0), ref mbCurve3D) == MbResultType.mrOk && mbCurve3D != null)
                {
                    // A single-segment Polyline3d from the origin to (1,0,0) is serialized into
                    // one string.
                    Polyline3d polyline3d = new Polyline3d(new Line3d(new Point3d(0, 0, 0), new Point3d(1, 0, 0)));
                    if (polyline3d != null)
                    {
                        string polyline3dString = polyline3d.SerializeToString();
                        if (!String.IsNullOrWhiteSpace(polyline3dString))
                        {
                            result.Add(polyline3dString);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            return result;
        }

        /// <summary>
        /// Создает заглушку в виде байтового массива из тела с размерами 1 х 1 х 1 мм.
        /// </summary>
        /// <returns>Заглушка в виде байтового массива.</returns>
        private byte[]? CreateSolidPlugByteArray()
        {
            byte[] result = null;

            try
            {
                // The four points give a tetrahedron with its corner at (-1,-1,-1) and three edges
                // of length 2 along X, Y and Z.
                MbCartPoint3D_StdVector mbCartPoint3Ds = new MbCartPoint3D_StdVector();
                mbCartPoint3Ds.Add(new MbCartPoint3D(-1, -1, -1));
                mbCartPoint3Ds.Add(new MbCartPoint3D(1, -1, -1));
                mbCartPoint3Ds.Add(new MbCartPoint3D(-1, 1, -1));
                mbCartPoint3Ds.Add(new MbCartPoint3D(-1, -1, 1));

                ElementaryShellType mbElementaryShellType = ElementaryShellType.mbptTetrahedron_4;

                MbSNameMaker mbSNameMaker = new MbSNameMaker(0, MbSNameMaker.ESides.sideNone, 0);
                MbElementarySolidResults res = new MbElementarySolidResults();

                // ActionSolid.ElementarySolid builds the solid into res. A null result solid
                // leaves the return value null.
                ActionSolid.ElementarySolid(
                    new MbElementarySolidParams(
                        ref mbElementaryShellType,
                        mbCartPoint3Ds,
                        mbSNameMaker),
                    res);

                MbSolid mbSolid = res.GetResultSolid();
                if (mbSolid != null)
                {
                    MemoryStream ms = new MemoryStream();
                    // The solid is written in C3D format into a byte array, the same form stored
                    // in NotIfcObject.
                    WriterC3D.WriteItem(mbSolid, ms);
                    result = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            return result;
        }

        /// <summary>
        /// Очищает критерии отбора объектов, выбранных из модели.
        /// </summary>
        /// <param name="jsRQ">Правило выбора объектов.</param>
        /// <param name="isLeft">Это левый запрос правила?</param>
        private void ClearSelectFromModel(JsRuleQuery jsRQ, bool isLeft)
        {
            if (jsRQ == null)
            {
                return;
            }

            // Clears only the given side's IFC and non-IFC handle sets. NotIfcObjects and the
            // property dictionaries keep their entries.
            HashSet<long> ids = isLeft ?
                jsRQ.IfcObjectIdsLeft :
                jsRQ.IfcObjectIdsRight;
            ids.Clear();

            ids = isLeft ?
                jsRQ.NotIfcObjectIdsLeft :
                jsRQ.NotIfcObjectIdsRight;
            ids.Clear();

            // Centre lines are one dictionary for both sides, so clearing either side removes
            // every stored centre line.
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
        /// Преобразует EntityGeometry в unmanaged AcRxObject - MbCurve3D для последующего преобразования в managed MbCurve3D.
        /// </summary>
        /// <param name="entityGeometry">EntityGeometry в единичной системе координат с нулевой точкой в нулевых глобальных
        /// координатах.</param>
        /// <param name="ecs">Матрица преобразования координат.</param>
        /// <param name="isECSExist">Существует ли пользовательская система координат.</param>
        /// <returns>MbCurve3D либо null.</returns>
        private unsafe MbCurve3D? ConvertEntityGeometryToMbCurve3D(EntityGeometry entityGeometry, Matrix3d ecs, bool isECSExist)
        {
            MbCurve3D? mbCurve3D = null;
            if (entityGeometry != null)
            {
                Curve3d? curve3d = entityGeometry.AsCurve();
                if (curve3d != null)
                {
                    // The curve is cloned before TransformBy, so the transform is applied only to
                    // the copy and not to the source geometry.
                    object? obj = ((GeEntity3d)curve3d).Clone();
                    if (obj is Curve3d)
                    {
                        Curve3d curveClone = (Curve3d)obj;
                        if (isECSExist)
                        {
                            ((GeEntity3d)curveClone).TransformBy(ecs);
                        }
                        // The native modeler curve pointer is wrapped in a managed MbCurve3D. A
                        // zero pointer, or geometry that is not a curve, yields null.
                        IntPtr mbCurve3DPtr = curveClone.To3dModelerCurve();
                        if (mbCurve3DPtr != IntPtr.Zero)
                        {
                            mbCurve3D = new MbCurve3D((MbRefItem*)mbCurve3DPtr);
                        }
                    }
                }
            }

            return mbCurve3D;
        }

        #endregion


        #region Private event handlers

        /// <summary>
        /// Фильтрующий метод - проверяет глобальные флаги отбора объектов по их классу "Объекты МИМ", "Неттестированные объекты.
        /// Только примитивы", "Неттестированные объекты. Все представления, кроме примитива"
        /// </summary>
        /// <param name="item">Элемент для проверки.</param>
        /// <returns>true - искомый объект найден, false - не найден.</returns>
        private bool FilterConditionCheckFlags(DalmeDex.FilteringCollectionItem item)
        {
            bool result = false;

            if (item != null)
            {
                // An item passes only when its class's flag is exactly true. For example, with the
                // IFC flag true and the flat flag false, flat-geometry items are filtered out
                // while IFC items remain.
                if ((item.ObjectClass == DalmeDex.ObjectClass.OBJCLASS_IFC_OBJECT && m_checkFlagIfc == true) ||
                    (item.ObjectClass == DalmeDex.ObjectClass.OBJCLASS_NOT_IFC_OBJECT_FLAT && m_checkFlagFlat == true) ||
                    (item.ObjectClass == DalmeDex.ObjectClass.OBJCLASS_NOT_IFC_OBJECT_OTHER && m_checkFlagOther == true))
                {
                    result = true;
                }
            }

            return result;
        }

        #endregion
    }
}
