/*
 * Event handlers for one part of the main form. The settings panel slides in over the profile
 * panel and back. It holds the autorun and extended-log toggles, the Explorer extension
 * install/update link, the log folder button and local-copy clearing. The update panel shows the
 * available version, downloads an update with progress and cancel, then closes the form. FadeIn
 * slides and fades the form in from the taskbar edge. Shared fields coordinate the handlers:
 * _isDeletingLocalCopiesInProgress and _ctsDeletingLocalCopies gate clearing, _cts links the
 * download to its cancel button, and a non-null _animator blocks a second fade-in.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DokanNet;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using Microsoft.Toolkit.Uwp.Notifications;
using lanneren.Drive.Core;
using lanneren.Drive.DataTransferObjects;
using lanneren.Drive.Drive;
using lanneren.Drive.Explorer;
using lanneren.Drive.Properties;

namespace lanneren.Drive
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Opens the settings panel. The border flag is cleared while the panel is raised and
        /// animated, and set again just before Refresh repaints the form.
        /// </summary>
        private void tlpButtonSettings_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(tlpButtonSettings_MouseUp));

            // Only the left button acts; other buttons are logged and ignored.
            if (e.Button != MouseButtons.Left)
                return;

            _isDrawBorder = false;
            tlpSettings.BringToFront();
            ControlAnimator.Animate(tlpSettings, ControlAnimator.Effect.Slide, duration: 200, delta: 180);
            // The profile panel is hidden only after the settings panel is in front, so the panel
            // underneath stays visible until then.
            tlpProfile.Visible = false;
            _isDrawBorder = true;
            Refresh();
        }

        /// <summary>
        /// Hover styling for the help button: the label takes the form's ForeColor and the icon
        /// switches to its focused variant.
        /// </summary>
        private void tlpButtonReference_MouseEnter(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(tlpButtonReference_MouseEnter));

            lReference.ForeColor = ForeColor;

            // The icon size comes from the display scale in four bands, checked in order. Scale
            // 1.0 gives 24, 1.25 gives 30, 1.5 gives 36 and 1.75 gives 42. A scale of 1.76 or
            // above, or 0 or below, matches no band and leaves the image unchanged.
            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                pbReference.ReplaceImage(Resources.helpFocused24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                pbReference.ReplaceImage(Resources.helpFocused30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbReference.ReplaceImage(Resources.helpFocused36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbReference.ReplaceImage(Resources.helpFocused42);
        }

        /// <summary>
        /// Reverses the hover styling: the border colour and the unfocused help icon at the same
        /// size bands.
        /// </summary>
        private void tlpButtonReference_MouseLeave(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(tlpButtonReference_MouseLeave));

            lReference.ForeColor = Colors.Border;

            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                pbReference.ReplaceImage(Resources.help24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                pbReference.ReplaceImage(Resources.help30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbReference.ReplaceImage(Resources.help36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbReference.ReplaceImage(Resources.help42);
        }

        /// <summary>
        /// Only traces the click; no action is attached here.
        /// </summary>
        private void tlpButtonReference_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(tlpButtonReference_MouseUp));
        }

        // о программе
        private async void tlpSettings_VisibleChanged(object sender, EventArgs e)
        {
            // Runs on both show and hide of the settings panel. On show it brings every control up
            // to date with the current settings, because the panel does not track changes while
            // hidden.
            _logger.LogTrace(nameof(tlpSettings_VisibleChanged));

            // When hidden during a clear, only the spinner stops. The clearing loop keeps going,
            // and the spinner is restarted at the end of this method on the next show.
            if (!tlpSettings.Visible)
            {
                if (_isDeletingLocalCopiesInProgress)
                    pbLocalCopies.StopSpinner();

                return;
            }

            // The autorun toggle image mirrors the saved DefaultSettings.Autorun value, at the
            // same scale bands as the other icons.
            if (DefaultSettings.Autorun)
            {
                if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                    pbAutorun.ReplaceImage(Resources.toggleOnWide24);
                else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                    pbAutorun.ReplaceImage(Resources.toggleOnWide30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbAutorun.ReplaceImage(Resources.toggleOnWide36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbAutorun.ReplaceImage(Resources.toggleOnWide42);
            }
            else
            {
                if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                    pbAutorun.ReplaceImage(Resources.toggleOffWide24);
                else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                    pbAutorun.ReplaceImage(Resources.toggleOffWide30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbAutorun.ReplaceImage(Resources.toggleOffWide36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbAutorun.ReplaceImage(Resources.toggleOffWide42);
            }

            // Three states for Explorer extensions. Installed and current shows only the label.
            // Installed with an update shows the link as "Обновить". Not installed shows it as
            // "Установить". In both link cases it is clickable only when the setup file exists.
            if (ExtensionsHelper.IsExtensionsInstalled())
            {
                if (ExtensionsHelper.UpdateAvailable())
                {
                    lExplorerExtensionsInstalled.Visible = false;
                    llExplorerExtensionsInstall.Visible = true;
                    llExplorerExtensionsInstall.Text = "Обновить";
                    llExplorerExtensionsInstall.Enabled = ExtensionsHelper.IsExtensionsSetupExists();
                }
                else
                {
                    lExplorerExtensionsInstalled.Visible = true;
                    llExplorerExtensionsInstall.Visible = false;
                }
            }
            else
            {
                lExplorerExtensionsInstalled.Visible = false;
                llExplorerExtensionsInstall.Visible = true;
                llExplorerExtensionsInstall.Text = "Установить";
                llExplorerExtensionsInstall.Enabled = ExtensionsHelper.IsExtensionsSetupExists();
            }


            // Extended logging counts as on when the configured level is below Information, so
            // Trace (0) or Debug (1) count and Information (2) does not.
            var extendedLogging = Program.GetLogLevel() < (int) LogLevel.Information;
            if (extendedLogging)
            {
                if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                    pbExtendedLog.ReplaceImage(Resources.toggleOnWide24);
                else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                    pbExtendedLog.ReplaceImage(Resources.toggleOnWide30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbExtendedLog.ReplaceImage(Resources.toggleOnWide36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbExtendedLog.ReplaceImage(Resources.toggleOnWide42);
            }
            else
            {
                if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                    pbExtendedLog.ReplaceImage(Resources.toggleOffWide24);
                else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                    pbExtendedLog.ReplaceImage(Resources.toggleOffWide30);
                else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                    pbExtendedLog.ReplaceImage(Resources.toggleOffWide36);
                else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                    pbExtendedLog.ReplaceImage(Resources.toggleOffWide42);
            }

            // Swaps the built-in placeholder for the service title and short assembly version.
            // Replace changes nothing unless the exact phrase "lanneren Версия: 0.0.000" is
            // present.
            if (lVersion.Text.Contains("0.0.000"))
                lVersion.Text = lVersion.Text.Replace("lanneren Версия: 0.0.000", Service.TitleWithoutVersion + " Версия: " + _service.AssemblyVersionShort);

            // The cache size is recounted only when no clear is running. During a clear the
            // spinner is shown instead, and pbLocalCopies_MouseUp recounts when it finishes.
            if (!_isDeletingLocalCopiesInProgress)
                await CountCacheSize().ConfigureAwait(false);
            else
                pbLocalCopies.RunSpinner();
        }

        /// <summary>
        /// Returns from settings to the profile. The profile panel is made visible first so it is
        /// already in place under the settings panel as the animation runs.
        /// </summary>
        private void pbBack1_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbBack1_MouseUp));

            if (e.Button != MouseButtons.Left)
                return;

            _isDrawBorder = false;
            tlpProfile.Visible = true;
            ControlAnimator.Animate(tlpSettings, ControlAnimator.Effect.Slide, duration: 200, delta: 180);
            _isDrawBorder = true;
            Refresh();
        }

        /// <summary>
        /// Flips autorun. Because the registration call comes before the setting is stored, a
        /// failure in TrySetAutorun leaves DefaultSettings unchanged and the error is only logged.
        /// </summary>
        private void pbAutorun_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbAutorun_MouseUp));

            if (e.Button != MouseButtons.Left)
                return;

            var value = !DefaultSettings.Autorun;

            try
            {
                _service.TrySetAutorun(value);
                DefaultSettings.Autorun = value;
                DefaultSettings.Save();

                // The handler is detached before the toggle changes and is not re-attached
                // anywhere in this file. On an exception it stays attached.
                pbAutorun.MouseUp -= pbAutorun_MouseUp;

                if (value)
                    pbAutorun.Enable();
                else
                    pbAutorun.Disable();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "pbAutorun_MouseUp: не удалось включить/выключить автозапуск");
            }
        }

        /// <summary>
        /// Starts the Explorer extension setup from the settings link, for left clicks only.
        /// </summary>
        private void llExplorerExtensionsInstall_Click(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            // A pinned form is unpinned first. The pin's mouse-leave handler is called directly so
            // its visuals match the new state.
            if (_isPinned)
            {
                _isPinned = false;
                pbPin_MouseLeave(pbPin, EventArgs.Empty);
            }

            try
            {
                ExtensionsHelper.RunExtensionsSetup();
            }
            catch (Exception ex)
            {
                // если не удалось предоставить повышенные права, то выходим
                if (ex is Win32Exception ex1 && (ex1.Message.Contains("Операция была отменена пользователем") || ex1.Message.Contains("The operation was canceled by the user")))
                    return;

                // ReSharper disable once LocalizableElement
                _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Warning, DefaultSettings.ServerUrl, "Внимание",
                    "Не удалось установить/обновить расширения Проводника");
            }
        }

        /// <summary>
        /// Switches the log level between Trace and Information, starting from the level currently
        /// stored. For example, stored Information (2) counts as off, so the new level becomes
        /// Trace (0).
        /// </summary>
        private void pbExtendedLog_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbExtendedLog_MouseUp));

            if (e.Button != MouseButtons.Left)
                return;

            var extendedLogging = Program.GetLogLevel() < (int) LogLevel.Information;
            extendedLogging = !extendedLogging;
            var logLevel = extendedLogging ? (int) LogLevel.Trace : (int) LogLevel.Information;

            var success = Program.SetLogLevel(logLevel);

            // Detached on every path, including a failed SetLogLevel, before the toggle image
            // changes.
            pbExtendedLog.MouseUp -= pbExtendedLog_MouseUp;

            // On success the toggle shows the new state. On failure it shows the state that was
            // there before the click.
            if (success)
            {
                if (extendedLogging)
                    pbExtendedLog.Enable();
                else
                    pbExtendedLog.Disable();
            }
            else
            {
                if (extendedLogging)
                    pbExtendedLog.Disable();
                else
                    pbExtendedLog.Enable();
            }
        }

        /// <summary>
        /// Hover icon for the show-log button, at the same scale bands as the other icons.
        /// </summary>
        private void pbShowLog_MouseEnter(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbShowLog_MouseEnter));

            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                pbShowLog.ReplaceImage(Resources.folderFocused24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                pbShowLog.ReplaceImage(Resources.folderFocused30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbShowLog.ReplaceImage(Resources.folderFocused36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbShowLog.ReplaceImage(Resources.folderFocused42);
        }

        /// <summary>
        /// Restores the unfocused folder icon at the same bands.
        /// </summary>
        private void pbShowLog_MouseLeave(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbShowLog_MouseLeave));

            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                pbShowLog.ReplaceImage(Resources.folder24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                pbShowLog.ReplaceImage(Resources.folder30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbShowLog.ReplaceImage(Resources.folder36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbShowLog.ReplaceImage(Resources.folder42);
        }

        /// <summary>
        /// Left click opens the file manager at the first entry of LogPaths with that file
        /// selected.
        /// </summary>
        private void pbShowLog_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbShowLog_MouseUp));

            if (e.Button == MouseButtons.Left)
                _fileManager.OpenAndSelect(_loggerFactory.LogPaths[0]);
        }

        /// <summary>
        /// Tooltip explaining the local-copies size label.
        /// </summary>
        private void lLocalCopies_MouseHover(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbLocalCopies_MouseHover));

            ShowToolTip(lLocalCopies, "Место, занимаемое локальными копиями файлов монтированных дисков");
        }

        /// <summary>
        /// While a clear runs, hover is ignored so the spinner is not replaced by a trash icon.
        /// </summary>
        private void pbLocalCopies_MouseEnter(object sender, EventArgs e)
        {
            if (_isDeletingLocalCopiesInProgress)
                return;

            _logger.LogTrace(nameof(pbLocalCopies_MouseEnter));

            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                pbLocalCopies.ReplaceImage(Resources.trashFocused24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                pbLocalCopies.ReplaceImage(Resources.trashFocused30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbLocalCopies.ReplaceImage(Resources.trashFocused36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbLocalCopies.ReplaceImage(Resources.trashFocused42);
        }

        private void pbLocalCopies_MouseHover(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(pbLocalCopies_MouseHover));

            ShowToolTip(pbLocalCopies, "Очистить локальные копии для монтированных дисков");
        }

        /// <summary>
        /// Same guard as on enter: the spinner stays during a clear.
        /// </summary>
        private void pbLocalCopies_MouseLeave(object sender, EventArgs e)
        {
            if (_isDeletingLocalCopiesInProgress)
                return;

            _logger.LogTrace(nameof(pbLocalCopies_MouseLeave));

            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                pbLocalCopies.ReplaceImage(Resources.trash24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                pbLocalCopies.ReplaceImage(Resources.trash30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbLocalCopies.ReplaceImage(Resources.trash36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbLocalCopies.ReplaceImage(Resources.trash42);
        }

        /// <summary>
        /// Deletes cached local copies for the current server. Everything up to the final await
        /// runs synchronously on the calling thread, because nothing is awaited before the deletion
        /// loop.
        /// </summary>
        private async void pbLocalCopies_MouseUp(object sender, MouseEventArgs e)
        {
            _logger.LogTrace(nameof(pbLocalCopies_MouseUp));

            if (e.Button != MouseButtons.Left)
                return;

            // Re-entry guard: a second click during a clear does nothing.
            if (_isDeletingLocalCopiesInProgress)
                return;

            _isDeletingLocalCopiesInProgress = true;

            // Each clear gets a fresh token source, and the previous one is disposed first.
            _ctsDeletingLocalCopies?.Dispose();
            _ctsDeletingLocalCopies = new CancellationTokenSource();

            lLocalCopiesValue.Text = "очистка...";
            pbLocalCopies.RunSpinner();

            var workFolder = DefaultSettings.WorkFolder;

            // Only drive items whose Server equals the current server URL are processed, so copies
            // for other servers are left alone.
            var driveItemInstances = _driveItemsManager
                .DriveItems
                .Where(d => d.Server == DefaultSettings.ServerUrl);

            foreach (var driveItem in driveItemInstances)
            {
                // The top level of the work folder is listed again for each drive item. Files
                // deleted for an earlier item are therefore not seen again.
                var filePaths = Directory.GetFiles(workFolder);
                foreach (var filePath in filePaths)
                {
                    // A cached file's name is its explorer path guid. That name is how a file is
                    // matched to an object in the drive item.
                    var explorerPathGuid = Path.GetFileName(filePath);

                    if (!driveItem.HasObjectWithExplorerPathGuid(explorerPathGuid))
                    {
                        continue;
                    }

                    // Modified objects are kept, so local changes are never deleted by a clear.
                    if (driveItem.IsObjectModified(explorerPathGuid))
                    {
                        continue;
                    }

                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, nameof(pbLocalCopies_MouseUp) + ": can't delete local copy");
                    }
                }
            }

            // If the token source is null or was cancelled, the method returns here. The
            // in-progress flag and the spinner are left as they are.
            if (_ctsDeletingLocalCopies?.IsCancellationRequested ?? true)
                return;

            pbLocalCopies.StopSpinner();
            // Enter and leave were ignored during the clear, so the cursor position decides which
            // icon to restore. The focused icon is used when the pointer is over the control now.
            var isFocused = pbLocalCopies.RectangleToScreen(pbLocalCopies.DisplayRectangle).Contains(Cursor.Position);

            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                pbLocalCopies.ReplaceImage(isFocused ? Resources.trashFocused24 : Resources.trash24);
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                pbLocalCopies.ReplaceImage(isFocused ? Resources.trashFocused30 : Resources.trash30);
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                pbLocalCopies.ReplaceImage(isFocused ? Resources.trashFocused36 : Resources.trash36);
            else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                pbLocalCopies.ReplaceImage(isFocused ? Resources.trashFocused42 : Resources.trash42);

            // The flag is cleared only after the icon is restored, so a hover during the restore
            // cannot swap the image.
            _isDeletingLocalCopiesInProgress = false;

            // The recount runs only if the settings panel is still open.
            if (tlpSettings.Visible)
                await CountCacheSize().ConfigureAwait(false);
        }

        // обновление программы
        private async void tlpUpdate_VisibleChanged(object sender, EventArgs e)
        {
            // Runs on both show and hide of the update panel. It fetches the user data for the
            // current server and shows the offered version.
            _logger.LogTrace(nameof(tlpUpdate_VisibleChanged));

            UserDto userDto = null;
            try
            {
                userDto = await _userDtoManager.GetUserDtoAsync(DefaultSettings.ServerUrl).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Cancellation is not logged. Any failure leaves userDto null, so the label shows
                // only the title and a trailing space.
                if (!(ex is TaskCanceledException))
                    _logger.LogError(ex, nameof(tlpUpdate_VisibleChanged) + ": can't get UserDto");
            }

            // Marshalled to the UI thread, because ConfigureAwait(false) may resume this method on
            // a pool thread.
            lUpdateVersion.InvokeIfRequired(() =>
            {
                lUpdateVersion.Text = Service.TitleWithoutVersion + " " + userDto?.ExtensionVersion;
            });
        }

        /// <summary>
        /// Downloads and launches an update. Every path through this method ends by closing the
        /// form.
        /// </summary>
        private async void bUpdate_Click(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(bUpdate_Click));

            // Set before anything else and never cleared here, since the form closes at the end.
            _isBlockFadeOut = true;

            lUpdateHeader.Text = "Загрузка обновления";
            bUpdate.Enabled = false;
            bExit.Enabled = false;

            // A new source that bUpdateCancel_Click cancels through the same field.
            _cts = new CancellationTokenSource();

            var httpClient = _httpConnectionService.GetHttpClient(DefaultSettings.ServerUrl);

            var maxValue = 0L;
            try
            {
                // The server reports the update length. It becomes the progress bar maximum and
                // serves as a precheck before downloading.
                maxValue = await httpClient.GetAsync<long>(DefaultSettings.ServerUrl + "/api/nanodisk/data/v1/app/length", ct: _cts.Token)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                if (!(ex is TaskCanceledException))
                    _logger.LogError(ex, nameof(bUpdate_Click) + ": can't get update length");
            }

            // A cancel during the length request closes the form without downloading.
            if (_cts.IsCancellationRequested)
            {
                Close();
                return;
            }

            // A zero length, including the case where the request failed, is treated as no update,
            // and the form closes.
            if (maxValue == 0)
            {
                _logger.LogWarning(nameof(bUpdate_Click) + ": update size is 0");
                Close();
                return;
            }

            // Switches the panel from the choice buttons to the progress bar and the cancel
            // button, on the UI thread.
            this.InvokeIfRequired(() =>
            {
                tlpUpdate.ResumeLayout();
                bUpdate.Visible = false;
                bExit.Visible = false;
                pbUpdate.MaxValue = maxValue;
                pbUpdate.Visible = true;
                bUpdateCancel.Visible = bUpdateCancel.Enabled = true;
            });

            // Each reported byte count is passed on synchronously and set on the progress bar
            // through the UI thread.
            IProgress<long> progress = new SynchronousProgress<long>(value =>
            {
                this.InvokeIfRequired(() =>
                {
                    pbUpdate.Value = value;
                });
            });

            string filePath = null;
            try
            {
                // GetUpdate returns the downloaded file path. On failure or cancellation filePath
                // stays null.
                filePath = await _updateCheckerService.GetUpdate(progress, ct: _cts.Token)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                if (!(ex is TaskCanceledException))
                    _logger.LogError(ex, nameof(bUpdate_Click) + ": can't get update");
            }

            // A cancel during the download closes the form without starting anything.
            if (_cts.IsCancellationRequested)
            {
                this.InvokeIfRequired(() =>
                {
                    Close();
                });
                return;
            }

            // The downloaded file is started as a process only when a path was returned. A failed
            // download simply closes.
            if (!string.IsNullOrEmpty(filePath))
                _service.StartProcess(filePath);

            this.InvokeIfRequired(() =>
            {
                Close();
            });
        }

        /// <summary>
        /// Closes the form without updating.
        /// </summary>
        private void bExit_Click(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(bExit_Click));

            Close();
        }

        /// <summary>
        /// The button is disabled so it cannot be pressed twice. The null check covers a click
        /// before any download created _cts.
        /// </summary>
        private void bUpdateCancel_Click(object sender, EventArgs e)
        {
            _logger.LogTrace(nameof(bUpdateCancel_Click));

            bUpdateCancel.Enabled = false;
            _cts?.Cancel();
        }

        // плавное появление формы диска на экране
        public void FadeIn(bool invokeShow = true)
        {
            // Shows the form, optionally, and animates it in. Each timer tick raises opacity and
            // moves it 2 pixels back toward its resting location.
            _logger.LogDebug($"{nameof(FadeIn)}: invokeShow={invokeShow}");

            // A non-null _animator means a fade-in is already running, so the call is ignored
            // until it finishes.
            if (_animator != null) return;

            if (invokeShow)
            {
                Show();
            }

            // The resting coordinate is saved, then the form is shifted 28 pixels toward the
            // taskbar edge. Left and Top subtract, Right and Bottom add. It slides out from the
            // taskbar on later ticks.
            switch (TaskBarHelper.GetTaskBarDock())
            {
                case TaskBarDock.Left:
                    _defaultLocationX = Location.X;
                    Location = new Point(_defaultLocationX - 28, Location.Y);
                    break;
                case TaskBarDock.Top:
                    _defaultLocationY = Location.Y;
                    Location = new Point(Location.X, Location.Y - 28);
                    break;
                case TaskBarDock.Right:
                    _defaultLocationX = Location.X;
                    Location = new Point(_defaultLocationX + 28, Location.Y);
                    break;
                case TaskBarDock.Bottom:
                    _defaultLocationY = Location.Y;
                    Location = new Point(Location.X, Location.Y + 28);
                    break;
            }

            _animator = new System.Windows.Forms.Timer { Interval = Animation._interval };
            _animator.Tick += (ss, ee) =>
            {
                // Each tick below full opacity adds Animation._opacityDelta and moves 2 pixels
                // away from the taskbar edge.
                if (Opacity < 1)
                {
                    Opacity += Animation._opacityDelta;

                    switch (TaskBarHelper.GetTaskBarDock())
                    {
                        case TaskBarDock.Left:
                            Location = new Point(Location.X + 2, Location.Y);
                            break;
                        case TaskBarDock.Top:
                            Location = new Point(Location.X, Location.Y + 2);
                            break;
                        case TaskBarDock.Right:
                            Location = new Point(Location.X - 2, Location.Y);
                            break;
                        case TaskBarDock.Bottom:
                            Location = new Point(Location.X, Location.Y - 2);
                            break;
                    }
                }
                else
                {
                    // At full opacity the form snaps to the saved coordinate, because tick count
                    // times 2 need not equal 28. For example, if 10 ticks were needed, the form
                    // has moved only 20 of the 28 pixels and the snap covers the other 8.
                    Opacity = 1;

                    switch (TaskBarHelper.GetTaskBarDock())
                    {
                        case TaskBarDock.Left:
                            Location = new Point(_defaultLocationX, Location.Y);
                            break;
                        case TaskBarDock.Top:
                            Location = new Point(Location.X, _defaultLocationY);
                            break;
                        case TaskBarDock.Right:
                            Location = new Point(_defaultLocationX, Location.Y);
                            break;
                        case TaskBarDock.Bottom:
                            Location = new Point(Location.X, _defaultLocationY);
                            break;
                    }

                    // The timer is stopped and disposed here, and the field is cleared below so a
                    // later FadeIn can start again.
                    _animator.Stop();
                    _animator.Dispose();

                    // Front and focus are taken only when this call showed the form.
                    if (invokeShow)
                    {
                        BringToFront();
                        Focus();
                    }

                    // The project picker is left for the main panel only when a project was chosen
                    // before and the back button is visible and enabled.
                    if (tlpSelectProject.Visible && _serverInfoManager.GetIsProjectSelectedOnce(DefaultSettings.ServerUrl) && pbBack2.Visible && pbBack2.Enabled)
                    {
                        tlpSelectProject.Visible = false;
                        tlpMain.Visible = true;
                    }

                    // Sets focus to the form through its window handle.
                    WindowHelper.SetFocus(Handle);

                    _animator = null;

#pragma warning disable CA2000
                    // If no panel is active, one is chosen in this order: login when not
                    // authorised, then a forced update, then project selection when none was ever
                    // chosen, else the main panel.
                    if (GetActivePanel() is null)
#pragma warning restore CA2000
                    {
                        if (!_authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl))
                        {
                            tlpLogin.Visible = true;
                            tlpLogin.BringToFront();
                            _logger.LogWarning($"{nameof(FadeIn)}: no one panel is active. Login panel brings to front");
                        }
                        else if (_serverInfoManager.GetIsForcedUpdate(DefaultSettings.ServerUrl))
                        {
                            tlpUpdate.Visible = true;
                            tlpUpdate.BringToFront();
                            _logger.LogWarning($"{nameof(FadeIn)}: no one panel is active. Update panel brings to front");

                        }
                        else if (!_serverInfoManager.GetIsProjectSelectedOnce(DefaultSettings.ServerUrl))
                        {
                            tlpSelectProject.Visible = true;
                            tlpSelectProject.BringToFront();
                            _logger.LogWarning($"{nameof(FadeIn)}: no one panel is active. Select project panel brings to front");
                        }
                        else
                        {
                            tlpMain.Visible = true;
                            tlpMain.BringToFront();
                            _logger.LogWarning($"{nameof(FadeIn)}: no one panel is active. Main panel brings to front");
                        }
                    }
                }
            };

            _animator.Start();
        }
    }
}
