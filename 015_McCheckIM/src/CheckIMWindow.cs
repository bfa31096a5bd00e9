/*
 * Helper methods for the check panel: they filter combo box item lists, find related controls in
 * the WPF visual tree, turn model objects into serialized geometry, order check rules by their
 * dependencies, and decide which rules can run. The class-based filter and the typed-text filter
 * both apply to a ListCollectionView over ObservableCollection<FilteringCollectionItem>. Each
 * filter pass is wrapped in CheckFlagsUpdateByComboBox and CheckFlagsReset, which set up and clear
 * the state that FilterConditionCheckFlags reads. The typed text reaches the text filter only
 * through m_currentFilterTextLower, which is set just around the filter assignment. Geometry
 * helpers return byte arrays written by WriterC3D and release any native 3D model handles they
 * obtain.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.ApplicationServices;
using Pelvira.KernelExtensions;
using Newtonsoft.Json;
using Bitmap = System.Drawing.Bitmap;
using Image = System.Windows.Controls.Image;
using Rectangle = System.Drawing.Rectangle;
using DalmeDex;
using Pelvira.Runtime;
using Pelvira.CustomObjectBase;
using BelneNor;
using Point = System.Windows.Point;
using Pelvira.BimAccess;
using System.Windows.Threading;
using StringExtensions = Pelvira.DatabaseServices.StandardObjects.StringExtensions;

namespace McCheckIM
{
  /// <summary>
  /// Interaction logic for CheckIMWindow.xaml
  /// </summary>
  public partial class CheckIMWindow : System.Windows.Controls.UserControl
  {
    #region Methods

    /// <summary>
    /// Applies the class-based filter to a combo box's item view, but only while its paired text
    /// box (if any) lacks keyboard focus, so that it does not replace a text filter the user is
    /// typing into.
    /// </summary>
    void FilterTypeNameOrPropertyNameByClasses(ComboBox comboBox)
    {
      if (comboBox != null)
      {
        var cb = GetCorrespondingTextBox(comboBox);
        if (cb == null || (cb != null && !cb.IsKeyboardFocused))
        {
          // The filter delegate is assigned only when CheckFlagsUpdateByComboBox accepts this
          // combo box. CheckFlagsReset then runs inside that branch, so the flags stay set only
          // for the time the filter is assigned.
          if (CheckFlagsUpdateByComboBox(comboBox))
          {
            if (comboBox.ItemsSource is ListCollectionView)
            {
              ListCollectionView lcv = (ListCollectionView)comboBox.ItemsSource;
              if (lcv.SourceCollection is ObservableCollection<FilteringCollectionItem>)
              {
                lcv.Filter = LcvFilterTypeNameOrPropertyNameOrPropertyValueByClasses;
              }
            }
            CheckFlagsReset();
          }
        }
      }
    }
    /// <summary>
    /// Debounces typing: each call stops and discards any pending timer and starts a new 500 ms
    /// one, so only the last keystroke in a burst triggers filtering. The wait cursor is shown
    /// until the queued callback resets it.
    /// </summary>
    void FilterComboBoxItemsByTextBoxText(ComboBox comboBox, TextBox textBox)
    {
      if (comboBox != null && textBox != null)
      {
        if (comboBox.IsEnabled)
        {
          if (m_textBoxParameterNameTextChangedTimer != null) m_textBoxParameterNameTextChangedTimer.Stop();
          m_textBoxParameterNameTextChangedTimer = new System.Windows.Forms.Timer() { Interval = 500 };
          m_textBoxParameterNameTextChangedTimer.Tick += (sen, ev) =>
          {
            // The timer fires once: it is stopped and the field cleared before the work is queued,
            // so a new keystroke creates a fresh timer instead of reusing this one.
            m_textBoxParameterNameTextChangedTimer.Stop();
            m_textBoxParameterNameTextChangedTimer = null;
            // Queued at Background priority so the drop-down and filter changes run after pending
            // input and layout work on the dispatcher.
            Dispatcher.BeginInvoke((Action)(() =>
            {
              // Closing the drop-down and clearing the selection first stops a stale selection
              // from surviving the change of filter. When the text is empty, nothing more is done
              // and the current filter stays as it was.
              comboBox.IsDropDownOpen = false;
              comboBox.SelectedItem = null;
              if (!String.IsNullOrEmpty(textBox.Text))
              {
                // The lowercased text is stored in a field because the filter delegate takes only
                // the item. It is read while the Filter assignment refreshes the view, then
                // cleared at the end of this callback.
                m_currentFilterTextLower = textBox.Text.ToLower();
                comboBox.IsDropDownOpen = true;
                if (comboBox.ItemsSource is ListCollectionView)
                {
                  ListCollectionView lcv = (ListCollectionView)comboBox.ItemsSource;
                  if (CheckFlagsUpdateByComboBox(comboBox))
                  {
                    if (lcv.SourceCollection is ObservableCollection<FilteringCollectionItem>)
                    {
                      lcv.Filter = LcvFilterTypeNameOrPropertyNameOrPropertyValueByText;
                    }
                    CheckFlagsReset();
                  }
                }
                // When no item passes the filter, the drop-down is closed again instead of showing
                // an empty list.
                if (comboBox.Items.Count == 0) comboBox.IsDropDownOpen = false;
              }
              m_currentFilterTextLower = null;
              System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }), System.Windows.Threading.DispatcherPriority.Background);
          };
          m_textBoxParameterNameTextChangedTimer.Start();
          System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        }
      }
    }

    #region Get

    public DocRep GetActiveDocRep()
    {
      return this.ActiveDocRep;
    }

    /// <summary>
    /// Walks up the visual tree from a tree item to the nearest ancestor that is a TreeViewItem or
    /// the TreeView itself. Returns null when neither is found.
    /// </summary>
    DependencyObject GetTviParent(TreeViewItem tvi)
    {
      DependencyObject tviPar = VisualTreeHelper.GetParent(tvi);

      while (tviPar != null && !(tviPar is TreeViewItem || tviPar is TreeView))
      {
        tviPar = VisualTreeHelper.GetParent(tviPar);
      }
      return tviPar;
    }

    /// <summary>
    /// Finds the ComboBox that owns a CheckBox placed inside one of its item containers. Returns
    /// null when the check box is not inside a ComboBoxItem, because the loop then runs until
    /// parent becomes null.
    /// </summary>
    ComboBox GetParentComboBox(CheckBox checkBox)
    {
      ComboBox result = null;
      if (checkBox != null)
      {
        DependencyObject parent = checkBox;
        while (parent != null)
        {
          parent = VisualTreeHelper.GetParent(parent);
          if (parent is ComboBoxItem) break;
        }
        if (parent is ComboBoxItem)
        {
          object itemsControl = ItemsControl.ItemsControlFromItemContainer(parent);
          if (itemsControl is ComboBox)
          {
            result = (ComboBox)itemsControl;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Asks the rule's own ItemContainerGenerator for the container of the rule itself. The result
    /// is null when no container has been generated for it or the container is not a TreeViewItem.
    /// </summary>
    TreeViewItem GetRuleTreeViewItem(RuleClasses.JsRuleQuery jsRQ)
    {
      TreeViewItem result = null;
      if (jsRQ != null && jsRQ.ItemContainerGenerator != null)
      {
        DependencyObject item = jsRQ.ItemContainerGenerator.ContainerFromItem(jsRQ);
        if (item is TreeViewItem)
        {
          result = (TreeViewItem)item;
        }
      }
      return result;
    }

    /// <summary>
    /// Serializes an object's solid geometry into a byte array. One native model is wrapped
    /// directly, several are united into one solid. The exploded-graphics fallback runs only when
    /// Get3dModelsFromSolid returns false. Returns null for a null id, for no geometry, or after a
    /// logged exception.
    /// </summary>
    byte[] GetMbSolidByteArray(McObjectId mcObjectId)
    {
      byte[] result = null;
      if (!mcObjectId.IsNull)
      {
        IntPtr[] model3dRefObjs = null;
        try
        {
          MbSolid solid = null;
          if (Mc3D.Service.Get3dModelsFromSolid(mcObjectId, out model3dRefObjs))
          {
            if (model3dRefObjs != null && model3dRefObjs.Any())
            {
              List<MbSolid> solids = new List<MbSolid>();
              foreach (IntPtr i in model3dRefObjs)
              {
                if (i != IntPtr.Zero)
                {
                  MbSolid ms = new MbSolid(i);
                  if (ms != null) solids.Add(ms);
                }
              }

              if (solids.Count == 1)
                solid = solids.First();
              else if (solids.Any())
                ActionSolid.UnionSolid(solids, new MbSNameMaker(), out solid);
            }
          }
          else if (solid == null)
          {
            solid = CreateSolidByObjectExplodedGraphics(mcObjectId);
          }

          if (solid != null)
          {
            MemoryStream wrStream = new MemoryStream();
            WriterC3D.WriteItem(solid, wrStream);
            result = wrStream.ToArray();
          }
        }
        catch (Exception exc)
        {
          McContext.DebugOutputMessage(exc);
        }
        finally
        {
          // The native model handles are released in finally, so they are freed even when
          // wrapping, union or writing throws.
          if (model3dRefObjs != null && model3dRefObjs.Any())
            Mc3D.Service.Release3dModels(model3dRefObjs);
        }
      }
      return result;
    }

    #region GetWireFramePlug

    /// <summary>
    /// Produces two forms of a curve geometry: a C3D wire frame around the converted modeler curve,
    /// serialized to bytes, and a serialized Polyline3d string. Either output stays empty when its
    /// conversion yields nothing, and polyline3dStrings is never null.
    /// </summary>
    private unsafe void GetMbWireFrameWithMbCurve3DByteArray(DbGeometry dbGeometry, out byte[] mbItemByteArray, out List<string> polyline3dStrings)
    {
      mbItemByteArray = null;
      polyline3dStrings = new List<string>();
      if (dbGeometry != null && dbGeometry.Geometry != null)
      {
        Curve3d curve = dbGeometry.Geometry.AsCurve();
        if (curve != null)
        {
          IntPtr mbCurve3dIntPtr = curve.To3dModelerCurve();
          if (mbCurve3dIntPtr != IntPtr.Zero)
          {
            MbCurve3D mbCurve3d = new MbCurve3D((MbRefItem*)mbCurve3dIntPtr.ToPointer());
            if (mbCurve3d != null)
            {
              MbWireFrame mbWireFrame = new MbWireFrame(mbCurve3d, null);
              if (mbWireFrame != null)
              {
                MemoryStream wrStream = new MemoryStream();
                WriterC3D.WriteItem(mbWireFrame, wrStream);
                mbItemByteArray = wrStream.ToArray();
              }
            }
          }
        }
        Polyline3d polyline3d = new Polyline3d(curve);
        if (polyline3d != null)
        {
          string serialized = polyline3d.SerializeToString();
          if (!string.IsNullOrWhiteSpace(serialized))
          {
            polyline3dStrings.Add(serialized);
          }
        }
      }
    }

    /// <summary>
    /// Returns the text after the first dot, for example "Wall.Height" gives "Height". Returns null
    /// when the name has one character or no dot. propertyName must not be null.
    /// </summary>
    private static string GetPropertyNameNoCat(string propertyName)
    {
      string result = null;
      if (propertyName.Length > 1)
      {
        int lastDotIndex = propertyName.IndexOf('.');
        if (lastDotIndex > -1)
        {
          result = propertyName.Substring(lastDotIndex + 1);
        }
      }
      return result;
    }

    #endregion

    /// <summary>
    /// Used for a TextBox placed directly in a DataGridCell. It looks up the companion combo box by
    /// name in the cell's template, trying "comboBoxFilterCondition" first and then
    /// "comboBoxTypeName", and returns null when neither resolves to a ComboBox.
    /// </summary>
    ComboBox GetCorrespondingComboBox(TextBox textBox)
    {
      ComboBox result = null;
      if (textBox != null && textBox.Parent is DataGridCell)
      {
        DataGridCell cell = (DataGridCell)textBox.Parent;

        if (cell.Template != null)
        {
          ControlTemplate ct = (ControlTemplate)cell.Template;
          var control = ct.FindName("comboBoxFilterCondition", cell);
          if (!(control is ComboBox))
            control = ct.FindName("comboBoxTypeName", cell);
          if (control is ComboBox)
            result = (ComboBox)control;
        }
      }
      return result;
    }


    /// <summary>
    /// Reverse of GetCorrespondingComboBox for the layout where the combo box sits in a Grid,
    /// either directly or through a StackPanel. The paired TextBox is the Content of the grid's
    /// first ContentPresenter child. Any other layout gives null.
    /// </summary>
    TextBox GetCorrespondingTextBox(ComboBox comboBox)
    {
      TextBox result = null;
      if (comboBox != null)
      {
        Grid grid = null;
        if (comboBox.Parent is StackPanel)
        {
          StackPanel sp = (StackPanel)comboBox.Parent;
          if (sp.Parent is Grid)
          {
            grid = (Grid)sp.Parent;
          }
        }
        else if (comboBox.Parent is Grid)
        {
          grid = (Grid)comboBox.Parent;
        }
        if (grid != null)
        {
          var children = grid.Children.OfType<ContentPresenter>();
          if (children.Any())
          {
            ContentPresenter cp = children.First();
            if (cp.Content is TextBox)
            {
              result = (TextBox)cp.Content;
            }
          }
        }
      }
      return result;
    }


    /// <summary>
    /// Splits the JSON array of all reports into strings of bounded size. CreateBlockPart receives
    /// the shared builder list and result list, so it can add to the current block or close it and
    /// start another. The last builder is closed with "]" here.
    /// </summary>
    List<string> GetReportsJsonBlocks(int maxBlockSymbolsCount)
    {
      List<string> result = new List<string>();
      if (ActiveDocRep != null && ActiveDocRep.CheckIMReportsDict != null && ActiveDocRep.CheckIMReportsDict.Any())
      {
        List<StringBuilder> sbs = new List<StringBuilder>();
        StringBuilder sb = new StringBuilder("[");
        sbs.Add(sb);
        foreach (ReportClasses.JsReport jsReport in ActiveDocRep.CheckIMReportsDict.Values)
        {
          // For each report, the report itself, then its Check, then each entry of that Check are
          // passed in that order, with the named member lists given to CreateBlockPart.
          CreateBlockPart(jsReport, new List<string>() { "Checks" }, maxBlockSymbolsCount, sbs, result);
          if (jsReport.Checks.Any())
          {
            CreateBlockPart(jsReport.Check, new List<string>() { "Entries" }, maxBlockSymbolsCount, sbs, result);
            foreach (ReportClasses.JsReportCheckEntry jsReportCheckEntry in jsReport.Check.Entries)
            {
              CreateBlockPart(jsReportCheckEntry, new List<string>(), maxBlockSymbolsCount, sbs, result);
            }
          }
        }
        sbs.Last().Append("]");
        // A length of 2 or less means the last builder holds only "[]", so no empty block is
        // added.
        if (sbs.Last().Length > 2)
        {
          result.Add(sbs.Last().ToString());
        }
      }
      return result;
    }

    /// <summary>
    /// Orders enabled non-folder rules so that each comes after the rules its left and right input
    /// sets depend on. Each pass appends every rule whose dependencies are already complete, and
    /// passes repeat until all are complete. Example: with B depending on A, a first pass seeing B
    /// before A completes only A, and the second pass completes B.
    /// </summary>
    private void GetSortedRules(ICollection<RuleClasses.JsRuleQuery> rules, out List<RuleClasses.JsRuleQuery> sortedRules, out List<RuleClasses.JsRuleQuery> errorRules, out string errorInfo)
    {
      sortedRules = new List<RuleClasses.JsRuleQuery>();
      errorRules = new List<RuleClasses.JsRuleQuery>();
      errorInfo = string.Empty;
      List<RuleClasses.JsRuleQuery> allNotFolderRules = new List<RuleClasses.JsRuleQuery>();
      if (this.ActiveDocRep != null)
      {
        Dictionary<string, bool> dependencies = new Dictionary<string, bool>();
        foreach (RuleClasses.JsRuleQuery jsRQ in rules)
        {
          if (!jsRQ.IsFolder)
          {
            allNotFolderRules.Add(jsRQ);
            if (jsRQ.IsEnabled)
            {
              // Only enabled rules take part in the ordering. Dictionary.Add throws if two enabled
              // rules share a Guid.
              dependencies.Add(jsRQ.Guid, false);
            }
          }
        }
        bool externalDependency = false;
        int currentlyCompletedDependenciesCount;
        do
        {
          currentlyCompletedDependenciesCount = 0;
          bool addedNewRule = false;
          // Iterates a snapshot because values change during the pass. Dependency lookups read the
          // live dictionary, so a rule completed earlier in the same pass already counts as done
          // for later rules.
          foreach (KeyValuePair<string, bool> pair in dependencies.ToList())
          {
            if (pair.Value)
            {
              currentlyCompletedDependenciesCount++;
              continue;
            }
            string ruleGuid = pair.Key;
            if (ruleGuid != null && ActiveDocRep.CheckIMRulesDict.ContainsKey(ruleGuid))
            {
              RuleClasses.JsRuleQuery rule = ActiveDocRep.CheckIMRulesDict[ruleGuid];
              bool flagComplete = true;
              for (int i = 0; i < 2; i++)
              {
                if (!flagComplete) break;
                bool isLeft = i == 0;
                if (!isLeft)
                {
                  // A single-object-list rule has no right input set, so only the left dependency
                  // is checked.
                  if (rule.IsSingleObjectList == true)
                    break;
                }
                string ruleGuidDep = isLeft ? rule.InputSetCheckGuidLeft : rule.InputSetCheckGuidRight;
                if (ruleGuidDep != null)
                {
                  // "Parent" refers to the enclosing rule's Guid. A rule with no parent, or a
                  // parent with a null Guid, counts as an external dependency.
                  if (ruleGuidDep == "Parent")
                  {
                    ruleGuidDep = null;
                    if (rule.Parent != null)
                      ruleGuidDep = rule.Parent.Guid;
                    if (ruleGuidDep == null)
                    {
                      externalDependency = true;
                      break;
                    }
                  }
                  if (dependencies.ContainsKey(ruleGuidDep))
                  {
                    bool res = dependencies[ruleGuidDep];
                    if (!res)
                    {
                      flagComplete = false;
                    }
                  }
                  else
                  {
                    // A dependency on a rule that is not among the enabled rules, or a rule Guid
                    // missing from CheckIMRulesDict, stops the whole sort as external.
                    externalDependency = true;
                    break;
                  }
                }
              }
              if (externalDependency) break;
              if (flagComplete)
              {
                dependencies[ruleGuid] = true;
                addedNewRule = true;
                currentlyCompletedDependenciesCount++;
                sortedRules.Add(rule);
              }
            }
            else
            {
              externalDependency = true;
              break;
            }
          }
          // The sort stops when a dependency is external or when a pass completes no new rule (a
          // cycle). Every non-folder rule not yet sorted, disabled ones included, is then reported
          // in errorRules. With no enabled rules, the first pass adds nothing and this branch
          // reports "Cyclic dependency".
          if (externalDependency || !addedNewRule)
          {
            errorRules = allNotFolderRules.Except(sortedRules).ToList();
            if (externalDependency)
            {
              errorInfo = Properties.Resources.IDS_ERROR;
              break;
            }
            if (!addedNewRule)
            {
              errorInfo = "Cyclic dependency";
              break;
            }
          }
        } while (currentlyCompletedDependenciesCount != dependencies.Count);
      }

    }

    /// <summary>
    /// Resolves the rule that feeds one side of jsRQ when that side's input set is "Check",
    /// following "Parent" to the enclosing rule. Returns true with a null inputSetCheck when the
    /// side is not "Check". Returns false when the document or rule is null, or the Guid cannot be
    /// resolved.
    /// </summary>
    private bool GetInputSetCheck(RuleClasses.JsRuleQuery jsRQ, bool isLeft, out RuleClasses.JsRuleQuery inputSetCheck)
    {
      bool result = true;
      inputSetCheck = null;
      if (ActiveDocRep != null && jsRQ != null)
      {
        if ((isLeft ? jsRQ.InputSetLeft : jsRQ.InputSetRight) == "Check")
        {
          string guid = isLeft ? jsRQ.InputSetCheckGuidLeft : jsRQ.InputSetCheckGuidRight;
          if (guid == "Parent")
          {
            guid = null;
            if (jsRQ.Parent != null)
            {
              guid = jsRQ.Parent.Guid;
            }
          }
          if (guid != null)
          {
            if (ActiveDocRep.CheckIMRulesDict.ContainsKey(guid))
            {
              inputSetCheck = ActiveDocRep.CheckIMRulesDict[guid];
            }
            else result = false;
          }
          else result = false;
        }
      }
      else result = false;
      return result;
    }

    /// <summary>
    /// Adds a rule or folder under a target while keeping folders ahead of rules. A folder is
    /// appended when the last child is a folder. Otherwise a folder is inserted before the first
    /// non-folder child, and rules are always appended. It then links the parent, enables the item
    /// and registers it.
    /// </summary>
    void InsertRuleOrFolder(RuleClasses.JsRuleQuery jsRQ, RuleClasses.JsRuleQuery jsRQTarget)
    {
      if (jsRQ == null || jsRQTarget == null) return;
      if (jsRQTarget.Children == null) return;
      var col = jsRQTarget.Children;
      if (col.Any())
      {
        if (col.Last().IsFolder)
        {
          col.Add(jsRQ);
        }
        else if (jsRQ.IsFolder)
        {
          // This loop always finds a place, because this branch runs only when the last child is
          // not a folder.
          for (int i = 0; i < col.Count; i++)
          {
            if (!col[i].IsFolder)
            {
              col.Insert(i, jsRQ);
              break;
            }
          }
        }
        else col.Add(jsRQ);
      }
      else col.Add(jsRQ);
      jsRQ.Parent = jsRQTarget;
      jsRQ.IsEnabled = true;
      CheckIMRulesDictAdd(jsRQ);
    }
    
    #endregion

    /// <summary>
    /// True only when the rule's SysName and that of every non-folder rule GetAllRules returns for
    /// its Children are in m_checksWithoutNotIfcObjectModels. A null entry or a missing SysName
    /// makes it false.
    /// </summary>
    private bool IsNeedToUsePlugs(RuleClasses.JsRuleQuery jsRQ)
    {
      bool result = (jsRQ != null
              && jsRQ.SysName != null
              && m_checksWithoutNotIfcObjectModels.Contains(jsRQ.SysName));
      if (result)
      {
        IEnumerable<RuleClasses.JsRuleQuery> allNotFolderRules = Initializer.CheckIMSharedPanelsData.GetAllRules(jsRQ.Children);
        foreach (RuleClasses.JsRuleQuery crJsRQ in allNotFolderRules)
        {
          if (crJsRQ != null)
          {
            if (!crJsRQ.IsFolder)
            {
              if (crJsRQ.SysName == null || !m_checksWithoutNotIfcObjectModels.Contains(crJsRQ.SysName))
              {
                result = false;
              }
            }
          }
          else
          {
            result = false;
          }
          if (!result) break;
        }
      }
      return result;
    }

    /// <summary>
    /// True when the rule or any non-folder rule GetAllRules returns for its Children has a SysName
    /// in m_checksWithPlacementVisualization. jsRQ must be non-null, because Children is read
    /// whenever the first test fails.
    /// </summary>
    private bool IsNeedToAddOtherObjectsCenterLines(RuleClasses.JsRuleQuery jsRQ)
    {
      bool result = (jsRQ != null
          && jsRQ.SysName != null
          && m_checksWithPlacementVisualization.Contains(jsRQ.SysName));
      if (!result)
      {
        IEnumerable<RuleClasses.JsRuleQuery> allNotFolderRules = Initializer.CheckIMSharedPanelsData.GetAllRules(jsRQ.Children);
        foreach (RuleClasses.JsRuleQuery crJsRQ in allNotFolderRules)
        {
          if (crJsRQ != null
              && !crJsRQ.IsFolder
              && crJsRQ.SysName != null
              && m_checksWithPlacementVisualization.Contains(crJsRQ.SysName))
          {
            result = true;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Returns false, after showing a warning, when any enabled non-folder rule lists IFC files it
    /// cannot check. Otherwise returns true, including when there are no rules or
    /// McDynamicBimAccess.GetAccess() returns null.
    /// </summary>
    private bool IsChecksAvailable(ICollection<RuleClasses.JsRuleQuery> rules)
    {
      bool result = true;
      if (rules != null && rules.Any() && McDynamicBimAccess.GetAccess() != null)
      {
        HashSet<string> ruleTypes = new HashSet<string>();
        HashSet<string> notAvailableToCheckIfcFilePaths = new HashSet<string>();
        foreach (RuleClasses.JsRuleQuery jsRQ in rules)
        {
          if (!jsRQ.IsFolder
                && jsRQ.IsEnabled
                && jsRQ.NotAvailableToCheckIfcFilePaths.Any())
          {
            ruleTypes.Add(jsRQ.Type);
            foreach (string filePath in jsRQ.NotAvailableToCheckIfcFilePaths)
            {
              notAvailableToCheckIfcFilePaths.Add(filePath);
            }
          }
        }
        if (ruleTypes.Any())
        {
          // The message lists each affected rule type once, then each blocking file path once,
          // because HashSets remove duplicates.
          string message = Properties.Resources.IDS_CHECKS_WITH_FOLLOWING_TYPES_CANNOT_BE_PERFORMED + Environment.NewLine;
          foreach (string type in ruleTypes)
          {
            message += ("-" + type + Environment.NewLine);
          }
          message += Environment.NewLine + Properties.Resources.IDS_TO_PERFORM_CHECKS_FOLLOWING_IFC_FILES_MUST_BE_REIMPORTED + Environment.NewLine;
          int fc = 0;
          foreach (string filePath in notAvailableToCheckIfcFilePaths)
          {
            message += ("-" + (filePath));
            // fc counts the paths written so far, so that no newline follows the last path.
            if (fc != notAvailableToCheckIfcFilePaths.Count - 1) message += Environment.NewLine;
            fc++;
          }

          // Runs only when the user clicks the Import link. It re-imports every listed path as an
          // IFC model, named after its file name.
          Action callback = () =>
            {
              HashSet<ModelFileToken> tokens = new HashSet<ModelFileToken>();
              foreach (string filePath in notAvailableToCheckIfcFilePaths)
              {
                ModelFileToken token = new ModelFileToken();
                token.FilePath = filePath;
                token.ModelName = filePath.StringFileName();
                token.ModelFormat = FormatType.IFC;
                tokens.Add(token);
              }
              ReferenceModelManager.ImportModels(tokens);
            };
          UIntPtr messageId = UIntPtr.Zero;
          var notifReactor = McNotificator.CreateSysLink($"<a>{Properties.Resources.IDS_IMPORT}</a>", (Action)callback);
          messageId = McNotificator.CreateMessage(message, NotificationEnumMgd.ni_MessageBox_Warning, UIntPtr.Zero, notifReactor, notifReactor);
          result = false;
        }
      }
      return result;
    }

    /// <summary>
    /// Decides whether a non-IFC object can be checked and whether its geometry is flat. The tests
    /// run in order: curve geometry, native solid models, a custom object's geometry cache, then a
    /// SysFlags value of sf_Undefined read by reflection. isFlat stays null when no test applies.
    /// </summary>
    bool IsCheckableNotIfcObject(McObject mcObject, out bool? isFlat)
    {
      bool result = false;
      isFlat = null;
      if (mcObject != null)
      {
        IntPtr[] model3dRefObjs = null;
        McCustomBase customObj = mcObject.ID.GetObjectOfType<McCustomBase>();
        if (mcObject is DbGeometry)
        {
          DbGeometry dbGeom = mcObject as DbGeometry;
          if (dbGeom != null && dbGeom.Geometry != null)
          {
            result = (dbGeom.Geometry.AsCurve() != null);
            // isFlat is set to true for any DbGeometry with geometry, while the result is true
            // only when that geometry is a curve.
            isFlat = true;
          }
        }
        else if (Mc3D.Service.Get3dModelsFromSolid(mcObject.ID, out model3dRefObjs))
        {
          if (model3dRefObjs != null && model3dRefObjs.Any())
          {
            // The models are fetched only to test for their presence, so they are released right
            // away.
            Mc3D.Service.Release3dModels(model3dRefObjs);
          }
          result = true;
          isFlat = false;
        }
        else if (customObj != null && customObj.GeometryCache != null && customObj.GeometryCache.Any())
        {
          result = true;
          isFlat = true;
          // Any cached geometry that is not a curve makes the object uncheckable. Example: two
          // curves and one surface give false and false.
          foreach (EntityGeometry egeom in customObj.GeometryCache)
          {
            if (egeom.AsCurve() == null)
            {
              result = false;
              isFlat = false;
              break;
            }
          }
        }
        else
        {
          try
          {
            PropertyInfo pi = mcObject.GetType().GetProperty("SysFlags");
            if (pi != null)
            {
              object value = pi.GetValue(mcObject);
              if (value is McEntity.SysFlag && (McEntity.SysFlag)value == McEntity.SysFlag.sf_Undefined)
              {
                result = true;
                isFlat = false;
              }
            }
          }
          catch (Exception e)
          {
            McContext.DebugOutputMessage(e);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Creates the cached plug data lazily. Each piece is built only while null, so after an
    /// exception that is logged here, a later call retries whatever is still missing.
    /// </summary>
    private void CreatePlugs()
    {
      try
      {
        if (m_wireFramePlugByteArray == null)
        {
          m_wireFramePlugByteArray = CreateWireFramePlugByteArray();
        }
        if (m_polyline3dStringsPlug == null)
        {
          m_polyline3dStringsPlug = CreatePolyline3dStringsPlug();
        }
        if (m_solidPlugByteArray == null)
        {
          m_solidPlugByteArray = CreateSolidPlugByteArray();
        }
      }
      catch (Exception e)
      {
        McContext.DebugOutputMessage(e);
      }
    }

    #region ListCollectionView

    /// <summary>
    /// Accepts an item only when the class flags accept it and its lowercase text contains
    /// m_currentFilterTextLower. While that field is null or empty, every item is rejected.
    /// </summary>
    private bool LcvFilterTypeNameOrPropertyNameOrPropertyValueByText(object obj)
    {
      bool result = false;
      if (!string.IsNullOrEmpty(m_currentFilterTextLower))
      {
        if (obj is FilteringCollectionItem)
        {
          FilteringCollectionItem fcItem = (FilteringCollectionItem)obj;
          result = FilterConditionCheckFlags(fcItem) && fcItem.TextLower != null && fcItem.TextLower.Contains(m_currentFilterTextLower);
        }
      }
      return result;
    }

    /// <summary>
    /// Class-only filter: passes items through FilterConditionCheckFlags and rejects anything that
    /// is not a FilteringCollectionItem.
    /// </summary>
    private bool LcvFilterTypeNameOrPropertyNameOrPropertyValueByClasses(object obj)
    {
      bool result = false;
      if (obj is FilteringCollectionItem)
      {
        FilteringCollectionItem fcItem = (FilteringCollectionItem)obj;
        result = FilterConditionCheckFlags(fcItem);
      }
      return result;
    }

    #endregion

    #endregion
  }
}
