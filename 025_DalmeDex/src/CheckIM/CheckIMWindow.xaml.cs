/*
 * Hosts the rule-checking tab panel: it fills the lookup tables that pair internal keys with
 * localized captions, subscribes to the host application's document events, and handles the
 * toolbar buttons that edit the rule tree. Rules, reports, the active document and the focus
 * target live in Initializer.CheckIMSharedPanelsData, so the event handlers and button handlers
 * here all read and write that one shared store. Document saves persist rules and reports, closing
 * the active document empties the tree and disables the buttons, and added objects are collected
 * for later processing. A Win32 message hook routes keyboard input to the panel and runs tab
 * activation work on repaint.
 */
using DalmeDex.CheckIM.RuleClasses;
using DalmeDex.CheckIM.ReportClasses;
using DalmeDex.IFC;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Pelvira.Graphics;
using Pelvira.DatabaseServices.StandardObjects;
using DalmeDex.CheckIM.ReportClasses.Formulas;
using DalmeDex.CheckIM.ReportClasses.TreeViewItems;
using DalmeDex.CheckIM.ReportClasses.Formulas.Commands;
using DalmeDex.CheckIM.ReportClasses.Formulas.Functions;
using System.Windows.Controls.Primitives;

using System.Windows.Documents;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using MD = DalmeDex.IFC.PelviraLinkerSchema;
using System.Windows.Ink;

using System.Windows.Media.Media3D;
using Pelvira.DatabaseServices.BimObjects;
using static DalmeDex.Initializer;
using DalmeDex.ZoomToObjectBySearch;


namespace DalmeDex.CheckIM
{
    /// <summary>
    /// Tab panel. The main panel window shell.
    /// </summary>
    public partial class CheckIMWindow : UserControl
	{
        /// <summary>
        /// Set once, on the first Loaded event, to the Win32 source that hosts this control; the
        /// message hook is attached to it and detached on Unloaded.
        /// </summary>
        private HwndSource m_hwndSource;

        private bool m_isTabActivated;

        /// <summary>
        /// Win32 message codes, set in the constructor; ChildHwndSourceHook compares every incoming
        /// message against them.
        /// </summary>
        private readonly int WM_GETDLGCODE;
        private readonly int WM_PAINT;

        private const string TEXTBOX_PARAMETER_NAME = "textBoxParameter";
        private const string COMBOBOX_PARAMETER_NAME = "comboBoxParameter";
        private const string DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_PROPERTY_NAME = "dataGridCellTextBoxWithComboBoxProperty";
        private const string DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_VALUE_NAME = "dataGridCellTextBoxWithComboBoxValue";
        private const string STYLE_COMBOBOX_ITEM_PROPERTY_NAME_OR_PROPERTY_VALUE_WITH_IMAGE_NAME = "styleComboBoxItemPropertyNameOrPropertyValueWithImage";

        /// <summary>
        /// bool.ToString yields "True" and "False", the same strings used as keys in
        /// m_parameterResultTypes.
        /// </summary>
        private string TRUE { get { return true.ToString(); } }
        private string FALSE { get { return false.ToString(); } }

        public System.Windows.Forms.UserControl PanelWrapper { get { return m_panelWrapper; } }
        /// <summary>
        /// Forwards to Initializer.CheckIMSharedPanelsData, so each CheckIMWindow instance reads
        /// and writes the same active document record.
        /// </summary>
        public DocRep ActiveDocRep { get { return CheckIMSharedPanelsData.ActiveDocRep; } set { CheckIMSharedPanelsData.ActiveDocRep = value; } }

        public Dictionary<string, JsRuleQueryTemplate> CheckingRulesTemplateMapping { get { return CheckIMSharedPanelsData.CheckingRulesTemplateMapping; } }
        /// <summary>
        /// Shared with the other panels; GlobalEvents_CommandEnded gives keyboard focus back to
        /// this control after a document change.
        /// </summary>
        private Control LastKeyboardFocusedControl { get { return CheckIMSharedPanelsData.LastKeyboardFocusedControl; } set { CheckIMSharedPanelsData.LastKeyboardFocusedControl = value; } }
        private Dictionary<string, List<JsReportCheckEntry>> ReportCheckEntriesSelection { get { return CheckIMSharedPanelsData.ReportCheckEntriesSelection; } }
        private System.Windows.Forms.UserControl m_panelWrapper;
        private JsRuleQuery m_createdJsRuleQuery;
        private ScrollViewer m_treeViewScrollViewer;

