/*
 * Keeps a set of runtime flags for each server in memory only: project selected once, avatar
 * loaded, forced offline, offline mode, forced update and new access token required. The
 * constructor adds one entry per server returned by the refresh token manager. After that, every
 * getter and setter looks an entry up by exact string match on the server, under one shared lock.
 * Getters never add entries and report false for an unknown server, while setters create the entry
 * on first use. Nothing is persisted, so the flags are lost when the process ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace lanneren.Drive
{
    /// <summary>
    /// Дополнительная информация о серверах (информация в БД СУРС не сохраняется)
    /// </summary>
    public class ServerInfoManager : Logging.Loggable
    {
        /// <summary>
        /// Used only in the constructor, to learn which servers already have stored refresh tokens.
        /// </summary>
        private readonly RefreshTokenManager _refreshTokenManager;
        /// <summary>
        /// The constructor adds one entry per tuple without checking for repeats. Lookups use
        /// FirstOrDefault, so when a server appears twice only its first entry is ever read or
        /// written.
        /// </summary>
        private List<ServerInfo> _servers;
        /// <summary>
        /// Guards every read and write of _servers, which is a plain List and relies on this lock
        /// when several threads call in.
        /// </summary>
        private object _locker;

        public ServerInfoManager(RefreshTokenManager refreshTokenManager, Microsoft.Extensions.Logging.ILogger<ServerInfoManager> logger) : base(logger)
        {
            _refreshTokenManager = refreshTokenManager;
            _locker = new object();
            _servers = new List<ServerInfo>();
            // Item1 of each tuple is used as the server key and Item2 is not used here. New
            // entries start with whatever defaults ServerInfo gives them.
            foreach (Tuple<string, string> tuple in _refreshTokenManager.GetRefreshTokens())
                _servers.Add(new ServerInfo(tuple.Item1));
        }

        /// <summary>
        /// Выбирался ли проект хотя бы один раз на сервере
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        public bool GetIsProjectSelectedOnce(string server)
        {
            bool result;
            lock (_locker)
            {
                // The lookup is an ordinal, case-sensitive == comparison, so "srv1" and "SRV1" are
                // different servers. A missing entry yields null, which ?? turns into false.
                result = _servers.FirstOrDefault(s => s.Server == server)?.IsProjectSelectedOnce ?? false;
            }
            // The debug line is written after the lock is released, so logging doesn't add to the
            // time other threads wait on _locker.
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(GetIsProjectSelectedOnce)}: server={server} - returns {result}");
            return result;
        }

        /// <summary>
        /// Устанавливает была ли подгружена информация о проекте с сервера
        /// </summary>
        /// <param name="server"></param>
        /// <param name="value"></param>
        public void SetIsProjectSelectedOnce(string server, bool value)
        {
            // Unlike the getters, the setters log before taking the lock, so the message appears
            // even if the call then waits on _locker.
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(SetIsProjectSelectedOnce)}: server={server}, value={value}");
            lock (_locker)
            {
                ServerInfo serverInfo = _servers.FirstOrDefault(s => s.Server == server);
                // Get-or-create: a server that wasn't in the starting list gets its own entry
                // here, so a later GetIsProjectSelectedOnce returns the stored value instead of
                // false. Find and insert happen under one lock, so two threads setting the same
                // new server cannot both add an entry.
                if (serverInfo == null)
                {
                    serverInfo = new ServerInfo(server);
                    serverInfo.IsProjectSelectedOnce = value;
                    _servers.Add(serverInfo);
                }
                else
                {
                    serverInfo.IsProjectSelectedOnce = value;
                }
            }
        }

        /// <summary>
        /// Загружался ли аватар пользователя
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        public bool GetIsAvatarLoaded(string server)
        {
            bool result;
            lock (_locker)
            {
                // Same rule as the other getters: an unknown server reports false and no entry is
                // created.
                result = _servers.FirstOrDefault(s => s.Server == server)?.IsAvatarLoaded ?? false;
            }
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(GetIsAvatarLoaded)}: server={server} - returns {result}");
            return result;
        }

        /// <summary>
        /// Устанавливает был ли подгружен аватар
        /// </summary>
        /// <param name="server"></param>
        /// <param name="value"></param>
        public void SetIsAvatarLoaded(string server, bool value)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(SetIsAvatarLoaded)}: server={server}, value={value}");
            lock (_locker)
            {
                ServerInfo serverInfo = _servers.FirstOrDefault(s => s.Server == server);
                // Setting false for an unknown server still adds an entry, and that entry's other
                // flags keep ServerInfo's defaults.
                if (serverInfo == null)
                {
                    serverInfo = new ServerInfo(server);
                    serverInfo.IsAvatarLoaded = value;
                    _servers.Add(serverInfo);
                }
                else
                {
                    serverInfo.IsAvatarLoaded = value;
                }
            }
        }

        /// <summary>
        /// Включён ли принудительный офлайн-режим
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        public bool GetIsForcedOffline(string server)
        {
            bool result;
            lock (_locker)
            {
                // A server with no entry is treated as not forced offline.
                result = _servers.FirstOrDefault(s => s.Server == server)?.IsForcedOffline ?? false;
            }
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(GetIsForcedOffline)}: server={server} - returns {result}");
            return result;
        }

        /// <summary>
        /// Устанавливает, включён ли принудительный офлайн-режим
        /// </summary>
        /// <param name="server"></param>
        /// <param name="value"></param>
        public void SetIsForcedOffline(string server, bool value)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(SetIsForcedOffline)}: server={server}, value={value}");
            lock (_locker)
            {
                ServerInfo serverInfo = _servers.FirstOrDefault(s => s.Server == server);
                // Only IsForcedOffline changes here. IsOfflineMode is a separate flag and is not
                // touched.
                if (serverInfo == null)
                {
                    serverInfo = new ServerInfo(server);
                    serverInfo.IsForcedOffline = value;
                    _servers.Add(serverInfo);
                }
                else
                {
                    serverInfo.IsForcedOffline = value;
                }
            }
        }

        /// <summary>
        /// Работает ли сервер в офлайн-режиме
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        public bool GetIsOfflineMode(string server)
        {
            bool result;
            lock (_locker)
            {
                // Returns false both for a server whose entry says not offline and for a server
                // with no entry, so the result alone can't tell the two apart.
                result = _servers.FirstOrDefault(s => s.Server == server)?.IsOfflineMode ?? false;
            }
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(GetIsOfflineMode)}: server={server} - returns {result}");
            return result;
        }

        /// <summary>
        /// Устанавливает, работает ли сервер в офлайн-режиме
        /// </summary>
        /// <param name="server"></param>
        /// <param name="value"></param>
        public void SetIsOfflineMode(string server, bool value)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(SetIsOfflineMode)}: server={server}, value={value}");
            lock (_locker)
            {
                ServerInfo serverInfo = _servers.FirstOrDefault(s => s.Server == server);
                // Same get-or-create step as the other setters, with find and insert under
                // _locker.
                if (serverInfo == null)
                {
                    serverInfo = new ServerInfo(server);
                    serverInfo.IsOfflineMode = value;
                    _servers.Add(serverInfo);
                }
                else
                {
                    serverInfo.IsOfflineMode = value;
                }
            }
        }

        /// <summary>
        /// Нужно ли обновиться до актуального состояния
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        public bool GetIsForcedUpdate(string server)
        {
            bool result;
            lock (_locker)
            {
                // Reading does not reset the flag. It stays true until SetIsForcedUpdate is called
                // with false.
                result = _servers.FirstOrDefault(s => s.Server == server)?.IsForcedUpdate ?? false;
            }
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(GetIsForcedUpdate)}: server={server} - returns {result}");
            return result;
        }

        /// <summary>
        /// Устанавливает, нужно ли обновиться до актуального состояния
        /// </summary>
        /// <param name="server"></param>
        /// <param name="value"></param>
        public void SetIsForcedUpdate(string server, bool value)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(SetIsForcedUpdate)}: server={server}, value={value}");
            lock (_locker)
            {
                ServerInfo serverInfo = _servers.FirstOrDefault(s => s.Server == server);
                // An entry created here for a new server keeps the flag even though that server
                // had no refresh token at start-up.
                if (serverInfo == null)
                {
                    serverInfo = new ServerInfo(server);
                    serverInfo.IsForcedUpdate = value;
                    _servers.Add(serverInfo);
                }
                else
                {
                    serverInfo.IsForcedUpdate = value;
                }
            }
        }

        /// <summary>
        /// Требуется ли получить новый токен доступа
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        public bool GetIsNewAccessTokenRequired(string server)
        {
            bool result;
            lock (_locker)
            {
                // Like GetIsForcedUpdate, reading does not clear the flag. It stays set until
                // SetIsNewAccessTokenRequired(server, false) is called.
                result = _servers.FirstOrDefault(s => s.Server == server)?.IsNewAccessTokenRequired ?? false;
            }
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(GetIsNewAccessTokenRequired)}: server={server} - returns {result}");
            return result;
        }

        /// <summary>
        /// Устанавливает, требуется ли получить новый токен доступа
        /// </summary>
        /// <param name="server"></param>
        /// <param name="value"></param>
        public void SetIsNewAccessTokenRequired(string server, bool value)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(SetIsNewAccessTokenRequired)}: server={server}, value={value}");
            lock (_locker)
            {
                ServerInfo serverInfo = _servers.FirstOrDefault(s => s.Server == server);
                // Creates the entry when needed, so a flag raised for a server first seen after
                // start-up is kept.
                if (serverInfo == null)
                {
                    serverInfo = new ServerInfo(server);
                    serverInfo.IsNewAccessTokenRequired = value;
                    _servers.Add(serverInfo);
                }
                else
                {
                    serverInfo.IsNewAccessTokenRequired = value;
                }
            }
        }
    }
}
