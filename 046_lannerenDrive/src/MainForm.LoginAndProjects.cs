/*
 * Drives the form's login, refresh-token auto-login and project selection panels. bLogin_Click
 * checks the server and login, stores them in DefaultSettings and authorizes with the password. On
 * success it connects SignalR, loads the user and license state, and slides in the project panel;
 * on failure it shows the error text and, for an unreachable server, checks the offline cache.
 * Showing tlpLoginWithRefreshToken starts an automatic login that
 * bCancelLoginWithRefrashToken_Click can cancel through the shared _cts. Showing tlpSelectProject
 * loads the project list. These handlers share the IsAuthorizationInProgress flags and
 * _isAutoLoginForbidden, and after ConfigureAwait(false) they reach controls through
 * InvokeIfRequired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

namespace lanneren.Drive;

public partial class MainForm : Form
{
    /// <summary>
    /// Password login. IsAuthorizationInProgress is set here and cleared on both validation returns
    /// and in both final UI blocks, so a second click while the await is pending does nothing.
    /// </summary>
    private async void bLogin_Click(object sender, EventArgs e)
    {
        _logger.LogTrace($"{nameof(bLogin_Click)}");

        if (IsAuthorizationInProgress) return;
        IsAuthorizationInProgress = true;

        var server = GetServerFromTextBox();
        if (string.IsNullOrEmpty(server))
        {
            FormExtension.ShowToolTip(this, "Укажите сервер", tbServer, "Внимание", ToolTipIcon.Warning, 5000, FormExtension.ToolTipGravity.Right);
            IsAuthorizationInProgress = false;
            return;
        }
        // The server is recorded before the login is checked, so it is kept even when the login
        // field turns out empty. SaveUserFriendlyInfo then persists what was added, and the
        // autocomplete lists are rebuilt from it.
        _service.AddServer(server);

        var login = GetLoginFromTextBox();
        if (string.IsNullOrEmpty(login))
        {
            FormExtension.ShowToolTip(this, "Укажите имя пользователя", tbLogin, "Внимание", ToolTipIcon.Warning, 5000, FormExtension.ToolTipGravity.Right);
            IsAuthorizationInProgress = false;
            return;
        }
        _service.AddLogin(login);

        _service.SaveUserFriendlyInfo();

        UpdateAutoCompleteCustomSource();

        // The password is trimmed but not checked, so an empty password is still sent to
        // AuthorizeAsync.
        var password = tbPassword.Text.Trim();

        // Later steps and the other handlers read DefaultSettings rather than the local variables,
        // so these must be written before any of them runs.
        DefaultSettings.ServerUrl = server;
        DefaultSettings.Login = login;
        DefaultSettings.Password = password;

        // The inputs stay disabled until one of the two final InvokeIfRequired blocks re-enables
        // them.
        tbServer.Enabled = false;
        tbLogin.Enabled = false;
        tbPassword.Enabled = false;

        lLoginError.Text = string.Empty;
        // The caption is cleared so the spinner image is shown alone on the button.
        bLogin.Text = "";
        llLoginOffline.Visible = llLoginOffline.Enabled = false;
        bLogin.RunSpinner(21);

        // If AuthorizeAsync throws, result keeps this default, so an exception is handled like an
        // unreachable server, including the offline cache check.
        var result = AuthorizationResult.ServerNotAvailable;
        try
        {
            // ConfigureAwait(false) lets the rest of the method resume off the UI thread, which is
            // why the later control updates go through InvokeIfRequired or RunTaskInUiContext.
            result = await _authorizationService.AuthorizeAsync(server, login, password, false, default).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            // Cancellation is swallowed silently, and any other exception is only logged.
            if(exception is not TaskCanceledException) 
                _logger.LogError(exception, $"{nameof(bLogin_Click)}: can't authorize");
        }

        try
        {
            // The tray tooltip is refreshed on the UI context whatever the result was.
            await Program.RunTaskInUiContext(() =>
            {
                Program.UpdateToolTip(); // обновить описание тулбара
            }).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            if (exception is not TaskCanceledException)
                _logger.LogError(exception, $"{nameof(bLogin_Click)}: can't update toolTip");
        }

        var success = false;
        // Only Success sets the success flag. Any result not listed here leaves lLoginError
        // unchanged and takes the failure branch below.
        switch (result)
        {
            case AuthorizationResult.Success:
                success = true;
                await _reconnectService.SetOnline(server).ConfigureAwait(false);
                break;

            case AuthorizationResult.ServerNotAvailable:
                lLoginError.InvokeIfRequired(() =>
                {
                    lLoginError.Text = result.GetDescription();
                    // Looks for a stored drive entry with the same server and login, and hands its
                    // DbGuid and UserSysId to CheckOfflineCache.
                    var driveItemInfo = _driveItemInfoService.DriveItemInfos.FirstOrDefault(d => d.Server == DefaultSettings.ServerUrl && d.Login == DefaultSettings.Login);
                    if (driveItemInfo is not null)
                        CheckOfflineCache(driveItemInfo.DbGuid, driveItemInfo.UserSysId);
                });
                break;

            case AuthorizationResult.ModuleNotFound:
            case AuthorizationResult.ModuleIncompatible:
                lLoginError.InvokeIfRequired(() =>
                {
                    lLoginError.Text = result.GetDescription();
                });
                try
                {
                    // When the module is missing or incompatible, the session that was just opened
                    // is logged out. A failed logout is only logged.
                    await Logout().ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    if (exception is not TaskCanceledException) 
                        _logger.LogError(exception, $"{nameof(bLogin_Click)}: can't logout");
                }
                break;

            case AuthorizationResult.WrongLoginOrPassword:
            case AuthorizationResult.UntrustableCertificate:
            case AuthorizationResult.AccessTokenExpired:
            case AuthorizationResult.InvalidServer:
                lLoginError.InvokeIfRequired(() =>
                {
                    lLoginError.Text = result.GetDescription();
                });
                break;
        }

        // The steps after authorization each have their own try, so a failure in SignalR or in
        // loading the user is logged and the switch to the project panel still happens.
        if (success)
        {
            var accessToken = _authorizationService.GetAccessToken(DefaultSettings.ServerUrl);
            try
            {
                await _signalRConnectionService.ConnectAsync(DefaultSettings.ServerUrl, accessToken, false, default).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                if (exception is not TaskCanceledException) 
                    _logger.LogError(exception, $"{nameof(bLogin_Click)}: can't connect SignalR");
            }

            DataTransferObjects.UserDto userDto = null;
            try
            {
                userDto = await _userDtoManager.GetUserDtoAsync(DefaultSettings.ServerUrl, false, default).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                if(exception is not TaskCanceledException) 
                    _logger.LogError(exception, $"{nameof(bLogin_Click)}: can't get UserDto");
            }

            // The license answer picks the caption of bBuy: "ПРОЕКТЫ" with a license, "КУПИТЬ"
            // without.
            var hasLicense = await _licenseChecker.IsUserHasLicenseAsync(server, false, default).ConfigureAwait(false);

            this.InvokeIfRequired(() =>
            {
                // A successful manual login allows automatic login again after earlier failures or
                // cancels set _isAutoLoginForbidden.
                _isAutoLoginForbidden = false;

                tbServer.Enabled = true;
                tbLogin.Enabled = true;
                // The password box is cleared only on success; after a failure the typed password
                // stays.
                tbPassword.Text = string.Empty;
                tbPassword.Enabled = true;

                IsAuthorizationInProgress = false;
                bLogin.StopSpinner();
                // The spinner image is detached from the button before it is disposed, so the
                // button never paints a disposed bitmap.
                var img = bLogin.Image;
                bLogin.Image = null;
                img.Dispose();
                bLogin.Text = "ВОЙТИ";
                bBuy.Text = hasLicense ? "ПРОЕКТЫ" : "КУПИТЬ";

                // The back arrow is hidden here; tlpSelectProject_VisibleChanged shows it again
                // once the projects are loaded.
                pbBack2.Visible = pbBack2.Enabled = false;
                // Border drawing is off during the slide and turned back on before Refresh. The
                // project panel is brought to the front before the animation so it slides in above
                // the login panel, which is hidden afterwards.
                _isDrawBorder = false;
                tlpSelectProject.BringToFront();
                ControlAnimator.Animate(tlpSelectProject, ControlAnimator.Effect.Slide, 200, 180);
                tlpLogin.Visible = false;
                _isDrawBorder = true;
                Refresh();
            });
        }
        else
        {
            this.InvokeIfRequired(() =>
            {
                tbServer.Enabled = true;
                tbLogin.Enabled = true;
                tbPassword.Enabled = true;

                IsAuthorizationInProgress = false;
                bLogin.StopSpinner();
                var img = bLogin.Image;
                bLogin.Image = null;
                img.Dispose();
                bLogin.Text = "ВОЙТИ";

                // The same stored-entry lookup and offline cache check run again here, after the
                // spinner has stopped.
                if (result == AuthorizationResult.ServerNotAvailable)
                {
                    var driveItemInfo = _driveItemInfoService.DriveItemInfos.FirstOrDefault(d => d.Server == DefaultSettings.ServerUrl && d.Login == DefaultSettings.Login);
                    if (driveItemInfo is not null)
                        CheckOfflineCache(driveItemInfo.DbGuid, driveItemInfo.UserSysId);
                }
            });
        }
    }

    /// <summary>
    /// Offline entry. The server is marked offline and the project panel opens with the back arrow
    /// enabled. Because the user is not authorized, that panel lists _recentAuthentications.
    /// </summary>
    private void llLoginOffline_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        _logger.LogTrace($"{nameof(llLoginOffline_LinkClicked)}");

        _reconnectService.SetOffline(DefaultSettings.ServerUrl, false);

        pbBack2.Visible = pbBack2.Enabled = true;
        _isDrawBorder = false;
        tlpSelectProject.BringToFront();
        ControlAnimator.Animate(tlpSelectProject, ControlAnimator.Effect.Slide, 200, 180);
        tlpLogin.Visible = false;
        _isDrawBorder = true;
        Refresh();
    }

    /// <summary>
    /// Automatic login with a stored refresh token, started when the panel becomes visible. Hiding
    /// the panel only stops its spinner. Nothing starts if the user is already authorized or
    /// another authorization is running.
    /// </summary>
    private async void tlpLoginWithRefreshToken_VisibleChanged(object sender, EventArgs e)
    {
        _logger.LogTrace($"{nameof(tlpLoginWithRefreshToken_VisibleChanged)}");

        if (!tlpLoginWithRefreshToken.Visible)
        {
            pbSpinnerLoginWithRefreshToken.StopSpinner();
            return;
        }
        
        if (_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl)) return;
        if(IsAuthorizationInProgress || IsAuthorizationWithRefreshTokenInProgress) return;

        pbSpinnerLoginWithRefreshToken.StopSpinner();
        pbSpinnerLoginWithRefreshToken.RunSpinner(21);
        // _cts is created only if missing and is shared with the cancel button. Every path after
        // the await disposes it and sets it to null, so the next run gets a fresh one.
        _cts ??= new CancellationTokenSource();
        IsAuthorizationWithRefreshTokenInProgress = true;

        lLoginWithRefreshToken.Text = $"Авторизация пользователя {DefaultSettings.Login}" + Environment.NewLine + $"на {DefaultSettings.ServerUrl}";
        var result = AuthorizationResult.ServerNotAvailable;
        try
        {
            result = await _authorizationService.AuthorizeWithRefreshTokenAsync(DefaultSettings.ServerUrl, DefaultSettings.Login, false, _cts.Token).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            if (exception is not TaskCanceledException)
                _logger.LogError(exception, $"{nameof(tlpLoginWithRefreshToken_VisibleChanged)}: can't authorize");
        }

        // Re-enables the cancel button, which bCancelLoginWithRefrashToken_Click disables when
        // pressed.
        bCancelLoginWithRefrashToken.InvokeIfRequired(() =>
        {
            bCancelLoginWithRefrashToken.Enabled = true;
        });

        try
        {
            await Program.RunTaskInUiContext(() =>
            {
                Program.UpdateToolTip(); // обновить описание тулбара
            }).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            if (exception is not TaskCanceledException)
                _logger.LogError(exception, $"{nameof(tlpLoginWithRefreshToken_VisibleChanged)}: can't update toolTip");
        }

        // When the server demands a forced update, the panel is hidden and both flags are cleared.
        // The login panel is not shown and no logout happens.
        if (_serverInfoManager.GetIsForcedUpdate(DefaultSettings.ServerUrl))
        {
            this.InvokeIfRequired(() =>
            {
                IsAuthorizationWithRefreshTokenInProgress = false;
                IsAuthorizationInProgress = false;

                tlpLoginWithRefreshToken.Visible = false;
            });
            _cts.Dispose();
            _cts = null;
            return;
        }

        // Cancellation is checked after the await, so a cancel that arrived during the call wins
        // even over Success. The login panel is shown again and the session is logged out.
        if (_cts.IsCancellationRequested)
        {
            this.InvokeIfRequired(() =>
            {
                IsAuthorizationWithRefreshTokenInProgress = false;
                IsAuthorizationInProgress = false;

                tlpLoginWithRefreshToken.Visible = false;
                tlpLogin.Visible = true;
            });
            _cts.Dispose();
            _cts = null;
            try
            {
                await Logout().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                if(exception is not TaskCanceledException) 
                    _logger.LogError(exception, $"{nameof(tlpLoginWithRefreshToken_VisibleChanged)}: can't logout");
            }
            return;
        }
        _cts.Dispose();
        _cts = null;

        DataTransferObjects.UserDto userDto = null;
        // Only a successful refresh marks the server online and loads the user.
        if (result == AuthorizationResult.Success)
        {
            await _reconnectService.SetOnline(DefaultSettings.ServerUrl).ConfigureAwait(false);

            try
            {
                userDto = await _userDtoManager.GetUserDtoAsync(DefaultSettings.ServerUrl, false, default).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                if(exception is not TaskCanceledException) 
                    _logger.LogError(exception, $"{nameof(tlpLoginWithRefreshToken_VisibleChanged)}: can't get UserDto");
            }
        }

        switch (result)
        {
            // Success makes the project panel visible, and its VisibleChanged handler then loads
            // the project list. The method returns here, so the flag reset at the end is not
            // reached on this path.
            case AuthorizationResult.Success:
                var accessToken = _authorizationService.GetAccessToken(DefaultSettings.ServerUrl);
                try
                {
                    await _signalRConnectionService.ConnectAsync(DefaultSettings.ServerUrl, accessToken, false, default).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    if(exception is not TaskCanceledException) 
                        _logger.LogError(exception, $"{nameof(tlpLoginWithRefreshToken_VisibleChanged)}: can't connect SignalR");
                }

                var hasLicense = await _licenseChecker.IsUserHasLicenseAsync(DefaultSettings.ServerUrl, false, default).ConfigureAwait(false);

                this.InvokeIfRequired(() =>
                {
                    tlpLoginWithRefreshToken.Visible = false;
                    tlpSelectProject.BringToFront();
                    bBuy.Text = hasLicense ? "ПРОЕКТЫ" : "КУПИТЬ";
                    tlpSelectProject.Visible = true;
                });
                return;
            case AuthorizationResult.ServerNotAvailable:
                // Every failure sets _isAutoLoginForbidden, and the error text goes to the login
                // panel's label.
                _isAutoLoginForbidden = true;
                lLoginError.InvokeIfRequired(() =>
                {
                    lLoginError.Text = result.GetDescription();
                });
                break;
            case AuthorizationResult.ModuleNotFound:
            case AuthorizationResult.ModuleIncompatible:
                _isAutoLoginForbidden = true;
                lLoginError.InvokeIfRequired(() =>
                {
                    lLoginError.Text = result.GetDescription();
                });
                try
                {
                    await Logout().ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    if(exception is not TaskCanceledException) 
                        _logger.LogError(exception, $"{nameof(tlpLoginWithRefreshToken_VisibleChanged)}: can't logout");
                }
                break;
            case AuthorizationResult.WrongLoginOrPassword:
            case AuthorizationResult.UntrustableCertificate:
            case AuthorizationResult.AccessTokenExpired:
            case AuthorizationResult.InvalidServer:
                _isAutoLoginForbidden = true;
                lLoginError.InvokeIfRequired(() =>
                {
                    lLoginError.Text = result.GetDescription();
                });
                break;
        }

        // The failure paths clear both in-progress flags on the UI thread.
        this.InvokeIfRequired(() =>
        {
            IsAuthorizationWithRefreshTokenInProgress = false;
            IsAuthorizationInProgress = false;
        });
    }

    /// <summary>
    /// Forbids further automatic login and disables the button against repeated clicks. It then
    /// cancels the pending refresh, if any; the running handler notices IsCancellationRequested
    /// once its await returns.
    /// </summary>
    private void bCancelLoginWithRefrashToken_Click(object sender, EventArgs e)
    {
        _logger.LogTrace($"{nameof(bCancelLoginWithRefrashToken_Click)}");

        _isAutoLoginForbidden = true;
        bCancelLoginWithRefrashToken.Enabled = false;
        _cts?.Cancel();
    }

    /// <summary>
    /// Loads the project list whenever the panel is shown. The back arrow and the select button
    /// stay disabled and the list is cleared while loading.
    /// </summary>
    private async void tlpSelectProject_VisibleChanged(object sender, EventArgs e)
    {
        _logger.LogTrace($"{nameof(tlpSelectProject_VisibleChanged)}");

        if (!tlpSelectProject.Visible) return;

        pbBack2.Enabled = false;
        bSelectProjects.Enabled = false;
        lProjects.StopSpinner();
        lProjects.RunSpinner(21);

        lvProjects.Clear();
        if (_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl))
        {
            // The manager's projects for this server are cleared before they are requested again.
            _rootManager.ClearProjects(DefaultSettings.ServerUrl);

            List<DataTransferObjects.ObjectDto> projects = null;
            try
            {
                projects = await _rootManager.GetProjectsAsync(DefaultSettings.ServerUrl, false, default).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                if(exception is not TaskCanceledException) 
                    _logger.LogError(exception, $"{nameof(tlpSelectProject_VisibleChanged)}: не удалось получить список проектов");
            }

            if (projects is not null && projects.Any())
            {
                // Перед выбором проекта смотрим нет ли в системе проектов с буквой диска отличной от той которую предлагает сервер

                foreach (var project in projects)
                {
                    // Only mounted projects are compared. An empty DiskLetter defaults to "P" for
                    // a private project and "N" otherwise. For example, a private project with no
                    // letter that is mounted on "X" gives "P" ≠ "X", so DriveLetterChanged runs
                    // for it.
                    if (!_driveItemsManager.IsMounted(project.Guid)) continue;

                    var newDriveLetter = project.DiskLetter;
                    if (string.IsNullOrEmpty(newDriveLetter)) newDriveLetter = project.IsPrivate ? "P" : "N";

                    var driveItem = _driveItemsManager.DriveItems.FirstOrDefault(p => p.ProjectGuid == project.Guid);
                    if (driveItem!.DriveLetter != newDriveLetter)
                        await DriveLetterChanged(project).ConfigureAwait(false);
                }

                lvProjects.InvokeIfRequired(() =>
                {
                    // The earlier ordering is non-archived first, then organization, customer and
                    // description. OrderByDescending then restarts the sort on IsPrivate, and
                    // because LINQ sorting is stable, private projects come first with the earlier
                    // order kept inside each group.
                    var projectViews = projects.Select(p => new ProjectView(p))
                        .OrderBy(p => p.IsArchived)
                        .ThenBy(p => p.Organization)
                        .ThenBy(p => p.Customer)
                        .ThenBy(p => p.Description);
                    projectViews = projectViews.OrderByDescending(p => p.IsPrivate);
                    lvProjects.AddRange(projectViews);

                    // Preselects every listed project that is mounted from the current server.
                    for (var i = 0; i < lvProjects.MyItems.Count; i++)
                    {
                        var project = lvProjects.MyItems[i];
                        if (_driveItemsManager.IsMounted(project.Guid) &&
                            _driveItemsManager.DriveItems.First(d => d.ProjectGuid == project.Guid).Server == DefaultSettings.ServerUrl)
                        {
                            lvProjects.SetItemSelected(i, true);
                        }
                    }
                });
            }

            lProjects.InvokeIfRequired(() =>
            {
                pbBack2.Visible = true;
                // The back arrow is enabled if no project has ever been selected on this server or
                // if any drive item exists.
                pbBack2.Enabled = !_serverInfoManager.GetIsProjectSelectedOnce(DefaultSettings.ServerUrl) || _driveItemsManager.DriveItems.Length != 0;

                lProjects.StopSpinner();
                var img = lProjects.Image;
                lProjects.Image = null;
                img?.Dispose();

                // _isSelectPrivateProject is a one-shot request. It selects item 0, which is a
                // private project if the list has any, and runs the select action as if the button
                // had been clicked.
                if (_isSelectPrivateProject)
                {
                    _isSelectPrivateProject = false;
                    if (lvProjects.Items.Count > 0)
                    {
                        lvProjects.SetItemSelected(0, true);
                        bSelectProjects_Click(bSelectProjects, EventArgs.Empty);
                    }
                }

            });
        }
        else
        {
            // No await comes before this branch, so it runs on the UI thread and changes controls
            // directly. It lists the recent authentications instead of server projects.
            pbBack2.Enabled = true;

            if (_recentAuthentications is not null && _recentAuthentications.Any())
            {
                var projectViews = _recentAuthentications.Select(p => new ProjectView(p))
                    .OrderBy(p => p.IsArchived)
                    .ThenBy(p => p.Organization)
                    .ThenBy(p => p.Customer)
                    .ThenBy(p => p.Description);
                projectViews = projectViews.OrderByDescending(p => p.IsPrivate);
                lvProjects.AddRange(projectViews);

                for (var i = 0; i < lvProjects.MyItems.Count; i++)
                {
                    var project = lvProjects.MyItems[i];
                    if (_driveItemsManager.IsMounted(project.Guid) &&
                        _driveItemsManager.GetDriveItem(project.Guid).Server == DefaultSettings.ServerUrl)
                    {
                        lvProjects.SetItemSelected(i, true);
                    }
                }
            }

            lProjects.StopSpinner();
            var img = lProjects.Image;
            lProjects.Image = null;
            img?.Dispose();
        }
    }

    /// <summary>
    /// Left click only. If the user is authorized but no project is listed or none was ever
    /// selected here, the user is logged out and the login panel returns. Otherwise, if the user is
    /// authorized or drives exist, the main panel is shown; if neither holds, the login panel is
    /// shown.
    /// </summary>
    private async void pbBack2_MouseUp(object sender, MouseEventArgs e)
    {
        _logger.LogTrace($"{nameof(pbBack2_MouseUp)}");

        if (e.Button != MouseButtons.Left) return;

        var isUserAuthorized = _authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl);
        if (isUserAuthorized && (lvProjects.Items.Count == 0 || !_serverInfoManager.GetIsProjectSelectedOnce(DefaultSettings.ServerUrl)))
        {
            // Auto-login is forbidden before logging out, so the login panel that follows does not
            // reconnect by itself.
            _isAutoLoginForbidden = true;

            try
            {
                await Logout().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                if (exception is not TaskCanceledException) 
                    _logger.LogError(exception, $"{nameof(pbBack2_MouseUp)}: can't logout");
            }

            this.InvokeIfRequired(() =>
            {
                _isDrawBorder = false;
                tlpLogin.Visible = true;
                ControlAnimator.Animate(tlpSelectProject, ControlAnimator.Effect.Slide, 200, 180);
                _isDrawBorder = true;
                Refresh();
            });
        }
        else if(isUserAuthorized || _driveItemsManager.DriveItems.Length != 0)
        {
            _isDrawBorder = false;
            tlpMain.Visible = true;
            ControlAnimator.Animate(tlpSelectProject, ControlAnimator.Effect.Slide, 200, 180);
            _isDrawBorder = true;
            Refresh();
        }
        else
        {
            _isDrawBorder = false;
            tlpLogin.Visible = true;
            ControlAnimator.Animate(tlpSelectProject, ControlAnimator.Effect.Slide, 200, 180);
            _isDrawBorder = true;
            Refresh();
        }
    }

    /// <summary>
    /// The select button is usable only while at least one project is selected.
    /// </summary>
    private void lvProjects_OnItemSelectionChanged(object sender, EventArgs e)
    {
        _logger.LogTrace($"{nameof(lvProjects_OnItemSelectionChanged)}");

        bSelectProjects.Enabled = lvProjects.SelectedItemsCount > 0;
    }
}
