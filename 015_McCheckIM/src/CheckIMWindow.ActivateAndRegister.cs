/*
 * Brings the model-checking tab in line with the active drawing. It finds or creates the cached
 * per-drawing DocRep that wraps DalmeDex's IFC rep and starts IFC activation. It then queues
 * registration of objects not loaded from IFC and, on first load, reads stored rules and reports
 * from the drawing's binary records. After that it rebinds the rule tree, sets button states and
 * syncs the report panel checkboxes. Registration fills index dictionaries, type-name sets and the
 * property name/value union, then rebuilds the sorted name lists that filter combo boxes are fed
 * from. Per-rule object counts are shown on buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.Geometry;
using DalmeDex;
using DalmeDex.IFC;
using DalmeDex.IFC.IfcStructureClasses;
using DalmeDex.CheckIM.ReportClasses;
using DalmeDex.CheckIM.RuleClasses;


namespace DalmeDex.CheckIM
{
    public partial class CheckIMWindow : UserControl
    {
        /// <summary>
        /// Действия при переключении на вкладку "Проверка моделей"
        /// </summary>
        private void RunActivateTabActions()
        {
            // The in-progress flag is set before any work and cleared in finally, so it drops even
            // when an exception is thrown; m_isTabActivated becomes true only if document
            // activation and appended-object processing both finish without throwing, and they run
            // in that order.
            try
            {
                m_isTabActivationInProgress = true;
                RunActivateDocumentActions();
                ProcessAppendedObjects();
                m_isTabActivated = true;
            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown, so a failed activation leaves
                // m_isTabActivated unchanged and the caller continues normally.
                McContext.DebugOutputMessage(ex);
            }
            finally
            {
                // Cleared in every case, including the early returns and exceptions inside the
                // called methods.
                m_isTabActivationInProgress = false;
            }
        }

        /// <summary>
        /// Действия при смене активного документа
        /// </summary>
        private void RunActivateDocumentActions()
        {
            // The try spans the whole method, so every early return below still passes through
            // finally, which resets the document flag and the cursor.
            try
            {
                // Эти действия и проверки не позволяют из других вкладок Моделей
                //   автоматически сдвигаться вкладка "Проверка модели".
                // Но и если свойства UserControl не обнавляются, проверки достаточно,
                //   чтобы не крашнулось приложение.
                if (!Utils.GetTabVisibility(m_panelWrapper))
                {
                    return;
                }
                // Without an active drawing with a valid ID there is nothing to bind, so the
                // method leaves before the wait cursor is shown.
                McDocument? dwg = McDocument.ActiveDocument;
                if (dwg == null || dwg.ID.IsNull)
                {
                    return;
                }
                // The wait cursor is put back to the default in finally, whichever path the method
                // takes.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // for IFC WYSIWYG
                if (DalmeDex.Initializer.DocReps.TryGetValue(dwg.ID, out var docRepDalmeDex))
                {
                    // This flag is raised only for drawings DalmeDex already knows, and finally
                    // lowers it again.
                    m_isDocumentActivationInProgress = true;
                    // One DocRep is cached per drawing ID, wrapping DalmeDex's rep for the same ID,
                    // so rules and reports survive switching between drawings.
                    if (ActiveDocRep == null || ActiveDocRep.IfcDocRep.Id != dwg.ID)
                    {
                        // The CheckIM-level dictionary is checked first; a wrapper is built only
                        // when this drawing has none yet.
                        if (Initializer.DocReps.ContainsKey(dwg.ID))
                        {
                            ActiveDocRep = Initializer.DocReps[dwg.ID];
                        }
                        else
                        {
                            // The new wrapper is built around DalmeDex's rep for the same ID and
                            // cached at once, so later activations of this drawing reuse it
                            // together with its rules and reports.
                            ActiveDocRep = new DocRep(DalmeDex.Initializer.DocReps[dwg.ID]);
                            Initializer.DocReps.Add(dwg.ID, ActiveDocRep);
                        }
                    }
                    // The main action
                    // IFC WYSIWYG
                    if (!ActiveDocRep.IfcDocRep.IsActivated)
                    {
                        // IFC activation of the drawing is requested only while its IFC rep is not
                        // yet marked activated, so switching back to an already activated drawing
                        // skips it.
                        DalmeDex.Initializer.IfcPanelInstance.RunActivateDocumentActions(ActiveDocRep.IfcDocRep.Id);
                    }
                    // CheckIM My Objects
                    if (!ActiveDocRep.IsActivated)
                    {
                        // BeginInvoke queues this work even at Send priority, so it runs after
                        // this method returns; IsActivated is set only when registration
                        // completes, so a failure leaves it false and the next activation tries
                        // again.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                // A filter set to all objects yields every object ID that is then
                                // checked for IFC origin.
                                ObjectFilter allObjectsFilter = new ObjectFilter(true);
                                allObjectsFilter.AllObjects = true;
                                List<McObjectId> mcObjectIds = allObjectsFilter.GetObjects();

                                // 1. For not IFC objects create its dictionary entries
                                RegisterNotIfcObjects(mcObjectIds);

                                // Mark state
                                ActiveDocRep.IsActivated = true;
                            }
                            catch (Exception ex)
                            {
                                // Errors in the queued registration are only logged; IsActivated
                                // stays false.
                                McContext.DebugOutputMessage(ex);
                            }
                        }),
                        System.Windows.Threading.DispatcherPriority.Send);
                    }
                    // Switch on panels for Documents with no CheckIM data
                    if (!ActiveDocRep.CheckIMRules.Any())
                    {
                        // Reset document-specific variables
                        CheckIMRulesDictClear();
                        // Rules and reports are loaded only while the rep holds no rules, which is
                        // the first activation of the drawing, so both dictionaries are emptied
                        // before reading.
                        CheckIMReportsDictClear();
                        // Read binary data 
                        string? jsonRulesComplex = null;
                        string? jsonReports = null;
                        // Rules live in one named binary record holding a version block and one
                        // JSON string; the version numbers are read but not compared for rules.
                        byte[]? binaryData = dwg.ReadBynaryData("IfcCheckModelRulesScriptStorage");
                        if (binaryData != null)
                        {
                            McStream? streamData = McStream.FromRawData(binaryData);
                            if (streamData != null)
                            {
                                short masterVersion = 0;
                                short slaveVersion = 0;
                                string value = null;
                                if (streamData.ReadVersionBlockStart(out masterVersion, out slaveVersion))
                                {
                                    if (streamData.GetString(ref value) && value != null)
                                    {
                                        jsonRulesComplex = value;
                                    }
                                    if (jsonRulesComplex != null)
                                    {
                                        // Десериализозация правил и отчетов из JSON
                                        JsRuleRoot? rulesRoot = Newtonsoft.Json.JsonConvert.DeserializeObject<JsRuleRoot>(jsonRulesComplex);
                                        // The stored rules are accepted only if the JSON root
                                        // holds exactly one rule and that rule is a folder; any
                                        // other shape is ignored and the default root folder below
                                        // is created instead.
                                        if (rulesRoot != null && rulesRoot.rules != null && rulesRoot.rules.Count() == 1 && rulesRoot.rules.First().IsFolder)
                                        {
                                            // Добавление правил в корневую папку
                                            ActiveDocRep.CheckIMRules.Add(rulesRoot.rules.First());
                                            // RepairRules is applied to the loaded list right
                                            // after the root folder is added to the document's
                                            // rules.
                                            RepairRules(rulesRoot.rules);
                                            // Queued, so it runs after this method has bound
                                            // treeView.ItemsSource further down; it then walks all
                                            // rules from the tree, refreshes missing IFC file
                                            // paths for each and updates the start button
                                            // availability.
                                            Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                try
                                                {
                                                    // Проверка пропавших файлов
                                                    ObservableCollection<JsRuleQuery> rules = Initializer.CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)treeView.ItemsSource);
                                                    foreach (JsRuleQuery jsRQ in rules)
                                                    {
                                                        UpdateNotAvailableToCheckIfcFilePaths(jsRQ);
                                                    }
                                                    // Включение кнопки запуска
                                                    IsChecksAvailable(rules);
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Failures in the queued file-path check are only
                                                    // logged.
                                                    McContext.DebugOutputMessage(ex);
                                                }
                                            }),
                                            System.Windows.Threading.DispatcherPriority.Send);
                                        }
                                    }
                                }
                            }
                        }
                        // Reached when no record existed or its content was rejected, so every
                        // drawing ends up with a root folder.
                        if (!ActiveDocRep.CheckIMRules.Any())
                        {
                            // Создание корневого правила-папки
                            JsRuleQuery jsRuleQueryRootFolder = new JsRuleQuery()
                            {
                                Name = Properties.Resources.IDS_ALL_RULES,
                                IsFolder = true,
                                IsEnabled = true,
                                IsExpanded = true,
                            };
                            // The root folder goes into both the rule collection and the rule
                            // dictionary, which is why the export button below needs a dictionary
                            // count above one.
                            ActiveDocRep.CheckIMRules.Add(jsRuleQueryRootFolder);
                            CheckIMRulesDictAdd(jsRuleQueryRootFolder);
                            // Создание первого правила - по умолчанию
                            if (CheckingRulesTemplateMapping.ContainsKey("ObjectsIntersection"))
                            {
                                // The default intersection rule is created only when its template
                                // is registered; it starts in edit mode and is placed under the
                                // root folder.
                                JsRuleQueryTemplate jsRuleQueryTemplate = CheckingRulesTemplateMapping["ObjectsIntersection"];
                                JsRuleQuery jsRQ = new JsRuleQuery()
                                {
                                    SysName = "ObjectsIntersection",
                                    Name = Properties.Resources.IDS_DEFAULT_CHECK
                                };
                                ConfigureRule(jsRQ, jsRuleQueryTemplate);
                                jsRQ.IsRuleEditMode = true;
                                // InsertRuleOrFolder places the default rule under the new root
                                // folder.
                                InsertRuleOrFolder(jsRQ, jsRuleQueryRootFolder);
                            }
                        }
                        // Renumber the rules
                        UpdateRulesNumbering(ActiveDocRep.CheckIMRules);
                        // Read binary reports data
                        binaryData = dwg.ReadBynaryData("IfcCheckModelReportsStorage");
                        // The presence of the single reports record decides the format: if it
                        // exists, the format with one JSON dictionary is used, otherwise the
                        // chunked format below.
                        if (binaryData != null)
                        {
                            // Read binary data with the previous implementation
                            McStream? streamData = McStream.FromRawData(binaryData);
                            if (streamData != null)
                            {
                                short masterVersion = 0;
                                short slaveVersion = 0;
                                string value = null;
                                // Only version 1.0 is read here, and the closing version block
                                // must also be read successfully before the JSON is used.
                                if (streamData.ReadVersionBlockStart(out masterVersion, out slaveVersion) &&
                                    masterVersion == 1 &&
                                    slaveVersion == 0)
                                {
                                    if (streamData.GetString(ref value) && value != null)
                                    {
                                        jsonReports = value;
                                    }
                                    if (jsonReports != null && streamData.ReadVersionBlockEnd())
                                    {
                                        // Десериализозация отчетов из JSON
                                        Dictionary<string, JsReport>? checkIMReportsDict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, JsReport>>(jsonReports);
                                        // Each report is added under its dictionary key through
                                        // CheckIMReportsDictAdd.
                                        if (checkIMReportsDict != null)
                                        {
                                            foreach (KeyValuePair<string, JsReport> keyValuePair in checkIMReportsDict)
                                            {
                                                CheckIMReportsDictAdd(keyValuePair.Key, keyValuePair.Value);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Read binary data with the slow old implementation
                            JsReport? jsReport = null;
                            // Chunked records are named with the storage name plus "_0", "_1" and
                            // so on; reading stops at the first missing index, so records _0 and
                            // _1 with no _2 give two chunks.
                            int listIndex = 0;
                            while (true)
                            {
                                // The index is incremented after it is used in the name, so the
                                // first read is "_0".
                                binaryData = dwg.ReadBynaryData($"{"IfcCheckModelReportsStorage"}_{listIndex++}");
                                if (binaryData == null) break;

                                McStream? streamData = McStream.FromRawData(binaryData);
                                if (streamData != null)
                                {
                                    short masterVersion = 0;
                                    short slaveVersion = 0;
                                    string value = null;
                                    // Each chunk must be version 2.0 with a string and a valid
                                    // closing block; a chunk failing any check is skipped, but the
                                    // loop still moves on to the next index.
                                    if (streamData.ReadVersionBlockStart(out masterVersion, out slaveVersion) && 
                                        masterVersion == 2 && slaveVersion == 0 && 
                                        streamData.GetString(ref value) && value != null && 
                                        streamData.ReadVersionBlockEnd())
                                    {
                                        // A chunk's string is a JSON list whose items are
                                        // themselves JSON fragments, read in order.
                                        List<string>? jsonSerializedStrings = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(value);
                                        if (jsonSerializedStrings != null)
                                        {
                                            // Создание отчетов из фрагментов JSON
                                            foreach (string jsonSerializedString in jsonSerializedStrings)
                                            {

                                                // A fragment starting with {"G opens a new report,
                                                // and the report built so far is stored first; since
                                                // jsReport lives outside the chunk loop, one report
                                                // can continue across chunks.
                                                if (jsonSerializedString.StartsWith("{\"G"))
                                                {
                                                    if (jsReport != null)
                                                    {
                                                        CheckIMReportsDictAdd(jsReport.Guid, jsReport);
                                                    }
                                                    jsReport = Newtonsoft.Json.JsonConvert.DeserializeObject<JsReport>(jsonSerializedString);
                                                }
                                                else if (jsReport != null && jsReport.Check == null)
                                                {
                                                    JsReportCheck jsReportCheck = Newtonsoft.Json.JsonConvert.DeserializeObject<JsReportCheck>(jsonSerializedString);
                                                    if (jsReportCheck != null)
                                                    {
                                                        // Only fragments that deserialize to a non-null
                                                        // value are added.
                                                        jsReport.Checks.Add(jsReportCheck);
                                                    }
                                                }
                                                else if (jsReport != null && jsReport.Check != null)
                                                {
                                                    JsReportCheckEntry jsReportEntry = Newtonsoft.Json.JsonConvert.DeserializeObject<JsReportCheckEntry>(jsonSerializedString);
                                                    if (jsReportEntry != null)
                                                    {
                                                        jsReport.Check.Entries.Add(jsReportEntry);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // У отчета нет обработчиков выбора,
                            //   но после перезагрузки плана-файла все записи должны по умолчанию быть выбраны.
                            //   т.к. отдельное представление ("рассыпанного") списка проверок не сохранялось.
                            if (jsReport != null)
                            {
                                // The last report has no following header to flush it, so it is
                                // stored here after all chunks are read.
                                CheckIMReportsDictAdd(jsReport.Guid, jsReport);
                            }
                        }
                    }
                    //  Force the events and bring the state of the data in sync with UI
                    treeView.ItemsSource = null;
                    // Setting null first makes the tree rebind even if the same collection is
                    // assigned; the tree is bound only when the rules consist of exactly one root
                    // folder, otherwise it is left empty.
                    treeView.ItemsSource = ActiveDocRep.CheckIMRules.Count > 1 || !ActiveDocRep.CheckIMRules.First().IsFolder ?
                        null : ActiveDocRep.CheckIMRules;
                    ButtonStateProvider.ButtonState.ButtonFolderAddEnabled = true;
                    ButtonStateProvider.ButtonState.ButtonRuleAddEnabled = true;
                    ButtonStateProvider.ButtonState.ButtonDeleteEnabled = false;
                    ButtonStateProvider.ButtonState.ButtonRulesImportEnabled = true;
                    // The rule dictionary also holds the root folder, so export is enabled only
                    // when at least one more rule or folder exists.
                    ButtonStateProvider.ButtonState.ButtonRulesExportEnabled = ActiveDocRep.CheckIMRulesDict.Count > 1;
                    // Start is enabled only when at least one enabled rule that is not a folder
                    // exists.
                    ButtonStateProvider.ButtonState.ButtonStartEnabled = ActiveDocRep.CheckIMNotFolderEnabledRules.Any();
                    // This button's state follows whether any report check entries are currently
                    // selected.
                    ButtonStateProvider.ButtonState.ButtonAllowSelectedEnabled = ReportCheckEntriesSelection.Any();
                    ButtonStateProvider.ButtonState.ButtonReportsExportEnabled = ActiveDocRep.CheckIMReportsDict.Any();
                    ButtonStateProvider.ButtonState.ButtonSelectFromModelEnabled = true;
                    ButtonStateProvider.ButtonState.CheckBoxesShowResultsEnabled = true;
                    ButtonStateProvider.ButtonState.ButtonExchangeEnabled = true;
                }
                // Show report on document activation and update UI
                if (treeView is not null)
                {
                    // This part runs for any active drawing while the tab is visible, also when
                    // DalmeDex has no rep for it, and shows the selected rule's report or clears
                    // the report list.
                    if (treeView.SelectedItem is JsRuleQuery jsRQ)
                    {
                        Initializer.CheckIMSharedPanelsData.ShowReport(jsRQ);
                    }
                    else
                    {
                        Initializer.CheckIMSharedPanelsData.Reports.Clear();
                    }
                }
                if (Initializer.CheckIMReportPanelInstance != null)
                {
                    // Each checkbox is written only when its state differs from the document's
                    // stored setting.
                    CheckBox? checkBox = Initializer.CheckIMReportPanelInstance.checkBoxRepShowTrue;
                    if (checkBox != null && checkBox.IsChecked != ActiveDocRep.RepShowTrue)
                    {
                        checkBox.IsChecked = ActiveDocRep.RepShowTrue;
                    }
                    CheckBox? checkBoxFalse = Initializer.CheckIMReportPanelInstance.checkBoxRepShowFalse;
                    if (checkBoxFalse != null && checkBoxFalse.IsChecked != ActiveDocRep.RepShowFalse)
                    {
                        checkBoxFalse.IsChecked = ActiveDocRep.RepShowFalse;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the activation is logged and the method ends normally; finally
                // still runs.
                McContext.DebugOutputMessage(ex);
            }
            finally
            {
                // Always cleared, together with the cursor reset, whatever path the method took.
                m_isDocumentActivationInProgress = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Действия при удалении правила
        /// </summary>
        private bool RunRemoveRuleActions(JsRuleQuery jsRQ)
        {
            // Returns true only when the rule, the active rep and its reports dictionary are all
            // present; otherwise nothing is changed.
            bool result = false;
            if (jsRQ != null && ActiveDocRep != null && ActiveDocRep.CheckIMReportsDict != null)
            {
                // Update current rule
                jsRQ.IsEnabled = false;
                // The rule is disabled and its results cleared before removal, so any view still
                // holding the object shows it as unchecked.
                jsRQ.UnresolvedIssuesCount = 0;
                jsRQ.CheckDoneStatus = null;

                // Remove rule
                CheckIMRulesDictRemove(jsRQ);
                // The rule's report is stored under the rule's Guid, so it is removed together
                // with the rule.
                ActiveDocRep.CheckIMReportsDict.Remove(jsRQ.Guid);

                // Update rules referencing outside by GUID B
                foreach (JsRuleQuery jsRQLoop in ActiveDocRep.CheckIMRulesDict.Values)
                {
                    if (!jsRQLoop.IsFolder)
                    {
                        // Each property is assigned its own value, so its setter runs again for
                        // every remaining non-folder rule now that the removed rule is gone.
                        jsRQLoop.InputSetCheckGuidLeft = jsRQLoop.InputSetCheckGuidLeft;
                        jsRQLoop.InputSetCheckGuidRight = jsRQLoop.InputSetCheckGuidRight;
                    }
                }
                // Reached only when the rule and the active rep's dictionaries were present and
                // the removal steps ran.
                result = true;
            }
            return result;
        }

        // Not IFC objects functions

        /// <summary>
        /// Регистрация объектов, для которых нет данных "загружаемой модели 3D"
        /// </summary>
        /// <param name="mcObjectIds"></param>
        private void RegisterNotIfcObjects(IEnumerable<McObjectId> mcObjectIds)
        {
            // Null or empty input, or no active rep, leaves all registries untouched.
            if (mcObjectIds == null || !mcObjectIds.Any() || ActiveDocRep == null) return;

            // The project root entity of each loaded IFC file is collected so that it is not
            // registered as an ordinary object.
            HashSet<McObjectId> ifcProjectRootMcObjectIds = new HashSet<McObjectId>();
            foreach (IfcFileRep ifcFileRep in ActiveDocRep.IfcDocRep.IfcFileReps.Values)
            {
                ifcProjectRootMcObjectIds.Add(ifcFileRep.IfcProjectMcDbEntity.ID);
            }
            // Type-name set sizes are saved before registration; since registration only adds to
            // these sets, a larger size afterwards means new type names appeared.
            int countFlat = ActiveDocRep.IfcDocRep.TypeNamesFlatHS.Count;
            int countOther = ActiveDocRep.IfcDocRep.TypeNamesOtherHS.Count;
            foreach (McObjectId mcObjectId in mcObjectIds)
            {
                // An object is registered only if it is neither an IFC project root nor mapped to
                // an IFC node, so objects from IFC loading are skipped.
                if (!ifcProjectRootMcObjectIds.Contains(mcObjectId) &&
                    !ActiveDocRep.IfcDocRep.McObjectIdWithIfcNodeReps.ContainsKey(mcObjectId)) // Not from IFC loading
                {
                    RegisterNotIfcObject(mcObjectId);
                }
            }
            // Peform previously done as a last step in Activate
            for (int i=0; i<2; i++)
            {
                bool isFlat = i == 0;
                HashSet<string> propertyNamesHS = new HashSet<string>();
                foreach (var entry in ActiveDocRep.IfcDocRep.PropertyNamesValuesUnion)
                {
                    foreach (FilteringCollectionItem item in entry.Value)
                    {
                        if (isFlat && item.ObjectClass == ObjectClass.Flat ||
                            !isFlat && item.ObjectClass == ObjectClass.Other)
                        {
                            propertyNamesHS.Add(entry.Key);
                            break;
                        }
                    }
                }
                // Names are sorted with the default string comparer, which is culture-sensitive.
                List<string> propertyNames = propertyNamesHS.OrderBy(x => x).ToList();

                ObservableCollection<string> propertyNamesCollection =
                    isFlat ? ActiveDocRep.IfcDocRep.PropertyNamesFlat : ActiveDocRep.IfcDocRep.PropertyNamesOther;
                // The existing collection is cleared and refilled rather than replaced, so
                // anything bound to it keeps the same instance.
                propertyNamesCollection.Clear();
                foreach (string item in propertyNames)
                {
                    propertyNamesCollection.Add(item);
                }
            }
            // The property-name union is refreshed after both class lists have been rebuilt.
            ActiveDocRep.IfcDocRep.UpdatePropertyNamesUnion();
            // Now same for type names
            bool isTypeNameUpdate = false;
            for (int i = 0; i < 2; i++)
            {
                bool isFlat = i == 0;
                int countSaved = i == 0 ? countFlat : countOther;
                HashSet<string> typeNamesHS = isFlat ? ActiveDocRep.IfcDocRep.TypeNamesFlatHS : ActiveDocRep.IfcDocRep.TypeNamesOtherHS;
                ObservableCollection<string> typeNamesCollection = isFlat ? ActiveDocRep.IfcDocRep.TypeNamesFlat : ActiveDocRep.IfcDocRep.TypeNamesOther;
                // A list is rebuilt only when its set grew, for example from 3 saved flat names to
                // 5; an unchanged count leaves the list as it was.
                if (countSaved < typeNamesHS.Count)
                {
                    List<string> typeNames = typeNamesHS.OrderBy(x => x).ToList();
                    typeNamesCollection.Clear();
                    foreach (string item in typeNames)
                    {
                        typeNamesCollection.Add(item);
                    }
                    isTypeNameUpdate = true;
                }
            }
            // The type-name union is refreshed only if at least one of the two lists was rebuilt.
            if (isTypeNameUpdate)
            {
                ActiveDocRep.IfcDocRep.UpdateTypeNamesUnion();
            }
        }

        /// <summary>
        /// Регистрация одного объектов, для которого нет данных "загружаемой модели 3D"
        /// </summary>
        /// <param name="mcObjectId"></param>
        private void RegisterNotIfcObject(McObjectId mcObjectId)
        {
            // Without an active rep there is nowhere to register the object.
            if (ActiveDocRep == null) return;

            McObject? mcObject = mcObjectId.GetObject();
            // The object must open and have a positive handle, since the handle is the key for its
            // stored property values.
            if (mcObject is not null && mcObjectId.Handle > 0)
            {
                // The object's class name is what is recorded as its type name.
                string? typeName = mcObjectId.ClassName;
                if (typeName != null)
                {
                    bool? isFlat = null;
                    // IsCheckableNotIfcObject decides whether the object is checkable and whether
                    // it is flat or other; a checkable object with a null isFlat is listed as
                    // checkable but gets no type name or properties.
                    if (IsCheckableNotIfcObject(mcObject, out isFlat))
                    {
                        // The ID is recorded as checkable before any type names or properties are
                        // filled in.
                        ActiveDocRep.CheckableNotIfcObjects.Add(mcObjectId);
                        // Fill non IFC parameters (MC objects)
                        if (isFlat == true)
                        {
                            ActiveDocRep.IfcDocRep.TypeNamesFlatHS.Add(typeName);
                        }
                        else if (isFlat == false)
                        {
                            ActiveDocRep.IfcDocRep.TypeNamesOtherHS.Add(typeName);
                        }
                        if (isFlat.HasValue)
                        {
                            // Properties are registered only when the flat or other class is
                            // known, and that class is passed on.
                            RegisterNotIfcObjectProperties(mcObject, isFlat.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Регистрация свойств для одного объектов, для которого нет данных "загружаемой модели 3D"
        /// </summary>
        /// <param name="mcObject"></param>
        /// <param name="isFlat"></param>
        private void RegisterNotIfcObjectProperties(McObject mcObject, bool isFlat)
        {
            // Each guard below returns silently, so an object without a rep, ID, positive handle
            // or entity form adds nothing.
            if (ActiveDocRep == null) return;

            if (mcObject == null) return;

            McObjectId mcObjectId = mcObject.ID;
            if (mcObject.ID.IsNull) return;

            // The handle is the key of this object's entry in the per-object property map.
            long handle = mcObjectId.Handle;
            if (handle <= 0) return;

            // Properties can only be read from the entity form of the object, so objects that do
            // not cast return here.
            McDbEntity? mcDbEntity = mcObject.Cast<McDbEntity>();
            if (mcDbEntity == null) return;

            // Получить данные свойств
            foreach (McProperties.PropertyType propertyType in m_propertyTypes)
            {
                // Properties are read for every type listed in m_propertyTypes, so a name found
                // under several types is seen more than once.
                McProperties mcProperties = mcDbEntity.GetProperties(propertyType);
                if (mcProperties != null)
                {
                    foreach (McProperty mcProperty in mcProperties)
                    {
                        // Names get consecutive indices in order of first sight, kept in two
                        // dictionaries, one for each direction: Layer gets 0, Color gets 1, and
                        // Layer seen again reuses 0.
                        int propNameIndex = -1;
                        string? propName = mcProperty.DisplayName;
                        if (propName != null)
                        {
                            if (ActiveDocRep.NotIfcPropertyNamesIndices.ContainsKey(propName))
                            {
                                propNameIndex = ActiveDocRep.NotIfcPropertyNamesIndices[propName];
                            }
                            else
                            {
                                // The new index equals the dictionary size before adding, so
                                // indices stay consecutive from 0.
                                propNameIndex = ActiveDocRep.NotIfcPropertyNamesIndices.Count;
                                ActiveDocRep.NotIfcPropertyNamesIndices.Add(propName, propNameIndex);
                                if (!ActiveDocRep.NotIfcIndicesPropertyNames.ContainsKey(propNameIndex))
                                {
                                    ActiveDocRep.NotIfcIndicesPropertyNames.Add(propNameIndex, propName);
                                }
                            }
                        }
                        int propValueIndex = -1;
                        // Values are turned into strings and indexed the same way as names in
                        // their own pair of dictionaries, independent of names.
                        string? propValue = Utils.ConvertToString(mcProperty.GetValue());
                        if (propValue != null)
                        {
                            if (ActiveDocRep.NotIfcPropertyValuesIndices.ContainsKey(propValue))
                            {
                                propValueIndex = ActiveDocRep.NotIfcPropertyValuesIndices[propValue];
                            }
                            else
                            {
                                propValueIndex = ActiveDocRep.NotIfcPropertyValuesIndices.Count;
                                ActiveDocRep.NotIfcPropertyValuesIndices.Add(propValue, propValueIndex);
                                if (!ActiveDocRep.NotIfcIndicesPropertyValues.ContainsKey(propValueIndex))
                                {
                                    ActiveDocRep.NotIfcIndicesPropertyValues.Add(propValueIndex, propValue);
                                }
                            }
                        }
                        // Only pairs where both the name and the value resolved are stored; a null
                        // name or value skips this property.
                        if (propNameIndex >= 0 && propValueIndex >= 0)
                        {
                            // Init for the MC object properties as for an IFC object
                            if (ActiveDocRep.NotIfcObjectPropertiesValues.ContainsKey(handle))
                            {
                                // For a name already present on this object the first value is
                                // kept and later ones are ignored.
                                if (!ActiveDocRep.NotIfcObjectPropertiesValues[handle].ContainsKey(propNameIndex))
                                {
                                    ActiveDocRep.NotIfcObjectPropertiesValues[handle].Add(propNameIndex, propValueIndex);
                                }
                            }
                            else
                            {
                                // The first stored property creates the object's inner map of name
                                // index to value index.
                                ActiveDocRep.NotIfcObjectPropertiesValues.Add(handle, new Dictionary<int, int> { { propNameIndex, propValueIndex } });
                            }
                            // Fill non IFC parameters (MC objects)
                            // If "Property Values Union Dict" does not contain both
                            // the property name and the Property Value, then set values
                            ObjectClass objectClass = isFlat ? ObjectClass.Flat : ObjectClass.Other;
                            System.Windows.Media.ImageSource imageSource = isFlat ? ImageStore.CheckIM_Flat : ImageStore.CheckIM_Other;
                            FilteringCollectionItem filteringCollectionItem = new FilteringCollectionItem(
                                objectClass, propValue, imageSource);
                            if (ActiveDocRep.IfcDocRep.PropertyNamesValuesUnion.ContainsKey(propName))
                            {
                                // Adding to a HashSet means an item equal to one already in the
                                // set is not added twice.
                                ActiveDocRep.IfcDocRep.PropertyNamesValuesUnion[propName].Add(filteringCollectionItem);
                            }
                            else
                            {
                                ActiveDocRep.IfcDocRep.PropertyNamesValuesUnion.Add(propName, new HashSet<FilteringCollectionItem> { filteringCollectionItem });
                            }
                        }
                    }
                }
            }
        }

        private bool SetListCollectionViewAsComboBoxSource(System.Collections.IList items, System.Windows.Controls.ComboBox comboBox,
            string? propertyNameOriginal = null)
        {
            // Returns false only when the list or the combo box is null; a new view is then never
            // created.
            bool result = false;
            if (items != null && comboBox != null)
            {
                // The list is wrapped in a new ListCollectionView each time, so each call gives
                // the combo box a fresh view of the items.
                System.Windows.Data.ListCollectionView? listCollectionView = new System.Windows.Data.ListCollectionView(items);
                if (listCollectionView != null)
                {
                    // The current item is cleared so the combo box starts with no value
                    // preselected.
                    listCollectionView.MoveCurrentTo(null);
                    comboBox.ItemsSource = listCollectionView;
                    if (propertyNameOriginal != null)
                    {
                        // The tag records which property the source was built for;
                        // SetPropertyValuesComboBoxDefaultSource compares it to decide whether to
                        // rebuild.
                        comboBox.Tag = propertyNameOriginal;
                    }
                    result = true;
                }
            }
            return result;
        }
        private void SetPropertyValuesComboBoxDefaultSource(System.Windows.Controls.ComboBox comboBox, string propertyNameOriginal)
        {
            // Missing rep, union, combo box or property name leaves the combo box as it is.
            if (ActiveDocRep == null || ActiveDocRep.IfcDocRep.PropertyNamesValuesUnion == null ||
                comboBox == null || propertyNameOriginal == null)
            {
                return;
            }
            // The item style is looked up and set only the first time, while the combo box has
            // none.
            if (comboBox.ItemContainerStyle == null)
            {
                System.Windows.Style? style = FindResource(STYLE_COMBOBOX_ITEM_PROPERTY_NAME_OR_PROPERTY_VALUE_WITH_IMAGE_NAME) as System.Windows.Style;
                comboBox.ItemContainerStyle = style;
            }
            // Add property values source to all (for 0 or 1 source present) 
            if (comboBox.ItemsSource == null || comboBox.Tag == null || comboBox.Tag.ToString() != propertyNameOriginal ||
                m_docWithAppendedObjectIds.Contains(ActiveDocRep.IfcDocRep.Id))
            {
                m_docWithAppendedObjectIds.Remove(ActiveDocRep.IfcDocRep.Id);
                string? propertyName = propertyNameOriginal;
                // If the exact name is not in the union, the variant from GetPropertyNameNoCat is
                // tried; if neither is found the source is reset and the method ends.
                if (!ActiveDocRep.IfcDocRep.PropertyNamesValuesUnion.ContainsKey(propertyName))
                {
                    propertyName = GetPropertyNameNoCat(propertyName);
                    if (propertyName != null && !ActiveDocRep.IfcDocRep.PropertyNamesValuesUnion.ContainsKey(propertyName))
                    {
                        propertyName = null;
                    }
                }
                if (propertyName == null)
                {
                    ResetComboBoxSource(comboBox);
                    return;
                }
                        
                HashSet<FilteringCollectionItem> hashSetMcObject = ActiveDocRep.IfcDocRep.PropertyNamesValuesUnion[propertyName];
                // Values sort as numbers only if every value converts to a double; a single
                // non-numeric value makes the whole list sort as text.
                bool isAllDouble = true;
                foreach (FilteringCollectionItem filteringItem in hashSetMcObject)
                {
                    if (double.IsNaN(Utils.GetDoubleValue(filteringItem.Text)))
                    {
                        isAllDouble = false;
                        break;
                    }
                }
                ObservableCollection<FilteringCollectionItem>? observableCollectionMcObject = null;
                if (isAllDouble)
                {
                    // Numeric order gives 9, 10, 100 where text order would give 10, 100, 9.
                    observableCollectionMcObject = new ObservableCollection<FilteringCollectionItem>(hashSetMcObject.OrderBy(x => Utils.GetDoubleValue(x.Text)));
                }
                else
                {
                    // Text order uses the default culture-sensitive string comparer.
                    observableCollectionMcObject = new ObservableCollection<FilteringCollectionItem>(hashSetMcObject.OrderBy(x => x.Text));
                }
                // If the view cannot be set, the combo box source is reset rather than left
                // half-built.
                if (!SetListCollectionViewAsComboBoxSource(observableCollectionMcObject, comboBox, propertyNameOriginal))
                {
                    ResetComboBoxSource(comboBox);
                    return;
                }
            }
            else
            {
                // When the existing source still matches the property, only its filter is reset
                // and the items are kept.
                ResetComboBoxListCollectionViewFilter(comboBox);
            }
        }

        /// <summary>
        /// Отображение количеств проверяемых элементов (IFC и не IFC) в заголовках проверок
        /// </summary>
        /// <param name="button"></param>
        /// <param name="isLeft"></param>
        private void ShowObjectsCountInButton(System.Windows.Controls.Button? button, bool isLeft)
        {
            // Nothing is shown unless the button is bound to a rule; isLeft selects which side's
            // sets are counted.
            if (button != null && button.DataContext is JsRuleQuery)
            {
                JsRuleQuery jsRQ = (JsRuleQuery)button.DataContext;
                // The null-forgiving operators assume both sides' IFC and non-IFC collections are
                // already filled for the rule.
                Dictionary<string, HashSet<IfcIdSet>> ifcObjectIds = isLeft ? jsRQ.IfcObjectIdsLeft! : jsRQ.IfcObjectIdsRight!;
                int totalCount = isLeft ? jsRQ.NotIfcObjectIdsLeft!.Count : jsRQ.NotIfcObjectIdsRight!.Count;
                // The total is the non-IFC count plus the size of each IFC file's ID set; 3
                // non-IFC objects with 2 in one file and 4 in another give 9.
                foreach (string item in ifcObjectIds.Keys)  // IFC File Name
                {
                    totalCount += ifcObjectIds[item].Count;
                }
                // A total of zero shows an empty button instead of 0.
                button.Content = totalCount == 0 ? string.Empty : totalCount.ToString();
            }
        }
    }
}
