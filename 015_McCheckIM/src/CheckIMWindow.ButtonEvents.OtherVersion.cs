/*
 * Handles the rule panel's button, keyboard and combo-box events. Rules are imported from and
 * exported to JSON files, and a single rule can be copied to and pasted from the clipboard as
 * JSON. A rule's left and right sides can be swapped, or filled with objects picked in the model,
 * and filter rows can be added or removed. Most handlers get their JsRuleQuery from the sender's
 * DataContext and edit its collections in place. Edits to the rule tree end with
 * Initializer.SetDocumentChangedByCheckIMPanels or a call to UpdateRulesNumbering.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DalmeDex.IFC.IfcStructureClasses;
using McCheckIM.FilterClasses;
using McCheckIM.RuleClasses;
using McCheckIM.TreeViewItems;
using Microsoft.Win32;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Newtonsoft.Json;

namespace McCheckIM
{
  /// <summary>
  /// Логика взаимодействия для CheckIMWindow.xaml
  /// </summary>
  public partial class CheckIMWindow : UserControl
  {
    #region Methods

    private void ButtonRulesImport_Click(object sender, RoutedEventArgs e)
    {
      // Without an active document representation there is no CheckIMRules tree to import into,
      // and the later steps dereference ActiveDocRep.
      if (this.ActiveDocRep == null)
        return;
      Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
      System.Collections.Generic.Dictionary<string, string> removedGuidMap = null;
      openFileDialog.Title = "Выберите JSON-файл, из которого произойдет импорт правил...";
      openFileDialog.FileName = string.Empty;
      openFileDialog.DefaultExt = ".ifc";
      openFileDialog.Filter = string.Format("JSON files ({0})|*{0}", ".json");
      openFileDialog.Multiselect = false;
      // Cancelling the dialog returns false and leaves the current rules untouched.
      bool? flag = openFileDialog.ShowDialog();
      if (flag == false)
        return;
      // The order matters: the rules are read first, then renumbered. The same removedGuidMap
      // instance goes to UpdateRulesNumbering and then to RepairInputSetCheckGuids, so the repair
      // step sees whatever the renumbering recorded.
      this.ReadRulesFromFile(openFileDialog.FileName);
      removedGuidMap = new System.Collections.Generic.Dictionary<string, string>();
      this.UpdateRulesNumbering(this.ActiveDocRep.CheckIMRules, null, removedGuidMap);
      this.RepairInputSetCheckGuids(removedGuidMap);
      // Flags the document as changed so the imported rules are treated as unsaved document data.
      Initializer.SetDocumentChangedByCheckIMPanels();
    }

    private void ButtonRulesExport_Click(object sender, RoutedEventArgs e)
    {
      Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
      saveFileDialog.Title = "Экспорт правил";
      saveFileDialog.Filter = string.Format("JSON (*{0})|*{0}", ".json");
      // Cancelling writes nothing; otherwise the whole rule set goes to the chosen path.
      bool? flag = saveFileDialog.ShowDialog();
      if (flag == false)
        return;
      this.WriteRulesToFile(saveFileDialog.FileName);
    }

    private void ButtonReport_Click(object sender, RoutedEventArgs e)
    {
      this.ActivateReportPanel();
    }

    private void ButtonHelp_Click(object sender, RoutedEventArgs e)
    {
      Pelvira.ApplicationServices.McContext.CallHelp("BIM_HELP_CHECK_IM");
    }

    private void ButtonReportsExport_Click(object sender, RoutedEventArgs e)
    {
      Initializer.CheckIMSharedPanelsData.ButtonReportsExport_Click(sender, e);
    }

    private void ButtonExchange_Click(object sender, RoutedEventArgs e)
    {
      // Swaps every left-side setting of the rule with its right-side counterpart: IFC ids,
      // non-IFC ids, input-set guid and name, select/which texts, the three check flags, object
      // types and filters. The existing collection objects are refilled rather than replaced.
      if (sender is System.Windows.Controls.Button)
      {
        Button button = sender as Button;
        if (button != null)
        {
          JsRuleQuery jsRuleQuery = button.DataContext as JsRuleQuery;
          if (jsRuleQuery != null)
          {
            // Left is snapshotted before it is cleared, because right's entries are moved into it
            // next. Without the copy the original left ids would be lost instead of ending up on
            // the right.
            Dictionary<string, HashSet<IfcIdSet>> hashSetList = new Dictionary<string, HashSet<IfcIdSet>>(jsRuleQuery.IfcObjectIdsLeft);
            jsRuleQuery.IfcObjectIdsLeft.Clear();
            foreach (KeyValuePair<string, HashSet<IfcIdSet>> keyValuePair in jsRuleQuery.IfcObjectIdsRight)
              jsRuleQuery.IfcObjectIdsLeft.Add(keyValuePair.Key, keyValuePair.Value);
            jsRuleQuery.IfcObjectIdsRight.Clear();
            foreach (KeyValuePair<string, HashSet<IfcIdSet>> keyValuePair in hashSetList)
              jsRuleQuery.IfcObjectIdsRight.Add(keyValuePair.Key, keyValuePair.Value);
            // Same snapshot-clear-refill swap for ids of objects that are not IFC nodes.
            HashSet<long> longList = new HashSet<long>((IEnumerable<long>) jsRuleQuery.NotIfcObjectIdsLeft);
            jsRuleQuery.NotIfcObjectIdsLeft.Clear();
            foreach (long num in jsRuleQuery.NotIfcObjectIdsRight)
              jsRuleQuery.NotIfcObjectIdsLeft.Add(num);
            jsRuleQuery.NotIfcObjectIdsRight.Clear();
            foreach (long num in longList)
              jsRuleQuery.NotIfcObjectIdsRight.Add(num);
            // With the ids swapped, the count captions on both select buttons are stale. They live
            // in the header template of the enclosing TreeViewItem and are found by name.
            if (DalmeDex.Utils.GetVisualParentOfType((DependencyObject) button, typeof (TreeViewItem)) is TreeViewItem visualParentOfType1)
            {
              if (visualParentOfType1.Template.FindName("PART_Header", (FrameworkElement) visualParentOfType1) is ContentPresenter frame && frame.ContentTemplate != null)
              {
                // Pass 0 refreshes "buttonSelectFromModelLeft" with isLeft true, and pass 1
                // refreshes "buttonSelectFromModelRight" with false.
                for (int index = 0; index < 2; ++index)
                {
                  bool flag = index == 0;
                  string str = flag ? "Left" : "Right";
                  if (frame.ContentTemplate.FindName("buttonSelectFromModel" + str, (FrameworkElement) frame) is Button visualParentOfType2)
                    this.ShowObjectsCountInButton(visualParentOfType2, flag);
                }
              }
            }
            // Plain string and bool properties are swapped through a temporary, pair by pair.
            string inputSetCheckGuidLeft = jsRuleQuery.InputSetCheckGuidLeft;
            jsRuleQuery.InputSetCheckGuidLeft = jsRuleQuery.InputSetCheckGuidRight;
            jsRuleQuery.InputSetCheckGuidRight = inputSetCheckGuidLeft;
            string selectLeft = jsRuleQuery.SelectLeft;
            jsRuleQuery.SelectLeft = jsRuleQuery.SelectRight;
            jsRuleQuery.SelectRight = selectLeft;
            string whichLeft = jsRuleQuery.WhichLeft;
            jsRuleQuery.WhichLeft = jsRuleQuery.WhichRight;
            jsRuleQuery.WhichRight = whichLeft;
            string inputSetLeft = jsRuleQuery.InputSetLeft;
            jsRuleQuery.InputSetLeft = jsRuleQuery.InputSetRight;
            jsRuleQuery.InputSetRight = inputSetLeft;
            bool checkIfcObjectsLeft = jsRuleQuery.IsCheckIfcObjectsLeft;
            jsRuleQuery.IsCheckIfcObjectsLeft = jsRuleQuery.IsCheckIfcObjectsRight;
            jsRuleQuery.IsCheckIfcObjectsRight = checkIfcObjectsLeft;
            bool checkFlatGeometryLeft = jsRuleQuery.IsCheckFlatGeometryLeft;
            jsRuleQuery.IsCheckFlatGeometryLeft = jsRuleQuery.IsCheckFlatGeometryRight;
            jsRuleQuery.IsCheckFlatGeometryRight = checkFlatGeometryLeft;
            bool checkOtherObjectsLeft = jsRuleQuery.IsCheckOtherObjectsLeft;
            jsRuleQuery.IsCheckOtherObjectsLeft = jsRuleQuery.IsCheckOtherObjectsRight;
            jsRuleQuery.IsCheckOtherObjectsRight = checkOtherObjectsLeft;
            // Snapshot of the left object types, taken for the same reason as the id dictionaries
            // above.
            ObservableCollection<FilterObjectType> objectTypeCollection = new ObservableCollection<FilterObjectType>(jsRuleQuery.ObjectTypesCollectionLeft);
            jsRuleQuery.ObjectTypesCollectionLeft.Clear();
            foreach (FilterObjectType filterObjectType in jsRuleQuery.ObjectTypesCollectionRight)
              jsRuleQuery.ObjectTypesCollectionLeft.Add(filterObjectType);
            jsRuleQuery.ObjectTypesCollectionRight.Clear();
            foreach (FilterObjectType filterObjectType in objectTypeCollection)
              jsRuleQuery.ObjectTypesCollectionRight.Add(filterObjectType);
            // This FilterSet is only a temporary holder for the left filters while the two Filters
            // lists exchange contents.
            FilterSet filterSet = new FilterSet();
            foreach (Filter filter in jsRuleQuery.FilterSetLeft.Filters)
              filterSet.Filters.Add(filter);
            jsRuleQuery.FilterSetLeft.Filters.Clear();
            foreach (Filter filter in jsRuleQuery.FilterSetRight.Filters)
              jsRuleQuery.FilterSetLeft.Filters.Add(filter);
            jsRuleQuery.FilterSetRight.Filters.Clear();
            foreach (Filter filter in filterSet.Filters)
              jsRuleQuery.FilterSetRight.Filters.Add(filter);
          }
        }
      }
    }

    private void ButtonSelectFromModelLeft_Loaded(object sender, RoutedEventArgs e)
    {
      if (sender is System.Windows.Controls.Button)
      {
        // Shows the left side's object count as soon as the button is created, not only after a
        // selection.
        this.ShowObjectsCountInButton((Button) sender, true);
      }
    }

    private void ButtonSelectFromModelRight_Loaded(object sender, RoutedEventArgs e)
    {
      if (sender is System.Windows.Controls.Button)
      {
        this.ShowObjectsCountInButton((Button) sender, false);
      }
    }

    /// <summary>
    /// Shared by the Left/Right click handlers; isLeft picks which side of the rule is written.
    /// </summary>
    private void ButtonSelectFromModel_Click(object sender, RoutedEventArgs e, bool isLeft)
    {
      if (McDocument.ActiveDocument != null && this.ActiveDocRep != null && sender is System.Windows.Controls.Button)
      {
        Button button = sender as Button;
        if (button != null)
        {
          JsRuleQuery jsRuleQuery = button.DataContext as JsRuleQuery;
          if (jsRuleQuery != null)
          {
            // The chosen side is cleared first, so a new pick replaces the previous selection
            // instead of adding to it.
            this.ClearSelectFromModel(jsRuleQuery, isLeft);
            List<IfcNodeRep> ifcNodeRepList = new List<IfcNodeRep>();
            // Evaluated once for the whole selection and passed to each AddNotIfcObjectToRule
            // call.
            bool otherObjectsCenterLines = this.IsNeedToAddOtherObjectsCenterLines(jsRuleQuery);
            // Lets the user pick objects in the model. If the result is null, only the clear above
            // and the count refresh below take effect.
            McObjectId[] mcObjectIdArray = McObjectManager.SelectObjects(string.Empty);
            if (mcObjectIdArray != null)
            {
              foreach (McObjectId mainId in mcObjectIdArray)
              {
                ulong handle = mainId.Handle;
                // Objects that map to an IFC node are collected for the second pass; every other
                // object is recorded straight away as a non-IFC object on the chosen side.
                if (this.ActiveDocRep.IfcDocRep.McObjectIdWithIfcNodeReps.ContainsKey(mainId))
                  ifcNodeRepList.Add(this.ActiveDocRep.IfcDocRep.McObjectIdWithIfcNodeReps[mainId]);
                else
                  this.AddNotIfcObjectToRule(mainId, jsRuleQuery, isLeft, otherObjectsCenterLines, true, false);
              }
            }
            // A node is stored only if it is not the project node, its IfcFileRepKey resolves to a
            // file rep with a non-null path, and its GlobalId is non-blank and known in
            // GlobalIdsWithIfcIds. Nodes failing any of these are skipped silently.
            foreach (IfcNodeRep node in ifcNodeRepList)
            {
              if (!node.IsProjectNode)
              {
                int ifcFileRepKey = node.IfcFileRepKey;
                if (this.ActiveDocRep.IfcDocRep.IfcFileReps.ContainsKey(ifcFileRepKey))
                {
                  IfcFileRep ifcFileRep = this.ActiveDocRep.IfcDocRep.IfcFileReps[ifcFileRepKey];
                  if (ifcFileRep != null)
                  {
                    string filePath = ifcFileRep.FilePath;
                    if (filePath != null)
                    {
                      string ifcNodeRepPropertyValue = node.GetIfcNodeRepPropertyValue(IfcNodeRepPropertyEnum.PropertyRepGlobalId);
                      if (!string.IsNullOrWhiteSpace(ifcNodeRepPropertyValue) && this.ActiveDocRep.IfcDocRep.GlobalIdsWithIfcIds.ContainsKey(ifcNodeRepPropertyValue))
                      {
                        // Despite its name, this holds the dictionary of whichever side isLeft
                        // selects.
                        Dictionary<string, HashSet<IfcIdSet>> ifcObjectIdsLeft = isLeft ? jsRuleQuery.IfcObjectIdsLeft : jsRuleQuery.IfcObjectIdsRight;
                        int key = this.ActiveDocRep.IfcDocRep.GlobalIdsWithIfcIds[ifcNodeRepPropertyValue];
                        IfcIdSet ifcIdSet = new IfcIdSet(ifcNodeRepPropertyValue, key);
                        // Ids are grouped by IFC file path: the first object from a file creates
                        // its set, and later objects from the same file are added to it.
                        if (ifcObjectIdsLeft.ContainsKey(filePath))
                          ifcObjectIdsLeft[filePath].Add(ifcIdSet);
                        else
                          ifcObjectIdsLeft.Add(filePath, new HashSet<IfcIdSet>()
                          {
                            ifcIdSet
                          });
                      }
                    }
                  }
                }
              }
            }
            // Refreshes the caption now that the chosen side holds the new ids.
            this.ShowObjectsCountInButton(button, isLeft);
            Initializer.SetDocumentChangedByCheckIMPanels();
          }
        }
      }
    }

    private void ButtonSelectFromModelLeft_Click(object sender, RoutedEventArgs e)
    {
      this.ButtonSelectFromModel_Click(sender, e, true);
    }

    private void ButtonSelectFromModelRight_Click(object sender, RoutedEventArgs e)
    {
      this.ButtonSelectFromModel_Click(sender, e, false);
    }

    /// <summary>
    /// Walks up the logical tree, Button → StackPanel → Grid → StackPanel, and uses the first
    /// ListView among that outer panel's children. A new empty Filter is appended to its
    /// ObservableCollection&lt;Filter&gt; source, which adds a row to the list.
    /// </summary>
    private void ButtonAddObjectFilter_Click(object sender, RoutedEventArgs e)
    {
      if (!(sender is System.Windows.Controls.Button))
      {
        return;
      }
      Button button = sender as Button;
      if (button?.Parent is StackPanel)
      {
        if ((button.Parent as StackPanel).Parent is Grid)
        {
          IEnumerable<ListView> source = ((button.Parent as StackPanel).Parent as Grid).Parent is StackPanel parent ? parent.Children.OfType<ListView>() : (IEnumerable<ListView>) null;
          if (source != null && source.Any<ListView>())
          {
            ObservableCollection<Filter> itemsSource = source.First<ListView>().ItemsSource as ObservableCollection<Filter>;
            Filter filter = new Filter();
            itemsSource.Add(filter);
          }
        }
      }
    }

    /// <summary>
    /// Locates the filter ListView the same way as the add handler, then removes each selected
    /// filter from the list's source.
    /// </summary>
    private void ButtonDeleteObjectFilter_Click(object sender, RoutedEventArgs e)
    {
      if (!(sender is System.Windows.Controls.Button))
      {
        return;
      }
      Button button = sender as Button;
      if (button?.Parent is StackPanel)
      {
        if ((button.Parent as StackPanel).Parent is Grid)
        {
          IEnumerable<ListView> source = ((button.Parent as StackPanel).Parent as Grid).Parent is StackPanel parent ? parent.Children.OfType<ListView>() : (IEnumerable<ListView>) null;
          if (source != null && source.Any<ListView>())
          {
            ListView select = source.First<ListView>();
            if (select.ItemsSource as ObservableCollection<Filter> is ObservableCollection<Filter> observableCollection)
            {
              // Goes through the selected items from last to first. Removing an item from the
              // source also drops it from SelectedItems, and walking backwards keeps the remaining
              // lower indices valid.
              int index = select.SelectedItems.Count - 1;
              if (index >= 0)
              {
                do
                {
                  if (select.SelectedItems[index] is Filter selectedItem)
                  {
                    // Each selected item is mapped through its container to its position. Items
                    // without a realized container, or with an index outside the collection, are
                    // skipped.
                    DependencyObject dependencyObject = select.ItemContainerGenerator.ContainerFromItem((object) selectedItem);
                    if (dependencyObject != null)
                    {
                      int num = select.ItemContainerGenerator.IndexFromContainer(dependencyObject);
                      if (num > -1 && observableCollection.Count > num)
                        observableCollection.RemoveAt(num);
                    }
                  }
                  --index;
                }
                while (index >= 0);
              }
            }
          }
        }
      }
    }

    private void CheckIMWindow_KeyDown(object sender, KeyEventArgs e)
    {
      switch (e.Key)
      {
        // Escape clears the tree selection, F2 starts a folder rename, and Ctrl+C / Ctrl+V copy
        // and paste a rule through the clipboard.
        case Key.Escape:
          this.ResetTreeViewSelection();
          break;
        case Key.F2:
          this.BeginFolderRename();
          break;
        case Key.C:
          // Copying works only with Ctrl alone held, on a focused tree item bound to a JsRuleQuery
          // that has a parent.
          if (Keyboard.Modifiers != ModifierKeys.Control || !(Keyboard.FocusedElement is TreeViewItem focusedElement) || !(focusedElement.DataContext is JsRuleQuery dataContext) || dataContext.Parent == null)
            break;
          // A copy is serialized, so ResetRule and the clearing of Children below never touch the
          // rule that stays in the tree.
          object objectCopy = DalmeDex.Utils.CreateObjectCopy(focusedElement.DataContext);
          if (!(objectCopy is JsRuleQuery))
            break;
          JsRuleQuery jsRuleQuery = (JsRuleQuery) objectCopy;
          this.ResetRule(jsRuleQuery);
          if (jsRuleQuery.Children != null)
            jsRuleQuery.Children.Clear();
          // Indented JSON text is what Ctrl+V later parses back.
          Clipboard.SetText(JsonConvert.SerializeObject((object) jsRuleQuery, Newtonsoft.Json.Formatting.Indented));
          break;
        case Key.V:
          // Pasting requires Ctrl, a focused rule or folder item as the insertion target, and a
          // loaded rule tree.
          if (Keyboard.Modifiers != ModifierKeys.Control || !(Keyboard.FocusedElement is TreeViewItem focusedElement2) || !(focusedElement2.DataContext is JsRuleQuery dataContext2) || this.ActiveDocRep == null || this.ActiveDocRep.CheckIMRules == null)
            break;
          string text = Clipboard.GetText();
          if (text == null)
            break;
          JsRuleQuery jsRuleQuery1 = (JsRuleQuery) null;
          // Text that is not a valid rule JSON is ignored: the exception is swallowed and nothing
          // is pasted.
          try
          {
            jsRuleQuery1 = JsonConvert.DeserializeObject<JsRuleQuery>(text);
          }
          catch
          {
          }
          if (jsRuleQuery1 == null)
            break;
          // A fresh Guid keeps the pasted rule from sharing its identity with the rule it was
          // copied from.
          jsRuleQuery1.Guid = Guid.NewGuid().ToString();
          this.InsertRuleOrFolder(jsRuleQuery1, dataContext2);
          // Expands the target so the inserted item is visible, then selects it; a pasted rule,
          // unlike a folder, opens straight in edit mode.
          dataContext2.IsExpanded = true;
          jsRuleQuery1.IsSelected = true;
          if (!jsRuleQuery1.IsFolder)
            jsRuleQuery1.IsRuleEditMode = true;
          // Renumbers the whole tree after the insertion; no guid map is needed because no guids
          // are repaired here.
          this.UpdateRulesNumbering(this.ActiveDocRep.CheckIMRules, null, null);
          break;
      }
    }

    private void ComboBox_Loaded(object sender, RoutedEventArgs e)
    {
      if (sender is System.Windows.Controls.ComboBox)
      {
        ComboBox comboBox = (ComboBox) sender;
        // The open/close handlers keep m_isDropDownOpen in step with the drop-down.
        comboBox.DropDownOpened += new EventHandler(this.ComboBox_DropDownOpened);
        comboBox.DropDownClosed += new EventHandler(this.ComboBox_DropDownClosed);
      }
    }

    private void ComboBox_DropDownOpened(object sender, EventArgs e)
    {
      if (sender is System.Windows.Controls.ComboBox)
      {
        this.m_isDropDownOpen = true;
        ComboBox comboBox = sender as ComboBox;
        // Runs through the dispatcher after the open handler returns, when the first item
        // container can be measured. Nothing changes if there is no container or its height is
        // still zero.
        comboBox.Dispatcher.BeginInvoke(new Action(() =>
        {
          if (comboBox.ItemContainerGenerator == null)
            return;
          DependencyObject dependencyObject = comboBox.ItemContainerGenerator.ContainerFromIndex(0);
          if (!(dependencyObject is UIElement))
            return;
          double height = (dependencyObject as UIElement).RenderSize.Height;
          if (height <= 0.0)
            return;
          // Rounds the drop-down limit up to a whole number of rows. For example, a limit of 200
          // with 22-pixel rows gives Ceiling(9.09) = 10, so 220. Later opens keep 220, since 220 /
          // 22 is exactly 10.
          int num = (int) Math.Ceiling(comboBox.MaxDropDownHeight / height);
          comboBox.MaxDropDownHeight = height * (double) num;
        }), DispatcherPriority.Send);
      }
    }

    private void ComboBox_DropDownClosed(object sender, EventArgs e)
    {
      if (sender is System.Windows.Controls.ComboBox)
      {
        this.m_isDropDownOpen = false;
      }
    }

    private void ComboBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      if (sender is System.Windows.Controls.ComboBox)
      {
        ComboBox comboBox = sender as ComboBox;
        // When closed, the wheel is marked handled so it does not change the selection, and is
        // passed to the parent so the surrounding panel scrolls instead.
        if (!comboBox.IsDropDownOpen)
        {
          e.Handled = true;
          this.ForwardMouseWheelEventToParentUIElement(comboBox, comboBox.Parent, e);
        }
      }
    }

    private void ComboBoxTypeName_Loaded(object sender, RoutedEventArgs e)
    {
      if (sender is System.Windows.Controls.ComboBox)
      {
        ComboBox comboBox = sender as ComboBox;
        // On the first open the items source is built from TypeNamesUnion. On later opens its
        // filter is reset, and either way the items are then narrowed by the rule's classes.
        comboBox.DropDownOpened += (sen, ev) =>
        {
          if (comboBox.ItemsSource == null && this.ActiveDocRep.IfcDocRep.TypeNamesUnion != null)
            this.SetListCollectionViewAsComboBoxSource(this.ActiveDocRep.IfcDocRep.TypeNamesUnion, comboBox, null);
          else
            this.ResetComboBoxListCollectionViewFilter(comboBox);
          this.FilterTypeNameOrPropertyNameByClasses(comboBox);
        };
      }
    }

    private void ComboBoxTypeName_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Reacts only to a real pick of a FilteringCollectionItem with non-blank text; the empty
      // change caused by clearing SelectedItem below is ignored.
      if (sender is System.Windows.Controls.ComboBox && e.AddedItems.Count > 0 && e.AddedItems[0] is DalmeDex.FilteringCollectionItem)
      {
        string text = ((DalmeDex.FilteringCollectionItem) e.AddedItems[0]).Text;
        if (!string.IsNullOrWhiteSpace(text))
        {
          ComboBox sender1 = sender as ComboBox;
          if (DalmeDex.Utils.GetVisualParentWidthDataContextOfType((DependencyObject) sender1, typeof (JsRuleQuery)) is FrameworkElement visualParentWidthDataContextOfType && visualParentWidthDataContextOfType.DataContext is JsRuleQuery dataContext && sender1.BindingGroup.Owner is DataGridRow owner)
          {
            if (DalmeDex.Utils.GetVisualParentOfType((DependencyObject) owner, typeof (DataGrid)) is DataGrid visualParentOfType)
            {
              // The side is chosen by comparing the grid's ItemsSource with the left collection;
              // any other source is treated as the right side.
              ObservableCollection<FilterObjectType> objectTypeCollection = visualParentOfType.ItemsSource != dataContext.ObjectTypesCollectionLeft ? dataContext.ObjectTypesCollectionRight : dataContext.ObjectTypesCollectionLeft;
              int index = owner.GetIndex();
              // A row index at or past the end of the collection is the grid's new-item row, so a
              // new FilterObjectType is appended with the picked name.
              if (objectTypeCollection.Count <= index)
              {
                objectTypeCollection.Add(new FilterObjectType()
                {
                  TypeName = text
                });
              }
              else
              {
                // For an existing row the name goes through the matching TextBox when one exists,
                // with this flag set first so the text-changed handler can tell the change came
                // from the combo box. Without a TextBox the TypeName is set directly.
                this.m_isTextBoxParameterNameTextChangedByComboBox = true;
                TextBox correspondingTextBox = this.GetCorrespondingTextBox(sender1);
                if (correspondingTextBox == null)
                  objectTypeCollection[index].TypeName = text;
                else
                  correspondingTextBox.Text = text;
              }
            }
          }
          // Clearing the selection lets the combo box act as a picker, so choosing the same name
          // again raises a new change.
          sender1.SelectedItem = (object) null;
        }
      }
    }

    private void ComboBoxCheckType_Loaded(object sender, RoutedEventArgs e)
    {
      if (sender is System.Windows.Controls.ComboBox)
      {
        ComboBox comboBox = sender as ComboBox;
        if (comboBox.DataContext is JsRuleQuery dataContext)
        {
          string sysName = dataContext.SysName;
          // Preselects the template matching the rule's SysName and shows its description as a
          // tooltip, or an empty tooltip when the description is null. An unknown or blank SysName
          // leaves the combo box as it is.
          if (!string.IsNullOrWhiteSpace(sysName) && this.CheckingRulesTemplateMapping.ContainsKey(sysName))
          {
            comboBox.SelectedItem = (object) this.CheckingRulesTemplateMapping[sysName];
            comboBox.ToolTip = (object) (((JsRuleQueryTemplate) comboBox.SelectedItem).Description ?? string.Empty);
          }
        }
      }
    }

    #endregion
  }
}
