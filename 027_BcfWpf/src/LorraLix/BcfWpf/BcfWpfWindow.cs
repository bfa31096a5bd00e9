/*
 * Implements a WPF panel that shows BCF issue files as a tree of files, topics and comments with
 * viewpoint thumbnails, and talks to the hosting application only through the BcfPanApi_* events
 * and public methods. Each host document gets a BcfDocRep holding its BCF collection and a map
 * from temp file paths to stored identifiers. Activating a document loads that document's BCFs,
 * and deactivating, saving or closing it persists or discards that state. Editing a topic or
 * comment keeps the original in StoredTopic or StoredComment, so Enter or OK commits the edit and
 * Escape or Cancel restores the original. Every change ends in RunBcfChangedActions, which marks
 * the BCF for writing and tells the host the document is dirty. Saving writes each dirty BCF
 * through its adapter to its temp file and hands the file back to the host.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Microsoft.Win32;
using BcfWpf;

namespace LorraLix.BcfWpf
{
    /// <summary>
    /// Interaktionslogik für BCfWpfWindow.xaml
    /// </summary>
    public partial class BcfWpfWindow : UserControl, INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// Represents PanelActivatedEventHandler delegate.
        /// </summary>
        public delegate void PanelActivatedEventHandler();

        /// <summary>
        /// Represents ApplyViewpointEventHandler delegate.
        /// </summary>
        /// <param name="viewpoint"></param>
        public delegate void ApplyViewpointEventHandler(BcfElementClasses.CustomViewpoint viewpoint);
        /// <summary>
        /// Represents CreateViewpointEventHandler delegate.
        /// </summary>
        /// <param name="visibleComponents"></param>
        /// <param name="notVisibleComponents"></param>
        public delegate void CreateViewpointEventHandler(ref Dictionary<string, Dictionary<byte, HashSet<string>>> visibleComponents, ref HashSet<string> notVisibleComponents);
        /// <summary>
        /// Represents ShowNotificationEventHandler delegate.
        /// </summary>
        /// <param name="text"></param>
        public delegate void ShowNotificationEventHandler(string text);
        /// <summary>
        /// Represents GetImportedIfcPathsEventHandler delegate.
        /// </summary>
        /// <returns></returns>
        public delegate List<string> GetImportedIfcPathsEventHandler();
        /// <summary>
        /// Represents WriteDataToDocumentHandler delegate.
        /// </summary>
        /// <param name="documentGuid"></param>
        /// <param name="dataIdentifier"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public delegate bool WriteDataToDocumentHandler(object documentIdentifier, object dataIdentifier, object data);
        /// <summary>
        /// Represents WriteDataFromExternalFileToDocumentHandler delegate.
        /// </summary>
        /// <param name="externalFileName"></param>
        /// <param name="documentGuid"></param>
        /// <param name="dataIdentifier"></param>
        /// <returns></returns>
        public delegate bool WriteDataFromExternalFileToDocumentHandler(string externalFileName, object documentIdentifier, object dataIdentifier);
        /// <summary>
        /// Represents ReadDataFromDocumentToExternalFileHandler delegate.
        /// </summary>
        /// <param name="documentGuid"></param>
        /// <param name="dataIdentifier"></param>
        /// <param name="externalFileName"></param>
        /// <returns></returns>
        public delegate bool ReadDataFromDocumentToExternalFileHandler(object documentIdentifier, string dataIdentifier, string externalFileName);
        /// <summary>
        /// Represents WriteBcfFileIdentifiersToDocumentHandler delegate.
        /// </summary>
        /// <param name="documentGuid"></param>
        /// <param name="dataIdentifier"></param>
        /// <param name="bcfFileIdentifiers"></param>
        /// <returns></returns>
        public delegate bool WriteBcfFileIdentifiersToDocumentHandler(object documentIdentifier, object dataIdentifier, List<string> bcfFileIdentifiers);
        /// <summary>
        /// Represents ReadBcfFileIdentifiersFromDocumentHandler delegate.
        /// </summary>
        /// <param name="documentIdentifier"></param>
        /// <param name="dataIdentifier"></param>
        /// <param name="bcfFileIdentifiers"></param>
        /// <returns></returns>
        public delegate bool ReadBcfFileIdentifiersFromDocumentHandler(object documentIdentifier, object dataIdentifier, out List<string> bcfFileIdentifiers);
        /// <summary>
        /// Represents GetByteRepresentedScreenshotHandler delegate.
        /// </summary>
        /// <returns></returns>
        public delegate byte[] GetByteRepresentedScreenshotHandler();
        /// <summary>
        /// Represents GetCameraHandler delegate.
        /// </summary>
        /// <returns></returns>
        public delegate bool GetCameraHandler(out Point3D eye, out Point3D target, out Vector3D up, out bool isPerspective, out double scaleOrAngle);
        /// <summary>
        /// Represents GetActiveSheetNameHandler delegate.
        /// </summary>
        /// <returns></returns>
        public delegate string GetActiveSheetNameHandler();
        /// <summary>
        /// Represents ChangedHandler delegate.
        /// </summary>
        public delegate void ChangedHandler();
        /// <summary>
        /// Represents InitSaveDocumentHandler delegate.
        /// </summary>
        public delegate void InitSaveDocumentHandler();
        /// <summary>
        /// Represents HelpHandler delegate.
        /// </summary>
        public delegate void HelpHandler();

        /// <summary>
        /// Notifies about making an active custom bcf panel.
        /// </summary>
        public event PanelActivatedEventHandler BcfPanApi_ActivatePanel;

        /// <summary>
        /// Notifies about making a bcf viewpoint.
        /// </summary>
        public event ApplyViewpointEventHandler BcfPanApi_ApplyViewpoint;
        /// <summary>
        /// Notifies about taking a bcf viewpoint.
        /// </summary>
        public event CreateViewpointEventHandler BcfPanApi_CreateViewpoint;
        /// <summary>
        /// Notifies about showing a notification.
        /// </summary>
        public event ShowNotificationEventHandler BcfPanApi_ShowNotification;
        /// <summary>
        /// Returns imported ifc paths.
        /// </summary>
        public event GetImportedIfcPathsEventHandler BcfPanApi_GetImportedIfcPaths;
        /// <summary>
        /// Notifies about writing data to a document.
        /// </summary>
        public event WriteDataToDocumentHandler BcfPanApi_WriteDataToDocument;
        /// <summary>
        /// Notifies about writing data from a external file to a document.
        /// </summary>
        public event WriteDataFromExternalFileToDocumentHandler BcfPanApi_WriteDataFromExternalFileToDocument;
        /// <summary>
        /// Notifies about reading data from a document to a external file.
        /// </summary>
        public event ReadDataFromDocumentToExternalFileHandler BcfPanApi_ReadDataFromDocumentToExternalFile;
        /// <summary>
        /// Notifies about writing a bcf file identifiers to a document.
        /// </summary>
        public event WriteBcfFileIdentifiersToDocumentHandler BcfPanApi_WriteBcfFileIdentifiersToDocument;
        /// <summary>
        /// Notifies about reading a bcf file identifiers from a document.
        /// </summary>
        public event ReadBcfFileIdentifiersFromDocumentHandler BcfPanApi_ReadBcfFileIdentifiersFromDocument;
        /// <summary>
        /// Notifies about creating a screenshot of a model.
        /// </summary>
        public event GetByteRepresentedScreenshotHandler BcfPanApi_GetByteRepresentedScreenshot;
        /// <summary>
        /// Notifies about getting a camera.
        /// </summary>
        public event GetCameraHandler BcfPanApi_GetCamera;
        /// <summary>
        /// Notifies about getting a name of an active sheet.
        /// </summary>
        public event GetActiveSheetNameHandler BcfPanApi_GetActiveSheetName;
        /// <summary>
        /// Notifies about detecting a changed document.
        /// </summary>
        public event ChangedHandler BcfPanApi_Changed;
        /// <summary>
        /// Notifies about saving a document.
        /// </summary>
        public event InitSaveDocumentHandler BcfPanApi_InitSaveDocument;
        /// <summary>
        /// Notifies about showing help.
        /// </summary>
        public event HelpHandler BcfPanApi_Help;

        #endregion
        #region WinAPI

        /// <summary>
        /// Win32 WM_GETDLGCODE result flags. The hook ORs several of them together to tell the
        /// hosting dialog manager which keys the focused WPF content wants to handle itself.
        /// </summary>
        [Flags]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Pending>")]
        private enum m_DLGCODE : uint
        {
            None = 0,
            DLGC_WANTARROWS = 0x0001,
            DLGC_WANTTAB = 0x0002,
            DLGC_WANTALLKEYS = 0x0004,
            DLGC_HASSETSEL = 0x0008,
            DLGC_WANTCHARS = 0x0080
        }

        /// <summary>
        /// Win32 message id for WM_GETDLGCODE. The hook compares incoming messages against it to
        /// decide whether to claim keyboard input.
        /// </summary>
        private readonly int WM_GETDLGCODE = 0x0087;
        /// <summary>
        /// Win32 message id for WM_PAINT. The hook uses it only as a signal that the hosting window
        /// is about to be shown.
        /// </summary>
        private readonly int WM_PAINT = 0x000F;

        /// <summary>
        /// Window-procedure hook added to the HwndSource in BcfWpfWindow_Loaded and removed in
        /// BcfWpfWindow_Unloaded. It returns IntPtr.Zero and leaves handled false for every message
        /// it does not claim, so default processing continues for those messages.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0049:Simplify Names", Justification = "<Pending>")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S1244:Floating point numbers should not be tested for equality", Justification = "<Pending>")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        private IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // WM_GETDLGCODE is claimed only while keyboard focus is inside this control. Outside
            // it, the host keeps its normal tab and arrow navigation.
            if (msg == WM_GETDLGCODE)
            {
                // Lets custom controls with their own internal keyboard selection (like tab controls) work
                // since the selection rectangle in hosted forms doesn't seem to work.
                if (IsKeyboardFocusWithin)
                {
                    // Setting handled stops further hooks and the default window procedure from
                    // overriding the returned flag set.
                    handled = true;
                    // The combined value is 0x0001 | 0x0004 | 0x0008 | 0x0080 = 0x008D.
                    // DLGC_WANTTAB is not part of the set.
                    return new IntPtr((uint)(m_DLGCODE.DLGC_WANTARROWS | m_DLGCODE.DLGC_WANTALLKEYS | m_DLGCODE.DLGC_HASSETSEL | m_DLGCODE.DLGC_WANTCHARS));
                }
            }
            else if (msg == WM_PAINT)
            {
                // Before showing itself a control always sends some child controls WM_PAINT.
                // This we utilize to check a new window made active.
                BcfPanApi_ActivatePanel?.Invoke();
            }

            // Zero is the result for unhandled messages and for WM_GETDLGCODE while focus is
            // elsewhere.
            return IntPtr.Zero;
        }

        #endregion

        /// <summary>
        /// Accepted import extensions. BcfPanApi_ImportBcf compares them exactly, so a file ending
        /// in ".BCF" in upper case is ignored there.
        /// </summary>
        public const string BCF_EXTENSION_WITH_DOT = ".bcf";
        public const string BCFZIP_EXTENSION_WITH_DOT = ".bcfzip";
        /// <summary>
        /// Data identifier under which the list of BCF identifiers is read from and written to the
        /// host document.
        /// </summary>
        private const string BCF_NAME_STORAGE = "BcfNameStorage";
        /// <summary>
        /// Identifiers read from the document that start with this prefix are loaded as changed
        /// BCFs and re-keyed with the dash prefix. On save, a dash identifier is turned back into
        /// its colon form before the write call.
        /// </summary>
        private const string BCF_NAME_PREFIX_COLON = "bcf:";
        /// <summary>
        /// Dash form of the identifier, e.g. "bcf-&lt;guid&gt;". CreateBcf makes new identifiers in
        /// this form, and RemoveBcf prepends a further "-" to mark a BCF for deletion, giving
        /// "-bcf-&lt;guid&gt;".
        /// </summary>
        private const string BCF_NAME_PREFIX_DASH = "bcf-";

        /// <summary>
        /// Divisor applied to host camera eye and target coordinates when capturing a viewpoint.
        /// The capture path is skipped entirely when it is zero.
        /// </summary>
        private double m_platformCoefUnits = 1.0;
        /// <summary>
        /// Passed to every BCF adapter this control constructs, for reading as well as for
        /// creating.
        /// </summary>
        private double m_platformOrtCamScaleCoef = 1.0;
        private double m_platformPerspCamOptimalAngle = 60.0;
        /// <summary>
        /// Shared placeholder tile that lets the user add a viewpoint. IsViewpointForAdding
        /// recognizes it by its empty ID and missing cameras, and the panel loader also by
        /// reference. Edit mode appends it at the end of viewpoint lists, and leaving edit mode
        /// removes it again.
        /// </summary>
        private BcfElementClasses.CustomViewpoint m_viewpointForAdding = new BcfElementClasses.CustomViewpoint();
        /// <summary>
        /// One entry per host document Guid, added on first activation and removed on close.
        /// </summary>
        private List<BcfDocRep> m_docReps = new List<BcfDocRep>();
        /// <summary>
        /// Active document representation. Its BcfCollection is the tree's ItemsSource, and most
        /// editing paths assume it is set.
        /// </summary>
        private BcfDocRep m_aDocRep;
        /// <summary>
        /// Cached presentation source of the hosting window, so the same instance can be unhooked
        /// in BcfWpfWindow_Unloaded.
        /// </summary>
        private System.Windows.Interop.HwndSource m_hwndSource;
        private System.Windows.Forms.UserControl m_panelWrapper;
        /// <summary>
        /// Starts as treeView and is updated on text changes and whenever a control inside this
        /// panel loses keyboard focus.
        /// </summary>
        private Control m_lastKeyboardFocusedControl;
        /// <summary>
        /// Horizontal offset of a topic item relative to its BCF item, measured once by
        /// CalculateIndents. Until then it is -1, and scroll changes do not recompute margins.
        /// </summary>
        private int m_horizontalIndent = -1;
        private ScrollViewer m_scrollViewer;
        private Thickness m_marginTopic;
        private Thickness m_marginComment;
        /// <summary>
        /// Last seen vertical scrollbar visibility. Only a change of it triggers CalculateMargin,
        /// so ordinary scrolling costs nothing.
        /// </summary>
        private Visibility m_verticalScrollBarVisibility = Visibility.Collapsed;
        /// <summary>
        /// Pending missing-IFC warning. Image clicks set it, and
        /// BcfPanApi_ShowNotExistIfcPathsWarning shows it once and clears it.
        /// </summary>
        private string m_notExistIfcFilesWarningText = string.Empty;
        /// <summary>
        /// Set by buttons nested inside a viewpoint image, such as fullscreen, apply selection or
        /// delete, so the enclosing image button's click for the same mouse action is skipped once.
        /// The image click handlers reset it.
        /// </summary>
        private bool m_isClickBottomButton;
        /// <summary>
        /// One-shot flag telling the next GridImagesPanelEdit_Loaded to use the add-to-comment
        /// button layout. It is cleared when consumed.
        /// </summary>
        private bool m_isLoadInitializedByAddToCommentButton;
        /// <summary>
        /// Number of upcoming viewpoint panel loads that should use the delete-button layout.
        /// ButtonDeleteViewpoint_Click sets it and GridImagesPanelEdit_Loaded counts it down.
        /// </summary>
        private int m_isLoadInitializedByDeleteButton;
        /// <summary>
        /// Suppresses change tracking while controls are repopulated by edit-mode swaps.
        /// TreeView_LayoutUpdated clears it after the next layout pass.
        /// </summary>
        private bool m_isIgnoreBcfChangesByControls;
        /// <summary>
        /// While false, TreeViewItem_RequestBringIntoView cancels automatic scrolling. Only
        /// ButtonCreateBcf_Click enables it, for its own duration.
        /// </summary>
        private bool m_isBringIntoViewEnabled;
        public BcfElementClasses.TreeElement m_selectedTE;
        public TreeView LastClickedControl;

        #region Properties

        /// <summary>
        /// Gets active PanelWrapper.
        /// </summary>
        public System.Windows.Forms.UserControl PanelWrapper => m_panelWrapper;

        /// <summary>
        /// Gets last keyboard focused Control.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0049:Simplify Names", Justification = "<Pending>")]
        public Control LastKeyboardFocusedControl
        {
            // Returns the control that most recently had keyboard focus inside the panel, which is
            // treeView before any other control has been focused.
            get
            {
                return m_lastKeyboardFocusedControl;
            }
        }

        /// <summary>
        /// Gets platform coefficient of units.
        /// </summary>
        public double PlatformCoefUnits
        {
            get
            {
                return m_platformCoefUnits;
            }
        }

        /// <summary>
        /// Gets platform coefficient of an orthogonal camera scale.
        /// </summary>
        public double PlatformOrtCamScaleCoef
        {
            get
            {
                return m_platformOrtCamScaleCoef;
            }
        }

        /// <summary>
        /// Gets platform coefficient of an optimal angle of a perspective camera.
        /// </summary>
        public double PlatformPerspCamOptimalAngle
        {
            get
            {
                return m_platformPerspCamOptimalAngle;
            }
        }

        /// <summary>
        /// Gets or sets selected TreeElement (not including sw's Bcf's Treeview).
        /// </summary>
        public BcfElementClasses.TreeElement SelectedTE
        {
            get
            {
                return m_selectedTE;
            }
            // Setting the same non-null element again is a no-op. Setting null always runs and
            // disables the four element buttons. Each accepted value is mirrored into the active
            // BcfDocRep, so reactivating a document restores its selection.
            set
            {
                if (m_selectedTE == null || m_selectedTE != value)
                {
                    m_selectedTE = value;
                    if (m_aDocRep != null)
                    {
                        m_aDocRep.SelectedTreeElement = m_selectedTE;
                    }

                    if (m_selectedTE == null)
                    {
                        BcfButtonStateProvider.ButtonState.ButtonExportBcfEnabled = false;
                        BcfButtonStateProvider.ButtonState.ButtonViewEditEnabled = false;
                        BcfButtonStateProvider.ButtonState.ButtonAddCommentEnabled = false;
                        BcfButtonStateProvider.ButtonState.ButtonDeleteEnabled = false;
                        return;
                    }

                    // A BCF root can only be exported or deleted. Viewing, editing and commenting
                    // apply to topics and comments.
                    if (m_selectedTE is BcfElementClasses.CustomBcf)
                    {
                        BcfButtonStateProvider.ButtonState.ButtonExportBcfEnabled = true;
                        BcfButtonStateProvider.ButtonState.ButtonViewEditEnabled = false;
                        BcfButtonStateProvider.ButtonState.ButtonAddCommentEnabled = false;
                        BcfButtonStateProvider.ButtonState.ButtonDeleteEnabled = true;
                        return;
                    }

                    bool isTopic = m_selectedTE is BcfElementClasses.CustomTopic;
                    bool isComment = m_selectedTE is BcfElementClasses.CustomComment;

                    // An element that already has a stored original is in edit mode, so the
                    // view/edit button is disabled for it.
                    if ((isTopic && ((BcfElementClasses.CustomTopic)m_selectedTE).StoredTopic != null) ||
                        (isComment && ((BcfElementClasses.CustomComment)m_selectedTE).StoredComment != null))
                    {
                        BcfButtonStateProvider.ButtonState.ButtonViewEditEnabled = false;
                    }
                    else
                    {
                        BcfButtonStateProvider.ButtonState.ButtonViewEditEnabled = true;
                    }

                    BcfButtonStateProvider.ButtonState.ButtonExportBcfEnabled = false;
                    BcfButtonStateProvider.ButtonState.ButtonAddCommentEnabled = true;

                    // Delete is enabled only for topics and comments whose IsEditAllow is true.
                    // ButtonDelete_Click additionally checks that the current user is the author.
                    if (((isTopic && ((BcfElementClasses.CustomTopic)m_selectedTE).IsEditAllow) ||
                        (isComment && ((BcfElementClasses.CustomComment)m_selectedTE).IsEditAllow)))
                    {
                        BcfButtonStateProvider.ButtonState.ButtonDeleteEnabled = true;
                    }
                    else
                    {
                        BcfButtonStateProvider.ButtonState.ButtonDeleteEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets values for setting a imagespanel position.
        /// </summary>
        public Thickness MarginTopic
        {
            get
            {
                return m_marginTopic;
            }
            // Right margin used by the topic viewpoint panel. CalculateMargin sets it, and
            // PropertyChanged lets XAML bindings pick up the new value.
            set
            {
                m_marginTopic = value;
                Utils.PropertyChangedNotify(this, () => MarginTopic, PropertyChanged);
            }
        }

        /// <summary>
        /// Gets or sets values for setting a imagespanel position.
        /// </summary>
        public Thickness MarginComment
        {
            get
            {
                return m_marginComment;
            }
            // Same as MarginTopic but for comment items, which sit one indent level deeper.
            set
            {
                m_marginComment = value;
                Utils.PropertyChangedNotify(this, () => MarginComment, PropertyChanged);
            }
        }

        #endregion

        /// <summary>
        /// The unit, orthogonal scale and perspective angle coefficients are stored once and used
        /// for camera conversion and adapter construction. panelWrapper is kept for the
        /// PanelWrapper property.
        /// </summary>
        public BcfWpfWindow([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            System.Windows.Forms.UserControl panelWrapper, double platformCoefUnits, double platformOrtCamScaleCoef, double platformPerspCamOptimalAngle)
        {
            InitializeComponent();
            m_panelWrapper = panelWrapper;
            // Focus tracking needs a non-null starting control before the user has focused
            // anything.
            m_lastKeyboardFocusedControl = treeView;
            m_platformCoefUnits = platformCoefUnits;
            m_platformOrtCamScaleCoef = platformOrtCamScaleCoef;
            m_platformPerspCamOptimalAngle = platformPerspCamOptimalAngle;
            Loaded += BcfWpfWindow_Loaded;
            Unloaded += BcfWpfWindow_Unloaded;
            KeyDown += BcfWpfWindow_KeyDown;

            // The placeholder gets its "add viewpoint" image once, here, and the same instance is
            // reused in every viewpoint list.
            m_viewpointForAdding.SetImageFromBitmap(Properties.Resources.add_viewpoint);
            // Applies the current theme's selection and text brushes before first display.
            RefreshColorResources();
        }

        /// <summary>
        /// Runs on every Loaded event. The presentation source is resolved only once, but the hook
        /// is added each time, which matches the removal done in BcfWpfWindow_Unloaded.
        /// </summary>
        private void BcfWpfWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_hwndSource == null)
            {
                m_hwndSource = PresentationSource.FromVisual(sender as Visual) as System.Windows.Interop.HwndSource;
            }

            if (m_hwndSource != null)
            {
                m_hwndSource.AddHook(ChildHwndSourceHook);
            }

            // Invoking an empty action at Normal priority waits until the dispatcher reaches it,
            // so operations already queued at that priority or higher run before Loaded returns.
            Dispatcher.Invoke(new Action(() => { }), System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void BcfWpfWindow_Unloaded([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            if (m_hwndSource != null)
            {
                m_hwndSource.RemoveHook(ChildHwndSourceHook);
            }

            // Clearing the cache makes the next Loaded resolve the presentation source again,
            // which may be a different window after re-hosting.
            m_hwndSource = null;
        }

        #region Events`RaiseFunctions

        /// <summary>
        /// PropertyChanged Event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        #region Control`Events

        /// <summary>
        /// Keyboard shortcuts for the whole panel. Enter commits the selected element and leaves
        /// edit mode, Escape discards its edits, and Ctrl+S asks the host to save the document.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "<Pending>")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        private void BcfWpfWindow_KeyDown(object sender, KeyEventArgs e)
        {
            var sourceElement = Keyboard.FocusedElement;
            switch (e.Key)
            {
                case Key.Enter:
                    // Commits the edited values of the selected topic or comment and marks its BCF
                    // dirty. A BCF root or a null selection is ignored inside
                    // SaveTreeElementState.
                    SaveTreeElementState(SelectedTE, true);
                    break;

                case Key.Escape:
                    // Restores the stored original of the selected element. Nothing happens if the
                    // element is not in edit mode.
                    SwitchTreeElementToShowModeNotSaving(SelectedTE);
                    break;

                // A plain S without Control is left to the focused control, such as a text box.
                case Key.S:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        BcfPanApi_InitSaveDocument.Invoke();
                    }

                    break;
            }
        }

        /// <summary>
        /// Creates an empty BCF for the active document, then puts its first topic straight into
        /// edit mode.
        /// </summary>
        private void ButtonCreateBcf_Click([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            if (treeView == null)
            {
                return;
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Bring-into-view is enabled only while this handler runs, so the new item can scroll
            // into sight.
            m_isBringIntoViewEnabled = true;

            // CreateBcf returns the new item's position in the tree, or -1 when the host reports
            // no IFC paths or creation fails.
            int index = CreateBcf();
            // UpdateLayout generates the item containers, so the edit-mode swap below acts on
            // realized tree items.
            treeView.UpdateLayout();
            treeView.Focus();

            // The index is range-checked against the collection because CreateBcf can return -1,
            // and its result is not tied to the current item count.
            if (index > -1 && treeView.ItemsSource is ObservableCollection<BcfElementClasses.CustomBcf> collection && index < collection.Count)
            {
                BcfElementClasses.CustomBcf bcf = collection[index];
                if (bcf != null && bcf.Topics.Any())
                {
                    BcfElementClasses.CustomTopic topic = bcf.Topics.First();
                    if (topic != null)
                    {
                        // The edit-mode swap repopulates bound controls and raises text changes.
                        // Ignoring them avoids counting that as user edits until the next layout
                        // pass.
                        m_isIgnoreBcfChangesByControls = true;
                        SwitchTreeElementToEditMode(topic);
                        // A new BCF is marked for writing right away, so it is saved even if the
                        // user changes nothing.
                        RunBcfChangedActions(bcf);
                    }
                }
            }

            m_isBringIntoViewEnabled = false;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void ButtonImportBcf_Click([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            // A single filter entry accepts both .bcf and .bcfzip, and multiple files can be
            // picked at once.
            var openFileDialog = new OpenFileDialog
            {
                Title = Properties.Resources.IDS_BCF_IMPORT_DIALOG_TITLE,
                FileName = string.Empty,
                Filter = $"BCF (*{BCF_EXTENSION_WITH_DOT}), BCFzip (*{BCFZIP_EXTENSION_WITH_DOT})|*{BCF_EXTENSION_WITH_DOT};*{BCFZIP_EXTENSION_WITH_DOT}",
                Multiselect = true,
            };

            bool? result = openFileDialog.ShowDialog();
            // A cancelled dialog leaves the panel unchanged.
            if (result == false)
            {
                return;
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            foreach (string filePath in openFileDialog.FileNames)
            {
                // Each file goes through the public import path, which skips wrong extensions and
                // files already imported in this session.
                BcfPanApi_ImportBcf(filePath);
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// The version written to the exported file is the clicked menu item's text. For example, a
        /// header of "2.1" is passed on to the adapter's Write as the version.
        /// </summary>
        private void ButtonExportBcf_Click(object sender, RoutedEventArgs e)
        {
            if (e.Source is MenuItem && ((MenuItem)e.Source).Header is string version)
            {
                RunExportBcfDialog(((object)((MenuItem)e.Source).Header).ToString());
            }
        }

        /// <summary>
        /// Puts the selected topic or comment into edit mode. BCF roots and elements already being
        /// edited are ignored.
        /// </summary>
        private void ButtonViewEdit_Click([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            SwitchTreeElementToEditMode(SelectedTE);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Adds a new comment to the selected topic, or to the parent topic of a selected comment.
        /// </summary>
        private void ButtonAddComment_Click([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            AddComment(SelectedTE);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Deletes the selected element: a whole BCF, a topic, or a comment. Topics and comments
        /// can only be deleted by the user recorded as their author.
        /// </summary>
        private void ButtonDelete_Click([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            if (SelectedTE != null)
            {
                BcfElementClasses.CustomBcf parentBcf = GetBcfParent(SelectedTE);
                if (parentBcf != null)
                {
                    if (SelectedTE is BcfElementClasses.CustomBcf)
                    {
                        RemoveBcf(parentBcf);
                    }
                    else if (SelectedTE is BcfElementClasses.CustomTopic topic)
                    {
                        // A topic is removed only if its CreationAuthor equals
                        // Environment.UserName and the removal by Guid succeeds. Otherwise nothing
                        // changes.
                        if (parentBcf.Topics != null && parentBcf.Topics.Count > 0 && topic.CreationAuthor == Environment.UserName &&
                            parentBcf.Topics.ItemsRemove(topic.Guid))
                        {
                            // Removing the last topic removes the whole BCF, because a BCF without
                            // topics is not kept.
                            if (parentBcf.Topics.Count == 0)
                            {
                                RemoveBcf(parentBcf);
                            }
                            else
                            {
                                // Topic indexes are renumbered to stay contiguous. For example,
                                // removing the second of three topics leaves indexes 0 and 1.
                                for (int index = 0; index < parentBcf.Topics.Count; index++)
                                {
                                    parentBcf.Topics[index].Index = index;
                                }

                                RunBcfChangedActions(parentBcf);
                            }
                        }
                    }
                    else if (SelectedTE is BcfElementClasses.CustomComment comment && parentBcf.Topics != null && parentBcf.Topics.Count > 0 &&
                        comment.Author == Environment.UserName)
                    {
                        // The parent topic is looked up by the comment's TopicGuid within the BCF.
                        // A comment without one is not deleted.
                        if (comment.TopicGuid.HasValue)
                        {
                            Guid parentTopicIdWithComment = comment.TopicGuid.Value;
                            object parentTopicWithCommentObj = parentBcf.Topics.ItemsFind(parentTopicIdWithComment);
                            if (parentTopicWithCommentObj is BcfElementClasses.CustomTopic topicWithComment)
                            {
                                topicWithComment?.Comments.ItemsRemove(comment.Guid);
                                // Selection is cleared because the removed comment can no longer
                                // be the selected element.
                                SelectTreeElement(null);
                                RunBcfChangedActions(parentBcf);
                            }
                        }
                    }
                }
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Help content is supplied entirely by the host through BcfPanApi_Help.
        /// </summary>
        private void ButtonHelp_Click([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            BcfPanApi_Help.Invoke();
        }

        /// <summary>
        /// OK button inside an edited item. It commits the element bound to the enclosing
        /// TreeViewItem, which may differ from SelectedTE.
        /// </summary>
        private void ButtonTopicCommentOk_Click([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            if (sender is Button)
            {
                TreeViewItem tviControlParent = GetDependencyObjectTviParent(sender as Button);
                if (tviControlParent != null && tviControlParent.DataContext is BcfElementClasses.TreeElement treeElement)
                {
                    SaveTreeElementState(treeElement, true);
                }
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Cancel button inside an edited item. It restores the original of the element bound to
        /// the enclosing TreeViewItem.
        /// </summary>
        private void ButtonTopicCommentCancel_Click([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            if (sender is Button)
            {
                TreeViewItem tviControlParent = GetDependencyObjectTviParent(sender as Button);
                if (tviControlParent != null && tviControlParent.DataContext is BcfElementClasses.TreeElement treeElement)
                {
                    SwitchTreeElementToShowModeNotSaving(treeElement);
                }
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Clicking a viewpoint image in display mode selects its item and asks the host to apply
        /// the viewpoint. It also records a warning if the BCF references IFC files the host has
        /// not imported.
        /// </summary>
        private void ButtonImagesPanelImage_Click([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
            {
                return;
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // A nested button set m_isClickBottomButton during the same click, so that inner
            // action replaces this one.
            if (!m_isClickBottomButton)
            {
                TreeViewItem tviControlParent = GetDependencyObjectTviParent(sender as Button);
                if (tviControlParent != null && tviControlParent.DataContext is BcfElementClasses.TreeElement treeElement)
                {
                    SelectTreeElement(treeElement);
                    BcfElementClasses.CustomBcf parentBcf = GetBcfParent(treeElement);
                    if (parentBcf != null)
                    {
                        List<string> notExistIfcPaths = GetNonExistIfcFileNames(parentBcf);
                        if (notExistIfcPaths != null)
                        {
                            if (notExistIfcPaths.Count > 0)
                            {
                                // The warning is only stored here. The host shows it later through
                                // BcfPanApi_ShowNotExistIfcPathsWarning.
                                m_notExistIfcFilesWarningText = CreateNotExistIfcPathsWarningText(Properties.Resources.IDS_SCENE_APPLY_FILES_NOT_EXIST_WARNING, notExistIfcPaths);
                            }

                            if (sender is Button button)
                            {
                                if (button.DataContext is BcfElementClasses.CustomViewpoint viewpoint)
                                {
                                    BcfPanApi_ApplyViewpoint.Invoke(viewpoint);
                                }
                            }
                        }
                    }
                }
            }

            // The flag is reset whether or not the click was acted on, so it affects at most one
            // click.
            m_isClickBottomButton = false;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Viewpoint image click in edit mode. A real viewpoint is applied as in display mode,
        /// while the placeholder tile captures a new viewpoint from the host's camera, screenshot
        /// and component visibility. Any exception ends the handler silently, and the cursor is
        /// restored in finally.
        /// </summary>
        private void ButtonImagesPanelEditImage_Click([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_isClickBottomButton)
                {
                    if (!(sender is Button))
                    {
                        return;
                    }

                    var button = (Button)sender;
                    // A disconnected DataContext means the item container is being detached, so
                    // its binding no longer points at a viewpoint.
                    if (button.DataContext == System.Windows.Data.BindingOperations.DisconnectedSource)
                    {
                        return;
                    }

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                    TreeViewItem tviControlParent = GetDependencyObjectTviParent(sender as Button);
                    if (tviControlParent != null && tviControlParent.DataContext is BcfElementClasses.TreeElement treeElement)
                    {
                        SelectTreeElement(treeElement);
                        BcfElementClasses.CustomBcf parentBcf = GetBcfParent(treeElement);
                        if (parentBcf != null)
                        {
                            List<string> notExistIfcPaths = GetNonExistIfcFileNames(parentBcf);
                            if (notExistIfcPaths != null)
                            {
                                // Only a real viewpoint is applied. Clicking the placeholder tile
                                // falls through to the capture branch.
                                if (button.DataContext is BcfElementClasses.CustomViewpoint && !IsViewpointForAdding((BcfElementClasses.CustomViewpoint)button.DataContext))
                                {
                                    if (notExistIfcPaths.Count > 0)
                                    {
                                        m_notExistIfcFilesWarningText = CreateNotExistIfcPathsWarningText(Properties.Resources.IDS_SCENE_APPLY_FILES_NOT_EXIST_WARNING, notExistIfcPaths);
                                    }

                                    var viewpoint = button.DataContext as BcfElementClasses.CustomViewpoint;
                                    if (viewpoint != null)
                                    {
                                        BcfPanApi_ApplyViewpoint.Invoke(viewpoint);
                                    }
                                }
                                else
                                {
                                    // Capture needs the host to return a camera and a non-zero
                                    // unit coefficient. Otherwise no viewpoint is added, but the
                                    // BCF is still marked changed below.
                                    if (BcfPanApi_GetCamera.Invoke(out Point3D eye, out Point3D target, out Vector3D up, out bool isPerspective, out double scale) && m_platformCoefUnits != 0)
                                    {
                                        TreeViewItem tviItem = GetDependencyObjectTviParent(button);

                                        bool isTopic = tviItem.DataContext is BcfElementClasses.CustomTopic;
                                        bool isComment = tviItem.DataContext is BcfElementClasses.CustomComment;

                                        BcfElementClasses.CustomTopic parentTopic = null;
                                        BcfElementClasses.CustomComment comment = null;
                                        ObservableDictionary<Guid, BcfElementClasses.CustomViewpoint> viewpoints = null;

                                        // Capturing marks the owning topic or comment as modified
                                        // by the user, so cancelling later raises
                                        // BcfPanApi_Changed.
                                        if (isTopic)
                                        {
                                            parentTopic = (BcfElementClasses.CustomTopic)tviItem.DataContext;
                                            viewpoints = parentTopic.Viewpoints;
                                            parentTopic.IsModifiedByUser = true;
                                        }
                                        else if (isComment)
                                        {
                                            comment = (BcfElementClasses.CustomComment)tviItem.DataContext;
                                            parentTopic = comment.ParentTopic;
                                            viewpoints = comment.Viewpoints;
                                            comment.IsModifiedByUser = true;
                                        }
                                        else
                                        {
                                            return;
                                        }

                                        // A comment detached from its topic has nowhere to store
                                        // the snapshot, so capture stops.
                                        if (parentTopic == null || viewpoints == null)
                                        {
                                            return;
                                        }

                                        BcfElementClasses.CustomOrthogonalCamera ortCamera = null;
                                        BcfElementClasses.CustomPerspectiveCamera perspCamera = null;

                                        // Eye and target are divided into BCF units while the up
                                        // vector only gets normalized. For example, with a
                                        // coefficient of 1000, an eye at (5000, 0, 2000) becomes
                                        // (5, 0, 2).
                                        var vectorEye = new Vector3D(eye.X, eye.Y, eye.Z) / m_platformCoefUnits;
                                        var vectorTarget = new Vector3D(target.X, target.Y, target.Z) / m_platformCoefUnits;
                                        var vectorUp = new Vector3D(up.X, up.Y, up.Z);
                                        vectorUp.Normalize();

                                        // Exactly one of the two camera kinds is set. The scale
                                        // value is the perspective angle or the orthogonal scale,
                                        // depending on the projection.
                                        if (isPerspective)
                                        {
                                            perspCamera = new BcfElementClasses.CustomPerspectiveCamera(vectorEye, vectorTarget, vectorUp, scale);
                                        }
                                        else
                                        {
                                            ortCamera = new BcfElementClasses.CustomOrthogonalCamera(vectorEye, vectorTarget, vectorUp, scale);
                                        }

                                        // One Guid serves as both the viewpoint ID and, in most
                                        // cases, the snapshot key, which ties the two together.
                                        var viewpointSnapshotId = Guid.NewGuid();

                                        byte[] snapshot = BcfPanApi_GetByteRepresentedScreenshot.Invoke();
                                        // If the host returns no screenshot, the built-in
                                        // placeholder bitmap is stored instead.
                                        snapshot ??= Utils.ConvertBitmapToByteArray(Properties.Resources.snapshot);

                                        // The topic's first snapshot gets the standard key
                                        // "snapshot". Later topic snapshots and all comment
                                        // snapshots use the Guid string, so keys stay unique.
                                        string key = isComment || (isTopic && parentTopic.Snapshots.Any()) ?
                                            viewpointSnapshotId.ToString() :
                                            "snapshot";
                                        var snapshotNewPair = new KeyValuePair<string, byte[]>(key, snapshot);
                                        parentTopic.Snapshots.ItemsAdd(snapshotNewPair.Key, snapshotNewPair.Value);

                                        // The name is "viewpoint" only when the topic has no real
                                        // first viewpoint yet, matching the standard snapshot
                                        // naming.
                                        string viewpointName = isComment ||
                                            (isTopic && parentTopic.Viewpoints.Any() && !IsViewpointForAdding(parentTopic.Viewpoints.First())) ?
                                            viewpointSnapshotId.ToString() :
                                            "viewpoint";

                                        var viewpoint = new BcfElementClasses.CustomViewpoint
                                        {
                                            ID = viewpointSnapshotId,
                                            SnapshotName = snapshotNewPair.Key,
                                            ViewpointName = viewpointName,
                                        };
                                        viewpoint.SetImageFromByteArray(snapshotNewPair.Value);
                                        viewpoint.OrthogonalCamera = ortCamera;
                                        viewpoint.PerspectiveCamera = perspCamera;
                                        viewpoint.SheetName = BcfPanApi_GetActiveSheetName.Invoke();

                                        var visibleComponents = new Dictionary<string, string>();
                                        var selectedVisibleComponents = new HashSet<string>();
                                        var invissibleComponents = new HashSet<string>();

                                        // The host fills a map from colour string to a map from a
                                        // byte flag to component ids, plus a set of hidden
                                        // component ids.
                                        var ifcOrgI_visibleFId = new Dictionary<string, Dictionary<byte, HashSet<string>>>();
                                        var invisibleFIds = new HashSet<string>();
                                        BcfPanApi_CreateViewpoint.Invoke(ref ifcOrgI_visibleFId, ref invisibleFIds);
                                        if (ifcOrgI_visibleFId != null && invisibleFIds != null) // Null if the creation of these two objects are failed.
                                        {
                                            foreach (KeyValuePair<string, Dictionary<byte, HashSet<string>>> pair in ifcOrgI_visibleFId)
                                            {
                                                // An empty colour key means the component carries no
                                                // colour, so Color ends up null.
                                                string ifcOrI_color = pair.Key == string.Empty ? null : pair.Key;

                                                foreach (byte ifcProdTypeFId in pair.Value.Keys)
                                                {
                                                    // A non-zero flag byte marks the ids under it as
                                                    // selected components.
                                                    var isSelectedComponents = Convert.ToBoolean(ifcProdTypeFId);
                                                    foreach (string fId in pair.Value[ifcProdTypeFId])
                                                    {
                                                        // Ids must be unique across all colours and flags. A
                                                        // repeated id makes Add throw, which ends the whole
                                                        // handler through the catch without adding the
                                                        // viewpoint.
                                                        visibleComponents.Add(fId, ifcOrI_color);
                                                        if (isSelectedComponents)
                                                        {
                                                            selectedVisibleComponents.Add(fId);
                                                        }
                                                    }
                                                }
                                            }

                                            foreach (string fid in invisibleFIds)
                                            {
                                                invissibleComponents.Add(fid);
                                            }

                                            // The host's collections are emptied once their
                                            // contents have been copied into local sets.
                                            ifcOrgI_visibleFId.Clear();
                                            invisibleFIds.Clear();

                                            foreach (string fid in visibleComponents.Keys)
                                            {
                                                string color = null;
                                                string visible = null;

                                                // Selected components get Selected set to "True" and
                                                // no Visible value. Other visible components get
                                                // Visible set to "True" and no Selected value.
                                                bool isSelected = selectedVisibleComponents.Contains(fid);
                                                if (isSelected)
                                                {
                                                    color = true.ToString();
                                                }
                                                else
                                                {
                                                    visible = true.ToString();
                                                }

                                                string ifcOrgFc = null;
                                                if (!string.IsNullOrWhiteSpace(fid) && visibleComponents.ContainsKey(fid))
                                                {
                                                    ifcOrgFc = visibleComponents[fid];
                                                }

                                                var component = new BcfElementClasses.CustomComponent
                                                {
                                                    IfcGuid = fid,
                                                    Selected = color,
                                                    Visible = visible,
                                                    Color = ifcOrgFc,
                                                };

                                                // Selected and plain visible components go into
                                                // separate lists on the viewpoint.
                                                if (isSelected)
                                                {
                                                    viewpoint.SelectedComponents.Add(component);
                                                }
                                                else
                                                {
                                                    viewpoint.Components.Add(component);
                                                }
                                            }

                                            // Hidden components are stored with Visible set to
                                            // "False" and no colour.
                                            foreach (string fid in invissibleComponents)
                                            {
                                                var component = new BcfElementClasses.CustomComponent
                                                {
                                                    IfcGuid = fid,
                                                    Visible = false.ToString(),
                                                };
                                                viewpoint.NotVisibleComponents.Add(component);
                                            }
                                        }

                                        // A comment holds just one viewpoint, so its list is
                                        // replaced. The flag makes the next panel load show the
                                        // add-to-comment layout.
                                        if (isComment && comment != null)
                                        {
                                            m_isLoadInitializedByAddToCommentButton = true;
                                            comment.CommentAddedViewPoint = viewpoint;
                                            viewpoints.ItemsClear();
                                            viewpoints.ItemsAdd(viewpoint.ID, viewpoint);
                                        }
                                        else
                                        {
                                            // The insert goes before the last entry, which keeps
                                            // the placeholder tile at the end. For example, [A,
                                            // placeholder] becomes [A, new, placeholder].
                                            viewpoints.ItemsInsert(viewpoints.Count - 1, viewpoint.ID, viewpoint);
                                        }
                                    }

                                    // In the capture path the missing-IFC warning is shown
                                    // immediately rather than stored.
                                    if (notExistIfcPaths.Count > 0)
                                    {
                                        BcfPanApi_ShowNotification.Invoke($"\n{CreateNotExistIfcPathsWarningText(Properties.Resources.IDS_SCENE_CREATE_FILES_NOT_EXIST_WARNING, notExistIfcPaths)}");
                                    }

                                    RunBcfChangedActions(parentBcf);
                                }
                            }
                        }
                    }
                }

                // Only the path that runs through to this point resets the flag. The early returns
                // inside the handler leave it as it was.
                m_isClickBottomButton = false;
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Opens the viewpoint's image in a separate viewer window.
        /// </summary>
        private void ButtonShowFullscreenSnapshot_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            new SnapshotViewer(new SnapshotView(
                new KeyValuePair<string, byte[]>
                (string.Empty, ((BcfElementClasses.CustomViewpoint)((Button)sender).DataContext).GetImageByteArray()))).Show();

            // Marks the click so the enclosing image button does not also apply or capture a
            // viewpoint.
            m_isClickBottomButton = true;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Only selects the owning item and flags the click, so the enclosing image button does
        /// nothing for this click.
        /// </summary>
        private void ButtonApplySelection_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
            {
                return;
            }

            TreeViewItem tviControlParent = GetDependencyObjectTviParent(sender as Button);
            if (tviControlParent != null && tviControlParent.DataContext is BcfElementClasses.TreeElement treeElement)
            {
                SelectTreeElement(treeElement);
            }

            m_isClickBottomButton = true;
        }

        /// <summary>
        /// Behaves like ButtonApplySelection_Click: selects the owning item and suppresses the
        /// enclosing image click.
        /// </summary>
        private void ButtonApplyVisibility_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
            {
                return;
            }

            TreeViewItem tviControlParent = GetDependencyObjectTviParent(sender as Button);
            if (tviControlParent != null && tviControlParent.DataContext is BcfElementClasses.TreeElement treeElement)
            {
                SelectTreeElement(treeElement);
            }

            m_isClickBottomButton = true;
        }

        /// <summary>
        /// Removes a viewpoint from a topic, or detaches the chosen viewpoint from a comment. Any
        /// exception ends the handler silently, and the cursor is restored in finally.
        /// </summary>
        private void ButtonDeleteViewpoint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is Button))
                {
                    return;
                }

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                TreeViewItem tviControlParent = GetDependencyObjectTviParent(sender as Button);
                if (tviControlParent == null || !(tviControlParent.DataContext is BcfElementClasses.TreeElement))
                {
                    return;
                }

                BcfElementClasses.CustomBcf parentBcf = GetBcfParent((BcfElementClasses.TreeElement)tviControlParent.DataContext);
                if (parentBcf == null)
                {
                    return;
                }

                SelectTreeElement((BcfElementClasses.TreeElement)tviControlParent.DataContext);

                bool isTopic = tviControlParent.DataContext is BcfElementClasses.CustomTopic;
                bool isComment = tviControlParent.DataContext is BcfElementClasses.CustomComment;

                BcfElementClasses.CustomTopic parentTopic = null;

                if (isTopic)
                {
                    parentTopic = (BcfElementClasses.CustomTopic)tviControlParent.DataContext;

                    var viewpoint = (BcfElementClasses.CustomViewpoint)((Button)sender).DataContext;
                    // The viewpoint and its snapshot are removed together. The snapshot key is the
                    // snapshot name without its extension.
                    _ = parentTopic.Viewpoints.ItemsRemove(viewpoint.ID);
                    _ = parentTopic.Snapshots.ItemsRemove(Path.GetFileNameWithoutExtension(viewpoint.SnapshotName));

                    // Checks whether a remaining viewpoint still carries the standard "snapshot"
                    // and "viewpoint" names.
                    bool isExistStandardViewpoint = parentTopic.Viewpoints.ToList().Exists(x => x.SnapshotName == "snapshot" && x.ViewpointName == "viewpoint");

                    // With more than one entry left (a real viewpoint plus the placeholder) and no
                    // standard pair, the first viewpoint is promoted. Its snapshot is re-keyed to
                    // "snapshot" at the same index, and both names are switched to the standard
                    // ones.
                    if (parentTopic.Viewpoints.Count > 1 && !isExistStandardViewpoint)
                    {
                        string key = Path.GetFileNameWithoutExtension(parentTopic.Viewpoints[0].SnapshotName);
                        if (key != null)
                        {
                            object snapshotBytesObj = parentTopic.Snapshots.ItemsFind(key);
                            if (snapshotBytesObj is byte[] snapshotBytes)
                            {
                                int index = parentTopic.Snapshots.ItemsIndexOf(key);
                                // The rename happens only if the remove and the re-insert at that
                                // index both succeed. Otherwise the names stay as they were.
                                if (index >= 0 && parentTopic.Snapshots.ItemsRemoveAt(index) && parentTopic.Snapshots.ItemsInsert(index, "snapshot", snapshotBytes))
                                {
                                    parentTopic.Viewpoints[0].SnapshotName = "snapshot";
                                    parentTopic.Viewpoints[0].ViewpointName = "viewpoint";
                                }
                            }
                        }
                    }

                    parentTopic.IsModifiedByUser = true;
                    RunBcfChangedActions(parentBcf);
                }
                else if (isComment)
                {
                    var comment = (BcfElementClasses.CustomComment)tviControlParent.DataContext;
                    parentTopic = comment.ParentTopic;
                    if (parentTopic != null)
                    {
                        // The comment's list is rebuilt as every real topic viewpoint followed by
                        // the placeholder, so the user can pick another viewpoint or add a new
                        // one.
                        comment.Viewpoints.ItemsClear();
                        foreach (BcfElementClasses.CustomViewpoint viewpoint in parentTopic.Viewpoints)
                        {
                            if (!IsViewpointForAdding(viewpoint))
                            {
                                comment.Viewpoints.ItemsAdd(viewpoint.ID, viewpoint);
                            }
                        }

                        // The counter equals the number of real viewpoints, so that many upcoming
                        // panel loads use the delete-button layout.
                        m_isLoadInitializedByDeleteButton = comment.Viewpoints.Count();
                        comment.Viewpoints.ItemsAdd(m_viewpointForAdding.ID, m_viewpointForAdding);
                        // Clearing the chosen viewpoint means that leaving edit mode later stores
                        // no viewpoint on the comment.
                        comment.CommentAddedViewPoint = null;
                        comment.IsModifiedByUser = true;
                        RunBcfChangedActions(parentBcf);
                    }
                }
                else
                {
                    return;
                }

                m_isClickBottomButton = true;
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Attaches the clicked topic viewpoint to the comment as its only viewpoint, to be kept
        /// when the comment leaves edit mode.
        /// </summary>
        private void ButtonAddToComment_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
            {
                return;
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // Both flags are set before the check below, so they take effect even if the bound
            // data turns out not to match.
            m_isClickBottomButton = true;
            m_isLoadInitializedByAddToCommentButton = true;

            var button = (Button)sender;
            TreeViewItem tviItem = GetDependencyObjectTviParent(button);

            if (tviItem != null && tviItem.DataContext is BcfElementClasses.CustomComment &&
                button != null && button.DataContext is BcfElementClasses.CustomViewpoint)
            {
                var comment = (BcfElementClasses.CustomComment)tviItem.DataContext;
                var viewpoint = (BcfElementClasses.CustomViewpoint)((Button)sender).DataContext;
                comment.Viewpoints.ItemsClear();
                comment.Viewpoints.ItemsAdd(viewpoint.ID, viewpoint);
                comment.CommentAddedViewPoint = viewpoint;
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void ComboBox_SelectionChanged([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, SelectionChangedEventArgs e)
        {
            // Any combo box change inside an item counts as a user edit of that item.
            RunBcfChangeByControlActions(sender);
        }

        private void DatePickerAssignedDate_SelectedDateChanged([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, SelectionChangedEventArgs e)
        {
            if (sender is DatePicker)
            {
                var dp = (DatePicker)sender;
                DateTime? date = dp.SelectedDate;
                // Only a non-null date bound to a topic is stored. Clearing the picker changes
                // nothing.
                if (date.HasValue && dp.DataContext is BcfElementClasses.CustomTopic customTopic)
                {
                    customTopic.DueDate = date;
                    RunBcfChangeByControlActions(sender);
                }
            }
        }

        /// <summary>
        /// Chooses which buttons of a viewpoint tile are visible. The last grid column holds the
        /// delete button and the one before it the add-to-comment button, and column 0 is always
        /// kept for the image.
        /// </summary>
        private void GridImagesPanelEdit_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is Grid))
            {
                return;
            }

            var panel = (Grid)sender;
            TreeViewItem tviControlParent = GetDependencyObjectTviParent(panel);
            if (tviControlParent == null)
            {
                return;
            }

            int deleteButtonColumn = panel.ColumnDefinitions.Count - 1;

            // Ignoring a viewpoint for adding
            if ((BcfElementClasses.CustomViewpoint)panel.DataContext == m_viewpointForAdding)
            {
                panel.Visibility = Visibility.Hidden;
            }
            else if (m_isLoadInitializedByAddToCommentButton)
            {
                // The one-shot flag is consumed by the first tile that loads after it was set.
                m_isLoadInitializedByAddToCommentButton = false;

                foreach (UIElement child in panel.Children)
                {
                    if (child is Button)
                    {
                        int column = Grid.GetColumn(child);
                        // Column 0 and the add-to-comment column are shown, and the delete column
                        // is collapsed to width 0.
                        child.Visibility = (column == 0 || column == deleteButtonColumn - 1) ? Visibility.Visible : Visibility.Hidden;
                    }
                }

                panel.ColumnDefinitions[deleteButtonColumn - 1].Width = GridLength.Auto;
                panel.ColumnDefinitions[deleteButtonColumn].Width = new GridLength(0);
            }
            else if (tviControlParent.DataContext is BcfElementClasses.CustomComment && ((BcfElementClasses.CustomComment)tviControlParent.DataContext).StoredComment != null &&
                ((BcfElementClasses.CustomComment)tviControlParent.DataContext).StoredComment.Viewpoints.Count == 0 || m_isLoadInitializedByDeleteButton > 0)
            {
                if (m_isLoadInitializedByDeleteButton > 0)
                {
                    m_isLoadInitializedByDeleteButton--;
                }

                foreach (UIElement child in panel.Children)
                {
                    if (child is Button)
                    {
                        int column = Grid.GetColumn(child);
                        // Column 0 and the delete column are shown, and the add-to-comment column
                        // is collapsed.
                        child.Visibility = (column == 0 || column == deleteButtonColumn) ? Visibility.Visible : Visibility.Hidden;
                    }
                }

                panel.ColumnDefinitions[deleteButtonColumn - 1].Width = new GridLength(0);
                panel.ColumnDefinitions[deleteButtonColumn].Width = GridLength.Auto;
            }
            else if (tviControlParent.DataContext is BcfElementClasses.CustomComment && !((BcfElementClasses.CustomComment)tviControlParent.DataContext).IsEditAllow)
            {
                foreach (UIElement child in panel.Children)
                {
                    if (child is Button)
                    {
                        int column = Grid.GetColumn(child);
                        child.Visibility = column == 0 ? Visibility.Visible : Visibility.Hidden;
                    }
                }

                panel.ColumnDefinitions[deleteButtonColumn - 1].Width = GridLength.Auto;
                panel.ColumnDefinitions[deleteButtonColumn].Width = new GridLength(0);
            }
        }

        // Initializing m_horizontalIndent and setting visibility of scrollbar
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Runs only after CalculateIndents has measured the indent. Margins are recomputed
            // only when the vertical scrollbar appears or disappears, because its width shifts the
            // panels.
            if (sender is ScrollViewer && m_horizontalIndent > -1)
            {
                Visibility verticalScrollVisibility = ((ScrollViewer)sender).ComputedVerticalScrollBarVisibility;
                if (verticalScrollVisibility != m_verticalScrollBarVisibility)
                {
                    m_verticalScrollBarVisibility = verticalScrollVisibility;
                    CalculateMargin();
                }
            }
        }

        private void TextBox_TextChanged([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, TextChangedEventArgs e)
        {
            // Text set by edit-mode swaps is not a user edit and is skipped.
            if (m_isIgnoreBcfChangesByControls)
            {
                return;
            }

            if (sender is Control)
            {
                m_lastKeyboardFocusedControl = (Control)sender;
            }

            // Marks the enclosing topic or comment as modified and the document as changed.
            RunBcfChangeByControlActions(sender);
        }

        private void ToolBar_Loaded([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            // Hides the toolbar's overflow area and removes its main border margin, using the
            // template part names.
            var toolBar = sender as ToolBar;

            if (toolBar.Template.FindName("OverflowGrid", toolBar) is FrameworkElement overflowGrid)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

            if (toolBar.Template.FindName("MainPanelBorder", toolBar) is FrameworkElement mainPanelBorder)
            {
                mainPanelBorder.Margin = new Thickness();
            }
        }

        /// <summary>
        /// Finds the tree's internal ScrollViewer in two passes. The first looks for a direct child
        /// named "Bd" and the second for a child of it named "_tv_scrollviewer_". Exceptions are
        /// swallowed, which leaves m_scrollViewer null.
        /// </summary>
        private void TreeView_Loaded([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TreeView tree)
                {
                    DependencyObject border = tree;
                    var borderFound = false;

                    for (var index = 0; index < 2; index++)
                    {
                        var isBorder = index == 0;
                        // The second pass runs only if the first found the border.
                        if (!isBorder && !borderFound)
                        {
                            break;
                        }

                        string visualChildName = isBorder ? "Bd" : "_tv_scrollviewer_";

                        for (int i = 0, v = System.Windows.Media.VisualTreeHelper.GetChildrenCount(border); i < v; i++)
                        {
                            DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(border, i);

                            var element = child.GetValue(FrameworkElement.NameProperty);
                            if (element != null && element.ToString() == visualChildName)
                            {
                                if (isBorder)
                                {
                                    border = child;
                                    borderFound = true;
                                    break;
                                }
                                else if (child is ScrollViewer scrollViewer)
                                {
                                    m_scrollViewer = scrollViewer;
                                    // The scroll viewer is stored for margin calculation and for
                                    // saving and restoring the per-document scroll offset.
                                    m_scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void TreeView_PreviewMouseDown([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, MouseButtonEventArgs e)
        {
            // Selection follows the mouse down on any part of an item, including controls inside
            // it, before those controls handle the click.
            if (e.OriginalSource is DependencyObject depObj)
            {
                TreeViewItem tvi = GetDependencyObjectTviParent(depObj);
                if (tvi != null && tvi.DataContext is BcfElementClasses.TreeElement treeElement)
                {
                    SelectTreeElement(treeElement);
                }
            }
        }

        /// <summary>
        /// A left double click toggles expansion of a BCF root and puts a topic or comment into
        /// edit mode.
        /// </summary>
        private void TreeViewItem_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // An exception for TextBoxView.
            if (e != null && e.OriginalSource != null && e.OriginalSource.GetType() is Type typeTB && typeTB != null && typeTB.Name == "TextBoxView")
            {
                return;
            }

            if (e.ChangedButton == MouseButton.Left && SelectedTE != null)
            {
                if (SelectedTE is BcfElementClasses.CustomBcf)
                {
                    SelectedTE.IsExpanded = !SelectedTE.IsExpanded;
                }
                else
                {
                    SwitchTreeElementToEditMode(SelectedTE);
                }
            }

            // The event is marked handled whichever branch ran.
            e.Handled = true;
        }

        private void TreeView_LayoutUpdated([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, EventArgs e)
        {
            // The first layout pass after a swap ends the period in which control changes are
            // ignored.
            m_isIgnoreBcfChangesByControls = false;
        }

        private void TreeViewItem_RequestBringIntoView([System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
            object sender, RequestBringIntoViewEventArgs e)
        {
            // Keeps the tree from scrolling on its own whenever focus moves to an item, except
            // while a new BCF is being created.
            if (!m_isBringIntoViewEnabled)
            {
                e.Handled = true;
            }
        }

        #endregion
        #region Functions

        // BcfPanApi methods:
        public void BcfPanApi_RunActivateDocumentActions(Guid documentGuid)
        {
            // Makes the given host document the active one. On first activation it creates a
            // BcfDocRep and loads every BCF stored in the document through temp files. On later
            // activations it reuses the existing rep and restores its selection and scroll
            // position. Exceptions are swallowed.
            try
            {
                if (!m_docReps.Exists(x => x.Guid == documentGuid))
                {
                    var aDocRep = new BcfDocRep(documentGuid);
                    m_docReps.Add(aDocRep);

                    // The freshly added rep is looked up again by index, which guards the
                    // assignment that follows.
                    int index = m_docReps.IndexOf(aDocRep);
                    if (index < 0)
                    {
                        return;
                    }

                    m_aDocRep = m_docReps[index];
                    treeView.ItemsSource = m_aDocRep.BcfCollection;

                    // Reading a bcf's dir pathes
                    if (BcfPanApi_ReadBcfFileIdentifiersFromDocument.Invoke(documentGuid, BCF_NAME_STORAGE, out List<string> bcfFileIdentifiers) && bcfFileIdentifiers != null)
                    {
                        foreach (string bcfFileIdentifier in bcfFileIdentifiers)
                        {
                            // A stored identifier with the colon prefix is loaded as a changed BCF
                            // and tracked in dash form. For example, "bcf:abc" becomes "bcf-abc"
                            // and the BCF is marked for writing.
                            bool isBcfChanged = bcfFileIdentifier.StartsWith(BCF_NAME_PREFIX_COLON);
                            string bcfDocIdentifier = isBcfChanged ?
                                BCF_NAME_PREFIX_DASH + bcfFileIdentifier.Substring(BCF_NAME_PREFIX_COLON.Length) :
                                bcfFileIdentifier;

                            // Creating a temp bcf file
                            string tempBcfFilePath = Path.GetTempFileName();
                            m_aDocRep.TempBcfFilePathIdentifierDict.Add(tempBcfFilePath, bcfDocIdentifier);

                            // Reading a bcf from a document into a temp bcf file
                            _ = BcfPanApi_ReadDataFromDocumentToExternalFile.Invoke(documentGuid, bcfFileIdentifier, tempBcfFilePath);

                            // Adding a bcf to the treeview
                            _ = AddBcfToTreeView(tempBcfFilePath, null, isBcfChanged);
                        }
                    }
                }
                else
                {
                    m_aDocRep = m_docReps.Find(x => x.Guid == documentGuid);
                    if (m_aDocRep != null)
                    {
                        treeView.ItemsSource = m_aDocRep.BcfCollection;
                    }
                }

                // Measures item indents once the tree has items. Only the first successful
                // measurement counts.
                _ = CalculateIndents();

                // Restores the selection, and with it the button states, that this document had
                // when it was deactivated.
                SelectedTE = m_aDocRep.SelectedTreeElement;
                if (m_scrollViewer != null)
                {
                    m_scrollViewer.ScrollToVerticalOffset(m_aDocRep.ScrollViewerVerticalOffset);
                }

                BcfButtonStateProvider.ButtonState.ButtonImportBcfEnabled = true;
                BcfButtonStateProvider.ButtonState.ButtonCreateBcfEnabled = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called when the host switches away from the document. It disables the toolbar, remembers
        /// the scroll offset and detaches the tree from the document's collection. Exceptions are
        /// swallowed.
        /// </summary>
        public void BcfPanApi_RunDeactivateDocumentActions()
        {
            try
            {
                DisableToolBarButtons();

                if (m_aDocRep != null && m_scrollViewer != null)
                {
                    m_aDocRep.ScrollViewerVerticalOffset = m_scrollViewer.VerticalOffset;
                }

                if (treeView != null)
                {
                    treeView.ItemsSource = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deletes the closed document's temp files and forgets its rep, clearing the tree once no
        /// documents remain. Nothing happens when no document is active.
        /// </summary>
        public void BcfPanApi_RunCloseDocumentActions(Guid documentGuid)
        {
            try
            {
                if (m_aDocRep == null)
                {
                    return;
                }

                BcfDocRep aDocRep = m_docReps.Find(x => x.Guid == documentGuid);
                if (aDocRep != null)
                {
                    // Closing temp files for writing
                    foreach (string tempFilePath in aDocRep.TempBcfFilePathIdentifierDict.Keys)
                    {
                        File.Delete(tempFilePath);
                    }

                    _ = m_docReps.Remove(aDocRep);
                }

                // The ItemsSource is cast to ObservableCollection here, so clearing works only
                // when the tree is bound to such a collection.
                if (m_docReps.Count == 0 && treeView.ItemsSource != null)
                {
                    ((ObservableCollection<BcfElementClasses.CustomBcf>)treeView.ItemsSource).Clear();
                }

                DisableToolBarButtons();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Persists the given document's BCFs. Removed BCFs are deleted from the document, the
        /// identifier list is rewritten, pending edits are committed without leaving edit mode,
        /// dirty BCFs are written to their temp files and handed to the host, and the document is
        /// marked clean.
        /// </summary>
        public void BcfPanApi_RunSaveDocumentActions(Guid documentGuid, bool isAutosave)
        {
            try
            {
                BcfDocRep docRep = m_docReps.Find(x => x.Guid == documentGuid);
                if (docRep == null)
                {
                    return;
                }

                // Saving bcfs
                var bcfPathIdentifiers = new List<string>();
                foreach (KeyValuePair<string, string> tempBcfFileIdentifier in docRep.TempBcfFilePathIdentifierDict)
                {
                    // An identifier starting with "-" belongs to a removed BCF. The host is asked
                    // to write null data under the identifier without the leading dash, for
                    // example "bcf-abc" for "-bcf-abc", and the temp file is deleted.
                    if (tempBcfFileIdentifier.Value.StartsWith("-"))
                    {
                        _ = BcfPanApi_WriteDataToDocument.Invoke(documentGuid, tempBcfFileIdentifier.Value.Remove(0, 1), null);
                        if (File.Exists(tempBcfFileIdentifier.Key))
                        {
                            File.Delete(tempBcfFileIdentifier.Key);
                        }
                    }
                    else
                    {
                        bcfPathIdentifiers.Add(tempBcfFileIdentifier.Value);
                    }
                }

                // Only identifiers of BCFs that still exist are stored in the document's list
                // under BCF_NAME_STORAGE.
                _ = BcfPanApi_WriteBcfFileIdentifiersToDocument.Invoke(documentGuid, BCF_NAME_STORAGE, bcfPathIdentifiers);

                // Refreshing modified comment's dates
                foreach (BcfElementClasses.CustomBcf bcf in docRep.BcfCollection)
                {
                    foreach (BcfElementClasses.CustomTopic topic in bcf.Topics)
                    {
                        // Topics and comments still in edit mode are stamped with the current user
                        // name and UTC time.
                        if (topic.StoredTopic != null)
                        {
                            topic.ModifiedAuthor = Environment.UserName;
                            topic.ModifiedDate = DateTime.UtcNow;
                        }

                        foreach (BcfElementClasses.CustomComment comment in topic.Comments)
                        {
                            if (comment.StoredComment != null)
                            {
                                comment.ModifiedAuthor = Environment.UserName;
                                comment.ModifiedDate = DateTime.UtcNow;
                            }
                        }
                    }
                }

                List<BcfElementClasses.TreeElement> allTreeElements = GetAllTreeElements();

                // Switching modified items to show mode
                if (docRep == m_aDocRep)
                {
                    SwitchTvisToShowModeSaving(allTreeElements);
                }

                // Saving modified bcfs in doc
                foreach (BcfElementClasses.CustomBcf bcf in docRep.BcfCollection)
                {
                    if (bcf.IsNeedToWrite)
                    {
                        // The BCF is always written as version "2.1", into the temp file named by
                        // its caption.
                        bcf.Adapter.Write(bcf.Topics, bcf.Caption, "2.1");

                        // Writing a bcf back into a document
                        if (docRep.TempBcfFilePathIdentifierDict.ContainsKey(bcf.Caption))
                        {
                            string bcfPath = docRep.TempBcfFilePathIdentifierDict[bcf.Caption].ToString();
                            // Dash identifiers are converted to the colon form, e.g. "bcf-abc"
                            // becomes "bcf:abc", and the host is called with that identifier and
                            // null data before the file itself is written.
                            if (bcfPath.StartsWith(BCF_NAME_PREFIX_DASH))
                            {
                                string newDataIndetifier = BCF_NAME_PREFIX_COLON + bcfPath.Substring(BCF_NAME_PREFIX_DASH.Length);

                                // Writing a bcf into a document with a identifier changed
                                _ = BcfPanApi_WriteDataToDocument.Invoke(documentGuid, newDataIndetifier, null);
                            }

                            // Writing a bcf into a document without a identifier changed
                            _ = BcfPanApi_WriteDataFromExternalFileToDocument.Invoke(bcf.Caption, documentGuid, bcfPath);
                        }

                        bcf.IsNeedToWrite = false;
                    }
                }

                // With the document clean again, the next change raises BcfPanApi_Changed once
                // more.
                docRep.IsDocChanged = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies the host's theme colours and refreshes the brushes used for selected tree items.
        /// Nothing happens before a theme exists, and exceptions are swallowed.
        /// </summary>
        public void BcfPanApi_UpdateThemeColors(bool isDark, SolidColorBrush backgroundBrush, SolidColorBrush textBrush, SolidColorBrush inactiveTextBrush)
        {
            try
            {
                if (ThemeProvider.Theme != null)
                {
                    ThemeProvider.Theme.UpdateThemeColors(isDark, backgroundBrush, textBrush, inactiveTextBrush);
                    RefreshColorResources();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Imports one BCF file into the active document. A path already imported in this session
        /// is skipped, and the imported copy is marked changed so it is written into the document
        /// on save.
        /// </summary>
        public void BcfPanApi_ImportBcf(string filePath)
        {
            string ext = Path.GetExtension(filePath);
            if (ext == BCF_EXTENSION_WITH_DOT || ext == BCFZIP_EXTENSION_WITH_DOT)
            {
                foreach (BcfElementClasses.CustomBcf bcf in treeView.Items)
                {
                    if (bcf.SessionImportPath == filePath)
                    {
                        return;
                    }
                }

                _ = CreateBcf(filePath, true);
            }
        }

        public void BcfPanApi_ShowNotExistIfcPathsWarning()
        {
            try
            {
                // The stored warning is shown once and then cleared, so each click produces at
                // most one notification.
                if (!string.IsNullOrWhiteSpace(m_notExistIfcFilesWarningText))
                {
                    BcfPanApi_ShowNotification.Invoke($"\n{m_notExistIfcFilesWarningText}");
                }

                m_notExistIfcFilesWarningText = string.Empty;
            }
            catch (Exception)
            {
            }
        }

        // General methods:
        private TreeViewItem GetDependencyObjectTviParent(DependencyObject depObj)
        {
            // Walks up the visual tree to the nearest TreeViewItem, starting at the parent, so an
            // item passed in itself yields its containing item. Returns null when the root is
            // reached without finding one.
            DependencyObject parent = VisualTreeHelper.GetParent(depObj);
            while (parent is not TreeViewItem)
            {
                if (parent == null)
                {
                    return null;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }
            return (TreeViewItem)parent;
        }

        /// <summary>
        /// Resolves the BCF that owns an element. A comment is resolved through its parent topic,
        /// and null is returned for null input or any missing link.
        /// </summary>
        private BcfElementClasses.CustomBcf GetBcfParent(BcfElementClasses.TreeElement te)
        {
            BcfElementClasses.CustomBcf parentBcf = null;
            if (te != null)
            {
                if (te is BcfElementClasses.CustomBcf)
                {
                    parentBcf = (BcfElementClasses.CustomBcf)te;
                }
                else if (te is BcfElementClasses.CustomTopic)
                {
                    parentBcf = ((BcfElementClasses.CustomTopic)te).ParentBcf;
                }
                else if (te is BcfElementClasses.CustomComment)
                {
                    BcfElementClasses.CustomTopic topic = ((BcfElementClasses.CustomComment)te).ParentTopic;
                    if (topic != null)
                    {
                        parentBcf = topic.ParentBcf;
                    }
                }
            }
            return parentBcf;
        }

        private List<string> GetNonExistIfcFileNames(BcfElementClasses.CustomBcf customBcf)
        {
            // Returns the IFC names referenced by the BCF that are missing from the host's
            // imported files, compared by file name without extension. For example, a BCF naming A
            // and B with the host holding "C:\x\A.ifc" gives [B]. The result is empty, never null,
            // when the BCF is null or the host returns no list.
            var result = new List<string>();

            if (customBcf != null)
            {
                List<string> importedIfcPaths = BcfPanApi_GetImportedIfcPaths.Invoke();
                if (importedIfcPaths != null)
                {
                    List<string> bcfIfcFileNames = customBcf.Adapter.GetIfcNamesWithoutExtension();
                    var platformIfcFileNames = new List<string>();
                    foreach (string platformIfcFilePath in importedIfcPaths)
                    {
                        platformIfcFileNames.Add(Path.GetFileNameWithoutExtension(platformIfcFilePath));
                    }

                    result = bcfIfcFileNames.Except(platformIfcFileNames).ToList();
                }
            }

            return result;
        }

        /// <summary>
        /// Flattens a BCF into a list in display order: the BCF first, then each topic followed by
        /// its comments.
        /// </summary>
        private List<BcfElementClasses.TreeElement> GetBcfTreeElements(BcfElementClasses.CustomBcf bcf)
        {
            var allTreeElements = new List<BcfElementClasses.TreeElement>();

            if (bcf != null)
            {
                allTreeElements.Add(bcf);

                foreach (BcfElementClasses.CustomTopic topic in bcf.Topics)
                {
                    allTreeElements.Add(topic);
                    foreach (BcfElementClasses.CustomComment comment in topic.Comments)
                    {
                        allTreeElements.Add(comment);
                    }
                }
            }

            return allTreeElements;
        }

        /// <summary>
        /// Returns an empty list unless the tree is bound to an ObservableCollection of BCFs.
        /// </summary>
        private List<BcfElementClasses.TreeElement> GetAllTreeElements()
        {
            var allTreeElements = new List<BcfElementClasses.TreeElement>();

            if (treeView != null && treeView.ItemsSource is ObservableCollection<BcfElementClasses.CustomBcf>)
            {
                foreach (BcfElementClasses.CustomBcf bcf in (ObservableCollection<BcfElementClasses.CustomBcf>)treeView.ItemsSource)
                {
                    allTreeElements.AddRange(GetBcfTreeElements(bcf));
                }
            }

            return allTreeElements;
        }

        /// <summary>
        /// Parses a BCF file and appends it to the tree's collection, keyed by its file path.
        /// Returns the new item's index, or -1 when parsing fails or the key already exists.
        /// </summary>
        private int AddBcfToTreeView(string bcfFilePath, string sessionImportPath = null, bool isBcfChanged = false)
        {
            int index = -1;
            var adapter = new BcfAdapter.XbimBcfAdapter(m_platformOrtCamScaleCoef);
            if (adapter.Read(bcfFilePath))
            {
                var bcf = new BcfElementClasses.CustomBcf
                {
                    Adapter = adapter,
                    Version = adapter.GetVersion(),
                    Topics = adapter.GetTopics(),
                    Caption = bcfFilePath,
                    SessionImportPath = sessionImportPath
                };

                var treeViewItemsSource = (ObservableDictionary<string, BcfElementClasses.CustomBcf>)treeView.ItemsSource;
                // ItemsAdd returns false for a duplicate caption, which leaves the index at -1 and
                // adds nothing.
                if (treeViewItemsSource.ItemsAdd(bcf.Caption, bcf))
                {
                    index = treeViewItemsSource.Count - 1;
                    if (index >= 0 && isBcfChanged)
                    {
                        // Changed BCFs are marked dirty as soon as they are added, so they are
                        // written on the next save.
                        RunBcfChangedActions(bcf);
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Creates a new comment on the topic itself, or on the parent topic when a comment is
        /// given, then opens it in edit mode and marks the BCF dirty. A topic without a parent BCF
        /// gets no comment.
        /// </summary>
        private void AddComment(BcfElementClasses.TreeElement te)
        {
            if (te != null)
            {
                BcfElementClasses.CustomTopic parentTopic = null;
                if (te is BcfElementClasses.CustomTopic)
                {
                    parentTopic = (BcfElementClasses.CustomTopic)te;
                }
                else if (te is BcfElementClasses.CustomComment)
                {
                    var comment = (BcfElementClasses.CustomComment)te;
                    if (comment.ParentTopic != null)
                    {
                        parentTopic = comment.ParentTopic;
                    }
                }

                if (parentTopic != null && parentTopic.ParentBcf != null)
                {
                    var comment = new BcfElementClasses.CustomComment(parentTopic.Guid);

                    if (parentTopic.TopicType != null)
                    {
                        // The new comment inherits the topic's type and status, which keeps the
                        // newest comment in step with the topic.
                        comment.Status = parentTopic.TopicType;
                    }

                    comment.VerbalStatus = parentTopic.TopicStatus;

                    parentTopic.Comments.ItemsAdd(comment.Guid, comment);
                    // The topic is expanded so that the new comment is visible for editing.
                    if (!parentTopic.IsExpanded)
                    {
                        parentTopic.IsExpanded = true;
                    }

                    SwitchTreeElementToEditMode(comment);
                    RunBcfChangedActions(parentTopic.ParentBcf);
                }
            }
        }

        /// <summary>
        /// Creates a BCF in a new temp file, either empty or copied from an existing file, and
        /// registers it under a new dash identifier. Returns its tree index, or -1 when the host
        /// reports no IFC paths or any step throws.
        /// </summary>
        private int CreateBcf(string bcfFilePath = null, bool isBcfChanged = false)
        {
            int index = -1;
            try
            {
                List<string> ifcImportedPaths = BcfPanApi_GetImportedIfcPaths.Invoke();
                if (ifcImportedPaths != null)
                {
                    // Creating temp file
                    string filePath = Path.GetTempFileName();

                    // Register a temp file to change
                    string bcfPathIdentifier = BCF_NAME_PREFIX_DASH + Guid.NewGuid().ToString();
                    m_aDocRep.TempBcfFilePathIdentifierDict.Add(filePath, bcfPathIdentifier);

                    if (bcfFilePath == null)
                    {
                        // Writing ifcs to bcf dir
                        var adapter = new BcfAdapter.XbimBcfAdapter(m_platformOrtCamScaleCoef);
                        // An empty BCF is created with the host's currently imported IFC paths as
                        // its referenced files.
                        adapter.CreateEmptyBCF(filePath, ifcImportedPaths);
                    }
                    else
                    {
                        // Imported files are copied over the temp file, so later edits never touch
                        // the source file.
                        File.Copy(bcfFilePath, filePath, true);
                    }

                    // The source path is recorded as the session import path, so the same file
                    // cannot be imported twice.
                    index = AddBcfToTreeView(filePath, bcfFilePath, isBcfChanged);
                    _ = CalculateIndents();
                }
            }
            catch (Exception)
            {
            }
            return index;
        }

        /// <summary>
        /// Appends the paths, one per line, to the message, with a newline before the first path
        /// and none after the last. For example, message "M" with ["a", ""] gives
        /// "M\na\n&lt;missing name&gt;", and an empty list returns the message unchanged.
        /// </summary>
        private string CreateNotExistIfcPathsWarningText(string message, List<string> notExistPaths)
        {
            string resultText = string.Empty;
            int pathsCount = notExistPaths.Count;

            for (var index = 0; index < pathsCount; index++)
            {
                if (index == 0)
                {
                    resultText += Environment.NewLine;
                }

                string notExistPath = notExistPaths[index];
                string path = string.IsNullOrWhiteSpace(notExistPath) ? $"<{Properties.Resources.IDS_FILENAME_MISSING}>" : notExistPath;

                if (index < pathsCount - 1)
                {
                    resultText += $"{path}{Environment.NewLine}";
                }
                else
                {
                    resultText += path;
                }
            }

            return message + resultText;
        }

        /// <summary>
        /// Measures the x offset of the first topic item within the first BCF item and derives the
        /// panel margins from it. This works only once, and only when at least one BCF with a
        /// generated topic container exists. Returns true when it measured.
        /// </summary>
        private bool CalculateIndents()
        {
            var result = false;

            // Calculating left indent between treeviewitems relative to treeview
            if (m_horizontalIndent < 0 && treeView.Items.Count > 0)
            {
                // Containers must be generated before ContainerFromIndex can return them.
                treeView.UpdateLayout();
                var bcfTvi = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromIndex(0);
                if (bcfTvi != null && bcfTvi.Items.Count > 0)
                {
                    var topicTvi = (TreeViewItem)bcfTvi.ItemContainerGenerator.ContainerFromIndex(0);
                    if (topicTvi != null)
                    {
                        Point point = topicTvi.TransformToAncestor(bcfTvi).Transform(new Point(0, 0));
                        m_horizontalIndent = Convert.ToInt32(point.X);
                        CalculateMargin();
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Computes right margins for the topic and comment image panels: the indent times 2 or 3,
        /// plus the scrollbar width when visible, plus 3. For example, an indent of 19 with no
        /// scrollbar gives 41 for topics and 60 for comments.
        /// </summary>
        private void CalculateMargin()
        {
            double margin = 3;
            int coefTopics = 2;
            int coefComments = 3;
            double scrollBarWidth = 0;
            if (m_scrollViewer != null && m_scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
            {
                scrollBarWidth = SystemParameters.VerticalScrollBarWidth;
            }

            int selectionMarginTopics = Convert.ToInt32((m_horizontalIndent * coefTopics) + scrollBarWidth + margin);
            int selectionMarginComments = Convert.ToInt32((m_horizontalIndent * coefComments) + scrollBarWidth + margin);

            MarginTopic = new Thickness(0.0, 0.0, selectionMarginTopics, 0.0);
            MarginComment = new Thickness(0.0, 0.0, selectionMarginComments, 0.0);
        }

        /// <summary>
        /// Copies every public settable property of a topic except Comments from source to target
        /// by reflection. Read-only properties are skipped, and the values are assigned as they
        /// are.
        /// </summary>
        private void CopyTopicProperties(BcfElementClasses.CustomTopic topicSource, BcfElementClasses.CustomTopic topicTarget)
        {
            foreach (PropertyInfo propInfo in typeof(BcfElementClasses.CustomTopic).GetProperties())
            {
                if (propInfo.Name != "Comments")
                {
                    object propValue = propInfo.GetValue(topicSource);
                    if (propInfo.SetMethod != null)
                    {
                        propInfo.SetValue(topicTarget, propValue);
                    }
                }
            }
        }

        /// <summary>
        /// Disables all six toolbar buttons while no document is active.
        /// </summary>
        private void DisableToolBarButtons()
        {
            BcfButtonStateProvider.ButtonState.ButtonCreateBcfEnabled = false;
            BcfButtonStateProvider.ButtonState.ButtonImportBcfEnabled = false;
            BcfButtonStateProvider.ButtonState.ButtonExportBcfEnabled = false;
            BcfButtonStateProvider.ButtonState.ButtonViewEditEnabled = false;
            BcfButtonStateProvider.ButtonState.ButtonAddCommentEnabled = false;
            BcfButtonStateProvider.ButtonState.ButtonDeleteEnabled = false;
        }

        /// <summary>
        /// Swaps a topic into or out of edit mode while keeping the same object in the tree. With a
        /// copy, the current values are backed up into a new StoredTopic, the placeholder is added,
        /// and the copy's values are copied onto the shown topic. Without a copy, the stored values
        /// are restored, the user-modified flag is kept, and the placeholder is removed.
        /// </summary>
        private void ExchangeTopicProperties(BcfElementClasses.CustomTopic topicShowing, BcfElementClasses.CustomTopic topicCopy)
        {
            if (topicShowing != null)
            {
                BcfElementClasses.CustomBcf bcf = topicShowing.ParentBcf;
                if (bcf != null && bcf.Topics != null && bcf.Topics.Count > 0)
                {
                    // Control updates caused by the property copy must not count as user edits.
                    m_isIgnoreBcfChangesByControls = true;

                    if (topicCopy != null)
                    {
                        topicCopy.StoredTopic = new BcfElementClasses.CustomTopic();
                        CopyTopicProperties(topicShowing, topicCopy.StoredTopic);
                        topicCopy.Viewpoints.ItemsAdd(m_viewpointForAdding.ID, m_viewpointForAdding);
                        // Copying back onto the shown topic carries over the copy's StoredTopic
                        // and its viewpoint list that now includes the placeholder.
                        CopyTopicProperties(topicCopy, topicShowing);
                    }
                    else
                    {
                        if (topicShowing.StoredTopic != null)
                        {
                            bool storedIsModifiedByUser = topicShowing.IsModifiedByUser;
                            CopyTopicProperties(topicShowing.StoredTopic, topicShowing);
                            // Restoring the stored values would also restore the old modified
                            // flag, so the current flag is put back explicitly.
                            topicShowing.IsModifiedByUser = storedIsModifiedByUser;
                            topicShowing.StoredTopic = null;
                            _ = topicShowing.Viewpoints.ItemsRemove(m_viewpointForAdding.ID);
                        }
                    }

                    SelectTreeElement(topicShowing);
                }
            }
        }

        /// <summary>
        /// Swaps a comment into or out of edit mode by replacing the object in its topic's comment
        /// list at the same index. In edit mode the copy occupies the slot and holds the original
        /// in StoredComment, and cancelling puts the original back and clears its StoredComment.
        /// </summary>
        private void ExchangeComment(BcfElementClasses.CustomComment commentShowing, BcfElementClasses.CustomComment commentCopy)
        {
            if (commentShowing != null && commentShowing.ParentTopic != null)
            {
                m_isIgnoreBcfChangesByControls = true;

                BcfElementClasses.CustomTopic parentTopic = commentShowing.ParentTopic;
                ObservableDictionary<Guid, BcfElementClasses.CustomComment> comments = parentTopic.Comments;
                int commentIndex = parentTopic.Comments.ItemsIndexOf(commentShowing.Guid);

                if (commentIndex >= 0 && parentTopic.Comments.Count > commentIndex)
                {
                    if (commentCopy != null)
                    {
                        BcfElementClasses.CustomComment oldComment = comments[commentIndex];
                        commentCopy.StoredComment = oldComment;

                        // Filling in viewpoints into a comment for editing
                        if (commentCopy.IsEditAllow && commentCopy.Viewpoints.Count == 0)
                        {
                            foreach (BcfElementClasses.CustomViewpoint viewpoint in parentTopic.Viewpoints)
                            {
                                if (!IsViewpointForAdding(viewpoint))
                                {
                                    commentCopy.Viewpoints.ItemsAdd(viewpoint.ID, viewpoint);
                                }
                            }
                            commentCopy.Viewpoints.ItemsAdd(m_viewpointForAdding.ID, m_viewpointForAdding);
                        }

                        comments[commentIndex] = commentCopy;
                    }
                    else
                    {
                        m_isIgnoreBcfChangesByControls = true;
                        comments[commentIndex] = commentShowing.StoredComment; // Bcf is not changed by values of the showing comment's controls
                        comments[commentIndex].StoredComment = null;
                    }

                    // Selects whichever object now occupies the slot, since the shown object has
                    // been replaced.
                    SelectTreeElement(comments[commentIndex]);
                }
            }
        }

        /// <summary>
        /// Any viewpoint with an empty ID and no camera counts as a placeholder, not only the
        /// m_viewpointForAdding instance.
        /// </summary>
        private bool IsViewpointForAdding(BcfElementClasses.CustomViewpoint viewpoint)
        {
            return viewpoint.ID == Guid.Empty && viewpoint.OrthogonalCamera == null && viewpoint.PerspectiveCamera == null;
        }

        private bool IsTreeElementInEditMode(BcfElementClasses.TreeElement te)
        {
            BcfElementClasses.CustomTopic topic = null;
            BcfElementClasses.CustomComment comment = null;

            if (te != null)
            {
                if (te is BcfElementClasses.CustomTopic)
                {
                    topic = (BcfElementClasses.CustomTopic)te;
                }
                else if (te is BcfElementClasses.CustomComment)
                {
                    comment = (BcfElementClasses.CustomComment)te;
                }
            }

            // An element is in edit mode exactly when it holds a stored original. BCF roots and
            // null are never in edit mode.
            return (topic != null && topic.StoredTopic != null) || (comment != null && comment.StoredComment != null);
        }

        /// <summary>
        /// Removes a BCF from the active document's tree and marks its identifier for deletion on
        /// save by prefixing "-", e.g. "bcf-abc" becomes "-bcf-abc". A BCF whose caption is not
        /// registered in the active document is left in place.
        /// </summary>
        private void RemoveBcf(BcfElementClasses.CustomBcf bcf)
        {
            if (bcf != null && bcf.Caption != null)
            {
                string bcfKey = bcf.Caption;
                if (m_aDocRep.TempBcfFilePathIdentifierDict.ContainsKey(bcfKey))
                {
                    m_aDocRep.TempBcfFilePathIdentifierDict[bcfKey] = "-" + m_aDocRep.TempBcfFilePathIdentifierDict[bcfKey];
                    _ = m_aDocRep.BcfCollection.ItemsRemove(bcfKey);
                    SelectTreeElement(null);
                    RunBcfChangedActions(bcf);
                }
            }
        }

        private void RefreshColorResources()
        {
            try
            {
                // Each system highlight brush key is removed and re-added in this control's
                // resources, since Add throws on an existing key. Selected tree items then use the
                // theme's brushes instead of the system colours.
                Resources.Remove(SystemColors.HighlightBrushKey);
                Resources.Add(SystemColors.HighlightBrushKey, ThemeProvider.Theme.SelectionBrush);
                Resources.Remove(SystemColors.InactiveSelectionHighlightBrushKey);
                Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, ThemeProvider.Theme.InactiveSelectionBrush);

                Resources.Remove(SystemColors.HighlightTextBrushKey);
                Resources.Add(SystemColors.HighlightTextBrushKey, ThemeProvider.Theme.TextBrush);
                Resources.Remove(SystemColors.InactiveSelectionHighlightTextBrushKey);
                Resources.Add(SystemColors.InactiveSelectionHighlightTextBrushKey, ThemeProvider.Theme.TextBrush);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Saves the selected BCF to a user-chosen file in the given version. Pending edits are
        /// committed into the topics first, without leaving edit mode, and the BCF root is selected
        /// afterwards.
        /// </summary>
        private void RunExportBcfDialog(string bcfVersion)
        {
            if (SelectedTE is BcfElementClasses.CustomBcf)
            {
                var bcf = (BcfElementClasses.CustomBcf)SelectedTE;

                var saveFileDialog = new SaveFileDialog()
                {
                    Filter = $"BCF (*{BCF_EXTENSION_WITH_DOT})|*{BCF_EXTENSION_WITH_DOT}|BCFzip (*{BCFZIP_EXTENSION_WITH_DOT})|*{BCFZIP_EXTENSION_WITH_DOT}",
                };

                bool? result = saveFileDialog.ShowDialog();
                if (result == false)
                {
                    return;
                }

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                List<BcfElementClasses.TreeElement> bcfTreeElements = GetBcfTreeElements(bcf);

                // Switching modified items to show mode
                SwitchTvisToShowModeSaving(bcfTreeElements);

                bcf.Adapter.Write(bcf.Topics, saveFileDialog.FileName, bcfVersion);

                if (bcfTreeElements.Any())
                {
                    SelectTreeElement(bcfTreeElements.First());
                }

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Marks the BCF for writing, and on the first change after a save tells the host that the
        /// document is dirty. Nothing happens without an active document.
        /// </summary>
        private void RunBcfChangedActions(BcfElementClasses.CustomBcf bcf)
        {
            if (m_aDocRep == null)
            {
                return;
            }

            if (bcf != null)
            {
                bcf.IsNeedToWrite = true;
            }

            // The host is notified only on the transition from clean to dirty, not on every edit.
            if (!m_aDocRep.IsDocChanged)
            {
                m_aDocRep.IsDocChanged = true;
                BcfPanApi_Changed.Invoke();
            }
        }

        /// <summary>
        /// Records a user edit made through a control inside a tree item. The element is flagged as
        /// modified, and if the document is still clean its BCF is marked for writing. Edits made
        /// while changes are being ignored are skipped.
        /// </summary>
        private void RunBcfChangeByControlActions(object control)
        {
            if (m_isIgnoreBcfChangesByControls)
            {
                return;
            }

            if (control is DependencyObject)
            {
                TreeViewItem tviControlParent = GetDependencyObjectTviParent((DependencyObject)control);
                if (tviControlParent != null && tviControlParent.DataContext is BcfElementClasses.TreeElement te)
                {
                    if (te is BcfElementClasses.CustomTopic)
                    {
                        ((BcfElementClasses.CustomTopic)te).IsModifiedByUser = true;
                    }
                    else if (te is BcfElementClasses.CustomComment)
                    {
                        ((BcfElementClasses.CustomComment)te).IsModifiedByUser = true;
                    }

                    // Once the document is already dirty, this returns before marking the BCF.
                    if (m_aDocRep == null || m_aDocRep.IsDocChanged)
                    {
                        return;
                    }

                    BcfElementClasses.CustomBcf parentBcf = GetBcfParent(te);
                    if (parentBcf != null)
                    {
                        RunBcfChangedActions(parentBcf);
                    }
                }
            }
        }

        /// <summary>
        /// Commits an edited topic or comment: stamps the author and time, reconciles viewpoints
        /// between the comment and its topic, renumbers the topic's viewpoints and reselects the
        /// element. With switchToShowMode true it also leaves edit mode and marks the BCF dirty,
        /// while false keeps edit mode, as used during save and export.
        /// </summary>
        private void SaveTreeElementState(BcfElementClasses.TreeElement te, bool switchToShowMode)
        {
            if (te == null)
            {
                return;
            }

            bool isTopic = te is BcfElementClasses.CustomTopic;
            bool isComment = te is BcfElementClasses.CustomComment;

            BcfElementClasses.CustomTopic topic = null;

            if (isTopic)
            {
                topic = (BcfElementClasses.CustomTopic)te;
                if (topic.StoredTopic != null)
                {
                    if (switchToShowMode)
                    {
                        topic.StoredTopic = null;
                    }

                    topic.ModifiedAuthor = Environment.UserName;
                    topic.ModifiedDate = DateTime.UtcNow;

                    if (topic.Labels != null)
                    {
                        // Labels are normalized on every commit.
                        topic.Labels = BcfGlobals.NormalizeLabelString(topic.Labels);
                    }
                }

                // Clear "view point for adding" item
                if (switchToShowMode)
                {
                    // The placeholder tile is removed only when leaving edit mode, and it stays
                    // while the edit continues.
                    _ = topic.Viewpoints.ItemsRemove(m_viewpointForAdding.ID);
                }

                var coefViewpointRemovingComments = new List<BcfElementClasses.CustomComment>();
                foreach (BcfElementClasses.CustomComment comment in topic.Comments)
                {
                    // A comment still in edit mode whose list ends with the placeholder receives
                    // any topic viewpoints it lacks, inserted before the placeholder.
                    if (comment.StoredComment != null)
                    {
                        // Update the ViewPoint property of the last comment by first topic added view point
                        if (comment.Viewpoints.Any() && IsViewpointForAdding(comment.Viewpoints.Last()))
                        {
                            foreach (BcfElementClasses.CustomViewpoint topicViewpoint in topic.Viewpoints)
                            {
                                if (!comment.Viewpoints.ItemsContains(topicViewpoint.ID))
                                {
                                    comment.Viewpoints.ItemsInsert(comment.Viewpoints.Count - 1, topicViewpoint.ID, topicViewpoint);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (BcfElementClasses.CustomViewpoint commentViewpoint in comment.Viewpoints)
                        {
                            // A comment not in edit mode that refers to a real viewpoint no longer
                            // on the topic is queued for removal.
                            if (!IsViewpointForAdding(commentViewpoint) && !topic.Viewpoints.ItemsContains(commentViewpoint.ID))
                            {
                                coefViewpointRemovingComments.Add(comment); // Having two viewpoint sets the situation can be only if viewpoint was removed
                            }
                        }
                    }
                }

                // Remove comments without viewpoints
                foreach (BcfElementClasses.CustomComment coefRemovingComment in coefViewpointRemovingComments)
                {
                    // Removal happens after the loop, since the comment collection cannot change
                    // while it is being enumerated.
                    _ = topic.Comments.ItemsRemove(coefRemovingComment.Guid);
                }

                if (topic.Comments.Count > 0)
                {
                    BcfElementClasses.CustomComment lastComment = topic.Comments.Last();
                    // The last comment mirrors the topic's type and status, so a type change made
                    // during editing carries over to it.
                    lastComment.Status = topic.TopicType; // Keeping lastComment.Status Up-to-date if user change TopicType in the part of editing
                    lastComment.VerbalStatus = topic.TopicStatus;
                }

                if (switchToShowMode)
                {
                    topic.IsModifiedByUser = false;
                }
            }
            else if (isComment)
            {
                var comment = (BcfElementClasses.CustomComment)te;
                if (comment.ParentTopic != null)
                {
                    topic = comment.ParentTopic;

                    if (comment.StoredComment != null)
                    {
                        if (switchToShowMode)
                        {
                            comment.StoredComment = null;
                        }

                        comment.ModifiedAuthor = Environment.UserName;
                        comment.ModifiedDate = DateTime.UtcNow;

                        if (switchToShowMode)
                        {
                            // Remove "view point for adding" item if this item is last afrer editing
                            if (comment.CommentAddedViewPoint != null || (comment.Viewpoints.Any() && IsViewpointForAdding(comment.Viewpoints.Last())))
                            {
                                comment.Viewpoints.ItemsClear();
                                if (comment.CommentAddedViewPoint != null)
                                {
                                    comment.Viewpoints.ItemsAdd(comment.CommentAddedViewPoint.ID, comment.CommentAddedViewPoint);
                                    comment.CommentAddedViewPoint = null;
                                }
                            }
                        }

                        // Update the parent topic's ViewPoint with the last viewpoint if topic does not contain it
                        if (comment.Viewpoints.Count == 1 && !IsViewpointForAdding(comment.Viewpoints.Last()) && !topic.Viewpoints.ItemsContains(comment.Viewpoints.Last().ID))
                        {
                            int topicVpIndex = topic.Viewpoints.Count();

                            if (topicVpIndex > 0)
                            {
                                BcfElementClasses.CustomViewpoint lastVp = topic.Viewpoints.Last();
                                if (IsViewpointForAdding(lastVp)) // The parent item for a comment can contain the ViewPoint for adding a viewpoint
                                {
                                    topicVpIndex--;
                                }
                            }

                            BcfElementClasses.CustomViewpoint first = comment.Viewpoints.First();
                            if (topicVpIndex == 0)
                            {
                                first.ViewpointName = "viewpoint";
                                first.SnapshotName = "snapshot";
                            }

                            topic.Viewpoints.ItemsInsert(topicVpIndex, first.ID, first);
                            topic.ModifiedAuthor = Environment.UserName;
                            topic.ModifiedDate = DateTime.UtcNow;
                        }

                        if (switchToShowMode)
                        {
                            comment.IsModifiedByUser = false;
                        }
                    }
                }
            }
            else
            {
                return;
            }

            // Refreshing viewpoints' ordinal numbers
            if (topic != null)
            {
                // Viewpoint indexes are renumbered from 0 after every insertion and removal.
                for (int index = 0; index < topic.Viewpoints.Count; index++)
                {
                    topic.Viewpoints[index].Index = index;
                }
            }

            // Reselecting recomputes the button states for the committed element.
            SelectTreeElement(te);

            BcfButtonStateProvider.ButtonState.ButtonViewEditEnabled = !IsTreeElementInEditMode(SelectedTE);

            // Writing a changed doc
            if (switchToShowMode)
            {
                BcfElementClasses.CustomBcf parentBcf = GetBcfParent(te);
                if (parentBcf != null)
                {
                    RunBcfChangedActions(parentBcf);
                }
            }
        }

        /// <summary>
        /// Clearing to null first makes the SelectedTE setter run even when te is already selected,
        /// so the IsSelected flags and button states are refreshed.
        /// </summary>
        private void SelectTreeElement(BcfElementClasses.TreeElement te)
        {
            // Unselecting the previously selected item
            if (SelectedTE != null)
            {
                SelectedTE.IsSelected = false;
                SelectedTE = null;
            }

            // Selecting an item in the our treeview (used for setting border)
            if (te != null)
            {
                SelectedTE = te;
                SelectedTE.IsSelected = true;
            }
        }

        /// <summary>
        /// Opens a topic or comment for editing by swapping in a copy made with
        /// Utils.CreateObjectCopy. BCF roots, null and elements already in edit mode are ignored.
        /// </summary>
        private void SwitchTreeElementToEditMode(BcfElementClasses.TreeElement te)
        {
            if (te == null)
            {
                return;
            }

            // Adding not allowed for bcf
            if (te is BcfElementClasses.CustomBcf)
            {
                return;
            }

            if (IsTreeElementInEditMode(te))
            {
                return;
            }

            if (te is BcfElementClasses.CustomTopic)
            {
                if (((BcfElementClasses.CustomTopic)te).StoredTopic == null)
                {
                    var copiedTopic = (BcfElementClasses.CustomTopic)Utils.CreateObjectCopy(te);
                    ExchangeTopicProperties((BcfElementClasses.CustomTopic)te, copiedTopic);
                }
            }
            else if (te is BcfElementClasses.CustomComment)
            {
                if (((BcfElementClasses.CustomComment)te).StoredComment == null)
                {
                    var copiedComment = (BcfElementClasses.CustomComment)Utils.CreateObjectCopy(te);
                    ExchangeComment((BcfElementClasses.CustomComment)te, copiedComment);
                }
            }

            BcfButtonStateProvider.ButtonState.ButtonViewEditEnabled = !IsTreeElementInEditMode(te);
        }

        /// <summary>
        /// Discards edits to a topic or comment by restoring its stored original. It then drops
        /// comment viewpoints, or whole comments, that refer to viewpoints no longer on the topic,
        /// and tells the host about the change if the user had modified the element. Elements not
        /// in edit mode are ignored.
        /// </summary>
        private void SwitchTreeElementToShowModeNotSaving(BcfElementClasses.TreeElement te)
        {
            if (te == null)
            {
                return;
            }

            BcfElementClasses.CustomBcf parentBcf = GetBcfParent(te);
            if (parentBcf == null)
            {
                return;
            }

            bool isTopic = te is BcfElementClasses.CustomTopic;
            bool isComment = te is BcfElementClasses.CustomComment;

            if (isTopic)
            {
                var topic = (BcfElementClasses.CustomTopic)te;

                if (topic.StoredTopic == null)
                {
                    return;
                }

                ExchangeTopicProperties(topic, null);

                var coefViewpointRemovingComments = new List<BcfElementClasses.CustomComment>();
                foreach (BcfElementClasses.CustomComment comment in topic.Comments)
                {
                    if (comment.Viewpoints.Any())
                    {
                        if (IsViewpointForAdding(comment.Viewpoints.Last()))
                        {
                            // In a comment still offering choices, viewpoints the topic no longer
                            // has are removed, while the trailing placeholder stays.
                            if (comment.Viewpoints.Count > 1)
                            {
                                // Removing viewpoints if this had been removed in the part of viewpoint removing
                                // except the last item for adding in a comment
                                var coefRemovingViewpoints = new List<int>();
                                for (int index = 0; index < comment.Viewpoints.Count - 1; index++)
                                {
                                    if (!topic.Viewpoints.ItemsContains(comment.Viewpoints[index].ID))
                                    {
                                        coefRemovingViewpoints.Add(index);
                                    }
                                }

                                // Indexes are removed from the highest down, so earlier positions
                                // stay valid. For example, [0, 2] removes index 2 first and then
                                // index 0.
                                for (int index = coefRemovingViewpoints.Count - 1; index >= 0; index--)
                                {
                                    comment.Viewpoints.ItemsRemoveAt(coefRemovingViewpoints[index]);
                                }
                            }
                        }
                        else
                        {
                            foreach (BcfElementClasses.CustomViewpoint viewpoint in comment.Viewpoints)
                            {
                                // A comment holding a viewpoint that was deleted from the topic is
                                // queued for removal as a whole.
                                if (!IsViewpointForAdding(viewpoint) && !topic.Viewpoints.ItemsContains(viewpoint.ID))
                                {
                                    coefViewpointRemovingComments.Add(comment);
                                }
                            }
                        }
                    }
                }

                // Removing a comment without viewpoints if this had been removed
                foreach (BcfElementClasses.CustomComment coefRemovingComment in coefViewpointRemovingComments)
                {
                    _ = topic.Comments.ItemsRemove(coefRemovingComment.Guid);
                }

                if (topic.IsModifiedByUser)
                {
                    topic.IsModifiedByUser = false;
                    // BcfPanApi_Changed is raised directly, so the host is notified without going
                    // through the IsDocChanged check.
                    BcfPanApi_Changed.Invoke();
                }
            }
            else if (isComment)
            {
                var comment = (BcfElementClasses.CustomComment)te;

                if (comment.StoredComment == null)
                {
                    return;
                }

                ExchangeComment(comment, null);

                // After the restore, a comment whose single real viewpoint the topic no longer has
                // is deleted, and the host is notified.
                if (comment.ParentTopic != null && comment.Viewpoints.Count == 1)
                {
                    if (!IsViewpointForAdding(comment.Viewpoints.First()))
                    {
                        BcfElementClasses.CustomTopic parentTopic = comment.ParentTopic;
                        if (!parentTopic.Viewpoints.ItemsContains(comment.Viewpoints.First().ID))
                        {
                            _ = parentTopic.Comments.ItemsRemove(comment.Guid);
                            BcfPanApi_Changed.Invoke();
                            return;
                        }
                    }
                }

                if (comment.IsModifiedByUser)
                {
                    comment.IsModifiedByUser = false;
                    BcfPanApi_Changed.Invoke();
                }
            }

            // The button state follows the current selection, which the exchange methods have just
            // set.
            BcfButtonStateProvider.ButtonState.ButtonViewEditEnabled = !IsTreeElementInEditMode(SelectedTE);
        }

        /// <summary>
        /// Commits every topic and comment still in edit mode with switchToShowMode false, so
        /// values are stamped and viewpoints reconciled while the elements stay open for editing.
        /// </summary>
        private void SwitchTvisToShowModeSaving(List<BcfElementClasses.TreeElement> bcfTreeElements)
        {
            // Switching tvis in the show mode if saving file
            foreach (BcfElementClasses.TreeElement te in bcfTreeElements)
            {
                if (te is BcfElementClasses.CustomTopic)
                {
                    if (((BcfElementClasses.CustomTopic)te).StoredTopic != null)
                    {
                        SaveTreeElementState(te, false);
                    }
                }
                else if (te is BcfElementClasses.CustomComment && ((BcfElementClasses.CustomComment)te).StoredComment != null)
                {
                    SaveTreeElementState(te, false);
                }
            }
        }

        #endregion

        /// <summary>
        /// Remembers the control losing focus before the base handling runs, so
        /// LastKeyboardFocusedControl names the last control the user worked in even after focus
        /// has left the panel.
        /// </summary>
        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if (e.OldFocus is Control)
            {
                m_lastKeyboardFocusedControl = (Control)e.OldFocus;
            }

            base.OnPreviewLostKeyboardFocus(e);
        }
    }
}
