/*
 * Caches each server's project list in memory, fetching it from the projects endpoint on the first
 * request and serving the stored list afterwards until ClearProjects drops it.
 */
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using lanneren.Drive.DataTransferObjects;
using lanneren.Drive.Logging;


namespace lanneren.Drive
{
    public class RootManager: Loggable
    {
        /// <summary>
        /// Keyed by the server string; holds only non-empty results.
        /// </summary>
        private ConcurrentDictionary<string, List<ObjectDto>> _projects;
        private readonly HttpConnectionService _httpConnectionService;

        public RootManager(HttpConnectionService httpConnectionService, ILogger<RootManager> logger) : base(logger)
        {
            _projects = new ();
            _httpConnectionService = httpConnectionService;
        }
        public async Task<List<ObjectDto>> GetProjectsAsync(string server, bool configureAwait = true, CancellationToken ct = default)
        {
            // A hit returns the same list instance each time, so every caller shares it.
            if (_projects.TryGetValue(server, out var outProjects))
            {
                if (DefaultSettings.IsDebugEnabled)
                    Debug($"{nameof(GetProjectsAsync)}: server={server} - returns cached {outProjects?.Count ?? 0} item(s)");

                return outProjects;
            }

            var httpClient = _httpConnectionService.GetHttpClient(server);
            var projects = await httpClient.GetAsync<List<ObjectDto>>($"{server}/api/nanodisk/data/v1/projects", configureAwait, ct).ConfigureAwait(configureAwait);
            // A null or empty response is returned but not cached. Example: a first call getting 0
            // projects leaves nothing stored, so the next call fetches again; once 3 arrive they
            // are kept.
            if (projects != null && projects.Any())
            {
                _projects.TryRemove(server, out _);
                _projects.TryAdd(server, projects);
            }

            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(GetProjectsAsync)}: server={server} - returns {projects?.Count ?? 0} item(s)");

            return projects;
        }

        /// <summary>
        /// The next GetProjectsAsync for this server fetches the list again.
        /// </summary>
        public void ClearProjects(string server)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"ClearProjects: server={server}");

            _projects.TryRemove(server, out _);
        }
    }
}
