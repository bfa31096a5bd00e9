/*
 * Removes stored logins for servers whose module version is older than this application's.
 * RemoveIncompatibleServersAsync queries every server that has a refresh token, in parallel, and
 * blocks until all queries finish. For each incompatible server it then deletes the refresh token,
 * the drive item info and the recent authentication. IsCheckingIncompatibleServers reports true
 * while this runs, and CheckingDone is raised at the end.
 */
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace lanneren.Drive
{
    public class IncompatibleServersRemover : Loggable
    {
        private bool _isBusy;
        public bool IsCheckingIncompatibleServers => _isBusy;

        private readonly RefreshTokenManager _refreshTokenManager;
        private readonly HttpConnectionService _httpConnectionService;
        private readonly Service _service;
        private readonly DriveItemInfoService _driveItemInfoService;
        private readonly RecentAuthenticationService _recentAuthenticationService;

        public event Action CheckingDone;

        public IncompatibleServersRemover(RefreshTokenManager refreshTokenManager, HttpConnectionService httpConnectionService, Service service, 
            DriveItemInfoService driveItemInfoService, RecentAuthenticationService recentAuthenticationService, ILogger<IncompatibleServersRemover> logger) : base(logger)
        {
            _refreshTokenManager = refreshTokenManager;
            _httpConnectionService = httpConnectionService;
            _service = service;
            _driveItemInfoService = driveItemInfoService;
            _recentAuthenticationService = recentAuthenticationService;
        }

        /// <summary>
        /// Runs synchronously and blocks the calling thread on Task.WaitAll.
        /// </summary>
        public void RemoveIncompatibleServersAsync()
        {
            _isBusy = true;

            // _service.Title must be a version string such as "3.2.0", or the Version constructor
            // throws before any check starts.
            var assemblyVersion = new Version(_service.Title);
            List<Tuple<string, string>> serversToRemove = null;
            // One client, for the default server, makes all the requests. Each request carries the
            // full URL of the server being checked.
            var httpClient = _httpConnectionService.GetHttpClient(DefaultSettings.ServerUrl);
            var serverLogins = _refreshTokenManager.GetRefreshTokens();
            var locker = new object();
            var tasks = new Task[serverLogins.Count];
            for (int i=0; i< serverLogins.Count; i++)
            {
                // Copies the loop counter so each task reads its own element; otherwise the lambda
                // would capture the single shared i.
                var idx = i;
                tasks[i] = Task.Run(async() =>
                {
                    var serverLogin = serverLogins[idx];
                    var server = serverLogin.Item1;
                    var login = serverLogin.Item2;

                    string serverVersion;
                    try
                    {
                        serverVersion = await httpClient.GetStringAsync(server + "/api/nanodisk/vm/v1/module/version", false).ConfigureAwait(false);
                    }
                    catch(Exception e)
                    {
                        // A server whose version cannot be fetched is kept.
                        Error(e, "RemoveIncompatibleServersAsync: can't get server version");
                        return;
                    }

                    var extensionVersion = new Version(serverVersion);
                    // Same major and minor means compatible, and a newer server is also kept; only
                    // an older one is removed. With the application at 3.2, servers at 3.2.7 and
                    // 4.0 are kept and 3.1 is removed.
                    if (assemblyVersion.Major == extensionVersion.Major && assemblyVersion.Minor == extensionVersion.Minor)
                        return;

                    if(assemblyVersion < extensionVersion)
                        return;

                    // Tasks add to the shared list under a local lock. The list is created only
                    // when the first incompatible server is found.
                    lock(locker)
                    {
                        if (serversToRemove == null)
                            serversToRemove = new List<Tuple<string, string>>();
                        serversToRemove.Add(serverLogin);
                    }
                });
            }
            try
            {
                // An exception thrown inside any task surfaces here as an AggregateException and
                // is logged. Servers already collected are still removed.
                Task.WaitAll(tasks);
            }
            catch (Exception e)
            {
                Error(e, "RemoveIncompatibleServersAsync: can't wait tasks");
            }

            if(serversToRemove == null || serversToRemove.Count == 0)
            {
                if (DefaultSettings.IsDebugEnabled) Debug("RemoveIncompatibleServersAsync");
                _isBusy = false;
                CheckingDone?.Invoke();
                return;
            }
            // Each entry pairs a server with its login. The token is deleted for that pair, while
            // drive item info and recent authentication are removed by server alone.
            foreach (var serverLogin in serversToRemove)
            {
                _refreshTokenManager.DeleteRefresToken(serverLogin.Item1, serverLogin.Item2);
                _driveItemInfoService.Remove(serverLogin.Item1);
                _recentAuthenticationService.Remove(serverLogin.Item1);
            }
            if (DefaultSettings.IsDebugEnabled) Debug(string.Format("{0}: {1} refresh token(s) removed", nameof(RemoveIncompatibleServersAsync), serversToRemove.Count));
            _isBusy = false;
            CheckingDone?.Invoke();
        }
    }
}
