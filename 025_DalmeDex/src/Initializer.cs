/*
 * Builds the host extension that creates and docks the IFC, IFC-properties, BCF and model-check
 * panels, and keeps each panel in a static field so that static command methods and instance event
 * handlers reach the same objects. Several IFC commands work on values that the IFC panel has put
 * into its own fields before running the command, and they clear those values afterwards, so the
 * panel must set them first and then execute the command by name. The BCF part connects panel
 * callbacks and host document events to methods that move the view camera, build lists of
 * viewpoint components and store byte data inside documents. Test commands drive the model-check
 * panel through its button handlers, compare the results with JSON files found relative to the
 * assembly, and report each outcome as a "name:1" or "name:0" notification.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Media3D;

using Microsoft.Win32;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.BimAccess;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.Runtime;

using Newtonsoft.Json;

using System.Windows.Forms;
using System.Windows;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Drawing;
using PelviraGui;
using System.Runtime.InteropServices;
using System.ComponentModel;

using LorraLix.BcfWpf;
using LorraLix.BcfWpf.BcfInterfaces;
using BcfElementClasses;

using DalmeDex.BcfWpf;
using DalmeDex.CheckIM;
using DalmeDex.CheckIM.RuleClasses;
using DalmeDex.CheckIM.ReportClasses;
using DalmeDex.IFC;
using DalmeDex.IFC.IfcStructureClasses;
using System.Windows.Interop;

using IfcBaseLib;


namespace DalmeDex
{
/// <summary>
/// Implements both the host's UI extension interface and the BCF panel API; the panel references
/// and shared data are static, so they are shared by every instance and by the static command
/// methods.
/// </summary>
public class Initializer : IUIExtensionApplication, IBcfPanelApi
{
  #region static



  // Private members


  private static IfcWindow m_ifcPanelInstance;

  /// <summary>
  /// Assigned through the out parameter of its panel wrapper in InitializeUI; it stays null if that
  /// constructor throws.
  /// </summary>
  private static IfcPropertiesWindow m_ifcPropertiesPanelInstance;

  /// <summary>
  /// Created when the type is initialised, so it exists before any panel does and never needs a
  /// null check.
  /// </summary>
  private static DalmeDex.IFC.SharedPanelsData m_ifcSharedPanelsData = new DalmeDex.IFC.SharedPanelsData();

  /// <summary>
  /// Assigned only when the application and configuration checks in InitializeUI pass; the BCF
  /// handlers check it for null before use.
  /// </summary>
  private static BcfWpfWindow m_bcfPanelInstance;

  /// <summary>
  /// Assigned in InitializeUI only on the BimTeam platform and application without the BimOnline or
  /// BimOnlyIFC configuration bits; the test commands check it for null.
  /// </summary>
  private static CheckIMWindow m_checkIMPanelInstance;

  /// <summary>
  /// Assigned under the same condition as the model-check panel, each in its own try block, so one
  /// of the two can exist without the other.
  /// </summary>
  private static CheckIMReportWindow m_checkIMReportPanelInstance;

  /// <summary>
  /// The model-check shared data; the test analysis reads its ActiveDocRep and uses its GetAllRules
  /// helper to count rules in the tree.
  /// </summary>
  private static DalmeDex.CheckIM.SharedPanelsData m_checkIMSharedPanelsData = new DalmeDex.CheckIM.SharedPanelsData();

  /// <summary>
  /// Exposed through a public setter, so code outside this class sets and clears it.
  /// </summary>
  private static bool m_isRuleCopyInProgress = false;

  /// <summary>
  /// Exposed through a public setter like the rule-copy flag; this class only stores the value.
  /// </summary>
  private static bool m_isRulesOrReportsExportInProgress = false;

  /// <summary>
  /// Set to true only for the duration of the start button call in the CHECK_IM_TEST_START command
  /// and reset in its finally block.
  /// </summary>
  private static bool m_isTestInProgress = false;

  /// <summary>
  /// Document representations keyed by document id; InitializeUI runs activation actions only for a
  /// document that has no entry here yet.
  /// </summary>
  private static Dictionary<McObjectId, DalmeDex.IFC.DocRep> m_docReps = new Dictionary<McObjectId, DalmeDex.IFC.DocRep>();

  /// <summary>
  /// A second map with the same key and value types, kept separately from m_docReps and exposed
  /// through DocRepsModal.
  /// </summary>
  private static Dictionary<McObjectId, DalmeDex.IFC.DocRep> m_docRepsModal = new Dictionary<McObjectId, DalmeDex.IFC.DocRep>();

  // Private members for BCF


  private static CustomViewpoint m_bcfViewpointForApplying;


  // Properties public static


  public static IfcWindow IfcPanelInstance
  {
    get => m_ifcPanelInstance;
  }
  public static IfcPropertiesWindow IfcPropertiesPanelInstance
  {
    get => m_ifcPropertiesPanelInstance;
  }
  public static DalmeDex.IFC.SharedPanelsData IfcSharedPanelsData
  {
    get => m_ifcSharedPanelsData;
  }
  public static BcfWpfWindow BcfPanelInstance
  {
    get => m_bcfPanelInstance;
  }
  public static CheckIMWindow CheckIMPanelInstance
  {
    get => m_checkIMPanelInstance;
  }
  public static CheckIMReportWindow CheckIMReportPanelInstance
  {
    get => m_checkIMReportPanelInstance;
  }
  public static DalmeDex.CheckIM.SharedPanelsData CheckIMSharedPanelsData
  {
    get => m_checkIMSharedPanelsData;
  }
  public static bool IsRuleCopyInProgress
  {
    get => m_isRuleCopyInProgress;
    set => m_isRuleCopyInProgress = value;
  }
  public static bool IsRulesOrReportsExportInProgress
  {
    get => m_isRulesOrReportsExportInProgress;
    set => m_isRulesOrReportsExportInProgress = value;
  }

  /// <summary>
  /// Read-only from outside; only the test start command in this class changes the flag.
  /// </summary>
  public static bool IsTestInProgress
  {
    get => m_isTestInProgress;
  }

  /// <summary>
  /// Returns the dictionary object itself, so callers that add or remove entries change the state
  /// that InitializeUI checks.
  /// </summary>
  public static Dictionary<McObjectId, DalmeDex.IFC.DocRep> DocReps
  {
    get => m_docReps;
  }

  public static Dictionary<McObjectId, DalmeDex.IFC.DocRep> DocRepsModal
  {
    get => m_docRepsModal;
  }

  #endregion
  #region static methods


  /// <summary>
  /// True when the IFC panel is missing or modal; the IFC commands below return at once on true, so
  /// they never dereference a null panel.
  /// </summary>
  public static bool IsPanelInstanceNullOrModal()
    => ((IfcPanelInstance == null) || (IfcPanelInstance.IsModal));

  /// <summary>
  /// Records that the model-check panels changed the document and then runs the DocumentChanged
  /// command; nothing is recorded while the panel is activating a document or a tab or initialising
  /// its input-set combo box.
  /// </summary>
  public static void SetDocumentChangedByCheckIMPanels()
  {
    if
    (
      (CheckIMPanelInstance != null) &&
      (!CheckIMPanelInstance.IsDocumentActivationInProgress) &&
      (!CheckIMPanelInstance.IsTabActivationInProgress) &&
      (!CheckIMPanelInstance.IsComboBoxInputSetInitializing)
    )
    {
      DalmeDex.IFC.DocRep docRep = CheckIMPanelInstance.GetActiveDocRep();
      // The flag is set only once: while it is already true, later calls neither set it again nor
      // run the command again, so a run of edits executes DocumentChanged one time.
      if ((docRep != null) && (!docRep.IsDocumentChangedByCheckIMPanels))
      {
        docRep.IsDocumentChangedByCheckIMPanels = true;
        // cmd_documentChanged has an empty body, so any effect of this call comes from the host
        // executing a registered command on the locked document, not from code in this class.
        McContext.ExecuteCommand("DocumentChanged");
      }

    }
  }

  /// <summary>
  /// Imports IFC files either from the folders and files the panel collected by drag-and-drop or,
  /// when there are none, from a multi-select file dialog.
  /// </summary>
  [CommandMethod("IfcView3D", flags: CommandFlags.LockDocument)]
  public static void cmd_importIFC()
  {
    if (IsPanelInstanceNullOrModal())
      return;

    try
    {
      // These early returns are inside the try, so the finally block still clears the import
      // target folder; the modal check above is outside it and skips the finally.
      if (McDynamicBimAccess.GetAccess() == null)
        return;

      if (McDocumentsManager.GetActiveDoc() == null)
        return;

      // Called before either import path, so the active document's import folder is current for
      // both the dropped files and the dialog files.
      IfcPanelInstance.ActualizeActiveDocRepImportFolder();

      // Dropped items take priority: the dialog opens only when both drop lists are empty.
      if (IfcPanelInstance.m_importedByDropIfcFolderPaths.Any() || IfcPanelInstance.m_importedByDropIfcFilePaths.Any())
      {
        foreach (string folderPath in IfcPanelInstance.m_importedByDropIfcFolderPaths)
        {
          List<string> filePath = new List<string>();
          // Collects every *.ifc file under the folder, including subfolders; for example, a
          // dropped folder with two IFC files at its top and one in a subfolder gives a list of
          // three paths.
          foreach (string file in Directory.EnumerateFiles(folderPath, String.Format("*{0}", ".ifc"), SearchOption.AllDirectories))
            filePath.Add(file);

          // Each dropped folder is imported as its own batch with the folder path as the second
          // argument, whereas dropped single files and dialog files pass null.
          IfcPanelInstance.ImportIfc(filePath, folderPath);
        }
        // The lists are cleared only after their imports return; an exception skips the clears and
        // the lists keep their items for the next run.
        IfcPanelInstance.m_importedByDropIfcFolderPaths.Clear();

        IfcPanelInstance.ImportIfc(IfcPanelInstance.m_importedByDropIfcFilePaths, null);
        IfcPanelInstance.m_importedByDropIfcFilePaths.Clear();
      }
      else
      {
        Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
        fileDialog.Title = DalmeDex.Properties.Resources.IDS_IFC_IMPORT_DIALOG_TITLE;
        fileDialog.FileName = string.Empty;
        fileDialog.DefaultExt = ".ifc";
        fileDialog.Filter = String.Format("IFC files ({0})|*{0}", ".ifc");
        fileDialog.Multiselect = true;

        // ShowDialog returns a nullable bool, and only false (for example, Cancel) ends the
        // command here; otherwise the selected FileNames are imported.
        if (fileDialog.ShowDialog() == false)
          return;

        IfcPanelInstance.ImportIfc(fileDialog.FileNames, null);
      }
    }
    catch (System.Exception ex)
    {
      // Exceptions from the import are written to debug output and not rethrown, so the command
      // always completes.
      McContext.DebugOutputMessage(ex);
    }
    finally
    {
      // Runs on every exit from the try, including the early returns and exceptions, so a target
      // folder set for one import does not carry over to the next.
      IfcPanelInstance.m_importTargetTviRepFolder = null;
    }
  }

  /// <summary>
  /// Runs the panel's model update under a wait cursor; the command flags ask the host to lock the
  /// document while it runs.
  /// </summary>
  [CommandMethod("UpdateIfcModels", flags: CommandFlags.Model | CommandFlags.LockDocument)]
  public static void cmd_UpdateIfcModels()
  {
    if (IsPanelInstanceNullOrModal())
      return;

    // The WinForms wait cursor is shown during the panel call and reset to the default cursor
    // after it returns; the next few commands use the same pattern.
    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

    IfcPanelInstance.UpdateIfcModels();

    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
  }

  /// <summary>
  /// Same shape as UpdateIfcModels, but calls the panel method for the selected changed models.
  /// </summary>
  [CommandMethod("UpdateSelectedChangedIfcModels", flags: CommandFlags.Model | CommandFlags.LockDocument)]
  public static void cmd_UpdateSelectedChangedIfcModels()
  {
    if (IsPanelInstanceNullOrModal())
      return;

    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

    IfcPanelInstance.UpdateSelectedChangedIfcModels();

    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
  }

  /// <summary>
  /// Deletes the nodes selected in the IFC panel, under the same modal check and wait cursor as the
  /// other IFC commands.
  /// </summary>
  [CommandMethod("DeleteIfcEntity", flags: CommandFlags.Model | CommandFlags.LockDocument)]
  public static void cmd_removeSelectedNodes()
  {
    if (IsPanelInstanceNullOrModal())
      return;

    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

    IfcPanelInstance.RemoveSelectedNodes();

    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
  }

  /// <summary>
  /// Applies a visibility change the panel staged earlier: m_changeStateNodeGuidsDict maps a string
  /// key to a set of node GUIDs, and m_changeStateNodeVisibility holds the target state.
  /// </summary>
  [CommandMethod("SetNodesVisibility", flags: CommandFlags.Model | CommandFlags.LockDocument | CommandFlags.RedrawView)]
  public static void cmd_setNodesVisibility()
  {
    if (IsPanelInstanceNullOrModal())
      return;

    // Unlike the commands above, this one needs both BIM access and an active document, because
    // each SetNodesVisibility call takes the document id.
    McBimAccess ibaccess = McDynamicBimAccess.GetAccess();
    if (ibaccess == null)
      return;
    McDocument document = McDocumentsManager.GetActiveDoc();
    if (document == null)
      return;

    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

    // One call per dictionary entry; for example, two keys with three and five GUIDs give two
    // calls, each with the same visibility value.
    foreach (KeyValuePair<string, HashSet<Guid>> kvp in IfcPanelInstance.m_changeStateNodeGuidsDict)
      ibaccess.SetNodesVisibility(document.ID, kvp.Key, kvp.Value, IfcPanelInstance.m_changeStateNodeVisibility);

    // The staged GUIDs are cleared and the visibility is reset to true, so a later staging that
    // fills only the dictionary shows nodes by default.
    IfcPanelInstance.m_changeStateNodeGuidsDict.Clear();
    IfcPanelInstance.m_changeStateNodeVisibility = true;

    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
  }

  /// <summary>
  /// Calls the panel's show/hide-only-this action, with the RedrawView flag so the host redraws the
  /// view after the command.
  /// </summary>
  [CommandMethod("SetNodesVisibilityShowHideOnlyThis", flags: CommandFlags.Model | CommandFlags.LockDocument | CommandFlags.RedrawView)]
  public static void cmd_setNodesVisibilityShowHideOnlyThis()
  {
    if (IsPanelInstanceNullOrModal())
      return;

    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

    IfcPanelInstance.ShowHideOnlyThis();

    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
  }

  /// <summary>
  /// Writes a value the panel staged beforehand: m_property is the target, m_propType the type to
  /// convert to, m_propValue the raw value.
  /// </summary>
  [CommandMethod("SetIfcPropertyValue", flags: CommandFlags.Model | CommandFlags.LockDocument | CommandFlags.RedrawView)]
  public static void cmd_setIFCPropertyValue()
  {
    if (IsPanelInstanceNullOrModal())
      return;

    if (IfcPanelInstance.m_property != null && IfcPanelInstance.m_propType != null)
    {
      try
      {
        // Convert.ChangeType converts the staged value before SetValue; for example, the string
        // "12" with type int becomes 12, while a value that cannot be converted throws and is
        // logged, leaving the property unchanged.
        IfcPanelInstance.m_property.SetValue(Convert.ChangeType(IfcPanelInstance.m_propValue, IfcPanelInstance.m_propType));
      }
      catch (System.Exception ex)
      {
        McContext.DebugOutputMessage(ex);
      }
    }

    // All three staged fields are cleared even when nothing was written or the conversion failed,
    // so a failed value is not retried on the next run.
    IfcPanelInstance.m_property = null;
    IfcPanelInstance.m_propType = null;
    IfcPanelInstance.m_propValue = null;
  }

  /// <summary>
  /// Gives SetDocumentChangedByCheckIMPanels a registered command name to execute; the body is
  /// intentionally empty.
  /// </summary>
  [CommandMethod("DocumentChanged", flags: CommandFlags.Model | CommandFlags.LockDocument | CommandFlags.UsePickset)]
  public static void cmd_documentChanged()
  {
    // Empty method.
  }

  // BCF commands


  public static void cmd_method_bcfChanged()
  {
    // Empty method.
  }

  /// <summary>
  /// Body of the ApplyBcfSceneToModelObjects command registered in InitializeUI;
  /// BcfPanApi_ApplyViewpoint stores the viewpoint in m_bcfViewpointForApplying and then executes
  /// the command, so the field carries the viewpoint into the command.
  /// </summary>
  public static void cmd_method_applyBcfSceneToModelObjects()
  {
    if (IsPanelInstanceNullOrModal())
      return;

    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

    IfcPanelInstance.ApplyBcfSceneToModelObjects(m_bcfViewpointForApplying);
    // Cleared after use so each stored viewpoint is applied to the model objects only once.
    m_bcfViewpointForApplying = null;

    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
  }


  // CheckIM commands


  private const string CHECK_IM_TEST_POSTFIX_PREPARE = "_PREPARE";
  /// <summary>
  /// The prepare and analyze suffixes are added to a test command name to form its sub-commands;
  /// for example, CHECK_IM_TEST_MIN_DISTANCE gets CHECK_IM_TEST_MIN_DISTANCE_PREPARE and
  /// CHECK_IM_TEST_MIN_DISTANCE_ANALYZE.
  /// </summary>
  private const string CHECK_IM_TEST_POSTFIX_ANALYZE = "_ANALYZE";
  /// <summary>
  /// A single start command name shared by all check tests, because starting the check does not
  /// depend on the test.
  /// </summary>
  private const string COMMAND_CHECK_IM_TEST_START = "CHECK_IM_TEST_START";

  /// <summary>
  /// Registers the model-check test commands at runtime; each reports through a notification of the
  /// form "name:result", where result is 1 on success and 0 on a failed condition or an exception.
  /// </summary>
  [CommandMethod("CHECK_IM_TEST_REGISTER_COMMANDS", CommandFlags.Model | CommandFlags.LockDocument | CommandFlags.UsePickset)]
  public static void cmd_test_CheckIM_RegisterCommands()
  {
    try
    {
      // The same flags are used for every command registered by this method and by the helper that
      // registers the check tests.
      CommandFlags commandFlags = CommandFlags.Model | CommandFlags.LockDocument | CommandFlags.UsePickset;

      // Activates the model-check tab and reports 1 only if the tab is visible and the panel has
      // an active document representation.
      string commandActivateTab = "CHECK_IM_TEST_ACTIVATE_TAB";
      McContext.RegisterCommand
      (
        commandActivateTab,
        new CommandDelegate(() =>
        {
          int result = 0;
          try
          {
            // The tab manager can activate the panel only through its IMgdBaseDialog wrapper; with
            // any other wrapper type this step is skipped, and only the visibility check below
            // decides the result.
            if ((CheckIMPanelInstance != null) && (CheckIMPanelInstance.PanelWrapper is IMgdBaseDialog))
            {
              McTabManager tabManager = McContext.GetTabManager();
              if ((tabManager != null) && tabManager.Activate((IMgdBaseDialog)CheckIMPanelInstance.PanelWrapper))
              {
                Stopwatch sw = Stopwatch.StartNew();
                // Waits after activation until the panel has an active document representation,
                // giving up after 60000 ms.
                while ((CheckIMPanelInstance.ActiveDocRep == null) && (sw.ElapsedMilliseconds < 60000))
                  System.Threading.Tasks.Task.Delay(1);
                sw.Stop();
              }
            }

            // Evaluated whether or not the wait above ran, so a panel that is already visible with
            // an active document representation passes without activation.
            if ((CheckIMPanelInstance != null) && (CheckIMPanelInstance.PanelWrapper.GetTabVisibility())
                 && (CheckIMPanelInstance.ActiveDocRep != null))
              result = 1;
          }
          catch (System.Exception ex)
          {
            McContext.DebugOutputMessage(ex);
          }
          McContext.ShowNotification(String.Format("{0}:{1}", commandActivateTab, result));
        }),
        commandFlags
      );


      // Adds a folder through the panel's add-folder button handler and reports the result of
      // cmd_method_CheckIM_AddFolderRule.
      string commandAddFolderByButton = "CHECK_IM_TEST_ADD_FOLDER_BY_BUTTON";
      McContext.RegisterCommand
      (
        commandAddFolderByButton,
        new CommandDelegate(() =>
        {
          int result = 0;
          try
          {
            if (cmd_method_CheckIM_AddFolderRule(true))
              result = 1;
          }
          catch (System.Exception ex)
          {
            McContext.DebugOutputMessage(ex);
          }
          McContext.ShowNotification(String.Format("{0}:{1}", commandAddFolderByButton, result));
        }),
        commandFlags
      );


      // The same as the folder test, but calls the add-rule button handler.
      string commandAddRuleByButton = "CHECK_IM_TEST_ADD_RULE_BY_BUTTON";
      McContext.RegisterCommand
      (
        commandAddRuleByButton,
        new CommandDelegate(() =>
        {
          int result = 0;
          try
          {
            if (cmd_method_CheckIM_AddFolderRule(false))
              result = 1;
          }
          catch (System.Exception ex)
          {
            McContext.DebugOutputMessage(ex);
          }
          McContext.ShowNotification(String.Format("{0}:{1}", commandAddRuleByButton, result));
        }),
        commandFlags
      );


      // Deletes all rules but one through the delete button handler and checks that the tree and
      // the dictionary end with exactly one entry each.
      string commandDeleteByButton = "CHECK_IM_TEST_DELETE_BY_BUTTON";
      McContext.RegisterCommand
      (
        commandDeleteByButton,
        new CommandDelegate(() =>
        {
          int result = 0;
          try
          {
            if ((CheckIMPanelInstance != null) && (CheckIMPanelInstance.ActiveDocRep != null)
             && (CheckIMPanelInstance.treeView != null) && (CheckIMPanelInstance.treeView.ItemsSource is ObservableCollection<JsRuleQuery>))
            {
              int rulesTreeViewItemsCount = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource).Count;
              int rulesDictCount = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;
              // Needs at least two entries, with the tree and the dictionary agreeing; for
              // example, with 3 entries the loop clicks delete twice and the test passes only if 1
              // entry remains in both.
              if ((rulesTreeViewItemsCount == rulesDictCount) && (rulesTreeViewItemsCount > 1))
              {
                // The handler is called with null sender and arguments, so each call must delete
                // the current selection without using them.
                for (int i = 0; i < (rulesTreeViewItemsCount - 1); i++)
                  CheckIMPanelInstance.ButtonDelete_Click(null, null);

                int rulesTreeViewItemsCountAfterDelete = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource).Count;
                int rulesDictCountAfterDelete = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;
                if ((rulesTreeViewItemsCountAfterDelete == rulesDictCountAfterDelete)
                     && (rulesTreeViewItemsCountAfterDelete == 1))
                  result = 1;
              }
            }
          }
          catch (System.Exception ex)
          {
            McContext.DebugOutputMessage(ex);
          }
          McContext.ShowNotification(String.Format("{0}:{1}", commandDeleteByButton, result));
        }),
        commandFlags
      );


      // Reads a rule file into a panel that holds one entry and checks every field of the rule
      // that was read.
      string commandReadRulesFromFile = "CHECK_IM_TEST_READ_RULES_FROM_FILE";
      McContext.RegisterCommand
      (
        commandReadRulesFromFile,
        new CommandDelegate(() =>
        {
          int result = 0;
          try
          {
            if ((CheckIMPanelInstance != null) && (CheckIMPanelInstance.ActiveDocRep != null)
                 && (CheckIMPanelInstance.treeView != null) && (CheckIMPanelInstance.treeView.ItemsSource is ObservableCollection<JsRuleQuery>))
            {
              int rulesTreeViewItemsCount = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource).Count;
              int rulesDictCount = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;
              // Starts only from exactly one entry in both the tree and the dictionary, the state
              // the delete test leaves behind.
              if ((rulesTreeViewItemsCount == rulesDictCount) && (rulesTreeViewItemsCount == 1))
              {
                // Built by plain concatenation, which works because cmd_method_CheckIM_GetFilesDir
                // returns a directory that ends with a separator.
                string jsonFilePath_CheckIM_rule_0001_read_test = cmd_method_CheckIM_GetFilesDir() + "CheckIM_rule_0001_read_test.json";
                if (CheckIMPanelInstance.ReadRulesFromFile(jsonFilePath_CheckIM_rule_0001_read_test))
                {
                  ObservableCollection<JsRuleQuery> rulesAfterReadTreeViewItems = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource);
                  int rulesAfterReadTreeViewItemsCount = rulesAfterReadTreeViewItems.Count;
                  int rulesAfterReadDictCount = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;
                  // Expects two entries after reading, which the checks below identify as the "All
                  // rules" folder and its single child rule.
                  if ((rulesAfterReadTreeViewItemsCount == rulesAfterReadDictCount)
                       && (rulesAfterReadTreeViewItemsCount == 2))
                  {
                    JsRuleQuery firstRuleRoot = rulesAfterReadTreeViewItems.First();
                    if (firstRuleRoot.IsFolder && (firstRuleRoot.Name == "All rules") && (firstRuleRoot.Children.Count == 1))
                    {
                      JsRuleQuery firstRule = firstRuleRoot.Children.First();
                      // Each rule field must match the text in the test file exactly, and the four
                      // parameters must have the data types double, double, bool and string, with
                      // values "12345", "0.0001", "True" and "Any" in that order.
                      if ((firstRule.Name == "Test name") && (firstRule.SysName == "MinDistance")
                          && (firstRule.Description == "Test description") && (firstRule.Standard == "Test standard")
                          && (firstRule.StandardReferenceText == "Test standard reference text")
                          && (firstRule.StandardReference == "Test standard reference link")
                          && (firstRule.StandardExcerpt == "Test standard text") && (firstRule.Type == "Minimum distance")
                          && (firstRule.Parameters.Count == 4)
                          && (firstRule.Parameters[0].DataType == typeof(double).Name)
                          && (firstRule.Parameters[0].Value == "12345")
                          && (firstRule.Parameters[1].DataType == typeof(double).Name)
                          && (firstRule.Parameters[1].Value == "0.0001")
                          && (firstRule.Parameters[2].DataType == typeof(bool).Name)
                          && (firstRule.Parameters[2].Value == "True")
                          && (firstRule.Parameters[3].DataType == typeof(string).Name)
                          && (firstRule.Parameters[3].Value == "Any"))
                        result = 1;
                    }
                  }
                }
              }
            }
          }
          catch (System.Exception ex)
          {
            McContext.DebugOutputMessage(ex);
          }
          McContext.ShowNotification(String.Format("{0}:{1}", commandReadRulesFromFile, result));
        }),
        commandFlags
      );


      // Writes the current rules to a temporary file and passes only if the written text equals
      // the file used by the read test.
      string commandWriteRulesToFile = "CHECK_IM_TEST_WRITE_RULES_TO_FILE";
      McContext.RegisterCommand
      (
        commandWriteRulesToFile,
        new CommandDelegate(() =>
        {
          int result = 0;
          try
          {
            if ((CheckIMPanelInstance != null) && (CheckIMPanelInstance.ActiveDocRep != null)
                 && (CheckIMPanelInstance.treeView != null) && (CheckIMPanelInstance.treeView.ItemsSource is ObservableCollection<JsRuleQuery>))
            {
              // Path.GetTempFileName creates an empty file with a unique name; the file is removed
              // at the end of this block whatever the comparison gives.
              string tempFilePath_CheckIM_rule_write_test = Path.GetTempFileName();
              if (CheckIMPanelInstance.WriteRulesToFile(tempFilePath_CheckIM_rule_write_test))
              {
                string filePath_CheckIM_rule_0001_read_test = cmd_method_CheckIM_GetFilesDir() + "CheckIM_rule_0001_read_test.json";
                // A missing reference file leaves the result at 0 without comparing anything.
                if (File.Exists(filePath_CheckIM_rule_0001_read_test))
                {
                  string contentTemp = File.ReadAllText(tempFilePath_CheckIM_rule_write_test);
                  string contentSource = File.ReadAllText(filePath_CheckIM_rule_0001_read_test);
                  // The whole texts are compared exactly, so any difference in formatting, order
                  // or line endings fails the test.
                  if (contentSource == contentTemp)
                    result = 1;
                }
              }

              if (File.Exists(tempFilePath_CheckIM_rule_write_test))
                File.Delete(tempFilePath_CheckIM_rule_write_test);
            }
          }
          catch (System.Exception ex)
          {
            McContext.DebugOutputMessage(ex);
          }
          McContext.ShowNotification(String.Format("{0}:{1}", commandWriteRulesToFile, result));
        }),
        commandFlags
      );


      // Runs the panel's start button handler with m_isTestInProgress set, so code that reads
      // IsTestInProgress during the click sees true; the finally block resets the flag even if the
      // click throws.
      McContext.RegisterCommand
      (
        COMMAND_CHECK_IM_TEST_START,
        new CommandDelegate(() =>
        {
          try
          {
            if (CheckIMPanelInstance != null)
            {
              m_isTestInProgress = true;
              CheckIMPanelInstance.ButtonStart_Click(null, null);
            }
          }
          catch (System.Exception ex)
          {
            McContext.DebugOutputMessage(ex);
          }
          finally
          {
            m_isTestInProgress = false;
          }
        }),
        commandFlags
      );


      // Each call registers three commands from one test name: the main command runs prepare,
      // start and analyze in that order; prepare imports the listed IFC files and reads the rules
      // file; analyze compares the reports with an expectation file derived from the rules file
      // name.
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_MIN_DISTANCE", "CheckIM_rule_0002_min_distance.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_MAX_DISTANCE", "CheckIM_rule_0003_max_distance.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_DISTANCE_BETWEEN_OBJECTS", "CheckIM_rule_0004_distance_between_objects.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_POINT_ON_LINE", "CheckIM_rule_0005_point_on_line.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_OBJECT_POINT_IN_OBJECT", "CheckIM_rule_0006_object_point_in_object.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_OBJECTS_EXIST", "CheckIM_rule_0007_objects_exist.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      // The only test that imports more than one IFC file; its three files are imported together
      // in one ImportIfc call.
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_OBJECTS_INTERSECTION", "CheckIM_rule_0008_objects_intersection.json",
        new List<string> { "CheckIM_ifc_building_foundation.ifc", "CheckIM_ifc_building_room.ifc", "CheckIM_ifc_building_heating.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_OBJECTS_TOUCH", "CheckIM_rule_0009_objects_touch.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_OBJECTS_FULL_INCLUSION", "CheckIM_rule_0010_objects_full_inclusion.json",
        new List<string> { "CheckIM_ifc_house.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_OBJECT_POINT_PROJECTION_IN_OBJECT_PROJECTION",
        "CheckIM_rule_0011_object_point_projection_in_object_projection.json",
        new List<string> { "CheckIM_ifc_house.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_OBJECT_PROJECTIONS_INTERSECTION", "CheckIM_rule_0012_object_projections_intersection.json",
        new List<string> { "CheckIM_ifc_house.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_OBJECT_PROJECTION_FULL_INCLUSION_IN_OBJECT_PROJECTION",
        "CheckIM_rule_0013_object_projection_full_inclusion_in_object_projection.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_GROUP_ATTRIBUTE_SUM", "CheckIM_rule_0014_group_attribute_sum.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_GROUP_AREA", "CheckIM_rule_0015_group_area.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_OBJECTS_COUNT_IN_GROUP", "CheckIM_rule_0016_objects_count_in_group.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_VALUE_OF_NUMERIC_ATTRIBUTE", "CheckIM_rule_0017_value_of_numeric_attribute.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_VALUE_OF_STRING_ATTRIBUTE", "CheckIM_rule_0018_value_of_string_attribute.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_ANGLE_BETWEEN_OBJECTS_AXES", "CheckIM_rule_0019_angle_between_objects_axes.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_DISTANCE_BETWEEN_OBJECTS_AXES", "CheckIM_rule_0020_distance_between_objects_axes.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_OBJECTS_DUPLICATE", "CheckIM_rule_0021_objects_duplicate.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_ATTRIBUTE_NUMBERING_SEQUENCE_CORRECT",
        "CheckIM_rule_0022_attribute_numbering_sequence_correct.json",
        new List<string> { "CheckIM_ifc_numbering_sequence_correct.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_ATTRIBUTE_NUMBERING_SEQUENCE_INCORRECT",
        "CheckIM_rule_0023_attribute_numbering_sequence_incorrect.json",
        new List<string> { "CheckIM_ifc_numbering_sequence_incorrect.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_OBJECTS_INCLUSION_IN_VOLUME", "CheckIM_rule_0024_objects_inclusion_in_volume.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_REL_CONTAINED_IN", "CheckIM_rule_0025_rel_contained_in.json",
        new List<string> { "CheckIM_ifc_house.ifc" }, commandFlags);
      cmd_method_CheckIM_RegisterCheckTestCommands
      ("CHECK_IM_TEST_SELECT", "CheckIM_rule_0026_select.json",
        new List<string> { "CheckIM_ifc_collisions.ifc" }, commandFlags);
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  /// <summary>
  /// Clicks the add-folder or add-rule handler and returns true only if the tree and dictionary
  /// counts agreed before and each grew by exactly one; for example, 3 and 3 must become 4 and 4,
  /// while 3 and 3 becoming 5 and 5 fails.
  /// </summary>
  private static bool cmd_method_CheckIM_AddFolderRule(bool isFolder)
  {
    bool isOkay = false;
    if ((CheckIMPanelInstance != null) && (CheckIMPanelInstance.ActiveDocRep != null)
         && (CheckIMPanelInstance.treeView != null) && (CheckIMPanelInstance.treeView.ItemsSource is ObservableCollection<JsRuleQuery>))
    {
      int rulesBeforeAddTreeViewItemsCount = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource).Count;
      int rulesBeforeAddDictCount = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;
      // If the counts already differ, no button is clicked and the method returns false.
      if (rulesBeforeAddTreeViewItemsCount == rulesBeforeAddDictCount)
      {
        if (isFolder)
          CheckIMPanelInstance.ButtonFolderAdd_Click(null, null);
        else
          CheckIMPanelInstance.ButtonRuleAdd_Click(null, null);

        int rulesAfterAddTreeViewItemsCount = CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource).Count;
        int rulesAfterAddDictCount = CheckIMPanelInstance.ActiveDocRep.CheckIMRulesDict.Count;
        if (rulesAfterAddTreeViewItemsCount == rulesAfterAddDictCount
             && (rulesAfterAddTreeViewItemsCount - rulesBeforeAddTreeViewItemsCount == 1)
             && (rulesAfterAddDictCount - rulesBeforeAddDictCount == 1))
          isOkay = true;
      }
    }
    return isOkay;
  }

  /// <summary>
  /// Finds the test files directory from the assembly file path; because the path is combined with
  /// the file name, the first ".." drops the file name, so an assembly at C:\a\b\c\d\x.dll gives
  /// C:\a\AutoTests\Files\SPDS\CheckIM\, with the trailing separator kept.
  /// </summary>
  private static string cmd_method_CheckIM_GetFilesDir()
  {
    string filesDir = String.Empty;
    Assembly? executingAssembly = Assembly.GetExecutingAssembly();
    if (executingAssembly != null)
    {
      string? assemblyLocation = executingAssembly.Location;
      if (assemblyLocation != null)
        filesDir = Path.GetFullPath(Path.Combine(assemblyLocation, "..\\..\\..\\..\\AutoTests\\Files\\SPDS\\CheckIM\\"));
    }
    // Returns an empty string when the assembly or its location is null, in which case callers
    // build bare file names.
    return filesDir;
  }

  /// <summary>
  /// Runs one check test by executing its prepare command, the shared start command and its analyze
  /// command in that order, each as a separate host command.
  /// </summary>
  private static void cmd_method_CheckIM_RunCheckTestCommands(string checkTestCommand)
  {
    try
    {
      // An empty or blank name runs nothing and shows no notification.
      if (!string.IsNullOrWhiteSpace(checkTestCommand))
      {
        McContext.ExecuteCommand(checkTestCommand + CHECK_IM_TEST_POSTFIX_PREPARE);
        McContext.ExecuteCommand(COMMAND_CHECK_IM_TEST_START);
        McContext.ExecuteCommand(checkTestCommand + CHECK_IM_TEST_POSTFIX_ANALYZE);
      }
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  /// <summary>
  /// Imports the listed IFC files and reads the rules file into the model-check panel; both panels
  /// must exist, or nothing happens.
  /// </summary>
  private static void cmd_method_CheckIM_PrepareForCheck(List<string> ifcFileNames, string rulesFileName)
  {
    try
    {
      if ((IfcPanelInstance != null) && (CheckIMPanelInstance != null))
      {
        string filesDir = cmd_method_CheckIM_GetFilesDir();

        List<string> ifcFileAndFolderPaths = new List<string>();
        // Each name is prefixed with the files directory; for example, "CheckIM_ifc_house.ifc"
        // becomes that directory followed by the name.
        foreach (string name in ifcFileNames)
          ifcFileAndFolderPaths.Add(filesDir + name);

        // The files go in as one batch with a null folder, the same way dropped single files are
        // imported.
        IfcPanelInstance.ImportIfc(ifcFileAndFolderPaths, null);

        string jsonRuleFilePath = filesDir + rulesFileName;
        // The boolean result is not checked here; a failed read shows up later as a mismatch in
        // the analysis.
        CheckIMPanelInstance.ReadRulesFromFile(jsonRuleFilePath);
      }
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  /// <summary>
  /// Compares the reports of the rules under the single tree root with the expected values,
  /// matching rules to array entries by position, and always posts a "name:0" or "name:1"
  /// notification.
  /// </summary>
  private static void cmd_method_CheckIM_AnalyzeCheckResult(string checkTestCommand, object expectObject)
  {
    int result = 0;
    try
    {
      if ((CheckIMPanelInstance != null) && (CheckIMPanelInstance.treeView != null)
           && (CheckIMPanelInstance.treeView.ItemsSource is ObservableCollection<JsRuleQuery>)
           && (CheckIMSharedPanelsData.ActiveDocRep != null))
      {
        ObservableCollection<JsRuleQuery> rulesTreeViewItems = (ObservableCollection<JsRuleQuery>)CheckIMPanelInstance.treeView.ItemsSource;
        // The tree must have exactly one root; its children are the rules being checked.
        if (rulesTreeViewItems.Count == 1)
        {
          JsRuleQuery rootRule = rulesTreeViewItems.First();
          int ruleCount = rootRule.Children.Count;
          // The expectation must be an array with one entry per rule; for example, 3 child rules
          // need exactly 3 entries, or the result stays 0.
          if ((expectObject is Array) && (ruleCount == ((Array)expectObject).Length))
          {
            bool isReportsChecked = true;

            // The int[][] form gives for each rule a pair [positive count, negative count] of
            // report entries.
            if (expectObject is int[][])
            {
              int[][] resultCounts = (int[][])expectObject;
              for (int i = 0; i < ruleCount; i++)
              {
                // Every pair must have exactly two numbers; [2] or [2,1,0] fails the whole check.
                if (resultCounts[i].Length != 2)
                {
                  isReportsChecked = false;
                  break;
                }
                string ruleGuid = rootRule.Children[i].Guid;
                // A rule without a GUID or without a report in the active document's reports
                // dictionary fails the check.
                if ((ruleGuid != null) && CheckIMSharedPanelsData.ActiveDocRep.CheckIMReportsDict.ContainsKey(ruleGuid))
                {
                  JsReport report = CheckIMSharedPanelsData.ActiveDocRep.CheckIMReportsDict[ruleGuid];
                  // A report whose Checks count is not 1 is skipped and counts as passing for that
                  // rule.
                  if (report.Checks.Count != 1)
                    continue;

                  int outputPositiveEntriesCount = 0;
                  int outputNegativeEntriesCount = 0;
                  // Counts the entries by IsOutputPositive; an entry whose value is neither true
                  // nor false fails the whole check at once.
                  foreach (JsReportCheckEntry entry in report.Check.Entries)
                  {
                    if (entry.IsOutputPositive == true)
                      outputPositiveEntriesCount++;
                    else if (entry.IsOutputPositive == false)
                      outputNegativeEntriesCount++;
                    else
                    {
                      isReportsChecked = false;
                      break;
                    }
                  }
                  if (!isReportsChecked)
                    break;

                  // For example, expectation [2,1] passes only if exactly two entries are positive
                  // and exactly one is negative.
                  if ((resultCounts[i][0] != outputPositiveEntriesCount)
                       || (resultCounts[i][1] != outputNegativeEntriesCount))
                  {
                    isReportsChecked = false;
                    break;
                  }
                }
                else
                {
                  isReportsChecked = false;
                  break;
                }
              }
            }
            else if (expectObject is string[])
            {
              // The string[] form gives for each rule the expected OutputProcessed text of its
              // single report entry.
              string[] resultSummaryStrings = (string[])expectObject;
              for (int i = 0; i < ruleCount; i++)
              {
                string ruleGuid = rootRule.Children[i].Guid;
                if ((ruleGuid != null) && CheckIMSharedPanelsData.ActiveDocRep.CheckIMReportsDict.ContainsKey(ruleGuid))
                {
                  JsReport report = CheckIMSharedPanelsData.ActiveDocRep.CheckIMReportsDict[ruleGuid];
                  // Only a report with one check and one entry is compared; a report of any other
                  // shape counts as passing, but a missing report still fails.
                  if ((report.Checks.Count == 1) && (report.Check.Entries.Count == 1)
                       && (resultSummaryStrings[i] != report.Check.Entries.First().OutputProcessed))
                  {
                    isReportsChecked = false;
                    break;
                  }
                }
                else
                {
                  isReportsChecked = false;
                  break;
                }
              }
            }

            if (isReportsChecked)
              result = 1;
          }
        }
      }
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
    // Posted in every case, including after an exception, so the test runner always gets a result
    // line for this command.
    McContext.ShowNotification(String.Format("{0}:{1}", checkTestCommand, result));
  }

  /// <summary>
  /// Registers the main, prepare and analyze commands for one check test; the lambdas capture the
  /// arguments, so each registered test keeps its own files.
  /// </summary>
  private static void cmd_method_CheckIM_RegisterCheckTestCommands
  (string command, string rulesFileName, List<string> ifcFileNames, CommandFlags commandFlags)
  {
    McContext.RegisterCommand
    (
      command,
      new CommandDelegate(() =>
      {
        // The main command only runs the sequence, so it can be executed by name like the
        // sub-commands it chains.
        cmd_method_CheckIM_RunCheckTestCommands(command);
      }),
      commandFlags
    );

    McContext.RegisterCommand
    (
      command + CHECK_IM_TEST_POSTFIX_PREPARE,
      new CommandDelegate(() =>
      {
        cmd_method_CheckIM_PrepareForCheck(ifcFileNames, rulesFileName);
      }),
      commandFlags
    );

    McContext.RegisterCommand
    (
      command + CHECK_IM_TEST_POSTFIX_ANALYZE,
      new CommandDelegate(() =>
      {
        // Resolved when the analyze command runs, not when it is registered.
        string filesDir = cmd_method_CheckIM_GetFilesDir();

        // The expectation file name comes from the rules file name; for example,
        // CheckIM_rule_0002_min_distance.json becomes CheckIM_expect_0002_min_distance.json.
        string filesExpectDir = rulesFileName.Replace("CheckIM_rule_", "CheckIM_expect_");
        string jsonExpectFilePath = filesDir + filesExpectDir;

        // Without an expectation file, the analyze step does nothing and posts no notification.
        if (File.Exists(jsonExpectFilePath))
        {
          string jsonExpectFileContent = File.ReadAllText(jsonExpectFilePath);
          bool isDeserializeSuccess = true;
          // The error handler marks the failure and sets Handled, so Json.NET does not throw; the
          // same settings object and captured flag are reused for the second attempt.
          Newtonsoft.Json.JsonSerializerSettings settingsJsonSerializer = new Newtonsoft.Json.JsonSerializerSettings
          {
            Error = (s, e) => { isDeserializeSuccess = false; e.ErrorContext.Handled = true; }
          };
          object? expectObject = null;

          // Tries the pair form first, for example [[2,1],[0,3]]; if that fails, the flag is reset
          // and the text is read as a string array, for example ["a","b"].
          int[][] expectIntArrayObject = Newtonsoft.Json.JsonConvert.DeserializeObject<int[][]>
                                         (jsonExpectFileContent, settingsJsonSerializer);
          if (isDeserializeSuccess)
            expectObject = expectIntArrayObject;
          else
          {
            isDeserializeSuccess = true;
            string[] expectStringArrayObject = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>
                                               (jsonExpectFileContent, settingsJsonSerializer);
            if (isDeserializeSuccess)
              expectObject = expectStringArrayObject;
          }

          // If both forms fail, or the text holds only the JSON literal null, there is no
          // expectation, so nothing is analyzed and no notification is shown.
          if (expectObject != null)
            cmd_method_CheckIM_AnalyzeCheckResult(command, expectObject);
        }
      }),
      commandFlags
    );
  }

  #endregion


  // Non static.


  #region

  public void Initialize()
  {
    // Sets the resource culture from the host before any panel is created, so titles and messages
    // use the host's language.
    DalmeDex.Properties.Resources.Culture = McContext.GetCulture();
  }

  /// <summary>
  /// Disposes only the IFC panel.
  /// </summary>
  public void Terminate()
  {
    if (IfcPanelInstance != null)
      IfcPanelInstance.Dispose();
  }

  /// <summary>
  /// Creates the panels and docks them as tabs, hooks the BCF callbacks and events, and runs
  /// activation for the document that is active at this point.
  /// </summary>
  public void InitializeUI()
  {
    try
    {
      // Set before any panel is created, so the switch already has this value when the panels'
      // controls are built.
      AppContext.SetSwitch("Switch.System.Windows.Controls.Text.UseAdornerForTextboxSelectionRendering", false);

      // Without a tab manager, no panel is created and every panel field stays null.
      McTabManager tabs = McContext.GetTabManager();
      if (tabs == null)
          return;

      // Each panel is created in its own try, so a failure in one does not stop the others; a
      // failing panel's static field stays null, and the null checks elsewhere handle that.
      try
      {
        String title = "IFC";
        // The wrapper hands back the inner window through the out parameter, which fills the
        // static field that the commands use.
        PanelWrapperIfc panel = new PanelWrapperIfc(out m_ifcPanelInstance);
        tabs.Add(panel, title, title, McContext.MainIcon);
      }
      catch (System.Exception ex)
      {
        McContext.DebugOutputMessage(ex);
      }

      try
      {
        PanelWrapperIfcProperties panel = new PanelWrapperIfcProperties(out m_ifcPropertiesPanelInstance);
        // The second argument is the localized title and the third a fixed identifier.
        tabs.Add(panel, DalmeDex.Properties.Resources.IDS_IFC_PROPERTIES, "IFCProperties", McContext.MainIcon);
      }
      catch (System.Exception ex)
      {
        McContext.DebugOutputMessage(ex);
      }

      try
      {
        // BCF is offered only in the BimTeam application and only when the configuration has
        // neither the BimOnline nor the BimOnlyIFC bit; for example, a configuration with
        // BimOnlyIFC set gives no BCF tab.
        if ((McContext.ApplicationID == ApplicationID.BimTeam) && ((McContext.ConfigurationID & (ConfigurationID.BimOnline | ConfigurationID.BimOnlyIFC)) == 0))
        {
          string title = "BCF";
          PanelWrapperBcf panel = new PanelWrapperBcf(out m_bcfPanelInstance);
          tabs.Add(panel, title, title, McContext.MainIcon);

          // Commands, event handlers and callbacks are set up only when the panel exists, so none
          // of them runs against a missing panel.
          if (BcfPanelInstance != null)
          {
            // These commands are registered at runtime rather than with attributes;
            // BcfPanApi_Changed and BcfPanApi_ApplyViewpoint execute them by name.
            McContext.RegisterCommand
            ("BcfChanged", new CommandDelegate(cmd_method_bcfChanged),
              CommandFlags.Model | CommandFlags.LockDocument | CommandFlags.UsePickset);
            McContext.RegisterCommand
            ("ApplyBcfSceneToModelObjects", new CommandDelegate(cmd_method_applyBcfSceneToModelObjects),
              CommandFlags.Model | CommandFlags.LockDocument | CommandFlags.RedrawView);

            // Host document events are connected once here and forward to the BCF panel through
            // the BcfPanApi methods below.
            GlobalEvents.ActivateDocument += GlobalEvents_ActivateDocument;
            GlobalEvents.DeactivateDocument += GlobalEvents_DeactivateDocument;
            GlobalEvents.CloseDocument += GlobalEvents_CloseDocument;
            GlobalEvents.SaveDocument += GlobalEvents_SaveDocument;
            GlobalEvents.CustomEvent += GlobalEvents_CustomEvent;
            GlobalEvents.CommandEnded += GlobalEvents_CommandEnded;

            // Connects the panel's requests for camera, screenshots, document data and
            // notifications to the implementations in this class.
            BcfPanelInstance.BcfPanApi_ActivatePanel += BcfPanApi_ActivatePanel;
            BcfPanelInstance.BcfPanApi_ApplyViewpoint += BcfPanApi_ApplyViewpoint;
            BcfPanelInstance.BcfPanApi_CreateViewpoint += BcfPanApi_CreateViewpoint;
            BcfPanelInstance.BcfPanApi_ShowNotification += BcfPanApi_ShowNotification;
            BcfPanelInstance.BcfPanApi_GetImportedIfcPaths += BcfPanApi_GetImportedIfcPaths;

            BcfPanelInstance.BcfPanApi_WriteDataToDocument += BcfPanApi_WriteDataToDocument;
            BcfPanelInstance.BcfPanApi_WriteDataFromExternalFileToDocument
              += BcfPanApi_WriteDataFromExternalFileToDocument;
            BcfPanelInstance.BcfPanApi_WriteBcfFileIdentifiersToDocument += BcfPanApi_WriteBcfFileIdentifiersToDocument;
            BcfPanelInstance.BcfPanApi_ReadBcfFileIdentifiersFromDocument
              += BcfPanApi_ReadBcfFileIdentifiersFromDocument;

            BcfPanelInstance.BcfPanApi_ReadDataFromDocumentToExternalFile += BcfPanApi_ReadDataFromDocumentToExternalFile;
            BcfPanelInstance.BcfPanApi_GetByteRepresentedScreenshot += BcfPanApi_GetByteRepresentedScreenshot;
            BcfPanelInstance.BcfPanApi_GetCamera += BcfPanApi_GetCamera;
            BcfPanelInstance.BcfPanApi_GetActiveSheetName += BcfPanApi_GetActiveSheetName;
            BcfPanelInstance.BcfPanApi_Changed += BcfPanApi_Changed;
            BcfPanelInstance.BcfPanApi_InitSaveDocument += BcfPanApi_InitSaveDocument;
            BcfPanelInstance.BcfPanApi_Help += BcfPanApi_Help;

            // The schema data is loaded and the theme colors applied after the callbacks are
            // connected, so the panel starts with both.
            LoadBcfExtensionsXsdData();
            SetBcfPanelPlatformThemeColors(BcfPanelInstance);
          }
        }
      }
      catch (System.Exception ex)
      {
        McContext.DebugOutputMessage(ex);
      }

      try
      {
        // The model-check panels also require the BimTeam platform ID, a stricter condition than
        // the one for the BCF panel.
        if
        (
         (McContext.PlatformID == Pelvira.PlatformID.BimTeam) &&
         (McContext.ApplicationID == ApplicationID.BimTeam) &&
         ((McContext.ConfigurationID & (ConfigurationID.BimOnline | ConfigurationID.BimOnlyIFC)) == 0)
        )
        {
          try
          {
            PanelWrapperCheckIM panel = new PanelWrapperCheckIM(out m_checkIMPanelInstance);
            tabs.Add(panel, DalmeDex.Properties.Resources.IDS_MODEL_CHECK, "ModelCheck", McContext.MainIcon);
          }
          catch (System.Exception ex)
          {
            McContext.DebugOutputMessage(ex);
          }

          try
          {
            PanelWrapperCheckIMReport panel = new PanelWrapperCheckIMReport(out m_checkIMReportPanelInstance);
            tabs.Add(panel, DalmeDex.Properties.Resources.IDS_MODEL_CHECK_REPORT, "ModelCheckReport", McContext.MainIcon);
          }
          catch (System.Exception ex)
          {
            McContext.DebugOutputMessage(ex);
          }
        }
      }
      catch (System.Exception ex)
      {
        McContext.DebugOutputMessage(ex);
      }

      try
      {
        // Runs the activation actions for the document that is active when the UI is initialised,
        // unless m_docReps already holds an entry for it.
        McDocument docActive = McDocument.ActiveDocument;
        if (docActive != null)
        {
          McObjectId docId = docActive.ID;
          if (!docId.IsNull && !m_docReps.ContainsKey(docId))
          {
            try
            {
              // The IFC and BCF activations are in separate tries, so a failure in one does not
              // stop the other.
              if (IfcPanelInstance != null)
                IfcPanelInstance.RunActivateDocumentActions(docId);
            }
            catch (System.Exception ex)
            {
              McContext.DebugOutputMessage(ex);
            }

            try
            {
              // The BCF panel identifies documents by Guid, so the document id is converted before
              // it is passed.
              if (BcfPanelInstance != null)
                BcfPanApi_ActivateDocument(BcfPanelInstance, docId.ToGuid());
            }
            catch (System.Exception ex)
            {
              McContext.DebugOutputMessage(ex);
            }
          }
        }
      }
      catch (System.Exception ex)
      {
        McContext.DebugOutputMessage(ex);
      }
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  /// <summary>
  /// Called when the BCF panel becomes active; it moves the perspective camera to the panel's
  /// optimal angle if needed.
  /// </summary>
  public void BcfPanApi_ActivatePanel()
  {
    try
    {
      BcfPanApi_SetOptimalAnglePerspectiveCameraByBcfPanelAppearing(BcfPanelInstance);
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  /// <summary>
  /// Accepts the document identifier as an object and acts only when it is a Guid; any other type
  /// is ignored.
  /// </summary>
  public void BcfPanApi_ActivateDocument(BcfWpfWindow bcfWpfWindowPanelInstance, object documentIdentifier)
  {
    if ((bcfWpfWindowPanelInstance != null) && (documentIdentifier is Guid))
      bcfWpfWindowPanelInstance.BcfPanApi_RunActivateDocumentActions((Guid)documentIdentifier);
  }

  public void BcfPanApi_DeactivateDocument(BcfWpfWindow bcfWpfWindowPanelInstance)
  {
    if (bcfWpfWindowPanelInstance != null)
      bcfWpfWindowPanelInstance.BcfPanApi_RunDeactivateDocumentActions();
  }

  /// <summary>
  /// Same Guid rule as activation; the handler below calls this only for the document that is
  /// currently active.
  /// </summary>
  public void BcfPanApi_CloseDocument(BcfWpfWindow bcfWpfWindowPanelInstance, object documentIdentifier)
  {
    if ((bcfWpfWindowPanelInstance != null) && (documentIdentifier is Guid))
      bcfWpfWindowPanelInstance.BcfPanApi_RunCloseDocumentActions((Guid)documentIdentifier);
  }

  public void BcfPanApi_SaveDocument(BcfWpfWindow bcfWpfWindowPanelInstance, object documentIdentifier, bool isAutosave)
  {
    if ((bcfWpfWindowPanelInstance != null) && (documentIdentifier is Guid))
      bcfWpfWindowPanelInstance.BcfPanApi_RunSaveDocumentActions((Guid)documentIdentifier, isAutosave);
  }

  /// <summary>
  /// Reacts to the end of host commands only while the BCF tab is visible.
  /// </summary>
  public void BcfPanApi_CommandEnded(BcfWpfWindow bcfWpfWindowPanelInstance, string commandName)
  {
    if (bcfWpfWindowPanelInstance == null)
      return;

    if (bcfWpfWindowPanelInstance.PanelWrapper == null)
      return;
    if (!bcfWpfWindowPanelInstance.PanelWrapper.GetTabVisibility())
      return;

    if (string.IsNullOrWhiteSpace(commandName))
      return;
    // Command names are compared in lower case; for example, "FITPERSPECTIVEVIEW" and
    // "FitPerspectiveView" both match.
    string cmdNameLower = commandName.ToLower();

    if ((bcfWpfWindowPanelInstance != null) && (cmdNameLower == "ApplyBcfSceneToModelObjects".ToLower()))
    {
      // After the scene has been applied, the panel can warn about IFC paths in the viewpoint that
      // do not exist.
      bcfWpfWindowPanelInstance.BcfPanApi_ShowNotExistIfcPathsWarning();
    }

    // SPDS-11179 изменение зум при открытии вкладки BCF
    if (cmdNameLower == "fitperspectiveview")
    {
      McDocument activeDocument = McDocument.ActiveDocument;
      if (activeDocument != null)
      {
        NativeView? activeView = activeDocument.ActiveView;
        Point3d eye_mm = default, target_mm = default;
        Vector3d upDir = default;
        bool isPerspective = false;
        double scaleOrAngle = 0.0;
        // This overload returns the camera through separate references; scaleOrAngle is compared
        // directly with the panel's optimal angle.
        activeView.GetCamera(ref eye_mm, ref target_mm, ref upDir,
                             ref isPerspective, ref scaleOrAngle);
        // When the angle differs from the optimal one, the camera keeps its eye, target and up
        // direction but gets the optimal angle, and a notification reports the change.
        if (scaleOrAngle != bcfWpfWindowPanelInstance.PlatformPerspCamOptimalAngle)
        {
          SetOptimalAnglePerspectiveCamera(activeView, eye_mm, target_mm, upDir);
          ShowPerspectiveCameraAngleChangedWarning();
        }
      }
    }
  }

  /// <summary>
  /// Applies the optimal angle when the BCF panel appears, but only to a perspective camera;
  /// orthogonal views are left unchanged.
  /// </summary>
  public void BcfPanApi_SetOptimalAnglePerspectiveCameraByBcfPanelAppearing(BcfWpfWindow bcfWpfWindowPanelInstance)
  {
    if (bcfWpfWindowPanelInstance == null)
      return;

    if (bcfWpfWindowPanelInstance.PanelWrapper == null)
      return;
    if (!bcfWpfWindowPanelInstance.PanelWrapper.GetTabVisibility())
      return;

    // SPDS-11179 изменение зум при открытии вкладки BCF
    McDocument activeDocument = McDocument.ActiveDocument;
    if (activeDocument != null)
    {
      NativeView? activeView = activeDocument.ActiveView;
      if (activeView != null)
      {
        CameraData cameraData = default;
        // Uses the overload that fills a CameraData structure and reports success; on failure
        // nothing changes.
        if (activeView.GetCamera(ref cameraData))
        {
          if (cameraData.Perspective
             && (cameraData.ScaleOrAngle != bcfWpfWindowPanelInstance.PlatformPerspCamOptimalAngle))
          {
            SetOptimalAnglePerspectiveCamera(activeView, cameraData.Eye, cameraData.Target, cameraData.UpDir);
            ShowPerspectiveCameraAngleChangedWarning();
          }
        }
      }
    }
  }

  public void BcfPanApi_ShowNotification(string text)
  {
    McContext.ShowNotification(text);
  }

  /// <summary>
  /// Applies a BCF viewpoint: it picks the matching sheet, sets the camera, then runs
  /// ApplyBcfSceneToModelObjects to apply the viewpoint's object scene.
  /// </summary>
  public void BcfPanApi_ApplyViewpoint(CustomViewpoint viewpoint)
  {
    if (BcfPanelInstance == null)
      return;

    if (viewpoint == null)
      return;

    // If a viewpoint has both cameras, the orthogonal one wins because it is checked first; with
    // neither camera, nothing is done.
    bool cameraIsOrthogonal = viewpoint.OrthogonalCamera != null;
    bool cameraIsPerspective = viewpoint.PerspectiveCamera != null;

    if (cameraIsOrthogonal || cameraIsPerspective)
    {
      McDocument activeDocument = McDocument.ActiveDocument;
      if (activeDocument != null)
      {
        bool isSheetFound = false;
        McDocument activeSheetModel = null;
        // Activates the sheet named in the viewpoint, or else the first model sheet, before
        // reading the active view.
        List<McObjectId> sheetModelIds = activeDocument.GetSheets();
        if (sheetModelIds.Any())
        {
          string sheetName = viewpoint.SheetName;
          if (sheetName != null)
          {
            foreach (McObjectId sheetModelId in sheetModelIds)
            {
              McDocument sheetModel = McDocumentsManager.GetDocument(sheetModelId);
              if (sheetModel != null)
              {
                // Remembers the first sheet that is a model as the fallback when no sheet name
                // matches.
                if (activeSheetModel == null && sheetModel.IsModel)
                  activeSheetModel = sheetModel;
                // Names must match exactly, including case; the first match ends the search.
                if (sheetModel.Name == sheetName)
                {
                  isSheetFound = true;
                  // A sheet is activated only when it is not already the active one.
                  if ((activeDocument.ActiveDocSheet != null) && (sheetModel.ID != activeDocument.ActiveDocSheet.ID))
                    sheetModel.Activate();
                  break;
                }
              }
            }
          }
          // Falls back to the first model sheet when the name was null or matched nothing, again
          // only if it is not already active.
          if ((!isSheetFound) && (activeSheetModel != null)
               && (activeDocument.ActiveDocSheet != null)
               && (activeSheetModel.ID != activeDocument.ActiveDocSheet.ID))
            activeSheetModel.Activate();
        }

        NativeView? activeView = activeDocument.ActiveView;
        if (activeView != null)
        {
          if (cameraIsOrthogonal)
          {
            // The viewpoint coordinates are multiplied by PlatformCoefUnits; for example, with a
            // coefficient of 1000, a coordinate of 2.5 becomes 2500.
            CustomOrthogonalCamera cameraData = viewpoint.OrthogonalCamera;
            // Пересчет в м.м.
            Point3d eye_mm = new Point3d
            (cameraData.CameraViewPoint.X, cameraData.CameraViewPoint.Y, cameraData.CameraViewPoint.Z) *
              BcfPanelInstance.PlatformCoefUnits;
            Point3d target_mm = new Point3d
            (cameraData.CameraTarget.X, cameraData.CameraTarget.Y, cameraData.CameraTarget.Z) *
              BcfPanelInstance.PlatformCoefUnits;
            // The up direction is a direction only, so it is not scaled.
            Vector3d upDir = new Vector3d
            (cameraData.CameraUpVector.X, cameraData.CameraUpVector.Y, cameraData.CameraUpVector.Z);
            // False selects an orthogonal camera, with the viewpoint's ViewToWorldScale as the
            // scale.
            activeView.SetCamera(eye_mm, target_mm, upDir, false, cameraData.ViewToWorldScale, true);
          }
          else if (cameraIsPerspective)
          {
            CustomPerspectiveCamera cameraData = viewpoint.PerspectiveCamera;
            // The field of view must lie strictly between 0 and 180; for example, 0 or 180 shows a
            // notification and returns before anything is applied, including the object scene.
            if ((cameraData.FieldOfView <= 0) || (cameraData.FieldOfView >= 180))
            {
              McContext.ShowNotification
              (string.Format
                (
                  "\n{0}\n{1} = {2}",
                  DalmeDex.Properties.Resources.IDS_SCENE_NOT_APPLIED_WRONG_CAMERA_FIELD_OF_VIEW_ANGLE,
                  DalmeDex.Properties.Resources.IDS_CAMERAS_FIELD_OF_VIEW_ANGLE,
                  cameraData.FieldOfView));
              return;
            }
            // Пересчет в м.м.
            Point3d eye_mm = new Point3d
            (cameraData.CameraViewPoint.X, cameraData.CameraViewPoint.Y, cameraData.CameraViewPoint.Z) *
              BcfPanelInstance.PlatformCoefUnits;
            Point3d target_mm = new Point3d
            (cameraData.CameraTarget.X, cameraData.CameraTarget.Y, cameraData.CameraTarget.Z) *
              BcfPanelInstance.PlatformCoefUnits;
            Vector3d upDir = new Vector3d
            (cameraData.CameraUpVector.X, cameraData.CameraUpVector.Y, cameraData.CameraUpVector.Z);

            // SPDS-11179 изменение зум при открытии вкладки BCF
            Point3d eye_mm_before = default, target_mm_before = default;
            Vector3d upDir_before = default;
            bool isPerspective_before = false;
            double scaleOrAngle_before = 0.0;
            activeView.GetCamera(ref eye_mm_before, ref target_mm_before, ref upDir_before,
                                  ref isPerspective_before, ref scaleOrAngle_before);
            bool applyBcfItemsOptimalAngle = false;
            bool showWarning = false;
            // Three cases: a perspective camera at another angle is reset and the user warned; an
            // orthogonal camera is reset without a warning; a perspective camera already at the
            // optimal angle is left as it is.
            if (isPerspective_before && (scaleOrAngle_before != BcfPanelInstance.PlatformPerspCamOptimalAngle))
            {
              applyBcfItemsOptimalAngle = true;
              showWarning = true;
            }
            else if (!isPerspective_before)
              applyBcfItemsOptimalAngle = true;
            if (applyBcfItemsOptimalAngle)
              SetOptimalAnglePerspectiveCamera
              (activeView, eye_mm_before, target_mm_before, upDir_before);
            if (showWarning)
              ShowPerspectiveCameraAngleChangedWarning();

            // The viewpoint's own field of view is not used; the camera gets the negated optimal
            // angle, the same value SetOptimalAnglePerspectiveCamera passes.
            activeView.SetCamera(eye_mm, target_mm, upDir, true, -BcfPanelInstance.PlatformPerspCamOptimalAngle, true);
          }
          // Redraws the view after either camera type has been set.
          activeView.Update();
        }
        // Stored before the command runs, because the command body reads the viewpoint from this
        // field.
        m_bcfViewpointForApplying = viewpoint;
        McContext.ExecuteCommand("ApplyBcfSceneToModelObjects");
      }
    }
  }

  /// <summary>
  /// Fills the viewpoint component lists: visible IFC GlobalIds grouped first by ARGB color text
  /// and then by a 0/1 selection flag, and a flat set of GlobalIds of hidden or erased objects.
  /// </summary>
  public void BcfPanApi_CreateViewpoint
  (
    ref Dictionary<string, Dictionary<byte, HashSet<string>>> visibleComponents,
    ref HashSet<string> notVisibleComponents
  )
  {
    #region Default
    // The outputs are reset first, so callers get empty collections even when the method returns
    // early.
    if (visibleComponents == null)
      visibleComponents = new Dictionary<string, Dictionary<byte, HashSet<string>>>();
    else
      visibleComponents.Clear();
    if (notVisibleComponents == null)
      notVisibleComponents = new HashSet<string>();
    else
      notVisibleComponents.Clear();
    if (IsPanelInstanceNullOrModal())
      return;
    #endregion

    List<McObjectId> normalObjectIds = new List<McObjectId>();
    List<McObjectId> hideshowObjectIds = new List<McObjectId>();
    IfcWindow ifcWindowPanel = IfcPanelInstance;
    DalmeDex.IFC.DocRep docRep = ifcWindowPanel.GetActiveDocRep();
    if (docRep != null)
    {

      // The handle maps come from the active document representation; without one, both lists stay
      // empty and only the outputs' reset applies.
      var handlesWithIfcNodeReps = docRep.HandlesWithIfcNodeReps;
      var erasedHandles = docRep.ErasedObjectHandles;
      var hiddenHandles = docRep.HiddenObjectHandles;
      foreach (KeyValuePair<long, IfcNodeRep> kvp in handlesWithIfcNodeReps)
      {
        long handle = kvp.Key;
        McObjectId objectId = McObjectId.FromHandle(handle);
        if (!objectId.IsNull)
        {
          // An erased or hidden handle goes to the not-visible list; for example, a handle in
          // HiddenObjectHandles is listed by GlobalId in notVisibleComponents.
          if (!erasedHandles.Contains(handle) && !hiddenHandles.Contains(handle))
            normalObjectIds.Add(objectId);
          else
            hideshowObjectIds.Add(objectId);
        }
      }
    }

    // The current selection is mapped to GlobalIds once, so each visible object can be checked
    // against it.
    List<McObjectId> selectedObjectIds = McObjectManager.SelectionSet.CurrentSelection;
    var selectedGlobalIds = ifcWindowPanel.GetIfcNodeRepGlobalIds(selectedObjectIds);

    foreach (KeyValuePair<string, IfcNodeRep> kvp in ifcWindowPanel.GetIfcNodeRepGlobalIds(normalObjectIds))
    {
      string globalId = kvp.Key;
      IfcNodeRep nodeRep = kvp.Value;

      // Convert.ToByte gives 1 for a selected object and 0 otherwise; this byte is the inner
      // dictionary key.
      byte isWhiteColor = Convert.ToByte(selectedGlobalIds.ContainsKey(globalId));

      string htmlHexArgbColorValue = null;
      try
      {
        // Only a positive node handle is looked up; other handles leave the color empty.
        long nodeHandle = nodeRep.Node.Handle;
        if (nodeHandle > 0)
        {
          McObjectId nodeObjectId = McObjectId.FromHandle(nodeHandle);
          if (!nodeObjectId.IsNull)
          {
            McObject mcObject = nodeObjectId.GetObject();
            if (mcObject != null)
            {
              McDbEntity? mcEntity = mcObject.Cast<McDbEntity>();
              if (mcEntity != null)
              {
                System.Drawing.Color color = mcEntity.Color;

                // Two hex digits each in the order A, R, G, B; for example, A=255, R=0, G=128,
                // B=255 gives "FF0080FF".
                htmlHexArgbColorValue = String.Format
                (
                  "{0:X2}{1:X2}{2:X2}{3:X2}",
                  color.A,
                  color.R,
                  color.G,
                  color.B
                );
                // Text that Utils.IsHex rejects is discarded and treated as no color.
                if (!Utils.IsHex(htmlHexArgbColorValue))
                  htmlHexArgbColorValue = null;
              }
            }
          }
        }
      }
      catch (System.Exception ex)
      {
        McContext.DebugOutputMessage(ex);
      }
      // Objects with no readable color, or whose lookup threw, share the empty-string key.
      if (string.IsNullOrWhiteSpace(htmlHexArgbColorValue))
        htmlHexArgbColorValue = String.Empty;


      // For example, two selected red objects and one unselected red object give one color key
      // with byte 1 mapped to two GlobalIds and byte 0 mapped to one.
      if (visibleComponents.ContainsKey(htmlHexArgbColorValue))
      {
        if (visibleComponents[htmlHexArgbColorValue].ContainsKey(isWhiteColor))
          visibleComponents[htmlHexArgbColorValue][isWhiteColor].Add(globalId);
        else
          visibleComponents[htmlHexArgbColorValue].Add(isWhiteColor, new HashSet<string> { globalId });
      }
      else
        visibleComponents.Add
          (htmlHexArgbColorValue, new Dictionary<byte, HashSet<string>>() { { isWhiteColor, new HashSet<string> { globalId } } });
    }

    // Only the GlobalIds are needed for hidden or erased objects; their color is ignored.
    foreach (KeyValuePair<string, IfcNodeRep> kvp in ifcWindowPanel.GetIfcNodeRepGlobalIds(hideshowObjectIds))
    {
      string globalId = kvp.Key;

      notVisibleComponents.Add(globalId);
    }
  }

  /// <summary>
  /// Returns the IFC paths imported into the active document, or an empty list when there is no BIM
  /// access, no active document, or an exception.
  /// </summary>
  public List<string> BcfPanApi_GetImportedIfcPaths()
  {
    List<string> importedIfcPathsList = new List<string>();
    try
    {
      McBimAccess ibaccess = McDynamicBimAccess.GetAccess();
      if (ibaccess != null)
      {
        McDocument docActive = McDocument.ActiveDocument;
        if (docActive != null)
        {
          importedIfcPathsList = ibaccess.GetImportedIfcPaths(docActive.ID);
        }
      }
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
    return importedIfcPathsList;
  }

  /// <summary>
  /// Writes bytes under a string key in the document whose id is the given Guid; null data is
  /// accepted and passed on as null.
  /// </summary>
  public bool BcfPanApi_WriteDataToDocument(object documentIdentifier, object dataIdentifier, object data)
  {
    bool isOkay = false;
    if ((documentIdentifier is Guid) && (dataIdentifier is string)
         && !string.IsNullOrWhiteSpace(dataIdentifier.ToString()))
    {
      // Any data that is neither a byte array nor null is refused, so the cast below never fails.
      if ((data is byte[]) || (data == null))
      {
        McDocument doc = McDocument.GetDocument(new McObjectId((Guid)documentIdentifier));
        if (doc != null)
          isOkay = doc.WriteBynaryData(dataIdentifier.ToString(), (byte[])data);
      }
    }
    return isOkay;
  }

  /// <summary>
  /// Copies an external file into the document under the key; the file name, Guid and key must all
  /// be present or it returns false.
  /// </summary>
  public bool BcfPanApi_WriteDataFromExternalFileToDocument(string externalFileName, object documentIdentifier,
                                                            object dataIdentifier)
  {
    bool isOkay = false;
    if (!string.IsNullOrWhiteSpace(externalFileName) && (documentIdentifier is Guid)
         && (dataIdentifier is string) && !string.IsNullOrWhiteSpace(dataIdentifier.ToString()))
    {
      McDocument doc = McDocument.GetDocument(new McObjectId((Guid)documentIdentifier));
      if (doc != null)
        isOkay = doc.WriteDataFromExternalFile(externalFileName, dataIdentifier.ToString());
    }
    return isOkay;
  }

  /// <summary>
  /// The reverse of the method above: writes the data stored under the key to the named file.
  /// </summary>
  public bool BcfPanApi_ReadDataFromDocumentToExternalFile(object documentIdentifier, object dataIdentifier,
                                                           string externalFileName)
  {
    bool isOkay = false;
    if (!string.IsNullOrWhiteSpace(externalFileName) && (documentIdentifier is Guid)
         && (dataIdentifier is string) && !string.IsNullOrWhiteSpace(dataIdentifier.ToString()))
    {
      McDocument doc = McDocument.GetDocument(new McObjectId((Guid)documentIdentifier));
      if (doc != null)
        isOkay = doc.ReadDataToExternalFile(externalFileName, dataIdentifier.ToString());
    }

    return isOkay;
  }

  /// <summary>
  /// Stores a list of BCF file names in the document: the stream gets version 1.0, the string array
  /// and a block end, and its raw bytes are written under the key.
  /// </summary>
  public bool BcfPanApi_WriteBcfFileIdentifiersToDocument(object documentIdentifier, object dataIdentifier,
                                                          List<string> bcfFileNames)
  {
    if (!(documentIdentifier is Guid) || !(dataIdentifier is string) ||
         (string.IsNullOrWhiteSpace(dataIdentifier.ToString())) || (bcfFileNames == null))
      return false;
    McDocument doc = McDocument.GetDocument(new McObjectId((Guid)documentIdentifier));
    if (doc == null)
      return false;

    if (string.IsNullOrWhiteSpace(dataIdentifier.ToString()))
      return false;

    byte[] byteArray = null;

    if (bcfFileNames != null)
    {
      McStream mcStream = new McStream();
      // Each stream step reports success; the first failure returns false, and nothing is written
      // to the document.
      if (!mcStream.PutVersion(1, 0))
        return false;
      string[] bcfFileNamesArray = bcfFileNames.ToArray();
      if (!mcStream.PutStringArr(bcfFileNamesArray))
        return false;
      if (!mcStream.WriteVersionBlockEnd())
        return false;
      if (!mcStream.GetRawData(out byteArray))
        return false;
    }
    if (!doc.WriteBynaryData(dataIdentifier.ToString(), byteArray))
      return false;

    return true;
  }

  /// <summary>
  /// Reads the list written by BcfPanApi_WriteBcfFileIdentifiersToDocument, in the same order:
  /// version block start, string array, block end.
  /// </summary>
  public bool BcfPanApi_ReadBcfFileIdentifiersFromDocument(object documentIdentifier, object dataIdentifier,
                                                           out List<string> bcfFileNames)
  {
    // Set before any check, so every false return leaves the list null unless the array was
    // already read.
    bcfFileNames = null;
    if (!(documentIdentifier is Guid) || !(dataIdentifier is string) ||
         (string.IsNullOrWhiteSpace(dataIdentifier.ToString())))
      return false;

    McDocument doc = McDocument.GetDocument(new McObjectId((Guid)documentIdentifier));
    if (doc == null)
      return false;

    if (string.IsNullOrWhiteSpace(dataIdentifier.ToString()))
      return false;

    try
    {
      byte[] byteArray = doc.ReadBynaryData(dataIdentifier.ToString());
      if (byteArray == null)
        return false;

      // A missing key, stream or version block returns false with the list still null.
      McStream mcStream = McStream.FromRawData(byteArray);
      if (mcStream == null)
        return false;

      short valMajor = 0, valMinor = 0;
      if (!mcStream.ReadVersionBlockStart(out valMajor, out valMinor))
        return false;

      if (mcStream.GetStringArr(out string[] bcfFileNamesArray))
      {
        // A null array counts as failure, so a successful return always gives a non-null list.
        if (bcfFileNamesArray != null)
          bcfFileNames = bcfFileNamesArray.ToList();
        else
          return false;
      }
      else
        return false;

      // A missing block end returns false even though the list has already been assigned.
      if (!mcStream.ReadVersionBlockEnd())
        return false;
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
      return false;
    }
    return true;
  }

  /// <summary>
  /// Returns the active view's camera as WPF types; all outputs keep their defaults, and the result
  /// is false, when there is no view or the camera cannot be read.
  /// </summary>
  public bool BcfPanApi_GetCamera
  (out System.Windows.Media.Media3D.Point3D eye, out System.Windows.Media.Media3D.Point3D target,
    out System.Windows.Media.Media3D.Vector3D up, out bool isPerspective, out double scaleOrAngle)
  {
    bool isOkay = false;

    eye = new Point3D();
    target = new Point3D();
    up = new Vector3D();
    isPerspective = false;
    scaleOrAngle = 0.0;

    McDocument activeDocument = McDocument.ActiveDocument;
    if (activeDocument != null)
    {
      NativeView? activeView = activeDocument.ActiveView;
      if (activeView != null)
      {
        Point3d eye_mm = default, target_mm = default;
        Vector3d upDir = default;
        if (activeView.GetCamera(ref eye_mm, ref target_mm, ref upDir,
                                  ref isPerspective, ref scaleOrAngle))
        {
          // The coordinates are copied as the view returns them, with no PlatformCoefUnits
          // scaling.
          eye = new Point3D(eye_mm.X, eye_mm.Y, eye_mm.Z);
          target = new Point3D(target_mm.X, target_mm.Y, target_mm.Z);
          up = new Vector3D(upDir.X, upDir.Y, upDir.Z);
          isOkay = true;
        }
      }
    }

    return isOkay;
  }

  public byte[] BcfPanApi_GetByteRepresentedScreenshot()
  {
    // The active view's picture as PNG; null when there is none (the panel then takes its own snapshot picture).
    System.Drawing.Bitmap image = McDocument.ActiveDocument?.ActiveView?.GetImage();
    if (image == null)
      return null;
    // The bitmap is encoded as PNG into memory, and ToArray returns the written bytes.
    using (MemoryStream stream = new MemoryStream())
    {
      image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
      return stream.ToArray();
    }
  }

  /// <summary>
  /// Returns an empty string rather than null when there is no active sheet or it has no name.
  /// </summary>
  public string BcfPanApi_GetActiveSheetName()
  {
    string result = string.Empty;

    McDocument sudModel = McDocumentsManager.GetActiveSheet();
    if ((sudModel != null) && (sudModel.Name != null))
      result = sudModel.Name;

    return result;
  }

  /// <summary>
  /// Runs BcfChanged, whose body is empty; GlobalEvents_CommandEnded reacts when that command ends
  /// by returning keyboard focus to the panel.
  /// </summary>
  public void BcfPanApi_Changed()
  {
    McContext.ExecuteCommand("BcfChanged");
  }
  /// <summary>
  /// Saves through the host's save command, and only when a document is active.
  /// </summary>
  public void BcfPanApi_InitSaveDocument()
  {
    if (McDocument.ActiveDocument != null)
      McContext.ExecuteCommand("save");
  }

  public void BcfPanApi_RunThemeChangedActions(
    BcfWpfWindow bcfPanelInstance,
    bool isDark,
    System.Windows.Media.SolidColorBrush backgroundBrush,
    System.Windows.Media.SolidColorBrush textBrush,
    System.Windows.Media.SolidColorBrush inactiveTextBrush
  )
  {
    // Theme updates are skipped when there is no panel.
    if (bcfPanelInstance == null)
      return;
    bcfPanelInstance.BcfPanApi_UpdateThemeColors(isDark, backgroundBrush, textBrush, inactiveTextBrush);
  }

  public void BcfPanApi_Help()
  {
    McContext.CallHelp("BIM_HELP_BCF");
  }

  private void GlobalEvents_ActivateDocument(object sender, DocumentEventArgs e)
  {
    try
    {
      // e.Document is used without a null check; a failure is caught and logged.
      BcfPanApi_ActivateDocument(BcfPanelInstance, e.Document.ID.ToGuid());
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  private void GlobalEvents_DeactivateDocument(object sender, DocumentEventArgs e)
  {
    try
    {
      BcfPanApi_DeactivateDocument(BcfPanelInstance);
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  private void GlobalEvents_CloseDocument(object sender, DocumentEventArgs e)
  {
    try
    {
      // Была ошибка с закрытием чертежей в модели, когда прилетает куча CloseDocument и при этом среди них нет ни одного
      // закрытия модели. Результатом были сохрененные в BcfWpfWindow.BcfPanelCloseDocumentEvent записи ковшей с
      // идентификаторами модели, в то время как активным был новый документ (модель), а у него ковша не было.
      // Поставил проверку по равенству закрываемого документа и последнего активного.
      if ((e != null) && (e.Document != null) && (e.Document.ID is McObjectId eDocId)
           && (McDocumentsManager.ActiveDoc != null) && (McDocumentsManager.ActiveDoc.ID is McObjectId activeDocId)
           && (eDocId == activeDocId))
      {
        // Only the Guid of the closing document that is also the active one reaches the panel.
        BcfPanApi_CloseDocument(BcfPanelInstance, e.Document.ID.ToGuid());
      }
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  private void GlobalEvents_SaveDocument(object sender, DocumentEventArgs e)
  {
    try
    {
      BcfPanApi_SaveDocument(BcfPanelInstance, e.Document.ID.ToGuid(), e.IsAutosave);
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  private void GlobalEvents_CustomEvent(object sender, CustomEventEventArgs e)
  {
    try
    {
      // Only the SET_USER_COLORS event is handled; the theme colors are applied to the panel
      // again.
      if ((e.Event == CustomEventEventArgs.CustomEventEnum.SET_USER_COLORS)
           && (BcfPanelInstance != null))
      {
        SetBcfPanelPlatformThemeColors(BcfPanelInstance);
      }
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  /// <summary>
  /// Passes every ended command to BcfPanApi_CommandEnded, then returns keyboard focus after
  /// BcfChanged.
  /// </summary>
  private void GlobalEvents_CommandEnded(object sender, StringEventArgs e)
  {
    try
    {
      if (BcfPanelInstance == null)
        return;

      if (e != null)
      {
        BcfPanApi_CommandEnded(BcfPanelInstance, e.Value);

        // The focus restore needs a remembered control; without one, only the command-ended
        // handling runs.
        if (e.Value != null && e.Value.ToLower() == "BcfChanged".ToLower()
            && BcfPanelInstance.LastKeyboardFocusedControl != null)
        {
          // Возврат фокуса клавиатуры в элемент, на котором был фокус ранее.
          // Если сначала был фокус в BCF-панели, но при выполнении внутренних команд Platform происходила установка
          // фокуса в 3D-сцену, то фокус возвращается в BCF-панель.
          // Тогда как раньше при вызове команд Platform, таких как применение BCF-сцены к 3D-сцене
          // (ApplyBcfSceneToModelObjects), фокус на BCF-панели сбрасывался и возвращался только при перемещении
          // мышкой курсора над BCF-панелью.
          BcfPanelInstance.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                                                  new Action(() =>
                                                  {
                                                    Keyboard.Focus(BcfPanelInstance.LastKeyboardFocusedControl);
                                                  })
                                                 );
        }
      }
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  /// <summary>
  /// SPDS-11524 некорректное отображение BCF-сцены
  /// </summary>
  private void SetOptimalAnglePerspectiveCamera
  (NativeView? activeView, Point3d eye_mm, Point3d target_mm, Vector3d upDir)
  {
    // Keeps the eye, target and up direction, switches to perspective with the negated optimal
    // angle, and redraws the view.
    if (BcfPanelInstance == null)
      return;
    activeView.SetCamera
      (eye_mm, target_mm, upDir, true, -BcfPanelInstance.PlatformPerspCamOptimalAngle, true);
    activeView.Update();
  }

  private void ShowPerspectiveCameraAngleChangedWarning()
  {
    if (BcfPanelInstance == null)
      return;

    // The text starts with a new line, then the resource message, a space, the angle and a degree
    // sign; for example, an angle of 60 ends the message with " 60°".
    McContext.ShowNotification
      (string.Format
        (
          "\n{0} {1}{2}",
          DalmeDex.Properties.Resources.IDS_PERSPECTIVE_CAMERA_ANGLE_CHANGED,
          BcfPanelInstance.PlatformPerspCamOptimalAngle, '°'));
  }

  #endregion

  #region BCF

  /// <summary>
  /// Loads the BCF extension schema from the host's data path; when the file does not exist, null
  /// is passed, so the converter still runs.
  /// </summary>
  private void LoadBcfExtensionsXsdData()
  {
    try
    {
      string xsdPath = McContext.GetDataPath(McContext.DataPathType.BcfExtensionsSchema);
      if (File.Exists(xsdPath))
        global::BcfWpf.XsdConverter.LoadValuesFromXsdFileToCollections(xsdPath);
      else
        global::BcfWpf.XsdConverter.LoadValuesFromXsdFileToCollections(null);
    }
    catch (System.Exception ex)
    {
      McContext.DebugOutputMessage(ex);
    }
  }

  private void SetBcfPanelPlatformThemeColors(BcfWpfWindow bcfPanelInstance)
  {
    if (bcfPanelInstance == null)
      return;

    // Returns without changes when the theme cannot say whether it is dark, so the panel keeps its
    // current colors.
    bool? isThemeDark = ThemeProvider.Theme.IsDark();
    if (isThemeDark == null)
      return;

    BcfPanApi_RunThemeChangedActions
    (
      bcfPanelInstance,
      (bool)isThemeDark,
      ThemeProvider.Theme.BackgroundBrush,
      ThemeProvider.Theme.TextBrush,
      ThemeProvider.Theme.InactiveTextBrush
    );
  }

  #endregion
}
}
