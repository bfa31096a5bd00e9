/*
 * Builds the rule-checking panel: a WPF control, hosted inside a Windows Forms wrapper, that edits
 * a tree of checking rules for the active document. The constructor fills the lookup tables the
 * panel works from, each mapping an internal key to its localized display text, and then
 * subscribes to application-wide document, command and theme events. Most state is not kept in
 * this class. The active document record, the last focused control and the report selections all
 * live in the shared `Initializer.CheckIMSharedPanelsData`, so every panel reading it sees the
 * same values. While the control is loaded, a hook on its window message procedure answers
 * keyboard dialog-code queries and runs the tab activation actions on each paint. The toolbar
 * handlers change the rule tree, renumber it and mark the document as changed, and saving the
 * document writes the rules and reports back.
 */
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Graphics;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.ApplicationServices;
using DalmeDex;
using DalmeDex.IFC;
using DalmeDex.TransientGraphics;
using DalmeDex.ButtonStates;
using NetC3D.Visualizer;
using Interop = System.Windows.Forms.Integration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Security.Policy;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Win32;
using Newtonsoft.Json;
using BelneNor;
using Tasks = System.Threading.Tasks;
using Process = System.Diagnostics.Process;
using Utils = DalmeDex.Utils;

namespace McCheckIM
{
    /// <summary>
    /// Логика взаимодействия для CheckIMWindow.xaml
    /// </summary>
    public partial class CheckIMWindow : UserControl
    {
        HwndSource m_hwndSource;
        /// <summary>
        /// Window message ids compared in `ChildHwndSourceHook`. They are readonly instance fields,
        /// so they can only be assigned in the constructor, which does so on its first line.
        /// </summary>
        readonly int WM_GETDLGCODE;
        readonly int WM_PAINT;
        /// <summary>
        /// These names are plain strings matched at run time, so a mismatch with the name they
        /// stand for is not caught by the compiler.
        /// </summary>
        const string TEXTBOX_PARAMETER_NAME = "textBoxParameter";
        const string COMBOBOX_PARAMETER_NAME = "comboBoxParameter";
        const string DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_PROPERTY_NAME = "dataGridCellTextBoxWithComboBoxProperty";
        const string DATAGRIDCELL_TEXTBOX_WITH_COMBOBOX_VALUE_NAME = "dataGridCellTextBoxWithComboBoxValue";
        const string STYLE_COMBOBOX_ITEM_PROPERTY_NAME_OR_PROPERTY_VALUE_WITH_IMAGE_NAME = "styleComboBoxItemPropertyNameOrPropertyValueWithImage";

        /// <summary>
        /// `bool.ToString()` yields "True" and "False", the same strings used as keys in
        /// `m_parameterResultTypes`. These properties therefore give those keys without writing the
        /// literals out.
        /// </summary>
        string TRUE => true.ToString();
        string FALSE => false.ToString();

        internal Grid grid;

        internal Button buttonFolderAdd;
        internal Button buttonRuleAdd;
        internal Button buttonDelete;
        internal Button buttonRulesImport;
        internal Button buttonRulesExport;

        internal Button buttonStart;
        internal Button buttonReportsExport;
        internal Button buttonReport;
        internal Button buttonHelp;

        internal TreeView treeView;

        internal System.Windows.Shapes.Rectangle selectionBrushSwitcher;

        bool m_isTabActivated;

        /// <summary>
        /// The Windows Forms host passed to the constructor. `Utils.GetTabVisibility` reads it to
        /// decide whether the panel's tab is showing.
        /// </summary>
        System.Windows.Forms.UserControl m_panelWrapper;
        RuleClasses.JsRuleQuery m_createdJsRuleQuery; //правило, добавленное через контекстное меню грида комбо-бокса значения в дереве правил 
        ScrollViewer m_treeViewScrollViewer;

        public System.Windows.Forms.UserControl PanelWrapper => m_panelWrapper;

        /// <summary>
        /// Pass-through to shared data, so assigning it here also changes the active document seen
        /// by the other panels. Null means no document is bound, and most handlers return early in
        /// that case.
        /// </summary>
        public DocRep ActiveDocRep
        {
            get
            {
                return Initializer.CheckIMSharedPanelsData.ActiveDocRep;
            }
            set
            {
                Initializer.CheckIMSharedPanelsData.ActiveDocRep = value;
            }
        }

