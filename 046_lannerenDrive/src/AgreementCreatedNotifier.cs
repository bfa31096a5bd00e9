/*
 * Fetches the agreements assigned in a project from the server's notifications endpoint and raises
 * a notification for each one. An agreement is skipped when NotificationService already reports it
 * through Has. For the rest, Popup records the agreement in NotificationService and shows a
 * Windows toast with a "Просмотр" button. That button opens a path under "Согласования" on the
 * project's drive letter, and the letter is obtained through a mediator command. A failed fetch is
 * logged and ends the check without any notification.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Toolkit.Uwp.Notifications;
using lanneren.Drive.CustomHttp;
using lanneren.Drive.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation.Collections;
using Windows.UI.Notifications;

namespace lanneren.Drive
{
	/// <summary>
	/// Класс, отвечающий за вывод уведомлений о назначении согласований.
	/// </summary>
	public class AgreementCreatedNotifier : Loggable
	{
		private readonly NotificationService _notificationsService;
		private readonly FileManager _fileManager;
		private readonly HttpConnectionService _httpConnectionService;
		private readonly IMediator _mediator;

		/// <summary>
		/// The dependencies come from the caller; the notifier keeps no state of its own between
		/// checks.
		/// </summary>
		public AgreementCreatedNotifier(NotificationService notificationsService, FileManager fileManager,
			HttpConnectionService httpConnectionService, IMediator mediator, ILogger<AgreementCreatedNotifier> logger) : base(logger)
		{
			_notificationsService = notificationsService;
			_fileManager = fileManager;
			_httpConnectionService = httpConnectionService;
			_mediator = mediator;
		}

		/// <summary>
		/// Проверяет перечень назначенных согласований.
		/// </summary>
		/// <param name="server">Удаленный сервер.</param>
		/// <param name="projectGuid">Идентификатор проекта.</param>
		/// <param name="configureAwait">Вызывать с данным значением ConfigureAwait.</param>
		/// <param name="ct">Токен отмены.</param>
		/// <returns></returns>
		public async Task CheckAgreementsAsync(string server, string projectGuid, bool configureAwait = true, CancellationToken ct = default)
		{
			if (DefaultSettings.IsDebugEnabled)
				Debug($"CheckAgreementsAsync");

			// The HTTP client for this server comes from HttpConnectionService; any authorization
			// header it carries is set outside this class.
			CustomHttpClient httpClient = _httpConnectionService.GetHttpClient(server);
			JArray agreements = null;
			try
			{
				// Any exception, including cancellation through ct, is logged and leaves
				// agreements null. The method then returns after a warning instead of throwing to
				// the caller.
				agreements = await httpClient.GetAsync<JArray>(server + $"/api/nanodisk/data/v1/notifications/agreements?guid={projectGuid}", configureAwait, ct).ConfigureAwait(configureAwait);
			}
			catch (Exception e)
			{
				Error(e, "CheckAgreementsAsync: не удалось получить перечень согласований");
			}
			if (agreements is null)
			{
				Warn("CheckAgreementsAsync: agreements is null");
				return;
			}
			// Each array element is cast to JObject, so an element that is not a JSON object
			// throws InvalidCastException out of the method.
			foreach (JObject agreement in agreements)
			{
				string guid = agreement.Value<string>("agreementGuid");
				string user = agreement.Value<string>("senderDescription");
				string title = agreement.Value<string>("agreementTitle");
				// Only the message gets an empty-string default; guid, user and title stay null
				// when their keys are missing.
				string message = agreement.Value<string>("agreementMessage") ?? string.Empty;
				// The drive letter is requested again for each agreement, always with the same
				// projectGuid.
				string driveLetter = await _mediator.Send(new GetDriveLetterCommand(projectGuid), ct).ConfigureAwait(configureAwait);
				// Example: drive letter "Z" and title "Plan" give "Z:\Согласования\Plan" on
				// Windows. A null title gives "Z:\Согласования", because Path.Combine with an
				// empty second part returns the first part.
				string virtualPath = $"{driveLetter}:{Path.DirectorySeparatorChar}{Path.Combine("Согласования", title ?? string.Empty)}";
				var notificatoin = new AgreementCreatedNotification(guid, user, title, message, virtualPath);

				// NotificationService decides whether this server already holds an equal
				// notification; only new ones are shown.
				if (!_notificationsService.Has(server, notificatoin))
					Popup(notificatoin, server, projectGuid);
			}
		}

		private void Popup(AgreementCreatedNotification notification, string server, string projectGuid)
		{
			if (DefaultSettings.IsDebugEnabled)
				Debug($"{nameof(Popup)}: notification={notification}");

			// The record is put into NotificationService before the toast is built; the Task or
			// value Put returns is discarded.
			_ = _notificationsService.Put(NotificationType.Informational, NotificationLogLevel.Info, server,
				$"{notification.User}: назначено согласование", notification.Title, projectGuid, notification);

			// The toast has a title line, a body with the agreement title, and one button whose
			// argument is "look" and which uses background activation.
			new ToastContentBuilder()
				.AddText($"{notification.User}: назначено согласование", AdaptiveTextStyle.Title)
				.AddText(notification.Title, AdaptiveTextStyle.Body)
				.AddButton(new ToastButton().SetContent("Просмотр").AddArgument("look").SetBackgroundActivation())
				.Show(tn =>
				{
					// In silent mode the toast is not shown as a popup; Windows places it in the
					// notification history instead.
					if (DefaultSettings.SilentMode)
						tn.SuppressPopup = true;

					// The tag is the agreement guid, which lets the handlers below remove exactly
					// this toast from history through sender.Tag.
					tn.Tag = notification.Guid;
					tn.Activated += async (sender, args) =>
					{
						ToastActivatedEventArgs e = (ToastActivatedEventArgs)args;
						string arg = e.Arguments;
						// Only the button's "look" argument is handled; any other activation
						// argument does nothing.
						if ("look" == arg)
						{
							var linkPath = notification.VirtualPath;
							var isExist = await _mediator.Send(new IsObjectExistsInCurrentFolderCommand(linkPath)).ConfigureAwait(false);
							// The mediator reports whether the path exists in the current folder:
							// if it does, explorer is started with the path, otherwise
							// FileManager.OpenAndSelect is used.
							if (isExist)
								_fileManager.StartProcess("explorer", linkPath);
							else
								_fileManager.OpenAndSelect(linkPath);
                            if (!DefaultSettings.SilentMode)
                                ToastNotificationManagerCompat.History.Remove(sender.Tag);
                        }
					};
					tn.Dismissed += (sender, e) =>
					{
						// Only a dismissal by the user removes the toast from history; timeouts
						// and dismissals by the application leave it in place.
						if (ToastDismissalReason.UserCanceled != e.Reason)
							return;
                        if (!DefaultSettings.SilentMode)
                            ToastNotificationManagerCompat.History.Remove(sender.Tag);
                    };
				});
		}
	}
}