        private bool m_isDocumentActivationInProgress;
        public bool IsDocumentActivationInProgress { get { return m_isDocumentActivationInProgress; } }
        private bool m_isTabActivationInProgress;
        public bool IsTabActivationInProgress { get { return m_isTabActivationInProgress; } }

        private bool m_isComboBoxInputSetInitializing;
        public bool IsComboBoxInputSetInitializing { get { return m_isComboBoxInputSetInitializing; } }

        private Point m_startDragPoint;
        private JsRuleQuery m_jsRQDragged;
        /// <summary>
        /// Maps each comparator key to the text shown for it. Only "List" and "Formula" use
        /// localized resources; the others show their own symbol.
        /// </summary>
        private Dictionary<string, string> m_comparators;
        public Dictionary<string, string> Comparators { get { return m_comparators; } }

        private Dictionary<string, string> m_parameterNumericComparators;
        public Dictionary<string, string> ParameterNumericComparators { get { return m_parameterNumericComparators; } }
        /// <summary>
        /// Integer code for each numeric compare mode name, 0 to 11 in enum order.
        /// NumericCompareMode.Formula has a caption in m_parameterNumericComparators but no code
        /// here.
        /// </summary>
        private Dictionary<string, int> m_numericCompareModeEnumMapping;
        private Dictionary<string, string> m_parameterStringComparators;
        public Dictionary<string, string> ParameterStringComparators { get { return m_parameterStringComparators; } }
        /// <summary>
        /// Integer code for each string compare mode name, from Equals = 0 to Regex = 4.
        /// </summary>
        private Dictionary<string, int> m_stringCompareModeEnumMapping;
        /// <summary>
        /// Numeric mode codes that take one operand: 0 to 5 are the plain comparisons and 10 and 11
        /// are the list modes. Codes 6 to 9 are the range modes and need two limits. For example,
        /// "InRangeBothStrictly" maps to 6, which is not in this set.
        /// </summary>
        HashSet<int> m_singleValueNumericCompareModes;
        private Dictionary<string, string> m_parameterResultTypes;
        public Dictionary<string, string> ParameterResultTypes { get { return m_parameterResultTypes; } }
        private List<string> m_parameterAxes;
        public List<string> ParameterAxes { get { return m_parameterAxes; } }

        /// <summary>
        /// Each dictionary below pairs a fixed internal key with localized caption text. The keys
        /// do not change with the UI language, while the values do.
        /// </summary>
        private Dictionary<string, string> m_inputSetSource;
        public Dictionary<string, string> InputSetSource { get { return m_inputSetSource; } }
        private Dictionary<string, string> m_selectSource;
        public Dictionary<string, string> SelectSource { get { return m_selectSource; } }
        private Dictionary<string, string> m_whichSource;
        public Dictionary<string, string> WhichSource { get { return m_whichSource; } }
        private Dictionary<string, string> m_setOperations;
        public Dictionary<string, string> SetOperations { get { return m_setOperations; } }

        /// <summary>
        /// Created once per window in the constructor.
        /// </summary>
        private McTransientGraphics m_transientGraphics;

        private bool m_isDropDownOpen;

        /// <summary>
        /// Check kind names held in sets for membership tests by name.
        /// </summary>
        private HashSet<string> m_checksWithoutNotIfcObjectModels;
        private HashSet<string> m_checksWithPlacementVisualization;
        private List<JsRuleQuery> m_checkedRules;

        private bool? m_checkFlagIfc;
        private bool? m_checkFlagFlat;
        private bool? m_checkFlagOther;
        private string m_currentFilterTextLower;

        private bool m_isTextBoxParameterNameTextChangedByComboBox;
        private System.Windows.Forms.Timer m_textBoxParameterNameTextChangedTimer;
        /// <summary>
        /// Starts empty in the constructor. It is separate from ActiveDocRep.AppendedObjectIds,
        /// which GlobalEvents_ChangesCompleted fills.
        /// </summary>
        private HashSet<McObjectId> m_docWithAppendedObjectIds;
        public HashSet<McObjectId> DocWithAppendedObjectIds { get { return m_docWithAppendedObjectIds; } }

