/*
 * Shows check-rule reports for the active document in a WPF control hosted inside a Windows Forms
 * wrapper, and lets the user mark report entries as resolved. The active DocRep, the selected
 * entries grouped by rule guid and the rule template mapping all live in
 * Initializer.CheckIMSharedPanelsData rather than in this control, so any other code reading that
 * object sees the same values. Activating a document rebuilds its report and restores saved scroll
 * offsets. Deactivating one saves the offsets and clears the selection. Selecting reports, entries
 * or objects selects the referenced model objects through the IFC panel; report and entry
 * selections also redraw transient highlight geometry after hiding the previous set. Resolving
 * entries by checkbox, button or the F key changes the owning rule's unresolved count and done
 * status and marks the document changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.Services;
using BelneNor;
using DalmeDex.IFC;
using DalmeDex.CheckIM.RuleClasses;
using DalmeDex.CheckIM.ReportClasses;
using DalmeDex.Init;
using McHatch = Pelvira.Geometry.Hatch;
using McLocationLoops = Pelvira.Symbols.LocationLoops;
using System.Windows.Interop;
using Pelvira.Graphics;
using LineSeg3d = Pelvira.Geometry.LineSeg3d;
using PlaneEnt3d = Pelvira.Geometry.PlaneEnt3d;

namespace DalmeDex.CheckIM
{
    using MbCartPoint3D = BelneNor.MbCartPoint3D; using MbVector3D = BelneNor.MbVector3D; using MbLineSegment3D = BelneNor.MbLineSegment3D; using Action = System.Action;
    using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
	/// <summary>
	/// Логика взаимодействия для CheckIMReportWindow.xaml
	/// </summary>
	public partial class CheckIMReportWindow : UserControl
	{
		/// <summary>
		/// Bit flags with the Win32 dialog-code values that a window returns for WM_GETDLGCODE;
		/// ChildHwndSourceHook ORs several of them into one reply.
		/// </summary>
		[FlagsAttribute]
		private enum DLGCODE : uint
		{
			None = 0x0,
			DLGC_WANTARROWS = 0x1,
			DLGC_WANTTAB = 0x2,
			DLGC_WANTALLKEYS = 0x4,
			DLGC_HASSETSEL = 0x8,
			DLGC_WANTCHARS = 0x80
		}

		/// <summary>
		/// Backing property for ReportMaxHeightDouble, default 0.0; AffectsMeasure makes every
		/// change trigger a new measure pass. Its value is computed in ListViewReportsItem_Loaded
		/// and refreshed in ListViewReports_SizeChanged.
		/// </summary>
		public static readonly DependencyProperty ReportMaxHeightDP = DependencyProperty.Register("ReportMaxHeight", typeof(double), typeof(CheckIMReportWindow),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Message id of the Win32 WM_GETDLGCODE message, compared against msg in
        /// ChildHwndSourceHook.
        /// </summary>
        readonly int WM_GETDLGCODE = 135;
        /// <summary>
        /// Presentation source of the window that hosts this control; read on Loaded when not yet
        /// set and cleared on Unloaded so the next Loaded reads it again.
        /// </summary>
        private HwndSource m_hwndSource;

        /// <summary>
        /// Windows Forms container passed to the constructor; Utils.GetTabVisibility is called with
        /// it to decide whether the document events are handled at all.
        /// </summary>
        private System.Windows.Forms.UserControl m_panelWrapper;
        public System.Windows.Forms.UserControl PanelWrapper
        {
            get
            {
                return m_panelWrapper;
            }
        }

		/// <summary>
		/// Reads and writes the shared data object, so assigning it here also changes the active
		/// DocRep seen by any other holder of that object.
		/// </summary>
		private DocRep ActiveDocRep { get => Initializer.CheckIMSharedPanelsData.ActiveDocRep; set => Initializer.CheckIMSharedPanelsData.ActiveDocRep = value; }
        /// <summary>
        /// Maps a rule SysName to its template; GridViewColumnHeader_Click reads the template's
        /// ResultType to choose between numeric and plain sorting.
        /// </summary>
        private Dictionary<string, JsRuleQueryTemplate> CheckingRulesTemplateMapping { get => Initializer.CheckIMSharedPanelsData.CheckingRulesTemplateMapping; }
        /// <summary>
        /// Selected entries keyed by the guid of the report they belong to. Both SelectionChanged
        /// handlers rebuild it, ButtonAllowSelected_Click and the F key consume it, and document
        /// deactivation clears it.
        /// </summary>
        private Dictionary<string, List<JsReportCheckEntry>> ReportCheckEntriesSelection { get => Initializer.CheckIMSharedPanelsData.ReportCheckEntriesSelection; }
        /// <summary>
        /// Single container for every piece of highlight geometry; each selection handler calls
        /// HideAll on it first, so only geometry for the current selection stays visible.
        /// </summary>
        private McTransientGraphics m_transientGraphics = new McTransientGraphics();
		/// <summary>
		/// Defaults to false; while it is false
		/// ShowTransientPlacementVisualizationInCurrentDocument returns before drawing anything.
		/// </summary>
		private bool m_isPlacementVisualizationEnable;
		/// <summary>
		/// When true, the next CheckBoxRepShowTrueFalse_CheckedChanged call skips writing to the
		/// DocRep; that handler sets it back to false on every call, so the suppression covers one
		/// event only.
		/// </summary>
		private bool m_isRepShowTrueFalseChangedByDocActivation = false;
		/// <summary>
		/// CLR wrapper over ReportMaxHeightDP.
		/// </summary>
		public double ReportMaxHeightDouble
		{
			get { return (double)GetValue(ReportMaxHeightDP); }
			set { SetValue(ReportMaxHeightDP, value); }
		}
		/// <summary>
		/// Header text built from a resource string with every space replaced by a line break, so a
		/// two-word title is shown on two lines.
		/// </summary>
		public string FormulaResultTwoLines
		{
			get
			{
				return Properties.Resources.IDS_FORMULA_RESULT.Replace(" ", Environment.NewLine);
			}
		}
		/// <summary>
		/// Same space-to-line-break split, applied to the left objects header resource.
		/// </summary>
		public string LeftObjectsTwoLines
		{
			get
			{
				return Properties.Resources.IDS_LEFT_OBJECTS.Replace(" ", Environment.NewLine);
			}
		}
		/// <summary>
		/// Same split, applied to the right objects header resource.
		/// </summary>
		public string RightObjectsTwoLines
		{
			get
			{
				return Properties.Resources.IDS_RIGHT_OBJECTS.Replace(" ", Environment.NewLine);
			}
		}
		/// <summary>
		/// Same split, applied to the resolve author header resource.
		/// </summary>
		public string ResolveAuthorTwoLines
		{
			get
			{
				return Properties.Resources.IDS_RESOLVE_AUTHOR.Replace(" ", Environment.NewLine);
			}
		}
		/// <summary>
		/// Same split, applied to the resolve date header resource.
		/// </summary>
		public string ResolveDateTwoLines
		{
			get
			{
				return Properties.Resources.IDS_RESOLVE_DATE.Replace(" ", Environment.NewLine);
			}
		}
		/// <summary>
		/// The window hook is attached in the Loaded handler rather than here, because
		/// PresentationSource.FromVisual only finds a source once the control sits in a connected
		/// visual tree. The global document events are subscribed for the lifetime of the instance.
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
        /// Restores this document's report when it becomes active. Nothing happens when this
        /// panel's tab is hidden, or when the CheckIM panel instance exists with a visible wrapper.
        /// </summary>
        private void GlobalEvents_ActivateDocument(object sender, DocumentEventArgs e)
        {
            try
            {
                if (!Utils.GetTabVisibility(PanelWrapper))
                {
                    return;
                }
                if (Initializer.CheckIMPanelInstance == null
					|| Initializer.CheckIMPanelInstance.PanelWrapper == null
					|| !Utils.GetTabVisibility(Initializer.CheckIMPanelInstance.PanelWrapper))
				{
					// Refreshes the shared active DocRep from the document that was just activated
					// before anything reads it.
					ActiveDocRep = GetActiveDocRep();
					if (ActiveDocRep != null)
					{
                        if (ActiveDocRep.ReportView.Rule != null)
                        {
                            // Rebuilds the shared report list for the rule stored in this
                            // document's view state; the scroll restore below needs the rebuilt
                            // items.
                            Initializer.CheckIMSharedPanelsData.ShowReport(ActiveDocRep.ReportView.Rule);
                            var sv = GetScrollViewer(this.listViewReports);
                            if (sv != null)
                            {
                                // Scrolls to the far right and end, then back to the origin,
                                // calling UpdateLayout after each step so the next scroll works on
                                // freshly measured extents; the offsets saved at the last
                                // deactivation are applied last.
                                sv.ScrollToRightEnd();
                                sv.UpdateLayout();
                                sv.ScrollToEnd();
                                sv.UpdateLayout();
                                sv.ScrollToHorizontalOffset(0);
                                sv.UpdateLayout();
                                sv.ScrollToVerticalOffset(0);
                                sv.UpdateLayout();
                                sv.ScrollToHorizontalOffset(ActiveDocRep.ReportView.HorizontalScrollOffset);
                                sv.UpdateLayout();
                                sv.ScrollToVerticalOffset(ActiveDocRep.ReportView.VerticalScrollOffset);
                                sv.UpdateLayout();
                            }
                        }
                        else
                        {
                            // The document has no stored rule, so the shared report list is
                            // emptied and reports of the previously active document no longer
                            // show.
                            Initializer.CheckIMSharedPanelsData.Reports.Clear();
                        }
                    }
				}
            }
            catch (Exception ex)
            {
                // Exceptions are logged through DebugOutputMessage and not rethrown, so a failure
                // here does not escape the platform's event dispatch.
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Saves the scroll position into the DocRep returned by GetActiveDocRep, which reads
        /// McDocument.ActiveDocument at the moment the event is raised. The entry selection is then
        /// cleared, which disables the Allow Selected button.
        /// </summary>
        private void GlobalEvents_DeactivateDocument(object sender, DocumentEventArgs e)
        {
            try
            {
                if (!Utils.GetTabVisibility(PanelWrapper))
				{
					return;
				}
                ActiveDocRep = GetActiveDocRep();
                if (ActiveDocRep != null)
				{
                    var sv = GetScrollViewer(this.listViewReports);
                    if (sv != null)
                    {
                        ActiveDocRep.ReportView.HorizontalScrollOffset = sv.HorizontalOffset;
                        ActiveDocRep.ReportView.VerticalScrollOffset = sv.VerticalOffset;
                    }
                }
                // Selection belongs to one document only; clearing it keeps the Allow Selected
                // button and the F key from acting on entries of another document.
                ReportCheckEntriesSelection.Clear();
                ButtonStateProvider.ButtonState.ButtonAllowSelectedEnabled = ReportCheckEntriesSelection.Any();
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Answers WM_GETDLGCODE while keyboard focus is inside this control, claiming arrows, all
        /// keys and characters. The host window then passes those keys on to the WPF lists instead
        /// of using them for dialog navigation.
        /// </summary>
        private IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETDLGCODE)
            {
                if (IsKeyboardFocusWithin)
                {
                    handled = true;
                    return new IntPtr((int)(DLGCODE.DLGC_WANTARROWS | DLGCODE.DLGC_WANTALLKEYS | DLGCODE.DLGC_HASSETSEL | DLGCODE.DLGC_WANTCHARS));
                }
            }
            // Any other message, or focus outside this control, leaves handled false, so default
            // processing continues.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Loaded can fire more than once; the source is looked up only if it is not already
        /// cached, and a hook is added on each call.
        /// </summary>
        private void CheckIMWindowReport_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_hwndSource == null)
            {
                m_hwndSource = (HwndSource)PresentationSource.FromVisual(sender as Visual);
            }
            if (m_hwndSource != null)
            {
                // Unloaded removes the hook with a new delegate built from the same method and
                // target; such delegates compare equal, so that call removes the one added here.
                m_hwndSource.AddHook(new HwndSourceHook(ChildHwndSourceHook));
            }

            // Synchronously invokes an empty action at Normal priority on this control's
            // dispatcher before the handler returns.
            Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Drops the cached source so the next Loaded, possibly under a different host window,
        /// looks it up again.
        /// </summary>
        private void CheckIMWindowReport_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_hwndSource != null)
            {
                m_hwndSource.RemoveHook(new HwndSourceHook(ChildHwndSourceHook));
            }
            m_hwndSource = null;
        }

        /// <summary>
        /// Marks every selected entry as resolved when it is not resolved yet and its output is not
        /// positive, decreasing the owning rule's unresolved count by one per entry. Example: a
        /// count of 3 and two such entries leave 1, so CheckDoneStatus stays false. Groups whose
        /// guid is missing from CheckIMRulesDict are skipped.
        /// </summary>
        private void ButtonAllowSelected_Click(object sender, RoutedEventArgs e)
		{
			if (ActiveDocRep != null && ActiveDocRep.CheckIMRulesDict != null && ReportCheckEntriesSelection != null)
			{
				foreach (var kvp in ReportCheckEntriesSelection)
				{
					string ruleOwnerGuid = kvp.Key;
					if (ruleOwnerGuid != null && ActiveDocRep.CheckIMRulesDict.ContainsKey(ruleOwnerGuid))
					{
						JsRuleQuery rule = ActiveDocRep.CheckIMRulesDict[ruleOwnerGuid];
						foreach (var jsRCE in kvp.Value)
						{
							if (!jsRCE.IsResolved)
							{
								// IsOutputPositive is a nullable bool; != true lets both false and
								// null through, so only entries with a positive output are left
								// alone.
								if (jsRCE.IsOutputPositive != true)
								{
									jsRCE.IsResolved = true;
									--rule.UnresolvedIssuesCount;
									// Done status is recomputed after every decrement, turning
									// true exactly when the count reaches zero.
									rule.CheckDoneStatus = (rule.UnresolvedIssuesCount == 0);
								}
							}
						}
					}
				}
				// Called once per click whenever the DocRep and dictionaries exist, even if no
				// entry changed.
				Initializer.SetDocumentChangedByCheckIMPanels();
            }
		}

		private void ButtonReportsExport_Click(object sender, RoutedEventArgs e)
		{
			// Export is carried out by the shared data object; this control only forwards the
			// click.
			Initializer.CheckIMSharedPanelsData.ButtonReportsExport_Click(sender, e);
		}

		private void ButtonHelp_Click(object sender, RoutedEventArgs e)
		{
			// Opens the platform help at the topic with this key.
			McContext.CallHelp("BIM_HELP_CHECK_IM");
		}

		/// <summary>
		/// Shared by the show-true and show-false checkboxes and told apart by Name: only
		/// checkBoxRepShowTrue writes RepShowTrue, any other sender writes RepShowFalse. The filter
		/// is reapplied after the write; an indeterminate (null) check state changes nothing.
		/// </summary>
		private void CheckBoxRepShowTrueFalse_CheckedChanged(object sender, RoutedEventArgs e)
		{
			if (!m_isRepShowTrueFalseChangedByDocActivation 
				&& ActiveDocRep != null 
				&& sender is CheckBox)
			{
				var cb = (CheckBox)sender;
				if (cb.IsChecked.HasValue)
				{
                    var isSetTrue = cb.IsChecked.Value;
					if (cb.Name == "checkBoxRepShowTrue")
					{
						ActiveDocRep.RepShowTrue = isSetTrue;
					}
					else
					{
                        ActiveDocRep.RepShowFalse = isSetTrue;
                    }
                    Initializer.CheckIMSharedPanelsData.SetReportCheckEntriesFilterByIsOutputPositive();
				}
			}
			// Reset on every call, including suppressed ones, so one suppression never outlives
			// the event it was set for.
			m_isRepShowTrueFalseChangedByDocActivation = false;
		}

        /// <summary>
        /// List view that last received focus, set in ListView_GotFocus; CheckBoxResolve_Click uses
        /// it to find the clicked row's container and its selection.
        /// </summary>
        private ListView m_lastFocusedListView = null;

        /// <summary>
        /// Toggles resolution from the clicked checkbox row: the target state is the inverse of the
        /// clicked entry's current state. A selected row applies the change to every selected item
        /// of the same list; an unselected row changes only its own entry. Afterwards the owning
        /// rule's count is adjusted by the number of changed entries.
        /// </summary>
        private void CheckBoxResolve_Click(object sender, RoutedEventArgs e)
		{
            try
            {
                // Shows the wait cursor for the duration of the update; the finally block restores
                // the default cursor even when an exception is thrown.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                if (m_lastFocusedListView != null && sender is CheckBox)
                {
                    var cb = (CheckBox)sender;
                    if (cb.DataContext is JsReportCheckEntry)
                    {
                        var jsRCE = (JsReportCheckEntry)cb.DataContext;
                        var newIsResolvedState = !jsRCE.IsResolved;
                        // ContainerFromItem returns null when this list has no generated container
                        // for the entry, and then nothing changes.
                        var item = m_lastFocusedListView.ItemContainerGenerator.ContainerFromItem(jsRCE);
                        if (item is ListViewItem)
                        {
                            int delta = 0;
                            var lvi = (ListViewItem)item;
                            if (lvi.IsSelected)
                            {
                                // One action per selected item, all run together by
                                // Parallel.Invoke; because they may run concurrently, the shared
                                // delta is incremented with Interlocked.
                                var invokeActionsToParallelCheckBoxRepEntryResolveState = new List<Action>();
                                foreach (var selectedItem in m_lastFocusedListView.SelectedItems)
                                {
                                    invokeActionsToParallelCheckBoxRepEntryResolveState.Add(new Action(() =>
                                    {//создаем подходящий Action для того чтобы можно было подготовить набор действий, которые мы сможем запустить параллельно
                                        if (selectedItem is JsReportCheckEntry)
                                        {
                                            var smJsRCE = (JsReportCheckEntry)selectedItem;
                                            // Positive entries and entries already in the target
                                            // state are skipped, so delta counts real changes
                                            // only. Example: three selected, one positive and one
                                            // already at the target state gives delta 1.
                                            if (smJsRCE.IsOutputPositive != true && smJsRCE.IsResolved != newIsResolvedState)
                                            {
                                                smJsRCE.IsResolved = newIsResolvedState;
                                                System.Threading.Interlocked.Increment(ref delta);
                                            }
                                        }
                                    }));
                                }
                                Parallel.Invoke(invokeActionsToParallelCheckBoxRepEntryResolveState.ToArray());
                            }
                            else
                            {
                                // Unselected row: only the clicked entry changes and delta is 1.
                                jsRCE.IsResolved = newIsResolvedState;
                                ++delta;
                            }

                            // The rule guid is reached through the nearest visual parent whose
                            // DataContext is a JsReport.
                            var dp = Utils.GetVisualParentWidthDataContextOfType(lvi, typeof(JsReport));
                            if (dp is FrameworkElement && ((FrameworkElement)dp).DataContext is JsReport)
                            {
                                var jsReport = (JsReport)((FrameworkElement)dp).DataContext;
                                if (jsReport.Guid != null && ActiveDocRep != null && ActiveDocRep.CheckIMRulesDict != null && ActiveDocRep.CheckIMRulesDict.ContainsKey(jsReport.Guid))
                                {
                                    JsRuleQuery rule = ActiveDocRep.CheckIMRulesDict[jsReport.Guid];
                                    // Resolving lowers the unresolved count and unresolving raises
                                    // it. Example: two entries newly resolved turn a count of 5
                                    // into 3.
                                    if (newIsResolvedState)
                                    {
                                        delta = -delta;
                                    }
                                    rule.UnresolvedIssuesCount += delta;
                                    rule.CheckDoneStatus = (rule.UnresolvedIssuesCount == 0);
                                }
                            }
                            // Runs whenever a row container was found, even when delta ended up 0.
                            Initializer.SetDocumentChangedByCheckIMPanels();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

		/// <summary>
		/// The menu item's Name is the column name. When that column's stored width equals
		/// VisibleWidthSum according to Util.FEQ, the tunnelling mouse-up is marked handled, so the
		/// menu item's own mouse-up handling for this click does not run. A NaN sum disables the
		/// check.
		/// </summary>
		private void ConxtextMenuItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (ActiveDocRep == null || ActiveDocRep.ReportView == null)
			{
				return;
			}
			if (sender is MenuItem)
			{
				var mi = (MenuItem)sender;
				string colName = mi.Name;
				if (colName != null && ActiveDocRep.ReportView.VisibleWidthDictionary.ContainsKey(colName))
				{
					if (!double.IsNaN(ActiveDocRep.ReportView.VisibleWidthSum) && Util.FEQ(ActiveDocRep.ReportView.VisibleWidthDictionary[colName], ActiveDocRep.ReportView.VisibleWidthSum))
					{
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Runs after the menu item has toggled: IsChecked true shows the column of the same name
		/// and false hides it, both through the DocRep's ReportView.
		/// </summary>
		private void ConxtextMenuItem_Click(object sender, RoutedEventArgs e)
		{
			if (ActiveDocRep == null || ActiveDocRep.ReportView == null)
			{
				return;
			}
			if (sender is MenuItem)
			{
				var mi = (MenuItem)sender;
				string colName = mi.Name;
				if (colName != null)
				{
					if (mi.IsChecked)
					{
						ActiveDocRep.ReportView.ShowColumn(colName);
					}
					else
					{
						ActiveDocRep.ReportView.HideColumn(colName);
					}
				}
			}
		}

		/// <summary>
		/// Marking every bring-into-view request handled stops enclosing scroll viewers from
		/// jumping to a focused or selected item, so clicking a row keeps the current scroll
		/// position.
		/// </summary>
		private void ControlItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// Subscribes to the header's column so that every change of its ActualWidth notifies the
		/// ReportView. The handler reads ActiveDocRep when the event fires, so it reports to
		/// whichever DocRep is active at that moment.
		/// </summary>
		private void GridViewReportColumnHeader_Loaded(object sender, RoutedEventArgs e)
		{
			if (ActiveDocRep == null || ActiveDocRep.ReportView == null)
			{
				return;
			}
			if (sender is GridViewColumnHeader)
			{
				var gvh = (GridViewColumnHeader)sender;
				if (gvh.Column != null)
				{
					((INotifyPropertyChanged)gvh.Column).PropertyChanged += (columnSender, columnEventArgs) =>
					{
						if (columnSender is GridViewColumn && columnEventArgs != null)
						{
							if (columnEventArgs.PropertyName == "ActualWidth")
							{
								ActiveDocRep.ReportView.NotifyWidthChanged();
							}
						}
					};
				}
			}
		}

		/// <summary>
		/// Sorts the entries of the report whose header was clicked. The direction is stored per
		/// report and per column: the first click sorts ascending and each later click flips it.
		/// The two object id columns are never sorted.
		/// </summary>
		private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
		{
            try
            {
                if (sender is GridViewColumnHeader)
                {
                    var clickedHeader = (GridViewColumnHeader)sender;
                    if (clickedHeader.Parent is GridViewHeaderRowPresenter)
                    {
                        var headerRowPresenter = (GridViewHeaderRowPresenter)clickedHeader.Parent;
                        if (headerRowPresenter.DataContext is JsReport)
                        {
                            var jsReport = (JsReport)headerRowPresenter.DataContext;
                            if (jsReport.Check != null && jsReport.Check.Entries != null)
                            {
                                string sortColumnName = clickedHeader.Name;
                                if (sortColumnName == "ObjectIdsLeft" || sortColumnName == "ObjectIdsRight")
                                {
                                    return;
								}
                                
                                // Example: the first click on Output stores true (ascending), the
                                // second click stores false, the third true again.
                                bool sortDirection = true;
                                if (jsReport.SortDirections.ContainsKey(sortColumnName))
                                {
                                    //её и инвертируем
                                    sortDirection = !jsReport.SortDirections[sortColumnName];
                                    jsReport.SortDirections[sortColumnName] = sortDirection;
                                }
                                else
                                {
                                    jsReport.SortDirections.Add(sortColumnName, sortDirection);
                                }

                                // Sorting continues only if the report's rule is known and its
                                // SysName has a template with a result type; otherwise the
                                // direction toggled above is kept but the view is not re-sorted.
                                if (jsReport.Guid != null && ActiveDocRep.CheckIMRulesDict.ContainsKey(jsReport.Guid))
                                {
                                    JsRuleQuery rule = ActiveDocRep.CheckIMRulesDict[jsReport.Guid];
                                    string ruleResultType = null;
                                    if (CheckingRulesTemplateMapping.ContainsKey(rule.SysName))
                                    {
                                        ruleResultType = CheckingRulesTemplateMapping[rule.SysName].ResultType;
                                    }
                                    if (ruleResultType != null)
                                    {
                                        Type repEntryType = typeof(JsReportCheckEntry);
                                        if (repEntryType != null)
                                        {
                                            bool isOutputColumnProcessing = sortColumnName == "Output";
                                            bool isFormulaResultColumnProcessing = sortColumnName == "FormulaResult";
                                            // Output and FormulaResult sort on a companion
                                            // property named with the suffix "Processed" (Output
                                            // becomes OutputProcessed); other columns sort on the
                                            // property named like the header. If
                                            // JsReportCheckEntry has no such public property,
                                            // nothing is sorted.
                                            string escortSortColumnName = isOutputColumnProcessing || isFormulaResultColumnProcessing ? sortColumnName + "Processed" : sortColumnName;
                                            PropertyInfo pi = repEntryType.GetProperty(escortSortColumnName);
                                            if (pi != null)
                                            {
                                                // A direct cast: a null view passes through and is
                                                // rejected by the next check, while a view of
                                                // another type throws, and the catch below logs it.
                                                ListCollectionView lcv = (ListCollectionView)jsReport.Check.EntriesLCV;
                                                if (lcv != null)
                                                {
                                                    // ListCollectionView uses CustomSort instead of
                                                    // SortDescriptions whenever it is set, so both are
                                                    // cleared before the new sort is chosen.
                                                    lcv.CustomSort = null;
                                                    lcv.SortDescriptions.Clear();
                                                    bool isSortByNumbersDone = false;
                                                    bool isStringtoNumberRequired = false;
                                                    // Numeric comparison is used for FormulaResult
                                                    // always, and for Output when the lower-cased result
                                                    // type contains "double" or "int" (so "Int32"
                                                    // matches). Everything else gets a plain
                                                    // SortDescription on the property.
                                                    if (isOutputColumnProcessing)
                                                    {
                                                        var rtToLower = ruleResultType.ToLower();
                                                        if (rtToLower.Contains("double") || rtToLower.Contains("int"))
                                                        {
                                                            isStringtoNumberRequired = true;
                                                        }
                                                    }
                                                    else if (isFormulaResultColumnProcessing)
                                                    {
                                                        isStringtoNumberRequired = true;
                                                    }

                                                    if (isStringtoNumberRequired)
                                                    {
                                                        // The comparer receives the property and the
                                                        // direction, so in this case the direction is not
                                                        // expressed through a SortDescription.
                                                        lcv.CustomSort = new ReportCheckEntryStringAsDoubleComparer(pi, sortDirection);
                                                        isSortByNumbersDone = true;
                                                    }

                                                    if (!isSortByNumbersDone)
                                                    {
                                                        ListSortDirection lsd = sortDirection ? ListSortDirection.Ascending : ListSortDirection.Descending;
                                                        lcv.SortDescriptions.Add(new SortDescription(escortSortColumnName, lsd));
                                                    }

                                                    // Hides the arrows that this report's previous sort
                                                    // showed and forgets them, then shows the arrow for
                                                    // the new direction in the clicked header's template
                                                    // and stores both paths for the next click.
                                                    foreach (var path in jsReport.LastChangeStatePaths)
                                                    {
                                                        path.Visibility = Visibility.Collapsed;
                                                    }
                                                    jsReport.LastChangeStatePaths.Clear();
                                                    object sortArrowAscending = clickedHeader.Template.FindName("SortArrowAscending", clickedHeader);
                                                    object sortArrowDescending = clickedHeader.Template.FindName("SortArrowDescending", clickedHeader);
                                                    if (sortArrowAscending is Path && sortArrowDescending is Path)
                                                    {
                                                        var ascend = (Path)sortArrowAscending;
                                                        var descend = (Path)sortArrowDescending;
                                                        ascend.Visibility = sortDirection ? Visibility.Visible : Visibility.Collapsed;
                                                        descend.Visibility = sortDirection ? Visibility.Collapsed : Visibility.Visible;
                                                        jsReport.LastChangeStatePaths.Add(ascend);
                                                        jsReport.LastChangeStatePaths.Add(descend);
                                                    }
                                                }
                                            }
                                        }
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
        }

        /// <summary>
        /// GotFocus bubbles up from nested lists. Moving focus to a different list view unselects
        /// everything in the previously focused one, so one list at a time holds a selection.
        /// Handled stops outer lists from treating the event as their own focus.
        /// </summary>
        private void ListView_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is ListView)
            {
                ListView lv = (ListView)sender;
                if (m_lastFocusedListView != null)
                {
                    if (lv != m_lastFocusedListView)
                    {
                        //здесь просто выгоняем все уже запомненные выделения, если текущий OriginalSource - ListView чтобы не конфликтовал с запоминанием последнего выделения
                        m_lastFocusedListView.UnselectAll();
                    }
                }
                m_lastFocusedListView = lv;
            }
            e.Handled = true;//предотвращает всплытие получения фокуса ListView
        }

        /// <summary>
        /// Keeps ReportMaxHeight equal to the list height minus the fixed item chrome measured in
        /// ListViewReportsItem_Loaded, minus the horizontal scroll bar height when that bar is
        /// visible. Nothing is done until that chrome has been measured, because the delta stays
        /// NaN until then.
        /// </summary>
        private void ListViewReports_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (!double.IsNaN(m_reportMaxHeightDelta))
			{
				var hsbah = GetListViewHorizontalScrollBarActualHeight(this.listViewReports);
				ReportMaxHeightDouble = this.listViewReports.ActualHeight - m_reportMaxHeightDelta - hsbah;
			}
		}

		/// <summary>
		/// Selection of whole reports: clears old highlight geometry, turns off highlighting for
		/// deselected reports, selects in the model every object referenced by the selected
		/// reports, draws their geometry and rebuilds the shared entry selection per report guid.
		/// </summary>
		private void ListViewReports_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			//скрыть все transient графические сущности, отображающие пересечения и пространственное расположение, очистить на них ссылки
			if (m_transientGraphics != null)
			{
				m_transientGraphics.HideAll();
			}

			if (sender is ListView && ActiveDocRep != null && ActiveDocRep.CheckIMRulesDict != null && e != null && e.RemovedItems != null)
			{
				// RemovedItems are cast to JsReport one by one; the rules of deselected reports
				// lose their highlight flag.
				foreach (JsReport report in e.RemovedItems)
				{
					if (report.Guid != null && ActiveDocRep.CheckIMRulesDict.ContainsKey(report.Guid))
					{
						ActiveDocRep.CheckIMRulesDict[report.Guid].IsHighlighted = false;
					}
				}
				// Left and right ids of every entry of every check of each selected report go into
				// one list, duplicates included, handed over in a single selection call.
				List<string> ids = new List<string>();
				var lv = (ListView)sender;
				foreach (JsReport report in lv.SelectedItems)
				{
					foreach (JsReportCheck repCheck in report.Checks)
					{
						foreach (JsReportCheckEntry jsRCE in repCheck.Entries)
						{
							if (jsRCE.ObjectIdsLeft != null)
							{
								foreach (var item in jsRCE.ObjectIdsLeft)
								{
									ids.Add(item);
								}
							}

							if (jsRCE.ObjectIdsRight != null)
							{
								foreach (var item in jsRCE.ObjectIdsRight)
								{
									ids.Add(item);
								}
							}
						}
					}
                    // Rehighlighting is requested per selected report, after its ids have been
                    // collected.
                    Initializer.CheckIMSharedPanelsData.RehighlightRuleByReport(report.Guid);
				}
				// Called even when the list is empty, which happens when every report has been
				// deselected.
				Initializer.IfcPanelInstance.SelectInModelByIdsWithPrefixes(ids);

				// Rebuilt from scratch: one list per report guid. Reports without a guid or
				// without entries are left out, and for repeated guids only the first report is
				// kept.
				ReportCheckEntriesSelection.Clear();

				foreach (JsReport report in lv.SelectedItems)
				{
					if (report.Guid != null && !ReportCheckEntriesSelection.ContainsKey(report.Guid))
					{
						List<JsReportCheckEntry> smCheckEntries = new List<JsReportCheckEntry>();
						foreach (JsReportCheck repCheck in report.Checks)
						{
							foreach (JsReportCheckEntry jsRCE in repCheck.Entries)
							{
								smCheckEntries.Add(jsRCE);
								//визуализация геометрии пересечения элементов в активном документе
								ShowTransientIntersectionLinesInCurrentDocument(jsRCE);
								ShowTransientTouchSurfacesInCurrentDocument(jsRCE);
								ShowTransientPlacementVisualizationInCurrentDocument(jsRCE);
							}
						}
						if (smCheckEntries.Any())
						{
							ReportCheckEntriesSelection.Add(report.Guid, smCheckEntries);
						}
					}
				}
				// The Allow Selected button is enabled only while at least one report contributed
				// entries.
				ButtonStateProvider.ButtonState.ButtonAllowSelectedEnabled = ReportCheckEntriesSelection.Any();
			}
		}

		/// <summary>
		/// Escape clears the reports list selection. F toggles resolution of all entries in the
		/// shared selection, starting only when the key arrives from an entry row.
		/// </summary>
		private void ListViewReports_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (sender is ListView)
                {
					//здесь просто выгоняем все текущие выделения, если текущий OriginalSource - ListView чтобы не конфликтовал с запоминанием последнего выделения
					((ListView)sender).SelectedItem = null;
                }
            }
            else if (e.Key == Key.F)
            {
                // F is ignored unless the key event came from a row whose item is a report entry.
                if (!(e.OriginalSource is ListViewItem) || !(((ListViewItem)e.OriginalSource).DataContext is JsReportCheckEntry))
                {
                    return;
                }

                // The target state is fixed by the first non-positive entry reached, as the
                // inverse of its state; later entries already in that state are skipped, so all
                // changed entries end up the same. Each change moves the unresolved count by one.
                // Example: first such entry unresolved, so target resolved, and two changed
                // entries reduce a count of 4 to 2.
                bool? newIsResolvedState = null;
                foreach (var kvp in ReportCheckEntriesSelection)
                {
                    var ruleOwnerGuid = kvp.Key;
                    if (ruleOwnerGuid != null && ActiveDocRep.CheckIMRulesDict.ContainsKey(ruleOwnerGuid))
                    {
                        JsRuleQuery rule = ActiveDocRep.CheckIMRulesDict[ruleOwnerGuid];
                        foreach (var jsRCE in kvp.Value)
                        {
                            if (newIsResolvedState == jsRCE.IsResolved)
                                continue;
                            if (jsRCE.IsOutputPositive != true)
                            {
                                if (newIsResolvedState == null)
                                {
                                    newIsResolvedState = !jsRCE.IsResolved;
                                }
                                if (newIsResolvedState != null)
                                {
                                    jsRCE.IsResolved = (bool)newIsResolvedState;
                                    int delta = (bool)newIsResolvedState ? -1 : 1;
                                    rule.UnresolvedIssuesCount += delta;
                                    rule.CheckDoneStatus = (rule.UnresolvedIssuesCount == 0);
                                }
                            }
                        }
                    }
                }
                // The document is marked changed only when some non-positive entry was reached,
                // because only then is the target state set.
                if (newIsResolvedState != null)
                {
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        /// <summary>
        /// Vertical chrome of one report item: item margin, border thickness and the nested entries
        /// list's top margin. NaN until the first report item loads, then kept for the control's
        /// lifetime.
        /// </summary>
        private double m_reportMaxHeightDelta = double.NaN;
		/// <summary>
		/// Measures the chrome once, on the first report item that loads, by walking the item
		/// container style's setters. The Margin setter adds top plus bottom; the Template setter
		/// adds the named border's top plus bottom thickness and the nested list's top margin.
		/// Example: margin 2+2, border 1+1 and list margin 4 give 10; a 500 list with a 17 scroll
		/// bar yields 473.
		/// </summary>
		private void ListViewReportsItem_Loaded(object sender, RoutedEventArgs e)
		{
			if (double.IsNaN(m_reportMaxHeightDelta))
			{
				if (sender is ListViewItem)
				{
					var lvi = (ListViewItem)sender;
					// Starting at 0 instead of NaN marks the measurement as done even if the style
					// lacks some setters, so it never repeats.
					m_reportMaxHeightDelta = 0;
					bool deltaMarginFlag = false;
					bool deltaBorderThicknessFlag = false;
					bool deltaTemplateMarginFlag = false;
					foreach (var rStyleSetter in listViewReports.ItemContainerStyle.Setters)
					{
						if (rStyleSetter is Setter)
						{
							var jsRStyleSetter = (Setter)rStyleSetter;
							if (!deltaMarginFlag && jsRStyleSetter.Property.Name == "Margin")
							{
								var lviMargin = (Thickness)jsRStyleSetter.Value;
								m_reportMaxHeightDelta += lviMargin.Top + lviMargin.Bottom;
								deltaMarginFlag = true;
							}
							else if (!deltaBorderThicknessFlag || !deltaTemplateMarginFlag)
							{
								if (jsRStyleSetter.Property.Name == "Template")
								{
									var controlTemplate = (ControlTemplate)jsRStyleSetter.Value;
									if (!deltaBorderThicknessFlag)
									{
										var borderListViewReports = controlTemplate.FindName("borderListViewReports", lvi);
										if (borderListViewReports is Border)
										{
											var border = (Border)borderListViewReports;
											m_reportMaxHeightDelta += border.BorderThickness.Top + border.BorderThickness.Bottom;
										}
										deltaBorderThicknessFlag = true;
									}
									if(!deltaTemplateMarginFlag)
									{
										var listViewReportEntries = controlTemplate.FindName("listViewReportEntries", lvi);
										if (listViewReportEntries is ListView)
										{
											var lv = (ListView)listViewReportEntries;
											m_reportMaxHeightDelta += ((FrameworkElement)lv).Margin.Top;
										}
										deltaTemplateMarginFlag = true;
									}
								}
							}
						}

						// The height is set here only after all three parts are visited; later
						// size changes are handled by ListViewReports_SizeChanged.
						if (deltaMarginFlag && deltaBorderThicknessFlag && deltaTemplateMarginFlag)
						{
							var hsbah = GetListViewHorizontalScrollBarActualHeight(listViewReports);
							ReportMaxHeightDouble = this.listViewReports.ActualHeight - m_reportMaxHeightDelta - hsbah;
							break;
						}
					}
				}
			}
		}

        /// <summary>
        /// Selection inside one report's entries list. Marking the event handled keeps it from
        /// bubbling to the reports list's SelectionChanged handler. The shared selection is
        /// replaced with the selected entries of this list only, under its report's guid.
        /// </summary>
        private void ListViewReportEntries_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            //скрыть все transient графические сущности, отображающие пересечения и пространственное расположение, очистить на них ссылки
            if (m_transientGraphics != null)
            {
                m_transientGraphics.HideAll();
            }
            if (sender is ListView)
            {
                List<string> ids = new List<string>();
                var lv = (ListView)sender;
                // Each selected entry contributes its left and right ids and gets its highlight
                // geometry drawn; the selection call below takes all ids at once.
                foreach (JsReportCheckEntry jsRCE in lv.SelectedItems)
                {
                    if (jsRCE.ObjectIdsLeft != null)
                    {
                        foreach (var item in jsRCE.ObjectIdsLeft)
                        {
                            ids.Add(item);
                        }
                    }

                    if (jsRCE.ObjectIdsRight != null)
                    {
                        foreach (var item in jsRCE.ObjectIdsRight)
                        {
                            ids.Add(item);
                        }
                    }

                    //визуализация геометрии пересечения элементов в активном документе
                    ShowTransientIntersectionLinesInCurrentDocument(jsRCE);
                    ShowTransientTouchSurfacesInCurrentDocument(jsRCE);
                    ShowTransientPlacementVisualizationInCurrentDocument(jsRCE);
                }
                Initializer.IfcPanelInstance.SelectInModelByIdsWithPrefixes(ids);

                // Entries selected in other reports are dropped, so the selection map holds at
                // most this one report guid.
                ReportCheckEntriesSelection.Clear();
				if (lv.DataContext is JsReport)
				{
                    var report = (JsReport)lv.DataContext;
                    foreach (JsReportCheckEntry jsRCE in lv.SelectedItems)
                    {
                        if (report.Guid != null)
                        {	
							if(ReportCheckEntriesSelection.ContainsKey(report.Guid))
							{
								ReportCheckEntriesSelection[report.Guid].Add(jsRCE);
                            }
							else
							{
								ReportCheckEntriesSelection.Add(report.Guid, new List<JsReportCheckEntry>() { jsRCE });
							}
                        }
                    }
                }
                // The Allow Selected button follows the rebuilt selection.
                ButtonStateProvider.ButtonState.ButtonAllowSelectedEnabled = ReportCheckEntriesSelection.Any();
            }
        }

        private void ListViewReportEntries_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape clears this entries list's selection, which raises SelectionChanged and
            // empties the shared selection.
            if (e.Key == Key.Escape)
            {
                if (sender is ListView)
                {
					((ListView)sender).SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Selection inside an entry's objects list, whose items are KeyValuePair&lt;string,
        /// string&gt;. Only the keys are passed on as ids. Handled keeps the event away from the
        /// entry and report handlers above; nothing happens while the IFC panel instance is null.
        /// </summary>
        private void ListViewReportEntryObjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            if (Initializer.IfcPanelInstance == null)
                return;
            if (sender is ListView)
            {
                List<string> ids = new List<string>();
                var lv = (ListView)sender;
                if (lv.SelectedItems != null)
                {
                    foreach (KeyValuePair<string, string> kvp in lv.SelectedItems)
                    {
                        ids.Add(kvp.Key);
                    }
                }
                Initializer.IfcPanelInstance.SelectInModelByIdsWithPrefixes(ids);
            }
        }

        private void ListViewReportEntryObjects_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape clears this objects list's selection.
            if (e.Key == Key.Escape)
            {
                if (sender is ListView)
                {
                    //здесь просто выгоняем все текущие выделения, если текущий OriginalSource - ListView чтобы не конфликтовал с запоминанием последнего выделения
                    ((ListView)sender).SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Shows the double-clicked object on the drawing. The first character of the key selects
        /// the lookup: "G" looks the rest up in GlobalIdsWithIfcNodeReps and takes the node handle,
        /// "H" parses the rest as a long. Example: "H1234" shows handle 1234. Other prefixes,
        /// failed parses or a handle of 0 show nothing.
        /// </summary>
        private void ListViewReportEntryObjectsItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (Initializer.IfcPanelInstance != null)
            {
                var ifcPanelInstance = Initializer.IfcPanelInstance;
                var docRep = ifcPanelInstance.GetActiveDocRep();
                if (docRep != null && sender is ListViewItem)
                {
                    var lvi = (ListViewItem)sender;
                    if (lvi.DataContext is KeyValuePair<string, string>)
                    {
                        var kvp = (KeyValuePair<string, string>)lvi.DataContext;
                        string idStr = kvp.Key;
                        if (!string.IsNullOrWhiteSpace(idStr))
                        {
                            long entId = 0;
                            // Length above 1 guarantees at least one character after the prefix.
                            if (!string.IsNullOrWhiteSpace(idStr) && idStr.Length > 1)
                            {
                                var idType = idStr.Substring(0, 1);
                                var id = idStr.Substring(1);
                                if (idType == "G")
                                {
                                    if (docRep.GlobalIdsWithIfcNodeReps.ContainsKey(id))
                                    {
                                        var ifcNodeRep = docRep.GlobalIdsWithIfcNodeReps[id];
                                        if (ifcNodeRep != null && ifcNodeRep.Node != null)
                                        {
                                            entId = ifcNodeRep.Node.Handle;
                                        }
                                    }
                                }
                                else if (idType == "H")
                                {
                                    long.TryParse(id, out entId);
                                }
                            }
                            if (entId > 0)
                            {
                                ifcPanelInstance.ShowOnDrawing(entId);
                            }
                        }
                    }
                }
            }
        }

        #region method for getting active DocRep

        /// <summary>
        /// Looks the active document's ID up in Initializer.DocReps; returns null when no document
        /// is active or the document has no DocRep.
        /// </summary>
        private DocRep GetActiveDocRep()
		{
			DocRep docRep = null;
			var activeDoc = McDocument.ActiveDocument;
			if (activeDoc != null)
			{
				if (Initializer.DocReps.ContainsKey(activeDoc.ID))
				{
					docRep = Initializer.DocReps[activeDoc.ID];
				}
			}
            return docRep;
		}

        /// <summary>
        /// Depends on the ListView template's first visual child being a Border whose Child is the
        /// ScrollViewer; any other structure, or a template that is not applied yet, yields null.
        /// </summary>
        private ScrollViewer GetScrollViewer(ListView listView)
        {
            ScrollViewer result = null;
            if (listView != null && VisualTreeHelper.GetChildrenCount(listView) > 0)
            {
                var border = VisualTreeHelper.GetChild(listView, 0);
                if (border is Border)
                {
                    var b = (Border)border;
                    if (b.Child is ScrollViewer)
                    {
                        result = (ScrollViewer)b.Child;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same template walk; returns the system horizontal scroll bar height only while the bar
        /// is actually shown, otherwise 0.
        /// </summary>
        private double GetListViewHorizontalScrollBarActualHeight(ListView listView)
        {
            double result = 0;
            if (listView != null && VisualTreeHelper.GetChildrenCount(listView) > 0)
            {
				var border = VisualTreeHelper.GetChild(listView, 0);
                if (border is Border)
                {
                    var b = (Border)border;
                    if (b.Child is ScrollViewer)
                    {
                        var sv = (ScrollViewer)b.Child;
                        if (sv.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
                        {
                            result = SystemParameters.HorizontalScrollBarHeight;
                        }
                    }
                }
            }
            return result;
        }

        #endregion

		#region methods for building transient

		/// <summary>
		/// Reads the highlight colour from a platform parameter; if that call throws, the error is
		/// logged and Fuchsia is used.
		/// </summary>
		private System.Drawing.Color GetPlatformHighlightColor()
		{
			var color = System.Drawing.Color.Fuchsia;
			try
			{
				color = McParamManager.GetColorParam(4);
			}
			catch(Exception ex)
			{
				McContext.DebugOutputMessage(ex);
			}
			return color;
		}

		/// <summary>
		/// A DbLine is built only to obtain its geometry, which is then shown as transient
		/// graphics; nothing happens when no transient graphics object is given.
		/// </summary>
		private void ShowTransientLineInCurrentDocument(McTransientGraphics transientGraphics, double startX, double startY, double startZ, double endX, double endY, double endZ, System.Drawing.Color color, int lineType)
		{
			if (transientGraphics != null)
			{
				DbLine dbLine = new DbLine();
				dbLine.StartPoint = new Point3d(startX, startY, startZ);
				dbLine.EndPoint = new Point3d(endX, endY, endZ);
				dbLine.DbEntity.Color = color;
				dbLine.DbEntity.LineType = lineType;
				transientGraphics.Show(dbLine.Geometry);
			}
		}

		/// <summary>
		/// Reads a flat list of six values per line: start x, y, z, then end x, y, z. A list whose
		/// length is not a multiple of six draws nothing. Example: 12 values draw 2 lines in the
		/// highlight colour.
		/// </summary>
		private void ShowTransientIntersectionLinesInCurrentDocument(JsReportCheckEntry jsRCE)
		{//<FaceIntersectionLines> Список координат начальной и конечной точки для каждой линии пересечения
			if (jsRCE != null && jsRCE.FaceIntersectionLines != null && jsRCE.FaceIntersectionLines.Any() && jsRCE.FaceIntersectionLines.Count % 6 == 0)
			{
				for (int i = 0; i < jsRCE.FaceIntersectionLines.Count; i += 6)
				{
					double startX = jsRCE.FaceIntersectionLines[i + 0];
					double startY = jsRCE.FaceIntersectionLines[i + 1];
					double startZ = jsRCE.FaceIntersectionLines[i + 2];
					double endX = jsRCE.FaceIntersectionLines[i + 3];
					double endY = jsRCE.FaceIntersectionLines[i + 4];
					double endZ = jsRCE.FaceIntersectionLines[i + 5];

					ShowTransientLineInCurrentDocument(m_transientGraphics, startX, startY, startZ, endX, endY, endZ, GetPlatformHighlightColor(), 0);
				}
			}
		}

		/// <summary>
		/// Draws contact areas. Each item holds two flat x, y, z vertex lists; both become closed
		/// polylines, are moved into the first polygon's plane and intersected there, and the
		/// results are moved back to world space. The results are then grouped by coplanar plane,
		/// their outer contours joined per plane, and each joined loop drawn as a semi-transparent
		/// solid hatch.
		/// </summary>
		private void ShowTransientTouchSurfacesInCurrentDocument(JsReportCheckEntry jsRCE)
		{
			var color = GetPlatformHighlightColor();
			if (m_transientGraphics != null && jsRCE != null && jsRCE.SurfaceTouchVertices != null && jsRCE.SurfaceTouchVertices.Any())
			{
				List<McLocationLoops> locationLoopsList = new List<McLocationLoops>();
				//построим полилинии для полигонов - членов касания
				foreach (List<List<double>> surfaceTouchVertice in jsRCE.SurfaceTouchVertices)
				{
					// Items that do not hold exactly two lists, or whose lengths are not multiples
					// of three, are skipped.
					if (surfaceTouchVertice.Count == 2 && surfaceTouchVertice.First().Count % 3 == 0 && surfaceTouchVertice.Last().Count % 3 == 0)
					{
						var surfaceVerticesAsPointsList1 = new List<Point3d>();
						var surfaceVerticesAsPointsList2 = new List<Point3d>();
						var surfaceVerticesAsPolyline1 = new Polyline3d();
						var surfaceVerticesAsPolyline2 = new Polyline3d();
						for (int i = 0; i < 2; i++)
						{
							var sourceAsVertices = i == 0 ? surfaceTouchVertice.First() : surfaceTouchVertice.Last();
							var surfaceVerticesAsPointsList = i == 0 ? surfaceVerticesAsPointsList1 : surfaceVerticesAsPointsList2;
							var surfaceVerticesAsPolyline = i == 0 ? surfaceVerticesAsPolyline1 : surfaceVerticesAsPolyline2;
							for (int j = 0; j < sourceAsVertices.Count; j += 3)
							{
								surfaceVerticesAsPointsList.Add(new Point3d(sourceAsVertices[j + 0], sourceAsVertices[j + 1], sourceAsVertices[j + 2]));
							}
							// Consecutive points are joined and SetClosed adds the closing
							// segment. Example: 4 points give 3 segments plus the closing edge.
							for (int j = 0; j < surfaceVerticesAsPointsList.Count - 1; j++)
							{
								surfaceVerticesAsPolyline.Segments.AddSegment(new LineSeg3d(surfaceVerticesAsPointsList[j], surfaceVerticesAsPointsList[j + 1]));
							}
							surfaceVerticesAsPolyline.SetClosed(true);
						}
						McLocationLoops locationLoops1 = new McLocationLoops(surfaceVerticesAsPolyline1);
						McLocationLoops locationLoops2 = new McLocationLoops(surfaceVerticesAsPolyline2);
						Plane3d loc1Plane = null;
						// Pairs whose first polygon is not planar are skipped. Both polygons are
						// transformed with the first polygon's plane matrix, so the cutter works
						// in that plane's coordinates.
						if (locationLoops1.External.IsPlanar(out loc1Plane, Tolerance.Global) && loc1Plane != null)
						{
							var mtrx3dWorldToPlane = Matrix3d.WorldToPlane(loc1Plane);
							locationLoops1 = locationLoops1.TransformBy(mtrx3dWorldToPlane);
							locationLoops2 = locationLoops2.TransformBy(mtrx3dWorldToPlane);
							var cutter = new McHoledAreaCutter();
							// The tolerance reference is the largest bounding size of either
							// polygon, but at least 1.0. Example: sizes 0.5, 2, 3 and 4 give 4.
							double toleranceRef = 1.0;
							var loops1Bounds = locationLoops1.GetBoundBlock();
							var loops2Bounds = locationLoops2.GetBoundBlock();
							var sizes = new List<double>() { loops1Bounds.SizeByX, loops1Bounds.SizeByY, loops2Bounds.SizeByX, loops2Bounds.SizeByY };
							foreach (var size in sizes)
							{
								if (toleranceRef < size)
								{
									toleranceRef = size;
								}
							}
							cutter.SetTolerance(Tolerance.Global.GetEffectiveTolerance(toleranceRef));
							foreach (var joinRes in cutter.Intersect(locationLoops1, locationLoops2))
							{
								var mtrx3dPlaneToWorld = Matrix3d.PlaneToWorld(loc1Plane);
								var transformedLocationLoops = joinRes.TransformBy(mtrx3dPlaneToWorld);
								locationLoopsList.Add(transformedLocationLoops);
							}
						}
                    }
                }
				//вернем полигоны касания из полилиний, порвем их на уникальные полигоны и сложим их в качестве локейшн лупов в словарь, где ключ - плоскость локейшн лупа
				Dictionary<Plane3d, List<McLocationLoops>> locationLoopsDictionary = new Dictionary<Plane3d, List<McLocationLoops>>();
				Plane3d surfaceVerticesAsPlane = null;
				foreach (var locationLoops in locationLoopsList)
				{
					if (locationLoops.External.IsPlanar(out surfaceVerticesAsPlane, Tolerance.Global) && surfaceVerticesAsPlane != null)
                    {
                        Plane3d foundedKey = null;
                        foreach (var key in locationLoopsDictionary.Keys)
                        {
                            if (surfaceVerticesAsPlane.IsCoplanarTo(key))
                            {
                                foundedKey = key;
                                break;
                            }
                        }
						if (foundedKey != null)
						{
							locationLoopsDictionary[foundedKey].Add(locationLoops);
						}
						else
						{
							locationLoopsDictionary.Add(surfaceVerticesAsPlane, new List<McLocationLoops>() { locationLoops });
						}
					}
				}
				foreach (var kvp in locationLoopsDictionary)
				{
					Plane3d surfaceVerticesAsPlane1 = kvp.Key;
					var locationLoopsCollectionByPlane = kvp.Value;
					// The join accumulates: starting from an empty collection, each loop's
					// external contour is joined into the running result, so holes are not carried
					// over. The tolerance reference only grows across loops of the same plane.
					ICollection<McLocationLoops> locationLoopsToRemove = new List<McLocationLoops>();
					double toleranceRef = 1.0;
					foreach (var locationLoops in locationLoopsCollectionByPlane)
					{
						var mtrx3dWorldToPlane = Matrix3d.WorldToPlane(surfaceVerticesAsPlane1);
						var transformedLocationLoops = locationLoops.TransformBy(mtrx3dWorldToPlane);
						var cutter = new McHoledAreaCutter();
						var loopsBounds = transformedLocationLoops.GetBoundBlock();
						var sizes = new List<double>() { loopsBounds.SizeByX, loopsBounds.SizeByY };
						foreach (var size in sizes)
						{
							if (toleranceRef < size)
							{
								toleranceRef = size;
							}
						}
						cutter.SetTolerance(Tolerance.Global.GetEffectiveTolerance(toleranceRef));
						locationLoopsToRemove = cutter.Join(locationLoopsToRemove, transformedLocationLoops.External);
					}
					foreach (var locationLoopToRemove in locationLoopsToRemove)
					{
						var mtrx3dPlaneToWorld = Matrix3d.PlaneToWorld(surfaceVerticesAsPlane1);
						var transformedLocationLoopsToRemove = locationLoopToRemove.TransformBy(mtrx3dPlaneToWorld);
						// Each joined loop becomes a solid hatch from its external contour only,
						// drawn at transparency 0.3 in the highlight colour.
						var hatchGeometry = new EntityGeometry(new McHatch(new List<Polyline3d>() { transformedLocationLoopsToRemove.External }, "SOLID", 0, 0));
						hatchGeometry.Transparency = 0.3;
						hatchGeometry.Color = GetPlatformHighlightColor();
						m_transientGraphics.Show(hatchGeometry);
					}
				}
			}
		}

		/// <summary>
		/// Expects exactly 10 coordinate lists, two groups of five: point, location direction,
		/// normal direction, centre point and bounding box centre. For each group it draws the
		/// normal in blue and the location direction in red from the point, plus a yellow line from
		/// centre to bounding box centre. Any list without exactly three values skips its own line.
		/// </summary>
		private void ShowTransientPlacementVisualizationInCurrentDocument(JsReportCheckEntry jsRCE)
		{
			if (!m_isPlacementVisualizationEnable)
			{
				return;
			}
			if (jsRCE != null && jsRCE.PlacementVisualization != null && jsRCE.PlacementVisualization.Any() && jsRCE.PlacementVisualization.Count == 10)
			{
				// The default length is 100 (the comment gives millimetres); when both centre
				// points exist it becomes a quarter of their distance. Example: a distance of 400
				// gives 100. The value carried over from the first group stays in effect for the
				// second group if the second lacks them.
				double lineDefaultLength = 100;//100 мм
				for (int j = 0; j < 2; j++)
				{
					// The first group starts at index 0 and the second at index 5; the other
					// indices are offsets 1 to 4 from that start.
					int i = j == 0 ? 0 : 5;
					int iLocation = i + 1;
					int iNormal = i + 2;
					int iCenterPoint = i + 3;
					int iBoundBoxCenterPoint = i + 4;
					int coordArrLength = 3;
					MbLineSegment3D lineBB = null;
					if (jsRCE.PlacementVisualization[iCenterPoint].Count == coordArrLength && jsRCE.PlacementVisualization[iBoundBoxCenterPoint].Count == coordArrLength)
					{
						lineBB = new MbLineSegment3D(
							new MbCartPoint3D(jsRCE.PlacementVisualization[iCenterPoint][0], jsRCE.PlacementVisualization[iCenterPoint][1], jsRCE.PlacementVisualization[iCenterPoint][2]),
							new MbCartPoint3D(jsRCE.PlacementVisualization[iBoundBoxCenterPoint][0], jsRCE.PlacementVisualization[iBoundBoxCenterPoint][1], jsRCE.PlacementVisualization[iBoundBoxCenterPoint][2])
						);
						lineDefaultLength = lineBB.GetMetricLength() / 4.0;
					}
					if (jsRCE.PlacementVisualization[i].Count == coordArrLength)
					{
						var point3d = new MbCartPoint3D(jsRCE.PlacementVisualization[i][0], jsRCE.PlacementVisualization[i][1], jsRCE.PlacementVisualization[i][2]);
						if (jsRCE.PlacementVisualization[iNormal].Count == coordArrLength)
						{
							var normal = new MbVector3D(jsRCE.PlacementVisualization[iNormal][0], jsRCE.PlacementVisualization[iNormal][1], jsRCE.PlacementVisualization[iNormal][2]);
							// End point is the point plus the direction times the length; the
							// direction is not normalised, so its magnitude scales the drawn
							// length.
							var endPoint3d = new MbCartPoint3D(point3d.x + (normal.x * lineDefaultLength), point3d.y + (normal.y * lineDefaultLength), point3d.z + (normal.z * lineDefaultLength));
							ShowTransientLineInCurrentDocument(m_transientGraphics, point3d.x, point3d.y, point3d.z, endPoint3d.x, endPoint3d.y, endPoint3d.z, System.Drawing.Color.Blue, 7);
						}
						if (jsRCE.PlacementVisualization[iLocation].Count == coordArrLength)
						{
							var location = new MbVector3D(jsRCE.PlacementVisualization[iLocation][0], jsRCE.PlacementVisualization[iLocation][1], jsRCE.PlacementVisualization[iLocation][2]);
							var endPoint3d = new MbCartPoint3D(point3d.x + (location.x * lineDefaultLength), point3d.y + (location.y * lineDefaultLength), point3d.z + (location.z * lineDefaultLength));
							ShowTransientLineInCurrentDocument(m_transientGraphics, point3d.x, point3d.y, point3d.z, endPoint3d.x, endPoint3d.y, endPoint3d.z, System.Drawing.Color.Red, 7);
						}
					}
					if (lineBB != null)
					{
						ShowTransientLineInCurrentDocument(m_transientGraphics, 
							lineBB.point1.x, lineBB.point1.y, lineBB.point1.z, 
							lineBB.point2.x, lineBB.point2.y, lineBB.point2.z, 
							System.Drawing.Color.Yellow, 0);
					}
				}
			}
		}

		#endregion
	}
}
