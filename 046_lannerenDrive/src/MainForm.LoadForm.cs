/*
 * Connects the main form to the app's background services by subscribing handlers to their events
 * and callbacks, then turns service activity into UI changes: notification list rows, tray
 * balloons, status icons and labels, panel swaps, and forced-update screens. LoadForm does all the
 * wiring and runs its body only on its first call. Handlers that run off the UI thread hand their
 * control changes to InvokeIfRequired or Program.RunTaskInUiContext. Shared fields coordinate the
 * handlers: _isDrawBorder lets only one panel swap run at a time, _isStatusSpinner pairs
 * OnStartCommand with OnStopCommand, _timerToStopSync delays the end-of-sync display, and
 * _syncFiles tracks uploads in progress. ForcedUpdate is guarded by a per-server flag in the
 * server info manager, so it takes over the form once per default server.
 */
using lanneren.Drive.CacheProvider;
using lanneren.Drive.CacheProvider.Models;
using lanneren.Drive.CustomHttp;
using lanneren.Drive.CustomHttp.Login;
using lanneren.Drive.Data.Connection.Providers;
using lanneren.Drive.DataType;
using lanneren.Drive.ExceptionServices;
using lanneren.Drive.FileSystemWatcher;
using lanneren.Drive.FileSystemWatcher.Events;
using lanneren.Drive.FileSystemWatcherLite.Args;
using lanneren.Drive.GoogleAnalytics;
using lanneren.Drive.Helpers;
using lanneren.Drive.JsonKeys;
using lanneren.Drive.Listeners;
using lanneren.Drive.MainFormMenu;
using lanneren.Drive.Notifications;
using lanneren.Drive.ProjectDriveApi;
using lanneren.Drive.RegistrationServices;
using lanneren.Drive.Services;
using lanneren.Drive.VirtualFileSystem;
using lanneren.Drive.VirtualFileSystem.CopyMove;
using lanneren.Drive.VirtualFileSystem.CreateFile;
using lanneren.Drive.VirtualFileSystem.Delete;
using lanneren.Drive.VirtualFileSystem.DResults;
using lanneren.Drive.VirtualFileSystem.Helpers;
using lanneren.Drive.VirtualFileSystem.HttpClient;
using lanneren.Drive.VirtualFileSystem.Move;
using lanneren.Drive.VirtualFileSystem.SignalR;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection.Metadata;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Forms.PropertiesExtension;

