/*
 * Handles clicks and hover effects for the main page's toolbar buttons of MainForm: switching
 * between offline and online, pinning, muting notifications, logging out, the buy/projects button
 * and the settings row. Most handlers pick an icon size from DisplayHelper.ScaleFactor using the
 * same four ranges, which map to 24, 30, 36 and 42 pixel variants (64 to 112 for the avatar). When
 * the factor is zero or below, or 1.76 or above, no branch matches and the current image stays.
 * Each panel change clears _isDrawBorder, animates, sets the flag back and calls Refresh, and the
 * logout handler waits on that flag before it starts its own transition. The offline toggle can
 * call the logout handler itself when re-authorization fails, and flags such as
 * _isSynchronizationStateChanging and _isDriveSynchronizationInProgress stop overlapping clicks
 * from running the same work twice.
 */
using System;
using System.Drawing;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using lanneren.Drive.Bricsys.Management;
using lanneren.Drive.Bricsys.Protocol;
using lanneren.Drive.CustomHttp;
using lanneren.Drive.Dok;
using lanneren.Drive.ExternalLink;
using lanneren.Drive.Nano.Management;
using lanneren.Drive.Nano.Protocol;
using lanneren.Drive.ProductNameMapping;
using lanneren.Drive.Properties;
using lanneren.Drive.SearchResults;
using lanneren.Drive.Stuff;
using lanneren.Drive.WindowsApi;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using lanneren.Drive.Dok.Management;
using lanneren.Drive.Fenix.Management;
using lanneren.Drive.Fenix.Protocol;

namespace lanneren.Drive
{
    public partial class MainForm : Form
    {
        #region Interface