        private List<McProperties.PropertyType> m_propertyTypes;

        private byte[] m_wireFramePlugByteArray;
        private List<string> m_polyline3dStringsPlug;
        private byte[] m_solidPlugByteArray;

        public CheckIMWindow(System.Windows.Forms.UserControl panelWrapper)
        {
            WM_GETDLGCODE = 0x0087;
            WM_PAINT = 0x000F;

            // Keys are the stored comparator identifiers and values are the captions shown to the
            // user.
            m_comparators = new Dictionary<string, string>
            {
                { "=", "=" },
                { "<", "<" },
                { "<=", "<=" },
                { ">", ">" },
                { ">=", ">=" },
                { "List", Properties.Resources.IDS_LIST },
                { "Regex", "Regex" },
                { "Formula", Properties.Resources.IDS_FORMULA }
            };

            // Keys come from NumericCompareMode.ToString(), so renaming an enum member changes the
            // key.
            m_parameterNumericComparators = new Dictionary<string, string>
            {
                { NumericCompareMode.EqualsToLeftLimit.ToString(), Properties.Resources.IDS_COMPARATOR_EQUALS_TO_LEFT_LIMIT },
                { NumericCompareMode.NotEqualsToLeftLimit.ToString(), Properties.Resources.IDS_COMPARATOR_NOT_EQUALS_TO_LEFT_LIMIT },
                { NumericCompareMode.LessStrictly.ToString(), Properties.Resources.IDS_COMPARATOR_STRICTLY_LESS },
                { NumericCompareMode.LessNotStrictly.ToString(), Properties.Resources.IDS_COMPARATOR_LESS_OR_EQUAL },
                { NumericCompareMode.GreaterStrictly.ToString(), Properties.Resources.IDS_COMPARATOR_STRICTLY_GREATER },
                { NumericCompareMode.GreaterNotStrictly.ToString(), Properties.Resources.IDS_COMPARATOR_GREATER_OR_EQUAL },
                { NumericCompareMode.InRangeBothStrictly.ToString(), Properties.Resources.IDS_COMPARATOR_IN_INTERVAL },
                { NumericCompareMode.InRangeBothNotStrictly.ToString(), Properties.Resources.IDS_COMPARATOR_IN_RANGE },
                { NumericCompareMode.InRangeLeftStrictlyRightNotStrictly.ToString(), Properties.Resources.IDS_COMPARATOR_STRICTLY_GREATER_AND_LESS_OR_EQUAL },
                { NumericCompareMode.InRangeLeftNotStrictlyRightStrictly.ToString(), Properties.Resources.IDS_COMPARATOR_GREATER_OR_EQUAL_AND_STRICTLY_LESS },
                { NumericCompareMode.InList.ToString(), Properties.Resources.IDS_VALUE_IN_LIST },
                { NumericCompareMode.NotInList.ToString(), Properties.Resources.IDS_VALUE_NOT_IN_LIST },
                { NumericCompareMode.Formula.ToString(), Properties.Resources.IDS_COMPARATOR_FORMULA }
            };

            m_numericCompareModeEnumMapping = new Dictionary<string, int>
            {
                { NumericCompareMode.EqualsToLeftLimit.ToString(), 0 },
                { NumericCompareMode.NotEqualsToLeftLimit.ToString(), 1 },
                { NumericCompareMode.LessStrictly.ToString(), 2 },
                { NumericCompareMode.LessNotStrictly.ToString(), 3 },
                { NumericCompareMode.GreaterStrictly.ToString(), 4 },
                { NumericCompareMode.GreaterNotStrictly.ToString(), 5 },
                { NumericCompareMode.InRangeBothStrictly.ToString(), 6 },
                { NumericCompareMode.InRangeBothNotStrictly.ToString(), 7 },
                { NumericCompareMode.InRangeLeftStrictlyRightNotStrictly.ToString(), 8 },
                { NumericCompareMode.InRangeLeftNotStrictlyRightStrictly.ToString(), 9 },
                { NumericCompareMode.InList.ToString(), 10 },
                { NumericCompareMode.NotInList.ToString(), 11 }
            };

            m_parameterStringComparators = new Dictionary<string, string>
            {
                { StringCompareMode.Equals.ToString(), Properties.Resources.IDS_COMPARATOR_EQUALS },
                { StringCompareMode.NotEquals.ToString(), Properties.Resources.IDS_COMPARATOR_NOT_EQUALS },
                { StringCompareMode.InList.ToString(), Properties.Resources.IDS_VALUE_IN_LIST },
                { StringCompareMode.NotInList.ToString(), Properties.Resources.IDS_VALUE_NOT_IN_LIST },
                { StringCompareMode.Regex.ToString(), "Regex" }
            };

            m_stringCompareModeEnumMapping = new Dictionary<string, int>
            {
                { StringCompareMode.Equals.ToString(), 0 },
                { StringCompareMode.NotEquals.ToString(), 1 },
                { StringCompareMode.InList.ToString(), 2 },
                { StringCompareMode.NotInList.ToString(), 3 },
                { StringCompareMode.Regex.ToString(), 4 }
            };

            // Must stay consistent with m_numericCompareModeEnumMapping: any change to the codes
            // there means updating this set too.
            m_singleValueNumericCompareModes = new HashSet<int> { 0, 1, 2, 3, 4, 5, 10, 11 };

            m_parameterResultTypes = new Dictionary<string, string>
            {
                { "Any", Properties.Resources.IDS_ANY },
                { "True", Properties.Resources.IDS_TRUE },
                { "False", Properties.Resources.IDS_FALSE }
            };

            m_parameterAxes = new List<string>
            {
                "X", "Y", "Z"
            };

            m_inputSetSource = new Dictionary<string, string>
            {
                { "Document", Properties.Resources.IDS_DOCUMENT },
                { "Select", Properties.Resources.IDS_SELECT },
                { "Check", Properties.Resources.IDS_CHECK },
            };

            m_selectSource = new Dictionary<string, string>
            {
                { "Left", Properties.Resources.IDS_LEFT_OBJECTS },
                { "Right", Properties.Resources.IDS_RIGHT_OBJECTS }
            };

            m_whichSource = new Dictionary<string, string>
            {
                { "Passed", Properties.Resources.IDS_PASSED },
                { "NotPassed", Properties.Resources.IDS_NOT_PASSED },
                { "All", Properties.Resources.IDS_PASSED_AND_NOT_PASSED }
            };

            m_setOperations = new Dictionary<string, string>
            {
                { "OnlyLeft", Properties.Resources.IDS_ONLY_LEFT },
                { "OnlyRight", Properties.Resources.IDS_ONLY_RIGHT },
                { "Union", Properties.Resources.IDS_UNION },
                { "Intersection", Properties.Resources.IDS_INTERSECTION },
                { "Difference", Properties.Resources.IDS_DIFFERENCE_RIGHT_SUBTRACTED_FROM_LEFT },
                { "SymmetricDifference", Properties.Resources.IDS_SYMMETRIC_DIFFERENCE },
                { "Complement", Properties.Resources.IDS_COMPLEMENT_TO_LEFT },
            };

            m_transientGraphics = new McTransientGraphics();

            // The same name can appear in more than one of these sets. For example,
            // "AngleBetweenObjectsAxes" is in both.
            m_checksWithoutNotIfcObjectModels = new HashSet<string>
            {
                { "GroupAttributeSum" },
                { "ObjectsCountInGroup" },
                { "ValueOfNumericAttribute" },
                { "ValueOfStringAttribute" },
                { "Condition" },
                { "AngleBetweenObjectsAxes" },
                { "DistanceBetweenObjectsAxes" },
                { "AttributeNumberingSequence" },
                { "RelContainedIn" },
                { "Select" }
            };

            m_checksWithPlacementVisualization = new HashSet<string>
            {
                { "PointOnLine" },
                { "ObjectPointInObject" },
                { "AngleBetweenObjectsAxes" },
                { "DistanceBetweenObjectsAxes" }
            };

            m_docWithAppendedObjectIds = new HashSet<McObjectId>();
            // Six property kinds: type, height, length, mass, width and thickness.
            m_propertyTypes = new List<McProperties.PropertyType> { McProperties.PropertyType.Type, McProperties.PropertyType.Height, McProperties.PropertyType.Length, McProperties.PropertyType.Mass, McProperties.PropertyType.Width, McProperties.PropertyType.Thickness };


            InitializeComponent();
            // Stored for the PanelWrapper property and for the tab visibility check in
            // GlobalEvents_CommandEnded.
            m_panelWrapper = panelWrapper;

            Loaded += CheckIMWindow_Loaded;
            Unloaded += CheckIMWindow_Unloaded;

            // Subscribed to the application-wide GlobalEvents, so these handlers run for events in
            // every document, not only while the tab is shown.
            GlobalEvents.ActivateDocument += GlobalEvents_ActivateDocument;
            GlobalEvents.ChangesCompleted += GlobalEvents_ChangesCompleted;
            GlobalEvents.SaveDocument += GlobalEvents_SaveDocument;
            GlobalEvents.CommandEnded += GlobalEvents_CommandEnded;
            GlobalEvents.CloseDocument += GlobalEvents_CloseDocument;
            GlobalEvents.CustomEvent += GlobalEvents_CustomEvent;
        }