        public Dictionary<string, RuleClasses.JsRuleQueryTemplate> CheckingRulesTemplateMapping => Initializer.CheckIMSharedPanelsData.CheckingRulesTemplateMapping;

        /// <summary>
        /// Shared across panels. `GlobalEvents_CommandEnded` uses it to give keyboard focus back
        /// after a document change.
        /// </summary>
        Control LastKeyboardFocusedControl
        {
            get
            {
                return Initializer.CheckIMSharedPanelsData.LastKeyboardFocusedControl;
            }
            set
            {
                Initializer.CheckIMSharedPanelsData.LastKeyboardFocusedControl = value;
            }
        }

        Dictionary<string, List<ReportClasses.JsReportCheckEntry>> ReportCheckEntriesSelection => Initializer.CheckIMSharedPanelsData.ReportCheckEntriesSelection;

        bool m_isDocumentActivationInProgress;
        public bool IsDocumentActivationInProgress => m_isDocumentActivationInProgress;

        bool m_isTabActivationInProgress;
        public bool IsTabActivationInProgress => m_isTabActivationInProgress;

        bool m_isComboBoxInputSetInitializing;
        public bool IsComboBoxInputSetInitializing => m_isComboBoxInputSetInitializing;

        Point m_startDragPoint;
        RuleClasses.JsRuleQuery m_jsRQDragged;

        /// <summary>
        /// Keys are the internal comparator names and values are the display texts. The symbol keys
        /// map to themselves, while List and Formula map to localized resource strings.
        /// </summary>
        Dictionary<string, string> m_comparators;
        public Dictionary<string, string> Comparators => m_comparators;

        Dictionary<string, string> m_parameterNumericComparators;
        public Dictionary<string, string> ParameterNumericComparators => m_parameterNumericComparators;

        /// <summary>
        /// Turns a numeric mode name into its enum integer. Unlike the display table above it has
        /// no Formula key, so Formula can't be converted through this table.
        /// </summary>
        Dictionary<string, int> m_numericCompareModeEnumMapping;
        Dictionary<string, string> m_parameterStringComparators;
        public Dictionary<string, string> ParameterStringComparators => m_parameterStringComparators;

        Dictionary<string, int> m_stringCompareModeEnumMapping;

        /// <summary>
        /// Numeric modes that take one operand. The four InRange modes and Formula are left out, so
        /// any mode not in this set needs more than a single value.
        /// </summary>
        HashSet<int> m_singleValueNumericCompareModes;

        Dictionary<string, string> m_parameterResultTypes;
        public Dictionary<string, string> ParameterResultTypes => m_parameterResultTypes;

        List<string> m_parameterAxes;
        public List<string> ParameterAxes => m_parameterAxes;

        Dictionary<string, string> m_inputSetSource;
        public Dictionary<string, string> InputSetSource => m_inputSetSource;

        Dictionary<string, string> m_selectSource;
        public Dictionary<string, string> SelectSource => m_selectSource;

        Dictionary<string, string> m_whichSource;
        public Dictionary<string, string> WhichSource => m_whichSource;

        Dictionary<string, string> m_setOperations;
        public Dictionary<string, string> SetOperations => m_setOperations;

        McTransientGraphics m_transientGraphics;

        bool m_isDropDownOpen;

        /// <summary>
        /// Fixed sets of string keys filled once in the constructor. A HashSet keeps membership
        /// tests constant-time and collapses duplicates.
        /// </summary>
        HashSet<string> m_checksWithoutNotIfcObjectModels;
        HashSet<string> m_checksWithPlacementVisualization;

        List<RuleClasses.JsRuleQuery> m_checkedRules;

        /// <summary>
        /// Nullable, so each flag can be true, false or unset.
        /// </summary>
        bool? m_checkFlagIfc;
        bool? m_checkFlagFlat;
        bool? m_checkFlagOther;

        string m_currentFilterTextLower;

        bool m_isTextBoxParameterNameTextChangedByComboBox;
        System.Windows.Forms.Timer m_textBoxParameterNameTextChangedTimer;

        HashSet<McObjectId> m_docWithAppendedObjectIds;
        public HashSet<McObjectId> DocWithAppendedObjectIds => m_docWithAppendedObjectIds;

        List<McProperties.PropertyType> m_propertyTypes;

