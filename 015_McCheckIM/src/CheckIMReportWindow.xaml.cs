/*
 * Hosts the report side of the Check IM panels as a WPF UserControl inside a Windows Forms
 * wrapper: per rule it lists the report entries produced by checks, sorts their columns, lets the
 * user mark entries resolved and selects the model objects involved. Most of its state lives in
 * Initializer.CheckIMSharedPanelsData (the active DocRep, the rule template map and the current
 * entry selection), so another panel reading that data sees the same values. Document activation
 * restores the remembered report and its scroll offsets, and deactivation saves the offsets and
 * clears the selection. The selection handlers of the report list, the entry list and the object
 * list collect prefixed object ids, select them through the IFC panel and draw transient highlight
 * geometry. The resolve handlers then adjust each rule's UnresolvedIssuesCount and CheckDoneStatus
 * and flag the document as changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Graphics;
using Pelvira.Services;
using BelneNor;
using static McCheckIM.ReportClasses;
using static McCheckIM.RuleClasses;

namespace McCheckIM
{
    public partial class CheckIMReportWindow : UserControl
    {
        /// <summary>
        /// HwndSource of the hosting window, taken on Loaded so that ChildHwndSourceHook can be
        /// added there and removed again on Unloaded; it is null whenever no hook is installed.
        /// </summary>
        HwndSource m_hwndSource = null;
        /// <summary>
        /// Win32 WM_GETDLGCODE message id, which the host window sends to a child to ask which
        /// keyboard input the child wants to handle itself.
        /// </summary>
        private readonly int WM_GETDLGCODE = 0x0087;

        /// <summary>
        /// Bit values of the WM_GETDLGCODE reply; ChildHwndSourceHook ORs several of them into a
        /// single return value, which is why the enum carries FlagsAttribute.
        /// </summary>
        [FlagsAttribute]
        enum DLGCODE : uint
        {
            None = 0,
            DLGC_WANTARROWS = 0x0001,
            DLGC_WANTTAB = 0x0002,
            /// <summary>
            /// Standard Win32 flag asking for all keyboard input, so keys the dialog manager would
            /// otherwise handle itself are left to this control.
            /// </summary>
            DLGC_WANTALLKEYS = 0x0004,
            DLGC_HASSETSEL = 0x0008,
            DLGC_WANTCHARS = 0x0080
        }

        // Panel wrapper
        private System.Windows.Forms.UserControl m_panelWrapper = null;
        /// <summary>
        /// Windows Forms control that hosts this WPF view; the document event handlers pass it to
        /// GetTabVisibility and do nothing while its tab is hidden.
        /// </summary>
        public System.Windows.Forms.UserControl PanelWrapper { get { return m_panelWrapper; } }

        // Transient graphics in active document
        private McTransientGraphics m_transientGraphics = new McTransientGraphics();
        /// <summary>
        /// Gate for ShowTransientPlacementVisualizationInCurrentDocument; while it is false that
        /// method returns at once and no placement axes or box diagonals are drawn.
        /// </summary>
        private bool m_isPlacementVisualizationEnable = false;

        /// <summary>
        /// When true, the next CheckedChanged event of the show-true/show-false boxes neither
        /// writes the DocRep flags nor refilters; the handler resets it to false on every call, so
        /// one setting suppresses exactly one event.
        /// </summary>
        private bool m_isRepShowTrueFalseChangedByDocActivation = false;

        // Current DocRep
        private DocRep ActiveDocRep
        {
            // Reads and writes go straight to the shared panel data, so assigning the active
            // DocRep here also changes the DocRep every other user of CheckIMSharedPanelsData
            // sees.
            get { return Initializer.CheckIMSharedPanelsData.ActiveDocRep; }
            set { Initializer.CheckIMSharedPanelsData.ActiveDocRep = value; }
        }
        /// <summary>
        /// Map from a rule's SysName to its query template; GridViewColumnHeader_Click reads the
        /// template's ResultType to choose between numeric and plain sorting of the Output column.
        /// </summary>
        private Dictionary<string, JsRuleQueryTemplate> CheckingRulesTemplateMapping
        {
            get { return Initializer.CheckIMSharedPanelsData.CheckingRulesTemplateMapping; }
        }

        /// <summary>
        /// Current entry selection keyed by rule Guid, each value holding the selected entries of
        /// that rule. Both selection handlers rebuild it from scratch, ButtonAllowSelected_Click
        /// and the F key act on it, and whether it is empty drives ButtonAllowSelectedEnabled.
        /// </summary>
        private Dictionary<string, List<JsReportCheckEntry>> ReportCheckEntriesSelection
        {
            get { return Initializer.CheckIMSharedPanelsData.ReportCheckEntriesSelection; }
        }

        // Последний висбравший элемент: ListView со списком проверок или ListView со списком ошибок.
        private ListView m_lastFocusedListView = null;

        /// <summary>
        /// Height limit for a report's entry area, registered with AffectsMeasure so each new value
        /// triggers a new measure pass of the control; the default is 0 until
        /// ListViewReportsItem_Loaded computes the first real value.
        /// </summary>
        public static readonly DependencyProperty ReportMaxHeightDP =
            DependencyProperty.Register("ReportMaxHeight", typeof(double), typeof(CheckIMReportWindow),
            new FrameworkPropertyMetadata(0.0d, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// CLR wrapper over ReportMaxHeightDP; it is set to the reports list height minus the item
        /// chrome measured in ListViewReportsItem_Loaded and minus the horizontal scroll bar height
        /// when that bar is visible.
        /// </summary>
        public double ReportMaxHeightDouble
        {
            get { return (double)GetValue(ReportMaxHeightDP); }
            set { SetValue(ReportMaxHeightDP, value); }
        }

        /// <summary>
        /// Header text with every space replaced by a line break, so a two-word caption stacks as
        /// two lines; a three-word caption would give three lines. The four properties below build
        /// their captions the same way.
        /// </summary>
        public string FormulaResultTwoLines
        {
            get { return McCheckIM.Properties.Resources.IDS_FORMULA_RESULT.Replace(" ", Environment.NewLine); }
        }

        public string LeftObjectsTwoLines
        {
            get { return McCheckIM.Properties.Resources.IDS_LEFT_OBJECTS.Replace(" ", Environment.NewLine); }
        }

        public string RightObjectsTwoLines
        {
            get { return McCheckIM.Properties.Resources.IDS_RIGHT_OBJECTS.Replace(" ", Environment.NewLine); }
        }

        public string ResolveAuthorTwoLines
        {
            get { return McCheckIM.Properties.Resources.IDS_RESOLVE_AUTHOR.Replace(" ", Environment.NewLine); }
        }

        public string ResolveDateTwoLines
        {
            get { return McCheckIM.Properties.Resources.IDS_RESOLVE_DATE.Replace(" ", Environment.NewLine); }
        }

        /// <summary>
        /// Keeps the Windows Forms wrapper, wires Loaded and Unloaded for the keyboard hook, and
        /// subscribes to the global document activation events so the report can follow the active
        /// document.
        /// </summary>
        public CheckIMReportWindow(System.Windows.Forms.UserControl panelWrapper)
        {
            InitializeComponent();
            m_panelWrapper = panelWrapper;
            Loaded += CheckIMWindowReport_Loaded;
            Unloaded += CheckIMWindowReport_Unloaded;
            GlobalEvents.ActivateDocument += GlobalEvents_ActivateDocument;
            GlobalEvents.DeactivateDocument += GlobalEvents_DeactivateDocument;
        }

        /// <summary>
        /// Restores the report of the newly activated document: it shows the rule remembered in
        /// that document's ReportView and scrolls back to the offsets
        /// GlobalEvents_DeactivateDocument saved, or empties the list when no rule is remembered.
        /// </summary>
        void GlobalEvents_ActivateDocument(object sender, DocumentEventArgs e)
        {
            try
            {
                // Nothing is restored while the report tab is hidden.
                if (!DalmeDex.Utils.GetTabVisibility(PanelWrapper))
                { return; }

                // When the Check IM panel's tab is visible as well, this handler leaves the
                // restore to that panel and returns without touching the shared data.
                if (Initializer.CheckIMPanelInstance != null && Initializer.CheckIMPanelInstance.PanelWrapper != null
                    && DalmeDex.Utils.GetTabVisibility(Initializer.CheckIMPanelInstance.PanelWrapper)) // Активен ещё и Check IM
                {
                    return;
                }

                // Looks up the DocRep of the document that has just become active; if the document
                // has none, ActiveDocRep becomes null and the shown report is left as it is.
                ActiveDocRep = GetActiveDocRep();

                if (ActiveDocRep != null)
                {
                    if (ActiveDocRep.ReportView.Rule != null)
                    {
                        // ShowReport refills the shared report data for the remembered rule, so
                        // the list below displays that rule's entries before the scroll offsets
                        // are applied.
                        Initializer.CheckIMSharedPanelsData.ShowReport(ActiveDocRep.ReportView.Rule);

                        // scroll to right end
                        ScrollViewer scrollViewer = GetScrollViewer(listViewReports);
                        // GetScrollViewer returns null when the list's template does not start
                        // with a Border holding a ScrollViewer; the scroll restore is then
                        // skipped.
                        if (scrollViewer != null)
                        {
                            // The viewer is driven to its far right, its end and back to the
                            // origin, with UpdateLayout after each step so that the extent
                            // reflects the report just shown, before the saved horizontal and
                            // vertical offsets are applied against that extent.
                            scrollViewer.ScrollToRightEnd();
                            scrollViewer.UpdateLayout();
                            scrollViewer.ScrollToEnd();
                            scrollViewer.UpdateLayout();
                            scrollViewer.ScrollToHorizontalOffset(0);
                            scrollViewer.UpdateLayout();
                            scrollViewer.ScrollToVerticalOffset(0);
                            scrollViewer.UpdateLayout();
                            scrollViewer.ScrollToHorizontalOffset(ActiveDocRep.ReportView.HorizontalScrollOffset);
                            scrollViewer.UpdateLayout();
                            scrollViewer.ScrollToVerticalOffset(ActiveDocRep.ReportView.VerticalScrollOffset);
                            scrollViewer.UpdateLayout();
                        }
                    }
                    else
                    {
                        // No rule is remembered for this document, so the list is emptied rather
                        // than keep showing the previous document's report.
                        Initializer.CheckIMSharedPanelsData.Reports.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception here goes to debug output only, so a failure in the restore does
                // not propagate into the host's document event dispatch.
                Pelvira.ApplicationServices.McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Runs before another document becomes active: it saves the report's scroll offsets into
        /// the DocRep being left and drops the entry selection, which belongs to that document.
        /// </summary>
        void GlobalEvents_DeactivateDocument(object sender, DocumentEventArgs e)
        {
            try
            {
                if (!DalmeDex.Utils.GetTabVisibility(PanelWrapper))
                { return; }

                // At this point the active document is still the one being left, so the DocRep
                // found here is the one the offsets belong to.
                ActiveDocRep = GetActiveDocRep();

                if (ActiveDocRep != null)
                {
                    ScrollViewer sv = GetScrollViewer(listViewReports);
                    if (sv != null)
                    {
                        // These saved offsets are the ones GlobalEvents_ActivateDocument applies
                        // when this document becomes active again.
                        ActiveDocRep.ReportView.HorizontalScrollOffset = sv.HorizontalOffset;
                        ActiveDocRep.ReportView.VerticalScrollOffset = sv.VerticalOffset;
                    }
                }

                // After the Clear, Any() is false, so the allow-selected button is always disabled
                // when a document is deactivated.
                ReportCheckEntriesSelection.Clear();
                ButtonStateProvider.ButtonState.ButtonAllowSelectedEnabled = ReportCheckEntriesSelection.Any();
            }
            catch (Exception ex)
            {
                Pelvira.ApplicationServices.McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Answers WM_GETDLGCODE only while keyboard focus is inside this control, asking for
        /// arrows, all keys, selection and characters so the host's dialog handling leaves those
        /// keys to WPF. Any other message, or this one without focus, returns zero with handled
        /// left false, so normal processing continues.
        /// </summary>
        private IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETDLGCODE)
            {
                if (IsKeyboardFocusWithin)
                {
                    handled = true;
                    // Setting handled stops the remaining hooks and the default window procedure
                    // from replacing this reply.
                    return (System.IntPtr)(int)(DLGCODE.DLGC_WANTARROWS | DLGCODE.DLGC_WANTALLKEYS | DLGCODE.DLGC_HASSETSEL | DLGCODE.DLGC_WANTCHARS);
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Installs ChildHwndSourceHook on the hosting HwndSource so keyboard input reaches the WPF
        /// lists inside the Windows Forms panel.
        /// </summary>
        private void CheckIMWindowReport_Loaded(object sender, RoutedEventArgs e)
        {
            // http://stackoverflow.com/questions/1651408/wpf-user-control-with-windows-forms-panel-can-not-forward-keyboard-input

            if (m_hwndSource == null)
            {
                // A control hosted in a Windows Forms element has an HwndSource as its
                // PresentationSource; it is cached so that Unloaded can remove the same hook.
                m_hwndSource = (HwndSource)PresentationSource.FromVisual(sender as Visual);
            }
            if (m_hwndSource != null)
            {
                // Loaded can run again after Unloaded; because Unloaded clears m_hwndSource, the
                // source is read again and the hook is added once per load.
                m_hwndSource.AddHook(ChildHwndSourceHook);
            }
            // Invoke with an empty action at Normal priority waits until that operation has run,
            // which lets work queued ahead of it at that priority or higher run before Loaded
            // returns.
            Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Undoes CheckIMWindowReport_Loaded; clearing m_hwndSource makes the next Loaded fetch the
        /// source again and add the hook anew.
        /// </summary>
        private void CheckIMWindowReport_Unloaded(object sender, RoutedEventArgs e)
        {
           if (m_hwndSource != null)
           {
              m_hwndSource.RemoveHook(ChildHwndSourceHook);
           }
           m_hwndSource = null;
        }

        /// <summary>
        /// Marks every selected entry that is unresolved and has a non-positive output as resolved,
        /// lowering its rule's UnresolvedIssuesCount by one per entry. Example: a rule at 3 with
        /// two such entries selected ends at 1 with CheckDoneStatus false; with three selected it
        /// reaches 0 and CheckDoneStatus becomes true.
        /// </summary>
        private void ButtonAllowSelected_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep != null && ActiveDocRep.CheckIMRulesDict != null && ReportCheckEntriesSelection != null)
            {
                foreach (KeyValuePair<string, List<JsReportCheckEntry>> keyValueEntriesSelection in ReportCheckEntriesSelection)
                {
                    string guid = keyValueEntriesSelection.Key;
                    // Selection keys with no matching rule in the active DocRep are skipped,
                    // together with their entries.
                    if (guid != null && ActiveDocRep.CheckIMRulesDict.ContainsKey(guid))
                    {
                        JsRuleQuery entry = ActiveDocRep.CheckIMRulesDict[guid];
                        foreach (JsReportCheckEntry jsRCE in keyValueEntriesSelection.Value)
                        {
                            if (!jsRCE.IsResolved)
                            {
                                // A null IsOutputPositive counts as false through
                                // GetValueOrDefault, so entries without a result are treated as
                                // issues and can be resolved; entries with a positive output are
                                // not changed.
                                if (!jsRCE.IsOutputPositive.GetValueOrDefault())
                                {
                                    jsRCE.IsResolved = true;
                                    --entry.UnresolvedIssuesCount;
                                    entry.CheckDoneStatus = (entry.UnresolvedIssuesCount == 0);
                                }
                            }
                        }
                    }
                }
                // Called once after the loops, also when no entry changed, as long as a DocRep
                // with a rule dictionary is active.
                Initializer.SetDocumentChangedByCheckIMPanels();
            }
        }
            
        /// <summary>
        /// Export is delegated to the shared panel data with the same sender and arguments.
        /// </summary>
        private void ButtonReportsExport_Click(object sender, RoutedEventArgs e)
        {
            Initializer.CheckIMSharedPanelsData.ButtonReportsExport_Click(sender, e);
        }

        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the host application's help for the given topic key.
            McContext.CallHelp("BIM_HELP_CHECK_IM");
        }

        /// <summary>
        /// Shared handler of the show-true and show-false boxes: the sender's Name picks which
        /// DocRep flag receives the new value, and the entry filter by IsOutputPositive is then
        /// reapplied. An indeterminate box, where IsChecked is null, changes nothing.
        /// </summary>
        private void CheckBoxRepShowTrueFalse_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (!m_isRepShowTrueFalseChangedByDocActivation && ActiveDocRep != null)
            {
                if (sender is CheckBox)
                {
                    CheckBox checkBox = (CheckBox)sender;
                    if (checkBox.IsChecked.HasValue)
                    {
                        bool value = checkBox.IsChecked.Value;
                        // Any box not named checkBoxRepShowTrue is taken as the show-false box.
                        if (checkBox.Name == "checkBoxRepShowTrue")
                        {
                            ActiveDocRep.RepShowTrue = value;
                        }
                        else
                        {
                            ActiveDocRep.RepShowFalse = value;
                        }
                        Initializer.CheckIMSharedPanelsData.SetReportCheckEntriesFilterByIsOutputPositive();
                    }
                }
            }
            // Runs on every call, including skipped ones, so a suppression flag set before an
            // activation-driven change covers only that one event.
            m_isRepShowTrueFalseChangedByDocActivation = false;
        }
        
        /// <summary>
        /// Toggles resolution from a row's check box. The new state is the opposite of the clicked
        /// entry's IsResolved; if that row is selected in the last focused list, the state goes to
        /// each selected entry with a non-positive output that differs from it, otherwise only to
        /// the clicked entry. delta counts the changed entries and then moves the owning rule's
        /// UnresolvedIssuesCount.
        /// </summary>
        private void CheckBoxResolve_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            // The wait cursor is reset in finally, so it is restored on every exit, including the
            // early return and an exception.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // lastFocusedListView из ListViewReports_SelectionChanged (ListViewReports.SelectionChanged)
            // lastFocusedListView из ListViewReportEntries_SelectionChanged (ListViewReportEntries.SelectionChanged)
            if (m_lastFocusedListView != null && sender is CheckBox)
            {
                CheckBox checkBox = (CheckBox)sender;
                if (checkBox.DataContext is JsReportCheckEntry)
                {
                    int delta = 0;
                    JsReportCheckEntry jsReportCheckEntry = (JsReportCheckEntry)checkBox.DataContext;

                    bool newIsResolvedState = !jsReportCheckEntry.IsResolved;

                    // The row container is looked up in m_lastFocusedListView, which
                    // ListView_GotFocus maintains; if the entry is not an item of that list, no
                    // ListViewItem is found and nothing changes.
                    object containerFromItem = m_lastFocusedListView.ItemContainerGenerator.ContainerFromItem(jsReportCheckEntry);
                    if (containerFromItem is ListViewItem)
                    {
                        ListViewItem listViewItem = (ListViewItem)containerFromItem;

                        if (listViewItem.IsSelected)
                        {
                            // One action per selected item, run together by Parallel.Invoke. delta
                            // is shared by all the closures, so it is raised with
                            // Interlocked.Increment to count each change once; Parallel.Invoke
                            // returns only after every action has finished, so delta is complete
                            // when the counter is updated below.
                            List<System.Action> actions = new List<System.Action>();
                            foreach (object selectedItem in m_lastFocusedListView.SelectedItems)
                            {
                                actions.Add(() =>
                                {
                                    if (selectedItem is JsReportCheckEntry)
                                    {
                                        JsReportCheckEntry jsRCE = (JsReportCheckEntry)selectedItem;
                                        // Entries with a positive output and entries already in
                                        // the target state are left unchanged and are not counted.
                                        if (!jsRCE.IsOutputPositive.GetValueOrDefault() && jsRCE.IsResolved != newIsResolvedState)
                                        {
                                            jsRCE.IsResolved = newIsResolvedState;
                                            System.Threading.Interlocked.Increment(ref delta);
                                        }
                                    }
                                });
                            }
                            Parallel.Invoke(actions.ToArray());
                        }
                        else
                        {
                            // The clicked row is not selected, so only its own entry changes and
                            // it counts as exactly one change.
                            jsReportCheckEntry.IsResolved = newIsResolvedState;
                            ++delta;
                        }

                        // counter
                        object visualParentWidthDataContextOfType =
                            DalmeDex.Utils.GetVisualParentWidthDataContextOfType(listViewItem, typeof(JsReport));
                        // Walks up from the row to the nearest visual parent whose DataContext is
                        // a JsReport, the rule report the entry belongs to; that report's Guid
                        // selects the JsRuleQuery whose counter is updated.
                        if (visualParentWidthDataContextOfType is FrameworkElement &&
                            ((FrameworkElement)visualParentWidthDataContextOfType).DataContext is JsReport)
                        {
                            JsReport jsReportCheck = (JsReport)(((FrameworkElement)visualParentWidthDataContextOfType).DataContext);
                            if (jsReportCheck.Guid != null && ActiveDocRep != null &&
                                ActiveDocRep.CheckIMRulesDict != null &&
                                ActiveDocRep.CheckIMRulesDict.ContainsKey(jsReportCheck.Guid))
                            {
                                JsRuleQuery jsRuleQuery = ActiveDocRep.CheckIMRulesDict[jsReportCheck.Guid];
                                // Resolving lowers the count and unresolving raises it. Example:
                                // resolving 3 entries makes delta -3, so a count of 5 becomes 2;
                                // unresolving 2 entries adds 2. CheckDoneStatus is true only when
                                // the count lands exactly on 0.
                                if (newIsResolvedState)
                                {
                                    delta = -delta;
                                }
                                jsRuleQuery.UnresolvedIssuesCount += delta;
                                jsRuleQuery.CheckDoneStatus = (jsRuleQuery.UnresolvedIssuesCount == 0);
                            }
                        }

                        // The document is flagged as changed whenever the row container was found,
                        // even when no owning rule could be located for the counter.
                        Initializer.SetDocumentChangedByCheckIMPanels();
                    }
                }
            }
                return;
            }
            catch (Exception ex)
            {
                Pelvira.ApplicationServices.McContext.DebugOutputMessage(ex);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Blocks the column menu from acting on a column whose visible width equals the sum of all
        /// visible widths, so the other visible columns add up to zero width. Marking the mouse-up
        /// handled keeps the MenuItem from processing the release, so it is not unchecked and
        /// ConxtextMenuItem_Click does not hide that column.
        /// </summary>
        private void ConxtextMenuItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ActiveDocRep == null || ActiveDocRep.ReportView == null)
            { return; }

            if (sender is MenuItem)
            {
                string Name = ((MenuItem)sender).Name;

                // The menu item's Name is the column key in VisibleWidthDictionary; items whose
                // name is not a key there pass through unchanged.
                if (Name != null && ActiveDocRep.ReportView.VisibleWidthDictionary.ContainsKey(Name))
                {
                    // A NaN width sum skips the comparison, and the menu item then acts normally.
                    if (!double.IsNaN(ActiveDocRep.ReportView.VisibleWidthSum))
                    {
                        if (Pelvira.Util.FEQ(ActiveDocRep.ReportView.VisibleWidthDictionary[Name], ActiveDocRep.ReportView.VisibleWidthSum))
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a checkable column item after the click has already toggled IsChecked: a checked
        /// item shows the column named like the item, and an unchecked one hides it.
        /// </summary>
        private void ConxtextMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep == null || ActiveDocRep.ReportView == null)
            { return; }

            if (sender is MenuItem)
            {
                MenuItem menuItem = (MenuItem)sender;
                string Name = menuItem.Name; // Workaround
                if (Name != null)
                {
                    if (menuItem.IsChecked)
                    {
                        ActiveDocRep.ReportView.ShowColumn(Name);
                    }
                    else
                    {
                        ActiveDocRep.ReportView.HideColumn(Name);
                    }
                }
            }
        }

        /// <summary>
        /// Bring-into-view requests ask enclosing ScrollViewers to scroll so that the requesting
        /// element becomes visible; handling the request here stops that scrolling when a control
        /// inside an item gets focus.
        /// </summary>
        private void ControlItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Workaround preventing bringIntoView processing
            e.Handled = true;
        }

        /// <summary>
        /// Subscribes to property changes of the header's GridViewColumn, which implements
        /// INotifyPropertyChanged, so each change of its ActualWidth tells the current ReportView
        /// to recompute its widths. ActiveDocRep is read when a width changes, not when the
        /// subscription is made.
        /// </summary>
        private void GridViewReportColumnHeader_Loaded(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep == null || ActiveDocRep.ReportView == null)
            { return; }

            if (sender is GridViewColumnHeader)
            {
                GridViewColumnHeader header = (GridViewColumnHeader)sender;
                if (header.Column != null)
                {
                    ((INotifyPropertyChanged)header.Column).PropertyChanged += (columnSender, columnEventArgs) =>
                    {
                        if (columnSender is GridViewColumn && columnEventArgs != null &&
                            columnEventArgs.PropertyName == "ActualWidth")
                        {
                            ActiveDocRep.ReportView.NotifyWidthChanged();
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Sorts one report's entry list by the clicked column, toggling the direction per column
        /// and per report, and moves the sort arrow to the clicked header. Output and FormulaResult
        /// may use a numeric string comparer, while every other column is sorted with a plain
        /// SortDescription.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // http://stackoverflow.com/questions/1280830/listview-gridviewcolumnheader-click
                if (sender is GridViewColumnHeader)
                {
                    GridViewColumnHeader headerClicked = (GridViewColumnHeader)sender;
                    if (headerClicked.Parent is GridViewHeaderRowPresenter)
                    {
                        GridViewHeaderRowPresenter parent = (GridViewHeaderRowPresenter)headerClicked.Parent;
                        if (parent.DataContext is JsReport)
                        {
                            JsReport jsReportCheck = (JsReport)parent.DataContext;
                            if (jsReportCheck.Check != null && jsReportCheck.Check.Entries != null)
                            {
                                // The header's Name is the column key in SortDirections and also
                                // the name of the JsReportCheckEntry property that is sorted on.
                                string hTag = (string)headerClicked.Name;

                                // The object id columns hold lists and are never sorted.
                                if (hTag == "ObjectIdsLeft" || hTag == "ObjectIdsRight")
                                {
                                    return; // no sort
                                }

                                // The first click on a column sorts ascending (true), and each
                                // later click on the same column flips the direction. Example:
                                // clicking Output three times gives ascending, descending,
                                // ascending.
                                bool sortDirectionNew = true;
                                if (jsReportCheck.SortDirections.ContainsKey(hTag))
                                {
                                    sortDirectionNew = !jsReportCheck.SortDirections[hTag];
                                    jsReportCheck.SortDirections[hTag] = sortDirectionNew;
                                }
                                else
                                {
                                    jsReportCheck.SortDirections.Add(hTag, sortDirectionNew);
                                }

                                // The rule behind the report is needed for its template's
                                // ResultType; if the Guid or the SysName is unknown, the view's
                                // current sort stays as it is.
                                if (jsReportCheck.Guid != null && ActiveDocRep.CheckIMRulesDict.ContainsKey(jsReportCheck.Guid))
                                {
                                    JsRuleQuery jsRuleQuery = ActiveDocRep.CheckIMRulesDict[jsReportCheck.Guid];
                                    string checkingRuleTemplateResultType = null;
                                    if (CheckingRulesTemplateMapping.ContainsKey(jsRuleQuery.SysName))
                                    {
                                        checkingRuleTemplateResultType = CheckingRulesTemplateMapping[jsRuleQuery.SysName].ResultType;
                                    }
                                    if (checkingRuleTemplateResultType != null)
                                    {
                                        #region ReportCheckEntry type info
                                        Type jsRceType = typeof(JsReportCheckEntry);
                                        if (jsRceType != null)
                                        {
                                            // Output and FormulaResult are sorted through their
                                            // Processed companion properties, so clicking Output
                                            // sorts on OutputProcessed and clicking FormulaResult
                                            // on FormulaResultProcessed.
                                            bool needOutputProcessed = hTag == "Output";
                                            bool needFormulaResultProcessed = hTag == "FormulaResult";
                                            string sortingProperty = (needOutputProcessed || needFormulaResultProcessed) ? hTag + "Processed" : hTag;

                                            // The property is found by reflection; a header name
                                            // with no matching public property leaves the view's
                                            // sort unchanged.
                                            PropertyInfo rcType = jsRceType.GetProperty(sortingProperty);
                                            if (rcType != null)
                                            {
                                                ListCollectionView lcv = jsReportCheck.Check.EntriesLCV;
                                                if (lcv != null)
                                                {
                                                    // https://stackoverflow.com/questions/31029969/sortdescription-with-property-name-with-space
                                                    lcv.CustomSort = null; // иначе не работает сортировка внутри ячейки !!!
                                                    // Clearing both CustomSort and SortDescriptions
                                                    // first makes the clicked column the only sort key
                                                    // of the view.
                                                    lcv.SortDescriptions.Clear();
                                                    bool sorted = false;

                                                    bool needAsDoubleSort = false;
                                                    #region needOutputProcessed, needFormulaResultProcessed
                                                    if (needOutputProcessed)
                                                    {
                                                        // Output is sorted numerically only when the
                                                        // template's ResultType contains "double" or "int"
                                                        // in any letter case, so "Double" sorts as numbers
                                                        // and "String" sorts as text; FormulaResult is
                                                        // always sorted numerically.
                                                        string checkingRuleTemplateResultTypeLowerCase = checkingRuleTemplateResultType.ToLower();
                                                        if (checkingRuleTemplateResultTypeLowerCase.Contains("double") ||
                                                            checkingRuleTemplateResultTypeLowerCase.Contains("int"))
                                                        {
                                                            needAsDoubleSort = true;
                                                        }
                                                    }
                                                    else if (needFormulaResultProcessed)
                                                    {
                                                        needAsDoubleSort = true;
                                                    }

                                                    if (needAsDoubleSort)
                                                    {
                                                        // The comparer receives the property and the
                                                        // direction; as the view's CustomSort it orders the
                                                        // entries instead of SortDescriptions.
                                                        lcv.CustomSort = new ReportCheckEntryStringAsDoubleComparer(rcType, sortDirectionNew);
                                                        sorted = true;
                                                    }
                                                    #endregion
                                                    if (!sorted)
                                                    {
                                                        ListSortDirection sortDirection = sortDirectionNew ? ListSortDirection.Ascending : ListSortDirection.Descending;
                                                        // Every other column is sorted by property name in
                                                        // the chosen direction through a SortDescription.
                                                        lcv.SortDescriptions.Add(new SortDescription(sortingProperty, sortDirection));
                                                    }

                                                    // очистка визуализации сортировки в заголовке столбца
                                                    foreach (Path p in jsReportCheck.LastChangeStatePaths)
                                                    {
                                                        p.Visibility = Visibility.Collapsed;
                                                    }
                                                    // LastChangeStatePaths holds the arrows shown for
                                                    // the previously sorted column of this report;
                                                    // collapsing and forgetting them means only the
                                                    // newly clicked header shows an arrow.
                                                    jsReportCheck.LastChangeStatePaths.Clear();

                                                    // визуализация сортировки в заголовке столбца
                                                    object sortArrowAscending =
                                                        headerClicked.Template.FindName("SortArrowAscending", headerClicked);
                                                    object sortArrowDescending =
                                                        headerClicked.Template.FindName("SortArrowDescending", headerClicked);

                                                    // Both arrows are named parts of the header
                                                    // template; if either is missing, no arrow is shown
                                                    // or remembered for this click, though the sort
                                                    // itself has been applied.
                                                    if (sortArrowAscending is Path && sortArrowDescending is Path)
                                                    {
                                                        Path sortArrowAscendingPath = (Path)sortArrowAscending;
                                                        Path sortArrowDescendingPath = (Path)sortArrowDescending;

                                                        sortArrowAscendingPath.Visibility = sortDirectionNew ? Visibility.Visible : Visibility.Collapsed;
                                                        sortArrowDescendingPath.Visibility = !sortDirectionNew ? Visibility.Visible : Visibility.Collapsed;

                                                        jsReportCheck.LastChangeStatePaths.Add(sortArrowAscendingPath);
                                                        jsReportCheck.LastChangeStatePaths.Add(sortArrowDescendingPath);
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Pelvira.ApplicationServices.McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Keeps m_lastFocusedListView on the list that last received focus, which
        /// CheckBoxResolve_Click uses to find the clicked row and the selection it acts on.
        /// </summary>
        private void ListView_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is ListView)
            {
                ListView listview = (ListView)sender;
                if (m_lastFocusedListView != null && listview != m_lastFocusedListView)
                {
                    // Unselect elements in previous selected listview
                    m_lastFocusedListView.UnselectAll();
                }
                // Switching to another list first unselects everything in the previous one, so the
                // two lists never keep separate selections at the same time.
                m_lastFocusedListView = listview;
            }
            // GotFocus bubbles, so marking it handled keeps enclosing elements from handling the
            // same focus change as well; an enclosing ListView using this handler would otherwise
            // replace the inner list as the last focused one.
            e.Handled = true;
        }

        /// <summary>
        /// Keeps ReportMaxHeightDouble in step with the list height once the item chrome has been
        /// measured. Example: ActualHeight 400, chrome delta 11 and a visible 17-pixel horizontal
        /// bar give 372; while the delta is still NaN the handler does nothing.
        /// </summary>
        private void ListViewReports_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!double.IsNaN(m_reportMaxHeightDelta))
            {
                double ListViewHorizontalScrollBarActualHeight = GetListViewHorizontalScrollBarActualHeight(listViewReports);
                ReportMaxHeightDouble =
                    listViewReports.ActualHeight - m_reportMaxHeightDelta - ListViewHorizontalScrollBarActualHeight;
            }
        }

        /// <summary>
        /// Reacts to the choice of whole rule reports: it removes the previous highlights,
        /// unhighlights deselected rules, selects every object referenced by the selected reports,
        /// rebuilds the entry selection and draws the transient graphics of every entry of those
        /// reports.
        /// </summary>
        private void ListViewReports_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_transientGraphics != null)
            {
                // Transient graphics of the previous selection are hidden before anything for the
                // new selection is drawn.
                m_transientGraphics.HideAll();
            }

            // Without an active DocRep with a rule dictionary, the previous graphics are hidden
            // but nothing new is selected, highlighted or drawn.
            if (sender is ListView && ActiveDocRep != null && ActiveDocRep.CheckIMRulesDict != null && e != null && e.RemovedItems != null)
            {
                // Unhighlight rule in correspoit panel
                foreach (JsReport jsReportCheck in e.RemovedItems)
                {
                    if (jsReportCheck.Guid != null)
                    {
                        if (ActiveDocRep.CheckIMRulesDict.ContainsKey(jsReportCheck.Guid))
                        {
                            ActiveDocRep.CheckIMRulesDict[jsReportCheck.Guid].IsHighlighted = false;
                        }
                    }
                }

                // Ids from the left and right lists of every entry of every check of each selected
                // report are gathered into one list, duplicates included.
                List<string> objectGuids = new List<string>();
                ListView sendingListView = (ListView)sender;

                #region Highlight IFC objects in IFC Panel
                foreach (JsReport jsReportCheck in sendingListView.SelectedItems)
                {
                    foreach (JsReportCheck jsReportCheckEntry in jsReportCheck.Checks)
                    {
                        foreach (JsReportCheckEntry jsRCE in jsReportCheckEntry.Entries)
                        {
                            if (jsRCE.ObjectIdsLeft != null)
                            {
                                foreach (string gid in jsRCE.ObjectIdsLeft)
                                {
                                    objectGuids.Add(gid);
                                }
                            }
                            if (jsRCE.ObjectIdsRight != null)
                            {
                                foreach (string gid in jsRCE.ObjectIdsRight)
                                {
                                    objectGuids.Add(gid);
                                }
                            }
                        }
                    }

                    // Rehighlight rule in correspoit panel
                    Initializer.CheckIMSharedPanelsData.RehighlightRuleByReport(jsReportCheck.Guid);
                }

                // One selection call with all gathered ids; when no report is selected, the list
                // passed is empty.
                DalmeDex.Initializer.IfcPanelInstance.SelectInModelByIdsWithPrefixes(objectGuids);
                #endregion

                #region ReportCheckEntriesSelection
                // The selection is rebuilt from the currently selected reports, holding all
                // entries of each one.
                ReportCheckEntriesSelection.Clear();
                foreach (JsReport jsReportCheck in sendingListView.SelectedItems)
                {
                    if (jsReportCheck.Guid != null)
                    {
                        // When two selected reports share a Guid, only the first one's entries are
                        // collected and drawn.
                        if (!ReportCheckEntriesSelection.ContainsKey(jsReportCheck.Guid))
                        {
                            List<JsReportCheckEntry> jsReportCheckEntriesSelection = new List<JsReportCheckEntry>();
                            foreach (JsReportCheck jsReportCheckEntry in jsReportCheck.Checks)
                            {
                                foreach (JsReportCheckEntry jsRCE in jsReportCheckEntry.Entries)
                                {
                                    jsReportCheckEntriesSelection.Add(jsRCE);

                                    #region Transient Graphics Visualization
                                    // Выделение в текущем документе произвольного сегмента линии (пересечение граней).
                                    ShowTransientIntersectionLinesInCurrentDocument(jsRCE);
                                    ShowTransientTouchSurfacesInCurrentDocument(jsRCE);
                                    // Placement markers are drawn only while
                                    // m_isPlacementVisualizationEnable is true.
                                    ShowTransientPlacementVisualizationInCurrentDocument(jsRCE);
                                    #endregion
                                }
                            }
                            // Added to collection only non empty collections
                            if (jsReportCheckEntriesSelection.Any()) 
                            {
                                ReportCheckEntriesSelection.Add(jsReportCheck.Guid, jsReportCheckEntriesSelection);
                            }
                        }
                    }
                }
                // The button is enabled exactly when at least one selected report has entries.
                ButtonStateProvider.ButtonState.ButtonAllowSelectedEnabled = ReportCheckEntriesSelection.Any();
                #endregion
            }
        }

        /// <summary>
        /// Escape clears the report selection. F toggles resolution of every selected entry with a
        /// non-positive output, using the opposite of the first such entry's state as the target
        /// for all of them.
        /// </summary>
        private void ListViewReports_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if(sender is ListView)
                {
                    ((ListView)sender).SelectedItem = null;
                }
            }
            else if (e.Key == Key.F)
            {
                // F acts only when the key comes from an entry row, that is a ListViewItem whose
                // DataContext is a JsReportCheckEntry.
                if (!(e.OriginalSource is ListViewItem) || 
                    !(((ListViewItem)e.OriginalSource).DataContext is JsReportCheckEntry))
                {
                    return;
                }

                // The target is fixed by the first non-positive entry met, and entries already in
                // that state are skipped. Example: entries unresolved, resolved, unresolved give
                // target resolved; the second entry is skipped and the rule's count drops by 2.
                bool? newIsResolvedState = null;
                foreach (KeyValuePair<string, List<JsReportCheckEntry>> keyValueEntriesSelection in ReportCheckEntriesSelection)
                {
                    string guid = keyValueEntriesSelection.Key;
                    if (guid != null && ActiveDocRep.CheckIMRulesDict.ContainsKey(guid))
                    {
                        JsRuleQuery entry = ActiveDocRep.CheckIMRulesDict[guid];
                        foreach (JsReportCheckEntry jsRCE in keyValueEntriesSelection.Value)
                        {
                            if (newIsResolvedState != null && jsRCE.IsResolved == newIsResolvedState)
                                continue;
                            if (!jsRCE.IsOutputPositive.GetValueOrDefault())
                            {
                                if (newIsResolvedState == null)
                                {
                                    newIsResolvedState = !jsRCE.IsResolved;
                                }
                                if (newIsResolvedState != null)
                                {
                                    jsRCE.IsResolved = (bool)newIsResolvedState;
                                    var val = ((bool)newIsResolvedState ? 1 : -1);
                                    // val is +1 when resolving, so the count goes down by one, and
                                    // -1 when unresolving, so it goes up by one.
                                    entry.UnresolvedIssuesCount -= val;
                                    entry.CheckDoneStatus = (entry.UnresolvedIssuesCount == 0);
                                }
                            }
                        }
                    }
                }
                // The target is set only at the moment an entry changes, so the document is
                // flagged only when at least one entry changed.
                if (newIsResolvedState != null)
                {
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        /// <summary>
        /// Vertical chrome of a report item, summed from the item style; NaN means not yet
        /// measured, which ListViewReports_SizeChanged checks before using it.
        /// </summary>
        private double m_reportMaxHeightDelta = double.NaN;
        /// <summary>
        /// Measures the item chrome once, on the first report item to load. It sums the Margin top
        /// and bottom from the item style, the top and bottom thickness of the template's
        /// borderListViewReports and the top margin of its listViewReportEntries. Example: margin
        /// 2+2, border 1+1 and entries margin 5 give 11.
        /// </summary>
        private void ListViewReportsItem_Loaded(object sender, RoutedEventArgs e)
        {
            if(double.IsNaN(m_reportMaxHeightDelta))
            {
                if (sender is ListViewItem)
                {
                    ListViewItem listViewItem = (ListViewItem)sender;
                    m_reportMaxHeightDelta = 0.0;
                    bool stopFlag0 = false;
                    bool stopFlag1 = false;
                    bool stopFlag2 = false;
                    foreach (SetterBase st in listViewReports.ItemContainerStyle.Setters)
                    {
                        if (st is Setter)
                        {
                            Setter setter = (Setter)st;
                            // Only the first Margin setter in the style is counted.
                            if (!stopFlag0 && setter.Property.Name == "Margin")
                            {
                                Thickness thickness = (Thickness)setter.Value;
                                m_reportMaxHeightDelta += thickness.Top + thickness.Bottom;
                                stopFlag0 = true;
                            }
                            else if (!stopFlag1 || !stopFlag2)
                            {
                                if (setter.Property.Name == "Template")
                                {
                                    ControlTemplate template = (ControlTemplate)setter.Value;
                                    if (!stopFlag1)
                                    {
                                        object borderListViewReports = template.FindName("borderListViewReports", listViewItem);
                                        if (borderListViewReports is Border)
                                        {
                                            Border border = (Border)borderListViewReports;
                                            m_reportMaxHeightDelta += border.BorderThickness.Top + border.BorderThickness.Bottom;
                                        }
                                        // The part's flag is set even when the part is missing, so
                                        // a missing part adds 0 instead of blocking the
                                        // measurement.
                                        stopFlag1 = true;
                                    }
                                    if (!stopFlag2)
                                    {
                                        object listViewReportEntries = template.FindName("listViewReportEntries", listViewItem);
                                        if (listViewReportEntries is ListView)
                                        {
                                            ListView listView = (ListView)listViewReportEntries;
                                            m_reportMaxHeightDelta += listView.Margin.Top;
                                        }
                                        stopFlag2 = true;
                                    }
                                }
                            }
                        }

                        // Checked after each setter; once all three parts are done, the height is
                        // set and the scan stops. If the style lacks a part, the delta keeps the
                        // partial sum and ListViewReports_SizeChanged sets the height on the next
                        // resize.
                        if (stopFlag0 && stopFlag1 && stopFlag2)
                        {
                            double ListViewHorizontalScrollBarActualHeight = GetListViewHorizontalScrollBarActualHeight(listViewReports);
                            ReportMaxHeightDouble =
                                listViewReports.ActualHeight - m_reportMaxHeightDelta - ListViewHorizontalScrollBarActualHeight;

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to the choice of single entries inside one report: it selects their objects,
        /// draws their transient graphics and rebuilds the entry selection under the report's Guid.
        /// </summary>
        private void ListViewReportEntries_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles, so handling it here keeps the enclosing reports list's
            // handler from reacting to entry-level changes.
            e.Handled = true;

            if (m_transientGraphics != null)
            {
                m_transientGraphics.HideAll();
            }

            if (sender is ListView)
            {
                List<string> objectGuids = new List<string>();
                ListView sendingListView = (ListView)sender;
                foreach(JsReportCheckEntry jsRCE in sendingListView.SelectedItems)
                {
                    if (jsRCE.ObjectIdsLeft != null)
                    {
                        foreach (string gid in jsRCE.ObjectIdsLeft)
                        {
                            objectGuids.Add(gid);
                        }                        
                    }
                    if (jsRCE.ObjectIdsRight != null)
                    {
                        foreach (string gid in jsRCE.ObjectIdsRight)
                        {
                            objectGuids.Add(gid);
                        }
                    }

                    #region Transient Graphics Visualization
                    // Выделение в текущем документе произвольного сегмента линии (пересечение граней).
                    ShowTransientIntersectionLinesInCurrentDocument(jsRCE);
                    ShowTransientTouchSurfacesInCurrentDocument(jsRCE);
                    ShowTransientPlacementVisualizationInCurrentDocument(jsRCE);
                    #endregion
                }

                // One selection call with the left and right ids of all selected entries; with
                // nothing selected the list is empty.
                DalmeDex.Initializer.IfcPanelInstance.SelectInModelByIdsWithPrefixes(objectGuids);

                #region ReportCheckEntriesSelection
                // The selection is replaced, not merged: all selected entries go into one list
                // under the Guid of the JsReport that is the entries list's DataContext.
                ReportCheckEntriesSelection.Clear();
                if (((FrameworkElement)sendingListView).DataContext is JsReport)
                {
                    JsReport reportEntry = (JsReport)(((FrameworkElement)sendingListView).DataContext);
                    foreach (JsReportCheckEntry jsRCE in sendingListView.SelectedItems)
                    {
                        if (reportEntry.Guid != null)
                        {
                            if (ReportCheckEntriesSelection.ContainsKey(reportEntry.Guid))
                            {
                                ReportCheckEntriesSelection[reportEntry.Guid].Add(jsRCE);
                            }
                            else
                            {
                                ReportCheckEntriesSelection.Add(reportEntry.Guid, new List<JsReportCheckEntry> { jsRCE });
                            }
                        }
                    }
                }
                ButtonStateProvider.ButtonState.ButtonAllowSelectedEnabled = ReportCheckEntriesSelection.Any();
                #endregion
            }
        }

        /// <summary>
        /// Escape clears the selection of an entry list.
        /// </summary>
        private void ListViewReportEntries_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (sender is ListView)
                {
                    // selection workaround to remove focus marks in listview
                    ((ListView)sender).SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Selects in the model the objects chosen in an entry's object list; its items are string
        /// pairs whose Key is the prefixed id passed to the IFC panel.
        /// </summary>
        private void ListViewReportEntryObjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;

            // Without the IFC panel there is nothing to select in, so the change is ignored.
            if (DalmeDex.Initializer.IfcPanelInstance == null)
                return;

            if (sender is ListView)
            {
                List<string> objectGuids = new List<string>();
                ListView sendingListView = (ListView)sender; 
                if (sendingListView.SelectedItems != null)
                {
                    foreach (KeyValuePair<string, string> jsRCEObjId in sendingListView.SelectedItems)
                    {
                        objectGuids.Add(jsRCEObjId.Key);
                    }
                }
                // An empty list is passed when the selection was cleared.
                DalmeDex.Initializer.IfcPanelInstance.SelectInModelByIdsWithPrefixes(objectGuids);
            }
        }

        private void ListViewReportEntryObjects_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (sender is ListView)
                {
                    // selection workaround to remove focus marks in listview
                    ((ListView)sender).SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Shows the double-clicked object on the drawing. The id's first character selects the
        /// lookup: "G" maps a global id through the IFC DocRep to a node handle, and "H" parses the
        /// rest as the handle number. Example: "H1234" shows handle 1234.
        /// </summary>
        private void ListViewReportEntryObjectsItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DalmeDex.Initializer.IfcPanelInstance != null)
            {
                DalmeDex.IFC.IfcWindow ifcWindow = DalmeDex.Initializer.IfcPanelInstance;
                // The IFC panel's active DocRep is wrapped to reach its global id map.
                DocRep activeIfcDocRep = new DocRep(ifcWindow.GetActiveDocRep());
                if (activeIfcDocRep != null)
                {
                    if (sender is ListViewItem)
                    {
                        ListViewItem listViewItem = (ListViewItem)sender;
                        if (((FrameworkElement)listViewItem).DataContext is KeyValuePair<string, string>)
                        {
                            string gid = (((FrameworkElement)listViewItem).DataContext as KeyValuePair<string, string>?).Value.Key;
                            if (!string.IsNullOrWhiteSpace(gid))
                            {
                                long entId = 0;
                                if (!string.IsNullOrWhiteSpace(gid) && gid.Length > 1)
                                {
                                    // The first character is the prefix and the rest is the id; an
                                    // id of a single character is not looked up.
                                    string pref = gid.Substring(0, 1);
                                    string value = gid.Substring(1);
                                    // The global id must be in GlobalIdsWithIfcNodeReps and have a
                                    // node, otherwise entId stays 0.
                                    if (pref == "G")
                                    {
                                        if (activeIfcDocRep.IfcDocRep.GlobalIdsWithIfcNodeReps.ContainsKey(value))
                                        {
                                            DalmeDex.IFC.IfcStructureClasses.IfcNodeRep inr = activeIfcDocRep.IfcDocRep.GlobalIdsWithIfcNodeReps[value];
                                            if (inr != null && inr.Node != null)
                                            {
                                                entId = inr.Node.Handle;
                                            }
                                        }
                                    }
                                    else if (pref == "H")
                                    {
                                        // A value that does not parse leaves entId at 0.
                                        Int64.TryParse(value, out entId);
                                    }
                                }

                                // Only positive handles are shown; unknown prefixes and failed
                                // lookups end here with nothing done.
                                if (entId > 0)
                                {
                                    ifcWindow.ShowOnDrawing(entId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the host's active document to its DocRep through Initializer.DocReps by document
        /// ID; it returns null when there is no active document or the document has no DocRep.
        /// </summary>
        private DocRep GetActiveDocRep()
        {
            DocRep result = null;
            Pelvira.DatabaseServices.McDocument mcAD = Pelvira.DatabaseServices.McDocument.ActiveDocument;
            if (mcAD != null)
            {
                if (Initializer.DocReps.ContainsKey(mcAD.ID))
                {
                    result = Initializer.DocReps[mcAD.ID];
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the list's ScrollViewer by assuming its template starts with a Border whose child
        /// is the ScrollViewer; any other tree gives null, and callers then skip their scroll work.
        /// </summary>
        private ScrollViewer GetScrollViewer(ListView listView)
        {
            ScrollViewer result = null;
            if (listView != null && VisualTreeHelper.GetChildrenCount(listView) > 0)
            {
                // Border - scrollViewer - gridViewScrollViewer
                DependencyObject child = VisualTreeHelper.GetChild(listView, 0);
                if (child is Border)
                {
                    Border border = (Border)child;
                    if (border.Child is ScrollViewer)
                    {
                        result = (ScrollViewer)border.Child;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the system horizontal scroll bar height when the list's ScrollViewer shows that
        /// bar, otherwise 0, so ReportMaxHeightDouble subtracts the bar only when it takes space.
        /// The tree is located the same way as in GetScrollViewer.
        /// </summary>
        private double GetListViewHorizontalScrollBarActualHeight(ListView listView)
        {
            double result = 0.0;
            if (listView != null && VisualTreeHelper.GetChildrenCount(listView) > 0)
            {
                // Border - scrollViewer
                DependencyObject child = VisualTreeHelper.GetChild(listView, 0);
                if (child is Border)
                {
                    Border border = (Border)child;
                    if (border.Child is ScrollViewer && ((ScrollViewer)border.Child).ComputedHorizontalScrollBarVisibility == Visibility.Visible)
                    {
                        result = SystemParameters.HorizontalScrollBarHeight;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the host's XOR highlight color parameter; if reading it throws, the error goes
        /// to debug output and Fuchsia is returned instead.
        /// </summary>
        private System.Drawing.Color GetPlatformHighlightColor()
        {
            System.Drawing.Color result = System.Drawing.Color.Fuchsia;
            try
            {
                result = Pelvira.ApplicationServices.McParamManager.GetColorParam(McParamECS.ParamColor.XORColor);
            }
            catch (Exception ex)
            {
                Pelvira.ApplicationServices.McContext.DebugOutputMessage(ex);
            }
            return result;
        }

        /// <summary>
        /// Draws one transient line segment; the DbLine serves only to build the geometry with the
        /// given color and line type, which Show then displays. Nothing is drawn when
        /// transientGraphics is null.
        /// </summary>
        private void ShowTransientLineInCurrentDocument(McTransientGraphics transientGraphics, double startX, double startY, double startZ, double endX, double endY, double endZ, System.Drawing.Color color, int lineType)
        {
            if (transientGraphics == null)
            { return; }

            DbLine dbLine = new DbLine();
            dbLine.StartPoint = new Point3d(startX, startY, startZ);
            dbLine.EndPoint = new Point3d(endX, endY, endZ);
            dbLine.DbEntity.Color = color;
            dbLine.DbEntity.LineType = lineType;
            transientGraphics.Show(dbLine.Geometry);
        }

        /// <summary>
        /// Draws face intersection segments from a flat coordinate list in which each group of six
        /// values x1 y1 z1 x2 y2 z2 is one segment. Example: 12 values give two segments; a count
        /// of 7 is not a multiple of 6, so nothing is drawn.
        /// </summary>
        private void ShowTransientIntersectionLinesInCurrentDocument(JsReportCheckEntry jsRCE)
        {
            if (jsRCE != null && jsRCE.FaceIntersectionLines != null && 
                jsRCE.FaceIntersectionLines.Any() && jsRCE.FaceIntersectionLines.Count % 6 == 0)
            {
                for (int i = 0; i < jsRCE.FaceIntersectionLines.Count; i += 6)
                {
                    double x1 = jsRCE.FaceIntersectionLines[i];
                    double y1 = jsRCE.FaceIntersectionLines[i + 1];
                    double z1 = jsRCE.FaceIntersectionLines[i + 2];
                    double x2 = jsRCE.FaceIntersectionLines[i + 3];
                    double y2 = jsRCE.FaceIntersectionLines[i + 4];
                    double z2 = jsRCE.FaceIntersectionLines[i + 5];
                    // The highlight color is read again for every segment, so each segment uses
                    // the parameter as it stands at that moment.
                    ShowTransientLineInCurrentDocument(
                        m_transientGraphics,
                        x1,
                        y1,
                        z1,
                        x2,
                        y2,
                        z2,
                        GetPlatformHighlightColor(),
                        0);
                }
            }
        }

        /// <summary>
        /// Shows where pairs of touching planar faces overlap. Each pair is two closed polygons
        /// given as flat xyz lists; both are moved into the first polygon's plane, intersected, and
        /// the results moved back. The overlaps are then grouped by coplanar plane, joined per
        /// plane and drawn as semi-transparent solid hatches.
        /// </summary>
        private void ShowTransientTouchSurfacesInCurrentDocument(JsReportCheckEntry jsRCE)
        {
            System.Drawing.Color plHighlightColor = GetPlatformHighlightColor();

            if (m_transientGraphics == null ||
                jsRCE == null ||
                jsRCE.SurfaceTouchVertices == null ||
                !jsRCE.SurfaceTouchVertices.Any())
            {
                return;
            }

            // Расчет пересечения и показ видимой части касательных поверхностей
            #region ---
            List<Pelvira.Symbols.LocationLoops> intersectingLocationLoopsA = new List<Pelvira.Symbols.LocationLoops>();
            foreach (List<List<double>> pair in jsRCE.SurfaceTouchVertices)
            {
                // Each pair must hold exactly two lists, each a multiple of three values; one
                // malformed pair ends the method before anything is drawn, since drawing happens
                // only after all pairs are processed.
                if (pair.Count != 2 || pair.First().Count % 3 != 0 || pair.Last().Count % 3 != 0)
                {
                    return;
                }

                #region --- Ищем пересечение двух поверхностей
                {
                    List<Point3d> points0 = new List<Point3d>();
                    List<Point3d> points1 = new List<Point3d>();
                    Polyline3d polyline0 = new Polyline3d();
                    Polyline3d polyline1 = new Polyline3d();
                    // Pass 0 builds the first polygon from the pair's first list, and pass 1
                    // builds the second from its last list.
                    for (int i = 0; i < 2; ++i)
                    {
                        List<double> coordinates = i == 0 ? pair.First() : pair.Last();
                        List<Point3d> points = i == 0 ? points0 : points1;
                        Polyline3d polyline = i == 0 ? polyline0 : polyline1;
                        for (int j = 0; j < coordinates.Count; j += 3)
                        {
                            points.Add(new Point3d(coordinates[j], coordinates[j + 1], coordinates[j + 2]));
                        }

                        // n points give n-1 segments and SetClosed joins the last point to the
                        // first; 4 corner points make a closed quadrilateral.
                        for (int j = 0; j < points.Count - 1; ++j)
                        {
                            polyline.Segments.AddSegment(new LineSeg3d(points[j], points[j + 1]));
                        }
                        polyline.SetClosed(true);
                    }
                    Pelvira.Symbols.LocationLoops locationLoopsOne = new Pelvira.Symbols.LocationLoops(polyline0);
                    Pelvira.Symbols.LocationLoops locationLoopsTwo = new Pelvira.Symbols.LocationLoops(polyline1);

                    // Translation and intersection inside a plane
                    Plane3d planeA = null;
                    // Only the first polygon's planarity is tested, and its plane is used for
                    // both; a pair whose first polygon is not planar adds no overlap.
                    if (locationLoopsOne.External.IsPlanar(ref planeA) && planeA != null)
                    {
                        Matrix3d transformToPlane = Matrix3d.WorldToPlane(planeA);
                        locationLoopsOne = locationLoopsOne.TransformBy(transformToPlane);
                        locationLoopsTwo = locationLoopsTwo.TransformBy(transformToPlane);

                        McHoledAreaCutter cutter = new McHoledAreaCutter();
                        // The cutter tolerance follows the largest bounding size of both loops, at
                        // least 1.0. Example: sizes 0.5, 3.2, 2.0 and 0.8 give 3.2; if all are
                        // below 1.0, 1.0 is used.
                        double maxSize = 1.0; // 1 m - min tolerance
                        BoundBlock bbOne = locationLoopsOne.GetBoundBlock();
                        BoundBlock bbTwo = locationLoopsTwo.GetBoundBlock();
                        List<double> sizes = new List<double>()
                        {
                            bbOne.SizeByX, bbOne.SizeByY, bbTwo.SizeByX, bbTwo.SizeByY
                        };
                        foreach (double size in sizes)
                        {
                            if (maxSize < size)
                            {
                                maxSize = size;
                            }
                        }
                        cutter.SetTolerance(Tolerance.Global.GetEffectiveTolerance(maxSize));

                        // The intersection may consist of several separate loops, and each
                        // non-null one is kept.
                        Pelvira.Symbols.LocationLoops[] sli = cutter.Intersect(locationLoopsOne, locationLoopsTwo);
                        if (sli != null)
                        {
                            foreach (Pelvira.Symbols.LocationLoops ll in sli)
                            {
                                if (ll != null)
                                {
                                    // Each overlap is moved back to world coordinates so that
                                    // overlaps from different pairs can be compared below.
                                    Matrix3d transformToWorld = Matrix3d.PlaneToWorld(planeA);
                                    Pelvira.Symbols.LocationLoops newLL = ll.TransformBy(transformToWorld);
                                    intersectingLocationLoopsA.Add(newLL);
                                }
                            } 
                        }
                    }
                }
                #endregion
            }

            // Overlaps are grouped by plane so that pieces lying in the same plane are joined into
            // one area before drawing.
            Dictionary<Plane3d, List<Pelvira.Symbols.LocationLoops>> separatedSurfaces =
                new Dictionary<Plane3d, List<Pelvira.Symbols.LocationLoops>>();
            Plane3d outIntPlane = default(Plane3d);
            foreach (Pelvira.Symbols.LocationLoops intersectionLL in intersectingLocationLoopsA)  
            {
                // outIntPlane is filled again through ref for each loop; loops that are not planar
                // are left out of the drawing.
                if (intersectionLL.External.IsPlanar(ref outIntPlane) && outIntPlane != null)
                {
                    Plane3d existPlaneKey = null;
                    foreach (Plane3d existPlane in separatedSurfaces.Keys)
                    {
                        // A loop joins the first stored plane it is coplanar with; the key stays
                        // that first plane object, and only a loop matching no stored plane starts
                        // a new group.
                        if (outIntPlane.IsCoplanarTo(existPlane))
                        {
                            existPlaneKey = existPlane;
                            break;
                        }
                    }
                    if (existPlaneKey != null)
                    {
                        separatedSurfaces[existPlaneKey].Add(intersectionLL);
                    }
                    else
                    {
                        separatedSurfaces.Add(outIntPlane, new List<Pelvira.Symbols.LocationLoops>() { intersectionLL });
                    }
                }
            }

            foreach (KeyValuePair<Plane3d, List<Pelvira.Symbols.LocationLoops>> keyValue in separatedSurfaces)
            {
                Plane3d surface = keyValue.Key;
                ICollection<Pelvira.Symbols.LocationLoops> joinedLLs = new List<Pelvira.Symbols.LocationLoops>();
                // maxSize starts at 1.0 per plane and only grows across the loops of that plane,
                // so later joins use a tolerance at least as large as earlier ones.
                double maxSize = 1.0; // 1 m - min tolerance
                foreach (Pelvira.Symbols.LocationLoops locationLoops in keyValue.Value)
                {
                    Matrix3d transformToPlane = Matrix3d.WorldToPlane(surface);
                    Pelvira.Symbols.LocationLoops locationLoopsPlaneItem = locationLoops.TransformBy(transformToPlane);
                    McHoledAreaCutter cutter = new McHoledAreaCutter();
                    BoundBlock bb = locationLoopsPlaneItem.GetBoundBlock();
                    List<double> sizes = new List<double>()
                    {
                        bb.SizeByX, bb.SizeByY
                    };
                    foreach (double size in sizes)
                    {
                        if (maxSize < size)
                        {
                            maxSize = size;
                        }
                    }
                    cutter.SetTolerance(Tolerance.Global.GetEffectiveTolerance(maxSize));
                    // Only each loop's external boundary is passed to Join, so inner loops are not
                    // part of the joined area.
                    joinedLLs = cutter.Join(joinedLLs, locationLoopsPlaneItem.External);
                }
                foreach (Pelvira.Symbols.LocationLoops joinedLL in joinedLLs)
                {
                    Matrix3d transformToWorld = Matrix3d.PlaneToWorld(surface);
                    Pelvira.Symbols.LocationLoops newLL = joinedLL.TransformBy(transformToWorld);
                    // Each joined area is moved back to world coordinates and drawn as a solid
                    // hatch of its outer boundary in the highlight color, with transparency 0.3.
                    EntityGeometry entityGeometry = // костыль для полной видимости плейн
                        new EntityGeometry(new Pelvira.Geometry.Hatch(new List<Polyline3d> { newLL.External }, "SOLID", 0.0, 0.0, false)) { Transparency = 0.3 };
                    entityGeometry.Color = GetPlatformHighlightColor();
                    m_transientGraphics.Show(entityGeometry);
                }
            }
            #endregion
        }

        /// <summary>
        /// Draws placement markers when m_isPlacementVisualizationEnable is on. The data holds ten
        /// lists, two groups of five: origin, zDirFlag vector, zDir vector, box minimum and box
        /// maximum. Each group draws the two vectors from the origin and the box diagonal; lists
        /// that do not hold exactly three values are skipped.
        /// </summary>
        private void ShowTransientPlacementVisualizationInCurrentDocument(JsReportCheckEntry jsRCE)
        {
            if (!m_isPlacementVisualizationEnable)
            {
                return;
            }
            if (jsRCE != null && jsRCE.PlacementVisualization != null && 
                jsRCE.PlacementVisualization.Any() && jsRCE.PlacementVisualization.Count == 10)
            {
                // Marker length starts at 100 and is replaced by a quarter of the box diagonal
                // whenever a group has a box; the second group keeps the first group's length when
                // it has no box of its own.
                double size = 100;
                for (int i = 0; i < 2; ++i) // marker and access item
                {
                    // Group 0 uses indexes 0 to 4 and group 1 uses indexes 5 to 9.
                    int offset = i == 0 ? 0 : 5;
                    int origI = 0 + offset;
                    int zDirFlagI = 1 + offset;
                    int zDirI = 2 + offset;
                    int boxMinI = 3 + offset;
                    int boxMaxI = 4 + offset;

                    int coordCount = 3;

                    MbLineSegment3D lineSegment3D = null;
                    if (jsRCE.PlacementVisualization[boxMinI].Count == coordCount &&
                        jsRCE.PlacementVisualization[boxMaxI].Count == coordCount)
                    {
                        lineSegment3D = new MbLineSegment3D(new MbCartPoint3D(jsRCE.PlacementVisualization[boxMinI][0],
                                                                              jsRCE.PlacementVisualization[boxMinI][1],
                                                                              jsRCE.PlacementVisualization[boxMinI][2]),
                                                            new MbCartPoint3D(jsRCE.PlacementVisualization[boxMaxI][0],
                                                                              jsRCE.PlacementVisualization[boxMaxI][1],
                                                                              jsRCE.PlacementVisualization[boxMaxI][2])
                                                            );
                        // Example: if GetMetricLength returns 5 for the diagonal from the box
                        // minimum to the box maximum, the marker length is 1.25.
                        size = lineSegment3D.GetMetricLength() / 4;
                    }

                    if (jsRCE.PlacementVisualization[origI].Count == coordCount)
                    {
                        MbCartPoint3D origin = new MbCartPoint3D(jsRCE.PlacementVisualization[origI][0],
                                                                 jsRCE.PlacementVisualization[origI][1],
                                                                 jsRCE.PlacementVisualization[origI][2]);
                        if (jsRCE.PlacementVisualization[zDirI].Count == coordCount)
                        {
                            MbVector3D zDirection = new MbVector3D(jsRCE.PlacementVisualization[zDirI][0],
                                                                   jsRCE.PlacementVisualization[zDirI][1],
                                                                   jsRCE.PlacementVisualization[zDirI][2]);
                            // The zDir vector is drawn in blue from the origin, scaled by the
                            // marker length, with line type 7.
                            ShowTransientLineInCurrentDocument(
                                m_transientGraphics,
                                origin.x,
                                origin.y,
                                origin.z,
                                origin.x + size * zDirection.x,
                                origin.y + size * zDirection.y,
                                origin.z + size * zDirection.z,
                                System.Drawing.Color.Blue,
                                7);
                        }
                        if (jsRCE.PlacementVisualization[zDirFlagI].Count == coordCount)
                        {
                            MbVector3D zDirectionInv = new MbVector3D(jsRCE.PlacementVisualization[zDirFlagI][0],
                                                                      jsRCE.PlacementVisualization[zDirFlagI][1],
                                                                      jsRCE.PlacementVisualization[zDirFlagI][2]);
                            // The zDirFlag vector is drawn the same way, in red.
                            ShowTransientLineInCurrentDocument(
                                m_transientGraphics,
                                origin.x,
                                origin.y,
                                origin.z,
                                origin.x + size * zDirectionInv.x,
                                origin.y + size * zDirectionInv.y,
                                origin.z + size * zDirectionInv.z,
                                System.Drawing.Color.Red,
                                7);
                        }
                    }

                    // The box diagonal is drawn in yellow with line type 0, only when both box
                    // corners were given.
                    if (lineSegment3D != null)
                    {
                        ShowTransientLineInCurrentDocument(
                            m_transientGraphics,
                            lineSegment3D.point1.x,
                            lineSegment3D.point1.y,
                            lineSegment3D.point1.z,
                            lineSegment3D.point2.x,
                            lineSegment3D.point2.y,
                            lineSegment3D.point2.z,
                            System.Drawing.Color.Yellow,
                            0);
                    }
                }
            }
        }
    }
}
