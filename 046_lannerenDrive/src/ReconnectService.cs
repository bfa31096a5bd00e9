/*
 * Tracks which servers are reachable and, after a server drops, probes it in the background until
 * it answers again. Two sets decide availability: _isOnline holds what probes and callers report,
 * and _manuallyOffline holds servers the user took offline. IsOnline needs the first to say true
 * and the second to lack the server. SetOffline with reconnect starts a loop that probes a version
 * endpoint every ten seconds, falls back to a refresh-token login through the mediator when the
 * request is rejected, and calls SetOnline once a probe succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;

namespace lanneren.Drive
{
    public class ReconnectService: Loggable, IDisposable
    {
        public event CacheProvider.ServerConnectionRestoredSuccessfully ServerConnectionRestored;

        public event CacheProvider.ServerConnectionRestoredUnsuccessfullt ServerConnectionRestoredUnsuccessfully;

        public event CacheProvider.LostServerConnection LostServerConnection;

        /// <summary>
        /// Last known state per server; a server missing here counts as offline in IsOnline. The
        /// dictionary is also its own lock object.
        /// </summary>
        private Dictionary<string, bool> _isOnline;
        private List<string> _manuallyOffline;
        /// <summary>
        /// Created by the first SetOffline that starts a reconnect and shared by every loop after
        /// it, so one cancel stops them all.
        /// </summary>
        private CancellationTokenSource _cts;
        private readonly HttpConnectionService _httpConnectionService;
        private readonly RecentAuthenticationService _recentAuthenticationService;
        private readonly ServerInfoManager _serverInfoManager;
        private readonly IMediator _mediator;

        public ReconnectService(HttpConnectionService httpConnectionService, RecentAuthenticationService recentAuthenticationService, ServerInfoManager serverInfoManager, IMediator mediator, ILogger<ReconnectService> logger) : base(logger)
        {
            _isOnline = new ();
            _manuallyOffline = new ();
            _httpConnectionService = httpConnectionService;
            _recentAuthenticationService = recentAuthenticationService;
            _serverInfoManager = serverInfoManager;
            _mediator = mediator;
        }

        /// <summary>
        /// Raises the restored event only on a false-to-true change; a server seen for the first
        /// time is recorded as online silently. The event is awaited outside the lock, since await
        /// is not allowed inside a lock block.
        /// </summary>
        public async Task SetOnline(string server)
        {
            Debug($"SetOnline: server={server}");

            var invokeEvent = false;
            lock (_isOnline)
            {
                if (_isOnline.ContainsKey(server))
                {
                    if (!_isOnline[server])
                    {
                        _isOnline[server] = true;
                        invokeEvent = true;
                    }
                }
                else
                {
                    _isOnline.Add(server, true);
                }
            }

            // True here and false in SetManuallyOnline lets handlers tell probe-driven restores
            // from manual ones.
            if (invokeEvent && ServerConnectionRestored != null) await ServerConnectionRestored.Invoke(server, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Only a true-to-false change or a first sighting counts, so a repeat call for a server
        /// already offline starts no new loop. LostServerConnection fires only on the true-to-false
        /// change, synchronously inside the lock.
        /// </summary>
        public void SetOffline(string server, bool reconnect)
        {
            Debug($"SetOffline: server={server}, reconnect={reconnect}");

            var invokeEvent = false;
            lock (_isOnline)
            {
                if (_isOnline.ContainsKey(server))
                {
                    if (_isOnline[server])
                    {
                        _isOnline[server] = false;
                        LostServerConnection?.Invoke(server, true);
                        invokeEvent = true;
                    }
                }
                else
                {
                    _isOnline.Add(server, false);
                    invokeEvent = true;
                }
            }

            if (invokeEvent && reconnect)
            {
                if (_cts == null)
                    _cts = new CancellationTokenSource();

                // Not awaited, so SetOffline returns at once; passing the token keeps the task
                // from starting if Dispose already cancelled the source.
                Task.Run(async () =>
                {
                    var httpClient = _httpConnectionService.GetHttpClient(server);
                    // Without a recent login for this exact server string the loop never runs and
                    // the server stays offline until SetOnline is called.
                    var login = _recentAuthenticationService.RecentAuthentications.FirstOrDefault(r => r.Server.Equals(server))?.Login;
                    if (string.IsNullOrEmpty(login))
                    {
                        Warn($"SetOffline: server={server}, reconnect={reconnect} - login is null");
                        return;
                    }

                    while (!_cts.IsCancellationRequested)
                    {
                        try
                        {
                            var url = $"{server}/api/nanodisk/vm/v1/module/version";
                            // The wait comes before each probe, the first one included, so
                            // recovery is never reported sooner than ten seconds.
                            await Task.Delay(10000).ConfigureAwait(false);
                            
                            // Any failure of the module endpoint switches to the app endpoint, and
                            // only the second request decides the pass. Example: module returns
                            // 404, app returns 200, the pass succeeds.
                            try
                            {
                                using var result =
                                    await httpClient.GetAsync(url, false, _cts.Token).ConfigureAwait(false);
                                result.EnsureSuccessStatusCode();
                            }
                            catch 
                            {
                                url = $"{server}/api/nanodisk/data/v1/app/version";
                            }
                            
                            using var response = await httpClient.GetAsync(url, false, _cts.Token).ConfigureAwait(false);
                            response.EnsureSuccessStatusCode();
                            // A pending token flag turns a successful probe into a synthetic 401;
                            // clearing it first keeps the next pass from repeating that.
                            if (_serverInfoManager.GetIsNewAccessTokenRequired(server))
                            {
                                _serverInfoManager.SetIsNewAccessTokenRequired(server, false);
                                throw new HttpRequestException(HttpStatusCode.Unauthorized.ToString());
                            }
                        }
                        catch (Exception e)
                        {
                            // An HttpRequestException without an inner exception, a non-success
                            // status or the forced 401 above, leads to a refresh-token login. A
                            // failed login raises the unsuccessful event and ends the loop with the
                            // server still offline. A successful one loops back to probe again.
                            if (e is HttpRequestException { InnerException: null })
                            {
                                Warn($"SetOffline: server={server}, reconnect={reconnect} - invalid access token, trying authorize with refresh token");
                                var refreshTokenAuthResult = await _mediator.Send(new AuthWithRefreshTokenCommand(server, login), _cts.Token).ConfigureAwait(false);
                                if (refreshTokenAuthResult != AuthorizationResult.Success)
                                {
                                    if (ServerConnectionRestoredUnsuccessfully != null)
                                        await ServerConnectionRestoredUnsuccessfully.Invoke(server, refreshTokenAuthResult).ConfigureAwait(false);
                                    return;
                                }
                            }
                            else
                            {
                                // Other exceptions, including connection failures and
                                // cancellation, are logged and the loop retries until it is
                                // cancelled.
                                Error(e, $"SetOffline: server={server}, reconnect={reconnect} - can't check access token");
                            }
                            continue;
                        }

                        break;
                    }

                    // After Dispose the server stays marked offline.
                    if (!_cts.Token.IsCancellationRequested)
                        await SetOnline(server).ConfigureAwait(false);

                }, _cts.Token).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Raises LostServerConnection with false once per addition and leaves _isOnline untouched.
        /// </summary>
        public void SetManuallyOffline(string server)
        {
            Debug($"SetManuallyOffline: server={server}");
            lock (_manuallyOffline)
            {
                if (!_manuallyOffline.Contains(server))
                {
                    _manuallyOffline.Add(server);
                    LostServerConnection?.Invoke(server, false);
                }
            }
        }

        /// <summary>
        /// The restored event fires on every call, even for a server that was never in the list.
        /// </summary>
        public async Task SetManuallyOnline(string server)
        {
            Debug($"SetManuallyOnline: server={server}");
            lock (_manuallyOffline)
            {
                _manuallyOffline.Remove(server);
            }
            if (ServerConnectionRestored != null) await ServerConnectionRestored.Invoke(server, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Locks _isOnline before _manuallyOffline. Example: a server marked true but also in the
        /// manual list gives false.
        /// </summary>
        public bool IsOnline(string server)
        {
            lock (_isOnline)
            {
                lock (_manuallyOffline)
                {
                    return _isOnline.TryGetValue(server, out var isOnline) && isOnline && !_manuallyOffline.Contains(server);
                }
            }
        }

        public void Dispose()
        {
            _cts?.Cancel();
            _cts?.Dispose();
        }
    }
}
