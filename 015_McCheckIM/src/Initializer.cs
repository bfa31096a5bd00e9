/*
 * Hooks the McCheckIM module into the host as a UI extension. InitializeUI creates the model-check
 * panel and its report panel only on a matching platform, application and configuration, and keeps
 * the created windows in static fields that other libraries read through static properties. Static
 * flags record rule copying, rules or reports export, and test runs;
 * SetDocumentChangedByCheckIMPanels marks the active document representation as changed. The
 * CHECK_IM_TEST_REGISTER_COMMANDS command registers automated test commands that drive the panel
 * through its button handlers and report outcomes as "NAME:1" or "NAME:0" notifications. Each rule
 * check test is a chain of three commands run in order: NAME_PREPARE imports IFC files and a rules
 * file, CHECK_IM_TEST_START runs the check, and NAME_ANALYZE compares the produced reports with an
 * expectation file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DalmeDex;
using McCheckIM.RuleClasses;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DataServices;
using Pelvira.Runtime;
using Newtonsoft.Json;

namespace McCheckIM
{
    /// <summary>
    /// Represents a pelvira application extension.
    /// </summary>
    public class Initializer : IUIExtensionApplication, IExtensionApplication
    {
        #region Static fields

        /// <summary>
        /// Postfix for check-test command names corresponding to the command that should be called before
        /// <see cref="COMMAND_CHECK_IM_TEST_START"/>.
        /// </summary>
        private const string CHECK_IM_TEST_POSTFIX_PREPARE = "_PREPARE";

        /// <summary>
        /// Postfix for check-test command names corresponding to the command that should be called after
        /// <see cref="COMMAND_CHECK_IM_TEST_START"/>.
        /// </summary>
        private const string CHECK_IM_TEST_POSTFIX_ANALYZE = "_ANALYZE";

        /// <summary>
        /// Command for starting check-test from code.
        /// </summary>
        private const string COMMAND_CHECK_IM_TEST_START = "CHECK_IM_TEST_START";

        /// <summary>
        /// Type shared instance, providing ability to access IFC panel data from <see cref="DalmeDex"/>
        /// module.
        /// </summary>
        private static SharedPanelsData m_ifcSharedPanelsData = new SharedPanelsData();

        /// <summary>
        /// Type shared instance, providing ability to access <see cref="m_checkIMPanelInstance"/> from
        /// <see cref="McCheckIM"/> module.
        /// </summary>
        private static SharedPanelsData m_checkIMSharedPanelsData = new SharedPanelsData();

        /// <summary>
        /// Type shared instance, providing ability to access <see cref="CheckIMWindow"/> from library, being out of
        /// <see cref="McCheckIM"/> module references.
        /// </summary>
        private static CheckIMWindow? m_checkIMPanelInstance = null;

        /// <summary>
        /// Type shared instance, providing ability to access <see cref="CheckIMReportWindow"/> from library, being out
        /// of <see cref="McCheckIM"/> module references.
        /// </summary>
        private static CheckIMReportWindow? m_checkIMReportPanelInstance = null;

        /// <summary>
        /// Type shared instance, providing ability to get value from library, being out of <see cref="DalmeDex"/>
        /// module references.
        /// </summary>
        public static SharedPanelsData? IfcSharedPanelsData => m_ifcSharedPanelsData;

        /// <summary>
        /// Type shared instance, providing ability to get value from library, being out of <see cref="McCheckIM"/>
        /// module references.
        /// </summary>
        public static CheckIMWindow? CheckIMPanelInstance => m_checkIMPanelInstance;

        /// <summary>
        /// Type shared instance, providing ability to get value from library, being out of <see cref="McCheckIM"/>
        /// module references.
        /// </summary>
        public static CheckIMReportWindow? CheckIMReportPanelInstance => m_checkIMReportPanelInstance;

        /// <summary>
        /// Type shared instance, providing ability to get value from library, being out of <see cref="McCheckIM"/>
        /// module references.
        /// </summary>
        public static SharedPanelsData? CheckIMSharedPanelsData => m_checkIMSharedPanelsData;

        /// <summary>
        /// True if the rule is currently copied: in this case any dialog calls
        /// (like #PelviRa save changes, save settings) should be considered canceled by the user.
        /// </summary>
        private static bool m_isRuleCopyInProgress = false;

        /// <inheritdoc cref="m_isRuleCopyInProgress" />
        public static bool IsRuleCopyInProgress
        {
            // A single static flag shared by every panel and document. The public setter lets
            // other code raise it before copying a rule and lower it afterwards; while it is true,
            // dialogs are meant to be treated as canceled.
            get => m_isRuleCopyInProgress;
            set => m_isRuleCopyInProgress = value;
        }

        /// <summary>
        /// True if creating rules or reports file is currently in process: in this case any dialog calls
        /// (like #PelviRa save changes, save settings) should be considered canceled by the user.
        /// </summary>
        private static bool m_isRulesOrReportsExportInProgress = false;

        /// <inheritdoc cref="m_isRulesOrReportsExportInProgress" />
        public static bool IsRulesOrReportsExportInProgress
        {
            // Like IsRuleCopyInProgress, this is one static value for the whole process, so
            // overlapping exports share it: whichever export finishes first and clears it also
            // clears it for the others.
            get => m_isRulesOrReportsExportInProgress;
            set => m_isRulesOrReportsExportInProgress = value;
        }

        /// <summary>
        /// True if test is currently in process.
        /// </summary>
        private static bool m_isTestInProgress = false;

        /// <inheritdoc cref="m_isTestInProgress" />
        public static bool IsTestInProgress => m_isTestInProgress;
       
        /// <summary>
        /// The docreps.
        /// </summary>
        private static Dictionary<McObjectId, DocRep> m_docReps = new Dictionary<McObjectId, DocRep>();

        /// <inheritdoc cref="m_docReps" />
        public static Dictionary<McObjectId, DocRep> DocReps => m_docReps;

        #endregion // Static fields

        #region Static methods

        /// <summary>
        /// Set <see langword="true" /> to <see cref="DocRep.IsDocumentChangedByCheckIMPanels" /> current document
        /// representation.
        /// </summary>
        public static void SetDocumentChangedByCheckIMPanels()
        {
            // Nothing is marked while the panel is activating a document or a tab, or initializing
            // the combo box input set, so changes made by those steps do not flag the document.
            // Without a created panel the method does nothing.
            if (CheckIMPanelInstance != null && !(CheckIMPanelInstance.IsDocumentActivationInProgress || CheckIMPanelInstance.IsTabActivationInProgress || CheckIMPanelInstance.IsComboBoxInputSetInitializing))
            {
                // GetActiveDocRep may return null, and then nothing is marked and no command is
                // executed.
                DocRep? currentDocRep = CheckIMPanelInstance.GetActiveDocRep();
                // Testing the flag first means only the first call sets it and fires the host
                // command; later calls return quietly while the flag stays true.
                if (currentDocRep != null && !currentDocRep.IsDocumentChangedByCheckIMPanels)
                {
                    currentDocRep.IsDocumentChangedByCheckIMPanels = true;
                    // The host command runs only on the false-to-true transition, so a burst of
                    // panel edits triggers it once rather than once per edit.
                    McContext.ExecuteCommand("DocumentChanged");
                }
            }
        }

        #endregion // Static methods

        #region IUIExtensionApplication implementation

        /// <summary>
        /// Initialize UI with using the McUIFramework.
        /// </summary>
        public void InitializeUI()
        {
            // Each stage is wrapped in a try/catch that only writes the exception to debug output,
            // so a failure here does not stop the host from loading the extension; it only leaves
            // one or both panels uncreated.
            try
            {
                // [#636104] Отключение рендеринга выделения текста окна ввода тонирующим слоем
                AppContext.SetSwitch("Switch.System.Windows.Controls.Text.UseAdornerForTextboxSelectionRendering", false);

                // With no tab manager there is nowhere to dock the panels, so the method returns
                // before creating any. CheckIMPanelInstance and CheckIMReportPanelInstance then
                // stay null, and the test commands that need the panel take their failure path and
                // report 0.
                McTabManager mgdTabMngr = McContext.GetTabManager();
                if (mgdTabMngr == null)
                {
                    return;
                }

                #region Create panels

                // The inner try covers the platform checks and both panel blocks, so an exception
                // thrown while reading the McContext IDs is logged without reaching the outer
                // handler.
                try
                {
                    // Do not create panels in Sapr-Design configurations (#211476,#211831).
                    const int uiBlockingConfigurationFlags = 0x09000000;
                    // Panels are created only when all three conditions hold: the platform is
                    // mcPlatformMC2019, the application is mcApplicationSapr, and none of the bits
                    // of uiBlockingConfigurationFlags are set in the configuration ID. For
                    // example, a configuration value with bit 0x01000000 set gives a non-zero AND
                    // result, and both panels are skipped.
                    if (McContext.PlatformID == Pelvira.PlatformID.mcPlatformMC2019 &&
                        McContext.ApplicationID == ApplicationID.mcApplicationSapr &&
                        ((int)McContext.ConfigurationID & uiBlockingConfigurationFlags) == 0)
                    {
                        // Querying Model Conditions
                        #region MC Check IM

                        try
                        {
                            // The wrapper constructor hands the created window out through its out
                            // parameter, which writes straight into the static field that
                            // CheckIMPanelInstance exposes. This is how every later test command
                            // reaches the panel.
                            PanelWrapperCheckIM checkIMWrapper = new PanelWrapperCheckIM(out m_checkIMPanelInstance);
                            mgdTabMngr.Add(checkIMWrapper, Properties.Resources.IDS_MODEL_CHECK, "ModelCheck",
                                McContext.MainIcon);
                        }
                        catch (Exception ex)
                        {
                            // Each panel has its own try block, so a failure while building the
                            // model-check panel is logged and does not prevent the report panel
                            // from being created below.
                            McContext.DebugOutputMessage(ex);
                        }

                        #endregion // MC Check IM

                        // Report of Model Conditions Check
                        #region MC Check IM Report

                        try
                        {
                            // Follows the same pattern for the report window: its out parameter
                            // fills m_checkIMReportPanelInstance, which is read through
                            // CheckIMReportPanelInstance.
                            PanelWrapperCheckIMReport checkIMReportWrapper = new PanelWrapperCheckIMReport(out m_checkIMReportPanelInstance);
                            mgdTabMngr.Add(checkIMReportWrapper, Properties.Resources.IDS_MODEL_CHECK_REPORT, "ModelCheckReport",
                                McContext.MainIcon);
                        }
                        catch (Exception ex)
                        {
                            McContext.DebugOutputMessage(ex);
                        }

                        #endregion // MC Check IM Report
                    }
                }
                catch (Exception ex)
                {
                    // Catches anything thrown outside the two per-panel blocks, such as while
                    // reading PlatformID, ApplicationID or ConfigurationID.
                    McContext.DebugOutputMessage(ex);
                }

                #endregion // Create panels
            }
            catch (Exception ex)
            {
                // Catches failures outside panel creation, such as setting the AppContext switch
                // or getting the tab manager.
                McContext.DebugOutputMessage(ex);
            }            
        }

        /// <summary>
        /// Get last settings.
        /// </summary>
        public void Initialize()
        {
            // Refresh properties culture
            Properties.Resources.Culture = McContext.GetCulture();
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        public void Terminate()
        { }
        
        #endregion // IUIExtensionApplication implementation

        #region Commands

        /// <summary>
        /// Register runnable commands on environment initialization.
        /// </summary>
        [CommandMethod("CHECK_IM_TEST_REGISTER_COMMANDS",
            CommandFlags.ModalNoActiveDocPromptActivateTab |
            CommandFlags.PreventCallFromInputBox |
            CommandFlags.PreventCallFromScript |
            CommandFlags.NoMerge)]
        public static void cmd_test_CheckIM_RegisterCommands()
        {
            // The flags constant repeats the flags on this method's attribute, so every test
            // command registered below has the same restrictions as the registering command: it
            // cannot be called from the input box or a script.
            try
            {
                // Test commands flags
                const CommandFlags commandFlags = CommandFlags.ModalNoActiveDocPromptActivateTab |
                                                  CommandFlags.PreventCallFromInputBox |
                                                  CommandFlags.PreventCallFromScript |
                                                  CommandFlags.NoMerge;

                // Try activate tabs
                #region CHECK_IM_TEST_ACTIVATE_TAB

                const string commandActivateTab = "CHECK_IM_TEST_ACTIVATE_TAB";
                // The activation test reports 1 only if, after trying to activate the tab, the
                // panel exists, its tab is visible and it has an active document representation.
                // If activation fails or is skipped, the result is decided from the current state
                // alone.
                CommandDelegate cmdActivateTabInstance = delegate ()
                {
                    // Init result value
                    int res = 0;

                    try
                    {
                        // The pattern match checks that PanelWrapper implements IMgdBaseDialog and
                        // also binds it, because Activate takes that interface type.
                        if (CheckIMPanelInstance != null && // Check IM panel exist
                            CheckIMPanelInstance.PanelWrapper is IMgdBaseDialog mgdBasePanel) // Check IM panel wrapper exist
                        {
                            // Try activate Check IM panel
                            McTabManager? mgdTabMngr = McContext.GetTabManager();
                            // The wait runs only when Activate returns true. Otherwise the
                            // validation below runs immediately.
                            if (mgdTabMngr != null && mgdTabMngr.Activate(mgdBasePanel))
                            {
                                // Wait while active document representation is not null
                                Stopwatch sw = Stopwatch.StartNew();
                                // Polls until the panel reports an active document representation
                                // or 60000 ms (60 seconds) have passed, whichever comes first. On
                                // a timeout the validation below sees a null ActiveDocRep and res
                                // stays 0.
                                while (CheckIMPanelInstance.ActiveDocRep == null && sw.ElapsedMilliseconds < 60000)
                                {
                                    Task.Delay(1);
                                }

                                sw.Stop();
                            }
                        }

                        // Validate result
                        if (CheckIMPanelInstance != null && // Check IM panel exist
                            Utils.GetTabVisibility(CheckIMPanelInstance.PanelWrapper) && // Check IM panel is visible
                            CheckIMPanelInstance.ActiveDocRep != null) // Active document representation exist
                        {
                            // Set success value
                            res = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        McContext.DebugOutputMessage(ex);
                    }

                    // The notification text is the command name, a colon and the result, for
                    // example "CHECK_IM_TEST_ACTIVATE_TAB:1" on success. It is shown with 0 even
                    // after a caught exception, so each run of this command produces one
                    // notification.
                    McContext.ShowNotification($"{commandActivateTab}:{res}");
                };
                McContext.RegisterCommand(commandActivateTab, cmdActivateTabInstance, commandFlags);

                #endregion // CHECK_IM_TEST_ACTIVATE_TAB

                // Add folders/rules by buttons. Test case #690453. TC_0005_001
                #region CHECK_IM_TEST_ADD_FOLDER_BY_BUTTON CHECK_IM_TEST_ADD_RULE_BY_BUTTON

                const string commandAddFolderByButton = "CHECK_IM_TEST_ADD_FOLDER_BY_BUTTON";
                // Adds a folder through the panel's Add Folder button handler. The count checks
                // that decide success are in cmd_method_CheckIM_AddFolderRule.
                CommandDelegate cmdAddFolderByButtonInstance = delegate ()
                {
                    // Init result value
                    int res = 0;

                    try
                    {
                        // Passing true selects the folder button. The rule variant below passes
                        // false and otherwise shares all precondition and count logic.
                        if (cmd_method_CheckIM_AddFolderRule(true))
                        {
                            // Set success value
                            res = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        McContext.DebugOutputMessage(ex);
                    }

                    McContext.ShowNotification($"{commandAddFolderByButton}:{res}");
                };
                McContext.RegisterCommand(commandAddFolderByButton, cmdAddFolderByButtonInstance, commandFlags);

                const string commandAddRuleByButton = "CHECK_IM_TEST_ADD_RULE_BY_BUTTON";
                // Adds a rule through the panel's Add Rule button handler and reports success
                // under its own command name.
                CommandDelegate cmdAddRuleByButtonInstance = delegate ()
                {
                    // Init result value
                    int res = 0;

                    try
                    {
                        if (cmd_method_CheckIM_AddFolderRule(false))
                        {
                            // Set success value
                            res = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        McContext.DebugOutputMessage(ex);
                    }

                    McContext.ShowNotification($"{commandAddRuleByButton}:{res}");
                };
                McContext.RegisterCommand(commandAddRuleByButton, cmdAddRuleByButtonInstance, commandFlags);

                #endregion // CHECK_IM_TEST_ADD_FOLDER_BY_BUTTON CHECK_IM_TEST_ADD_RULE_BY_BUTTON

                #region CHECK_IM_TEST_DELETE_BY_BUTTON

                // Delete rules by button. Test case #690453. TC_0019_001
                const string commandDeleteByButton = "CHECK_IM_TEST_DELETE_BY_BUTTON";
                // The delete test needs at least two rules, with the same count in the tree and in
                // the document's rule dictionary. It removes all but one through the Delete button
                // handler and then expects both counts to be exactly 1.
                CommandDelegate cmdDeleteByButtonInstance = delegate ()
                {
                    // Init result value
                    int res = 0;

                    try
                    {
                        // Pass preconditions
                        if (CheckIMPanelInstance != null && CheckIMPanelInstance.ActiveDocRep != null && // Check IM panel exist
                            CheckIMPanelInstance.treeView != null && // Check IM tree view exist
                            CheckIMPanelInstance.treeView.ItemsSource is ObservableCollection<JsRuleQuery>) // Rules exist in tree view
                        {
                            // Get rules count
                            int items1Count = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource).Count;
                            // The tree count and the document's rule dictionary must agree both
                            // before and after deleting, so a delete that updates one store but
                            // not the other is reported as 0. For example, with 4 rules in each,
                            // the loop below runs 3 times.
                            int items2Count = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;

                            // Rules count are equal
                            if (items1Count == items2Count && items1Count > 1)
                            {
                                // Delete all rules, except one
                                for (int i = 0; i < items1Count - 1; i++)
                                {
                                    // The rule list is fetched again on each pass because every
                                    // delete changes the tree. The Count > 1 guard stops deleting
                                    // at one rule even if the list shrinks faster than the loop
                                    // counter expects.
                                    ObservableCollection<JsRuleQuery>? itemsSource = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource);
                                    if (itemsSource != null && itemsSource.Count > 1)
                                    {
                                        // The Delete handler acts on the selected item, so the
                                        // last rule in the list is selected first. The handler is
                                        // then invoked directly with a null sender and null
                                        // arguments, as if the button had been clicked.
                                        itemsSource.Last().IsSelected = true;
                                        CheckIMPanelInstance.ButtonDelete_Click(null, null);
                                    }
                                }

                                // Get count
                                int items1Count1 = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource).Count;
                                // After deleting, for example from 4 rules, success needs 1 rule
                                // in the tree and 1 in the dictionary. Any other result, or counts
                                // that disagree, leave res at 0.
                                int items2Count1 = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;

                                // Check results
                                if (items1Count1 == items2Count1 && items1Count1 == 1) // Only one rule must be left
                                {
                                    // Set success value
                                    res = 1;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        McContext.DebugOutputMessage(ex);
                    }

                    McContext.ShowNotification($"{commandDeleteByButton}:{res}");
                };
                McContext.RegisterCommand(commandDeleteByButton, cmdDeleteByButtonInstance, commandFlags);

                #endregion // CHECK_IM_TEST_DELETE_BY_BUTTON

                // Read/Write rules. Test case #690454. TC_0026_001
                #region CHECK_IM_TEST_READ_RULES_FROM_FILE CHECK_IM_TEST_WRITE_RULES_TO_FILE

                const string commandReadRulesFromFile = "CHECK_IM_TEST_READ_RULES_FROM_FILE";
                // The read test starts from exactly one rule, imports the read-test fixture file
                // from the test files directory, and checks that the result is one root folder
                // with one fully specified child rule.
                CommandDelegate cmdReadRulesFromFileInstance = delegate ()
                {
                    // Init result value
                    int res = 0;

                    try
                    {
                        // Pass preconditions
                        if (CheckIMPanelInstance != null && CheckIMPanelInstance.ActiveDocRep != null && // Check IM panel exist
                            CheckIMPanelInstance.treeView != null && // Check IM tree view exist
                            CheckIMPanelInstance.treeView.ItemsSource is ObservableCollection<JsRuleQuery>) // Rules exist in tree view
                        {
                            // Get rules count
                            int items1Count = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource).Count;
                            // The precondition is one rule in both stores. If an earlier test left
                            // more, this test reports 0 without reading the file.
                            int items2Count = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;

                            // Rules count is one
                            if (items1Count == items2Count && items1Count == 1)
                            {
                                // Create file name
                                string filePath = $"{cmd_method_CheckIM_GetFilesDir()}CheckIM_rule_0001_read_test.json";

                                // Import test rules
                                if (CheckIMPanelInstance.ReadRulesFromFile(filePath))
                                {
                                    // Get rules
                                    ObservableCollection<JsRuleQuery>? rulesAll = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource);

                                    // Get rules count
                                    int items1Count1 = rulesAll.Count;
                                    // Two rules are expected after the import: the "All rules"
                                    // root folder and the single imported child that the checks
                                    // below inspect.
                                    int items2Count1 = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;

                                    // Check results
                                    if (items1Count1 == items2Count1 && items1Count1 == 2)
                                    {
                                        // Top node
                                        JsRuleQuery rootRule = rulesAll.First();
                                        // The root must be a folder named exactly "All rules" that
                                        // holds exactly one child. Any extra or missing child
                                        // fails the test.
                                        if (rootRule.IsFolder && rootRule.Name == "All rules" && rootRule.Children.Count == 1)
                                        {
                                            // First folder node
                                            JsRuleQuery rule1 = rulesAll.First().Children.First();
                                            // Every text field and all four parameters of the
                                            // child must match the fixture exactly. Data types are
                                            // compared with nameof, so the expected strings are
                                            // "Double", "Double", "Boolean" and "String". Values
                                            // are compared as text, so "0.0001" and "True" must
                                            // appear in exactly that form.
                                            if (rule1.Name == "Test name" && rule1.SysName == "MinDistance" && rule1.Description == "Test description" &&
                                                rule1.Standard == "Test standard" && rule1.StandardReferenceText == "Test standard reference text" &&
                                                rule1.StandardReference == "Test standard reference link" && rule1.StandardExcerpt == "Test standard text" &&
                                                rule1.Type == "Minimum distance" && rule1.Parameters.Count == 4 &&
                                                rule1.Parameters[0].DataType == nameof(Double) && rule1.Parameters[0].Value == "12345" &&
                                                rule1.Parameters[1].DataType == nameof(Double) && rule1.Parameters[1].Value == "0.0001" &&
                                                rule1.Parameters[2].DataType == nameof(Boolean) && rule1.Parameters[2].Value == "True" &&
                                                rule1.Parameters[3].DataType == nameof(String) && rule1.Parameters[3].Value == "Any")
                                            {
                                                // Set success value
                                                res = 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        McContext.DebugOutputMessage(ex);
                    }

                    McContext.ShowNotification($"{commandReadRulesFromFile}:{res}");
                };
                McContext.RegisterCommand(commandReadRulesFromFile, cmdReadRulesFromFileInstance, commandFlags);

                const string commandWriteRulesToFile = "CHECK_IM_TEST_WRITE_RULES_TO_FILE";
                // The write test exports the panel's current rules to a temporary file and
                // compares its text with the read-test fixture as a whole string. Any difference
                // in formatting, whitespace or property order fails it, and it passes only when
                // the current rules serialize to exactly that file, such as the state left by the
                // read test.
                CommandDelegate cmdWriteRulesToFileInstance = delegate ()
                {
                    // Init result value
                    int res = 0;

                    try
                    {
                        // Pass preconditions
                        if (CheckIMPanelInstance != null && CheckIMPanelInstance.ActiveDocRep != null && // Check IM panel exist
                            CheckIMPanelInstance.treeView != null && // Check IM tree view exist
                            CheckIMPanelInstance.treeView.ItemsSource is ObservableCollection<JsRuleQuery>) // Rules exist in tree view
                        {
                            // Get temp output file name
                            string outputFileName = Path.GetTempFileName();

                            // Export test rules
                            if (CheckIMPanelInstance.WriteRulesToFile(outputFileName))
                            {
                                // Get test import file path
                                string testFilePath = $"{cmd_method_CheckIM_GetFilesDir()}CheckIM_rule_0001_read_test.json";

                                // Pass preconditions
                                if (File.Exists(testFilePath))
                                {
                                    // Expected rules file text
                                    string testJsonText = File.ReadAllText(outputFileName);

                                    // Comparision
                                    if (File.ReadAllText(testFilePath) == testJsonText)
                                    {
                                        // Set success value
                                        res = 1;
                                    }
                                }
                            }

                            // Delete temp output file
                            if (File.Exists(outputFileName))
                            {
                                // The temporary file is deleted whether the comparison passed or
                                // failed, as long as the preconditions held and nothing threw
                                // before this point.
                                File.Delete(outputFileName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        McContext.DebugOutputMessage(ex);
                    }

                    // Reports under the write command's name in the same "NAME:result" form as the
                    // other tests.
                    McContext.ShowNotification($"{commandWriteRulesToFile}:{res}");
                };
                McContext.RegisterCommand(commandWriteRulesToFile, cmdWriteRulesToFileInstance, commandFlags);

                #endregion // CHECK_IM_TEST_READ_RULES_FROM_FILE CHECK_IM_TEST_WRITE_RULES_TO_FILE

                // Common
                #region CHECK_IM_TEST_START

                // TC_0027_001
                CommandDelegate cmdTestStartInstance = delegate ()
                {
                    // This command shows no notification of its own. Its outcome is judged by the
                    // NAME_ANALYZE command that runs after it in the check-test chain.
                    try
                    {
                        if (CheckIMPanelInstance != null)
                        {
                            // Raising m_isTestInProgress before calling the Start handler lets
                            // code that reads IsTestInProgress tell a test run from a user's
                            // click.
                            m_isTestInProgress = true;
                            // The handler is invoked with a null sender and null arguments, so it
                            // must not depend on them.
                            CheckIMPanelInstance.ButtonStart_Click(null, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        McContext.DebugOutputMessage(ex);
                    }
                    finally
                    {
                        // The flag is cleared in finally, so an exception from the handler does
                        // not leave it stuck at true. It is cleared as soon as ButtonStart_Click
                        // returns.
                        m_isTestInProgress = false;
                    }
                };
                // The command is registered under the shared constant, so
                // cmd_method_CheckIM_RunCheckTestCommands can execute it by the same name between
                // each test's prepare and analyze steps.
                McContext.RegisterCommand(COMMAND_CHECK_IM_TEST_START, cmdTestStartInstance, commandFlags);

                #endregion // CHECK_IM_TEST_START

                #region Check-test methods

                // Check test methods. Test cases #690456, #690457.
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_MIN_DISTANCE", "CheckIM_rule_0002_min_distance.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                // Each call registers three commands. For example, "CHECK_IM_TEST_MAX_DISTANCE"
                // runs the chain, "CHECK_IM_TEST_MAX_DISTANCE_PREPARE" imports the listed IFC
                // files and the rules file, and "CHECK_IM_TEST_MAX_DISTANCE_ANALYZE" compares
                // reports with "CheckIM_expect_0003_max_distance.json".
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_MAX_DISTANCE", "CheckIM_rule_0003_max_distance.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_DISTANCE_BETWEEN_OBJECTS", "CheckIM_rule_0004_distance_between_objects.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_POINT_ON_LINE", "CheckIM_rule_0005_point_on_line.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_OBJECT_POINT_IN_OBJECT", "CheckIM_rule_0006_object_point_in_object.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_OBJECTS_EXIST", "CheckIM_rule_0007_objects_exist.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                // The three IFC files are imported together in a single ImportIfc call during the
                // prepare step, so the intersection rules see all three models at once.
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_OBJECTS_INTERSECTION", "CheckIM_rule_0008_objects_intersection.json", new List<string>() { "CheckIM_ifc_building_foundation.ifc", "CheckIM_ifc_building_room.ifc", "CheckIM_ifc_building_heating.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_OBJECTS_TOUCH", "CheckIM_rule_0009_objects_touch.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_OBJECTS_FULL_INCLUSION", "CheckIM_rule_0010_objects_full_inclusion.json", new List<string>() { "CheckIM_ifc_house.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_OBJECT_POINT_PROJECTION_IN_OBJECT_PROJECTION", "CheckIM_rule_0011_object_point_projection_in_object_projection.json", new List<string>() { "CheckIM_ifc_house.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_OBJECT_PROJECTIONS_INTERSECTION", "CheckIM_rule_0012_object_projections_intersection.json", new List<string>() { "CheckIM_ifc_house.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_OBJECT_PROJECTION_FULL_INCLUSION_IN_OBJECT_PROJECTION", "CheckIM_rule_0013_object_projection_full_inclusion_in_object_projection.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_GROUP_ATTRIBUTE_SUM", "CheckIM_rule_0014_group_attribute_sum.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_GROUP_AREA", "CheckIM_rule_0015_group_area.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_OBJECTS_COUNT_IN_GROUP", "CheckIM_rule_0016_objects_count_in_group.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_VALUE_OF_NUMERIC_ATTRIBUTE", "CheckIM_rule_0017_value_of_numeric_attribute.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_VALUE_OF_STRING_ATTRIBUTE", "CheckIM_rule_0018_value_of_string_attribute.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_ANGLE_BETWEEN_OBJECTS_AXES", "CheckIM_rule_0019_angle_between_objects_axes.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_DISTANCE_BETWEEN_OBJECTS_AXES", "CheckIM_rule_0020_distance_between_objects_axes.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_OBJECTS_DUPLICATE", "CheckIM_rule_0021_objects_duplicate.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                // The correct and incorrect numbering tests each use their own IFC fixture and
                // their own expectation file, so the same kind of rule can be checked against
                // models that should pass and models that should fail.
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_ATTRIBUTE_NUMBERING_SEQUENCE_CORRECT", "CheckIM_rule_0022_attribute_numbering_sequence_correct.json", new List<string>() { "CheckIM_ifc_numbering_sequence_correct.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_ATTRIBUTE_NUMBERING_SEQUENCE_INCORRECT", "CheckIM_rule_0023_attribute_numbering_sequence_incorrect.json", new List<string>() { "CheckIM_ifc_numbering_sequence_incorrect.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_OBJECTS_INCLUSION_IN_VOLUME", "CheckIM_rule_0024_objects_inclusion_in_volume.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_REL_CONTAINED_IN", "CheckIM_rule_0025_rel_contained_in.json", new List<string>() { "CheckIM_ifc_house.ifc" }, commandFlags);
                cmd_method_CheckIM_RegisterCheckTestCommands("CHECK_IM_TEST_SELECT", "CheckIM_rule_0026_select.json", new List<string>() { "CheckIM_ifc_collisions.ifc" }, commandFlags);

                #endregion // Check-test methods
            }
            catch (Exception ex)
            {
                // If a registration throws partway through, the commands registered before it stay
                // in place and the remaining ones are skipped.
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Add a folder or a rule by button and check that rule counts grew by one.
        /// </summary>
        /// <param name="isFolder">Output folder or rule query.</param>
        private static bool cmd_method_CheckIM_AddFolderRule(bool isFolder)
        {
            // Res checking
            bool res = false;

            // Pass preconditions
            if (CheckIMPanelInstance != null && CheckIMPanelInstance.ActiveDocRep != null && // Check IM panel exist
                CheckIMPanelInstance.treeView != null && // Check IM tree view exist
                CheckIMPanelInstance.treeView.ItemsSource is ObservableCollection<JsRuleQuery>) // Rules exist in tree view
            {
                // Get rules count
                int items1Count = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource).Count;
                // Both counts must agree before the click, so an existing mismatch is reported as
                // failure rather than being taken as the effect of the add.
                int items2Count = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;

                // Check results
                if (items1Count == items2Count)
                {
                    // Folder and rule addition differ only in which button handler runs; the
                    // counts are checked the same way afterwards.
                    if (isFolder)
                    {
                        CheckIMPanelInstance.ButtonFolderAdd_Click(null, null);
                    }
                    else
                    {
                        CheckIMPanelInstance.ButtonRuleAdd_Click(null, null);
                    }

                    // Get rules count
                    int items1Count1 = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource).Count;
                    // Success needs both counts to grow by exactly one and still agree. For
                    // example, 3 and 3 before and 4 and 4 after passes; 5 and 5, or 4 in the tree
                    // and 3 in the dictionary, fails.
                    int items2Count1 = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;

                    // Check results
                    if (items1Count1 == items2Count1 && items1Count1 - items1Count == 1 && items2Count1 - items2Count == 1)
                    {
                        // Set success value
                        res = true;
                    }
                }
            }

            // false also covers a missing panel, a missing active document representation and a
            // tree without a rule collection.
            return res;
        }

        /// <summary>
        /// Get files directory.
        /// </summary>
        private static string cmd_method_CheckIM_GetFilesDir()
        {
            // Stays empty if no assembly or location is available, and callers then build bare
            // file names.
            string dir = string.Empty;

            // Get IFC test files dir
            Assembly? assembly = Assembly.GetExecutingAssembly();
            if (assembly != null)
            {
                // Despite its name, this holds the assembly's file path including the file name,
                // not its folder.
                string? currentAppFileDir = assembly.Location;
                if (currentAppFileDir != null)
                {
                    // Because the path ends in the assembly file name, the first ".." only drops
                    // that name and the other three climb from the assembly's folder. For example,
                    // C:\A\B\C\D\McCheckIM.dll resolves to C:\A\AutoTests\Files\SPDS\CheckIM\. The
                    // trailing separator lets callers append file names by plain concatenation.
                    dir = Path.GetFullPath(Path.Combine(currentAppFileDir, "..\\..\\..\\..\\AutoTests\\Files\\SPDS\\CheckIM\\"));
                }
            }

            // If the result is empty, callers get bare file names, which file APIs resolve against
            // the current working directory.
            return dir;
        }

        /// <summary>
        /// Run check-test.
        /// </summary>
        private static void cmd_method_CheckIM_RunCheckTestCommands(string checkTestCommand)
        {
            // Runs one check test end to end by executing its three commands by name.
            try
            {
                // A blank or null command name runs nothing.
                if (!string.IsNullOrWhiteSpace(checkTestCommand))
                {
                    // The order matters: PREPARE loads the IFC models and rules, START runs the
                    // check on them, and ANALYZE reads the reports that START produced. Running
                    // ANALYZE first would compare against missing or stale reports.
                    McContext.ExecuteCommand(checkTestCommand + CHECK_IM_TEST_POSTFIX_PREPARE);
                    McContext.ExecuteCommand(COMMAND_CHECK_IM_TEST_START);
                    McContext.ExecuteCommand(checkTestCommand + CHECK_IM_TEST_POSTFIX_ANALYZE);
                }
            }
            catch (Exception e)
            {
                McContext.DebugOutputMessage(e);
            }
        }

        /// <summary>
        /// Prepare test class instance.
        /// </summary>
        private static void cmd_method_CheckIM_PrepareForCheck(List<string> ifcFileNames, string rulesFileName)
        {
            // Imports the IFC models into the DalmeDex IFC panel and the rules into the check
            // panel, so START has something to check.
            try
            {
                // Pass preconditions
                if (DalmeDex.Initializer.IfcPanelInstance != null && CheckIMPanelInstance != null)
                {
                    // If either panel is missing, nothing is imported and no notification is shown
                    // here. The later ANALYZE step then reports the outcome.
                    string testFilesDir = cmd_method_CheckIM_GetFilesDir();

                    // Get full path to IFC files
                    List<string> ifcFilePathsToImport = new List<string>();
                    // Each name is appended to the directory string, which already ends with a
                    // separator, giving full paths in the same order as the list passed at
                    // registration.
                    foreach (string testIfcFileName in ifcFileNames)
                    {
                        ifcFilePathsToImport.Add(testFilesDir + testIfcFileName);
                    }

                    // Import IFC models
                    DalmeDex.Initializer.IfcPanelInstance.ImportIfc(ifcFilePathsToImport, null);

                    // Import rules
                    CheckIMPanelInstance.ReadRulesFromFile(testFilesDir + rulesFileName);
                }
            }
            catch (Exception ex)
            {
                // A failed import is only logged. The analyze step then finds a rule or report
                // mismatch and reports 0.
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Analyze check-test results.
        /// </summary>
        /// <param name="checkTestCommand"></param>
        /// <param name="expectObject">2-dimension integer array for parameter generation check test rules, array of
        /// <see cref="string" /> for string check test rules.</param>
        private static void cmd_method_CheckIM_AnalyzeCheckResult(string checkTestCommand, object expectObject)
        {
            // TC_0033_001
            int res = 0;
            // The reports are read from CheckIMSharedPanelsData.ActiveDocRep, while the rule tree
            // comes from the panel, so both must refer to the same document for the Guids to
            // match.
            try
            {
                // Pass preconditions
                if (CheckIMPanelInstance != null && // Check IM panel exist
                    CheckIMPanelInstance.treeView != null && // Check IM tree view exist
                    CheckIMPanelInstance.treeView.ItemsSource is ObservableCollection<JsRuleQuery> && // Rules exist in tree view
                    CheckIMSharedPanelsData.ActiveDocRep != null)
                {
                    // Top rules
                    ObservableCollection<JsRuleQuery> itemsSource = (ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource;

                    // Assume that there is only one top rule
                    if (itemsSource.Count == 1)
                    {
                        // Child rules
                        JsRuleQuery jsRootRuleQuery = itemsSource.First();
                        // The expectation array needs exactly one entry per child of the single
                        // top-level rule, matched by position: entry i belongs to child i. For
                        // example, 3 children need an array of length 3, or res stays 0.
                        int childCount = jsRootRuleQuery.Children.Count;

                        // Check data
                        if (expectObject is Array && childCount == ((Array)expectObject).Length)
                        {
                            // Success flag
                            bool isSuccess = true;
                            if (expectObject is int[][])
                            {
                                // Correct cast
                                int[][] expectObjectInt2 = (int[][])expectObject;

                                // Validate each rule
                                for (int i = 0; i < childCount; i++)
                                {
                                    // Rule data invalid
                                    if (expectObjectInt2[i].Length != 2)
                                    {
                                        // Each integer entry must be a pair [positive count,
                                        // negative count]. Any other length fails the whole test.
                                        isSuccess = false;
                                        break;
                                    }

                                    // Report exists
                                    string? ruleGuid = jsRootRuleQuery.Children[i].Guid;
                                    // Reports are looked up by the child rule's Guid. A child with
                                    // no Guid or no report falls through to the failure below.
                                    if (ruleGuid != null && CheckIMSharedPanelsData.ActiveDocRep.CheckIMReportsDict.ContainsKey(ruleGuid))
                                    {
                                        // Get report and rest counts
                                        ReportClasses.JsReport report = CheckIMSharedPanelsData.ActiveDocRep.CheckIMReportsDict[ruleGuid];
                                        // A report whose Checks count is not exactly one moves on
                                        // to the next rule without its entry counts being
                                        // compared.
                                        if (report.Checks.Count != 1)
                                        {
                                            continue;
                                        }

                                        // The entries are tallied by outcome. For example, with
                                        // the expected pair [2,1], entries true, true, false pass,
                                        // while true, false, false give 1 and 2 and fail.
                                        int countPositive = 0;
                                        int countNegative = 0;
                                        foreach (ReportClasses.JsReportCheckEntry driItem in report.Check.Entries)
                                        {
                                            // IsOutputPositive is a nullable bool. Null means the
                                            // entry was not processed, and that fails the whole
                                            // test.
                                            if (driItem.IsOutputPositive == true)
                                            {
                                                countPositive++;
                                            }
                                            else if (driItem.IsOutputPositive == false)
                                            {
                                                countNegative++;
                                            }
                                            else
                                            {
                                                // Some item is not processed
                                                isSuccess = false;
                                                // This break only leaves the entry loop; the
                                                // isSuccess check below carries the failure out of
                                                // the rule loop.
                                                break;
                                            }
                                        }

                                        // Validate is success
                                        if (!isSuccess)
                                        {
                                            break;
                                        }

                                        // Check if rule item various values are equal to expected values
                                        if (expectObjectInt2[i][0] == countPositive && expectObjectInt2[i][1] == countNegative)
                                        {
                                            // A matching pair moves on to the next rule. A
                                            // mismatch falls through to the shared failure exit
                                            // below.
                                            continue;
                                        }
                                    }

                                    // This is the single failure exit, reached on a mismatch or a
                                    // missing report. It stops checking the remaining rules.
                                    isSuccess = false;
                                    break;
                                }
                            }
                            else if (expectObject is string[])
                            {
                                // Correct cast
                                string[] expectObjectStrArr = (string[])expectObject;

                                // Validate each rule
                                for (int i = 0; i < childCount; i++)
                                {
                                    // Report exists
                                    string? ruleGuid = jsRootRuleQuery.Children[i].Guid;
                                    // In the string branch, the expected array holds one string
                                    // per child, compared with the single entry's OutputProcessed.
                                    if (ruleGuid != null && CheckIMSharedPanelsData.ActiveDocRep.CheckIMReportsDict.ContainsKey(ruleGuid))
                                    {
                                        // Get report and rest counts
                                        ReportClasses.JsReport report = CheckIMSharedPanelsData.ActiveDocRep.CheckIMReportsDict[ruleGuid];

                                        // Skip reports without a single entry, otherwise check if rule item value is equal to expected value
                                        if (report.Checks.Count != 1 || report.Check.Entries.Count != 1 ||
                                            expectObjectStrArr[i] == report.Check.Entries.First().OutputProcessed)
                                        {
                                            // A report with exactly one check and one entry passes
                                            // only if OutputProcessed equals the expected string
                                            // exactly, case included. Reports with other shapes
                                            // are skipped.
                                            continue;
                                        }
                                    }

                                    // A child with no Guid or no report, or a string that differs,
                                    // ends the loop with failure.
                                    isSuccess = false;
                                    break;
                                }
                            }

                            // Validate is success
                            if (isSuccess)
                            {
                                // Set success value
                                res = 1;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            // The notification is shown in every case, with 0 when any precondition fails or an
            // exception was caught.
            McContext.ShowNotification($"{checkTestCommand}:{res}");
        }

        /// <summary>
        /// Register check-test commands.
        /// </summary>
        private static void cmd_method_CheckIM_RegisterCheckTestCommands(string command, string rulesFileName, List<string> ifcFileNames, CommandFlags commandFlags)
        {
            // The "pipeline" of launch commands to run all tests stages in one command performing further asynchronous ops
            // Test case #690457
            CommandDelegate cmdCheckTestCommandsInstance = delegate ()
            {
                // The delegate captures command, so each registered chain runs its own PREPARE and
                // ANALYZE commands.
                cmd_method_CheckIM_RunCheckTestCommands(command);
            };
            McContext.RegisterCommand(command, cmdCheckTestCommandsInstance, commandFlags);

            #region Prepare test

            // The delegate captures the IFC list and the rules file name, so each run of the
            // prepare command imports the same fixtures.
            CommandDelegate cmdTestPrepare = delegate ()
            {
                cmd_method_CheckIM_PrepareForCheck(ifcFileNames, rulesFileName);
            };
            // The name is formed with the shared postfix, for example
            // "CHECK_IM_TEST_GROUP_AREA_PREPARE", which matches what
            // cmd_method_CheckIM_RunCheckTestCommands executes.
            McContext.RegisterCommand(command + CHECK_IM_TEST_POSTFIX_PREPARE, cmdTestPrepare, commandFlags);

            #endregion // Prepare test

            #region Analyze test

            CommandDelegate cmdTestAnalyze = delegate ()
            {
                // The expectation file name comes from the rules file name. For example,
                // "CheckIM_rule_0014_group_attribute_sum.json" becomes
                // "CheckIM_expect_0014_group_attribute_sum.json". Replace changes every occurrence
                // of the prefix.
                string expectFilePath = cmd_method_CheckIM_GetFilesDir() + rulesFileName.Replace("CheckIM_rule_", "CheckIM_expect_");
                // If the expectation file is missing, this command does nothing and shows no
                // notification.
                if (File.Exists(expectFilePath))
                {
                    // Read expected results from file
                    string jsonText = File.ReadAllText(expectFilePath);

                    // Deserialize
                    bool isDeserializeSuccess = true;
                    // The Error handler records the failure and marks the error as handled, so
                    // Json.NET continues instead of throwing. The lambda captures
                    // isDeserializeSuccess, which lets one settings object serve both attempts
                    // once the flag is reset.
                    JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings()
                    {
                        Error = (s, e) => { isDeserializeSuccess = false; e.ErrorContext.Handled = true; }
                    };

                    // Try deserialize 2-dimension integer array for parameter generation check test rules
                    object? expectObject = null;
                    // First tries the integer form, for example [[3,0],[1,2]]. A string array such
                    // as ["x"] raises conversion errors, which the handler catches and turns into
                    // a false flag.
                    int[][]? expectObjectInt2 = JsonConvert.DeserializeObject<int[][]>(jsonText, jsonSerializerSettings);
                    // JSON that is just null deserializes without error to a null array, so
                    // expectObject stays null and no analysis or notification follows.
                    if (isDeserializeSuccess)
                    {
                        expectObject = expectObjectInt2;
                    }
                    else
                    {
                        // Restore flag
                        isDeserializeSuccess = true;

                        // Try deserialize string array for string check test rules
                        string[]? expectObjectStrArr = JsonConvert.DeserializeObject<string[]>(jsonText, jsonSerializerSettings);
                        // If the string form also fails, expectObject stays null and the test is
                        // not analyzed.
                        if (isDeserializeSuccess)
                        {
                            expectObject = expectObjectStrArr;
                        }
                    }

                    // Validate result
                    if (expectObject != null)
                    {
                        // Any non-null result is passed on, and AnalyzeCheckResult picks the
                        // integer-pair or string branch by its runtime type.
                        cmd_method_CheckIM_AnalyzeCheckResult(command, expectObject);
                    }
                }
            };
            // Registered under the ANALYZE postfix, which cmd_method_CheckIM_RunCheckTestCommands
            // executes last in the chain.
            McContext.RegisterCommand(command + CHECK_IM_TEST_POSTFIX_ANALYZE, cmdTestAnalyze, commandFlags);

            #endregion // Analyze test
        }

        #endregion // Commands
    }
}
