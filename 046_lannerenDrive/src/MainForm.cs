/*
 * Holds the state, injected services and control references of the app's borderless main window,
 * and its constructor gives that window its look. The constructor stores every injected service,
 * sets the silent-mode default and calls InitializeComponent. It then gives the form and each
 * panel a rounded region, double buffering and colors from the Colors palette. A group of bool
 * flags tracks authorization, synchronization, pinning and fade state. Three public properties
 * copy their flag into Program.ContextMenu only when the value changes, which keeps the tray menu
 * in step with the form. IgnoreAutoLogin is a flag that clears itself when read.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using lanneren.Drive;
using lanneren.Drive.Alerts;
using lanneren.Drive.Business;
using lanneren.Drive.Exceptions;
using lanneren.Drive.Helpers;
using lanneren.Drive.Logging;
using Nano.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

namespace lanneren.Drive
{
    public partial class MainForm : Form
    {
        #region Const, fields, properties

        /// <summary>
        /// A no-break space (U+00A0) used as a separator character; unlike a normal space, it will
        /// not match ordinary whitespace in text.
        /// </summary>
        private const char _separator = '\u00A0';
        private int _defaultLocationX;
        private int _defaultLocationY;
        private bool _isFadeOut;
        private bool _isNotificationsOff;
        /// <summary>
        /// The only flag here that starts as true; all the other bool flags start as false.
        /// </summary>
        private bool _isDrawBorder = true;
        private bool _isBlockFadeOut;
        private bool _isPinned;
        private bool _isAuthorizationInProgress;
        private bool _isAuthorizationWithRefreshTokenInProgress;
        private bool _isDriveSynchronizationInProgress;
        private bool _isStatusSpinner;
        private bool _isSynchronizationStateChanging;
        private bool _isSelectPrivateProject;
        private bool _isLicenseCheckInProgress;
        private bool _ignoreAutoLogin;
        /// <summary>
        /// Declared volatile, so each read sees the latest value written by any thread rather than
        /// a cached copy.
        /// </summary>
        private volatile int _commandsCount;
        /// <summary>
        /// A Windows Forms timer, so its Tick handler runs on the UI thread and may touch controls
        /// directly.
        /// </summary>
        private System.Windows.Forms.Timer _animator;
        /// <summary>
        /// Two separate sources, so that deleting local copies can be cancelled without cancelling
        /// the work that _cts controls, and the reverse.
        /// </summary>
        private CancellationTokenSource _cts;
        private CancellationTokenSource _ctsDeletingLocalCopies;
        private bool _isLogoutRequested;
        /// <summary>
        /// Filled with RecentAuthentication entries; it stays null until something assigns it.
        /// </summary>
        private List<RecentAuthentication> _recentAuthentications;
        private ToolTip _toolTip;
        private bool _isFormInitialized;
        private bool _isCrossClicked;
        private bool _isDeletingLocalCopiesInProgress;
        private bool _isAutoLoginForbidden;
        private bool _isExtensionsChecked;
        /// <summary>
        /// Fixed Russian status texts for the state where all files are synchronized and the state
        /// where synchronization is off.
        /// </summary>
        private const string _syncDone = "Все файлы синхронизированы";
        private const string _syncOff = "Синхронизация отключена";
        /// <summary>
        /// A second UI-thread timer, kept apart from _animator so each one can be started and
        /// stopped on its own.
        /// </summary>
        private System.Windows.Forms.Timer _timerToStopSync;
        private List<string> _syncFiles;

        /// <summary>
        /// All services are readonly and set only in the constructor, so they are never swapped
        /// while the form is alive.
        /// </summary>
        private readonly RefreshTokenManager _refreshTokenManager;
        private readonly AuthorizationService _authorizationService;
        private readonly Service _service;
        private readonly RecentAuthenticationService _recentAuthenticationService;
        private readonly RootManager _rootManager;
        private readonly DriveItemsManager _driveItemsManager;
        private readonly UserDtoManager _userDtoManager;
        private readonly NotificationService _notificationService;
        private readonly HttpConnectionService _httpConnectionService;
        private readonly SignalRConnectionService _signalRConnectionService;
        private readonly FileManager _fileManager;
        private readonly UpdateCheckerService _updateCheckerService;
        private readonly ExtensionModuleCompatibilityChecker _extensionModuleCompatibilityChecker;
        private readonly TempFoldersManager _tempFoldersManager;
        private readonly DriveItemInfoService _driveItemInfoService;
        private readonly CancelEditRequestNotifier _cancelEditRequestNotifier;
        private readonly LinkCreatedNotifier _linkCreatedNotifier;
        private readonly AgreementCreatedNotifier _agreementCreatedNotifier;
        private readonly FileChangedNotifier _fileChangedNotifier;
        private readonly ServerInfoManager _serverInfoManager;
        private readonly AvatarManager _avatarManager;
        private readonly LicenseChecker _licenseChecker;
        private readonly UploadProgressMiddleware _uploadProgressMiddleware;
        private readonly ReconnectService _reconnectService;
        /// <summary>
        /// The qualified name Logging.LoggerFactory picks the project's own factory type from the
        /// lanneren.Drive.Logging namespace.
        /// </summary>
        private readonly Logging.LoggerFactory _loggerFactory;
        private readonly ILogger _logger;

        /// <summary>
        /// The designer container; it stays null until InitializeComponent runs.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Control fields that InitializeComponent assigns; all of them are null before that call.
        /// </summary>
        private TableLayoutPanel tlpLogin;
        private PictureBox pbLogo;
        private CustomTextBox tbServer;
        private CustomTextBox tbLogin;
        private CustomPasswordTextBox tbPassword;
        private Button bLogin;
        private Label lLoginError;
        private LinkLabel llLoginOffline;
        private TableLayoutPanel tlpLoginWithRefreshToken;
        private PictureBox pbSpinnerLoginWithRefreshToken;
        private Label lLoginWithRefreshToken;
        private Button bCancelLoginWithRefrashToken;
        private TableLayoutPanel tlpSelectProject;
        private Label lProjects;
        private CustomListViewForProjects lvProjects;
        private Button bSelectProjects;
        private TableLayoutPanel tlpMain;
        private CustomPictureBox pbAvatar;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lUserDescription;
        private Label lLogin;
        private PictureBox pbBrowser;
        private PictureBox pbOfflineMode;
        private PictureBox pbCross;
        private TableLayoutPanel tlpStatusBar;
        private CustomPictureBoxCircleProgressBar pbStatus;
        private CustomLabelWithScrolling lStatus;
        private Button bBuy;
        private CustomListViewForNotifications lvNotifications;
        private TableLayoutPanel tlpProfile;
        private TableLayoutPanel tlpSettings;
        private PictureBox pbPin;
        private PictureBox pbNotifications;
        private PictureBox pbLogout;
        private Label lUserDescription1;
        private Label lLogin1;
        private LinkLabel llPersonalCabinet;
        private TableLayoutPanel tlpButtonSettings;
        private PictureBox pbSettings;
        private Label lSettings;
        private PictureBox pbSettingsGo;
        private TableLayoutPanel tlpButtonReference;
        private PictureBox pbReference;
        private Label lReference;
        private CustomPictureBox pbAvatar1;
        private Label lSettings1;
        private TableLayoutPanel tlpSwitchAutorun;
        private Label lAutorun;
        private CustomPictureBoxSwitch pbAutorun;
        private TableLayoutPanel tlpSwitchExtendedLog;
        private Label lExtendedLog;
        private PictureBox pbShowLog;
        private CustomPictureBoxSwitch pbExtendedLog;
        private TableLayoutPanel tlpLocalCopies;
        private Label lLocalCopies;
        private Label lLocalCopiesValue;
        private PictureBox pbLocalCopies;
        private Label lVersion;
        private PictureBox pbBack1;
        private PictureBox pbBack;
        private PictureBox pbBack2;
        private TableLayoutPanel tlpUpdate;
        private Label lUpdateHeader;
        private Label lUpdateVersion;
        private Button bUpdate;
        private Button bExit;
        private CustomProgressBar pbUpdate;
        private Button bUpdateCancel;
        private TableLayoutPanel tlpExplorerExtensions;
        private Label lExplorerExtensions;
        private Label lExplorerExtensionsInstalled;
        private LinkLabel llExplorerExtensionsInstall;

        /// <summary>
        /// Changes only when the new value differs, so setting the same value again never touches
        /// the context menu.
        /// </summary>
        public bool IsAuthorizationInProgress
        {
            get { return _isAuthorizationInProgress; }
            set
            {
                if (_isAuthorizationInProgress != value)
                {
                    _isAuthorizationInProgress = value;
                    // Copies the new state to the shared Program.ContextMenu, so the tray menu
                    // matches the form.
                    Program.ContextMenu.IsAuthorizationInProgress = _isAuthorizationInProgress;
                }
            }
        }
        /// <summary>
        /// Works like IsAuthorizationInProgress, but for login that uses a stored refresh token.
        /// </summary>
        public bool IsAuthorizationWithRefreshTokenInProgress 
        { 
            get { return _isAuthorizationWithRefreshTokenInProgress; }
            set
            {
                if (_isAuthorizationWithRefreshTokenInProgress != value)
                {
                    _isAuthorizationWithRefreshTokenInProgress = value;
                    Program.ContextMenu.IsAuthorizationWithRefreshTokenInProgress = _isAuthorizationWithRefreshTokenInProgress;
                }
            }
        }
        /// <summary>
        /// Besides copying the flag to the context menu, a real change also updates the Buy button
        /// and may recount the cache size.
        /// </summary>
        public bool IsDriveSynchronizationInProgress
        {
            get { return _isDriveSynchronizationInProgress; }
            set
            {
                if (_isDriveSynchronizationInProgress != value)
                {
                    _isDriveSynchronizationInProgress = value;
                    Program.ContextMenu.IsDriveSynchronizationInProgress = _isDriveSynchronizationInProgress;
                    // The control work is wrapped in InvokeIfRequired, because this setter touches
                    // bBuy and tlpSettings and may be called from code that is not running on the
                    // UI thread.
                    this.InvokeIfRequired(() => {
                        UpdateBuyButtonEnabledState();
                        // Recounts the cache only when synchronization has just finished and the
                        // settings panel is showing. The task is not awaited, so the setter
                        // returns at once.
                        if (!_isDriveSynchronizationInProgress && tlpSettings.Visible) CountCacheSize().ConfigureAwait(false);
                    });                    
                }
            }
        }
        /// <summary>
        /// A plain flag with no side effects, unlike the authorization and sync properties above.
        /// </summary>
        public bool IsBlockFadeOut
        {
            get { return _isBlockFadeOut; }
            set { _isBlockFadeOut = value; }
        }
        /// <summary>
        /// Read-only from outside the class, so pinning can only be changed from inside MainForm.
        /// </summary>
        public bool IsPinned => _isPinned;
        /// <summary>
        /// Reading this property resets it: after IgnoreAutoLogin = true, the first get returns
        /// true and the next get returns false, so the flag skips auto-login only once.
        /// </summary>
        public bool IgnoreAutoLogin 
        { 
            get 
            {
                // The value is saved before the field is cleared, so the caller still gets the
                // value that was set.
                var ignoreAutoLogin = _ignoreAutoLogin;
                _ignoreAutoLogin = false;
                return ignoreAutoLogin; 
            }
            set { _ignoreAutoLogin = value; }
        }

        #endregion


        /// <summary>
        /// Stores the injected services, then builds the window's look. The service fields must be
        /// set first, and InitializeComponent must run before any control below is styled.
        /// </summary>
        public MainForm(RefreshTokenManager refreshTokenManager,
                        AuthorizationService authorizationService,
                        Service service, 
                        RecentAuthenticationService recentAuthenticationService,
                        RootManager rootManager,
                        DriveItemsManager driveItemsManager,
                        UserDtoManager userDtoManager,
                        NotificationService notificationService,
                        HttpConnectionService httpConnectionService,
                        SignalRConnectionService signalRConnectionService,
                        FileManager fileManager,
                        UpdateCheckerService updateCheckerService,
                        ExtensionModuleCompatibilityChecker extensionModuleCompatibilityChecker,
                        TempFoldersManager tempFoldersManager,
                        DriveItemInfoService driveItemInfoService,
                        CancelEditRequestNotifier cancelEditRequestNotifier,
                        LinkCreatedNotifier linkCreatedNotifier,
                        AgreementCreatedNotifier agreementCreatedNotifier,
                        FileChangedNotifier fileChangedNotifier,
                        ServerInfoManager serverInfoManager,
                        AvatarManager avatarManager,
                        LicenseChecker licenseChecker,
                        UploadProgressMiddleware uploadProgressMiddleware,
                        ReconnectService reconnectService,
                        Logging.LoggerFactory loggerFactory,
                        ILogger<MainForm> logger)
        {
            _refreshTokenManager = refreshTokenManager;
            _authorizationService = authorizationService;
            _service = service;
            _recentAuthenticationService = recentAuthenticationService;
            _rootManager = rootManager;
            _driveItemsManager = driveItemsManager;
            _userDtoManager = userDtoManager;
            _notificationService = notificationService;
            _httpConnectionService = httpConnectionService;
            _signalRConnectionService = signalRConnectionService;
            _fileManager = fileManager;
            _updateCheckerService = updateCheckerService;
            _extensionModuleCompatibilityChecker = extensionModuleCompatibilityChecker;
            _tempFoldersManager = tempFoldersManager;
            _driveItemInfoService = driveItemInfoService;
            _cancelEditRequestNotifier = cancelEditRequestNotifier;
            _linkCreatedNotifier = linkCreatedNotifier;
            _agreementCreatedNotifier = agreementCreatedNotifier;
            _fileChangedNotifier = fileChangedNotifier;
            _serverInfoManager = serverInfoManager;
            _avatarManager = avatarManager;
            _licenseChecker = licenseChecker;
            _uploadProgressMiddleware = uploadProgressMiddleware;
            _reconnectService = reconnectService;
            _loggerFactory = loggerFactory;
            _logger = logger;
            // The notifications-off flag starts from DefaultSettings.SilentMode, before any
            // control exists.
            _isNotificationsOff = DefaultSettings.SilentMode;
            // Creates the controls. Every control access after this line depends on it, because
            // the control fields are null until it runs.
            InitializeComponent();
            // Clips the form to a rounded rectangle that uses the same corner radius on both axes.
            // The region is built once from the current Width and Height, so a later resize keeps
            // this outline.
            Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, Width, Height, Animation.GetCornerRadius(), Animation.GetCornerRadius()));
            BackColor = Colors.Background;
            // The form starts fully transparent.
            Opacity = 0;
            // Losing focus fades the window out unless it is pinned. With _isPinned set to true,
            // the window stays visible when the user clicks elsewhere.
            Deactivate += (s, e) => { if (!_isPinned) FadeOut(); };

            //Login
            tlpLogin.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, tlpLogin.Width, tlpLogin.Height, Animation.GetCornerRadius(), Animation.GetCornerRadius()));
            // Double buffering on the panel reduces flicker when it is redrawn.
            tlpLogin.SetDoubleBuffered();
            pbLogo.Image = Properties.Resources.logo;                                                                                         

            lLoginError.ForeColor = Colors.Error;

            // The three login text boxes share one style: the button corner radius and a border
            // that takes the ButtonNormal color when focused.
            tbServer.CornerRadius = Animation.GetButtonCornerRadius();
            tbServer.BorderColorNormal = Colors.Border;
            tbServer.BorderColorFocused = Colors.ButtonNormal;
            tbServer.BorderColorDisabled = Colors.BorderDisabled;
            tbLogin.CornerRadius = Animation.GetButtonCornerRadius();
            tbLogin.BorderColorNormal = Colors.Border;
            tbLogin.BorderColorFocused = Colors.ButtonNormal;
            tbLogin.BorderColorDisabled = Colors.BorderDisabled;
            tbPassword.CornerRadius = Animation.GetButtonCornerRadius();
            tbPassword.BorderColorNormal = Colors.Border;
            tbPassword.BorderColorFocused = Colors.ButtonNormal;
            tbPassword.BorderColorDisabled = Colors.BorderDisabled;

            // The login button gets the same rounded region and normal, hover and pressed colors
            // as the other filled buttons set up below.
            bLogin.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, bLogin.Width, bLogin.Height, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius()));
            bLogin.BackColor = Colors.ButtonNormal;
            bLogin.ForeColor = Color.White;
            bLogin.FlatAppearance.MouseOverBackColor = Colors.ButtonFocused;
            bLogin.FlatAppearance.MouseDownBackColor = Colors.ButtonPressed;

            // Starts with no error text, so the error label shows nothing until a login attempt
            // fails.
            lLoginError.Text = string.Empty;

            llLoginOffline.ActiveLinkColor = Colors.ButtonPressed;
            llLoginOffline.LinkColor = Colors.ButtonNormal;
            llLoginOffline.VisitedLinkColor = Colors.ButtonNormal;
            // The chained assignment sets Enabled to false and then Visible to false, so the
            // offline-login link starts hidden and inactive.
            llLoginOffline.Visible = llLoginOffline.Enabled = false;

            //LoginWithRefreshToken
            tlpLoginWithRefreshToken.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, tlpLoginWithRefreshToken.Width, tlpLoginWithRefreshToken.Height, Animation.GetCornerRadius(), Animation.GetCornerRadius()));
            tlpLoginWithRefreshToken.SetDoubleBuffered();

            // Uses the Border color for secondary text, as the other grey labels in this
            // constructor do.
            lLoginWithRefreshToken.ForeColor = Colors.Border;

            // The button that cancels a refresh-token login gets the standard filled-button style.
            bCancelLoginWithRefrashToken.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, bCancelLoginWithRefrashToken.Width, bCancelLoginWithRefrashToken.Height, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius()));
            bCancelLoginWithRefrashToken.BackColor = Colors.ButtonNormal;
            bCancelLoginWithRefrashToken.ForeColor = Color.White;
            bCancelLoginWithRefrashToken.FlatAppearance.MouseOverBackColor = Colors.ButtonFocused;
            bCancelLoginWithRefrashToken.FlatAppearance.MouseDownBackColor = Colors.ButtonPressed;

            //Update
            tlpUpdate.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, tlpUpdate.Width, tlpUpdate.Height, Animation.GetCornerRadius(), Animation.GetCornerRadius()));
            tlpUpdate.SetDoubleBuffered();

            lUpdateVersion.ForeColor = Colors.Border;

            bUpdate.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, bUpdate.Width, bUpdate.Height, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius()));
            bUpdate.BackColor = Colors.ButtonNormal;
            bUpdate.ForeColor = Color.White;
            bUpdate.FlatAppearance.MouseOverBackColor = Colors.ButtonFocused;
            bUpdate.FlatAppearance.MouseDownBackColor = Colors.ButtonPressed;

            // The exit button uses the background color for normal and hover states, so it looks
            // like flat text with colored lettering. Only a press changes its fill.
            bExit.BackColor = Colors.Background;
            bExit.ForeColor = Colors.ButtonNormal;
            bExit.FlatAppearance.MouseOverBackColor = Colors.Background;
            bExit.FlatAppearance.MouseDownBackColor = Colors.ButtonBackground;

            // All three line accent colors are set to ButtonNormal. lvProjects, by contrast, gets
            // Warning and Error for its Almost and Full accents.
            pbUpdate.BackColor = Colors.Background;
            pbUpdate.TextColor = Colors.Border;
            pbUpdate.LineBackColor = Colors.BackgroundAccent;
            pbUpdate.LineAccentColor = Colors.ButtonNormal;
            pbUpdate.LineAccentAlmost = Colors.ButtonNormal;
            pbUpdate.LineAccentFull = Colors.ButtonNormal;

            // The button that cancels an update gets the standard filled-button style.
            bUpdateCancel.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, bUpdateCancel.Width, bUpdateCancel.Height, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius()));
            bUpdateCancel.BackColor = Colors.ButtonNormal;
            bUpdateCancel.ForeColor = Color.White;
            bUpdateCancel.FlatAppearance.MouseOverBackColor = Colors.ButtonFocused;
            bUpdateCancel.FlatAppearance.MouseDownBackColor = Colors.ButtonPressed;

            //SelectProjects
            tlpSelectProject.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, tlpSelectProject.Width, tlpSelectProject.Height, Animation.GetCornerRadius(), Animation.GetCornerRadius()));
            tlpSelectProject.SetDoubleBuffered();

            pbBack2.BackColor = Colors.BackgroundAccent;
            lProjects.BackColor = Colors.BackgroundAccent;
            lvProjects.BackColor = Colors.Background;
            lvProjects.BackgroundColor = Colors.BackgroundAccent;
            lvProjects.AccentColor = Colors.ButtonNormal;
            // The projects list uses Warning and Error as its Almost and Full accents, unlike the
            // update bar above.
            lvProjects.AccentAlmost = Colors.Warning;
            lvProjects.AccentFull = Colors.Error;
            
            bSelectProjects.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, bSelectProjects.Width, bSelectProjects.Height, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius()));
            bSelectProjects.BackColor = Colors.ButtonNormal;
            bSelectProjects.ForeColor = Color.White;
            bSelectProjects.FlatAppearance.MouseOverBackColor = Colors.ButtonFocused;
            bSelectProjects.FlatAppearance.MouseDownBackColor = Colors.ButtonPressed;

            //Main
            tlpMain.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, tlpMain.Width, tlpMain.Height, Animation.GetCornerRadius(), Animation.GetCornerRadius()));
            tlpMain.SetDoubleBuffered();

            // The header row and every control in it get the BackgroundAccent color, so the row
            // reads as one band.
            tableLayoutPanel1.BackColor = Colors.BackgroundAccent;
            pbAvatar.BackColor = Colors.BackgroundAccent;
            lUserDescription.BackColor = Colors.BackgroundAccent;
            lLogin.BackColor = Colors.BackgroundAccent;
            lLogin.ForeColor = Colors.Border;
            pbBrowser.BackColor = Colors.BackgroundAccent;
            pbOfflineMode.BackColor = Colors.BackgroundAccent;
            pbCross.BackColor = Colors.BackgroundAccent;
            // The notifications list keeps the plain background, not the header's accent color.
            lvNotifications.BackColor = Colors.Background;

            //StatusBar            
            tlpStatusBar.SetDoubleBuffered();
            pbStatus.BackColor = Colors.BackgroundAccent;
            lStatus.BackColor = Colors.BackgroundAccent;
            
            // The Buy button gets the standard filled-button style. Whether it is enabled is set
            // later by UpdateBuyButtonEnabledState.
            bBuy.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, bBuy.Width, bBuy.Height, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius()));
            bBuy.BackColor = Colors.ButtonNormal;
            bBuy.ForeColor = Color.White;
            bBuy.FlatAppearance.MouseOverBackColor = Colors.ButtonFocused;
            bBuy.FlatAppearance.MouseDownBackColor = Colors.ButtonPressed;
            
            //Profile
            tlpProfile.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, tlpProfile.Width, tlpProfile.Height, Animation.GetCornerRadius(), Animation.GetCornerRadius()));
            tlpProfile.SetDoubleBuffered();

            pbBack.BackColor = Colors.BackgroundAccent;
            pbAvatar1.BackColor = Colors.BackgroundAccent;
            pbNotifications.BackColor = Colors.BackgroundAccent;
            pbPin.BackColor = Colors.BackgroundAccent;
            pbLogout.BackColor = Colors.BackgroundAccent;
            lLogin1.ForeColor = Colors.Border;
            llPersonalCabinet.ActiveLinkColor = Colors.ButtonPressed;
            llPersonalCabinet.LinkColor = Colors.ButtonNormal;
            // The personal cabinet link uses the same link colors as the offline-login link.
            llPersonalCabinet.VisitedLinkColor = Colors.ButtonNormal;

            pbSettings.BackColor = Colors.Background;
            lSettings.ForeColor = Colors.Border;

            pbSettingsGo.BackColor = Colors.Background;
            // This arrow starts hidden.
            pbSettingsGo.Visible = false;

            pbReference.BackColor = Colors.Background;
            lReference.ForeColor = Colors.Border;

            //Settings
            tlpSettings.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, tlpSettings.Width, tlpSettings.Height, Animation.GetCornerRadius(), Animation.GetCornerRadius()));
            tlpSettings.SetDoubleBuffered();

            pbBack1.BackColor = Colors.BackgroundAccent;
            lSettings1.BackColor = Colors.BackgroundAccent;

            pbAutorun.BackColor = Colors.Background;
            // Re-attaches the MouseUp handler each time the switch animation ends. Removing it
            // first keeps it from being attached twice if it is still attached; in C#, removing a
            // handler that is not attached does nothing.
            pbAutorun.AnimationEnds += () =>
            {
                pbAutorun.MouseUp -= pbAutorun_MouseUp;
                pbAutorun.MouseUp += pbAutorun_MouseUp;
            };
            
            lExplorerExtensions.BackColor = Colors.Background;

            lExplorerExtensionsInstalled.BackColor = Colors.Background;
            lExplorerExtensionsInstalled.ForeColor = Colors.Border;

            // The extensions install link uses the same link colors as the other links on the
            // form.
            llExplorerExtensionsInstall.ActiveLinkColor = Colors.ButtonPressed;
            llExplorerExtensionsInstall.LinkColor = Colors.ButtonNormal;
            llExplorerExtensionsInstall.VisitedLinkColor = Colors.ButtonNormal;

            pbShowLog.BackColor = Colors.Background;
            pbExtendedLog.BackColor = Colors.Background;
            // Uses the same re-attach pattern as pbAutorun, applied here to the extended-log
            // switch.
            pbExtendedLog.AnimationEnds += () =>
            {
                pbExtendedLog.MouseUp -= pbExtendedLog_MouseUp;
                pbExtendedLog.MouseUp += pbExtendedLog_MouseUp;
            };

            // The local-copies row uses the plain background, with its value shown in the grey
            // Border color.
            lLocalCopies.BackColor = Colors.Background;
            lLocalCopiesValue.BackColor = Colors.Background;
            lLocalCopiesValue.ForeColor = Colors.Border;
            pbLocalCopies.BackColor = Colors.Background;

            // The version label is the last control styled; it uses the same grey text as the
            // other secondary labels.
            lVersion.BackColor = Colors.Background;
            lVersion.ForeColor = Colors.Border;
        }
    }
}
