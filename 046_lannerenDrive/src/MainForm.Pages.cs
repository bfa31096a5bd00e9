/*
 * Drives the form's page switching, status icons and logout/login shortcuts, and handles mounted
 * project drives for the current server. Public Perform/Switch methods fire the same handlers as a
 * real click on the matching control. Page setters find the visible page panel and slide to the
 * target. Logout, drive remounting and cache sizing await background work and post UI changes back
 * through InvokeIfRequired or Program.RunTaskInUiContext. Most methods read shared state keyed by
 * DefaultSettings.ServerUrl from the server-info, drive-item and notification managers.
 */
using lanneren.Drive.ConstantData;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MediatR;
using DokanNet;
using lanneren.Drive.Loggers;
using lanneren.Drive.DataTransferObjects;
using lanneren.Drive.Enums;
using lanneren.Drive.Requests.App;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using File = System.IO.File;


namespace lanneren.Drive
{
    public partial class MainForm : Form
    {

        #region Initialization

        /// <summary>
        /// Paints only the first row of a panel with the accent colour; other rows keep the default
        /// painting.
        /// </summary>
        private void tlp_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            if (e.Row != 0)
                return;

            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            var r = e.CellBounds;

            // The fill is one pixel wider and taller than the cell bounds, so it reaches one pixel
            // past the cell's right and bottom edges.
            using (var brush = new SolidBrush(Colors.BackgroundAccent))
                g.FillRectangle(brush, r.X, r.Y, r.Width + 1, r.Height + 1);
        }

        /// <summary>
        /// Picks the focused back icon by display scale. The ranges overlap, so the first match
        /// wins: 1.05 gives the 24 px image, 1.25 the 30 px, 1.5 the 36 px. A scale of 0 or below,
        /// or of 1.76 or above, leaves the current image unchanged.
        /// </summary>
        private void bBack_MouseEnter(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(bBack_MouseEnter));

