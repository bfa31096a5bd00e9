/*
 * Shows a borderless, topmost popup that lists stored server and login pairs beside MyParent, and
 * switches the main window to the account picked from it. Servers_Load sizes the form from the
 * longest server or login text and up to three rows. It then places the form next to MyParent by
 * taskbar edge and fills the list. Servers_Shown slides and fades the popup in with a timer.
 * Picking a row, pressing Escape or losing activation runs FadeOut, which slides and fades it out
 * and then closes it. Both animations share _animator, and FadeOut does nothing while it is
 * non-null.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace lanneren.Drive
{
    public partial class Servers : Form
    {
        /// <summary>
        /// Set only while a fade-in or fade-out is running, and cleared when that animation ends.
        /// </summary>
        private System.Windows.Forms.Timer _animator;
        /// <summary>
        /// Final X position reached by the slide-in; the popup starts 28 pixels away from it,
        /// toward MyParent.
        /// </summary>
        private int _defaultLocationX;
        /// <summary>
        /// True when the popup sits to the left of MyParent; it sets which way both slide
        /// animations move.
        /// </summary>
        private bool _leftSide;
        public ContextMenu MyParent { get; set; }
        private readonly MainForm _mainForm;
        private readonly RefreshTokenManager _refreshTokenManager;
        private readonly AuthorizationService _authorizationService;
        private readonly RecentAuthenticationService _recentAuthenticationService;
        private readonly ServerInfoManager _serverInfoManager;
        private readonly UserDtoManager _userDtoManager;
        private readonly AvatarManager _avatarManager;
        private readonly Microsoft.Extensions.Logging.ILogger _logger;

        public Servers(MainForm mainForm, RefreshTokenManager refreshTokenManager, AuthorizationService authorizationService, RecentAuthenticationService recentAuthenticationService, ServerInfoManager serverInfoManager, UserDtoManager userDtoManager, AvatarManager avatarManager, Microsoft.Extensions.Logging.ILogger<Servers> logger)
        {
            _mainForm = mainForm;
            _refreshTokenManager = refreshTokenManager;
            _authorizationService = authorizationService;
            _recentAuthenticationService = recentAuthenticationService;
            _serverInfoManager = serverInfoManager;
            _userDtoManager = userDtoManager;
            _avatarManager = avatarManager;
            _logger = logger;
            InitializeComponent();
            BackColor = Colors.BackgroundAccent;
            // Starts fully transparent so Servers_Shown can fade it in; from then on, any loss of
            // activation starts the close through FadeOut.
            Opacity = 0;
            Deactivate += FadeOut;
        }
        private CustomListViewForServers lvServers;

        private void Servers_Load(object sender, EventArgs e)
        {
            _logger.LogTrace("Servers_Load");
            var refreshTokens = _refreshTokenManager.GetRefreshTokens();

            // Width is capped at 320: the measured width below replaces it only when it is
            // smaller.
            var serversWidth = 320;
            var mostLongServer = string.Empty;
            foreach (var refreshToken in refreshTokens)
            {
                // Server and login strings are compared alike, so the single longest one sets the
                // text column width.
                if (refreshToken.Item1.Length > mostLongServer.Length)
                    mostLongServer = refreshToken.Item1;
                if (refreshToken.Item2.Length > mostLongServer.Length)
                    mostLongServer = refreshToken.Item2;
            }
            int serverNameWidth;
            using (var f = new Font(Font, FontStyle.Bold))
            {
                // Measured with a bold copy of the form font, which is disposed straight after.
                serverNameWidth = TextRenderer.MeasureText(mostLongServer, f).Width;
            }
            // Adds up padding, list margins, six MyMargin gaps, two FontHeight-wide slots, the
            // text width and one scroll bar width.
            var realServersWidth = Padding.Left + lvServers.Margin.Left + lvServers.MyMargin + lvServers.MyMargin + FontHeight + lvServers.MyMargin + FontHeight + lvServers.MyMargin + serverNameWidth + lvServers.MyMargin + lvServers.MyMargin + SystemInformation.HorizontalScrollBarHeight + lvServers.Margin.Right + Padding.Right;
            // More than two entries adds a second scroll bar width.
            if (refreshTokens.Count > 2)
                realServersWidth += SystemInformation.HorizontalScrollBarHeight;
            if (realServersWidth < serversWidth)
                serversWidth = realServersWidth;

            Width = serversWidth;
            // Height fits at most three rows of the small image list; with five entries Math.Min
            // gives three rows and the rest must scroll.
            Height = Padding.Top + lvServers.Margin.Top + Math.Min(refreshTokens.Count, 3) * lvServers.SmallImageList.ImageSize.Height + lvServers.Margin.Bottom + Padding.Bottom;

            var iconSize = MyParent.GetIconSize();
            var textHeight = MyParent.Font.Height;
            var realWidth = Math.Max(iconSize, textHeight);
            var indentationX = MyParent.Margin;
            var parentLocation = MyParent.Location;
            Point serversLocation = new Point();
            switch (TaskBarHelper.GetTaskBarDock())
            {
                case TaskBarDock.Top:
                case TaskBarDock.Bottom:
                    // Vertical position is parent Y plus three margins and two and a half
                    // realWidth, minus half the popup height; for a margin of 8 and a realWidth of
                    // 24 that is Y + 24 + 60 - Height / 2.
                    serversLocation = new Point(parentLocation.X + MyParent.Width, parentLocation.Y + indentationX + realWidth + indentationX + realWidth + indentationX + realWidth / 2 - Height / 2);
                    var windowRectangle = this.GetScreenRectangle();
                    // If placing the popup on the right would pass the screen rectangle's width,
                    // it flips to the left of MyParent and _leftSide is set.
                    if (serversLocation.X + Width > windowRectangle.Width)
                    {
                        _leftSide = true;
                        serversLocation = new Point(parentLocation.X - Width, parentLocation.Y + indentationX + realWidth + indentationX + realWidth + indentationX + realWidth / 2 - Height / 2);
                    }
                    break;
                // A right-hand taskbar always puts the popup on the left, and a left-hand one
                // always on the right.
                case TaskBarDock.Right:
                    _leftSide = true;
                    serversLocation = new Point(parentLocation.X - Width, parentLocation.Y + indentationX + realWidth + indentationX + realWidth + indentationX + realWidth / 2 - Height / 2);
                    break;
                case TaskBarDock.Left:
                    serversLocation = new Point(parentLocation.X + MyParent.Width, parentLocation.Y + indentationX + realWidth + indentationX + realWidth + indentationX + realWidth / 2 - Height / 2);
                    break;
            }

            Location = serversLocation;
            // Form and list are both clipped to rounded rectangles with the same corner radius,
            // matching the border that Servers_Paint draws.
            Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, Width, Height, Animation.GetCornerRadius(), Animation.GetCornerRadius()));
            lvServers.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, lvServers.Width, lvServers.Height, Animation.GetCornerRadius(), Animation.GetCornerRadius()));

            foreach (var refreshToken in refreshTokens)
            {
                var server = refreshToken.Item1;
                var login = refreshToken.Item2;
                var isAuthorized = _authorizationService.IsUserAuthorized(server);

                Image avatar = null;
                // A stored avatar is looked up only when a recent authentication matches both
                // server and login.
                var recentAuth = _recentAuthenticationService.RecentAuthentications.FirstOrDefault(ra => ra.Server == server && ra.Login == login);
                if (recentAuth != null)
                    avatar = _avatarManager.GetAvatar(recentAuth.DbGuid, recentAuth.UserSysId);
                if (avatar == null)
                {
                    // Falls back to a bundled picture by display scale. Because of the else-if
                    // order, 1.05 gives profile64 and 1.25 gives profile80, while a scale of 1.76
                    // or more leaves the avatar null.
                    if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.10)
                        avatar = Properties.Resources.profile64;
                    else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                        avatar = Properties.Resources.profile80;
                    else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                        avatar = Properties.Resources.profile96;
                    else if (DisplayHelper.ScaleFactor > 1.50 && DisplayHelper.ScaleFactor < 1.76)
                        avatar = Properties.Resources.profile112;
                }
                var isSyncRunning = _serverInfoManager.GetIsOfflineMode(server) || _serverInfoManager.GetIsForcedOffline(server);
                lvServers.Add(server, login, avatar, isAuthorized, isSyncRunning);
                // Pre-selects only the first row that matches the saved default server and login.
                if (lvServers.SelectedItems.Count == 0 && DefaultSettings.ServerUrl == server && DefaultSettings.Login == login)
                    lvServers.Items[lvServers.Items.Count - 1].Selected = true;
            }
            // Subscribing after the list is filled keeps the pre-selection from running the
            // account switch.
            lvServers.SelectedIndexChanged += lvServers_SelectedIndexChanged;
        }

        private void Servers_Shown(object sender, EventArgs e)
        {
            _logger.LogTrace("Servers_Shown");
            // Records the final position, then shifts the form 28 pixels toward MyParent so each
            // tick can slide it back outward by 2 pixels while opacity rises.
            _defaultLocationX = Location.X;
            if (_leftSide)
                Location = new Point(_defaultLocationX + 28, Location.Y);
            else
                Location = new Point(_defaultLocationX - 28, Location.Y);

            _animator = new System.Windows.Forms.Timer() { Interval = Animation._interval };
            _animator.Tick += (ss, ee) =>
            {
                if (Opacity < 1)
                {
                    Opacity = Opacity + Animation._opacityDelta;
                    if (_leftSide)
                        Location = new Point(Location.X - 2, Location.Y);
                    else
                        Location = new Point(Location.X + 2, Location.Y);
                }
                else
                {
                    // Snaps to full opacity and the recorded X however many ticks ran, then
                    // focuses the form and binds MyParent's mouse hook. Setting _animator to null
                    // here is what lets FadeOut run afterwards.
                    Opacity = 1;
                    Location = new Point(_defaultLocationX, Location.Y); ;
                    _animator.Stop();
                    _animator.Dispose();
                    this.Focus();
                    MyParent.BindMouseHook();
                    _animator = null;
                }
            };
            _animator.Start();
        }

        private void Servers_KeyUp(object sender, KeyEventArgs e)
        {
            _logger.LogTrace("Servers_KeyUp");
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Escape closes the popup with the same fade as losing activation.
                    FadeOut(this, EventArgs.Empty);
                    break;
            }
        }

        private void Servers_Paint(object sender, PaintEventArgs e)
        {
            Graphics graph = e.Graphics;
            graph.SmoothingMode = SmoothingMode.HighQuality;
            Rectangle r1 = ClientRectangle;

            using (var sb = new SolidBrush(Colors.Background))
            {
                // Fills the whole client area first, then strokes a rounded outline whose four
                // arcs go clockwise from the top-left corner; the -1 keeps the right and bottom
                // arcs inside the client rectangle.
                graph.FillRectangle(sb, r1);
            }

            using (var gp = new GraphicsPath())
            {
                gp.AddArc(r1.X, r1.Y, Animation.GetCornerRadius(), Animation.GetCornerRadius(), 180, 90);
                gp.AddArc(r1.X + r1.Width - 1 - Animation.GetCornerRadius(), r1.Y, Animation.GetCornerRadius(), Animation.GetCornerRadius(), 270, 90);
                gp.AddArc(r1.X + r1.Width - 1 - Animation.GetCornerRadius(), r1.Y + r1.Height - 1 - Animation.GetCornerRadius(), Animation.GetCornerRadius(), Animation.GetCornerRadius(), 0, 90);
                gp.AddArc(r1.X, r1.Y + r1.Height - 1 - Animation.GetCornerRadius(), Animation.GetCornerRadius(), Animation.GetCornerRadius(), 90, 90);
                gp.CloseFigure();

                using (var p = new Pen(Colors.Border, 2))
                {
                    graph.DrawPath(p, gp);
                }
            }
        }

        private void lvServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            _logger.LogTrace("lvServers_SelectedIndexChanged");
            // Returns when the selection is empty, which happens while the selection moves from
            // one row to another.
            if (lvServers.SelectedItems.Count != 1)
                return;

            var itemIndex = lvServers.SelectedItems[0].Index;
            var serverView = lvServers.MyItems[itemIndex];
            // Stores the choice as the new default, then removes the cached user entry and marks
            // the avatar as not loaded for that server.
            DefaultSettings.ServerUrl = serverView.Server;
            DefaultSettings.Login = serverView.Login;

            _userDtoManager.Remove(serverView.Server);
            _serverInfoManager.SetIsAvatarLoaded(serverView.Server, false);
            _mainForm.ResetIsAutoLoginForbidden();
            _mainForm.SetLoginErrorText(string.Empty);
            // The returned task is not awaited, so this line only starts the update.
            _mainForm.UpdateBuyButtonText(false, default).ConfigureAwait(false);
            _mainForm.UpdateNotifications(serverView.Server);

            // Unauthorized accounts go to the login page, and a forced update comes before every
            // other page. Otherwise a server with no project chosen yet gets the project picker,
            // and any other server gets the main page.
            if (!serverView.IsAuthorized)
            {
                _mainForm.SetLoginPage();
            }
            else
            {
                if (_serverInfoManager.GetIsForcedUpdate(serverView.Server))
                    _mainForm.SetForcedUpdatePage();
                else
                {
                    if (!_serverInfoManager.GetIsProjectSelectedOnce(serverView.Server))
                    {
                        _mainForm.SetSelectProjectPage();
                        _mainForm.OnIsForcedOfflineChanged();
                        Program.UpdateToolTip();
                    }
                    else
                    {
                        _mainForm.OnIsForcedOfflineChanged();
                        _mainForm.SetMainPage();
                        Program.UpdateToolTip();
                    }
                }
            }
            FadeOut(this, EventArgs.Empty);
        }

        public void FadeOut(object sender, EventArgs e)
        {
            _logger.LogTrace("FadeOut");
            // A running animation blocks this call, so Escape or deactivation during the fade-in
            // is ignored and a second fade-out cannot start.
            if (_animator != null)
                return;

            // Detaches Deactivate first so later deactivation cannot call FadeOut again, then
            // releases MyParent's mouse hook and returns focus to it.
            Deactivate -= FadeOut;
            MyParent.UnbindMouseHook();
            MyParent.EnableDeactivate();
            WindowHelper.SetFocus(MyParent.Handle, WindowHelper.ShowWindowCommands.Normal);

            _animator = new System.Windows.Forms.Timer() { Interval = Animation._interval };
            _animator.Tick += (ss, ee) =>
            {
                // Mirrors the fade-in: opacity falls and the form slides 2 pixels per tick back
                // toward MyParent until it is invisible. The timer is then disposed and the form
                // closed.
                if (Opacity > 0)
                {
                    Opacity = Opacity - Animation._opacityDelta;
                    if (_leftSide)
                        Location = new Point(Location.X + 2, Location.Y);
                    else
                        Location = new Point(Location.X - 2, Location.Y);
                }
                else
                {
                    Opacity = 0;
                    _animator.Stop();
                    _animator.Dispose();
                    _animator = null;
                    Close();
                }
            };
            _animator.Start();
        }
    }
    #region Windows Form Designer generated code
    partial class Servers
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lvServers = new CustomListViewForServers();
            this.SuspendLayout();
            // 
            // lvServers
            // 
            this.lvServers.Dock = DockStyle.Fill;
            this.lvServers.FullRowSelect = true;
            this.lvServers.HeaderStyle = ColumnHeaderStyle.None;
            this.lvServers.HideSelection = false;
            this.lvServers.Location = new System.Drawing.Point(0, 0);
            this.lvServers.MultiSelect = false;
            this.lvServers.Name = "lvServers";
            this.lvServers.Size = new System.Drawing.Size(320, 320);
            this.lvServers.TabIndex = 0;
            this.lvServers.UseCompatibleStateImageBehavior = false;
            this.lvServers.View = System.Windows.Forms.View.Details;
            // 
            // Servers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 320);
            this.Controls.Add(this.lvServers);
            this.Cursor = Cursors.Default;
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Servers";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Servers";
            this.TopMost = true;
            this.Padding = new Padding(1);
            this.Load += new System.EventHandler(this.Servers_Load);
            this.Shown += new System.EventHandler(this.Servers_Shown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Servers_KeyUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Servers_Paint);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
