/*
 * Keeps at most one access-token expiry observer per server key, in a dictionary guarded by a
 * lock. Add replaces any observer already held for the server: it cancels and disposes the old
 * one, then builds a new one from the shared notification service, server info manager and logger,
 * plus the given lifetime in seconds and callback. Remove cancels and disposes the observer for
 * one server. Dispose does the same for every observer still held. When and how the callback fires
 * is decided inside AccessTokenExpirationObserver, not here.
 */
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System;
using System.Collections.Generic;

namespace lanneren.Drive
{
    /// <summary>
    /// Класс, наблюдающий за истечением токенов доступа к удаленным серверам.
    /// </summary>
    public class AccessTokenExpirationObservingService : Loggable, IDisposable
    {
        /// <summary>
        /// Lock object taken by Add and Remove around every read and write of _observers.
        /// </summary>
        private object _locker;
        /// <summary>
        /// Keyed by the server string passed to Add and Remove.
        /// </summary>
        private Dictionary<string, AccessTokenExpirationObserver> _observers;
        /// <summary>
        /// Not used by this class itself; it is handed to each observer it creates.
        /// </summary>
        private ILogger<AccessTokenExpirationObserver> _accessTokenExpirationObserverLogger;

        private readonly NotificationService _notificationService;
        private readonly ServerInfoManager _serverInfoManager;

        public AccessTokenExpirationObservingService(NotificationService notificationService, ServerInfoManager serverInfoManager,  
            ILogger<AccessTokenExpirationObserver> accessTokenExpirationObserverLogger, ILogger<AccessTokenExpirationObservingService> logger) : base(logger)
        {
            _notificationService = notificationService;
            _serverInfoManager = serverInfoManager;
            _locker = new object();
            _observers = new Dictionary<string, AccessTokenExpirationObserver>();
            _accessTokenExpirationObserverLogger = accessTokenExpirationObserverLogger;
        }

        /// <summary>
        /// Добавляет отслеживание истечения токена доступа к удаленному серверу.
        /// </summary>
        /// <param name="server">Удаленный сервер.</param>
        /// <param name="onTokenExpired">Действие, которое нужно выполнить по истечении токена доступа.</param>
        public void Add(string server, int expirationTimeSeconds, Action onTokenExpired)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"Add: server={server}, expirationTimeSeconds={expirationTimeSeconds}");

            lock (_locker)
            {
                // A second Add for the same server replaces the first. The old observer is
                // cancelled before it is disposed, and its entry is removed so that _observers.Add
                // below does not throw ArgumentException on a duplicate key.
                if (_observers.ContainsKey(server))
                {
                    AccessTokenExpirationObserver value = _observers[server];
                    value.Cancel();
                    value.Dispose();
                    _observers.Remove(server);
                }

                // The observer is created while the lock is held, so the remove-then-add sequence
                // for one server cannot interleave with another Add or Remove for that server.
                AccessTokenExpirationObserver observer = new AccessTokenExpirationObserver(_notificationService, _serverInfoManager, expirationTimeSeconds, onTokenExpired, server, _accessTokenExpirationObserverLogger);
                _observers.Add(server, observer);
            }
        }

        /// <summary>
        /// Удаляет отслеживание истечения токена доступа к удаленному серверу.
        /// </summary>
        /// <param name="server">Удаленный сервер.</param>
        public void Remove(string server)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"Remove: server={server}");

            lock (_locker)
            {
                // Dictionary.Remove with an out value returns false when the server has no entry,
                // so removing an unknown server does nothing; the null check also skips a null
                // stored value.
                if (_observers.Remove(server, out AccessTokenExpirationObserver value) && value != null)
                {
                    value.Cancel();
                    value.Dispose();
                }
            }
        }

        public void Dispose()
        {
            if (DefaultSettings.IsDebugEnabled) 
                Debug("Dispose");

            // Every held observer is cancelled and disposed, but the entries are left in the
            // dictionary.
            foreach (var observer in _observers.Values)
            {
                observer.Cancel();
                observer.Dispose();
            }
        }
    }
}