namespace lanneren.Drive
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Subscribes every handler below with +=, so a second run would attach each handler again
        /// and every event would then fire its handler twice; the _isFormInitialized guard stops
        /// that.
        /// </summary>
        public void LoadForm()
        {
            _logger.LogDebug(nameof(LoadForm));

            if (_isFormInitialized)
                return;
            // The flag is set before any subscription, so an exception later in this method still
            // leaves the form marked as initialized and the method is not retried.
            _isFormInitialized = true;

            // Fills the server and login autocomplete lists once, before any handler can change
            // the form.
            UpdateAutoCompleteCustomSource();

            // The await uses ConfigureAwait(false), so the continuation may run on a pool thread;
            // InvokeIfRequired moves the synthetic bUpdate click back onto the form's thread.
            lvNotifications.DownloadUpdateClick += async () =>
            {
                _logger.LogDebug(nameof(lvNotifications.DownloadUpdateClick));

                tlpUpdate.SuspendLayout();
                await ForcedUpdate().ConfigureAwait(false);
                this.InvokeIfRequired(() =>
                {
                    bUpdate_Click(bUpdate, EventArgs.Empty);
                });
            };

            // Every created notification is inserted into the list and refreshes the tray icon. A
            // balloon appears only when silent mode is off and the caller asked for one, and its
            // style comes from the log level; a level other than Info, Warning or Error gets no
            // balloon.
            _notificationService.NotificationCreated += (n, showNotification) =>
            {
                _logger.LogDebug($"{nameof(_notificationService.NotificationCreated)}: n={n}, showNotification={showNotification}");

                lvNotifications.InvokeIfRequired(() =>
                {
                    lvNotifications.Insert(n, true);
                });

                // Started without awaiting, so the tray icon update is queued and the handler goes
                // on to the balloon check straight away.
                Program.RunTaskInUiContext(Program.SetNotifyIconWithNotifications).ConfigureAwait(false);

                if (DefaultSettings.SilentMode || !showNotification) return;

                switch (n.LogLevel)
                {
                    case NotificationLogLevel.Info:
                        Program.RunTaskInUiContext(() => { Program.ShowNotifyInfo(n.Header, n.Message); }).ConfigureAwait(false);
                        break;
                    case NotificationLogLevel.Warning:
                        Program.RunTaskInUiContext(() => { Program.ShowNotifyWarn(n.Header, n.Message); }).ConfigureAwait(false);
                        break;
                    case NotificationLogLevel.Error:
                        Program.RunTaskInUiContext(() => { Program.ShowNotifyError(n.Header, n.Message); }).ConfigureAwait(false);
                        break;
                }
            };

            // Removes just the given notification from the list view on the UI thread.
            _notificationService.NotificationDeleted += (n) =>
            {
                _logger.LogDebug($"{nameof(_notificationService.NotificationDeleted)}: n={n}");

                lvNotifications.InvokeIfRequired(() =>
                {
                    lvNotifications.Remove(n);
                });
            };

            // After a clear, the list is rebuilt from the current default server with
            // UpdateNotifications rather than emptied row by row.
            _notificationService.NotificationsCleared += () =>
            {
                _logger.LogDebug(nameof(_notificationService.NotificationsCleared));

                lvNotifications.InvokeIfRequired(() =>
                {
                    UpdateNotifications(DefaultSettings.ServerUrl);
                });
            };

            // When the server still allows the current extension version, the new version is only
            // announced with an informational notification that shows the version from the user
            // DTO. Otherwise ForcedUpdate replaces the visible panel with the update panel.
            _updateCheckerService.OnUpdateAvailable = async () =>
            {
                _logger.LogDebug(nameof(_updateCheckerService.OnUpdateAvailable));

                if (await _extensionModuleCompatibilityChecker.IsAllowedExtensionVersionAsync(DefaultSettings.ServerUrl).ConfigureAwait(false))
                {
                    var userDto = await _userDtoManager.GetUserDtoAsync(DefaultSettings.ServerUrl).ConfigureAwait(false);

                    _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Info, DefaultSettings.ServerUrl,
                        "Доступно обновление", Service.TitleWithoutVersion + " " + userDto.ExtensionVersion, null, null, false);
                }
                else
                {
                    await ForcedUpdate().ConfigureAwait(false);
                }
            };

            // Runs each time a user DTO arrives for a server. It may start an update check with
            // the first entry of the assembly version data, then shows the user description and
            // login in both label pairs. On the first run only, it may prompt the user to install
            // the shell extensions.
            _userDtoManager.GotUserDto += async (string server, DataTransferObjects.UserDto userDto) =>
            {
                _logger.LogDebug($"{nameof(_userDtoManager.GotUserDto)}: server={server}, userDto={userDto}");

                try
                {
                    // The update check runs only when the compatibility checker allows updating
                    // for this server; if that call throws, the label update below is skipped as
                    // well.
                    if (await _extensionModuleCompatibilityChecker.IsAllowedExtensionVersionToUpdateAsync(server).ConfigureAwait(false))
                        await _updateCheckerService.CheckForUpdate(server, _service.GetAssemblyVersionAndLastWriteTime()[0]).ConfigureAwait(false);

                    this.InvokeIfRequired(() =>
                    {
                        lUserDescription.Text = userDto.UserDescription; 
                        lLogin.Text = DefaultSettings.Login;

                        lUserDescription1.Text = userDto.UserDescription; 
                        lLogin1.Text = DefaultSettings.Login;
                    });

                    // _isExtensionsChecked makes the extension prompt appear at most once, no
                    // matter how many user DTOs arrive later.
                    if (!_isExtensionsChecked)
                    {
                        _isExtensionsChecked = true;

                        // Example: extensions installed with no update available gives false on
                        // the left, so there is no prompt. Extensions missing but no setup file
                        // present also gives no prompt. The prompt needs a setup file to exist and
                        // either a missing install or an available update.
                        if ((!ExtensionsHelper.IsExtensionsInstalled() || ExtensionsHelper.UpdateAvailable()) && ExtensionsHelper.IsExtensionsSetupExists())
                        {
                            var setupVersion = ExtensionsHelper.GetExtensionsSetupVersion();

                            _notificationService.Put(NotificationType.RequiringAction, NotificationLogLevel.Info, DefaultSettings.ServerUrl,
                                $"Необходимо установить расширения Проводника версии {setupVersion}",
                                "Для отображения иконок статусов и контекстного меню необходимо установить расширения Проводника (требуются права администратора)",
                                null, null, false);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Cancellation ends the handler silently. Any other exception is logged, and
                    // the rest of the try block is skipped in both cases.
                    if (!(e is TaskCanceledException))
                        _logger.LogError(e, "GotUserDtoEventHandler: can't check if update available");
                }
            };

            // SyncChanges is started without awaiting, so the Mounted event returns at once;
            // SyncChanges catches and logs its own notification errors.
            _driveItemsManager.Mounted += async (server, projectGuid) =>
            {
                _logger.LogDebug($"{nameof(_driveItemsManager.Mounted)}: server={server}, projectGuid={projectGuid}");

                SyncChanges(server, projectGuid).ConfigureAwait(false);
            };

            // For the default server, swaps in the offline icons, disables notification buttons
            // and shows the offline text. When showNotify is set, it also drops the cached user
            // DTO, marks the server forced offline, updates the context menu and posts a warning.
            // For any other server it always marks that server forced offline and warns only when
            // showNotify is set.
            _reconnectService.LostServerConnection += (server, showNotify) =>
            {
                _logger.LogDebug($"{nameof(_reconnectService.LostServerConnection)}: showNotify={showNotify}");

                // A disposed form gets no changes, because its controls can no longer be touched.
                if (!this.IsDisposed)
                {
                    if (server == DefaultSettings.ServerUrl)
                    {
                        Program.RunTaskInUiContext(() =>
                        {
                            // Picks the icon size from the display scale: 1.0 gives 24, 1.25 gives
                            // 30, 1.5 gives 36 and 1.75 gives 42. At 1.76 and above, or at 0 and
                            // below, no branch matches and the old image stays. The same buckets
                            // are used in every scale ladder in this file.
                            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                                pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOff24);
                            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                                pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOff30);
                            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                                pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOff36);
                            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                                pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOff42);

                            // Notification buttons are disabled while the default server is
                            // unreachable and enabled again by the restore handler below.
                            lvNotifications.DisableButtons();

                            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                                pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus24);
                            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                                pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus30);
                            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                                pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus36);
                            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                                pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus42);

                            // The status text change is queued as its own UI task instead of being
                            // set directly inside this block.
                            Program.RunTaskInUiContext(() => { lStatus.Text = _syncOff; });

                            // The forced-offline flag and the context-menu state are changed only
                            // when showNotify is set. A silent connection loss therefore updates
                            // the icons and text but leaves those flags unchanged.
                            if (showNotify)
                            {
                                _userDtoManager.Remove(DefaultSettings.ServerUrl);
                                _serverInfoManager.SetIsForcedOffline(DefaultSettings.ServerUrl, true);
                                Program.ContextMenu.IsForcedOffline = true;

                                _notificationService.Put(NotificationType.ForDebugging, NotificationLogLevel.Warning, server, "Сервер не отвечает", 
                                    server, null, null, isNeedToNotification: true);
                            }

                            // Runs after the flags above change, so the buy button state and the
                            // tray tooltip read the new offline state.
                            UpdateBuyButtonEnabledState();
                            Program.UpdateToolTip();

                        }).ConfigureAwait(false);
                    }
                    else
                    {
                        _serverInfoManager.SetIsForcedOffline(server, true);

                        if (showNotify)
                        {
                            _userDtoManager.Remove(DefaultSettings.ServerUrl);

                            _notificationService.Put(NotificationType.ForDebugging, NotificationLogLevel.Warning, server, "Сервер не отвечает", 
                                server, null, null, isNeedToNotification: true);
                        }
                    }
                }
            };

            // Mirrors the lost-connection handler with online icons, and for the default server it
            // clears the forced-offline flag only when showNotify is set. Then, for every server,
            // it restarts notification checks for each mounted drive item that belongs to the
            // restored server.
            _reconnectService.ServerConnectionRestored += async (server, showNotify) =>
            {
                _logger.LogDebug($"{nameof(_reconnectService.ServerConnectionRestored)}: server={server}, showNotify={showNotify}");

                if (!this.IsDisposed)
                {
                    if (server == DefaultSettings.ServerUrl)
                    {
                        // Awaited, so the drive-item loop below starts only after the task
                        // returned for the UI update completes.
                        await Program.RunTaskInUiContext(() =>
                        {
                            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                                pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOn24);
                            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                                pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOn30);
                            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                                pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOn36);
                            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                                pbOfflineMode.ReplaceImage(lanneren.Drive.Properties.Resources.syncOn42);

                            lvNotifications.EnableButtons();

                            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                                pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done24);
                            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                                pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done30);
                            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                                pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done36);
                            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                                pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done42);

                            Program.RunTaskInUiContext(() => { lStatus.Text = _syncDone; });

                            if (showNotify)
                            {
                                _serverInfoManager.SetIsForcedOffline(DefaultSettings.ServerUrl, false);
                                Program.ContextMenu.IsForcedOffline = false;

                                _notificationService.Put(NotificationType.ForDebugging, NotificationLogLevel.Info, server, 
                                    "Подключение восстановлено", server, null, null, isNeedToNotification: true);
                            }

                            UpdateBuyButtonEnabledState();
                            Program.UpdateToolTip();
                            
                        }).ConfigureAwait(false);
                    }
                    else
                    {
                        _serverInfoManager.SetIsForcedOffline(server, false);

                        if (showNotify)
                        {
                            _notificationService.Put(NotificationType.ForDebugging, NotificationLogLevel.Info, server, 
                                "Подключение восстановлено", server, null, null, isNeedToNotification: true);
                        }
                    }

                    // Each CheckNotifications call is started without awaiting, so checks for
                    // several projects on the same server run at the same time. Each check returns
                    // early if the server is unauthorized or still forced offline.
                    foreach (var driveItem in _driveItemsManager.DriveItems)
                    {
                        if (driveItem.Server == server) CheckNotifications(server, driveItem.ProjectGuid).ConfigureAwait(false);
                    }
                }
            };

            // A failed reconnect to the default server shows the failure text and logs the user
            // out. For any other server, it resets that server's flags, disconnects SignalR,
            // unmounts its drives and clears its notifications.
            _reconnectService.ServerConnectionRestoredUnsuccessfully += async (server, result) =>
            {
                _logger.LogDebug($"{nameof(_reconnectService.ServerConnectionRestoredUnsuccessfully)}: result={result}");

                if (server == DefaultSettings.ServerUrl)
                {
                    await Program.RunTaskInUiContext(() =>
                    {
                        SetLoginErrorText(result.GetDescription()); 
                        // Calls the logout button's mouse-up handler with a synthetic single left
                        // click, so logout follows the same path as a real click.
                        pbLogout_MouseUp(pbLogout, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                        Program.UpdateToolTip();

                    }).ConfigureAwait(false);
                }
                else
                {
                    _serverInfoManager.SetIsAvatarLoaded(server, false);
                    _serverInfoManager.SetIsOfflineMode(server, false);
                    _serverInfoManager.SetIsForcedOffline(server, false);

                    // The disconnect and unmount steps each have their own try, so a failed
                    // SignalR disconnect does not stop the drives from unmounting, and neither
                    // stops the notification clear.
                    try
                    {
                        await _signalRConnectionService.DisconnectAsync(server).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (!(e is TaskCanceledException))
                            _logger.LogError(e, "ServerConnectionRestoredUnsuccessfully: can't disconnect SignalR");
                    }

                    try
                    {
                        await _driveItemsManager.UnmountByServer(server).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        if (!(e is TaskCanceledException))
                            _logger.LogError(e, "ServerConnectionRestoredUnsuccessfully: can't unmount drives");
                    }

                    _notificationService.ClearByServer(server, true);
                }
            };

            // Marks sync as running, shows the status text from the event, and starts the spinner.
            // OnStartCommand ignores the call if the spinner is already running.
            _driveItemsManager.SynchronizationStarted += (status) =>
            {
                _logger.LogDebug($"{nameof(_driveItemsManager.SynchronizationStarted)}: status={status}");

                if (this.IsDisposed) return;

                IsDriveSynchronizationInProgress = true;

                Program.RunTaskInUiContext(() => { lStatus.Text = status; });
                OnStartCommand();
            };

            // Delays the idle display: each stop event either creates a 3000 ms timer or restarts
            // the existing one, so the end of sync is shown only 3 s after the last stop. For
            // example, stops at t=0 s and t=2 s produce a single reset at t=5 s.
            _driveItemsManager.SynchronizationStopped += async ()  =>
            {
                _logger.LogDebug(nameof(_driveItemsManager.SynchronizationStopped));

                if (this.IsDisposed) return;

                // The timer is a Windows Forms timer, so it is created and restarted inside the UI
                // task and its Tick runs on the UI thread, where the controls can be changed.
                await Program.RunTaskInUiContext(() =>
                {
                    if (_timerToStopSync == null)
                    {
                        _timerToStopSync = new System.Windows.Forms.Timer { Interval = 3000 };
                        _timerToStopSync.Tick += (s, e) =>
                        {
                            // The timer removes itself and nulls the field, so the next stop event
                            // creates a new timer instead of restarting a disposed one.
                            _timerToStopSync.Stop();
                            _timerToStopSync.Dispose();
                            _timerToStopSync = null;

                            IsDriveSynchronizationInProgress = false;

                            pbStatus.Progress = -1;
                            lStatus.ClearBuffer();

                            // Stops the spinner and picks the done or offline icon according to
                            // the current offline flags.
                            OnStopCommand();
                        };
                        _timerToStopSync.Start();
                    }
                    else
                    {
                        _timerToStopSync.Stop();
                        _timerToStopSync.Start();
                    }
                });
            };

            // Runs only for mounted projects. The project description is read before unmounting so
            // the warning can name the project. When no drives remain, the form goes back to the
            // project selection panel.
            _driveItemsManager.ProjectDeleted += async (projectGuid) =>
            {
                _logger.LogDebug($"{nameof(_driveItemsManager.ProjectDeleted)}: projectGuid={projectGuid}");

                if (!_driveItemsManager.IsMounted(projectGuid)) return;

                var description = _driveItemsManager.GetProjectDescription(projectGuid);

                // Unmount reports completion through a callback; the TaskCompletionSource turns
                // that callback into a task the handler can await, and TrySetResult ignores any
                // repeated callback.
                var tcs = new TaskCompletionSource();
                _driveItemsManager.Unmount(projectGuid, () => { tcs.TrySetResult(); });
                try
                {
                    // The handler stays suspended here until the Unmount callback runs.
                    await tcs.Task.ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    if (!(e is TaskCanceledException))
                        _logger.LogError(e, "ProjectDeletedEventHandler: can't unmount deleted project");
                }

                _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Warning,
                    DefaultSettings.ServerUrl, description, "Проект не найден", null, null, isNeedToNotification: true);

                // While any drive is still mounted the current view stays; only the last unmount
                // returns the form to project selection.
                if (_driveItemsManager.DriveItems.Length > 0) return;

                this.InvokeIfRequired(() =>
                {
                    // Clears the selected-once flag for the default server, since no project is
                    // mounted any more.
                    _serverInfoManager.SetIsProjectSelectedOnce(DefaultSettings.ServerUrl, false);

                    var activePanel = GetActivePanel();

                    // _isDrawBorder is false while panels are swapped; ForcedUpdate polls this
                    // flag, so an update screen cannot start in the middle of this swap.
                    _isDrawBorder = false;

                    tlpSelectProject.Visible = true;
                    // With an active panel present, the selection panel slides in through
                    // ControlAnimator; otherwise it is just brought to the front.
                    if (activePanel != null)
                        ControlAnimator.Animate(activePanel, ControlAnimator.Effect.Slide, 200, 180);
                    else
                        tlpSelectProject.BringToFront();

                    _isDrawBorder = true;
                    this.Refresh();
                });
            };

            // Each conflict becomes an action-required warning with the conflict object and
            // project guid attached, and it also asks for a tray notification.
            _driveItemsManager.ConflictFound += (c, server, projectGuid) =>
            {
                _logger.LogDebug($"{nameof(_driveItemsManager.ConflictFound)}: c={c}, server={server}, projectGuid={projectGuid}");

                _notificationService.Put(NotificationType.RequiringAction, NotificationLogLevel.Warning, server, c.Type.GetDescription(), 
                    c.VirtualPath, projectGuid, c, isNeedToNotification: true);
            };

            // _syncFiles keeps files in upload with the newest first. For example, start a.txt and
            // then b.txt, and the list is [b.txt, a.txt] with the label showing b.txt. When b.txt
            // reaches 100 the list becomes [a.txt]. A file reported at 100 that was not listed is
            // inserted and removed in the same call.
            _driveItemsManager.UploadProgressChanged += (virtualPath, server, progress) =>
            {
                _syncFiles ??= new List<string>();

                if (!_syncFiles.Contains(virtualPath))
                    _syncFiles.Insert(0, virtualPath);

                if (progress == 100)
                {
                    _syncFiles.Remove(virtualPath);
                    // The "file synchronized" notification is posted only when success
                    // notifications are not disabled in the settings; the entry is removed from
                    // the list either way.
                    if (!DefaultSettings.DisableSuccessSyncNotifications)
                        _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Info, server, 
                            "Файл синхронизирован", virtualPath, null, null);
                }

                Program.RunTaskInUiContext(() =>
                {
                    // With an empty list the label keeps its last text. Comparing before assigning
                    // avoids setting the same text again on every progress tick.
                    if (_syncFiles.Count > 0)
                    {
                        var fileType = Path.GetFileName(_syncFiles[0]);
                        if (lStatus.Text != fileType) lStatus.Text = fileType;
                    }
                });
            };

            // The whole reaction to a changed drive letter is handled by DriveLetterChanged.
            _driveItemsManager.DriveLetterChanged += async (project) =>
            {
                _logger.LogDebug($"{nameof(_driveItemsManager.DriveLetterChanged)}: project={project}");

                await DriveLetterChanged(project);
            };

            // An incompatible extension module always moves the form to the update screen.
            _extensionModuleCompatibilityChecker.ExtensionModuleIncompatible += async () =>
            {
                _logger.LogDebug(nameof(_extensionModuleCompatibilityChecker.ExtensionModuleIncompatible));

                await ForcedUpdate().ConfigureAwait(false);
            };

            // Returns true when the server does NOT allow the current extension version. If the
            // check fails, the result stays false, so an error never reports the module as
            // incompatible.
            _httpConnectionService.ExtensionModuleIncompatible += async (server) =>
            {
                _logger.LogDebug($"{nameof(_httpConnectionService.ExtensionModuleIncompatible)}: server={server}");

                bool result = false;
                try
                {
                    result = !await _extensionModuleCompatibilityChecker.IsAllowedExtensionVersionAsync(server, true).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    if (!(e is TaskCanceledException))
                        _logger.LogError(e, "ExtensionModuleIncompatibleEventHandler: can't check is allowed version");
                }

                return result;
            };

            // Returns whether updating is allowed for the server. If the check fails it returns
            // false, so an update is not offered.
            _httpConnectionService.ExtensionModuleHasUpdate += async (server) =>
            {
                _logger.LogDebug($"{nameof(_httpConnectionService.ExtensionModuleHasUpdate)}: server={server}");

                bool result = false;
                try
                {
                    result = await _extensionModuleCompatibilityChecker.IsAllowedExtensionVersionToUpdateAsync(server).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    if (!(e is TaskCanceledException))
                        _logger.LogError(e, "ExtensionModuleHasUpdateEventHandler: can't check is allowed update");
                }

                return result;
            };

            // Forwards the HTTP service's forced-update request to the same takeover used by the
            // other update paths.
            _httpConnectionService.ForcedUpdate += async () =>
            {
                _logger.LogDebug(nameof(_httpConnectionService.ForcedUpdate));

                await ForcedUpdate().ConfigureAwait(false);
            };
        }

        /// <summary>
        /// Refills the server and login autocomplete sources from the service. Each list is cleared
        /// first, so repeated calls do not add duplicates.
        /// </summary>
        private void UpdateAutoCompleteCustomSource()
        {
            _logger.LogTrace(nameof(UpdateAutoCompleteCustomSource));

            tbServer.AutoCompleteCustomSource.Clear();
            tbServer.AutoCompleteCustomSource.AddRange(_service.Servers);

            tbLogin.AutoCompleteCustomSource.Clear();
            tbLogin.AutoCompleteCustomSource.AddRange(_service.Logins);
        }

        /// <summary>
        /// Switches the form to the update panel at most once per default server: the forced-update
        /// flag is checked and set before the first await, so later calls return early.
        /// </summary>
        private async Task ForcedUpdate()
        {
            _logger.LogDebug(nameof(ForcedUpdate));

            if (_serverInfoManager.GetIsForcedUpdate(DefaultSettings.ServerUrl)) return;
            _serverInfoManager.SetIsForcedUpdate(DefaultSettings.ServerUrl, true);

            // Polls every 5 ms until no other panel swap is in progress. While _isDrawBorder stays
            // false, this method keeps waiting.
            while (!_isDrawBorder)
                await Task.Delay(5).ConfigureAwait(false);

            await Program.RunTaskInUiContext(() =>
            {
                // The active panel is captured before the update panel is brought to the front,
                // then hidden once the update panel is shown.
                var activePanel = GetActivePanel();
                _isDrawBorder = false;

                tlpUpdate.BringToFront();
                ControlAnimator.Animate(tlpUpdate, ControlAnimator.Effect.Slide, 200, 180);

                if (activePanel != null)
                    activePanel.Visible = false;

                // Setting the flag back to true lets other swaps go ahead, and Refresh repaints
                // the form.
                _isDrawBorder = true;
                this.Refresh();
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs after a project is mounted. It checks that project's notifications and logs any
        /// failure other than a cancellation, so no exception escapes to the unawaited caller.
        /// </summary>
        private async Task SyncChanges(string server, string projectGuid)
        {
            _logger.LogDebug($"{nameof(SyncChanges)}: server={server}, projectGuid={projectGuid}");

            try
            {
                await CheckNotifications(server, projectGuid).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!(e is TaskCanceledException))
                    _logger.LogError(e, "SyncChanges: can't check notifications");
            }

            if (!_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl) || _serverInfoManager.GetIsForcedOffline(DefaultSettings.ServerUrl)) return;
        }

        /// <summary>
        /// Returns at once when the user is not authorized on the server or the server is forced
        /// offline. The five checks then run one after another, each in its own try, so a failure
        /// in one does not skip the rest. Cancellations are dropped without logging.
        /// </summary>
        private async Task CheckNotifications(string server, string projectGuid)
        {
            _logger.LogDebug($"{nameof(CheckNotifications)}: server={server}, projectGuid={projectGuid}");

            if (!_authorizationService.IsUserAuthorized(server) || _serverInfoManager.GetIsForcedOffline(server)) return;

            try
            {
                await _cancelEditRequestNotifier.CheckCancelEditRequestsAsync(server, projectGuid).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!(e is TaskCanceledException))
                    _logger.LogError(e, "CheckNotifications: can't check cancel edit requests");
            }

            try
            {
                await _cancelEditRequestNotifier.CheckCancelEditRequestRepliesAsync(server, projectGuid).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!(e is TaskCanceledException))
                    _logger.LogError(e, "CheckNotifications: can't check cancel edit request replies");
            }

            try
            {
                await _fileChangedNotifier.CheckFileChangedNotificationsAsync(server, projectGuid).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!(e is TaskCanceledException))
                    _logger.LogError(e, "CheckNotifications: can't check file changed notifications");
            }

            try
            {
                await _linkCreatedNotifier.CheckLinkCreatedNotificationsAsync(server, projectGuid).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!(e is TaskCanceledException))
                    _logger.LogError(e, "CheckNotifications: can't check link created notifications");
            }

            try
            {
                await _agreementCreatedNotifier.CheckAgreementsAsync(server, projectGuid).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (!(e is TaskCanceledException))
                    _logger.LogError(e, "CheckNotifications: can't check agreement created notifications");
            }
        }

        /// <summary>
        /// _isStatusSpinner makes repeated start calls start the spinner only once until
        /// OnStopCommand clears the flag.
        /// </summary>
        public void OnStartCommand()
        {
            _logger.LogDebug(nameof(OnStartCommand));

            if (!_isStatusSpinner)
            {
                _isStatusSpinner = true;
                Program.RunTaskInUiContext(() => { pbStatus.RunSpinner(21); });
            }
        }

        /// <summary>
        /// Does nothing unless the spinner is running. It stops the spinner, then shows the offline
        /// icon and text if the default server is either forced offline or in offline mode, and the
        /// done icon and text otherwise.
        /// </summary>
        public void OnStopCommand()
        {
            _logger.LogDebug(nameof(OnStopCommand));

            if (_isStatusSpinner)
            {
                _isStatusSpinner = false;

                Program.RunTaskInUiContext(() =>
                {
                    pbStatus.StopSpinner();

                    // Either flag is enough for the offline display; the done icon appears only
                    // when both are false.
                    if (_serverInfoManager.GetIsForcedOffline(DefaultSettings.ServerUrl) ||
                        _serverInfoManager.GetIsOfflineMode(DefaultSettings.ServerUrl))
                    {
                        if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                            pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus24);
                        else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                            pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus30);
                        else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                            pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus36);
                        else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                            pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.syncOffStatus42);

                        lStatus.Text = _syncOff;
                    }
                    else
                    {
                        if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                            pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done24);
                        else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                            pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done30);
                        else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                            pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done36);
                        else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                            pbStatus.ReplaceImage(lanneren.Drive.Properties.Resources.done42);

                        lStatus.Text = _syncDone;
                    }
                });
            }
        }
    }
}
