/*
 * Fetches file-change notifications for one project from a server and shows each one as a Windows
 * toast that can open the changed file. CheckFileChangedNotificationsAsync requests the list with
 * markasread=true. It turns each entry into a FileChangedNotification whose local path is built
 * from the project's drive letter, and passes it to Popup. Popup records the notification in
 * NotificationService and then shows the toast. The toast's button and dismissal handlers open the
 * file and clear the toast from history.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Toolkit.Uwp.Notifications;
using lanneren.Drive.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Windows.UI.Notifications;

namespace lanneren.Drive
{
    public class FileChangedNotifier : Loggable
    {
        private readonly FileManager _fileManager;
        private readonly NotificationService _notificationsService;
        private readonly HttpConnectionService _httpConnectionService;
        private readonly IMediator _mediator;

        public FileChangedNotifier(NotificationService notificationsService, FileManager fileManager, HttpConnectionService httpConnectionService,
            IMediator mediator, ILogger<FileChangedNotifier> logger) : base(logger)
        {
            _fileManager = fileManager;
            _notificationsService = notificationsService;
            _httpConnectionService = httpConnectionService;
            _mediator = mediator;
        }

        public async Task CheckFileChangedNotificationsAsync(string server, string projectGuid, bool configureAwait = true, CancellationToken ct = default)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("CheckFileChangedNotificationsAsync");
            var httpClient = _httpConnectionService.GetHttpClient(server);

            JArray requests = null;
            try
            {
                // A failure is logged and leaves requests null, so the method warns and returns
                // without showing anything.
                requests = await httpClient.GetAsync<JArray>(server + "/api/nanodisk/data/v1/notifications/changes?guid=" + projectGuid + "&markasread=true", configureAwait, ct).ConfigureAwait(configureAwait);
            }
            catch(Exception e)
            {
                Error(e, "CheckFileChangedNotificationsAsync: не удалось получить перечень уведомлений об изменении файлов");
            }
            if (requests == null)
            {
                Warn("CheckFileChangedNotificationsAsync: requests is null");
                return;
            }

            // Each array element is cast to JObject. Fields missing from an element come back as
            // null from Value<string>.
            foreach(JObject request in requests)
            {
                var messageHandle = request.Value<string>("messageHandle");
                var guid = request.Value<string>("objectGuid");
                var parentGuid = request.Value<string>("objectParentGuid");
                
                // Asks the mediator for the drive letter mapped to this project, once for each
                // entry.
                var driveLetter = await _mediator.Send(new GetDriveLetterCommand(projectGuid), ct).ConfigureAwait(configureAwait);
                // The server's virtual path uses forward slashes. With drive letter Z and
                // "/docs/a.txt", the result on Windows is Z:\docs\a.txt.
                var virtualPath = driveLetter + ":" + request.Value<string>("virtualPath").Replace('/', Path.DirectorySeparatorChar);
                var user = request.Value<string>("senderDescription");
                Popup(new FileChangedNotification(messageHandle, guid, virtualPath, user), server, projectGuid);
            }
        }

        private void Popup(FileChangedNotification notification, string server, string projectGuid)
        {
            if (DefaultSettings.IsDebugEnabled) Debug(string.Format("{0}: notification={1}", nameof(Popup), notification));

            // The notification is stored with NotificationService before the toast is built, so it
            // is recorded even when the popup is suppressed.
            var notificationIndex = _notificationsService.Put(NotificationType.Informational, NotificationLogLevel.Info, server, 
                notification.User + ": файл изменен", notification.VirtualPath, projectGuid, notification, false);

            new ToastContentBuilder()
                .AddText(notification.User + ": файл изменен", AdaptiveTextStyle.Title)
                .AddText(notification.VirtualPath, AdaptiveTextStyle.Body)
                .AddButton(new ToastButton()
                .SetContent("Просмотр")
                .AddArgument("look")
                .SetBackgroundActivation()
            )
            .Show(tn =>
            {
                // In silent mode the toast is still added but its popup is suppressed. The same
                // flag later stops the handlers from removing it from history.
                if (DefaultSettings.SilentMode)
                    tn.SuppressPopup = true;
                // The tag is the object's guid. The handlers pass it back as sender.Tag to remove
                // this toast from history.
                tn.Tag = notification.Guid;
                tn.Activated += (sender, args) =>
                {
                    ToastActivatedEventArgs ta_args = args as ToastActivatedEventArgs;
                    switch (ta_args.Arguments)
                    {
                        // Only the "look" button added above is handled. It opens VirtualPath
                        // through FileManager when that path exists as a file.
                        case "look":
                            var fileName = notification.VirtualPath;
                            if (File.Exists(fileName))
                                _fileManager.OpenFile(fileName);
                            if (!DefaultSettings.SilentMode)
                                ToastNotificationManagerCompat.History.Remove(sender.Tag);
                            break;
                    }
                };
                tn.Dismissed += (sender, e) =>
                {
                    // Dismissals other than the user closing the toast, such as a timeout, leave
                    // the toast in history.
                    if (e.Reason != Windows.UI.Notifications.ToastDismissalReason.UserCanceled)
                        return;
                    if (!DefaultSettings.SilentMode)
                        ToastNotificationManagerCompat.History.Remove(sender.Tag);
                };
            });
        }
    }
}