        byte[] m_wireFramePlugByteArray;
        List<string> m_polyline3dStringsPlug;
        byte[] m_solidPlugByteArray;
        
        /// <summary>
        /// All lookup tables are filled before `InitializeComponent` runs, so they already exist
        /// when the XAML content is built. The event subscriptions come last, after the wrapper and
        /// the Loaded/Unloaded handlers are in place.
        /// </summary>
        public CheckIMWindow(System.Windows.Forms.UserControl panelWrapper)
        {
            WM_GETDLGCODE = 0x0087; WM_PAINT = 0x000F;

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

            // Each key is produced by `ToString()` on the enum, e.g.
            // `NumericCompareMode.LessStrictly` gives "LessStrictly". That same string finds its
            // display text here and its integer in `m_numericCompareModeEnumMapping`, so a mode
            // can round-trip between the enum, its stored name and its label.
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
                { NumericCompareMode.Formula.ToString(), Properties.Resources.IDS_COMPARATOR_FORMULA },
            };
            m_numericCompareModeEnumMapping = new Dictionary<string, int>
            {
                { NumericCompareMode.EqualsToLeftLimit.ToString(), (int)NumericCompareMode.EqualsToLeftLimit },
                { NumericCompareMode.NotEqualsToLeftLimit.ToString(), (int)NumericCompareMode.NotEqualsToLeftLimit },
                { NumericCompareMode.LessStrictly.ToString(), (int)NumericCompareMode.LessStrictly },
                { NumericCompareMode.LessNotStrictly.ToString(), (int)NumericCompareMode.LessNotStrictly },
                { NumericCompareMode.GreaterStrictly.ToString(), (int)NumericCompareMode.GreaterStrictly },
                { NumericCompareMode.GreaterNotStrictly.ToString(), (int)NumericCompareMode.GreaterNotStrictly },
                { NumericCompareMode.InRangeBothStrictly.ToString(), (int)NumericCompareMode.InRangeBothStrictly },
                { NumericCompareMode.InRangeBothNotStrictly.ToString(), (int)NumericCompareMode.InRangeBothNotStrictly },
                { NumericCompareMode.InRangeLeftStrictlyRightNotStrictly.ToString(), (int)NumericCompareMode.InRangeLeftStrictlyRightNotStrictly },
                { NumericCompareMode.InRangeLeftNotStrictlyRightStrictly.ToString(), (int)NumericCompareMode.InRangeLeftNotStrictlyRightStrictly },
                { NumericCompareMode.InList.ToString(), (int)NumericCompareMode.InList },
                { NumericCompareMode.NotInList.ToString(), (int)NumericCompareMode.NotInList }
            };

            // String modes use the same pattern as the numeric ones: the enum name is the key in
            // both the display table and the integer table. Regex is shown as the literal "Regex"
            // rather than a resource string.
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
                { StringCompareMode.Equals.ToString(), (int)StringCompareMode.Equals },
                { StringCompareMode.NotEquals.ToString(), (int)StringCompareMode.NotEquals },
                { StringCompareMode.InList.ToString(), (int)StringCompareMode.InList },
                { StringCompareMode.NotInList.ToString(), (int)StringCompareMode.NotInList },
                { StringCompareMode.Regex.ToString(), (int)StringCompareMode.Regex }
            };

            m_singleValueNumericCompareModes = new HashSet<int>
            {
                (int)NumericCompareMode.EqualsToLeftLimit,
                (int)NumericCompareMode.NotEqualsToLeftLimit,
                (int)NumericCompareMode.LessStrictly,
                (int)NumericCompareMode.LessNotStrictly,
                (int)NumericCompareMode.GreaterStrictly,
                (int)NumericCompareMode.GreaterNotStrictly,
                (int)NumericCompareMode.InList,
                (int)NumericCompareMode.NotInList
            };

            // The keys "True" and "False" are the same strings returned by the `TRUE` and `FALSE`
            // properties.
            m_parameterResultTypes = new Dictionary<string, string>
            {
                { "Any", Properties.Resources.IDS_ANY },
                { "True", Properties.Resources.IDS_TRUE },
                { "False", Properties.Resources.IDS_FALSE }
            };

            m_parameterAxes = new List<string>()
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

