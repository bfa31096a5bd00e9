/*
 * Keeps an in-memory, lock-guarded list of notifications per server and reports changes through
 * events. Put assigns increasing ids and appends entries, and Get returns a sorted snapshot. The
 * Remove, Clear and Has methods search or prune the list by id, attached object or server.
 * Subscribers learn of additions through NotificationCreated and of single removals through
 * NotificationDeleted. Bulk removals are reported only through NotificationsCleared, which carries
 * no details.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;

namespace lanneren.Drive
{
	public class NotificationService : Loggable
	{
		/// <summary>
		/// _locker guards both _notifications and _id; each list access below takes it.
		/// </summary>
		private object _locker;
		public delegate void NotificationCreatedEventHandler(Notification notification, bool showNotification);
		public delegate void NotificationDeletedEventHandler(Notification notification);
		public event NotificationCreatedEventHandler NotificationCreated;
		public event NotificationDeletedEventHandler NotificationDeleted;
		public event Action NotificationsCleared;

		private List<Notification> _notifications;
		private int _id;

		/// <summary>
		/// Each read of Id returns the current counter and advances it, so ids start at 0 and must
		/// be read under the lock to stay unique.
		/// </summary>
		private int Id => _id++;

		public NotificationService(ILogger<NotificationService> logger) : base(logger)
		{
			_locker = new object();
			_notifications = new List<Notification>();
		}

		public int Put(NotificationType type, NotificationLogLevel logLevel, string server, string header, string message, string projectGuid = null, object internalObject = null, bool isNeedToNotification = true)
		{
			int id;
			Notification notification;

			lock (_locker)
			{
				// Update notices with an identical server, header and message are not duplicated;
				// the existing id is returned and no event is raised.
				if (header == "Доступно обновление")
				{
					Notification clearNotification = _notifications.FirstOrDefault(n => n.Server == server && n.Header == header && n.Message == message);

					if (clearNotification != null)
					{
						return clearNotification.Id;
					}
				}

				id = Id;
				notification = new Notification(id, type, logLevel, header, message, server, projectGuid, internalObject);

				_notifications.Add(notification);
			}

			// The event fires outside the lock and only for the server equal to
			// DefaultSettings.ServerUrl; informational entries additionally need
			// ShowNotificationForDebug.
			if ((type != NotificationType.Informational || DefaultSettings.ShowNotificationForDebug) && DefaultSettings.ServerUrl == server)
				NotificationCreated?.Invoke(notification, isNeedToNotification);

			if (DefaultSettings.IsDebugEnabled)
				Debug($"{nameof(Put)}: type={type}, logLevel={logLevel}, server={server}, header={header}, message={message}" +
				$", projectGuid={projectGuid}, internalObject={internalObject} - returns {id}");

			return id;
		}

		public Notification[] Get(string server)
		{
			lock (_locker)
			{
#pragma warning disable CS0618
				var notifications = _notifications
					.Where(n => n.Server == server)
					.OrderByDescending(n => n.Type == NotificationType.RequiringAction)
					.ThenByDescending(n => n.DateTime)
					.ToArray();
#pragma warning restore CS0618

				if (DefaultSettings.IsDebugEnabled)
					Debug($"{nameof(Get)}: server={server} - returns {notifications?.Length ?? 0} items");

				return notifications;
			}
		}

		public void Remove(int id)
		{
			lock (_locker)
			{
				int c = _notifications.Count;

				// Deleted handlers run while the lock is held, before the entry leaves the list,
				// so other threads calling into the service wait until those handlers return.
				foreach (Notification notification in _notifications.Where(e => e.Id == id))
					NotificationDeleted?.Invoke(notification);

				_notifications.RemoveAll(e => e.Id == id);

				if (DefaultSettings.IsDebugEnabled)
					Debug($"{nameof(Remove)}: id={id} - removed {c - _notifications.Count} item(s)");
			}
		}

		public void Remove(object internalObject)
		{
			lock (_locker)
			{
				int c = _notifications.Count;

				// Matching here is by reference together with the same runtime type, whereas Has
				// below uses Equals.
				foreach (Notification notification in _notifications.Where(e => e.InternalObject != null && e.InternalObject.GetType() == internalObject.GetType() && e.InternalObject == internalObject))
					NotificationDeleted?.Invoke(notification);

				_notifications.RemoveAll(e => e.InternalObject != null && e.InternalObject.GetType() == internalObject.GetType() && e.InternalObject == internalObject);

				if (DefaultSettings.IsDebugEnabled)
					Debug($"{nameof(Remove)}: internalObject={internalObject} - removed {c - _notifications.Count} item(s)");
			}
		}

		public void Clear()
		{
			if (DefaultSettings.IsDebugEnabled)
				Debug(nameof(Clear));

			lock (_locker)
				_notifications.Clear();

			NotificationsCleared?.Invoke();
		}

		public void ClearByServer(string server, bool removeActionNotifications = true)
		{
			if (DefaultSettings.IsDebugEnabled)
				Debug($"{nameof(ClearByServer)}: server={server}, removeActionNotifications={removeActionNotifications}");

			lock (_locker)
			{
				// With removeActionNotifications false, the RequiringAction entries of that server
				// survive.
				if (removeActionNotifications)
					_notifications.RemoveAll(n => n.Server == server);
				else
					_notifications.RemoveAll(n => n.Server == server && n.Type != NotificationType.RequiringAction);
			}

			NotificationsCleared?.Invoke();
		}

		public bool Has(string server, object internalObject)
		{
			lock (_locker)
			{
				return _notifications
					.Where(n => n.Server == server && n.InternalObject != null)
					.Any(n => n.InternalObject.Equals(internalObject));
			}
		}
	}
}
