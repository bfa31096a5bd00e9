using System.Drawing;
using System.Windows.Forms;

namespace lanneren.Drive
{
    public partial class MainForm : Form
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            pbLogo = new PictureBox();
            tbServer = new CustomTextBox();
            tbLogin = new CustomTextBox();
            tbPassword = new CustomPasswordTextBox();
            lLoginError = new Label();
            bLogin = new Button();
            llLoginOffline = new LinkLabel();
            lLoginWithRefreshToken = new Label();
            bCancelLoginWithRefrashToken = new Button();
            pbSpinnerLoginWithRefreshToken = new PictureBox();
            pbBack2 = new PictureBox();
            lProjects = new Label();
            lvProjects = new CustomListViewForProjects();
            bSelectProjects = new Button();
            pbAvatar = new CustomPictureBox();
            lUserDescription = new Label();
            lLogin = new Label();
            pbBrowser = new PictureBox();
            pbOfflineMode = new PictureBox();
            pbCross = new PictureBox();
            pbStatus = new CustomPictureBoxCircleProgressBar();
            bBuy = new Button();
            lStatus = new CustomLabelWithScrolling();
            lvNotifications = new CustomListViewForNotifications();
            pbPin = new PictureBox();
            pbNotifications = new PictureBox();
            pbLogout = new PictureBox();
            lUserDescription1 = new Label();
            lLogin1 = new Label();
            llPersonalCabinet = new LinkLabel();
            pbSettings = new PictureBox();
            lSettings = new Label();
            pbSettingsGo = new PictureBox();
            lReference = new Label();
            pbReference = new PictureBox();
            pbAvatar1 = new CustomPictureBox();
            pbBack = new PictureBox();
            lSettings1 = new Label();
            lAutorun = new Label();
            pbAutorun = new CustomPictureBoxSwitch();
            lExtendedLog = new Label();
            pbShowLog = new PictureBox();
            pbExtendedLog = new CustomPictureBoxSwitch();
            lLocalCopies = new Label();
            lLocalCopiesValue = new Label();
            pbLocalCopies = new PictureBox();
            lVersion = new Label();
            pbBack1 = new PictureBox();
            lExplorerExtensionsInstalled = new Label();
            lExplorerExtensions = new Label();
            llExplorerExtensionsInstall = new LinkLabel();
            lUpdateHeader = new Label();
            lUpdateVersion = new Label();
            bUpdate = new Button();
            bExit = new Button();
            pbUpdate = new CustomProgressBar();
            bUpdateCancel = new Button();
            tlpLogin = new TableLayoutPanel();
            tlpLoginWithRefreshToken = new TableLayoutPanel();
            tlpProfile = new TableLayoutPanel();
            tlpSelectProject = new TableLayoutPanel();
            tlpMain = new TableLayoutPanel();
            tlpStatusBar = new TableLayoutPanel();
            tableLayoutPanel1 = new TableLayoutPanel();
            tlpButtonSettings = new TableLayoutPanel();
            tlpButtonReference = new TableLayoutPanel();
            tlpSettings = new TableLayoutPanel();
            tlpSwitchAutorun = new TableLayoutPanel();
            tlpSwitchExtendedLog = new TableLayoutPanel();
            tlpLocalCopies = new TableLayoutPanel();
            tlpExplorerExtensions = new TableLayoutPanel();
            tlpUpdate = new TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)pbLogo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbSpinnerLoginWithRefreshToken).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbBack2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbAvatar).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbBrowser).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbOfflineMode).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbCross).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbStatus).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbPin).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbNotifications).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbLogout).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbSettings).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbSettingsGo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbReference).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbAvatar1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbBack).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbAutorun).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbShowLog).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbExtendedLog).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbLocalCopies).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbBack1).BeginInit();
            tlpLogin.SuspendLayout();
            tlpLoginWithRefreshToken.SuspendLayout();
            tlpProfile.SuspendLayout();
            tlpSelectProject.SuspendLayout();
            tlpMain.SuspendLayout();
            tlpStatusBar.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tlpButtonSettings.SuspendLayout();
            tlpButtonReference.SuspendLayout();
            tlpSettings.SuspendLayout();
            tlpSwitchAutorun.SuspendLayout();
            tlpSwitchExtendedLog.SuspendLayout();
            tlpLocalCopies.SuspendLayout();
            tlpExplorerExtensions.SuspendLayout();
            tlpUpdate.SuspendLayout();
            SuspendLayout();
            // 
            // pbLogo
            // 
            tlpLogin.SetColumnSpan(pbLogo, 3);
            pbLogo.Dock = DockStyle.Fill;
            pbLogo.Location = new Point(40, 40);
            pbLogo.Margin = new Padding(40, 40, 40, 3);
            pbLogo.Name = "pbLogo";
            pbLogo.Size = new Size(238, 148);
            pbLogo.SizeMode = PictureBoxSizeMode.Zoom;
            pbLogo.TabIndex = 0;
            pbLogo.TabStop = false;
            // 
            // tbServer
            // 
            tbServer.AutoSize = true;
            tbServer.BorderColorDisabled = Color.Empty;
            tbServer.BorderColorFocused = Color.Empty;
            tbServer.BorderColorNormal = Color.Empty;
            tlpLogin.SetColumnSpan(tbServer, 3);
            tbServer.Dock = DockStyle.Fill;
            tbServer.Location = new Point(40, 194);
            tbServer.Margin = new Padding(40, 3, 40, 3);
            tbServer.MinimumSize = new Size(0, 30);
            tbServer.Name = "tbServer";
            tbServer.Placeholder = "Сервер";
            tbServer.Size = new Size(238, 41);
            tbServer.TabIndex = 1;
            tbServer.KeyUp += tb_KeyUp;
            tbServer.TextChanged += tbLogin_TextChanged;
            // 
            // tbLogin
            // 
            tbLogin.AutoSize = true;
            tbLogin.BorderColorDisabled = Color.Empty;
            tbLogin.BorderColorFocused = Color.Empty;
            tbLogin.BorderColorNormal = Color.Empty;
            tlpLogin.SetColumnSpan(tbLogin, 3);
            tbLogin.Dock = DockStyle.Fill;
            tbLogin.Location = new Point(40, 241);
            tbLogin.Margin = new Padding(40, 3, 40, 3);
            tbLogin.MinimumSize = new Size(0, 30);
            tbLogin.Name = "tbLogin";
            tbLogin.Placeholder = "Логин";
            tbLogin.Size = new Size(238, 41);
            tbLogin.TabIndex = 2;
            tbLogin.KeyUp += tb_KeyUp;
            tbLogin.TextChanged += tbLogin_TextChanged;
            // 
            // tbPassword
            // 
            tbPassword.AutoSize = true;
            tbPassword.BorderColorDisabled = Color.Empty;
            tbPassword.BorderColorFocused = Color.Empty;
            tbPassword.BorderColorNormal = Color.Empty;
            tlpLogin.SetColumnSpan(tbPassword, 3);
            tbPassword.Dock = DockStyle.Fill;
            tbPassword.ImageSize = new Size(24, 24);
            tbPassword.Location = new Point(40, 288);
            tbPassword.Margin = new Padding(40, 3, 40, 3);
            tbPassword.MinimumSize = new Size(0, 30);
            tbPassword.Name = "tbPassword";
            tbPassword.PasswordInvisibleDisabledImage = null;
            tbPassword.PasswordInvisibleImage = null;
            tbPassword.PasswordVisibleDisabledImage = null;
            tbPassword.PasswordVisibleImage = null;
            tbPassword.Placeholder = "Пароль";
            tbPassword.SelectionLength = 0;
            tbPassword.SelectionStart = 0;
            tbPassword.Size = new Size(238, 41);
            tbPassword.TabIndex = 3;
            tbPassword.KeyUp += tb_KeyUp;
            // 
            // lLoginError
            // 
            lLoginError.AutoSize = true;
            tlpLogin.SetColumnSpan(lLoginError, 3);
            lLoginError.Dock = DockStyle.Fill;
            lLoginError.ForeColor = Color.Red;
            lLoginError.Location = new Point(40, 332);
            lLoginError.Margin = new Padding(40, 0, 40, 0);
            lLoginError.Name = "lLoginError";
            lLoginError.Size = new Size(238, 47);
            lLoginError.TabIndex = 4;
            lLoginError.Text = "Error text";
            lLoginError.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // bLogin
            // 
            bLogin.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            bLogin.AutoSize = true;
            bLogin.FlatAppearance.BorderSize = 0;
            bLogin.FlatStyle = FlatStyle.Flat;
            bLogin.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            bLogin.Location = new Point(98, 387);
            bLogin.MinimumSize = new Size(0, 30);
            bLogin.Name = "bLogin";
            bLogin.Size = new Size(121, 30);
            bLogin.TabIndex = 5;
            bLogin.TabStop = false;
            bLogin.Text = "ВОЙТИ";
            bLogin.UseVisualStyleBackColor = true;
            bLogin.Click += bLogin_Click;
            bLogin.EnabledChanged += button_EnabledChanged;
            bLogin.Paint += ButtonPaintBackground;
            // 
            // llLoginOffline
            // 
            llLoginOffline.Anchor = AnchorStyles.None;
            llLoginOffline.AutoSize = true;
            llLoginOffline.Location = new Point(107, 444);
            llLoginOffline.Name = "llLoginOffline";
            llLoginOffline.Size = new Size(102, 15);
            llLoginOffline.TabIndex = 6;
            llLoginOffline.TabStop = true;
            llLoginOffline.Text = "Офлайн проекты";
            llLoginOffline.LinkClicked += llLoginOffline_LinkClicked;
            // 
            // lLoginWithRefreshToken
            // 
            lLoginWithRefreshToken.AutoSize = true;
            tlpLoginWithRefreshToken.SetColumnSpan(lLoginWithRefreshToken, 3);
            lLoginWithRefreshToken.Dock = DockStyle.Fill;
            lLoginWithRefreshToken.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            lLoginWithRefreshToken.Location = new Point(3, 237);
            lLoginWithRefreshToken.Name = "lLoginWithRefreshToken";
            lLoginWithRefreshToken.Size = new Size(312, 143);
            lLoginWithRefreshToken.TabIndex = 1;
            lLoginWithRefreshToken.Text = "Авторизация на сервере...";
            lLoginWithRefreshToken.TextAlign = ContentAlignment.TopCenter;
            // 
            // bCancelLoginWithRefrashToken
            // 
            bCancelLoginWithRefrashToken.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            bCancelLoginWithRefrashToken.FlatAppearance.BorderSize = 0;
            bCancelLoginWithRefrashToken.FlatStyle = FlatStyle.Flat;
            bCancelLoginWithRefrashToken.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            bCancelLoginWithRefrashToken.Location = new Point(98, 388);
            bCancelLoginWithRefrashToken.MinimumSize = new Size(0, 30);
            bCancelLoginWithRefrashToken.Name = "bCancelLoginWithRefrashToken";
            bCancelLoginWithRefrashToken.Size = new Size(121, 30);
            bCancelLoginWithRefrashToken.TabIndex = 2;
            bCancelLoginWithRefrashToken.TabStop = false;
            bCancelLoginWithRefrashToken.Text = "ОТМЕНА";
            bCancelLoginWithRefrashToken.UseVisualStyleBackColor = true;
            bCancelLoginWithRefrashToken.Click += bCancelLoginWithRefrashToken_Click;
            bCancelLoginWithRefrashToken.EnabledChanged += button_EnabledChanged;
            bCancelLoginWithRefrashToken.Paint += ButtonPaintBackground;
            // 
            // pbSpinnerLoginWithRefreshToken
            // 
            pbSpinnerLoginWithRefreshToken.Anchor = AnchorStyles.Bottom;
            pbSpinnerLoginWithRefreshToken.Location = new Point(146, 210);
            pbSpinnerLoginWithRefreshToken.MaximumSize = new Size(42, 42);
            pbSpinnerLoginWithRefreshToken.MinimumSize = new Size(24, 24);
            pbSpinnerLoginWithRefreshToken.Name = "pbSpinnerLoginWithRefreshToken";
            pbSpinnerLoginWithRefreshToken.Size = new Size(24, 24);
            pbSpinnerLoginWithRefreshToken.TabIndex = 0;
            pbSpinnerLoginWithRefreshToken.TabStop = false;
            // 
            // pbBack2
            // 
            pbBack2.Anchor = AnchorStyles.Left;
            pbBack2.Location = new Point(3, 20);
            pbBack2.MaximumSize = new Size(42, 42);
            pbBack2.MinimumSize = new Size(24, 24);
            pbBack2.Name = "pbBack2";
            pbBack2.Size = new Size(24, 24);
            pbBack2.TabIndex = 4;
            pbBack2.TabStop = false;
            pbBack2.MouseEnter += bBack_MouseEnter;
            pbBack2.MouseLeave += bBack_MouseLeave;
            pbBack2.MouseUp += pbBack2_MouseUp;
            // 
            // lProjects
            // 
            lProjects.AutoSize = true;
            lProjects.Dock = DockStyle.Fill;
            lProjects.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
            lProjects.ImageAlign = ContentAlignment.MiddleLeft;
            lProjects.Location = new Point(82, 0);
            lProjects.MinimumSize = new Size(64, 64);
            lProjects.Name = "lProjects";
            lProjects.Size = new Size(153, 64);
            lProjects.TabIndex = 1;
            lProjects.Text = "Проекты";
            lProjects.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lvProjects
            // 
            lvProjects.AccentAlmost = Color.Empty;
            lvProjects.AccentColor = Color.Empty;
            lvProjects.AccentFull = Color.Empty;
            lvProjects.BackgroundColor = Color.Empty;
            lvProjects.BorderStyle = BorderStyle.None;
            tlpSelectProject.SetColumnSpan(lvProjects, 3);
            lvProjects.Dock = DockStyle.Fill;
            lvProjects.FullRowSelect = true;
            lvProjects.HeaderStyle = ColumnHeaderStyle.None;
            lvProjects.HideSelection = false;
            lvProjects.LineThickness = 0;
            lvProjects.Location = new Point(3, 67);
            lvProjects.MultiSelect = false;
            lvProjects.Name = "lvProjects";
            lvProjects.OwnerDraw = true;
            lvProjects.Size = new Size(312, 366);
            lvProjects.TabIndex = 2;
            lvProjects.UseCompatibleStateImageBehavior = false;
            lvProjects.View = View.Details;
            lvProjects.OnItemSelectionChanged += lvProjects_OnItemSelectionChanged;
            // 
            // bSelectProjects
            // 
            bSelectProjects.Anchor = AnchorStyles.None;
            bSelectProjects.AutoSize = true;
            bSelectProjects.FlatAppearance.BorderSize = 0;
            bSelectProjects.FlatStyle = FlatStyle.Flat;
            bSelectProjects.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            bSelectProjects.Location = new Point(113, 442);
            bSelectProjects.MinimumSize = new Size(0, 30);
            bSelectProjects.Name = "bSelectProjects";
            bSelectProjects.Size = new Size(91, 30);
            bSelectProjects.TabIndex = 3;
            bSelectProjects.TabStop = false;
            bSelectProjects.Text = "ПРИМЕНИТЬ";
            bSelectProjects.UseVisualStyleBackColor = true;
            bSelectProjects.Click += bSelectProjects_Click;
            bSelectProjects.EnabledChanged += button_EnabledChanged;
            bSelectProjects.Paint += ButtonPaintBackground;
            // 
            // pbAvatar
            // 
            pbAvatar.Anchor = AnchorStyles.None;
            pbAvatar.IsClickable = true;
            pbAvatar.IsClipCircle = true;
            pbAvatar.Location = new Point(3, 3);
            pbAvatar.MaximumSize = new Size(112, 112);
            pbAvatar.MinimumSize = new Size(64, 64);
            pbAvatar.Name = "pbAvatar";
            pbAvatar.Size = new Size(64, 64);
            pbAvatar.TabIndex = 0;
            pbAvatar.TabStop = false;
            pbAvatar.MouseUp += pbProfileImage_MouseUp;
            // 
            // lUserDescription
            // 
            lUserDescription.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            lUserDescription.AutoEllipsis = true;
            lUserDescription.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            lUserDescription.Location = new Point(3, 0);
            lUserDescription.Margin = new Padding(3, 0, 3, 3);
            lUserDescription.Name = "lUserDescription";
            lUserDescription.Size = new Size(152, 15);
            lUserDescription.TabIndex = 0;
            lUserDescription.Text = "Usename";
            lUserDescription.TextAlign = ContentAlignment.BottomLeft;
            // 
            // lLogin
            // 
            lLogin.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            lLogin.AutoEllipsis = true;
            lLogin.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            lLogin.Location = new Point(3, 21);
            lLogin.Margin = new Padding(3, 3, 3, 0);
            lLogin.Name = "lLogin";
            lLogin.Size = new Size(152, 15);
            lLogin.TabIndex = 1;
            lLogin.Text = "label1";
            // 
            // pbBrowser
            // 
            pbBrowser.Anchor = AnchorStyles.None;
            pbBrowser.Location = new Point(231, 23);
            pbBrowser.MaximumSize = new Size(42, 42);
            pbBrowser.MinimumSize = new Size(24, 24);
            pbBrowser.Name = "pbBrowser";
            pbBrowser.Size = new Size(24, 24);
            pbBrowser.TabIndex = 2;
            pbBrowser.TabStop = false;
            pbBrowser.MouseEnter += pbBrowser_MouseEnter;
            pbBrowser.MouseLeave += pbBrowser_MouseLeave;
            pbBrowser.MouseHover += pbBrowser_MouseHover;
            pbBrowser.MouseUp += pbBrowser_MouseUp;
            // 
            // pbOfflineMode
            // 
            pbOfflineMode.Anchor = AnchorStyles.None;
            pbOfflineMode.Location = new Point(261, 23);
            pbOfflineMode.MaximumSize = new Size(42, 42);
            pbOfflineMode.MinimumSize = new Size(24, 24);
            pbOfflineMode.Name = "pbOfflineMode";
            pbOfflineMode.Size = new Size(24, 24);
            pbOfflineMode.TabIndex = 3;
            pbOfflineMode.TabStop = false;
            pbOfflineMode.MouseEnter += pbOfflineMode_MouseEnter;
            pbOfflineMode.MouseLeave += pbOfflineMode_MouseLeave;
            pbOfflineMode.MouseHover += pbOfflineMode_MouseHover;
            pbOfflineMode.MouseUp += pbOfflineMode_MouseUp;
            // 
            // pbCross
            // 
            pbCross.Anchor = AnchorStyles.None;
            pbCross.Location = new Point(291, 23);
            pbCross.MaximumSize = new Size(42, 42);
            pbCross.MinimumSize = new Size(24, 24);
            pbCross.Name = "pbCross";
            pbCross.Size = new Size(24, 24);
            pbCross.TabIndex = 4;
            pbCross.TabStop = false;
            pbCross.MouseEnter += pbCross_MouseEnter;
            pbCross.MouseLeave += pbCross_MouseLeave;
            pbCross.MouseHover += pbCross_MouseHover;
            pbCross.MouseUp += pbCross_MouseUp;
            // 
            // pbStatus
            // 
            pbStatus.Anchor = AnchorStyles.None;
            pbStatus.Location = new Point(3, 7);
            pbStatus.MaximumSize = new Size(42, 42);
            pbStatus.MinimumSize = new Size(24, 24);
            pbStatus.Name = "pbStatus";
            pbStatus.Progress = -1;
            pbStatus.Size = new Size(24, 24);
            pbStatus.TabIndex = 0;
            pbStatus.TabStop = false;
            // 
            // bBuy
            // 
            bBuy.Anchor = AnchorStyles.None;
            bBuy.AutoSize = true;
            bBuy.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            bBuy.FlatAppearance.BorderSize = 0;
            bBuy.FlatStyle = FlatStyle.Flat;
            bBuy.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            bBuy.Location = new Point(241, 4);
            bBuy.MinimumSize = new Size(0, 30);
            bBuy.Name = "bBuy";
            bBuy.Size = new Size(74, 30);
            bBuy.TabIndex = 2;
            bBuy.TabStop = false;
            bBuy.Text = "ПРОЕКТЫ";
            bBuy.UseVisualStyleBackColor = true;
            bBuy.Click += bBuy_Click;
            bBuy.EnabledChanged += button_EnabledChanged;
            bBuy.Paint += ButtonPaintBackgroundAccent;
            bBuy.Resize += bBuy_Resize;
            // 
            // lStatus
            // 
            lStatus.AutoEllipsis = true;
            lStatus.Dock = DockStyle.Fill;
            lStatus.Location = new Point(31, 1);
            lStatus.Margin = new Padding(1);
            lStatus.Name = "lStatus";
            lStatus.Size = new Size(206, 36);
            lStatus.TabIndex = 1;
            lStatus.Text = _syncDone;
            lStatus.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lvNotifications
            // 
            lvNotifications.BorderStyle = BorderStyle.None;
            tlpMain.SetColumnSpan(lvNotifications, 5);
            lvNotifications.Dock = DockStyle.Fill;
            lvNotifications.FullRowSelect = true;
            lvNotifications.HeaderStyle = ColumnHeaderStyle.None;
            lvNotifications.HideSelection = false;
            lvNotifications.Location = new Point(3, 73);
            lvNotifications.MultiSelect = false;
            lvNotifications.Name = "lvNotifications";
            lvNotifications.OwnerDraw = true;
            lvNotifications.Size = new Size(312, 364);
            lvNotifications.TabIndex = 6;
            lvNotifications.TabStop = false;
            lvNotifications.UseCompatibleStateImageBehavior = false;
            lvNotifications.View = View.Details;
            // 
            // pbPin
            // 
            pbPin.Anchor = AnchorStyles.None;
            pbPin.Location = new Point(231, 23);
            pbPin.MaximumSize = new Size(42, 42);
            pbPin.MinimumSize = new Size(24, 24);
            pbPin.Name = "pbPin";
            pbPin.Size = new Size(24, 24);
            pbPin.TabIndex = 2;
            pbPin.TabStop = false;
            pbPin.MouseEnter += pbPin_MouseEnter;
            pbPin.MouseLeave += pbPin_MouseLeave;
            pbPin.MouseHover += pbPin_MouseHover;
            pbPin.MouseUp += pbPin_MouseUp;
            // 
            // pbNotifications
            // 
            pbNotifications.Anchor = AnchorStyles.None;
            pbNotifications.Location = new Point(261, 23);
            pbNotifications.MaximumSize = new Size(42, 42);
            pbNotifications.MinimumSize = new Size(24, 24);
            pbNotifications.Name = "pbNotifications";
            pbNotifications.Size = new Size(24, 24);
            pbNotifications.TabIndex = 3;
            pbNotifications.TabStop = false;
            pbNotifications.MouseEnter += pbNotifications_MouseEnter;
            pbNotifications.MouseLeave += pbNotifications_MouseLeave;
            pbNotifications.MouseHover += pbNotifications_MouseHover;
            pbNotifications.MouseUp += pbNotifications_MouseUp;
            // 
            // pbLogout
            // 
            pbLogout.Anchor = AnchorStyles.None;
            pbLogout.Location = new Point(291, 23);
            pbLogout.MaximumSize = new Size(42, 42);
            pbLogout.MinimumSize = new Size(24, 24);
            pbLogout.Name = "pbLogout";
            pbLogout.Size = new Size(24, 24);
            pbLogout.TabIndex = 4;
            pbLogout.TabStop = false;
            pbLogout.MouseEnter += pbLogout_MouseEnter;
            pbLogout.MouseLeave += pbLogout_MouseLeave;
            pbLogout.MouseHover += pbLogout_MouseHover;
            pbLogout.MouseUp += pbLogout_MouseUp;
            // 
            // lUserDescription1
            // 
            lUserDescription1.AutoEllipsis = true;
            tlpProfile.SetColumnSpan(lUserDescription1, 5);
            lUserDescription1.Dock = DockStyle.Fill;
            lUserDescription1.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
            lUserDescription1.Location = new Point(3, 73);
            lUserDescription1.Margin = new Padding(3);
            lUserDescription1.Name = "lUserDescription1";
            lUserDescription1.Size = new Size(312, 21);
            lUserDescription1.TabIndex = 5;
            lUserDescription1.Text = "Username";
            lUserDescription1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lLogin1
            // 
            lLogin1.AutoEllipsis = true;
            tlpProfile.SetColumnSpan(lLogin1, 5);
            lLogin1.Dock = DockStyle.Fill;
            lLogin1.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point);
            lLogin1.Location = new Point(3, 100);
            lLogin1.Margin = new Padding(3);
            lLogin1.Name = "lLogin1";
            lLogin1.Size = new Size(312, 19);
            lLogin1.TabIndex = 6;
            lLogin1.Text = "login";
            lLogin1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // llPersonalCabinet
            // 
            llPersonalCabinet.AutoSize = true;
            tlpProfile.SetColumnSpan(llPersonalCabinet, 5);
            llPersonalCabinet.Dock = DockStyle.Fill;
            llPersonalCabinet.Location = new Point(3, 125);
            llPersonalCabinet.Margin = new Padding(3);
            llPersonalCabinet.Name = "llPersonalCabinet";
            llPersonalCabinet.Size = new Size(312, 15);
            llPersonalCabinet.TabIndex = 7;
            llPersonalCabinet.TabStop = true;
            llPersonalCabinet.Text = "Личный кабинет";
            llPersonalCabinet.TextAlign = ContentAlignment.MiddleCenter;
            llPersonalCabinet.LinkClicked += llPersonalCabinet_LinkClicked;
            // 
            // pbSettings
            // 
            pbSettings.Anchor = AnchorStyles.None;
            pbSettings.Location = new Point(0, 3);
            pbSettings.Margin = new Padding(0);
            pbSettings.MaximumSize = new Size(42, 42);
            pbSettings.MinimumSize = new Size(24, 24);
            pbSettings.Name = "pbSettings";
            pbSettings.Size = new Size(24, 24);
            pbSettings.TabIndex = 0;
            pbSettings.TabStop = false;
            pbSettings.MouseEnter += tlpButtonSettings_MouseEnter;
            pbSettings.MouseLeave += tlpButtonSettings_MouseLeave;
            pbSettings.MouseUp += tlpButtonSettings_MouseUp;
            // 
            // lSettings
            // 
            lSettings.AutoSize = true;
            lSettings.Dock = DockStyle.Fill;
            lSettings.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point);
            lSettings.Location = new Point(24, 0);
            lSettings.Margin = new Padding(0);
            lSettings.MinimumSize = new Size(0, 30);
            lSettings.Name = "lSettings";
            lSettings.Size = new Size(264, 30);
            lSettings.TabIndex = 1;
            lSettings.Text = "Настройки";
            lSettings.TextAlign = ContentAlignment.MiddleLeft;
            lSettings.MouseEnter += tlpButtonSettings_MouseEnter;
            lSettings.MouseLeave += tlpButtonSettings_MouseLeave;
            lSettings.MouseUp += tlpButtonSettings_MouseUp;
            // 
            // pbSettingsGo
            // 
            pbSettingsGo.Anchor = AnchorStyles.None;
            pbSettingsGo.Location = new Point(288, 3);
            pbSettingsGo.Margin = new Padding(0);
            pbSettingsGo.MaximumSize = new Size(42, 42);
            pbSettingsGo.MinimumSize = new Size(24, 24);
            pbSettingsGo.Name = "pbSettingsGo";
            pbSettingsGo.Size = new Size(24, 24);
            pbSettingsGo.TabIndex = 2;
            pbSettingsGo.TabStop = false;
            pbSettingsGo.Visible = false;
            pbSettingsGo.MouseEnter += tlpButtonSettings_MouseEnter;
            pbSettingsGo.MouseLeave += tlpButtonSettings_MouseLeave;
            pbSettingsGo.MouseUp += tlpButtonSettings_MouseUp;
            // 
            // lReference
            // 
            lReference.AutoSize = true;
            lReference.Dock = DockStyle.Fill;
            lReference.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point);
            lReference.Location = new Point(24, 0);
            lReference.Margin = new Padding(0);
            lReference.MinimumSize = new Size(0, 30);
            lReference.Name = "lReference";
            lReference.Size = new Size(288, 30);
            lReference.TabIndex = 1;
            lReference.Text = "Справка";
            lReference.TextAlign = ContentAlignment.MiddleLeft;
            lReference.MouseEnter += tlpButtonReference_MouseEnter;
            lReference.MouseLeave += tlpButtonReference_MouseLeave;
            lReference.MouseUp += tlpButtonReference_MouseUp;
            lReference.Visible = false;
            // 
            // pbReference
            // 
            pbReference.Anchor = AnchorStyles.None;
            pbReference.Location = new Point(0, 3);
            pbReference.Margin = new Padding(0);
            pbReference.MaximumSize = new Size(42, 42);
            pbReference.MinimumSize = new Size(24, 24);
            pbReference.Name = "pbReference";
            pbReference.Size = new Size(24, 24);
            pbReference.TabIndex = 0;
            pbReference.TabStop = false;
            pbReference.MouseEnter += tlpButtonReference_MouseEnter;
            pbReference.MouseLeave += tlpButtonReference_MouseLeave;
            pbReference.MouseUp += tlpButtonReference_MouseUp;
            pbReference.Visible = false;
            // 
            // pbAvatar1
            // 
            pbAvatar1.Anchor = AnchorStyles.None;
            pbAvatar1.IsClipCircle = true;
            pbAvatar1.Location = new Point(127, 3);
            pbAvatar1.MaximumSize = new Size(112, 112);
            pbAvatar1.MinimumSize = new Size(64, 64);
            pbAvatar1.Name = "pbAvatar1";
            pbAvatar1.Size = new Size(64, 64);
            pbAvatar1.TabIndex = 10;
            pbAvatar1.TabStop = false;
            // 
            // pbBack
            // 
            pbBack.Anchor = AnchorStyles.Left;
            pbBack.Location = new Point(3, 23);
            pbBack.MaximumSize = new Size(42, 42);
            pbBack.MinimumSize = new Size(24, 24);
            pbBack.Name = "pbBack";
            pbBack.Size = new Size(24, 24);
            pbBack.TabIndex = 11;
            pbBack.TabStop = false;
            pbBack.MouseEnter += bBack_MouseEnter;
            pbBack.MouseLeave += bBack_MouseLeave;
            pbBack.MouseUp += pbBack_MouseUp;
            // 
            // lSettings1
            // 
            lSettings1.AutoSize = true;
            lSettings1.Dock = DockStyle.Fill;
            lSettings1.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
            lSettings1.Location = new Point(66, 3);
            lSettings1.Margin = new Padding(3);
            lSettings1.MinimumSize = new Size(0, 64);
            lSettings1.Name = "lSettings1";
            lSettings1.Size = new Size(184, 64);
            lSettings1.TabIndex = 1;
            lSettings1.Text = "Настройки";
            lSettings1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lAutorun
            // 
            lAutorun.AutoSize = true;
            lAutorun.Dock = DockStyle.Fill;
            lAutorun.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            lAutorun.Location = new Point(3, 0);
            lAutorun.Name = "lAutorun";
            lAutorun.Size = new Size(276, 30);
            lAutorun.TabIndex = 0;
            lAutorun.Text = "Автозапуск при загрузке системы";
            lAutorun.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pbAutorun
            // 
            pbAutorun.Anchor = AnchorStyles.None;
            pbAutorun.Location = new Point(285, 3);
            pbAutorun.MaximumSize = new Size(42, 42);
            pbAutorun.MinimumSize = new Size(24, 24);
            pbAutorun.Name = "pbAutorun";
            pbAutorun.Size = new Size(24, 24);
            pbAutorun.TabIndex = 1;
            pbAutorun.TabStop = false;
            pbAutorun.MouseUp += pbAutorun_MouseUp;
            // 
            // lExtendedLog
            // 
            lExtendedLog.AutoSize = true;
            lExtendedLog.Dock = DockStyle.Fill;
            lExtendedLog.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            lExtendedLog.Location = new Point(3, 0);
            lExtendedLog.Name = "lExtendedLog";
            lExtendedLog.Size = new Size(246, 30);
            lExtendedLog.TabIndex = 0;
            lExtendedLog.Text = "Подробный лог";
            lExtendedLog.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pbShowLog
            // 
            pbShowLog.Anchor = AnchorStyles.None;
            pbShowLog.Location = new Point(255, 3);
            pbShowLog.MaximumSize = new Size(42, 42);
            pbShowLog.MinimumSize = new Size(24, 24);
            pbShowLog.Name = "pbShowLog";
            pbShowLog.Size = new Size(24, 24);
            pbShowLog.TabIndex = 1;
            pbShowLog.TabStop = false;
            pbShowLog.MouseEnter += pbShowLog_MouseEnter;
            pbShowLog.MouseLeave += pbShowLog_MouseLeave;
            pbShowLog.MouseUp += pbShowLog_MouseUp;
            // 
            // pbExtendedLog
            // 
            pbExtendedLog.Anchor = AnchorStyles.None;
            pbExtendedLog.Location = new Point(285, 3);
            pbExtendedLog.MaximumSize = new Size(42, 42);
            pbExtendedLog.MinimumSize = new Size(24, 24);
            pbExtendedLog.Name = "pbExtendedLog";
            pbExtendedLog.Size = new Size(24, 24);
            pbExtendedLog.TabIndex = 2;
            pbExtendedLog.TabStop = false;
            pbExtendedLog.MouseUp += pbExtendedLog_MouseUp;
            // 
            // lLocalCopies
            // 
            lLocalCopies.AutoSize = true;
            lLocalCopies.Dock = DockStyle.Fill;
            lLocalCopies.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            lLocalCopies.Location = new Point(3, 0);
            lLocalCopies.Name = "lLocalCopies";
            lLocalCopies.Size = new Size(125, 30);
            lLocalCopies.TabIndex = 0;
            lLocalCopies.Text = "Локальные копии:";
            lLocalCopies.TextAlign = ContentAlignment.MiddleLeft;
            lLocalCopies.MouseHover += lLocalCopies_MouseHover;
            // 
            // lLocalCopiesValue
            // 
            lLocalCopiesValue.AutoSize = true;
            lLocalCopiesValue.Dock = DockStyle.Fill;
            lLocalCopiesValue.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            lLocalCopiesValue.ForeColor = SystemColors.ControlText;
            lLocalCopiesValue.ImageAlign = ContentAlignment.MiddleLeft;
            lLocalCopiesValue.Location = new Point(134, 0);
            lLocalCopiesValue.Name = "lLocalCopiesValue";
            lLocalCopiesValue.Size = new Size(145, 30);
            lLocalCopiesValue.TabIndex = 1;
            lLocalCopiesValue.Text = "отсутствуют";
            lLocalCopiesValue.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pbLocalCopies
            // 
            pbLocalCopies.Anchor = AnchorStyles.None;
            pbLocalCopies.Location = new Point(285, 3);
            pbLocalCopies.MaximumSize = new Size(42, 42);
            pbLocalCopies.MinimumSize = new Size(24, 24);
            pbLocalCopies.Name = "pbLocalCopies";
            pbLocalCopies.Size = new Size(24, 24);
            pbLocalCopies.TabIndex = 2;
            pbLocalCopies.TabStop = false;
            pbLocalCopies.MouseEnter += pbLocalCopies_MouseEnter;
            pbLocalCopies.MouseLeave += pbLocalCopies_MouseLeave;
            pbLocalCopies.MouseHover += pbLocalCopies_MouseHover;
            pbLocalCopies.MouseUp += pbLocalCopies_MouseUp;
            // 
            // lVersion
            // 
            lVersion.AutoSize = true;
            tlpSettings.SetColumnSpan(lVersion, 3);
            lVersion.Dock = DockStyle.Fill;
            lVersion.Location = new Point(3, 442);
            lVersion.Margin = new Padding(3, 0, 3, 6);
            lVersion.Name = "lVersion";
            lVersion.Size = new Size(312, 30);
            lVersion.TabIndex = 6;
            lVersion.Text = "lanneren Версия: 0.0.000\r\n© 2024 ООО «Пример»";
            lVersion.TextAlign = ContentAlignment.BottomCenter;
            // 
            // pbBack1
            // 
            pbBack1.Anchor = AnchorStyles.Left;
            pbBack1.Location = new Point(3, 23);
            pbBack1.MaximumSize = new Size(42, 42);
            pbBack1.MinimumSize = new Size(24, 24);
            pbBack1.Name = "pbBack1";
            pbBack1.Size = new Size(24, 24);
            pbBack1.TabIndex = 8;
            pbBack1.TabStop = false;
            pbBack1.MouseEnter += bBack_MouseEnter;
            pbBack1.MouseLeave += bBack_MouseLeave;
            pbBack1.MouseUp += pbBack1_MouseUp;
            // 
            // lExplorerExtensionsInstalled
            // 
            lExplorerExtensionsInstalled.AutoSize = true;
            lExplorerExtensionsInstalled.Dock = DockStyle.Fill;
            lExplorerExtensionsInstalled.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            lExplorerExtensionsInstalled.Location = new Point(132, 0);
            lExplorerExtensionsInstalled.Name = "lExplorerExtensionsInstalled";
            lExplorerExtensionsInstalled.Size = new Size(91, 44);
            lExplorerExtensionsInstalled.TabIndex = 2;
            lExplorerExtensionsInstalled.Text = "Установлены";
            lExplorerExtensionsInstalled.TextAlign = ContentAlignment.MiddleLeft;
            lExplorerExtensionsInstalled.Visible = false;
            // 
            // lExplorerExtensions
            // 
            lExplorerExtensions.AutoSize = true;
            lExplorerExtensions.Dock = DockStyle.Fill;
            lExplorerExtensions.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            lExplorerExtensions.Location = new Point(3, 3);
            lExplorerExtensions.Margin = new Padding(3);
            lExplorerExtensions.Name = "lExplorerExtensions";
            lExplorerExtensions.Size = new Size(123, 38);
            lExplorerExtensions.TabIndex = 1;
            lExplorerExtensions.Text = "Расширения Проводника";
            lExplorerExtensions.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // llExplorerExtensionsInstall
            // 
            llExplorerExtensionsInstall.AutoSize = true;
            llExplorerExtensionsInstall.Dock = DockStyle.Fill;
            llExplorerExtensionsInstall.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            llExplorerExtensionsInstall.Location = new Point(229, 0);
            llExplorerExtensionsInstall.Name = "llExplorerExtensionsInstall";
            llExplorerExtensionsInstall.Size = new Size(80, 44);
            llExplorerExtensionsInstall.TabIndex = 3;
            llExplorerExtensionsInstall.TabStop = true;
            llExplorerExtensionsInstall.Text = "Установить";
            llExplorerExtensionsInstall.TextAlign = ContentAlignment.MiddleLeft;
            llExplorerExtensionsInstall.LinkClicked += llExplorerExtensionsInstall_Click;
            // 
            // lUpdateHeader
            // 
            lUpdateHeader.AutoSize = true;
            tlpUpdate.SetColumnSpan(lUpdateHeader, 4);
            lUpdateHeader.Dock = DockStyle.Fill;
            lUpdateHeader.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
            lUpdateHeader.Location = new Point(3, 41);
            lUpdateHeader.Name = "lUpdateHeader";
            lUpdateHeader.Size = new Size(312, 166);
            lUpdateHeader.TabIndex = 0;
            lUpdateHeader.Text = "Обязательное обновление";
            lUpdateHeader.TextAlign = ContentAlignment.BottomCenter;
            // 
            // lUpdateVersion
            // 
            lUpdateVersion.AutoSize = true;
            tlpUpdate.SetColumnSpan(lUpdateVersion, 4);
            lUpdateVersion.Dock = DockStyle.Fill;
            lUpdateVersion.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point);
            lUpdateVersion.Location = new Point(3, 210);
            lUpdateVersion.Margin = new Padding(3);
            lUpdateVersion.Name = "lUpdateVersion";
            lUpdateVersion.Size = new Size(312, 19);
            lUpdateVersion.TabIndex = 1;
            lUpdateVersion.Text = "lanneren 0.0.000";
            lUpdateVersion.TextAlign = ContentAlignment.TopCenter;
            // 
            // bUpdate
            // 
            bUpdate.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            bUpdate.AutoSize = true;
            bUpdate.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            bUpdate.FlatAppearance.BorderSize = 0;
            bUpdate.FlatStyle = FlatStyle.Flat;
            bUpdate.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            bUpdate.Location = new Point(66, 235);
            bUpdate.MinimumSize = new Size(0, 30);
            bUpdate.Name = "bUpdate";
            bUpdate.Size = new Size(89, 30);
            bUpdate.TabIndex = 2;
            bUpdate.TabStop = false;
            bUpdate.Text = "ОБНОВИТЬ";
            bUpdate.UseVisualStyleBackColor = true;
            bUpdate.Click += bUpdate_Click;
            bUpdate.Paint += ButtonPaintBackgroundAccent;
            // 
            // bExit
            // 
            bExit.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            bExit.FlatAppearance.BorderSize = 0;
            bExit.FlatStyle = FlatStyle.Flat;
            bExit.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            bExit.Location = new Point(161, 235);
            bExit.MinimumSize = new Size(0, 30);
            bExit.Name = "bExit";
            bExit.Size = new Size(89, 30);
            bExit.TabIndex = 3;
            bExit.TabStop = false;
            bExit.Text = "ВЫХОД";
            bExit.UseVisualStyleBackColor = true;
            bExit.Click += bExit_Click;
            bExit.Paint += SecondaryButtonPaint;
            // 
            // pbUpdate
            // 
            pbUpdate.AutoSize = true;
            tlpUpdate.SetColumnSpan(pbUpdate, 4);
            pbUpdate.Dock = DockStyle.Fill;
            pbUpdate.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            pbUpdate.LineAccentAlmost = Color.Empty;
            pbUpdate.LineAccentColor = Color.Empty;
            pbUpdate.LineAccentFull = Color.Empty;
            pbUpdate.LineBackColor = Color.Empty;
            pbUpdate.Location = new Point(3, 268);
            pbUpdate.MaxValue = 100L;
            pbUpdate.MinimumSize = new Size(0, 36);
            pbUpdate.Name = "pbUpdate";
            pbUpdate.Size = new Size(312, 166);
            pbUpdate.TabIndex = 4;
            pbUpdate.Text = "customProgressBar1";
            pbUpdate.TextAlignment = CustomProgressBarTextAlignment.Bottom;
            pbUpdate.TextColor = Color.Empty;
            pbUpdate.Value = 0L;
            pbUpdate.Visible = false;
            // 
            // bUpdateCancel
            // 
            bUpdateCancel.Anchor = AnchorStyles.None;
            bUpdateCancel.AutoSize = true;
            bUpdateCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpUpdate.SetColumnSpan(bUpdateCancel, 4);
            bUpdateCancel.Enabled = false;
            bUpdateCancel.FlatAppearance.BorderSize = 0;
            bUpdateCancel.FlatStyle = FlatStyle.Flat;
            bUpdateCancel.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            bUpdateCancel.Location = new Point(88, 441);
            bUpdateCancel.MinimumSize = new Size(0, 30);
            bUpdateCancel.Name = "bUpdateCancel";
            bUpdateCancel.Size = new Size(141, 30);
            bUpdateCancel.TabIndex = 5;
            bUpdateCancel.TabStop = false;
            bUpdateCancel.Text = "ОТМЕНИТЬ И ВЫЙТИ";
            bUpdateCancel.UseVisualStyleBackColor = true;
            bUpdateCancel.Visible = false;
            bUpdateCancel.Click += bUpdateCancel_Click;
            bUpdateCancel.Paint += ButtonPaintBackground;
            // 
            // tlpLogin
            // 
            tlpLogin.ColumnCount = 3;
            tlpLogin.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tlpLogin.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            tlpLogin.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tlpLogin.Controls.Add(pbLogo, 0, 0);
            tlpLogin.Controls.Add(tbServer, 0, 1);
            tlpLogin.Controls.Add(tbLogin, 0, 2);
            tlpLogin.Controls.Add(tbPassword, 0, 3);
            tlpLogin.Controls.Add(lLoginError, 0, 4);
            tlpLogin.Controls.Add(bLogin, 1, 5);
            tlpLogin.Controls.Add(llLoginOffline, 1, 6);
            tlpLogin.Dock = DockStyle.Fill;
            tlpLogin.Location = new Point(1, 1);
            tlpLogin.Name = "tlpLogin";
            tlpLogin.RowCount = 7;
            tlpLogin.RowStyles.Add(new RowStyle(SizeType.Percent, 40F));
            tlpLogin.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpLogin.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpLogin.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpLogin.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpLogin.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpLogin.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpLogin.Size = new Size(318, 478);
            tlpLogin.TabIndex = 0;
            tlpLogin.VisibleChanged += tlpLogin_VisibleChanged;
            // 
            // tlpLoginWithRefreshToken
            // 
            tlpLoginWithRefreshToken.ColumnCount = 3;
            tlpLoginWithRefreshToken.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tlpLoginWithRefreshToken.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            tlpLoginWithRefreshToken.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tlpLoginWithRefreshToken.Controls.Add(pbSpinnerLoginWithRefreshToken, 1, 2);
            tlpLoginWithRefreshToken.Controls.Add(lLoginWithRefreshToken, 0, 3);
            tlpLoginWithRefreshToken.Controls.Add(bCancelLoginWithRefrashToken, 1, 4);
            tlpLoginWithRefreshToken.Dock = DockStyle.Fill;
            tlpLoginWithRefreshToken.Location = new Point(1, 1);
            tlpLoginWithRefreshToken.Name = "tlpLoginWithRefreshToken";
            tlpLoginWithRefreshToken.RowCount = 6;
            tlpLoginWithRefreshToken.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpLoginWithRefreshToken.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpLoginWithRefreshToken.RowStyles.Add(new RowStyle(SizeType.Percent, 30F));
            tlpLoginWithRefreshToken.RowStyles.Add(new RowStyle(SizeType.Percent, 30F));
            tlpLoginWithRefreshToken.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpLoginWithRefreshToken.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpLoginWithRefreshToken.Size = new Size(318, 478);
            tlpLoginWithRefreshToken.TabIndex = 1;
            tlpLoginWithRefreshToken.Visible = false;
            tlpLoginWithRefreshToken.VisibleChanged += tlpLoginWithRefreshToken_VisibleChanged;
            // 
            // tlpProfile
            // 
            tlpProfile.ColumnCount = 5;
            tlpProfile.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            tlpProfile.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpProfile.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlpProfile.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlpProfile.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlpProfile.Controls.Add(pbPin, 2, 0);
            tlpProfile.Controls.Add(pbNotifications, 3, 0);
            tlpProfile.Controls.Add(pbLogout, 4, 0);
            tlpProfile.Controls.Add(lUserDescription1, 0, 1);
            tlpProfile.Controls.Add(lLogin1, 0, 2);
            tlpProfile.Controls.Add(llPersonalCabinet, 0, 3);
            tlpProfile.Controls.Add(tlpButtonSettings, 0, 4);
            tlpProfile.Controls.Add(tlpButtonReference, 0, 5);
            tlpProfile.Controls.Add(pbAvatar1, 1, 0);
            tlpProfile.Controls.Add(pbBack, 0, 0);
            tlpProfile.Dock = DockStyle.Fill;
            tlpProfile.Location = new Point(1, 1);
            tlpProfile.Name = "tlpProfile";
            tlpProfile.RowCount = 8;
            tlpProfile.RowStyles.Add(new RowStyle());
            tlpProfile.RowStyles.Add(new RowStyle());
            tlpProfile.RowStyles.Add(new RowStyle());
            tlpProfile.RowStyles.Add(new RowStyle());
            tlpProfile.RowStyles.Add(new RowStyle());
            tlpProfile.RowStyles.Add(new RowStyle());
            tlpProfile.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tlpProfile.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tlpProfile.Size = new Size(318, 478);
            tlpProfile.TabIndex = 4;
            tlpProfile.Visible = false;
            tlpProfile.CellPaint += tlp_CellPaint;
            // 
            // tlpSelectProject
            // 
            tlpSelectProject.ColumnCount = 3;
            tlpSelectProject.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tlpSelectProject.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpSelectProject.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tlpSelectProject.Controls.Add(lProjects, 1, 0);
            tlpSelectProject.Controls.Add(lvProjects, 0, 1);
            tlpSelectProject.Controls.Add(bSelectProjects, 1, 2);
            tlpSelectProject.Controls.Add(pbBack2, 0, 0);
            tlpSelectProject.Dock = DockStyle.Fill;
            tlpSelectProject.Location = new Point(1, 1);
            tlpSelectProject.Name = "tlpSelectProject";
            tlpSelectProject.RowCount = 3;
            tlpSelectProject.RowStyles.Add(new RowStyle());
            tlpSelectProject.RowStyles.Add(new RowStyle(SizeType.Percent, 90F));
            tlpSelectProject.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpSelectProject.Size = new Size(318, 478);
            tlpSelectProject.TabIndex = 2;
            tlpSelectProject.Visible = false;
            tlpSelectProject.CellPaint += tlp_CellPaint;
            tlpSelectProject.VisibleChanged += tlpSelectProject_VisibleChanged;
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 5;
            tlpMain.ColumnStyles.Add(new ColumnStyle());
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.ColumnStyles.Add(new ColumnStyle());
            tlpMain.ColumnStyles.Add(new ColumnStyle());
            tlpMain.ColumnStyles.Add(new ColumnStyle());
            tlpMain.Controls.Add(pbAvatar, 0, 0);
            tlpMain.Controls.Add(tableLayoutPanel1, 1, 0);
            tlpMain.Controls.Add(pbBrowser, 2, 0);
            tlpMain.Controls.Add(pbOfflineMode, 3, 0);
            tlpMain.Controls.Add(pbCross, 4, 0);
            tlpMain.Controls.Add(tlpStatusBar, 0, 2);
            tlpMain.Controls.Add(lvNotifications, 0, 1);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Location = new Point(1, 1);
            tlpMain.Name = "tlpMain";
            tlpMain.RowCount = 3;
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tlpMain.Size = new Size(318, 478);
            tlpMain.TabIndex = 3;
            tlpMain.Visible = false;
            tlpMain.CellPaint += tlp_CellPaint;
            tlpMain.VisibleChanged += tlpMain_VisibleChanged;
            // 
            // tlpStatusBar
            // 
            tlpStatusBar.AutoSize = true;
            tlpStatusBar.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpStatusBar.ColumnCount = 3;
            tlpMain.SetColumnSpan(tlpStatusBar, 5);
            tlpStatusBar.ColumnStyles.Add(new ColumnStyle());
            tlpStatusBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpStatusBar.ColumnStyles.Add(new ColumnStyle());
            tlpStatusBar.Controls.Add(pbStatus, 0, 0);
            tlpStatusBar.Controls.Add(lStatus, 1, 0);
            tlpStatusBar.Controls.Add(bBuy, 2, 0);
            tlpStatusBar.Dock = DockStyle.Fill;
            tlpStatusBar.Location = new Point(0, 440);
            tlpStatusBar.Margin = new Padding(0);
            tlpStatusBar.Name = "tlpStatusBar";
            tlpStatusBar.RowCount = 1;
            tlpStatusBar.RowStyles.Add(new RowStyle());
            tlpStatusBar.Size = new Size(318, 38);
            tlpStatusBar.TabIndex = 5;
            tlpStatusBar.CellPaint += tlp_CellPaint;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Controls.Add(lUserDescription, 0, 0);
            tableLayoutPanel1.Controls.Add(lLogin, 0, 1);
            tableLayoutPanel1.Location = new Point(70, 17);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Size = new Size(158, 36);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // tlpButtonSettings
            // 
            tlpButtonSettings.AutoSize = true;
            tlpButtonSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpButtonSettings.ColumnCount = 3;
            tlpProfile.SetColumnSpan(tlpButtonSettings, 5);
            tlpButtonSettings.ColumnStyles.Add(new ColumnStyle());
            tlpButtonSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpButtonSettings.ColumnStyles.Add(new ColumnStyle());
            tlpButtonSettings.Controls.Add(pbSettings, 0, 0);
            tlpButtonSettings.Controls.Add(lSettings, 1, 0);
            tlpButtonSettings.Controls.Add(pbSettingsGo, 2, 0);
            tlpButtonSettings.Dock = DockStyle.Fill;
            tlpButtonSettings.Location = new Point(3, 146);
            tlpButtonSettings.Name = "tlpButtonSettings";
            tlpButtonSettings.RowCount = 1;
            tlpButtonSettings.RowStyles.Add(new RowStyle());
            tlpButtonSettings.Size = new Size(312, 30);
            tlpButtonSettings.TabIndex = 8;
            // 
            // tlpButtonReference
            // 
            tlpButtonReference.AutoSize = true;
            tlpButtonReference.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpButtonReference.ColumnCount = 2;
            tlpProfile.SetColumnSpan(tlpButtonReference, 5);
            tlpButtonReference.ColumnStyles.Add(new ColumnStyle());
            tlpButtonReference.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpButtonReference.Controls.Add(pbReference, 0, 0);
            tlpButtonReference.Controls.Add(lReference, 1, 0);
            tlpButtonReference.Dock = DockStyle.Fill;
            tlpButtonReference.Location = new Point(3, 182);
            tlpButtonReference.Name = "tlpButtonReference";
            tlpButtonReference.RowCount = 1;
            tlpButtonReference.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpButtonReference.Size = new Size(312, 30);
            tlpButtonReference.TabIndex = 9;
            tlpButtonReference.Visible = false;
            // 
            // tlpSettings
            // 
            tlpSettings.ColumnCount = 3;
            tlpSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tlpSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            tlpSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tlpSettings.Controls.Add(lSettings1, 1, 0);
            tlpSettings.Controls.Add(tlpSwitchAutorun, 0, 1);
            tlpSettings.Controls.Add(tlpSwitchExtendedLog, 0, 3);
            tlpSettings.Controls.Add(tlpLocalCopies, 0, 4);
            tlpSettings.Controls.Add(lVersion, 0, 6);
            tlpSettings.Controls.Add(pbBack1, 0, 0);
            tlpSettings.Controls.Add(tlpExplorerExtensions, 0, 2);
            tlpSettings.Dock = DockStyle.Fill;
            tlpSettings.Location = new Point(1, 1);
            tlpSettings.Name = "tlpSettings";
            tlpSettings.RowCount = 7;
            tlpSettings.RowStyles.Add(new RowStyle());
            tlpSettings.RowStyles.Add(new RowStyle());
            tlpSettings.RowStyles.Add(new RowStyle());
            tlpSettings.RowStyles.Add(new RowStyle());
            tlpSettings.RowStyles.Add(new RowStyle());
            tlpSettings.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpSettings.RowStyles.Add(new RowStyle());
            tlpSettings.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tlpSettings.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tlpSettings.Size = new Size(318, 478);
            tlpSettings.TabIndex = 5;
            tlpSettings.Visible = false;
            tlpSettings.CellPaint += tlp_CellPaint;
            tlpSettings.VisibleChanged += tlpSettings_VisibleChanged;
            // 
            // tlpSwitchAutorun
            // 
            tlpSwitchAutorun.AutoSize = true;
            tlpSwitchAutorun.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpSwitchAutorun.ColumnCount = 2;
            tlpSettings.SetColumnSpan(tlpSwitchAutorun, 3);
            tlpSwitchAutorun.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpSwitchAutorun.ColumnStyles.Add(new ColumnStyle());
            tlpSwitchAutorun.Controls.Add(lAutorun, 0, 0);
            tlpSwitchAutorun.Controls.Add(pbAutorun, 1, 0);
            tlpSwitchAutorun.Dock = DockStyle.Fill;
            tlpSwitchAutorun.Location = new Point(3, 73);
            tlpSwitchAutorun.Name = "tlpSwitchAutorun";
            tlpSwitchAutorun.RowCount = 1;
            tlpSwitchAutorun.RowStyles.Add(new RowStyle());
            tlpSwitchAutorun.Size = new Size(312, 30);
            tlpSwitchAutorun.TabIndex = 2;
            // 
            // tlpSwitchExtendedLog
            // 
            tlpSwitchExtendedLog.AutoSize = true;
            tlpSwitchExtendedLog.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpSwitchExtendedLog.ColumnCount = 3;
            tlpSettings.SetColumnSpan(tlpSwitchExtendedLog, 3);
            tlpSwitchExtendedLog.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpSwitchExtendedLog.ColumnStyles.Add(new ColumnStyle());
            tlpSwitchExtendedLog.ColumnStyles.Add(new ColumnStyle());
            tlpSwitchExtendedLog.Controls.Add(lExtendedLog, 0, 0);
            tlpSwitchExtendedLog.Controls.Add(pbShowLog, 1, 0);
            tlpSwitchExtendedLog.Controls.Add(pbExtendedLog, 2, 0);
            tlpSwitchExtendedLog.Dock = DockStyle.Fill;
            tlpSwitchExtendedLog.Location = new Point(3, 159);
            tlpSwitchExtendedLog.Name = "tlpSwitchExtendedLog";
            tlpSwitchExtendedLog.RowCount = 1;
            tlpSwitchExtendedLog.RowStyles.Add(new RowStyle());
            tlpSwitchExtendedLog.Size = new Size(312, 30);
            tlpSwitchExtendedLog.TabIndex = 4;
            // 
            // tlpLocalCopies
            // 
            tlpLocalCopies.AutoSize = true;
            tlpLocalCopies.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpLocalCopies.ColumnCount = 3;
            tlpSettings.SetColumnSpan(tlpLocalCopies, 3);
            tlpLocalCopies.ColumnStyles.Add(new ColumnStyle());
            tlpLocalCopies.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpLocalCopies.ColumnStyles.Add(new ColumnStyle());
            tlpLocalCopies.Controls.Add(lLocalCopies, 0, 0);
            tlpLocalCopies.Controls.Add(lLocalCopiesValue, 1, 0);
            tlpLocalCopies.Controls.Add(pbLocalCopies, 2, 0);
            tlpLocalCopies.Dock = DockStyle.Fill;
            tlpLocalCopies.Location = new Point(3, 195);
            tlpLocalCopies.Name = "tlpLocalCopies";
            tlpLocalCopies.RowCount = 1;
            tlpLocalCopies.RowStyles.Add(new RowStyle());
            tlpLocalCopies.Size = new Size(312, 30);
            tlpLocalCopies.TabIndex = 5;
            // 
            // tlpExplorerExtensions
            // 
            tlpExplorerExtensions.AutoSize = true;
            tlpExplorerExtensions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpExplorerExtensions.ColumnCount = 3;
            tlpSettings.SetColumnSpan(tlpExplorerExtensions, 3);
            tlpExplorerExtensions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpExplorerExtensions.ColumnStyles.Add(new ColumnStyle());
            tlpExplorerExtensions.ColumnStyles.Add(new ColumnStyle());
            tlpExplorerExtensions.Controls.Add(lExplorerExtensionsInstalled, 1, 0);
            tlpExplorerExtensions.Controls.Add(lExplorerExtensions, 0, 0);
            tlpExplorerExtensions.Controls.Add(llExplorerExtensionsInstall, 2, 0);
            tlpExplorerExtensions.Dock = DockStyle.Fill;
            tlpExplorerExtensions.Location = new Point(3, 109);
            tlpExplorerExtensions.Name = "tlpExplorerExtensions";
            tlpExplorerExtensions.RowCount = 1;
            tlpExplorerExtensions.RowStyles.Add(new RowStyle());
            tlpExplorerExtensions.Size = new Size(312, 44);
            tlpExplorerExtensions.TabIndex = 3;
            // 
            // tlpUpdate
            // 
            tlpUpdate.ColumnCount = 4;
            tlpUpdate.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tlpUpdate.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tlpUpdate.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tlpUpdate.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tlpUpdate.Controls.Add(lUpdateHeader, 0, 1);
            tlpUpdate.Controls.Add(lUpdateVersion, 0, 2);
            tlpUpdate.Controls.Add(bUpdate, 1, 3);
            tlpUpdate.Controls.Add(bExit, 2, 3);
            tlpUpdate.Controls.Add(pbUpdate, 0, 4);
            tlpUpdate.Controls.Add(bUpdateCancel, 0, 5);
            tlpUpdate.Dock = DockStyle.Fill;
            tlpUpdate.Location = new Point(1, 1);
            tlpUpdate.Name = "tlpUpdate";
            tlpUpdate.RowCount = 6;
            tlpUpdate.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpUpdate.RowStyles.Add(new RowStyle(SizeType.Percent, 40F));
            tlpUpdate.RowStyles.Add(new RowStyle());
            tlpUpdate.RowStyles.Add(new RowStyle());
            tlpUpdate.RowStyles.Add(new RowStyle(SizeType.Percent, 40F));
            tlpUpdate.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            tlpUpdate.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tlpUpdate.Size = new Size(318, 478);
            tlpUpdate.TabIndex = 6;
            tlpUpdate.Visible = false;
            tlpUpdate.VisibleChanged += tlpUpdate_VisibleChanged;
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(320, 480);
            ControlBox = false;
            Controls.Add(tlpSettings);
            Controls.Add(tlpMain);
            Controls.Add(tlpSelectProject);
            Controls.Add(tlpProfile);
            Controls.Add(tlpUpdate);
            Controls.Add(tlpLogin);
            Controls.Add(tlpLoginWithRefreshToken);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Name = "MainForm";
            Padding = new Padding(1);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "lanneren";
            TopMost = true;
            FormClosing += MainForm_FormClosing;
            Load += MainForm_Load;
            Shown += MainForm_Shown;
            Paint += MainForm_Paint;
            KeyDown += MainForm_KeyDown;
            KeyUp += MainForm_KeyUp;
            ((System.ComponentModel.ISupportInitialize)pbLogo).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbSpinnerLoginWithRefreshToken).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbBack2).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbAvatar).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbBrowser).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbOfflineMode).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbCross).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbStatus).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbPin).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbNotifications).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbLogout).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbSettings).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbSettingsGo).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbReference).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbAvatar1).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbBack).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbAutorun).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbShowLog).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbExtendedLog).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbLocalCopies).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbBack1).EndInit();
            tlpLogin.ResumeLayout(false);
            tlpLogin.PerformLayout();
            tlpLoginWithRefreshToken.ResumeLayout(false);
            tlpLoginWithRefreshToken.PerformLayout();
            tlpProfile.ResumeLayout(false);
            tlpProfile.PerformLayout();
            tlpSelectProject.ResumeLayout(false);
            tlpSelectProject.PerformLayout();
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            tlpStatusBar.ResumeLayout(false);
            tlpStatusBar.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tlpButtonSettings.ResumeLayout(false);
            tlpButtonSettings.PerformLayout();
            tlpButtonReference.ResumeLayout(false);
            tlpButtonReference.PerformLayout();
            tlpSettings.ResumeLayout(false);
            tlpSettings.PerformLayout();
            tlpSwitchAutorun.ResumeLayout(false);
            tlpSwitchAutorun.PerformLayout();
            tlpSwitchExtendedLog.ResumeLayout(false);
            tlpSwitchExtendedLog.PerformLayout();
            tlpLocalCopies.ResumeLayout(false);
            tlpLocalCopies.PerformLayout();
            tlpExplorerExtensions.ResumeLayout(false);
            tlpExplorerExtensions.PerformLayout();
            tlpUpdate.ResumeLayout(false);
            tlpUpdate.PerformLayout();
            ResumeLayout(false);
        }
    }
}