            // Display labels for set operations combining a left and a right object set.
            // Difference is the left set with the right subtracted, and Complement is relative to
            // the left set.
            m_setOperations = new Dictionary<string, string>
            {
                { "OnlyLeft", Properties.Resources.IDS_ONLY_LEFT },
                { "OnlyRight", Properties.Resources.IDS_ONLY_RIGHT },
                { "Union", Properties.Resources.IDS_UNION },
                { "Intersection", Properties.Resources.IDS_INTERSECTION },
                { "Difference", Properties.Resources.IDS_DIFFERENCE_RIGHT_SUBTRACTED_FROM_LEFT },
                { "SymmetricDifference", Properties.Resources.IDS_SYMMETRIC_DIFFERENCE },
                { "Complement", Properties.Resources.IDS_COMPLEMENT_TO_LEFT }
            };

            m_transientGraphics = new McTransientGraphics();

            m_checksWithoutNotIfcObjectModels = new HashSet<string> {
            "GroupAttributeSum",
            "ObjectsCountInGroup",
            "ValueOfNumericAttribute",
            "ValueOfStringAttribute",
            "Condition",
            "AngleBetweenObjectsAxes",
            "DistanceBetweenObjectsAxes",
            "AttributeNumberingSequence",
            "RelContainedIn",
            "Select" };
            m_checksWithPlacementVisualization = new HashSet<string> {
            "PointOnLine",
            "ObjectPointInObject",
            "AngleBetweenObjectsAxes",
            "DistanceBetweenObjectsAxes"};

            m_docWithAppendedObjectIds = new HashSet<McObjectId>();

            m_propertyTypes = new List<McProperties.PropertyType>()
            {
                McProperties.PropertyType.MC_DOUBLE,
                McProperties.PropertyType.MC_INT32,
                McProperties.PropertyType.MC_STRING,
                McProperties.PropertyType.MC_GEOMETRY_POINT,
                McProperties.PropertyType.MC_GEOMETRY_VECTOR,
                McProperties.PropertyType.MC_DATETIME
            };

            // `m_panelWrapper` is assigned after `InitializeComponent`, so it is still null while
            // the XAML content is being constructed.
            InitializeComponent();
            m_panelWrapper = panelWrapper;
            this.Loaded += CheckIMWindow_Loaded;
            this.Unloaded += CheckIMWindow_Unloaded;

