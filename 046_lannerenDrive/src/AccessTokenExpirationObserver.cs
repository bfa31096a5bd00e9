using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
    /// <summary>
    /// Waits for one server's access token to expire and then runs the action handed in
    /// (AuthorizationService re-authorizes with the refresh token).
    /// </summary>
    public class AccessTokenExpirationObserver : Loggable, IDisposable
    {
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private readonly NotificationService _notificationService;
        private readonly ServerInfoManager _serverInfoManager;

        public string Server { get; }

        public AccessTokenExpirationObserver(NotificationService notificationService, ServerInfoManager serverInfoManager,
            int expirationTimeSeconds, Action onTokenExpired, string server, ILogger<AccessTokenExpirationObserver> logger) : base(logger)
        {
            _notificationService = notificationService;
            _serverInfoManager = serverInfoManager;
            Server = server;
            var token = _cts.Token;
            Task.Delay(TimeSpan.FromSeconds(Math.Max(0, expirationTimeSeconds)), token).ContinueWith(t =>
            {
                if (t.IsCanceled || token.IsCancellationRequested) return;
                Debug($"access token expired: server={server}");
                try { onTokenExpired?.Invoke(); }
                catch (Exception e) { Error(e, "AccessTokenExpirationObserver: onTokenExpired failed"); }
            }, TaskScheduler.Default);
        }

        public void Cancel() => _cts.Cancel();

        public void Dispose() => _cts.Dispose();
    }
}