        /// <summary>
        /// Toggles offline and online mode for DefaultSettings.ServerUrl. Going offline marks the
        /// server as manually offline and drops the SignalR connection. Going online first sends a
        /// request to the server, refreshes the token if that fails, then reconnects SignalR and
        /// clears the manual-offline state. The handler is async void, so each awaited call has its
        /// own try/catch and failures only reach the log.
        /// </summary>
        private async void pbOfflineMode_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbOfflineMode_MouseUp));

            // Only a left click acts. Nothing happens while a drive sync runs, while the server is
            // forced offline, or while an earlier toggle is still in progress.
            if (e.Button != MouseButtons.Left) return;
            if (_isDriveSynchronizationInProgress) return;
            if (_serverInfoManager.GetIsForcedOffline(DefaultSettings.ServerUrl)) return;
            if (_isSynchronizationStateChanging) return;

            // Set before the first await, so a second click during the network work is stopped by
            // the guard above. It is cleared at the end of the handler or on the failed-login
            // return. The spinner shows the busy state until StopSpinner runs in one of the
            // branches.
            _isSynchronizationStateChanging = true;
            pbOfflineMode.RunSpinner(21);

            // The stored mode is flipped first and then read back, so isOfflineMode holds the new
            // state: a server that was online now reads true and the offline branch runs.
            _serverInfoManager.SetIsOfflineMode(DefaultSettings.ServerUrl, !_serverInfoManager.GetIsOfflineMode(DefaultSettings.ServerUrl));

            var isOfflineMode = _serverInfoManager.GetIsOfflineMode(DefaultSettings.ServerUrl);
            
            // Mirrors the new state to Program.ContextMenu.
            Program.ContextMenu.IsOfflineMode = isOfflineMode;
            
            if (isOfflineMode)
            {
                _reconnectService.SetManuallyOffline(DefaultSettings.ServerUrl);

                try
                {
                    // A failed disconnect is logged but does not stop the switch, because the mode
                    // is already stored as offline and the icon below still changes. Cancellation
                    // is not logged.
                    await _signalRConnectionService.DisconnectAsync(DefaultSettings.ServerUrl).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    if (!(ex is TaskCanceledException)) _logger.LogError(ex, $"{nameof(pbOfflineMode_MouseUp)}: can't disconnect SignalR");
                }
                
                // Because of ConfigureAwait(false) above, this code may continue on a pool thread,
                // so control updates go through InvokeIfRequired. Example: a factor of 1.25 fails
                // < 1.1, passes > 1 and < 1.26, and gets syncOff30.
                pbOfflineMode.InvokeIfRequired(() =>
                {
                    pbOfflineMode.StopSpinner();

                    if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                        pbOfflineMode.ReplaceImage(Resources.syncOff24);
                    else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                        pbOfflineMode.ReplaceImage(Resources.syncOff30);
                    else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                        pbOfflineMode.ReplaceImage(Resources.syncOff36);
                    else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                        pbOfflineMode.ReplaceImage(Resources.syncOff42);
                });
            }
            else
            {
                var httpClient = _httpConnectionService.GetHttpClient(DefaultSettings.ServerUrl);

                try
                {
                    // The version endpoint is used as a check. EnsureSuccessStatusCode throws
                    // HttpRequestException on any non-success status, and the catch below treats
                    // that as an invalid access token.
                    var repsonse = await httpClient.GetAsync($"{DefaultSettings.ServerUrl}/api/nanodisk/data/v1/app/version").ConfigureAwait(false);

                    repsonse = repsonse.EnsureSuccessStatusCode();

                    // Even after a successful request, a pending demand for a new token is
                    // honoured. The flag is cleared so it fires only once, and a thrown
                    // HttpRequestException sends control into the same refresh path as a failed
                    // request.
                    if (_serverInfoManager.GetIsNewAccessTokenRequired(DefaultSettings.ServerUrl))
                    {
                        _serverInfoManager.SetIsNewAccessTokenRequired(DefaultSettings.ServerUrl, false);

                        throw new HttpRequestException(System.Net.HttpStatusCode.Unauthorized.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Cancellation is ignored and control falls through to the SignalR connect
                    // with the current token. Exceptions of any other type match no case and also
                    // fall through without logging.
                    switch (ex)
                    {
                        case TaskCanceledException:
                            break;
                        case HttpRequestException:
                            {
                                _logger.LogWarning($"{nameof(pbOfflineMode_MouseUp)}: invalid access token, trying authorize with refresh token");
                                // Tries to get new tokens with the stored refresh token for
                                // DefaultSettings.Login.
                                var result = await _authorizationService.AuthorizeWithRefreshTokenAsync(DefaultSettings.ServerUrl, DefaultSettings.Login).ConfigureAwait(false);

                                switch (result)
                                {
                                    case AuthorizationResult.Success:
                                    {
                                        // After a successful refresh the license is checked again
                                        // and bBuy's text is set from the result. bBuy_Click later
                                        // reads that text to choose between opening the cabinet
                                        // page and showing project selection.
                                        var hasLicense = await _licenseChecker.IsUserHasLicenseAsync(DefaultSettings.ServerUrl).ConfigureAwait(false);

                                        this.InvokeIfRequired(() => { bBuy.Text = hasLicense ? "ПРОЕКТЫ" : "КУПИТЬ"; });

                                        break;
                                    }
                                    default:
                                    {
                                        // Any result other than success ends the switch while the
                                        // mode stays stored as online. The busy flag is cleared
                                        // here because the return skips the reset at the end. The
                                        // logout handler is called with a made-up left click so
                                        // that its button check lets it through.
                                        _isSynchronizationStateChanging = false;

                                        await Program.RunTaskInUiContext(() =>
                                        {
                                            pbOfflineMode.StopSpinner();
                                            SetLoginErrorText(result.GetDescription());
                                            pbLogout_MouseUp(pbLogout, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                                        }).ConfigureAwait(false);

                                        return;
                                    }
                                }

                                break;
                            }
                    }
                }

                // Read only after the request and any refresh, so a newly obtained token is the
                // one handed to SignalR.
                var accessToken = _authorizationService.GetAccessToken(DefaultSettings.ServerUrl);

                try
                {
                    // As with the disconnect, a failed connect is logged and the switch to online
                    // still completes.
                    await _signalRConnectionService.ConnectAsync(DefaultSettings.ServerUrl, accessToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    if (!(ex is TaskCanceledException)) _logger.LogError(ex, $"{nameof(pbOfflineMode_MouseUp)}: can't connect SignalR");
                }

                try
                {
                    // Clears the manual-offline mark that was set when going offline.
                    await _reconnectService.SetManuallyOnline(DefaultSettings.ServerUrl).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    if (!(ex is TaskCanceledException)) _logger.LogError(ex, $"{nameof(pbOfflineMode_MouseUp)}: can't disable offline mode");
                }

                // Uses the same scale ranges as the offline branch but with the syncOn icons. A
                // factor of 2.0 matches no range, so no icon is set.
                pbOfflineMode.InvokeIfRequired(() =>
                {
                    pbOfflineMode.StopSpinner();

                    if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                        pbOfflineMode.ReplaceImage(Resources.syncOn24);
                    else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                        pbOfflineMode.ReplaceImage(Resources.syncOn30);
                    else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                        pbOfflineMode.ReplaceImage(Resources.syncOn36);
                    else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                        pbOfflineMode.ReplaceImage(Resources.syncOn42);
                });
            }

            // Reached by both branches except the failed-refresh return, which clears the flag
            // itself.
            _isSynchronizationStateChanging = false;
        }

        /// <summary>
        /// Closes the form on the first left click. This handler never resets _isCrossClicked, so
        /// further clicks while the form closes do not call Close again.
        /// </summary>
        private void pbCross_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbCross_MouseUp));

            if (e.Button != MouseButtons.Left) return;
            if (_isCrossClicked) return;

            _isCrossClicked = true;

            Close();
        }

        /// <summary>
        /// The button's text decides its role, and the offline toggle sets that text from the
        /// license check. With the unlicensed text it opens the personal cabinet in a browser;
        /// otherwise it slides in the project selection panel. Clicks are ignored while a license
        /// check runs, since the text may still change.
        /// </summary>
        private void bBuy_Click(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(bBuy_Click));

            if(_isLicenseCheckInProgress) return;

            if (bBuy.Text == "КУПИТЬ")
            {
                _service.RunBrowser("https://cabinet.vendor.example");
            }
            else
            {
                pbBack2.Visible = pbBack2.Enabled = true;

                // Border drawing is off during the slide, and pbLogout_MouseUp waits for it to be
                // true again before starting its own transition. The panel is brought to the front
                // before the animation, and tlpMain is hidden only after the Animate call returns.
                _isDrawBorder = false;
                tlpSelectProject.BringToFront();
                ControlAnimator.Animate(tlpSelectProject, ControlAnimator.Effect.Slide, 200, 180);
                tlpMain.Visible = false;
                _isDrawBorder = true;

                // Repaints the form now that the border is drawn again.
                Refresh();
            }
        }

        /// <summary>
        /// Clips the button to a rounded rectangle. The region is built from the current width and
        /// height, so it must be rebuilt on every resize to keep the corners matching the new size.
        /// </summary>
        private void bBuy_Resize(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(bBuy_Resize));

            bBuy.Region = Region.FromHrgn(FormHelper.CreateRoundRectRgn(0, 0, bBuy.Width, bBuy.Height, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius()));
        }

        /// <summary>
        /// Returns to the main page. tlpMain is made visible before tlpProfile is animated, with
        /// border drawing turned off in between as in the other panel transitions.
        /// </summary>
        private void pbBack_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbBack_MouseUp));

            if (e.Button != MouseButtons.Left) return;

            _isDrawBorder = false;

            tlpMain.Visible = true;
            ControlAnimator.Animate(tlpProfile, ControlAnimator.Effect.Slide, 200, 180);

            _isDrawBorder = true;

            Refresh();
        }

        /// <summary>
        /// Toggles the pinned state and redraws the pin icon. containsCursor chooses the focused
        /// variant while the pointer is still over the button, so the icon matches what the
        /// MouseEnter and MouseLeave handlers would show.
        /// </summary>
        private void pbPin_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbPin_MouseUp));

            if (e.Button != MouseButtons.Left) return;

            _isPinned = !_isPinned;

            // The control's client rectangle is converted to screen coordinates because
            // Cursor.Position is in screen coordinates.
            bool containsCursor = pbPin.RectangleToScreen(new Rectangle(default, pbPin.Size)).Contains(Cursor.Position);

            if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                pbPin.ReplaceImage(_isPinned
                    ? containsCursor ? Resources.pinFocused24 : Resources.pin24
                    : containsCursor ? Resources.unpinFocused24 : Resources.unpin24);
            else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                pbPin.ReplaceImage(_isPinned
                    ? containsCursor ? Resources.pinFocused30 : Resources.pin30
                    : containsCursor ? Resources.unpinFocused30 : Resources.unpin30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbPin.ReplaceImage(_isPinned
                    ? containsCursor ? Resources.pinFocused36 : Resources.pin36
                    : containsCursor ? Resources.unpinFocused36 : Resources.unpin36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbPin.ReplaceImage(_isPinned
                    ? containsCursor ? Resources.pinFocused42 : Resources.pin42
                    : containsCursor ? Resources.unpinFocused42 : Resources.unpin42);
        }

        /// <summary>
        /// Shows the focused icon for the current pin state while the pointer is over the button,
        /// and MouseLeave restores the plain one. Both handlers read _isPinned, so they follow the
        /// last click.
        /// </summary>
        private void pbPin_MouseEnter(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbPin_MouseEnter));

            if (_isPinned)
            {
                if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                    pbPin.ReplaceImage(Resources.pinFocused24);
                else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                    pbPin.ReplaceImage(Resources.pinFocused30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbPin.ReplaceImage(Resources.pinFocused36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbPin.ReplaceImage(Resources.pinFocused42);
            }
            else
            {
                if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                    pbPin.ReplaceImage(Resources.unpinFocused24);
                else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                    pbPin.ReplaceImage(Resources.unpinFocused30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbPin.ReplaceImage(Resources.unpinFocused36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbPin.ReplaceImage(Resources.unpinFocused42);
            }
        }

        /// <summary>
        /// Restores the unfocused icon for the current pin state, using the same scale ranges.
        /// </summary>
        private void pbPin_MouseLeave(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbPin_MouseLeave));

            if (_isPinned)
            {
                if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                    pbPin.ReplaceImage(Resources.pin24);
                else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                    pbPin.ReplaceImage(Resources.pin30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbPin.ReplaceImage(Resources.pin36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbPin.ReplaceImage(Resources.pin42);
            }
            else
            {
                if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                    pbPin.ReplaceImage(Resources.unpin24);
                else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                    pbPin.ReplaceImage(Resources.unpin30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbPin.ReplaceImage(Resources.unpin36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbPin.ReplaceImage(Resources.unpin42);
            }
        }

        /// <summary>
        /// The tooltip text follows _isPinned at the moment of hovering, so it describes the
        /// current state, not the action the next click takes.
        /// </summary>
        private void pbPin_MouseHover(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbPin_MouseHover));

            ShowToolTip(pbPin, _isPinned ? "Закреплено поверх остальных окон" : "Скрывать после потери фокуса");
        }

        /// <summary>
        /// Toggles notification muting, stores the result in DefaultSettings.SilentMode and calls
        /// Save at once. It then redraws the icon with the same hover-aware choice as the pin
        /// button.
        /// </summary>
        private void pbNotifications_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbNotifications_MouseUp));

            if (e.Button != MouseButtons.Left) return;

            _isNotificationsOff = !_isNotificationsOff;
            DefaultSettings.SilentMode = _isNotificationsOff;
            DefaultSettings.Save();

            bool containsCursor = pbNotifications.RectangleToScreen(new Rectangle(default, pbNotifications.Size)).Contains(Cursor.Position);

            if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                pbNotifications.ReplaceImage(_isNotificationsOff
                    ? containsCursor ? Resources.notificationOffFocused24 : Resources.notificationsOff24
                    : containsCursor ? Resources.notificationsOnFocused24 : Resources.notificationsOn24);
            else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                pbNotifications.ReplaceImage(_isNotificationsOff
                    ? containsCursor ? Resources.notificationOffFocused30 : Resources.notificationOff30
                    : containsCursor ? Resources.notificationOnFocused30 : Resources.notificationOn30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbNotifications.ReplaceImage(_isNotificationsOff
                    ? containsCursor ? Resources.notificationOffFocused36 : Resources.notificationOff36
                    : containsCursor ? Resources.notificationOnFocused36 : Resources.notificationOn36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbNotifications.ReplaceImage(_isNotificationsOff
                    ? containsCursor ? Resources.notificationOffFocused42 : Resources.notificationOff42
                    : containsCursor ? Resources.notificationOnFocused42 : Resources.notificationOn42);
        }

        /// <summary>
        /// Shows the focused icon for the current notification state; the Leave handler below
        /// restores the plain one.
        /// </summary>
        private void pbNotifications_MouseEnter(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbNotifications_MouseEnter));

            if (_isNotificationsOff)
            {
                if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                    pbNotifications.ReplaceImage(Resources.notificationOffFocused24);
                else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                    pbNotifications.ReplaceImage(Resources.notificationOffFocused30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbNotifications.ReplaceImage(Resources.notificationOffFocused36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbNotifications.ReplaceImage(Resources.notificationOffFocused42);
            }
            else
            {
                if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                    pbNotifications.ReplaceImage(Resources.notificationsOnFocused24);
                else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                    pbNotifications.ReplaceImage(Resources.notificationOnFocused30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbNotifications.ReplaceImage(Resources.notificationOnFocused36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbNotifications.ReplaceImage(Resources.notificationOnFocused42);
            }
        }

        private void pbNotifications_MouseLeave(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbNotifications_MouseLeave));

            if (_isNotificationsOff)
            {
                if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                    pbNotifications.ReplaceImage(Resources.notificationsOff24);
                else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                    pbNotifications.ReplaceImage(Resources.notificationOff30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbNotifications.ReplaceImage(Resources.notificationOff36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbNotifications.ReplaceImage(Resources.notificationOff42);
            }
            else
            {
                if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                    pbNotifications.ReplaceImage(Resources.notificationsOn24);
                else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                    pbNotifications.ReplaceImage(Resources.notificationOn30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbNotifications.ReplaceImage(Resources.notificationOn36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbNotifications.ReplaceImage(Resources.notificationOn42);
            }
        }

        /// <summary>
        /// Like the pin tooltip, the text describes the current notification state.
        /// </summary>
        private void pbNotifications_MouseHover(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbNotifications_MouseHover));

            ShowToolTip(pbNotifications, _isNotificationsOff ? "Уведомления отключены" : "Уведомления включены");
        }

        /// <summary>
        /// Logs the user out and returns the form to the login panel. The offline toggle also calls
        /// it, with a made-up left click, when re-authorization fails. Clicks are ignored during a
        /// drive sync.
        /// </summary>
        private async void pbLogout_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbLogout_MouseUp));

            if (e.Button != MouseButtons.Left) return;
            if (_isDriveSynchronizationInProgress) return;

            // Set before the logout call, so automatic login is already disabled while Logout
            // runs.
            _isAutoLoginForbidden = true;
            // Marks the avatar as not loaded; the placeholder profile images are set further down.
            _serverInfoManager.SetIsAvatarLoaded(DefaultSettings.ServerUrl, false);

            try
            {
                // A failed or cancelled Logout does not stop the UI reset, so the user still ends
                // up on the login panel.
                await Logout().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                if (!(ex is TaskCanceledException)) _logger.LogError(ex, $"{nameof(pbLogout_MouseUp)}: can't logout");
            }

            // Cleared for this server, so the next login starts with no project selected yet.
            _serverInfoManager.SetIsProjectSelectedOnce(DefaultSettings.ServerUrl, false);

            // The lambda is async because the loop below awaits. ConfigureAwait(true) resumes on
            // the UI thread, so the control updates after the loop stay on the right thread.
            this.InvokeIfRequired(async () =>
            {
                // Drops the previous user's project list.
                lvProjects.Clear();

                // The flag doubles as a "no panel transition running" marker. This loop yields
                // to the message loop until an ongoing transition restores it. Every handler that
                // clears _isDrawBorder must set it back, or this loop never ends.
                while (!_isDrawBorder)
                {
                    await Task.Delay(5).ConfigureAwait(true);
                }

                // If a panel is showing, it is animated away with tlpLogin already visible. With
                // no active panel, the login panel is simply brought to the front.
                var activePanel = GetActivePanel();

                _isDrawBorder = false;

                tlpLogin.Visible = true;

                if (activePanel != null)
                    ControlAnimator.Animate(activePanel, ControlAnimator.Effect.Slide, 200, 180);
                else
                    tlpLogin.BringToFront();

                _isDrawBorder = true;

                Refresh();

                // Both avatar boxes get the placeholder profile image sized to the scale factor:
                // 64, 80, 96 or 112 pixels across the four ranges.
                if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                {
                    pbAvatar.ReplaceImage(Resources.profile64);
                    pbAvatar1.ReplaceImage(Resources.profile64);
                }
                else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                {
                    pbAvatar.ReplaceImage(Resources.profile80);
                    pbAvatar1.ReplaceImage(Resources.profile80);
                }
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                {
                    pbAvatar.ReplaceImage(Resources.profile96);
                    pbAvatar1.ReplaceImage(Resources.profile96);
                }
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                {
                    pbAvatar.ReplaceImage(Resources.profile112);
                    pbAvatar1.ReplaceImage(Resources.profile112);
                }

                // Re-enables the notification list's buttons as the last step of the reset.
                lvNotifications.EnableButtons();
            });
        }

        /// <summary>
        /// No hover highlight during a drive sync, matching the click handler, which ignores clicks
        /// then. MouseLeave has no such guard and always restores the plain icon.
        /// </summary>
        private void pbLogout_MouseEnter(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbLogout_MouseEnter));

            if (_isDriveSynchronizationInProgress) return;

            if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                pbLogout.ReplaceImage(Resources.logoutFocused24);
            else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                pbLogout.ReplaceImage(Resources.logoutFocused30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbLogout.ReplaceImage(Resources.logoutFocused36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbLogout.ReplaceImage(Resources.logoutFocused42);
        }

        private void pbLogout_MouseLeave(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbLogout_MouseLeave));

            if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                pbLogout.ReplaceImage(Resources.logout24);
            else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                pbLogout.ReplaceImage(Resources.logout30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbLogout.ReplaceImage(Resources.logout36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbLogout.ReplaceImage(Resources.logout42);
        }

        private void pbLogout_MouseHover(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbLogout_MouseHover));

            ShowToolTip(pbLogout, "Выйти из системы");
        }

        /// <summary>
        /// Opens the same cabinet page that bBuy opens when the user has no license.
        /// </summary>
        private void llPersonalCabinet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _logger.LogTrace(nameof(llPersonalCabinet_LinkClicked));

            _service.RunBrowser("https://cabinet.vendor.example");
        }

        /// <summary>
        /// Hovering over the settings row changes three things: the label takes the form's
        /// ForeColor, the icon switches to its focused variant, and pbSettingsGo appears.
        /// </summary>
        private void tlpButtonSettings_MouseEnter(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(tlpButtonSettings_MouseEnter));

            lSettings.ForeColor = ForeColor;

            if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                pbSettings.ReplaceImage(Resources.settingsFocused24);
            else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                pbSettings.ReplaceImage(Resources.settingsFocused30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbSettings.ReplaceImage(Resources.settingsFocused36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbSettings.ReplaceImage(Resources.settingsFocused42);

            pbSettingsGo.Visible = true;
        }

        /// <summary>
        /// Reverses all three hover changes; the label goes back to Colors.Border.
        /// </summary>
        private void tlpButtonSettings_MouseLeave(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(tlpButtonSettings_MouseLeave));

            lSettings.ForeColor = Colors.Border;

            if (DisplayHelper.ScaleFactor > 0.0f && DisplayHelper.ScaleFactor < 1.1)
                pbSettings.ReplaceImage(Resources.settings24);
            else if (DisplayHelper.ScaleFactor > 1f && DisplayHelper.ScaleFactor < 1.26)
                pbSettings.ReplaceImage(Resources.settings30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbSettings.ReplaceImage(Resources.settings36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbSettings.ReplaceImage(Resources.settings42);

            pbSettingsGo.Visible = false;
        }

        #endregion
    }
}
