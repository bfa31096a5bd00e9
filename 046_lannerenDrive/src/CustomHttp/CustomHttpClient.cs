/*
 * Wraps one HttpClient so that every GET, POST and DELETE call logs its failures and can fire a
 * check of the server's extension-module compatibility. Any failure other than cancellation raises
 * a shared volatile flag. The next call that succeeds clears that flag under a lock and runs the
 * check once. The check awaits the ExtensionModuleIncompatible handler, then the
 * ExtensionModuleHasUpdate handler, both given the server string, and raises ForcedUpdate if both
 * return true. The certificate methods swap in a new HttpClient, so settings made on the old one
 * are lost.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using lanneren.Drive.Logging;
using lanneren.Drive.Controllers;

namespace lanneren.Drive.CustomHttp
{
    public class CustomHttpClient : Loggable, IDisposable
    {
        /// <summary>
        /// Server value handed to the compatibility event handlers. Requests never read it; callers
        /// pass full or relative URIs themselves.
        /// </summary>
        private readonly string _server;
        private readonly Microsoft.Extensions.Logging.ILogger _logger;
        /// <summary>
        /// These three handler settings are kept only so the certificate methods can rebuild an
        /// HttpClientHandler. The first two constructors leave them false, so a rebuild after those
        /// constructors also turns UseProxy off.
        /// </summary>
        private readonly bool _preAuthenticate;
        private readonly bool _useProxy;
        private readonly bool _useDefaultCredentials;
        /// <summary>
        /// Not readonly because AllowUntrustedCertificates and DisallowUntrustedCertificates
        /// replace it with a new client.
        /// </summary>
        private HttpClient _httpClient;
        /// <summary>
        /// Guards the test-and-clear of the compatibility flag so that two requests finishing
        /// together cannot both start the check.
        /// </summary>
        private object _locker;
        /// <summary>
        /// Set to true by the catch block of every request method except on cancellation. It is
        /// read and cleared in CheckExtensionModuleCompatibility. It starts false, so no check runs
        /// until some request has failed.
        /// </summary>
        private volatile bool _isNeedToCheckExtensionModuleCompatibility = false;
        /// <summary>
        /// Returns the current client's headers. Headers added here are lost when a certificate
        /// method replaces the client, so add them after calling those methods.
        /// </summary>
        public HttpRequestHeaders DefaultRequestHeaders => _httpClient.DefaultRequestHeaders;
        /// <summary>
        /// Like the headers, the timeout belongs to the current HttpClient and resets to the
        /// default when the client is rebuilt.
        /// </summary>
        public TimeSpan Timeout { get { return _httpClient.Timeout; } set { _httpClient.Timeout = value; } }
        // Подлежит ли проверке Extension.Module.dll
        public bool IsNeedToCheckExtensionModuleCompatibility
        {
            get { return _isNeedToCheckExtensionModuleCompatibility; }
            set { _isNeedToCheckExtensionModuleCompatibility = value; }
        }

        // Обнаружена несовместимость версии Extension.Module.dll с существующей здесь. Исходя из этого, требуется принудительное обновлениие 
        public event ExtensionModuleIncompatibleEventHandler ExtensionModuleIncompatible;
        // Обнаружена новая версия Extension.Module.dll с существующей здесь.
        public event ExtensionModuleHasUpdateEventHandler ExtensionModuleHasUpdate;
        // Принудительное обновление
        public event Action ForcedUpdate;

        /// <summary>
        /// Uses a plain HttpClient with default handler settings. The handler-setting fields stay
        /// false.
        /// </summary>
        public CustomHttpClient(string server, 
            Microsoft.Extensions.Logging.ILogger<CustomHttpClient> logger) : base(logger)
        {
            _server = server;
            _locker = new object();
            _httpClient = new HttpClient();
            _logger = logger;
        }

        /// <summary>
        /// The client wraps the caller's handler as it is. A later certificate method discards that
        /// handler and builds an HttpClientHandler instead.
        /// </summary>
        public CustomHttpClient(string server, 
            HttpMessageHandler handler, 
            Microsoft.Extensions.Logging.ILogger<CustomHttpClient> logger) : base(logger)
        {
            _server = server;
            _locker = new object();
            _httpClient = new HttpClient(handler);
            _logger = logger;
        }

        /// <summary>
        /// Builds the handler from the given flags and stores them, so a later rebuild keeps the
        /// same proxy, credential and pre-authentication behaviour.
        /// </summary>
        public CustomHttpClient(string server,
            Microsoft.Extensions.Logging.ILogger logger,
            bool preAuthenticate = false,
            bool useProxy = true,
            bool useDefaultCredentials = false,
            bool allowUntrustedCertificates = false) : base(logger)
        {
            _server = server;
            _locker = new object();
            _preAuthenticate = preAuthenticate;
            _useProxy = useProxy;
            _useDefaultCredentials = useDefaultCredentials;
            _logger = logger;

            var handler = new HttpClientHandler()
            {
                PreAuthenticate = _preAuthenticate,
                UseProxy = _useProxy,
                UseDefaultCredentials = _useDefaultCredentials
            };
            if (allowUntrustedCertificates)
            {
                handler.ClientCertificateOptions = ClientCertificateOption.Manual;
                handler.ServerCertificateCustomValidationCallback += (httpRequestMessage, cert, cetChain, policyErrors) =>
                {
                    return policyErrors == SslPolicyErrors.None;
                };
            }
            _httpClient = new HttpClient(handler);
        }

        /// <summary>
        /// Disposes the current client and builds a new one with manual client-certificate
        /// selection and the custom server-certificate callback. Headers and timeout set earlier
        /// are not copied over.
        /// </summary>
        public void AllowUntrustedCertificates()
        {
            if (DefaultSettings.IsDebugEnabled) Debug("AllowUntrustedCertificates");
            var handler = new HttpClientHandler()
            {
                PreAuthenticate = _preAuthenticate,
                UseProxy = _useProxy,
                UseDefaultCredentials = _useDefaultCredentials
            };

            handler.ClientCertificateOptions = ClientCertificateOption.Manual;
            handler.ServerCertificateCustomValidationCallback += (httpRequestMessage, cert, cetChain, policyErrors) =>
            {
                return policyErrors == SslPolicyErrors.None;
            };
            // The old client is disposed before it is replaced, so any request still running on it
            // may fail. Call this method before issuing requests.
            _httpClient.Dispose();
            _httpClient = new HttpClient(handler);
        }

        /// <summary>
        /// Rebuilds the client with a handler that has no custom certificate callback, using the
        /// stored proxy and credential flags. Earlier headers and timeout are dropped, as in
        /// AllowUntrustedCertificates.
        /// </summary>
        public void DisallowUntrustedCertificates()
        {
            if (DefaultSettings.IsDebugEnabled) Debug("DisallowUntrustedCertificates");
            var handler = new HttpClientHandler()
            {
                PreAuthenticate = _preAuthenticate,
                UseProxy = _useProxy,
                UseDefaultCredentials = _useDefaultCredentials
            };
            _httpClient.Dispose();
            _httpClient = new HttpClient(handler);
        }

        /// <summary>
        /// All the request methods follow this pattern. The request runs first, then the pending
        /// compatibility check if one is due, and the result is returned only after both succeed.
        /// </summary>
        public async Task<string> GetStringAsync(string requestUri, bool configureAwait = true, CancellationToken ct = default)
        {
            string result;
            try
            {
                result = await _httpClient.GetStringAsync(requestUri, ct).ConfigureAwait(configureAwait);
                // The check runs only after a successful request. If it throws, the generic catch
                // below logs the error, sets the flag again and rethrows, so the caller loses the
                // fetched result.
                await CheckExtensionModuleCompatibility().ConfigureAwait(configureAwait);
            }
            catch (TaskCanceledException)
            {
                // HttpClient also reports its own timeouts as TaskCanceledException, so neither a
                // timeout nor an explicit cancel raises the compatibility flag.
                Error($"GetStringAsync: requestUri={requestUri} - cancelled");
                throw;
            }
            catch (Exception e)
            {
                Error(e, $"GetStringAsync: requestUri={requestUri}");
                // Any other failure, such as a connection error or a bad status, marks the next
                // successful call to run the compatibility check.
                _isNeedToCheckExtensionModuleCompatibility = true;
                throw;
            }
            // Checked first so that the possibly large response string is formatted only when
            // debug logging is on.
            if (DefaultSettings.IsDebugEnabled) Debug($"GetStringAsync: requestUri={requestUri} - returns {result}");
            return result;
        }

        public async Task<Stream> GetStreamAsync(string requestUri, bool configureAwait = true, CancellationToken ct = default)
        {
            Stream result;
            try
            {
                result = await _httpClient.GetStreamAsync(requestUri, ct).ConfigureAwait(configureAwait);
                await CheckExtensionModuleCompatibility().ConfigureAwait(configureAwait);
            }
            catch (TaskCanceledException)
            {
                Error($"GetStreamAsync: requestUri={requestUri} - cancelled");
                throw;
            }
            catch (Exception e)
            {
                Error(e, $"GetStreamAsync: requestUri={requestUri}");
                _isNeedToCheckExtensionModuleCompatibility = true;
                throw;
            }
            // For a stream this logs the stream object's ToString text, not its contents.
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetStreamAsync)}: requestUri={requestUri} - returns {result}");
            return result;
        }

        public async Task<T> GetAsync<T>(string requestUri, bool configureAwait = true, CancellationToken ct = default)
        {
            T result;
            try
            {
                // Calls the generic GetAsync extension on HttpClient, passing the logger and
                // configureAwait through. Its errors take the same catch path as the other
                // methods.
                result = await _httpClient.GetAsync<T>(requestUri, _logger, configureAwait, ct).ConfigureAwait(configureAwait);
                await CheckExtensionModuleCompatibility().ConfigureAwait(configureAwait);
            }
            catch (TaskCanceledException)
            {
                Error($"GetAsync: requestUri={requestUri} - cancelled");
                throw;
            }
            catch (Exception e)
            {
                Error(e, $"GetAsync: requestUri={requestUri}");
                _isNeedToCheckExtensionModuleCompatibility = true;
                throw;
            }
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetAsync)}: requestUri={requestUri} - returns {result}");
            return result;
        }

        public async Task<HttpResponseMessage> GetAsync(string requestUri, bool configureAwait = true, CancellationToken ct = default)
        {
            HttpResponseMessage result;
            try
            {
                result = await _httpClient.GetAsync(requestUri, ct).ConfigureAwait(configureAwait);
                await CheckExtensionModuleCompatibility().ConfigureAwait(configureAwait);
            }
            catch (TaskCanceledException)
            {
                Error($"GetAsync: requestUri={requestUri} - cancelled");
                throw;
            }
            catch (Exception e)
            {
                Error(e, $"GetAsync: requestUri={requestUri}");
                _isNeedToCheckExtensionModuleCompatibility = true;
                throw;
            }
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetAsync)}: requestUri={requestUri} - returns {result}");
            return result;
        }

        public async Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, bool configureAwait = true, CancellationToken ct = default)
        {
            HttpResponseMessage result;
            try
            {
                result = await _httpClient.PostAsync(requestUri, content, ct).ConfigureAwait(configureAwait);
                await CheckExtensionModuleCompatibility().ConfigureAwait(configureAwait);
            }
            catch (TaskCanceledException)
            {
                Error($"PostAsync: requestUri={requestUri} - cancelled");
                throw;
            }
            catch (Exception e)
            {
                Error(e, $"PostAsync: requestUri={requestUri}");
                _isNeedToCheckExtensionModuleCompatibility = true;
                throw;
            }
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(PostAsync)}: requestUri={requestUri} - returns {result}");
            return result;
        }

        public async Task<T> PostAsync<T>(string requestUri, bool configureAwait = true, CancellationToken ct = default)
        {
            // Sends the POST with null content and relies on the overload below for logging and
            // the compatibility check.
            return await PostAsync<T>(requestUri, null, configureAwait, ct).ConfigureAwait(configureAwait);
        }

        public async Task<T> PostAsync<T>(string requestUri, HttpContent content, bool configureAwait = true, CancellationToken ct = default)
        {
            T result;
            try
            {
                result = await _httpClient.PostAsync<T>(requestUri, content, configureAwait, ct).ConfigureAwait(configureAwait);
                await CheckExtensionModuleCompatibility().ConfigureAwait(configureAwait);
            }
            catch (TaskCanceledException)
            {
                Error($"PostAsync: requestUri={requestUri} - cancelled");
                throw;
            }
            catch (Exception e)
            {
                Error(e, $"PostAsync: requestUri={requestUri}");
                _isNeedToCheckExtensionModuleCompatibility = true;
                throw;
            }
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(PostAsync)}: requestUri={requestUri} - returns {result}");
            return result;
        }

        public async Task<HttpResponseMessage> DeleteAsync(string requestUri, bool configureAwait = true, CancellationToken ct = default)
        {
            HttpResponseMessage result;
            try
            {
                result = await _httpClient.DeleteAsync(requestUri, ct).ConfigureAwait(configureAwait);
                await CheckExtensionModuleCompatibility().ConfigureAwait(configureAwait);
            }
            catch (TaskCanceledException)
            {
                Error($"DeleteAsync: requestUri={requestUri} - cancelled");
                throw;
            }
            catch (Exception e)
            {
                Error(e, $"DeleteAsync: requestUri={requestUri}");
                _isNeedToCheckExtensionModuleCompatibility = true;
                throw;
            }
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(DeleteAsync)}: requestUri={requestUri} - returns {result}");
            return result;
        }

        public void Dispose()
        {
            // Disposes only the current HttpClient. A handler given to the constructor is disposed
            // along with it, because HttpClient owns its handler by default.
            _httpClient.Dispose();
        }

        /// <summary>
        /// Runs at most once for each time the flag is raised. The flag is cleared before any
        /// handler is awaited, so failures during the check set it again for a later attempt.
        /// </summary>
        private async Task CheckExtensionModuleCompatibility()
        {
            // A lock cannot contain an await, so only the flag test-and-clear happens inside it.
            // The handlers are awaited after the lock is released.
            lock (_locker)
            {
                if (IsNeedToCheckExtensionModuleCompatibility)
                {
                    IsNeedToCheckExtensionModuleCompatibility = false;
                }
                else return;
            }
            // Both handlers must be subscribed. If either is missing, the flag has already been
            // cleared and the check ends without doing anything.
            if (ExtensionModuleIncompatible != null && ExtensionModuleHasUpdate != null)
            {
                // Example: incompatible returns true and has-update returns true, so ForcedUpdate
                // fires. If incompatible returns false, the update handler is never called.
                if (await ExtensionModuleIncompatible(_server))
                {
                    if (await ExtensionModuleHasUpdate(_server))
                        ForcedUpdate?.Invoke();
                }
            }
        }
    }
}
