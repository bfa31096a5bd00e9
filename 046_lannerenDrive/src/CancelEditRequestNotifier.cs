/*
 * Polls a server for requests to unlock a project's objects and turns them into notifications.
 * CheckCancelEditRequestsAsync reads the "requests/others" list, maps each server virtual path to
 * a local drive path through mediator commands, and shows an actionable toast for any request the
 * NotificationService does not already hold. The toast's button or a user dismissal then sends an
 * approve or a reject command. CheckCancelEditRequestRepliesAsync reads the "requests/mine" list
 * and posts an informational notification for each approved or rejected reply.
 */
using MediatR;
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using lanneren.Drive.CustomHttp;
using lanneren.Drive.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Notifications;

namespace lanneren.Drive
{
    public class CancelEditRequestNotifier : Loggable
    {
        private readonly HttpConnectionService _httpConnectionService;
        private readonly NotificationService _notificationService;
        private readonly UserDtoManager _userDtoManager;
        private readonly IMediator _mediator;

        public CancelEditRequestNotifier(HttpConnectionService httpConnectionService
            , NotificationService notificationService
            , UserDtoManager userDtoManager
            , IMediator mediator
            , Microsoft.Extensions.Logging.ILogger<CancelEditRequestNotifier> logger) : base(logger)
        {
            _httpConnectionService = httpConnectionService;
            _notificationService = notificationService;
            _userDtoManager = userDtoManager;
            _mediator = mediator;
        }

        public async Task CheckCancelEditRequestsAsync(string server, string projectGuid, bool configureAwait = true, CancellationToken ct = default)
        {
            // An empty projectGuid stops the method before any network call.
            if (string.IsNullOrEmpty(projectGuid))
            {
                Warn($"{nameof(CheckCancelEditRequestsAsync)}: projectGuid={projectGuid}, server={server} - projectGuid is null or empty");
                return;
            }

            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(CheckCancelEditRequestsAsync)}: projectGuid={projectGuid}, server={server}");

            var httpClient = _httpConnectionService.GetHttpClient(server);
            JArray requests = null;
            try
            {
                requests = await httpClient.GetAsync<JArray>(server + "/api/nanodisk/data/v1/notifications/requests/others?guid=" + projectGuid, configureAwait, ct).ConfigureAwait(configureAwait);
            }
            catch (Exception e)
            {
                // Any exception, including cancellation through ct, is logged here; requests then
                // stays null, so the method returns quietly below.
                Error(e, $"{nameof(CheckCancelEditRequestsAsync)}: projectGuid={projectGuid}, server={server} - не удалось получить перечень запросов на разблокирование объектов");
            }
            if (requests == null)
            {
                Warn($"{nameof(CheckCancelEditRequestsAsync)}: projectGuid={projectGuid}, server={server} - requests is null");
                return;
            }

            var userDro = await _userDtoManager.GetUserDtoAsync(server, configureAwait, ct).ConfigureAwait(configureAwait);
            // Every array element is cast to JObject by the foreach.
            foreach (JObject request in requests)
            {
                var requestHandle = request.Value<string>("requestHandle");
                var fileGuid = request.Value<string>("fileGuid");
                var userDescription = request.Value<string>("userDescription");
                var fileParentGuid = request.Value<string>("fileParentGuid");
                // The drive letter is fetched again for each request through the mediator.
                var driveLetter = await _mediator.Send(new GetDriveLetterCommand(projectGuid), ct).ConfigureAwait(configureAwait);
                // Drive letter "Z" with virtualPath "/Docs/a.dwg" gives "Z:\Docs\a.dwg" on
                // Windows.
                var virtualPath = driveLetter + ":" + request.Value<string>("virtualPath").Replace('/', Path.DirectorySeparatorChar);
                var explorerPath = await _mediator.Send(new GetExplorerPathCommand(projectGuid, virtualPath), ct).ConfigureAwait(configureAwait);

                var r = new CancelEditRequest(requestHandle, fileGuid, virtualPath, explorerPath, userDescription);
                // A request is skipped when NotificationService.Has reports it already holds it,
                // so repeated polls do not show the same toast again.
                if (!_notificationService.Has(server, r))
                    Popup(server, projectGuid, r);
            }
        }

        public async Task CheckCancelEditRequestRepliesAsync(string server, string projectGuid, bool configureAwait = true, CancellationToken ct = default)
        {
            if (string.IsNullOrEmpty(projectGuid))
            {
                Warn($"{nameof(CheckCancelEditRequestRepliesAsync)}: projectGuid={projectGuid}, server={server} - projectGuid is null or empty");
                return;
            }

            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(CheckCancelEditRequestRepliesAsync)}: projectGuid={projectGuid}, server={server}");