            // Every subscription below is to a static application event. The handlers therefore
            // fire for any document, which is why each one checks `ActiveDocRep` or the document
            // id itself.
            GlobalEvents.ActivateDocument += GlobalEvents_ActivateDocument;
            GlobalEvents.ChangesCompleted += GlobalEvents_ChangesCompleted;
            GlobalEvents.SaveDocument += GlobalEvents_SaveDocument;
            GlobalEvents.CommandEnded += GlobalEvents_CommandEnded;
            GlobalEvents.CloseDocument += GlobalEvents_CloseDocument;
            GlobalEvents.CustomEvent += GlobalEvents_CustomEvent;
            DalmeDex.Initializer.IfcPanelInstance.InitCheckIMPanelVisibilityTest += IfcPanelInstance_InitCheckIMPanelVisibilityTest;
            DalmeDex.Initializer.IfcPanelInstance.InitPropertyValuesDropdownSourceUpdate += IfcPanelInstance_InitPropertyValuesDropdownSourceUpdate;
        }

        void GlobalEvents_ActivateDocument(object sender, DocumentEventArgs e)
        {
            // Exceptions are logged and swallowed here, so a failure in the activation actions
            // does not propagate back into the application's event dispatch.
            try
            {
                RunActivateDocumentActions();
            }
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }
        }

        void GlobalEvents_ChangesCompleted(object sender, ChangesEventsArgs e)
        {
            try
            {
                // Nothing is recorded when no document record is bound or when it has no
                // `AppendedObjectIds` collection.
                if (e == null || ActiveDocRep == null || ActiveDocRep.AppendedObjectIds == null)
                {
                    return;
                }

                // `getAppended` may return null; in that case no ids are added, but
                // `ProcessAppendedObjects` still runs.
                McObjectId[] appendedObjectIds = e.getAppended();
                if (appendedObjectIds != null)
                {
                    foreach (McObjectId id in appendedObjectIds)
                    {
                        ActiveDocRep.AppendedObjectIds.Add(id);
                    }
                }

                ProcessAppendedObjects();
            }
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }
        }

        void GlobalEvents_SaveDocument(object sender, DocumentEventArgs e)
        {
            try
            {
                // Rules are written before reports. The changed flag is cleared only after both
                // writes succeed, because an exception skips the clear and leaves the document
                // marked as changed.
                WriteRulesToDocument();
                WriteReportsToDocument();
                if (ActiveDocRep != null)
                {
                    ActiveDocRep.IsDocumentChangedByCheckIMPanels = false;
                }
            }
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }
        }

        void GlobalEvents_CommandEnded(object sender, StringEventArgs e)
        {
            try
            {
                // Focus is restored only when the tab is visible, a focused control was recorded,
                // and the ended command's name equals "DocumentChanged". Both sides are
                // lowercased, so the match ignores case.
                if (Utils.GetTabVisibility(m_panelWrapper) && e.Value != null && e.Value.ToLower() == "DocumentChanged".ToLower() && LastKeyboardFocusedControl != null)
                {
                    // Queued at Loaded priority, which is below Render, so focus is set after
                    // pending layout and rendering work instead of inside the event.
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        Keyboard.Focus(LastKeyboardFocusedControl);
                    }), DispatcherPriority.Loaded);
                }
            }
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }
        }

        void GlobalEvents_CloseDocument(object sender, DocumentEventArgs e)
        {
            try
            {
                // Reacts only when the closing document is the active one, judged by matching ids.
                // Closing a background document leaves the panel untouched.
                if (e == null || e.Document == null || McDocumentsManager.ActiveDoc == null || e.Document.ID != McDocumentsManager.ActiveDoc.ID)
                {
                    return;
                }

                if (treeView != null)
                {
                    treeView.ItemsSource = null;
                }
                // Clears the shared report collection as a whole, not only the entries belonging
                // to the closed document.
                Initializer.CheckIMSharedPanelsData.Reports.Clear();

                // Because of the guard above, `ActiveDoc.ID` equals the closing document's id
                // here. Its record is dropped from `DocReps` before `ActiveDocRep` is set to null.
                Initializer.DocReps.Remove(McDocumentsManager.ActiveDoc.ID);
                ActiveDocRep = null;

                // Every toolbar button is disabled, since no document is bound until another
                // activation sets `ActiveDocRep` again.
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
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }
        }

        void GlobalEvents_CustomEvent(object sender, CustomEventEventArgs e)
        {
            try
            {
                // A null `e` would throw here and be logged by the catch. Only the theme-finished
                // event refreshes the button icons.
                if (e.Event == CustomEventEventArgs.CustomEventEnum.ChangeThemeFinished)
                {
                    ButtonStateProvider.ButtonState.UpdateIconsByTheme();
                }
            }
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }
        }

        void CheckIMWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The source is looked up only while the field is null. Unloaded resets it to null, so
            // the next Loaded looks it up and hooks it again.
            if (m_hwndSource == null)
                m_hwndSource = (HwndSource)PresentationSource.FromVisual(sender as Visual);

            if (m_hwndSource != null) m_hwndSource.AddHook(ChildHwndSourceHook);

            // An empty synchronous invoke at Normal priority makes the dispatcher process
            // operations already queued at that priority or higher before this handler returns.
            Dispatcher.Invoke(() => { }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Removing the hook is required: without it a stale window source would keep calling into
        /// this control after it leaves the visual tree.
        /// </summary>
        void CheckIMWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_hwndSource != null) m_hwndSource.RemoveHook(ChildHwndSourceHook);
            m_hwndSource = null;
        }

        IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // When keyboard focus is inside the control, the hook answers the dialog-code query
            // with a fixed code and marks it handled, so the host's default answer is skipped.
            // With focus elsewhere it returns zero and leaves `handled` false, so the host answers
            // normally.
            if (msg == WM_GETDLGCODE)
            {
                if (this.IsKeyboardFocusWithin)
                {
                    handled = true;
                    return new IntPtr(0x008D);
                }
            }
            else if (msg == WM_PAINT)
            {
                // Runs on every paint message while the hook is installed. `handled` is left false
                // and zero returned, so painting itself proceeds normally.
                RunActivateTabActions();
            }

            return IntPtr.Zero;
        }

        public void ButtonFolderAdd_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep == null)
            {
                return;
            }

            // The new folder's parent is the selected item if that item is a folder, otherwise the
            // selected item's parent. With nothing selected, the folder is inserted only when the
            // tree has exactly one top-level item, the root.
            RuleClasses.JsRuleQuery jsRQ = new RuleClasses.JsRuleQuery() { IsFolder = true };
            if (treeView.SelectedItem is RuleClasses.JsRuleQuery selectedRQ)
            {
                RuleClasses.JsRuleQuery parentRQ = selectedRQ.IsFolder ? selectedRQ : selectedRQ.Parent;
                // A null parent means a non-folder item with no parent is selected; in that case
                // nothing is inserted.
                if (parentRQ != null)
                {
                    InsertRuleOrFolder(jsRQ, parentRQ);
                    selectedRQ.IsExpanded = true;
                }
            }
            else if (treeView.ItemsSource is ObservableCollection<RuleClasses.JsRuleQuery> rules)
            {
                if (rules.Count == 1)
                {
                    RuleClasses.JsRuleQuery rootRQ = rules.First();
                    InsertRuleOrFolder(jsRQ, rootRQ);
                    rootRQ.IsExpanded = true;
                }
            }

            // Selection, renumbering and the changed flag run whether or not an insertion happened
            // above.
            jsRQ.IsSelected = true;
            UpdateRulesNumbering(ActiveDocRep.CheckIMRules, null, null);
            Initializer.SetDocumentChangedByCheckIMPanels();

            // Edit mode is deferred until this handler has returned, at Send, the highest
            // priority, so the selection set above takes effect before the folder name becomes
            // editable.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                jsRQ.IsFolderEditMode = true;
            }), DispatcherPriority.Send);
        }

        public void ButtonRuleAdd_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep == null)
            {
                return;
            }

            // Unlike folder add, the new rule goes directly under the selected item whether that
            // item is a folder or a rule. The root fallback applies only when nothing is selected
            // and there is exactly one top-level item.
            RuleClasses.JsRuleQuery jsRQ = new RuleClasses.JsRuleQuery();
            if (treeView.SelectedItem is RuleClasses.JsRuleQuery selectedRQ)
            {
                InsertRuleOrFolder(jsRQ, selectedRQ);
                selectedRQ.IsExpanded = true;
            }
            else if (treeView.ItemsSource is ObservableCollection<RuleClasses.JsRuleQuery> rules)
            {
                if (rules.Count == 1)
                {
                    RuleClasses.JsRuleQuery rootRQ = rules.First();
                    InsertRuleOrFolder(jsRQ, rootRQ);
                    rootRQ.IsExpanded = true;
                }
            }

            jsRQ.IsSelected = true;
            // Here edit mode is set immediately, with no dispatcher deferral as in folder add.
            jsRQ.IsRuleEditMode = true;
            UpdateRulesNumbering(ActiveDocRep.CheckIMRules, null, null);
            Initializer.SetDocumentChangedByCheckIMPanels();
        }

        public void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep == null)
            {
                return;
            }

            // Only items with a parent can be deleted, so the root of the tree is never removed by
            // this button.
            if (treeView.SelectedItem is RuleClasses.JsRuleQuery jsRQ && jsRQ.Parent != null)
            {
                ObservableCollection<RuleClasses.JsRuleQuery> siblings = jsRQ.Parent.Children;
                if (siblings != null)
                {
                    // Removal actions run first for each rule that `GetAllRules` yields from the
                    // item's children, then for the item itself, and only then is the item
                    // detached from its parent's `Children`.
                    foreach (RuleClasses.JsRuleQuery childRQ in Initializer.CheckIMSharedPanelsData.GetAllRules(jsRQ.Children))
                    {
                        RunRemoveRuleActions(childRQ);
                    }
                    RunRemoveRuleActions(jsRQ);
                    siblings.Remove(jsRQ);

                    // If the tree still has a root but that root has no children left, the root is
                    // set back to enabled.
                    if (ActiveDocRep.CheckIMRules.Any() && !ActiveDocRep.CheckIMRules.First().Children.Any())
                    {
                        ActiveDocRep.CheckIMRules.First().IsEnabled = true;
                    }

                    // The export button state is recomputed after the removal actions, enabling it
                    // only while `CheckIMReportsDict` still has entries.
                    ButtonStateProvider.ButtonState.ButtonReportsExportEnabled = ActiveDocRep.CheckIMReportsDict.Any();
                    UpdateRulesNumbering(ActiveDocRep.CheckIMRules, null, null);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }
    }
}
