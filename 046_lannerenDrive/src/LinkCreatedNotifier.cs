/*
 * Pulls newly assigned link notifications for one project from the server and turns each one into
 * an in-app entry and a Windows toast. CheckLinkCreatedNotificationsAsync reads a JSON array of
 * links and resolves the project's drive letter through MediatR. It builds a virtual path under
 * the drive's links folder and hands a LinkCreatedNotification to Popup. Popup records the
 * notification in NotificationService and shows a toast. The toast's button opens the link in
 * Explorer, and its tag, the link guid, is used to remove it from toast history.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Toolkit.Uwp.Notifications;
using Newtonsoft.Json.Linq;
using lanneren.Drive.Logging;
using Windows.UI.Notifications;

namespace lanneren.Drive
{
	public class LinkCreatedNotifier : Loggable
	{
		private readonly NotificationService _notificationsService;
		private readonly FileManager _fileManager;
		private readonly HttpConnectionService _httpConnectionService;
		private readonly IMediator _mediator;

		public LinkCreatedNotifier(NotificationService notificationsService, FileManager fileManager, HttpConnectionService httpConnectionService, IMediator mediator, ILogger<LinkCreatedNotifier> logger) : base(logger)
		{
			_notificationsService = notificationsService;
			_fileManager = fileManager;
			_httpConnectionService = httpConnectionService;
			_mediator = mediator;
		}

		public async Task CheckLinkCreatedNotificationsAsync(string server, string projectGuid, bool configureAwait = true, CancellationToken ct = default)
		{
			if (DefaultSettings.IsDebugEnabled)
				Debug(nameof(CheckLinkCreatedNotificationsAsync));

			var httpClient = _httpConnectionService.GetHttpClient(server);

			JArray links = null;

			try
			{
				// The request passes the project guid and markasread=true; any failure is logged
				// and leaves links null, which ends the method without an exception.
				links = await httpClient.GetAsync<JArray>(server + "/api/nanodisk/data/v1/notifications/links?guid=" + projectGuid + "&markasread=true", configureAwait, ct).ConfigureAwait(configureAwait);
			}
			catch (Exception e)
			{
				Error(e, $"{nameof(CheckLinkCreatedNotificationsAsync)}: не удалось получить перечень новых ссылок");
			}

			if (links == null)
			{
				Warn($"{nameof(CheckLinkCreatedNotificationsAsync)}: links is null");
				return;
			}

			// Each element is cast to JObject; missing string fields come back as null, and only
			// the message is replaced with an empty string.
			foreach (JObject link in links)
			{
				string messageHandle = link.Value<string>("messageHandle");
				string guid = link.Value<string>("linkGuid");
				string parentGuid = link.Value<string>("linkParentGuid");
				string user = link.Value<string>("senderDescription");
				string title = link.Value<string>("linkTitle");
				string message = link.Value<string>("linkMessage") ?? string.Empty;
				string driveLetter = await _mediator.Send(new GetDriveLetterCommand(projectGuid), ct).ConfigureAwait(configureAwait);
				// Example: drive letter Z and title Report give Z:\Ссылки\Report on Windows; a
				// null title yields the folder path Z:\Ссылки itself.
				string virtualPath = $@"{driveLetter}:{Path.DirectorySeparatorChar}{Path.Combine("Ссылки", title ?? string.Empty)}";
				DateTime dateTime = link.Value<DateTime>("expirationDateTime");
				// The last argument is true when the expiration time is already earlier than the
				// local current time.
				var notificatoin = new LinkCreatedNotification(messageHandle, guid, user, title, message, virtualPath, dateTime.Ticks < DateTime.Now.Ticks);

				Popup(notificatoin, server, projectGuid);
			}
		}

		private void Popup(LinkCreatedNotification notification, string server, string projectGuid)
		{
			if (DefaultSettings.IsDebugEnabled)
				Debug($"{nameof(Popup)}: notification={notification}");

			// The entry is stored with isNeedToNotification false, so NotificationCreated
			// subscribers receive showNotification=false while the toast below is displayed.
			var id = _notificationsService.Put(NotificationType.Informational, NotificationLogLevel.Info, server, notification.User + ": назначена ссылка", notification.Title, projectGuid, notification, false);

			new ToastContentBuilder()
				.AddText(notification.User + ": назначена ссылка", AdaptiveTextStyle.Title)
				.AddText(notification.Title, AdaptiveTextStyle.Body)
				.AddButton(new ToastButton()
					.SetContent("Просмотр")
					.AddArgument("look")
					.SetBackgroundActivation())
				.Show(tn =>
				{
					// In silent mode the toast goes only to the action center, and it is then left
					// in history on both activation and dismissal.
					if (DefaultSettings.SilentMode) tn.SuppressPopup = true;
					tn.Tag = notification.Guid;
					tn.Activated += async (sender, args) =>
					{
						var tna = args as ToastActivatedEventArgs;
						string argument = tna.Arguments;

						switch (argument)
						{
							case "look":
								string linkPath = notification.VirtualPath;

								if (await _mediator.Send(new IsObjectExistsInCurrentFolderCommand(linkPath)).ConfigureAwait(false))
									_fileManager.StartProcess("explorer", linkPath);
								else
									_fileManager.OpenAndSelect(linkPath);

								if (!DefaultSettings.SilentMode) ToastNotificationManagerCompat.History.Remove(sender.Tag);
								break;
						}
					};

					tn.Dismissed += (sender, e) =>
					{
						// Only a dismissal by the user clears the toast from history; other
						// dismissal reasons leave it there.
						if (e.Reason != ToastDismissalReason.UserCanceled) return;
						if (!DefaultSettings.SilentMode) ToastNotificationManagerCompat.History.Remove(sender.Tag);
					};
				});
		}
	}
}
