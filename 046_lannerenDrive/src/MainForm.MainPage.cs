using lanneren.Drive.CustomHttp;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace lanneren.Drive
{
    public partial class MainForm
    {
        private async void bSelectProjects_Click(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(bSelectProjects_Click));

            pbBack2.Enabled = false;
            lvProjects.Enabled = false;
            bSelectProjects.AutoSize = false;
            bSelectProjects.Text = string.Empty;
            bSelectProjects.RunSpinner(21);
            _isBlockFadeOut = true;
            var projects = lvProjects.MyItems;
            var selectedItems = lvProjects.SelectedItems;
            List<ProjectView> projectsToUnmount = null;
            Dictionary<int, ProjectView> projectsToMount = null;
            for (int i = 0; i < projects.Count; i++)
            {
                ProjectView project = projects[i];

                if (selectedItems.Contains(i))
                {
                    if (!_driveItemsManager.IsMounted(project.Guid))
                    {
                        if (projectsToMount == null)
                            projectsToMount = new Dictionary<int, ProjectView>();

                        if (!projectsToMount.ContainsKey(i))
                            projectsToMount.Add(i, project);
                    }
                }
                else
                {
                    if (_driveItemsManager.IsMounted(project.Guid) && _driveItemsManager.GetDriveItem(project.Guid).Server == DefaultSettings.ServerUrl)
                    {
                        projectsToUnmount ??= new List<ProjectView>();

                        if (!projectsToUnmount.Any(p => p.Guid == project.Guid))
                            projectsToUnmount.Add(project);
                    }
                }
            }

            if (projectsToUnmount != null)
            {
                foreach (ProjectView project in projectsToUnmount)
                {
                    var tcs = new TaskCompletionSource();
                    _driveItemsManager.Unmount(project.Guid, new Action(() => { tcs.TrySetResult(); }));
                    try
                    {
                        await tcs.Task.ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        if (ex is not TaskCanceledException)
                        {
                            _logger.LogError(ex, $"{nameof(bSelectProjects_Click)}: ошибка при размонтировании диска");
                            _notificationService.Put(NotificationType.ForDebugging, NotificationLogLevel.Error, DefaultSettings.ServerUrl, "Ошибка", $"Не удалось размонтировать проект {project.Description}", project.Guid, null, true);
                        }
                    }

                    _driveItemInfoService.Remove(DefaultSettings.ServerUrl, project.Guid);
                }
            }

            if (projectsToMount != null)
            {
                foreach (KeyValuePair<int, ProjectView> pair in projectsToMount)
                {
                    ProjectView project = pair.Value;

                    string driveLetter = project.DriveLetter;
                    if (string.IsNullOrEmpty(driveLetter))
                        driveLetter = project.IsPrivate ? "P" : "N";

                    bool letterAlreadyUsed = false;
                    try
                    {
                        letterAlreadyUsed = DriveInfo.GetDrives().Any(d => d.Name[0] == driveLetter[0]);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, $"{nameof(bSelectProjects_Click)}: не удалось проверить занятость буквы диска");
                        _notificationService.Put(NotificationType.ForDebugging, NotificationLogLevel.Error, DefaultSettings.ServerUrl, "Ошибка", $"Не удалось проверить занятость буквы диска '{driveLetter}'", project.Guid, null, true);
                    }

                    if (letterAlreadyUsed)
                    {
                        _logger.LogDebug($"{nameof(bSelectProjects_Click)}: буква диска '{driveLetter}' уже задействована");
                        _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Warning, DefaultSettings.ServerUrl, "Внимание", $"Буква диска '{driveLetter}' уже занята, проект {project.Description} не будет монтирован", project.Guid, null, true);
                    }
                    else
                    {
                        DataTransferObjects.UserDto? userDto = null;

                        string cacheFolder;
                        if (_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl))
                        {
                            try
                            {
                                userDto = await _userDtoManager.GetUserDtoAsync(DefaultSettings.ServerUrl).ConfigureAwait(false);
                            }
                            catch (Exception ex)
                            {
                                if (ex is not TaskCanceledException)
                                    _logger.LogError(ex, $"{nameof(bSelectProjects_Click)}: can't get UserDto");
                            }

                            if (userDto == null)
                            {
                                lvProjects.InvokeIfRequired(new Action(() => { lvProjects.SetItemSelected(pair.Key, false); }));
                                continue;
                            }

                            _recentAuthenticationService.Add(userDto.DatabaseGuid, userDto.UserSysName, DefaultSettings.ServerUrl, DefaultSettings.Login, userDto.UserDescription, project.Guid, project.Description, project.Customer, project.Organization, project.IsArchived.ToString(), driveLetter, project.MaxValue.ToString(), project.Value.ToString(), project.IsPrivate.ToString());
                            _recentAuthenticationService.Save();

                            _driveItemsManager.Add(userDto.DatabaseGuid, userDto.UserSysName, DefaultSettings.ServerUrl, DefaultSettings.Login, driveLetter, project.Guid, project.Description, project.IsPrivate);

                            cacheFolder = Path.Combine(DefaultSettings.CacheFolder, userDto.DatabaseGuid, userDto.UserSysName);
                        }
                        else
                        {
                            _driveItemsManager.Add(project.DbGuid, project.UserSysId, DefaultSettings.ServerUrl, DefaultSettings.Login, driveLetter, project.Guid, project.Description, project.IsPrivate);

                            cacheFolder = Path.Combine(DefaultSettings.CacheFolder, project.DbGuid, project.UserSysId);
                        }

                        var tcs = new TaskCompletionSource();
                        _driveItemsManager.Mount(project.Guid, project.Customer, project.MaxValue, project.MaxValue - project.Value, project.IsArchived, cacheFolder, tcs);
                        try
                        {
                            await tcs.Task.ConfigureAwait(false);
                        }
                        catch (Exception ex)
                        {
                            if (ex is not TaskCanceledException)
                            {
                                _driveItemsManager.Remove(project.Guid);
                                _logger.LogError(ex, $"{nameof(bSelectProjects_Click)}: ошибка при монтировании диска");
                                _notificationService.Put(NotificationType.ForDebugging, NotificationLogLevel.Error, DefaultSettings.ServerUrl, "Ошибка", $"Не удалось смонтировать проект {project.Description}", project.Guid, null, true);
                            }
                        }

                        if (!_driveItemsManager.IsMounted(project.Guid))
                        {
                            lvProjects.InvokeIfRequired(new Action(() => { lvProjects.SetItemSelected(pair.Key, false); }));
                            _logger.LogWarning($"{nameof(bSelectProjects_Click)}: проект {project.Description} не был монтирован");
                        }
                        else
                        {
                            if (_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl))
                            {
                                _driveItemInfoService.Add(userDto.DatabaseGuid, userDto.UserSysName, DefaultSettings.ServerUrl, DefaultSettings.Login, driveLetter, project.Guid, project.Description);
                            }
                        }
                    }
                }
            }

            _driveItemInfoService.Save();

            UpdateDriveLettersInRegistry();

            this.InvokeIfRequired(new Action(() =>
            {
                bool isAnyDriveMounted = _driveItemsManager.DriveItems.Length != 0;

                pbBack2.Enabled = isAnyDriveMounted;
                lvProjects.Enabled = true;

                bSelectProjects.StopSpinner();
                var image = bSelectProjects.Image;
                bSelectProjects.Image = null;
                image.Dispose();

                bSelectProjects.Text = "ПРИМЕНИТЬ";
                bSelectProjects.AutoSize = true;
                _isBlockFadeOut = false;

                if (isAnyDriveMounted)
                {
                    _isDrawBorder = false;

                    if (_serverInfoManager.GetIsProjectSelectedOnce(DefaultSettings.ServerUrl))
                    {
                        tlpMain.Visible = true;
                        tlpSelectProject.Animate(ControlAnimator.Effect.Slide, 200, 180);
                    }
                    else
                    {
                        tlpMain.BringToFront();
                        tlpMain.Animate(ControlAnimator.Effect.Slide, 200, 180);
                        tlpSelectProject.Visible = false;
                    }

                    _isDrawBorder = true;
                    Refresh();

                    _serverInfoManager.SetIsProjectSelectedOnce(DefaultSettings.ServerUrl, true);
                    if (!_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl))
                    {
                        _serverInfoManager.SetIsForcedOffline(DefaultSettings.ServerUrl, true);
                        OnIsForcedOfflineChanged();
                    }
                }

                Program.UpdateToolTip();
            }));
        }

        private async void tlpMain_VisibleChanged(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(tlpMain_VisibleChanged));

            if (!tlpMain.Visible)
                return;

            bool isForcedOffline = _serverInfoManager.GetIsForcedOffline(DefaultSettings.ServerUrl);
            Program.ContextMenu.IsForcedOffline = isForcedOffline;
            OnIsForcedOfflineChanged();

            if (!_serverInfoManager.GetIsAvatarLoaded(DefaultSettings.ServerUrl))
            {
                _serverInfoManager.SetIsAvatarLoaded(DefaultSettings.ServerUrl, true);

                if (_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl))
                {
                    DataTransferObjects.UserDto? userDto = null;
                    try
                    {
                        userDto = await _userDtoManager.GetUserDtoAsync(DefaultSettings.ServerUrl).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        if (ex is not TaskCanceledException)
                            _logger.LogError(ex, $"{nameof(tlpMain_VisibleChanged)}: can't get UserDto");
                    }
                    if (userDto == null)
                    {
                        _serverInfoManager.SetIsAvatarLoaded(DefaultSettings.ServerUrl, false);
                        return;
                    }

                    this.InvokeIfRequired(new Action(() =>
                    {
                        lUserDescription.Text = userDto.UserDescription;
                        lUserDescription1.Text = userDto.UserDescription;
                        lLogin.Text = DefaultSettings.Login;
                        lLogin1.Text = DefaultSettings.Login;
                    }));

                    try
                    {
                        CustomHttpClient httpClient = _httpConnectionService.GetHttpClient(DefaultSettings.ServerUrl);
                        using Stream avatarStream = await httpClient.GetStreamAsync($"{DefaultSettings.ServerUrl}/api/lanneren/data/v1/users/{userDto.UserSysName}/avatar", true).ConfigureAwait(false);
                        if (avatarStream != null && avatarStream.GetType().Name != "EmptyReadStream")
                        {
                            using (Image avatar = Image.FromStream(avatarStream))
                            {
                                _avatarManager.SetAvatar(userDto.DatabaseGuid, userDto.UserSysName, avatar);
                            }

                            while (_animator != null) await Task.Delay(5).ConfigureAwait(false);
                            
                            this.InvokeIfRequired(new Action(() =>
                            {
                                Image ava = _avatarManager.GetAvatar(userDto.DatabaseGuid, userDto.UserSysName);
                                pbAvatar.SetImage(ava);
                                pbAvatar1.SetImage(ava);
                            }));
                        }
                        else
                        {
                            this.InvokeIfRequired(new Action(() =>
                            {
                                if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.10)
                                {
                                    pbAvatar.SetImage(Properties.Resources.profile64);
                                    pbAvatar1.SetImage(Properties.Resources.profile64);
                                }
                                else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                                {
                                    pbAvatar.SetImage(Properties.Resources.profile80);
                                    pbAvatar1.SetImage(Properties.Resources.profile80);
                                }
                                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                                {
                                    pbAvatar.SetImage(Properties.Resources.profile96);
                                    pbAvatar1.SetImage(Properties.Resources.profile96);
                                }
                                else if (DisplayHelper.ScaleFactor > 1.50 && DisplayHelper.ScaleFactor < 1.76)
                                {
                                    pbAvatar.SetImage(Properties.Resources.profile112);
                                    pbAvatar1.SetImage(Properties.Resources.profile112);
                                }
                            }));
                        }
                    }
                    catch (Exception ex)
                    {
                        this.pbAvatar.InvokeIfRequired(new Action(() => { this.pbAvatar.Image = Properties.Resources.profile64; }));
                        _logger.LogError(ex, "Не удалось загрузить аватар");
                    }
                }
                else
                {
                    string userDescription = _recentAuthentications[0].UserDescription;
                    string dbGuid = _recentAuthentications[0].DbGuid;
                    string userSysId = _recentAuthentications[0].UserSysId;

                    lUserDescription.Text = userDescription;
                    lUserDescription1.Text = userDescription;
                    lLogin.Text = DefaultSettings.Login;
                    lLogin1.Text = DefaultSettings.Login;
                    Image? avatar = _avatarManager.GetAvatar(dbGuid, userSysId);
                    if (avatar != null)
                    {
                        while (_animator != null) await Task.Delay(5);
                        this.InvokeIfRequired(new Action(() => { pbAvatar.SetImage(avatar); pbAvatar1.SetImage(avatar); }));
                    }
                }
            }

            if (bBuy.Text == "КУПИТЬ" && _authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl))
            {
                _isLicenseCheckInProgress = true;
                this.InvokeIfRequired(new Action(() => { UpdateBuyButtonEnabledState(); }));
                await UpdateBuyButtonText(false).ConfigureAwait(false);
                this.InvokeIfRequired(new Action(() => { UpdateBuyButtonEnabledState(); }));
            }

            this.InvokeIfRequired(new Action(() => { if (!_isStatusSpinner) OnIsForcedOfflineChanged(); }));
        }

        private void pbProfileImage_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbProfileImage_MouseUp));

            if (e.Button != MouseButtons.Left)
                return;

            if (!pbAvatar.IsMouseOver)
                return;

            _isDrawBorder = false;

            tlpProfile.BringToFront();
            tlpProfile.Animate(ControlAnimator.Effect.Slide, 200, 180);
            tlpMain.Visible = false;

            _isDrawBorder = true;
            Refresh();
        }

        private void pbBrowser_MouseEnter(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbBrowser_MouseEnter));

            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.10)
                pbBrowser.ReplaceImage(Properties.Resources.browserFocused24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                pbBrowser.ReplaceImage(Properties.Resources.browserFocused30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbBrowser.ReplaceImage(Properties.Resources.browserFocused36);
            else if (DisplayHelper.ScaleFactor > 1.50 && DisplayHelper.ScaleFactor < 1.76)
                pbBrowser.ReplaceImage(Properties.Resources.browserFocused42);
        }

        private void pbBrowser_MouseLeave(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbBrowser_MouseLeave));

            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.10)
                pbBrowser.ReplaceImage(Properties.Resources.browser24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                pbBrowser.ReplaceImage(Properties.Resources.browser30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbBrowser.ReplaceImage(Properties.Resources.browser36);
            else if (DisplayHelper.ScaleFactor > 1.50 && DisplayHelper.ScaleFactor < 1.76)
                pbBrowser.ReplaceImage(Properties.Resources.browser42);
        }

        private void pbBrowser_MouseHover(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbBrowser_MouseHover));

            ShowToolTip(pbBrowser, "Перейти в веб-версию lanneren");
        }

        private void pbOfflineMode_MouseEnter(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbOfflineMode_MouseEnter));

            if (_serverInfoManager.GetIsOfflineMode(DefaultSettings.ServerUrl))
            {
                if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.10)
                    pbOfflineMode.ReplaceImage(Properties.Resources.syncFocused24);
                else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                    pbOfflineMode.ReplaceImage(Properties.Resources.syncFocused30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbOfflineMode.ReplaceImage(Properties.Resources.syncFocused36);
                else if (DisplayHelper.ScaleFactor > 1.50 && DisplayHelper.ScaleFactor < 1.76)
                    pbOfflineMode.ReplaceImage(Properties.Resources.syncFocused42);
            }
        }

        private void pbOfflineMode_MouseLeave(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbOfflineMode_MouseLeave));

            if (_serverInfoManager.GetIsOfflineMode(DefaultSettings.ServerUrl))
            {
                if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.10)
                    pbOfflineMode.ReplaceImage(Properties.Resources.syncOff24);
                else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                    pbOfflineMode.ReplaceImage(Properties.Resources.syncOff30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbOfflineMode.ReplaceImage(Properties.Resources.syncOff36);
                else if (DisplayHelper.ScaleFactor > 1.50 && DisplayHelper.ScaleFactor < 1.76)
                    pbOfflineMode.ReplaceImage(Properties.Resources.syncOff42);
            }
        }

        private void pbOfflineMode_MouseHover(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbOfflineMode_MouseHover));

            string text = _serverInfoManager.GetIsForcedOffline(DefaultSettings.ServerUrl) ?
                "Синхронизация принудительно отключена" : _serverInfoManager.GetIsOfflineMode(DefaultSettings.ServerUrl) ?
                _syncOff : "Синхронизация включена";

            ShowToolTip(pbOfflineMode, text);
        }

        private void pbCross_MouseEnter(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbCross_MouseEnter));

            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.10)
                pbCross.ReplaceImage(Properties.Resources.crossFocused24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                pbCross.ReplaceImage(Properties.Resources.crossFocused30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbCross.ReplaceImage(Properties.Resources.crossFocused36);
            else if (DisplayHelper.ScaleFactor > 1.50 && DisplayHelper.ScaleFactor < 1.76)
                pbCross.ReplaceImage(Properties.Resources.crossFocused42);
        }

        private void pbCross_MouseLeave(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbCross_MouseLeave));
            
            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.10)
                pbCross.ReplaceImage(Properties.Resources.cross24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                pbCross.ReplaceImage(Properties.Resources.cross30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbCross.ReplaceImage(Properties.Resources.cross36);
            else if (DisplayHelper.ScaleFactor > 1.50 && DisplayHelper.ScaleFactor < 1.76)
                pbCross.ReplaceImage(Properties.Resources.cross42);
        }

        private void pbCross_MouseHover(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbCross_MouseHover));

            ShowToolTip(pbCross, "Выход");
        }

        private void pbBrowser_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbBrowser_MouseUp));

            if (e.Button != MouseButtons.Left)
                return;
            try
            {
                _service.RunBrowser(DefaultSettings.ServerUrl + "/bim/docs/projects");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"{nameof(pbBrowser_MouseUp)}: не удалось запустить браузер");
            }
        }
    }
}
