/*
 * Handles the main window's own events and the events of the login panel. On load, it picks one of
 * four icon sizes from the display scale factor. It then resizes and re-images every control that
 * shows an icon, and calls LoadForm. Painting draws a rounded border only while _isDrawBorder is
 * set; the refresh-token login transition clears that flag and restores it around its slide
 * animation. When the login panel is shown, it prefills the fields, and if a stored refresh token
 * exists and nothing blocks it, it waits for any animator to finish before sliding in the
 * refresh-token login panel. The keyboard handlers map Alt+X to exit, Escape to fade out, and
 * Enter in a text box to a login click.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using Newtonsoft.Json;
using welteren.Controls;
using welteren.Drive.Infrastructure;
using welteren.Drive.Domain.Models;
using welteren.Drive.Services;
using UI = System.Drawing;
using welteren.Controls.Base;
using welteren.Drive.Domain;

namespace lanneren.Drive
{
    public partial class MainForm : Form
    {
        #region FormControlEvent

        /// <summary>
        /// Runs before the form is first shown, so the control sizes and images set here are in
        /// place for the first paint. Each scale band sets the same controls, and LoadForm runs
        /// afterwards in every case, including when no band matches.
        /// </summary>
        private void MainForm_Load(System.Object sender, System.EventArgs e)
        {
            _logger.LogTrace(nameof(MainForm_Load));

            // Bands are tested in order, so a factor in both of the first two ranges, such as
            // 1.05, takes the 24 px branch; one of 1.76 or above takes the last. A factor of 0 or
            // below matches no band and keeps the designer sizes and images.
            if (DisplayHelper.ScaleFactor > 0f && DisplayHelper.ScaleFactor < 1.1)
            {
                // Square size shared by every icon in this band; the password box, spinner and
                // icon picture boxes all take it, while the avatars use their own larger size.
                var imageSize = new UI.Size(24, 24);

                tbPassword.ImageSize = imageSize;
                tbPassword.PasswordVisibleImage = Properties.Resources.visible24;
                tbPassword.PasswordInvisibleImage = Properties.Resources.notVisible24;
                tbPassword.PasswordVisibleDisabledImage = Properties.Resources.visibleDisabled24;
                tbPassword.PasswordInvisibleDisabledImage = Properties.Resources.notVisibleDisabled24;

                pbSpinnerLoginWithRefreshToken.Size = imageSize;

                // Line thickness grows by one per band (4, 5, 6 and 7) alongside the icon size.
                pbUpdate.LineThickness = 4;

                pbBack2.Image = Properties.Resources.back24;

                lvProjects.LineThickness = 4;

                // Avatars step 64, 80, 96 and 112 across the four bands, while icons step 24, 30,
                // 36 and 42.
                pbAvatar.Size = new UI.Size(64, 64);
                pbAvatar.SetImage(Properties.Resources.profile64);

                pbBrowser.Size = imageSize;
                pbBrowser.Image = Properties.Resources.browser24;

                pbOfflineMode.Size = imageSize;
                pbOfflineMode.Image = Properties.Resources.syncOn24;

                pbCross.Size = imageSize;
                pbCross.Image = Properties.Resources.cross24;

                pbStatus.Size = imageSize;
                pbStatus.Image = Properties.Resources.done24;

                pbBack.Image = Properties.Resources.back24;

                // Copies the avatar size just set above, so the two avatars match; this line must
                // stay after pbAvatar's size assignment.
                pbAvatar1.Size = pbAvatar.Size;
                pbAvatar1.SetImage(Properties.Resources.profile64);

                pbNotifications.Size = imageSize;
                // The notification icon reflects _isNotificationsOff as it stands at load time.
                pbNotifications.Image = _isNotificationsOff ? Properties.Resources.notificationsOff24 : Properties.Resources.notificationsOn24;

                pbPin.Size = imageSize;
                pbPin.Image = Properties.Resources.unpin24;

                pbLogout.Size = imageSize;
                pbLogout.Image = Properties.Resources.logout24;

                pbSettings.Size = imageSize;
                pbSettings.Image = Properties.Resources.settings24;

                pbSettingsGo.Size = imageSize;
                pbSettingsGo.Image = Properties.Resources.forwardFocused24;

                pbReference.Size = imageSize;
                pbReference.Image = Properties.Resources.help24;

                pbBack1.Image = Properties.Resources.back24;

                pbAutorun.Size = imageSize;
                pbAutorun.Image = Properties.Resources.toggleOnWide24;

                pbShowLog.Size = imageSize;
                pbShowLog.Image = Properties.Resources.folder24;

                pbExtendedLog.Size = imageSize;
                pbExtendedLog.Image = Properties.Resources.toggleOffWide24;

                pbLocalCopies.Size = imageSize;
                // Unlike the other bands, this one leaves tlpProfile's first column width at its
                // designer value.
                pbLocalCopies.Image = Properties.Resources.trash24;
            }
            else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
            {
                var imageSize = new UI.Size(30, 30);

                tbPassword.ImageSize = imageSize;
                tbPassword.PasswordVisibleImage = Properties.Resources.visible30;
                tbPassword.PasswordInvisibleImage = Properties.Resources.notVisible30;
                tbPassword.PasswordVisibleDisabledImage = Properties.Resources.visibleDisabled30;
                tbPassword.PasswordInvisibleDisabledImage = Properties.Resources.notVisibleDisabled30;

                pbSpinnerLoginWithRefreshToken.Size = imageSize;

                pbUpdate.LineThickness = 5;

                pbBack2.Image = Properties.Resources.back30;

                lvProjects.LineThickness = 5;

                pbAvatar.Size = new UI.Size(80, 80);
                pbAvatar.SetImage(Properties.Resources.profile80);

                pbBrowser.Size = imageSize;
                pbBrowser.Image = Properties.Resources.browser30;

                pbOfflineMode.Size = imageSize;
                pbOfflineMode.Image = Properties.Resources.syncOn30;

                pbCross.Size = imageSize;
                pbCross.Image = Properties.Resources.cross30;

                pbStatus.Size = imageSize;
                pbStatus.Image = Properties.Resources.done30;

                pbBack.Image = Properties.Resources.back30;

                pbAvatar1.Size = pbAvatar.Size;
                pbAvatar1.SetImage(Properties.Resources.profile80);

                pbNotifications.Size = imageSize;
                pbNotifications.Image = _isNotificationsOff ? Properties.Resources.notificationOff30 : Properties.Resources.notificationOn30;

                pbPin.Size = imageSize;
                pbPin.Image = Properties.Resources.unpin30;

                pbLogout.Size = imageSize;
                pbLogout.Image = Properties.Resources.logout30;

                pbSettings.Size = imageSize;
                pbSettings.Image = Properties.Resources.settings30;

                pbSettingsGo.Size = imageSize;
                pbSettingsGo.Image = Properties.Resources.forwardFocused30;

                pbReference.Size = imageSize;
                pbReference.Image = Properties.Resources.help30;

                // Sizes the first profile column to hold exactly the pin, notification and logout
                // icons with their margins. For example, with 3 px margins on every side, 30 px
                // icons give 3 × (3 + 30 + 3) = 108.
                tlpProfile.ColumnStyles[0].Width = pbPin.Margin.Left + imageSize.Width + pbPin.Margin.Right + pbNotifications.Margin.Left + imageSize.Width + pbNotifications.Margin.Right + pbLogout.Margin.Left + imageSize.Width + pbLogout.Margin.Right;
                
                pbBack1.Image = Properties.Resources.back30;

                pbAutorun.Size = imageSize;
                pbAutorun.Image = Properties.Resources.toggleOnWide30;

                pbShowLog.Size = imageSize;
                pbShowLog.Image = Properties.Resources.folder30;

                pbExtendedLog.Size = imageSize;
                pbExtendedLog.Image = Properties.Resources.toggleOffWide30;

                pbLocalCopies.Size = imageSize;
                pbLocalCopies.Image = Properties.Resources.trash30;
            }
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
            {
                var imageSize = new UI.Size(36, 36);

                tbPassword.ImageSize = imageSize;
                tbPassword.PasswordVisibleImage = Properties.Resources.visible36;
                tbPassword.PasswordInvisibleImage = Properties.Resources.notVisible36;
                tbPassword.PasswordVisibleDisabledImage = Properties.Resources.visibleDisabled36;
                tbPassword.PasswordInvisibleDisabledImage = Properties.Resources.notVisibleDisabled36;
             
                pbSpinnerLoginWithRefreshToken.Size = imageSize;

                pbUpdate.LineThickness = 6;

                pbBack2.Image = Properties.Resources.back36;

                lvProjects.LineThickness = 6;

                pbAvatar.Size = new UI.Size(96, 96);
                pbAvatar.SetImage(Properties.Resources.profile96);

                pbBrowser.Size = imageSize;
                pbBrowser.Image = Properties.Resources.browser36;

                pbOfflineMode.Size = imageSize;
                pbOfflineMode.Image = Properties.Resources.syncOn36;

                pbCross.Size = imageSize;
                pbCross.Image = Properties.Resources.cross36;

                pbStatus.Size = imageSize;
                pbStatus.Image = Properties.Resources.done36;

                pbBack.Image = Properties.Resources.back36;

                pbAvatar1.Size = pbAvatar.Size;
                pbAvatar1.SetImage(Properties.Resources.profile96);

                pbNotifications.Size = imageSize;
                pbNotifications.Image = _isNotificationsOff ? Properties.Resources.notificationOff36 : Properties.Resources.notificationOn36;

                pbPin.Size = imageSize;
                pbPin.Image = Properties.Resources.unpin36;

                pbLogout.Size = imageSize;
                pbLogout.Image = Properties.Resources.logout36;

                pbSettings.Size = imageSize;
                pbSettings.Image = Properties.Resources.settings36;

                pbSettingsGo.Size = imageSize;
                pbSettingsGo.Image = Properties.Resources.forwardFocused36;

                pbReference.Size = imageSize;
                pbReference.Image = Properties.Resources.help36;

                // Same three-icon width as in the 30 px band; with 3 px margins on every side, 36
                // px icons give 3 × 42 = 126.
                tlpProfile.ColumnStyles[0].Width = pbPin.Margin.Left + imageSize.Width + pbPin.Margin.Right + pbNotifications.Margin.Left + imageSize.Width + pbNotifications.Margin.Right + pbLogout.Margin.Left + imageSize.Width + pbLogout.Margin.Right;

                pbBack1.Image = Properties.Resources.back36;

                pbAutorun.Size = imageSize;
                pbAutorun.Image = Properties.Resources.toggleOnWide36;

                pbShowLog.Size = imageSize;
                pbShowLog.Image = Properties.Resources.folder36;

                pbExtendedLog.Size = imageSize;
                pbExtendedLog.Image = Properties.Resources.toggleOffWide36;

                pbLocalCopies.Size = imageSize;
                pbLocalCopies.Image = Properties.Resources.trash36;
            }
            else if (DisplayHelper.ScaleFactor > 1.5)
            {
                var imageSize = new UI.Size(42, 42);

                tbPassword.ImageSize = imageSize;
                tbPassword.PasswordVisibleImage = Properties.Resources.visible42;
                tbPassword.PasswordInvisibleImage = Properties.Resources.notVisible42;
                tbPassword.PasswordVisibleDisabledImage = Properties.Resources.visibleDisabled42;
                tbPassword.PasswordInvisibleDisabledImage = Properties.Resources.notVisibleDisabled42;

                pbSpinnerLoginWithRefreshToken.Size = imageSize;

                pbUpdate.LineThickness = 7;

                pbBack2.Image = Properties.Resources.back42;

                lvProjects.LineThickness = 7;

                pbAvatar.Size = new UI.Size(112, 112);
                pbAvatar.SetImage(Properties.Resources.profile112);

                pbBrowser.Size = imageSize;
                pbBrowser.Image = Properties.Resources.browser42;

                pbOfflineMode.Size = imageSize;
                pbOfflineMode.Image = Properties.Resources.syncOn42;

                pbCross.Size = imageSize;
                pbCross.Image = Properties.Resources.cross42;

                pbStatus.Size = imageSize;
                pbStatus.Image = Properties.Resources.done42;

                pbBack.Image = Properties.Resources.back42;

                pbAvatar1.Size = pbAvatar.Size;
                pbAvatar1.SetImage(Properties.Resources.profile112);

                pbNotifications.Size = imageSize;
                pbNotifications.Image = _isNotificationsOff ? Properties.Resources.notificationOff42 : Properties.Resources.notificationOn42;

                pbPin.Size = imageSize;
                pbPin.Image = Properties.Resources.unpin42;

                pbLogout.Size = imageSize;
                pbLogout.Image = Properties.Resources.logout42;

                pbSettings.Size = imageSize;
                pbSettings.Image = Properties.Resources.settings42;

                pbSettingsGo.Size = imageSize;
                pbSettingsGo.Image = Properties.Resources.forwardFocused42;

                pbReference.Size = imageSize;
                pbReference.Image = Properties.Resources.help42;

                // With 3 px margins on every side, 42 px icons give 3 × 48 = 144.
                tlpProfile.ColumnStyles[0].Width = pbPin.Margin.Left + imageSize.Width + pbPin.Margin.Right + pbNotifications.Margin.Left + imageSize.Width + pbNotifications.Margin.Right + pbLogout.Margin.Left + imageSize.Width + pbLogout.Margin.Right;

                pbBack1.Image = Properties.Resources.back42;

                pbAutorun.Size = imageSize;
                pbAutorun.Image = Properties.Resources.toggleOnWide42;

                pbShowLog.Size = imageSize;
                pbShowLog.Image = Properties.Resources.folder42;

                pbExtendedLog.Size = imageSize;
                pbExtendedLog.Image = Properties.Resources.toggleOffWide42;

                pbLocalCopies.Size = imageSize;
                pbLocalCopies.Image = Properties.Resources.trash42;
            }
            
            // Runs after the scaling branches, so it sees the final control sizes and images.
            LoadForm();
        }

        #region override

        /// <summary>
        /// Fades the window in once it is first displayed.
        /// </summary>
        void MainForm_Shown(System.Object sender, System.EventArgs e)
        {
            _logger.LogTrace(nameof(MainForm_Shown));

            FadeIn(false);
        }

        /// <summary>
        /// Starts the fade-out when the form begins closing; this handler does not change e.Cancel.
        /// </summary>
        async void MainForm_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            _logger.LogTrace(nameof(MainForm_FormClosing));

            FadeOut();
        }

        /// <summary>
        /// Draws the rounded border. It returns at once while _isDrawBorder is false, which is how
        /// the refresh-token login transition keeps the border from being painted during its slide.
        /// </summary>
        void MainForm_Paint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (!_isDrawBorder) return;

            var graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            var clipRectangle = ClientRectangle;

            using (var brush = new SolidBrush(Colors.Background))
            {
                // The client area is filled before the border is stroked, so the old border pixels
                // are painted over.
                graphics.FillRectangle(brush, clipRectangle);
            }

            using (var path = new GraphicsPath())
            {
                // GetCornerRadius is passed as the arc's bounding width and height, so each corner
                // is a quarter of an ellipse that wide. The four arcs run clockwise from the
                // top-left, starting at 180, 270, 0 and 90 degrees, and CloseFigure adds the
                // straight edges between them.
                path.AddArc(clipRectangle.X, clipRectangle.Y, Animation.GetCornerRadius(), Animation.GetCornerRadius(), 180, 90);
                // Subtracting 1 puts the right and bottom arcs on the last pixel column and row.
                // For a 400 px wide client area and a value of 20, this arc's box starts at x =
                // 400 - 1 - 20 = 379 and ends at 399.
                path.AddArc(clipRectangle.X + clipRectangle.Width - 1 - Animation.GetCornerRadius(), clipRectangle.Y, Animation.GetCornerRadius(), Animation.GetCornerRadius(), 270, 90);
                path.AddArc(clipRectangle.X + clipRectangle.Width - 1 - Animation.GetCornerRadius(), clipRectangle.Y + clipRectangle.Height - 1- Animation.GetCornerRadius(), Animation.GetCornerRadius(), Animation.GetCornerRadius(), 0, 90);
                path.AddArc(clipRectangle.X, clipRectangle.Y + clipRectangle.Height - 1 - Animation.GetCornerRadius(), Animation.GetCornerRadius(), Animation.GetCornerRadius(), 90, 90);
                path.CloseFigure();

                // The 2 px pen is centred on the path, so along the outer edges part of the stroke
                // falls outside the client area.
                using (var pen = new Pen(Colors.Border, 2))
                {
                    graphics.DrawPath(pen, path);
                }
            }
        }

        #endregion

        void MainForm_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            _logger.LogTrace(nameof(MainForm_KeyDown));

            // Alt+X exits the whole application, not just this form.
            if (e.KeyCode == Keys.X && e.Alt) Application.Exit();
        }

        void MainForm_KeyUp(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            _logger.LogTrace(nameof(MainForm_KeyUp));

            switch (e.KeyCode)
            {
                // Only Escape is handled on key release; it fades the window out, as FormClosing
                // does.
                case Keys.Escape: FadeOut(); break;
            }
        }

        /// <summary>
        /// Hiding the login panel stops the login button's spinner. Showing it prefills and focuses
        /// the fields and may start an automatic login with a stored refresh token.
        /// </summary>
        async void tlpLogin_VisibleChanged(System.Object sender, System.EventArgs e)
        {
            _logger.LogTrace(nameof(tlpLogin_VisibleChanged));

            if (!tlpLogin.Visible)
            {
                bLogin.StopSpinner();
                return;
            }

            // Takes the first autocomplete entry of each field as its prefilled value; an empty
            // source leaves the text as it was.
            if (tbServer.AutoCompleteCustomSource.Count > 0) tbServer.Text = tbServer.AutoCompleteCustomSource[0];
            // Setting tbLogin.Text raises tbLogin_TextChanged when the value changes, which clears
            // the recent authentications and hides the offline login link.
            if (tbLogin.AutoCompleteCustomSource.Count > 0) tbLogin.Text = tbLogin.AutoCompleteCustomSource[0];

            // Focus goes to the first empty field in the order server, login, password, so a fully
            // prefilled form lands on the password.
            if (string.IsNullOrEmpty(tbServer.Text)) tbServer.Focus();
            else if (string.IsNullOrEmpty(tbLogin.Text)) tbLogin.Focus();
            else tbPassword.Focus();

            // Auto-login goes ahead only if no authorization of either kind is running, auto-login
            // is neither forbidden nor ignored, the panel is still visible, a refresh token is
            // stored for the default server and login, and that server is not already authorized.
            // The token lookup uses the DefaultSettings values, not the text just placed in the
            // fields.
            if (!(!_isAuthorizationInProgress && !_isAuthorizationWithRefreshTokenInProgress && !_isAutoLoginForbidden && !IgnoreAutoLogin && tlpLogin.Visible && !string.IsNullOrEmpty(_refreshTokenManager.GetRefreshToken(DefaultSettings.ServerUrl, DefaultSettings.Login)) && !_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl))) return;

            while (!_isDrawBorder || _animator != null) await Task.Delay(5).ConfigureAwait(false);

            // The wait above polls every 5 ms until border drawing is on and no animator is
            // running. Because it uses ConfigureAwait(false), code from here on may run off the UI
            // thread. An existing token source is kept as it is.
            if (_cts == null) _cts = new CancellationTokenSource();

            // Marshals the panel swap back to the UI thread, which the awaited delay may have
            // left.
            this.InvokeIfRequired(() =>
            {
                bCancelLoginWithRefrashToken.Enabled = true;

                // Border painting is switched off while the panel slides, so MainForm_Paint
                // returns early. It is switched back on, with an immediate Refresh, once the login
                // panel is hidden.
                _isDrawBorder = false;

                // Brought to the front so the slide appears above the login panel, which is still
                // visible at this point.
                tlpLoginWithRefreshToken.BringToFront();

                ControlAnimator.Animate(tlpLoginWithRefreshToken, ControlAnimator.Effect.Slide, 200, 180);
                // Hiding the login panel raises this handler again; that call takes the early
                // branch and stops the login spinner.
                tlpLogin.Visible = false;

                _isDrawBorder = true;
                Refresh();
            });
        }

        /// <summary>
        /// Enter submits the login from whichever text box this handler is attached to, by clicking
        /// the login button in code; other keys are ignored.
        /// </summary>
        void tb_KeyUp(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            _logger.LogTrace(nameof(tb_KeyUp));

            switch (e.KeyCode)
            {
                case Keys.Enter: bLogin.PerformClick(); break;
            }
        }

        /// <summary>
        /// Any change to the login, typed or set in code, discards the recent authentications and
        /// removes the offline login option; a null list is skipped.
        /// </summary>
        void tbLogin_TextChanged(System.Object sender, System.EventArgs e)
        {
            _logger.LogTrace(nameof(tbLogin_TextChanged));

            _recentAuthentications?.Clear();
            // The chained assignment sets Enabled to false and then Visible to false.
            llLoginOffline.Visible = llLoginOffline.Enabled = false;
        }

        #endregion
    }
}
