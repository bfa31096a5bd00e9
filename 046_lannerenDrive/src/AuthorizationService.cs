/*
 * Obtains and holds one access token per server, in a dictionary guarded by a lock. AuthorizeAsync
 * calls CheckLordaBexAsync and then posts a client_credentials grant with Basic login:password to
 * server + "/token". AuthorizeWithRefreshTokenAsync posts a refresh_token grant with the refresh
 * token saved for that login. On a successful reply both methods store the token and raise
 * GotAccessToken (first token for the server) or AccessTokenUpdated (replacement); the constructor
 * subscribes AccessTokenUpdated to push the new token into SignalR. They also register an expiry
 * observer whose callback runs ReAuthorizeAsync, set a Bearer header, and then check the user DTO
 * and the extension module version before returning Success.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.CustomHttp;
using lanneren.Drive.Logging;
using lanneren.Drive.Model.LordaBex;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace lanneren.Drive
{
    /// <summary>
    /// Класс, обеспечивающий авторизацию пользователей на удаленных серверах.
    /// </summary>
    public class AuthorizationService : Loggable
    {
		/// <summary>
		/// Guards every access to _accessTokens. GotAccessToken and AccessTokenUpdated are raised
		/// while this lock is held, so their handlers run inside it.
		/// </summary>
		private object _locker;
		/// <summary>
		/// Maps each server to its current access token. The presence of a key is what
		/// IsAnyUserAuthorized tests; IsUserAuthorized also requires a non-empty value.
		/// </summary>
		private Dictionary<string, string> _accessTokens;
        private readonly HttpConnectionService _httpConnectionService;
        private readonly RefreshTokenManager _refreshTokenManager;
        private readonly AccessTokenExpirationObservingService _accessTokenExpirationObservingService;
        private readonly UserDtoManager _userDtoManager;
        private readonly ExtensionModuleCompatibilityChecker _extensionModuleCompatibilityChecker;
        private readonly SignalRConnectionService _signalRConnectionService;
        private readonly IMediator _mediator;

        public AuthorizationService(HttpConnectionService httpConnectionService, RefreshTokenManager refreshTokenManager, AccessTokenExpirationObservingService accessTokenExpirationObservingService, 
            UserDtoManager userDtoManager, ExtensionModuleCompatibilityChecker extensionModuleCompatibilityChecker, SignalRConnectionService signalRConnectionService, IMediator mediator, ILogger<AuthorizationService> logger) : base(logger)
        {
            _locker = new object();
            _accessTokens = new Dictionary<string, string>();
            _httpConnectionService = httpConnectionService;
            _refreshTokenManager = refreshTokenManager;
            _accessTokenExpirationObservingService = accessTokenExpirationObservingService;
            _userDtoManager = userDtoManager;
            _extensionModuleCompatibilityChecker = extensionModuleCompatibilityChecker;
            _signalRConnectionService = signalRConnectionService;
            _mediator = mediator;

            // The handler is an async lambda bound to a void delegate: Invoke returns at its first
            // await, so the SignalR token update finishes after the code that raised the event has
            // moved on.
            AccessTokenUpdated += async (server, accessToken) =>
            {
                await _signalRConnectionService.UpdateAccessToken(server, accessToken, false).ConfigureAwait(false);
            };
        }

        public delegate void GotAccessTokenEventHandler(string server, string accessToken);
        /// <summary>
        /// Raised only when the server had no stored token before this authorization.
        /// </summary>
        public event GotAccessTokenEventHandler? GotAccessToken;

        public delegate void AccessTokenUpdatedEventHandler(string server, string accessToken);
        /// <summary>
        /// Raised when an existing token for the server is replaced.
        /// </summary>
        public event AccessTokenUpdatedEventHandler? AccessTokenUpdated;

        /// <summary>
        /// Авторизует пользователя в целевой системе.
        /// </summary>
        /// <param name="server">Сервер, в системе которого нужно авторизоваться.</param>
        /// <param name="login">Имя пользователя.</param>
        /// <param name="password">Пароль пользователя.</param>
        /// <param name="configureAwait">Вызывать ли Task с опцией ConfigureAwait.</param>
        /// <param name="ct">Токен отмены.</param>
        /// <returns></returns>
        public async Task<AuthorizationResult> AuthorizeAsync(string server, string login, string password, bool configureAwait = true, CancellationToken ct = default)
        {
            bool remoteServerAvailable = false;
            string requestUri = server + "/token";
            CustomHttpClient httpClient = _httpConnectionService.GetHttpClient(server);
            // Example: login "u" and password "p" give "u:p", which is Base64 "dTpw", sent as
            // "Basic dTpw".
            byte[] bytes = Encoding.UTF8.GetBytes(login + ":" + password);
            string base64String = Convert.ToBase64String(bytes);
            // The header goes on the client's default headers, so it also applies to the
            // CheckLordaBexAsync request below. The finally block replaces it, so the Basic
            // credentials do not stay on the client after this method returns.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", base64String);
            HttpContent content = new StringContent("grant_type=client_credentials", Encoding.UTF8);
            // CheckLordaBexAsync catches and logs its own failures, so it never stops the token
            // request that follows.
            await CheckLordaBexAsync(httpClient, server, login, password, configureAwait, ct).ConfigureAwait(configureAwait);
            bool successfullyAuthorized = false;
            AuthorizationResult result = AuthorizationResult.Success;
            string? accessToken = null;
            try
            {
                // If the post throws before a response arrives, remoteServerAvailable stays false;
                // the catch uses this to tell "no reply" from "bad reply".
                using (HttpResponseMessage response = await httpClient.PostAsync(requestUri, content, configureAwait, ct).ConfigureAwait(configureAwait))
                {
                    remoteServerAvailable = true;
                    // EnsureSuccessStatusCode throws HttpRequestException for any non-2xx status.
                    // Its message includes the status code, for example "400 (Bad Request)", and
                    // the catch blocks match on that text.
                    using (HttpResponseMessage successResponse = response.EnsureSuccessStatusCode())
                    {
                        JObject obj = await successResponse.Content.ReadAsAsync<JObject>().ConfigureAwait(configureAwait);
                        JToken? value = null;

                        string? refreshToken = null;
                        // A refresh token from the reply is saved only when none is stored yet for
                        // this login. Before saving, DeleteRefresTokens is called for the server.
                        if (string.IsNullOrEmpty(_refreshTokenManager.GetRefreshToken(server, login)))
                        {
                            if (obj.TryGetValue("refresh_token", out value) && value is not null)
                            {
                                _refreshTokenManager.DeleteRefresTokens(server);
                                refreshToken = value.ToString();
                                _refreshTokenManager.SetRefreshToken(server, login, refreshToken);
                            }
                        }
                        if (obj.TryGetValue("access_token", out value) && value is not null)
                        {
                            accessToken = value.ToString();
                            // Checking and writing the entry under one lock keeps two concurrent
                            // authorizations for the same server from both calling Add, which
                            // would throw on the duplicate key.
                            lock (_locker)
                            {
                                if (!_accessTokens.ContainsKey(server))
                                {
                                    _accessTokens.Add(server, accessToken);
                                    GotAccessToken?.Invoke(server, accessToken);
                                }
                                else
                                {
                                    _accessTokens[server] = accessToken;
                                    AccessTokenUpdated?.Invoke(server, accessToken);
                                }
                            }
                        }
                        // The expiry observer is registered whenever a refresh token is stored for
                        // this login, whether saved by this call or earlier.
                        if (obj.TryGetValue("expires_in", out value) && value is not null && !string.IsNullOrEmpty(_refreshTokenManager.GetRefreshToken(server, login)))
                        {
                            // The JToken is cast to int, so expires_in 3600 hands 3600 seconds to
                            // the observer. A non-numeric value throws here, and the catch block
                            // then classifies that exception like any other.
                            int expSeconds = (int)value;
                            // The callback is an async lambda used as an Action. The observer gets
                            // no Task for ReAuthorizeAsync, which always runs with configureAwait
                            // false and no cancellation token.
                            _accessTokenExpirationObservingService.Add(server, expSeconds, async () =>
                            {
                                await ReAuthorizeAsync(server, login, false).ConfigureAwait(false);
                            });
                        }
                    }
                }
                // This line is reached only when nothing above threw; a 2xx reply without
                // access_token still counts as success, with accessToken left null.
                successfullyAuthorized = true;
            }
            catch (TaskCanceledException)
            {
                result = AuthorizationResult.ServerNotAvailable;
            }
            catch (Exception e)
            {
                string msg = "Не удалось авторизоваться в системе: ";
                // The failure is classified by message text. "SSL" is tested first at any stage;
                // with a response received, "400" means wrong login or password; with no response,
                // the server is reported as not available.
                if (e.Message.Contains("SSL"))
                {
                    result = AuthorizationResult.UntrustableCertificate;
                    msg += "недоверенный сертификат";
                }
                else if (remoteServerAvailable)
                {
                    if (e.Message.Contains("400"))
                    {
                        result = AuthorizationResult.WrongLoginOrPassword;
                        msg += "неверное имя пользователя или пароль";
                    }
                    else
                    {
                        Debug(e, $"{nameof(AuthorizeAsync)}: server={server}, login={login} - returns {AuthorizationResult.InvalidServer}");
                        // Any other failure after a response returns InvalidServer straight away
                        // with only a debug log. The finally block still runs and clears the
                        // Authorization header.
                        return AuthorizationResult.InvalidServer;
                    }
                }
                else
                {
                    result = AuthorizationResult.ServerNotAvailable;
                    msg += "удаленный сервер не отвечает";
                }

                Error(e, $"{nameof(AuthorizeAsync)}: server={server}, login={login} - {msg}");
            }
            finally
            {
                // After a success the client carries "Bearer <access token>"; after any failure it
                // carries no Authorization header.
                if (successfullyAuthorized)
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                else
                    httpClient.DefaultRequestHeaders.Authorization = null;
            }

            if (!successfullyAuthorized)
            {
                Warn($"{nameof(AuthorizeAsync)}: server={server}, login={login} - returns {result}");
                return result;
            }
            // A null user DTO is taken to mean the server lacks the extension module. The header
            // is cleared and the server's token is dropped from the map, so IsUserAuthorized then
            // returns false for it.
            if (await _userDtoManager.GetUserDtoAsync(server, configureAwait, ct).ConfigureAwait(configureAwait) is null)
            {
                if (DefaultSettings.IsDebugEnabled)
                    Debug($"{nameof(AuthorizeAsync)}: server={server}, login={login} - похоже, на сервере нет модуля Tdms.Agent.Extension, returns {AuthorizationResult.ModuleNotFound}");

                httpClient.DefaultRequestHeaders.Authorization = null;
				lock (_locker)
				{
					_accessTokens.Remove(server);
				}
				return AuthorizationResult.ModuleNotFound;
            }
            // With a supported version neither check applies and Success is returned. With an
            // unsupported version the result is UpdateAvailable when an update is allowed,
            // otherwise ModuleIncompatible; in both cases the stored token and the Bearer header
            // stay in place.
            if (!await _extensionModuleCompatibilityChecker.IsAllowedExtensionVersionAsync(server, false, configureAwait, ct).ConfigureAwait(configureAwait))
            {
                if (await _extensionModuleCompatibilityChecker.IsAllowedExtensionVersionToUpdateAsync(server, false, configureAwait, ct).ConfigureAwait(configureAwait))
                {
                    if (DefaultSettings.IsDebugEnabled)
                        Debug($"{nameof(AuthorizeAsync)}: server={server}, login={login} - update available, returns {AuthorizationResult.UpdateAvailable}");

                    return AuthorizationResult.UpdateAvailable;
                }

                if (DefaultSettings.IsDebugEnabled)
                    Debug($"{nameof(AuthorizeAsync)}: server={server}, login={login} - incompatible Tmds.Agent.Extension version, returns {AuthorizationResult.ModuleIncompatible}");

                return AuthorizationResult.ModuleIncompatible;
            }
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(AuthorizeAsync)}: server={server}, login={login} - returns {AuthorizationResult.Success}");

            return AuthorizationResult.Success;
        }

        /// <summary>
        /// Авторизует пользователя в целевой системе с помощью ранее сохраненного токена обновления доступа.
        /// </summary>
        /// <param name="server">Сервер, в системе которого нужно авторизоваться.</param>
        /// <param name="login">Имя пользователя.</param>
        /// <param name="configureAwait">Вызывать ли Task с опцией ConfigureAwait.</param>
        /// <param name="ct">Токен отмены.</param>
        /// <returns></returns>
        public async Task<AuthorizationResult> AuthorizeWithRefreshTokenAsync(string server, string login, bool configureAwait = true, CancellationToken ct = default)
        {
            bool remoteServerAvailable = false;
            // With no refresh token saved for this login, AccessTokenExpired is returned before
            // any request is sent.
            string? refreshToken = _refreshTokenManager.GetRefreshToken(server, login);
            if (string.IsNullOrEmpty(refreshToken))
            {
                Warn($"{nameof(AuthorizeWithRefreshTokenAsync)}: server={server}, login={login} - refreshToken is null or empty, returns {AuthorizationResult.AccessTokenExpired}");
                return AuthorizationResult.AccessTokenExpired;
            }
            string requestUri = server + "/token";
            CustomHttpClient httpClient = _httpConnectionService.GetHttpClient(server);
            // The refresh token is sent twice: as a Bearer header and in the request body.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", refreshToken);
            // The body is sent as the literal string, for example
            // "grant_type=refresh_token&refresh_token=abc"; the token is not URL-encoded.
            HttpContent content = new StringContent($"grant_type=refresh_token&refresh_token={refreshToken}",
            Encoding.UTF8);
            bool successfullyAuthorized = false;
            AuthorizationResult result = AuthorizationResult.Success;
            string? accessToken = null;
            try
            {
                using (HttpResponseMessage response = await httpClient.PostAsync(requestUri, content, configureAwait, ct).ConfigureAwait(configureAwait))
                {
                    remoteServerAvailable = true;
                    using (HttpResponseMessage successResponse = response.EnsureSuccessStatusCode())
                    {
                        JObject obj = await successResponse.Content.ReadAsAsync<JObject>().ConfigureAwait(configureAwait);
                        JToken? value = null;
                        if (obj.TryGetValue("access_token", out value) && value is not null)
                        {
                            accessToken = value.ToString();
                            lock (_locker)
                            {
                                if (!_accessTokens.ContainsKey(server))
                                {
                                    _accessTokens.Add(server, accessToken);
                                    GotAccessToken?.Invoke(server, accessToken);
                                }
                                else
                                {
                                    _accessTokens[server] = accessToken;
                                    AccessTokenUpdated?.Invoke(server, accessToken);
                                }
                            }
                        }
                        // Here the expiry observer is registered whenever expires_in is present,
                        // without checking for a stored refresh token.
                        if (obj.TryGetValue("expires_in", out value) && value is not null)
                        {
                            int expSeconds = (int)value;
                            _accessTokenExpirationObservingService.Add(server, expSeconds, async () =>
                            {
                                await ReAuthorizeAsync(server, login, false).ConfigureAwait(false);
                            });
                        }
                    }
                }
                successfullyAuthorized = true;
            }
            catch (TaskCanceledException)
            {
                result = AuthorizationResult.ServerNotAvailable;
            }
            catch (Exception e)
            {
                string msg = "Не удалось авторизоваться в системе: ";
                if (e.Message.Contains("SSL"))
                {
                    result = AuthorizationResult.UntrustableCertificate;
                    msg += "недоверенный сертификат";
                }
                else if (remoteServerAvailable)
                {
                    // After a response, a message containing "400" means the refresh token was
                    // rejected. It is deleted for this login, so the next call returns
                    // AccessTokenExpired before any request.
                    if (e.Message.Contains("400"))
                    {
                        result = AuthorizationResult.AccessTokenExpired;
                        _refreshTokenManager.DeleteRefresToken(server, login);
                        msg += "токен доступа недействителен. Необходима повторная авторизация";
                    }
                    else
                    {
                        // Any other failure after a response returns InvalidServer immediately,
                        // and the finally block still clears the header.
                        Debug(e, $"{nameof(AuthorizeWithRefreshTokenAsync)}: server={server}, login={login} - refreshToken is null or empty, returns {AuthorizationResult.InvalidServer}");
                        return AuthorizationResult.InvalidServer;
                    }
                }
                else
                {
                    result = AuthorizationResult.ServerNotAvailable;
                    msg += "удаленный сервер не отвечает";
                }

                Error(e, $"{nameof(AuthorizeWithRefreshTokenAsync)}: server={server}, login={login} - {msg}");
            }
            finally
            {
                if (successfullyAuthorized)
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                else
                    httpClient.DefaultRequestHeaders.Authorization = null;
            }

            if (!successfullyAuthorized)
            {
                Warn($"{nameof(AuthorizeWithRefreshTokenAsync)}: server={server}, login={login} - returns {result}");
                return result;
            }
            // The checks from here on are the same as in AuthorizeAsync: no user DTO gives
            // ModuleNotFound and drops the token, and an unsupported version gives UpdateAvailable
            // or ModuleIncompatible.
            if (await _userDtoManager.GetUserDtoAsync(server, configureAwait, ct).ConfigureAwait(configureAwait) is null)
            {
                if (DefaultSettings.IsDebugEnabled)
                    Debug($"{nameof(AuthorizeWithRefreshTokenAsync)}: server={server}, login={login} - похоже, на сервере нет модуля Tdms.Agent.Extension, returns {AuthorizationResult.ModuleNotFound}");

                httpClient.DefaultRequestHeaders.Authorization = null;
                lock (_locker)
                {
                    _accessTokens.Remove(server);
                }
                return AuthorizationResult.ModuleNotFound;
            }
            if (!await _extensionModuleCompatibilityChecker.IsAllowedExtensionVersionAsync(server, false, configureAwait, ct).ConfigureAwait(configureAwait))
            {
                if (await _extensionModuleCompatibilityChecker.IsAllowedExtensionVersionToUpdateAsync(server, false, configureAwait, ct).ConfigureAwait(configureAwait))
                {
                    if (DefaultSettings.IsDebugEnabled)
                        Debug($"{nameof(AuthorizeWithRefreshTokenAsync)}: server={server}, login={login} - update available, returns {AuthorizationResult.UpdateAvailable}");

                    return AuthorizationResult.UpdateAvailable;
                }

                if (DefaultSettings.IsDebugEnabled)
                    Debug($"{nameof(AuthorizeWithRefreshTokenAsync)}: server={server}, login={login} - incompatible Tmds.Agent.Extension version, returns {AuthorizationResult.ModuleIncompatible}");

                return AuthorizationResult.ModuleIncompatible;
            }
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(AuthorizeWithRefreshTokenAsync)}: server={server}, login={login} - returns {AuthorizationResult.Success}");

            return AuthorizationResult.Success;
        }

        /// <summary>
        /// Runs from the expiry observer's callback. SignalR is disconnected before the refresh and
        /// connected again afterwards with whatever token is stored then.
        /// </summary>
        private async Task ReAuthorizeAsync(string server, string login, bool configureAwait = true, CancellationToken ct = default)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(ReAuthorizeAsync)}: server={server}, login={login}");

            // отключаем SignalR
            await _signalRConnectionService.DisconnectAsync(server, configureAwait, ct).ConfigureAwait(configureAwait);

            // авторизуем
            await AuthorizeWithRefreshTokenAsync(server, login, configureAwait, ct).ConfigureAwait(configureAwait);
            // The AuthorizationResult is not checked: UpdateAccessTokenCommand is sent whatever
            // the refresh returned.
            await _mediator.Send(new UpdateAccessTokenCommand(server), ct).ConfigureAwait(configureAwait);
            // Reconnection depends only on whether the map holds a token now. A failed refresh
            // leaves any earlier entry in place, and ModuleNotFound removes it, which skips the
            // reconnect.
            string? accessToken = GetAccessToken(server);
            if (accessToken is null)
                return;

            // подключаем SignalR
            await _signalRConnectionService.ConnectAsync(server, accessToken, configureAwait, ct).ConfigureAwait(configureAwait);
        }

        /// <summary>
        /// Returns null when the server has no entry. The debug log prints "***" instead of the
        /// token.
        /// </summary>
        public string? GetAccessToken(string server)
        {
			string? accessToken = null;

			lock (_locker)
			{
				if (_accessTokens.ContainsKey(server))
					accessToken = _accessTokens[server];
			}

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetAccessToken)}: server={server} - returns {(accessToken is null ? "null" : "***")}");

            return accessToken;
        }

        public bool IsUserAuthorized(string server)
        {
			bool result;
			lock (_locker)
			{
				// An entry holding an empty string counts as not authorized.
				result = _accessTokens.ContainsKey(server) && !string.IsNullOrEmpty(_accessTokens[server]);
			}

            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(IsUserAuthorized)}: server={server} - returns {result}");

            return result;
        }

        /// <summary>
        /// Removes the stored token and stops the server's expiry observer. The saved refresh token
        /// and the client's Authorization header are not changed here.
        /// </summary>
        public void DeleteAccessToken(string server)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(DeleteAccessToken)}: server={server}");

            lock (_locker)
            {
				if (_accessTokens.ContainsKey(server))
					_ = _accessTokens.Remove(server);
			}
			_accessTokenExpirationObservingService.Remove(server);
        }

        /// <summary>
        /// Проверяет, что в системе есть пользователи, авторизованные в каком-либо удаленном приложении.
        /// </summary>
        public bool IsAnyUserAuthorized()
        {
			lock (_locker)
			{
                // Any entry counts, without the empty-string check IsUserAuthorized applies.
                return _accessTokens.Any();
			}
        }

        /// <summary>
        /// Выполняет авторизацию в модуле-расширении lanneren LordaBex.
        /// </summary>
        /// <param name="httpClient">Клиент HTTP.</param>
        /// <param name="server">Сервер, в системе которого нужно авторизоваться.</param>
        /// <param name="login">Имя пользователя.</param>
        /// <param name="password">Пароль пользователя.</param>
        /// <param name="configureAwait">Вызывать ли Task с опцией ConfigureAwait.</param>
        /// <param name="ct">Токен отмены.</param>
        private async Task CheckLordaBexAsync(CustomHttpClient httpClient, string server, string login, string password, bool configureAwait = true, CancellationToken ct = default)
        {
            // Unlike the other debug calls in this class, this one does not check
            // DefaultSettings.IsDebugEnabled.
            Debug($"{nameof(CheckLordaBexAsync)}: server={server}, login={login}");

            var requestDto = new NpAuthRequestDTO()
            {
                Login = login,
                Password = password
            };
            NpCombinedResponseDTO? responseDto;
            try
            {
                // The credentials are sent as a URL-encoded form with the fields Login and
                // Password.
                var formVariables = new List<KeyValuePair<string?, string?>>(2)
                {
                    new KeyValuePair<string?, string?>("Login", requestDto.Login),
                    new KeyValuePair<string?, string?>("Password", requestDto.Password)
                };
				using (var content = new FormUrlEncodedContent(formVariables))
				{
                    // The request goes to the passport authorize path on the same server, using
                    // the client whose default header at this point is the Basic one set by
                    // AuthorizeAsync.
                    responseDto = await httpClient.PostAsync<NpCombinedResponseDTO>(server + "/api/lanneren/data/v1/passport/authorize", content, configureAwait, ct).ConfigureAwait(configureAwait);
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, so AuthorizeAsync continues with the token
                // request.
                Error(e, $"{nameof(CheckLordaBexAsync)}: server={server}, login={login}");
            }
        }
    }
}
