/*
 * Keeps at most one SignalR client per server key and routes its events to the notifier and
 * notification services. ConnectAsync registers a client in the dictionary under the lock before
 * connecting and subscribes seven handlers. DisconnectAsync unsubscribes them, disconnects, and
 * only then removes the entry. UpdateAccessToken reconnects only when the stored client's token
 * differs from the new one. The event handlers pass the server and project GUID to the matching
 * notifier, and a lost connection flags the server's HTTP client to recheck extension module
 * compatibility.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
    /// <summary>
    /// Управление подключениями SignalR для разных серверов
    /// </summary>
    public class SignalRConnectionService : Logging.Loggable, IDisposable
    {
        private const int _delay = 30000;

        /// <summary>
        /// Guards _connections. The awaited connect and disconnect calls run outside it.
        /// </summary>
        private object _locker;

        /// <summary>
        /// Keyed by server string using the default ordinal, case-sensitive comparer.
        /// </summary>
        private Dictionary<string, SignalRClient> _connections;

        private readonly CancelEditRequestNotifier _cancelEditRequestNotifier;
        private readonly FileChangedNotifier _fileChangedNotifier;
        private readonly LinkCreatedNotifier _linkCreatedNotifier;
        private readonly AgreementCreatedNotifier _agreementCreatedNotifier;
        private readonly HttpConnectionService _httpConnectionService;
        private readonly NotificationService _notificationService;
        private readonly ReconnectService _reconnectService;
        private readonly Logging.LoggerFactory _loggerFactory;
        private readonly IMediator _mediator;

        public SignalRConnectionService(CancelEditRequestNotifier cancelEditRequestNotifier, FileChangedNotifier fileChangedNotifier, LinkCreatedNotifier linkCreatedNotifier, AgreementCreatedNotifier agreementCreatedNotifier, HttpConnectionService httpConnectionService, NotificationService notificationService, ReconnectService reconnectService, Logging.LoggerFactory loggerFactory, IMediator mediator, ILogger<SignalRConnectionService> logger) : base(logger)
        {
            _locker = new object();
            _connections = new Dictionary<string, SignalRClient>();
            _cancelEditRequestNotifier = cancelEditRequestNotifier;
            _fileChangedNotifier = fileChangedNotifier;
            _linkCreatedNotifier = linkCreatedNotifier;
            _agreementCreatedNotifier = agreementCreatedNotifier;
            _httpConnectionService = httpConnectionService;
            _notificationService = notificationService;
            _reconnectService = reconnectService;
            _loggerFactory = loggerFactory;
            _mediator = mediator;
        }

        /// <summary>
        /// Создаёт подключение SignalR к серверу, если его ещё нет
        /// </summary>
        /// <returns></returns>
        public async Task ConnectAsync(string server, string accessToken, bool configureAwait = true, CancellationToken ct = default)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(ConnectAsync)}: server={server}");
            SignalRClient signalRClient;
            lock (_locker)
            {
                // An existing entry, even one still connecting or being disconnected, makes this
                // call return at once without waiting.
                if (_connections.ContainsKey(server))
                    return;
                signalRClient = new SignalRClient(server, accessToken, _mediator, _reconnectService, _loggerFactory.Create("lanneren.Drive.SignalRClient"));
                // The entry is added before connecting, so concurrent calls for the same server
                // find it and return. IsConnected reports false until the client itself reports
                // connected.
                _connections.Add(server, signalRClient);
            }
            if (signalRClient is null)
            {
                Warn($"{nameof(ConnectAsync)}: server={server} - signalRClient is null");
            }
            else
            {
                // Handlers are attached before connecting, so events from the first connection
                // already reach them.
                signalRClient.OnSignalRDisconnected += OnSignalRDisconnected;
                signalRClient.CancelEditRequestReply += OnCancelEditRequestReply;
                signalRClient.CancelEditRequest += OnCancelEditRequest;
                signalRClient.FileChanged += OnFileChanged;
                signalRClient.LinkCreated += OnLinkCreated;
                signalRClient.AgreementCreated += OnAgreementCreated;
                signalRClient.Message += OnMessage;

                // Retries with no pause in this method until the client's ConnectAsync returns
                // true or throws, logging a warning for each failed attempt.
                while (!await signalRClient.ConnectAsync(configureAwait, ct).ConfigureAwait(configureAwait))
                    Warn($"{nameof(ConnectAsync)}: server={server} - can't connect SignalR");
            }
        }

        /// <summary>
        /// Отключает SignalR от сервера и удаляет подключение
        /// </summary>
        /// <param name="server"></param>
        /// <param name="configureAwait"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task DisconnectAsync(string server, bool configureAwait = true, CancellationToken ct = default)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(DisconnectAsync)}: server={server}");
            SignalRClient signalRClient = null;
            lock (_locker)
            {
                // Reads the entry but leaves it in place until the disconnect finishes, so
                // ConnectAsync for this server keeps returning early meanwhile.
                if (_connections.ContainsKey(server))
                    signalRClient = _connections[server];
            }
            if (signalRClient is null)
            {
                Warn($"{nameof(DisconnectAsync)}: server={server} - signalRClient is null");
            }
            else
            {
                // Handlers are removed before disconnecting, so this deliberate disconnect doesn't
                // reach OnSignalRDisconnected through this subscription.
                signalRClient.OnSignalRDisconnected -= OnSignalRDisconnected;
                signalRClient.CancelEditRequestReply -= OnCancelEditRequestReply;
                signalRClient.CancelEditRequest -= OnCancelEditRequest;
                signalRClient.FileChanged -= OnFileChanged;
                signalRClient.LinkCreated -= OnLinkCreated;
                signalRClient.AgreementCreated -= OnAgreementCreated;
                signalRClient.Message -= OnMessage;
                await signalRClient.DisconnectAsync(configureAwait, ct).ConfigureAwait(configureAwait);
                lock (_locker)
                {
                    _connections.Remove(server);
                }
            }
        }

        public bool IsConnected(string server)
        {
            bool result = false;
            lock (_locker)
            {
                // An unknown server reports false; otherwise the client's own IsConnected is
                // returned.
                result = _connections.ContainsKey(server) && _connections[server].IsConnected;
            }
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(IsConnected)}: server={server} - returns {result}");
            return result;
        }

        public async Task UpdateAccessToken(string server, string accessToken, bool configureAwait = true, CancellationToken ct = default)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(UpdateAccessToken)}: server={server}");

            lock (_locker)
            {
                // Returns without reconnecting when the stored client already holds an equal
                // token. If no client exists, DisconnectAsync below only warns and ConnectAsync
                // creates one.
                if (_connections.TryGetValue(server, out SignalRClient client) && client.AccessToken.Equals(accessToken))
                {
                    Debug($"{nameof(UpdateAccessToken)}: server={server} - access token is the same, no need to reconnect SignalR");
                    return;
                }
            }
            // Disconnect must finish before connect, because ConnectAsync returns early while the
            // old entry is still in the dictionary.
            await DisconnectAsync(server, configureAwait, ct).ConfigureAwait(configureAwait);
            await ConnectAsync(server, accessToken, configureAwait, ct).ConfigureAwait(configureAwait);
        }

        private void OnSignalRDisconnected(string server)
        {
            // Only sets a flag on the server's HTTP client; nothing is reconnected here.
            _httpConnectionService.GetHttpClient(server).IsNeedToCheckExtensionModuleCompatibility = true;
        }

        /// <summary>
        /// Each of the following handlers passes the server and project GUID straight to one
        /// notifier method and awaits it.
        /// </summary>
        private async Task OnCancelEditRequestReply(string server, string projectGuid, bool configureAwait = true, CancellationToken ct = default)
        {
            await _cancelEditRequestNotifier.CheckCancelEditRequestRepliesAsync(server, projectGuid, configureAwait, ct).ConfigureAwait(configureAwait);
        }

        private async Task OnCancelEditRequest(string server, string projectGuid, bool configureAwait = true, CancellationToken ct = default)
        {
            await _cancelEditRequestNotifier.CheckCancelEditRequestsAsync(server, projectGuid, configureAwait, ct).ConfigureAwait(configureAwait);
        }

        private async Task OnFileChanged(string server, string projectGuid, bool configureAwait = true, CancellationToken ct = default)
        {
            await _fileChangedNotifier.CheckFileChangedNotificationsAsync(server, projectGuid, configureAwait, ct).ConfigureAwait(configureAwait);
        }

        private async Task OnLinkCreated(string server, string projectGuid, bool configureAwait = true, CancellationToken ct = default)
        {
            await _linkCreatedNotifier.CheckLinkCreatedNotificationsAsync(server, projectGuid, configureAwait, ct).ConfigureAwait(configureAwait);
        }

        private async Task OnAgreementCreated(string server, string projectGuid, bool configureAwait = true, CancellationToken ct = default)
        {
            await _agreementCreatedNotifier.CheckAgreementsAsync(server, projectGuid, configureAwait, ct).ConfigureAwait(configureAwait);
        }

        private void OnMessage(string server, string projectGuid, string text)
        {
            // Turns a text message from the server into an informational notification with the
            // fixed title "Сообщение от сервера".
            _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Info, server, "Сообщение от сервера", text, projectGuid);
        }

        public void Dispose()
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(Dispose)}: connections={_connections.Count} item(s)");
            // Disposes each client still in the dictionary; entries and subscribed handlers are
            // left as they are.
            foreach (var connection in _connections.Values)
            {
                connection.Dispose();
            }
        }
    }
}