            PictureBox sb = sender as PictureBox;
            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) sb.ReplaceImage(lanneren.Drive.Properties.Resources.backFocused24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) sb.ReplaceImage(lanneren.Drive.Properties.Resources.backFocused30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) sb.ReplaceImage(lanneren.Drive.Properties.Resources.backFocused36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76) sb.ReplaceImage(lanneren.Drive.Properties.Resources.backFocused42);

        }

        /// <summary>
        /// Restores the plain back icon using the same scale ranges as the mouse-enter handler.
        /// </summary>
        private void bBack_MouseLeave(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(bBack_MouseLeave));

            PictureBox sb = sender as PictureBox;
            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) sb.ReplaceImage(lanneren.Drive.Properties.Resources.back24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) sb.ReplaceImage(lanneren.Drive.Properties.Resources.back30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) sb.ReplaceImage(lanneren.Drive.Properties.Resources.back36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76) sb.ReplaceImage(lanneren.Drive.Properties.Resources.back42);
        }

        /// <summary>
        /// Shared handler for buttons: an enabled button gets the normal colour and a disabled one
        /// the border colour.
        /// </summary>
        private void button_EnabledChanged(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(button_EnabledChanged));

            Button button = sender as Button;
            button.BackColor = button.Enabled ? Colors.ButtonNormal : Colors.Border;
        }
        
        /// <summary>
        /// Creates one ToolTip on first use and reuses it for every control after that.
        /// </summary>
        private void ShowToolTip(Control c, string text)
        {
            _logger.LogDebug($"{nameof(ShowToolTip)}: text={text}");

            if (_toolTip == null)
                _toolTip = new ToolTip();
            _toolTip?.SetToolTip(c, text);
        }

        /// <summary>
        /// Returns the first visible TableLayoutPanel in the form's Controls order, or null when
        /// none is visible. The page setters use null to mean there is nothing to animate from.
        /// </summary>
        private TableLayoutPanel GetActivePanel()
        {
            _logger.LogDebug(nameof(GetActivePanel));

            TableLayoutPanel tlp = null;

            foreach (Control c in Controls)
                if (c is TableLayoutPanel && c.Visible)
                {
                    tlp = c as TableLayoutPanel;
                    break;
                }

            return tlp;
        }

        /// <summary>
        /// Sums the sizes of work-folder files that belong to a drive of the current server and are
        /// not modified, then shows the total. The scan runs on the thread pool.
        /// </summary>
        private async Task CountCacheSize()
        {
            _logger.LogDebug(nameof(CountCacheSize));

            // Disables the local-copies button and shows a spinner in the label while the scan
            // runs.
            pbLocalCopies.Enabled = false;
            lLocalCopiesValue.Text = string.Empty;
            lLocalCopiesValue.RunSpinner();

            long localCopiesSize = 0;
            string workFolder = DefaultSettings.WorkFolder;
            await Task.Run(() =>
            {
                // Each drive item of the current server checks every file in the work folder. A
                // file counts once for each drive item that holds it and reports it unmodified.
                // Example: a 1000-byte file claimed by one item adds 1000.
                foreach (var driveItem in _driveItemsManager.DriveItems.Where(d => d.Server == DefaultSettings.ServerUrl))
                {
                    foreach (var workFile in Directory.GetFiles(workFolder))
                    {
                        string fileName = Path.GetFileName(workFile);
                        
                        if (!driveItem.HasObjectWithExplorerPathGuid(fileName))
                        {
                            continue;
                        }
                        if (driveItem.IsObjectModified(fileName))
                        {
                            continue;
                        }
                        localCopiesSize += new FileInfo(workFile).Length;
                    }
                }
            }).ConfigureAwait(false);

            // The await uses ConfigureAwait(false), so label and button updates are marshalled
            // back to the UI thread here.
            this.InvokeIfRequired(() =>
            {
                lLocalCopiesValue.StopSpinner();
                // The spinner's image is detached from the label before it is disposed, so the
                // label no longer points at a disposed image.
                var image = lLocalCopiesValue.Image;
                lLocalCopiesValue.Image = null;
                image.Dispose();
                lLocalCopiesValue.Text = localCopiesSize > 0 ? localCopiesSize.ToSizeString(true) : "отсутствуют";
                // Local copies can be cleared only when some exist, no sync is running, and the
                // current server is in neither offline state.
                pbLocalCopies.Enabled = localCopiesSize > 0 && !_isDriveSynchronizationInProgress && !_serverInfoManager.GetIsOfflineMode(DefaultSettings.ServerUrl) && !_serverInfoManager.GetIsForcedOffline(DefaultSettings.ServerUrl);
            });
        }
        /// <summary>
        /// With unpin set, the pin flag is cleared and the pin icon is reset as if the mouse left
        /// it. All controls are then hidden and the logout handler is called with a synthetic left
        /// click. The optional completion source is set once that handler call returns.
        /// </summary>
        public void PerformLogout(TaskCompletionSource tcs = null, bool unpin = false)
        {
            _logger.LogDebug(nameof(PerformLogout));

            if (unpin)
            {
                _isPinned = false;
                pbPin_MouseLeave(pbPin, EventArgs.Empty);
            }
            foreach (Control c in Controls)
                c.Visible = false;
            pbLogout_MouseUp(pbLogout, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            tcs?.SetResult();
        }
        /// <summary>
        /// Fills the login fields and raises the login click directly, marking that a private
        /// project should be selected afterwards.
        /// </summary>
        public void PerformLogin(string server, string login, string password)
        {
            _logger.LogDebug(nameof(PerformLogin));

            _isSelectPrivateProject = true;
            tbServer.Text = server;
            tbLogin.Text = login;
            tbPassword.Text = password;
            bLogin_Click(bLogin, EventArgs.Empty);
        }
        /// <summary>
        /// Toggles offline mode by calling the same handler as a left-click release on its icon.
        /// </summary>
        public void SwitchOfflineMode()
        {
            _logger.LogDebug(nameof(SwitchOfflineMode));

            pbOfflineMode_MouseUp(pbOfflineMode, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }
        public void SwitchNotifications()
        {
            _logger.LogDebug(nameof(SwitchNotifications));

            pbNotifications_MouseUp(pbNotifications, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }
        public void SwitchAutorun()
        {
            _logger.LogDebug(nameof(SwitchAutorun));

            pbAutorun_MouseUp(pbAutorun, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }
        /// <summary>
        /// The flag makes a second call a no-op while a logout is running. Local credentials and
        /// offline flags are cleared first. SignalR disconnect, unmount and the tooltip refresh are
        /// then each attempted in turn, and a failure in one is logged without stopping the next.
        /// Cancellations are not logged.
        /// </summary>
        public async Task Logout()
        {
            _logger.LogDebug(nameof(Logout));

            if (_isLogoutRequested)
                return;
            _isLogoutRequested = true;

            _tempFoldersManager.DeleteTemporaryFolders();
            _userDtoManager.Remove(DefaultSettings.ServerUrl);
            _authorizationService.DeleteAccessToken(DefaultSettings.ServerUrl);
            // Refreshes the tray tooltip right after the stored user and token are removed, before
            // the slower async steps run.
            Program.UpdateToolTip();
            _serverInfoManager.SetIsOfflineMode(DefaultSettings.ServerUrl, false);
            _serverInfoManager.SetIsForcedOffline(DefaultSettings.ServerUrl, false);
            _serverInfoManager.SetIsNewAccessTokenRequired(DefaultSettings.ServerUrl, false);
            
            // Both offline flags were just cleared, so this switches the sync icons back to the
            // online state.
            OnIsForcedOfflineChanged();

            try
            {
                await _signalRConnectionService.DisconnectAsync(DefaultSettings.ServerUrl).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!(e is TaskCanceledException))
                    _logger.LogError(e, $"{nameof(Logout)}: can't disconnect SignalR");
            }

            try
            {
                await _driveItemsManager.UnmountByServer(DefaultSettings.ServerUrl).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!(e is TaskCanceledException))
                    _logger.LogError(e, $"{nameof(Logout)}: can't unmount drives");
            }

            _notificationService.ClearByServer(DefaultSettings.ServerUrl, true);

            try
            {
                // The earlier awaits use ConfigureAwait(false), so the final tooltip refresh is
                // posted to the UI context instead of running inline.
                await Program.RunTaskInUiContext(() =>
                {
                    Program.UpdateToolTip();
                }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!(e is TaskCanceledException))
                    _logger.LogError(e, $"{nameof(Logout)}: can't update toolTip");
            }

            _isLogoutRequested = false;
        }
        /// <summary>
        /// Without a visible page, all controls are hidden and the login page is shown directly.
        /// Otherwise the login page is shown under the current page, which slides away. Border
        /// drawing is off for the slide, and Refresh repaints once it is back on.
        /// </summary>
        public void SetLoginPage()
        {
            _logger.LogDebug(nameof(SetLoginPage));

            var activePanel = GetActivePanel();
            if (activePanel == null)
            {
                HideAllPages();
                tlpLogin.Visible = true;
            }
            else
            {
                _isDrawBorder = false;
                tlpLogin.Visible = true;
                activePanel.Animate(ControlAnimator.Effect.Slide, 200, 180);
                _isDrawBorder = true;
                Refresh();
            }
        }
        /// <summary>
        /// Same transition as the login page, with the project-selection panel as the target.
        /// </summary>
        public void SetSelectProjectPage()
        {
            _logger.LogDebug(nameof(SetSelectProjectPage));

            TableLayoutPanel activePanel = GetActivePanel();
            if (activePanel == null)
            {
                HideAllPages();
                tlpSelectProject.Visible = true;
            }
            else
            {
                _isDrawBorder = false;
                tlpSelectProject.Visible = true;
                activePanel.Animate(ControlAnimator.Effect.Slide, 200, 180);
                _isDrawBorder = true;
                Refresh();
            }
        }
        /// <summary>
        /// Differs from the other page setters: the main panel is brought to the front and slides
        /// in itself, and the old page is hidden afterwards. If main is already active, its
        /// visibility is toggled off and on with no animation.
        /// </summary>
        public void SetMainPage()
        {
            _logger.LogDebug(nameof(SetMainPage));

            TableLayoutPanel activePanel = GetActivePanel();
            if (activePanel == null)
            {
                HideAllPages();
                tlpMain.Visible = true;
            }
            else if (activePanel == tlpMain)
            {
                tlpMain.Visible = false;
                tlpMain.Visible= true;
            }
            else
            {
                _isDrawBorder = false;
                tlpMain.BringToFront();
                tlpMain.Animate(ControlAnimator.Effect.Slide, 200, 180);
                activePanel.Visible = false;
                _isDrawBorder = true;
                Refresh();
            }
        }
        /// <summary>
        /// Same transition as the login page, with the update panel as the target.
        /// </summary>
        public void SetForcedUpdatePage()
        {
            _logger.LogDebug(nameof(SetForcedUpdatePage));

            TableLayoutPanel activePanel = GetActivePanel();
            if (activePanel == null)
            {
                HideAllPages();
                tlpUpdate.Visible = true;
            }
            else
            {
                _isDrawBorder = false;
                tlpUpdate.Visible = true;
                activePanel.Animate(ControlAnimator.Effect.Slide, 200, 180);
                _isDrawBorder = true;
                Refresh();
            }
        }
        /// <summary>
        /// Hides every top-level control, not just the page panels.
        /// </summary>
        private void HideAllPages()
        {
            _logger.LogDebug(nameof(HideAllPages));

            foreach (Control c in Controls)
                c.Visible = false;
        }
        public void SetLoginErrorText(string text)
        {
            _logger.LogDebug($"{nameof(SetLoginErrorText)}: text={text}");

            lLoginError.Text = text;
        }
        /// <summary>
        /// Rebuilds the shell-menu AppliesTo conditions and the saved drive-letter list from the
        /// current drive items. For drives P and N, drives becomes "P;N", and each condition holds
        /// two System.ItemPathDisplay starts-with (~&lt;) clauses joined by " OR ". With no drive
        /// items, empty strings are written and saved.
        /// </summary>
        public void UpdateDriveLettersInRegistry()
        {
            _logger.LogDebug(nameof(UpdateDriveLettersInRegistry));

            string driveLetter;
            string drivesWithCondition = string.Empty;
            string drivesWithConditionForRecycle = string.Empty;
            string drives = string.Empty;

            var driveItems = _driveItemsManager.DriveItems;
            for (int i = 0; i < driveItems.Length; i++)
            {
                var driveItem = driveItems[i];
                driveLetter = driveItem.DriveLetter;
                drivesWithCondition += @"System.ItemPathDisplay:~<""" + $@"{driveLetter}:\Документы проекта\" + @"""";
                drivesWithConditionForRecycle += @"System.ItemPathDisplay:~<""" + $@"{driveLetter}:\Корзина\" + @"""";
                drives += driveLetter;
                // The separator goes between items only, so the last letter and the last clause
                // have no trailing " OR " or ";".
                if (i < driveItems.Length - 1)
                {
                    drivesWithCondition += " OR ";
                    drivesWithConditionForRecycle += " OR ";
                    drives += ";";
                }
            }

            // The plain condition goes to the entries for files (*) and folders (Directory). The
            // recycle-folder condition goes to the separate lanneren.recycle entries.
            var regKeyPath = @"SOFTWARE\Classes\*\shell\lanneren";
            RegistryHelper.WriteValue("AppliesTo", drivesWithCondition, regKeyPath);
            regKeyPath = @"SOFTWARE\Classes\Directory\shell\lanneren";
            RegistryHelper.WriteValue("AppliesTo", drivesWithCondition, regKeyPath);

            regKeyPath = @"SOFTWARE\Classes\*\shell\lanneren.recycle";
            RegistryHelper.WriteValue("AppliesTo", drivesWithConditionForRecycle, regKeyPath);
            regKeyPath = @"SOFTWARE\Classes\Directory\shell\lanneren.recycle";
            RegistryHelper.WriteValue("AppliesTo", drivesWithConditionForRecycle, regKeyPath);

            // The joined letters are saved to the settings after the registry writes.
            DefaultSettings.DriveLetters = drives;
            DefaultSettings.Save();
        }
        /// <summary>
        /// Either offline flag for the current server selects the sync-off icons and the off text.
        /// Otherwise the sync-on and done icons are used. Both icon sets use the same scale ranges
        /// as the back button.
        /// </summary>
        public void OnIsForcedOfflineChanged()
        {
            _logger.LogDebug(nameof(OnIsForcedOfflineChanged));

            if (_serverInfoManager.GetIsForcedOffline(DefaultSettings.ServerUrl) || _serverInfoManager.GetIsOfflineMode(DefaultSettings.ServerUrl))
            {
                if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOff24);
                else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOff30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOff36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76) pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOff42);
                if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus24);
                else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76) pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus42);
                lStatus.Text = _syncOff;
            }
            else
            {
                if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOn24);
                else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOn30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOn36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76) pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOn42);
                if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1) pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done24);
                else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26) pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51) pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76) pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done42);
                // While online, the status shows the name of the first file in the sync list, or
                // the done text when the list is null or empty.
                if ((_syncFiles?.Count ?? 0) > 0)
                    lStatus.Text = Path.GetFileName(_syncFiles[0]);
                else
                    lStatus.Text = _syncDone;
            }
            // The buy button depends on the offline flags, so its enabled state is recomputed on
            // every change.
            UpdateBuyButtonEnabledState();
        }
        /// <summary>
        /// Remounts a mounted project under its newly chosen letter. Projects that are not mounted
        /// are skipped.
        /// </summary>
        private async Task DriveLetterChanged(ObjectDto project)
        {
            _logger.LogDebug(nameof(DriveLetterChanged));

            if (!_driveItemsManager.IsMounted(project.Guid))
            {
                return;
            }

            // The drive item is read before unmounting, so its database GUID and user id are still
            // available for the Add call further down.
            var driveItem = _driveItemsManager.DriveItems.FirstOrDefault(p => p.ProjectGuid == project.Guid);

            // Unmount reports completion through a callback, which is bridged to an awaitable task
            // here.
            TaskCompletionSource tcs = new TaskCompletionSource();
            _driveItemsManager.Unmount(project.Guid, () =>
            {
                tcs.SetResult();
            });
            try
            {
                await tcs.Task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!(e is TaskCanceledException))
                    _logger.LogError(e, $"DriveLetterChangedEventHandler: project={project} - can't unmount drive");
                return;
            }

            var projectView = new ProjectView(project);
            var driveLetter = projectView.DriveLetter;
            // With no letter set on the project, private projects default to P and others to N.
            if (String.IsNullOrEmpty(driveLetter))
                driveLetter = project.IsPrivate ? "P" : "N";
            bool letterAlreadyUsed = false;
            try
            {
                // Only the first character is compared. If enumerating drives throws, the error is
                // logged and reported, and the flag stays false, so mounting is still attempted.
                letterAlreadyUsed = DriveInfo.GetDrives().Any(d => d.Name[0] == driveLetter[0]);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "DriveLetterChangedEventHandler: не удалось проверить занятость буквы диска");
                _notificationService.Put(NotificationType.ForDebugging, NotificationLogLevel.Error, DefaultSettings.ServerUrl, "Ошибка", $"Не удалось проверить занятость буквы диска '{driveLetter}'", project.Guid);
                
            }
            // An occupied letter stops the remount. The user is warned, and the registry is
            // updated for the drive that is now gone. If the manager lists no drive items, the UI
            // thread switches to project selection.
            if (letterAlreadyUsed)
            {
                _logger.LogDebug($"DriveLetterChangedEventHandler: буква диска '{driveLetter}' уже задействована");
                _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Warning, DefaultSettings.ServerUrl, "Внимание", $"Буква диска '{driveLetter}' уже занята, проект {project.Description} не будет монтирован", project.Guid);
                UpdateDriveLettersInRegistry();
                if (_driveItemsManager.DriveItems.Length == 0)
                {
                    await Program.RunTaskInUiContext(() =>
                    {
                        SetSelectProjectPage();
                    }).ConfigureAwait(false);
                }
                return;
            }

            _driveItemsManager.Add(driveItem.DbGuid, driveItem.UserSysId, DefaultSettings.ServerUrl, DefaultSettings.Login, driveLetter, project.Guid, project.Description, project.IsPrivate);

            tcs = new TaskCompletionSource();
            // The fourth argument is MaxValue minus Value: with MaxValue 100 and Value 30, 70 is
            // passed. The cache path is CacheFolder/DbGuid/UserSysId.
            _driveItemsManager.Mount(
                        project.Guid,
                        projectView.Customer,
                        projectView.MaxValue,
                        projectView.MaxValue - projectView.Value,
                        projectView.IsArchived,
                        Path.Combine(DefaultSettings.CacheFolder, projectView.DbGuid, projectView.UserSysId),
                        tcs);
            try
            {
                await tcs.Task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // A failed mount that is not a cancellation removes the just-added drive item. A
                // cancellation leaves it in place.
                if (!(e is TaskCanceledException))
                {
                    _driveItemsManager.Remove(project.Guid);
                    _logger.LogError(e, "DriveLetterChangedEventHandler: ошибка при монтировании диска");
                    _notificationService.Put(NotificationType.ForDebugging, NotificationLogLevel.Error, DefaultSettings.ServerUrl, "Ошибка", $"Не удалось смонтировать проект {project.Description}", project.Guid);
                }
            }


            // Mount state is checked again rather than trusting the task result. Drive info is
            // persisted only for a mounted project while the user is still authorized.
            if (!_driveItemsManager.IsMounted(project.Guid))
            {
                _logger.LogWarning($"DriveLetterChangedEventHandler: проект {project.Description} не был монтирован");
                _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Warning, DefaultSettings.ServerUrl, "Внимание", $"Проект {project.Description} не был монтирован", project.Guid);
            }
            else if (_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl))
            {
                _driveItemInfoService.Add(driveItem.DbGuid, driveItem.UserSysId, DefaultSettings.ServerUrl, DefaultSettings.Login, driveLetter, project.Guid, project.Description);
                _driveItemInfoService.Save();
            }

            // Runs on every path that reaches here, so the registry always reflects the outcome.
            UpdateDriveLettersInRegistry();
        }
        public void ResetIsAutoLoginForbidden()
        {
            _logger.LogDebug(nameof(ResetIsAutoLoginForbidden));

            _isAutoLoginForbidden = false;
        }
        /// <summary>
        /// Asks the license checker about the current server, then sets the button caption on the
        /// UI thread. The configureAwait argument goes to both the checker and this await. The
        /// license-check flag is cleared afterwards.
        /// </summary>
        public async Task UpdateBuyButtonText(bool configureAwait = true, CancellationToken ct = default)
        {
            _logger.LogDebug(nameof(UpdateBuyButtonText));

            bool hasLicense = await _licenseChecker.IsUserHasLicenseAsync(DefaultSettings.ServerUrl, configureAwait, ct).ConfigureAwait(configureAwait);

            bBuy.InvokeIfRequired(() =>
            {
                bBuy.Text = hasLicense ? "ПРОЕКТЫ" : "КУПИТЬ";
            });
            _isLicenseCheckInProgress = false;
        }
        /// <summary>
        /// The buy button is enabled only when no sync or license check is running and the current
        /// server is in neither offline state.
        /// </summary>
        private void UpdateBuyButtonEnabledState()
        {
            _logger.LogDebug(nameof(UpdateBuyButtonEnabledState));

            bBuy.Enabled = !_isDriveSynchronizationInProgress && !_isLicenseCheckInProgress && !_serverInfoManager.GetIsForcedOffline(DefaultSettings.ServerUrl) && !_serverInfoManager.GetIsOfflineMode(DefaultSettings.ServerUrl);
        }
        /// <summary>
        /// Replaces the notification list with the server's notifications. The tray icon shows the
        /// notification variant if any item is unread or any requires action.
        /// </summary>
        public void UpdateNotifications(string server)
        {
            _logger.LogDebug($"{nameof(UpdateNotifications)}: server={server}");

            var notifications = _notificationService.Get(server);
            lvNotifications.Clear();
            lvNotifications.AddRange(notifications);
            if (notifications.Any(n => n.Read == false) || notifications.Any(n => n.Type == NotificationType.RequiringAction))
                Program.SetNotifyIconWithNotifications();
            else
                Program.SetNotifyIconDefault();
        }
        /// <summary>
        /// Trims whitespace, then any trailing slashes: " server/ " becomes "server".
        /// </summary>
        private string GetServerFromTextBox()
        {
            return tbServer.Text.Trim().TrimEnd('/');
        }
        private string GetLoginFromTextBox()
        {
            return tbLogin.Text.Trim();
        }
        /// <summary>
        /// Disposes designer components when called from Dispose(), then defers to the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