            var httpClient = _httpConnectionService.GetHttpClient(server);
            JArray replies = null;
            try
            {
                replies = await httpClient.GetAsync<JArray>(server + "/api/nanodisk/data/v1/notifications/requests/mine?guid=" + projectGuid, configureAwait, ct).ConfigureAwait(configureAwait);
            }
            catch (Exception e)
            {
                Error(e, $"{nameof(CheckCancelEditRequestRepliesAsync)}: projectGuid={projectGuid}, server={server} - не удалось получить перечень ответов на запросы о разблокировании объектов");
            }
            if (replies == null)
            {
                Warn($"{nameof(CheckCancelEditRequestRepliesAsync)}: projectGuid={projectGuid}, server={server} - replies is null");
                return;
            }

            foreach (JObject reply in replies)
            {
                var fileGuid = reply.Value<string>("fileGuid");
                var userDescription = reply.Value<string>("userDescription");
                var fileParentGuid = reply.Value<string>("fileParentGuid");
                var driveLetter = await _mediator.Send(new GetDriveLetterCommand(projectGuid), ct).ConfigureAwait(configureAwait);
                var virtualPath = driveLetter + ":" + reply.Value<string>("virtualPath").Replace('/', Path.DirectorySeparatorChar);
                var status = reply.Value<string>("status");
                // The header reads "<user>: unlock request", and the switch appends "approved" or
                // "rejected" in Russian.
                var header = userDescription + ": запрос разблокировки ";
                switch (status)
                {
                    case "approved":
                        header += "подтвержден";
                        break;
                    case "rejected":
                        header += "отклонен";
                        break;
                    // An unknown status is logged and its reply is skipped, with no notification.
                    default:
                        Warn($"{nameof(CheckCancelEditRequestRepliesAsync)}: projectGuid={projectGuid}, server={server} - неизвестный статус запроса на разблокирование объекта \"{virtualPath}\": {status}");
                        continue;
                }
                // The informational entry carries no request object, unlike the one Popup stores.
                _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Info, server, header, virtualPath, projectGuid, null, true);
            }
        }

        /// <summary>
        /// Stores a RequiringAction notification first, because its id is what the toast handlers
        /// later pass to Remove.
        /// </summary>
        private void Popup(string server, string projectGuid, CancelEditRequest request, bool silentMode = false)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(Popup)}: request={request}");

            int notificationId = _notificationService.Put(NotificationType.RequiringAction
                , NotificationLogLevel.Info
                , server
                , request.UserDescription + ": запрос разблокировки"
                , request.VirtualPath
                , projectGuid
                , request
                , false);

            // The single button carries the argument "approve" and uses background activation, so
            // a click raises Activated without bringing an app window forward.
            new ToastContentBuilder()
                .AddText(request.UserDescription + ": запрос разблокировки", hintStyle: AdaptiveTextStyle.SubheaderNumeral)
                .AddText(request.VirtualPath, hintStyle: AdaptiveTextStyle.Base)
                .AddButton(new ToastButton()
                .SetContent("Разблокировать")
                .AddArgument("approve")
                .SetBackgroundActivation())
                .Show(tn =>
                {
                    // SuppressPopup puts the toast straight into the Action Center without showing
                    // a banner.
                    if (DefaultSettings.SilentMode || silentMode)
                        tn.SuppressPopup = true;
                    // Tagging with FileGuid lets the handlers remove this toast from the history
                    // by tag.
                    tn.Tag = request.FileGuid;
                    tn.Activated += async (sender_, args) =>
                    {
                        ToastActivatedEventArgs eventArgs = args as ToastActivatedEventArgs;
                        if (eventArgs.Arguments == "approve")
                        {
                            _notificationService.Remove(notificationId);
                            // In silent mode the toast is left in the history.
                            if (!DefaultSettings.SilentMode)
                                ToastNotificationManagerCompat.History.Remove(sender_.Tag);
                            await _mediator.Send(new CancelEditRequestApproveCommand(server, projectGuid, request), default);
                        }
                    };
                    tn.Dismissed += async (sender_, e) =>
                    {
                        // Only an explicit user dismissal counts as a rejection; a timeout or a
                        // hidden app leaves the notification pending.
                        if (e.Reason != ToastDismissalReason.UserCanceled) return;
                        _notificationService.Remove(notificationId);
                        if (!DefaultSettings.SilentMode)
                            ToastNotificationManagerCompat.History.Remove(sender_.Tag);
                        await _mediator.Send(new CancelEditRequestRejectCommand(server, request), default);
                    };
                });
        }
    }
}
