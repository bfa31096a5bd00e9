/*
 * Keeps one CustomHttpClient per server string. Each client is created on the first request,
 * reused afterwards, and all are disposed together.
 */
using Microsoft.Extensions.Logging;
using lanneren.Drive.CustomHttp;
using lanneren.Drive.Logging;
using System;
using System.Collections.Generic;

namespace lanneren.Drive
{
    public class HttpConnectionService : Loggable, IDisposable
    {
        private object _locker;
        private Dictionary<string, CustomHttpClient> _httpClients;
        private readonly ILogger<CustomHttpClient> _customHttpClientLogger;

        public event ExtensionModuleIncompatibleEventHandler ExtensionModuleIncompatible;
        public event ExtensionModuleHasUpdateEventHandler ExtensionModuleHasUpdate;
        public event Action ForcedUpdate;

        public HttpConnectionService(ILogger<CustomHttpClient> customHttpClientLogger, ILogger<HttpConnectionService> logger) : base(logger)
        {
            _locker = new object();
            _httpClients = new Dictionary<string, CustomHttpClient>();
            _customHttpClientLogger = customHttpClientLogger;
        }

        /// <summary>
        /// Lookup and creation happen under _locker, so two concurrent callers for the same server
        /// get the same client.
        /// </summary>
        public CustomHttpClient GetHttpClient(string server)
        {
            lock(_locker)
            {
                CustomHttpClient httpClient;
                if (!_httpClients.ContainsKey(server))
                {
                    httpClient = new CustomHttpClient(server, _customHttpClientLogger, true, false, false, false);
                    // Each += copies the service event's current handler list into the new client.
                    // Handlers added to this service later reach only clients created after that,
                    // and when there are no handlers nothing is attached.
                    httpClient.ExtensionModuleIncompatible += ExtensionModuleIncompatible;
                    httpClient.ExtensionModuleHasUpdate += ExtensionModuleHasUpdate;
                    httpClient.ForcedUpdate += ForcedUpdate;
                    _httpClients.Add(server, httpClient);
                }
                else
                {
                    httpClient = _httpClients[server];
                }
                return httpClient;
            }
        }

        public void Dispose()
        {
            // Disposes every cached client but leaves them in the dictionary.
            foreach (var httpClient in _httpClients.Values)
                httpClient.Dispose();
        }
    }
}