        private void GlobalEvents_ActivateDocument(object sender, DocumentEventArgs e)
        {
            // Exceptions are written to the debug output instead of being rethrown, so a failure
            // here does not escape into the host's event dispatch. The other GlobalEvents handlers
            // do the same.
            try
            {
                RunActivateDocumentActions();
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        private void GlobalEvents_ChangesCompleted(object sender, ChangesEventsArgs e)
        {
            try
            {
                // Nothing is recorded unless there is an active document record with an id set to
                // add to.
                if (e == null || ActiveDocRep == null || ActiveDocRep.AppendedObjectIds == null)
                    return;
                // New object ids are added to the shared set first, and ProcessAppendedObjects
                // runs afterwards. It still runs when this event added no ids.
                McObjectId[] appendedIds = e.getAppended();
                if (appendedIds != null)
                {
                    foreach (McObjectId id in appendedIds)
                        ActiveDocRep.AppendedObjectIds.Add(id);
                }
                ProcessAppendedObjects();

            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        private void GlobalEvents_SaveDocument(object sender, DocumentEventArgs e)
        {
            try
            {
                // Rules are written before reports. The changed flag is cleared only after both
                // writes return, so it stays set if either write throws.
                WriteRulesToDocument();
                WriteReportsToDocument();
                if (ActiveDocRep != null)
                    ActiveDocRep.IsDocumentChangedByCheckIMPanels = false;
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        private void GlobalEvents_CommandEnded(object sender, StringEventArgs e)
        {
            try
            {
                // The two strings are lowercased before comparing, so "documentchanged" in any
                // letter case matches.
                if (Utils.GetTabVisibility(m_panelWrapper) &&
                    e.Value != null &&
                    e.Value.ToLower() == "DocumentChanged".ToLower() &&
                    LastKeyboardFocusedControl != null)
                {
                    // Background priority puts the focus change behind pending layout and input
                    // work, so the command's own focus handling finishes first.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Keyboard.Focus(LastKeyboardFocusedControl);

                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        private void GlobalEvents_CloseDocument(object sender, DocumentEventArgs e)
        {
            try
            {
                // Only closing the document that is currently active clears the panel. Documents
                // are matched by ID, and closing a background document leaves the tree and buttons
                // as they are.
                if (e != null && e.Document != null &&
                    McDocumentsManager.ActiveDoc != null &&
                    e.Document.ID == McDocumentsManager.ActiveDoc.ID)
                {
                    if (treeView != null)
                        treeView.ItemsSource = null;
                    // Reports are cleared from the shared store, and every toolbar button is
                    // disabled until another document is activated.
                    Initializer.CheckIMSharedPanelsData.Reports.Clear();
                    ButtonStateProvider.ButtonState.ButtonFolderAddEnabled = false;
                    ButtonStateProvider.ButtonState.ButtonRuleAddEnabled = false;
                    ButtonStateProvider.ButtonState.ButtonDeleteEnabled = false;
                    ButtonStateProvider.ButtonState.ButtonRulesImportEnabled = false;
                    ButtonStateProvider.ButtonState.ButtonRulesExportEnabled = false;
                    ButtonStateProvider.ButtonState.ButtonStartEnabled = false;
                    ButtonStateProvider.ButtonState.ButtonAllowSelectedEnabled = false;
                    ButtonStateProvider.ButtonState.ButtonReportsExportEnabled = false;
                    ButtonStateProvider.ButtonState.CheckBoxesShowResultsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        private void GlobalEvents_CustomEvent(object sender, CustomEventEventArgs e)
        {
            try
            {
                // Icons are refreshed by theme only for the DocumentChanged custom event; all
                // other custom events are ignored.
                if (e.Event == CustomEventEventArgs.CustomEventEnum.DocumentChanged)
                {
                    ButtonStateProvider.ButtonState.UpdateIconsByTheme();
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        #region Window events
        private void CheckIMWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // FromVisual finds the Win32 window hosting this WPF control. It is cast to
            // HwndSource, and the hook is attached only if one is found.
            if (m_hwndSource == null)
                m_hwndSource = (HwndSource)HwndSource.FromVisual((System.Windows.Media.Visual)sender);
            if (m_hwndSource != null)
                m_hwndSource.AddHook(new HwndSourceHook(ChildHwndSourceHook));

            Dispatcher.Invoke(
                new Action(() =>
                {
                }), System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void CheckIMWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_hwndSource != null)
                m_hwndSource.RemoveHook(new HwndSourceHook(ChildHwndSourceHook));
            m_hwndSource = null;
        }
        private IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // When focus is inside the panel, the hook claims all keys, including arrows and
            // characters, so the host window does not take them for dialog navigation. When focus
            // is elsewhere, the message is left unhandled.
            if (msg == WM_GETDLGCODE)
            {
                if (IsKeyboardFocusWithin)
                {
                    handled = true;
                    return (IntPtr)0x8D; // DLGC_WANTARROWS | DLGC_WANTALLKEYS | DLGC_HASSETSEL | DLGC_WANTCHARS
                }
                return default(IntPtr);
            }
            // Tab activation work runs on every WM_PAINT. handled is not set, so painting still
            // goes ahead normally.
            if (msg == WM_PAINT)
            {
                RunActivateTabActions();
            }
            return IntPtr.Zero;
        }
        #endregion

        #region TreeView
        public void ButtonFolderAdd_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep == null)
                return;
            // The new folder goes inside the selected item if that item is a folder, or beside it
            // under its parent if it is a rule. With nothing selected, it goes under the root
            // item, but only when the tree has exactly one root.
            JsRuleQuery jsRQ = new JsRuleQuery { IsFolder = true };
            if (treeView.SelectedItem is JsRuleQuery)
            {
                JsRuleQuery jsRQTreeSelected = (JsRuleQuery)treeView.SelectedItem;
                // A selected item with no parent, such as the root rule, gets no insertion in this
                // branch.
                JsRuleQuery parent = jsRQTreeSelected.IsFolder ? (JsRuleQuery)treeView.SelectedItem : jsRQTreeSelected.Parent;
                if (parent != null)
                {
                    InsertRuleOrFolder(jsRQ, parent);
                    jsRQTreeSelected.IsExpanded = true;
                }
            }
            else if (treeView.ItemsSource is ObservableCollection<JsRuleQuery>)
            {
                ObservableCollection<JsRuleQuery> oc = (ObservableCollection<JsRuleQuery>)treeView.ItemsSource;
                if (oc.Count == 1)
                {
                    JsRuleQuery rootRule = oc.First();
                    InsertRuleOrFolder(jsRQ, rootRule);
                    rootRule.IsExpanded = true;
                }
            }
            // After insertion, the whole tree is renumbered from ActiveDocRep.CheckIMRules and the
            // document is marked as changed.
            jsRQ.IsSelected = true;
            UpdateRulesNumbering(ActiveDocRep.CheckIMRules);
            Initializer.SetDocumentChangedByCheckIMPanels();
            // Edit mode is queued with BeginInvoke, not set directly, so it takes effect after
            // this handler returns and the new item is already selected.
            Dispatcher.BeginInvoke(new Action(() => { jsRQ.IsFolderEditMode = true; }), System.Windows.Threading.DispatcherPriority.Send);
        }
        public void ButtonRuleAdd_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep == null)
                return;
            JsRuleQuery jsRQ = new JsRuleQuery();
            if (treeView.SelectedItem is JsRuleQuery)
            {
                JsRuleQuery jsRQTreeSelected = (JsRuleQuery)treeView.SelectedItem;
                // Unlike adding a folder, this passes the selected item to InsertRuleOrFolder
                // whether it is a folder or a rule.
                InsertRuleOrFolder(jsRQ, jsRQTreeSelected);
                jsRQTreeSelected.IsExpanded = true;
            }
            else if (treeView.ItemsSource is ObservableCollection<JsRuleQuery>)
            {
                ObservableCollection<JsRuleQuery> oc = (ObservableCollection<JsRuleQuery>)treeView.ItemsSource;
                if (oc.Count == 1)
                {
                    JsRuleQuery rootRule = oc.First();
                    InsertRuleOrFolder(jsRQ, rootRule);
                    rootRule.IsExpanded = true;
                }
            }
            jsRQ.IsSelected = true;
            // A new rule opens in rule edit mode at once, while a new folder's edit mode is
            // deferred through the dispatcher.
            jsRQ.IsRuleEditMode = true;
            UpdateRulesNumbering(ActiveDocRep.CheckIMRules);
            Initializer.SetDocumentChangedByCheckIMPanels();
        }
        public void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep == null)
                return;
            if (treeView.SelectedItem is JsRuleQuery)
            {
                JsRuleQuery jsRQTreeSelected = (JsRuleQuery)treeView.SelectedItem;
                JsRuleQuery jsRQTreeSelectedParent = jsRQTreeSelected.Parent;
                // Items without a parent, such as the root, cannot be deleted.
                if (jsRQTreeSelectedParent != null)
                {
                    ObservableCollection<JsRuleQuery> jsRQCollection = jsRQTreeSelectedParent.Children;
                    if (jsRQCollection != null)
                    {
                        // Removal actions run for every rule GetAllRules gathers from the selected
                        // item's children first, and then for the item itself. Only after that is
                        // the item taken out of its parent's Children collection.
                        var siblings = CheckIMSharedPanelsData.GetAllRules(jsRQTreeSelected.Children);
                        foreach (JsRuleQuery sibling in siblings)
                        {
                            RunRemoveRuleActions(sibling);
                        }
                        RunRemoveRuleActions(jsRQTreeSelected);
                        jsRQCollection.Remove(jsRQTreeSelected);
                        // When the first root rule has no children left, it is set enabled again.
                        if (ActiveDocRep.CheckIMRules.Any() &&
                            !ActiveDocRep.CheckIMRules.First().Children.Any())
                            ActiveDocRep.CheckIMRules.First().IsEnabled = true;
                        // The reports export button stays enabled only while CheckIMReportsDict
                        // still holds any reports.
                        ButtonStateProvider.ButtonState.ButtonReportsExportEnabled = ActiveDocRep.CheckIMReportsDict.Any();
                        UpdateRulesNumbering(ActiveDocRep.CheckIMRules);
                        Initializer.SetDocumentChangedByCheckIMPanels();
                    }
                }
            }
        }

        private void ButtonRulesImport_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep == null)
                return;
            var openFileDialog = new Microsoft.Win32.OpenFileDialog()
            {
                Title = "Выберите JSON-файл, из которого произойдет импорт правил...",
                FileName = string.Empty,
                DefaultExt = ".ifc",
                Filter = string.Format("JSON files ({0})|*{0}", ".json"),
                Multiselect = false
            };
            bool? dialogResult = openFileDialog.ShowDialog();
            // Only an explicit false result from the dialog cancels the import.
            if (dialogResult == false)
                return;
            ReadRulesFromFile(openFileDialog.FileName);
            // Renumbering after the import records each changed number in renamedRulesNumbering.
            // RepairInputSetCheckGuids then uses those pairs to update references between rules.
            Dictionary<string, string> renamedRulesNumbering = new Dictionary<string, string>();
            UpdateRulesNumbering(ActiveDocRep.CheckIMRules, null, renamedRulesNumbering);
            RepairInputSetCheckGuids(renamedRulesNumbering);
            Initializer.SetDocumentChangedByCheckIMPanels();
        }
        #endregion
    }
}
