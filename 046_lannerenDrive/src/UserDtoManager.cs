/*
 * Caches one UserDto per server string and fetches it over HTTP on a miss. GetUserDtoAsync checks
 * the cache under _locker, releases the lock for the request, then stores a successful result and
 * raises GotUserDto. Remove evicts an entry so the next call refetches, and GetUserDtos returns a
 * snapshot of the cache.
 */
using lanneren.Drive.Models;
using lanneren.Drive.Utility.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace lanneren.Drive
{

    public class UserDtoManager : Logging.Loggable
    {
        object _locker;

        Dictionary<string, DataTransferObjects.UserDto> _userDtos;

        readonly HttpConnectionService _httpConnectionService;

        /// <summary>
        /// Raised only after a successful fetch, never on a cache hit, and outside the lock.
        /// </summary>
        public event GotUserDtoEventHandler GotUserDto;

        #region [  CONSTRUCTORS  ]

        public UserDtoManager(HttpConnectionService httpConnectionService, Microsoft.Extensions.Logging.ILogger<UserDtoManager> logger)
            : base(logger)
        {
            _locker = new object();

            _userDtos = new Dictionary<string, DataTransferObjects.UserDto>();

            _httpConnectionService = httpConnectionService;
        }

        #endregion [  CONSTRUCTORS  ]

        public async Task<DataTransferObjects.UserDto> GetUserDtoAsync(string server, bool configureAwait = true, System.Threading.CancellationToken ct = default)
        {
            lock (_locker)
            {
                if (_userDtos.ContainsKey(server))
                {
                    DataTransferObjects.UserDto result = _userDtos[server];

                    if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetUserDtoAsync)}: server={server} - returns cached value {result}");

                    return result;
                }
            }

            if (DefaultSettings.IsDebugEnabled) Debug($"GetUserDtoAsync: server={server}");

            DataTransferObjects.UserDto dto = null;

            // The request runs outside the lock because await is not allowed inside a lock, so two
            // concurrent misses for one server can both fetch.
            try
            {
                var httpClient = _httpConnectionService.GetHttpClient(server);

                dto = await httpClient.GetAsync<DataTransferObjects.UserDto>($"{server}/api/nanodisk/data/v1/user", configureAwait, ct).ConfigureAwait(configureAwait);
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, which leaves dto null. The caller gets null
                // and nothing is cached, so the next call tries again.
                Error(e, $"GetUserDtoAsync: server={server} - не удалось получить данные пользователя (UserDto)");
            }

            if (dto != null)
            {
                lock (_locker)
                {
                    // Another call may have stored this server in the meantime, so the entry is
                    // added or overwritten, and the later result wins.
                    if (!_userDtos.ContainsKey(server))
                        _userDtos.Add(server, dto);
                    else
                        _userDtos[server] = dto;
                }

                GotUserDto?.Invoke(server, dto);
            }

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetUserDtoAsync)}: server={server} - returns {dto}");

            return dto;
        }

        public void Remove(string server)
        {
            lock (_locker)
            {
                if (_userDtos.ContainsKey(server))
                {
                    if (DefaultSettings.IsDebugEnabled) Debug($"Remove: server={server} - success");
                    _userDtos.Remove(server);
                }
                else
                {
                    // Removing an absent server is not an error; it only logs a warning.
                    Warn($"Remove: server={server} - userDto not found");
                }
            }
        }

        public List<Tuple<string, DataTransferObjects.UserDto>> GetUserDtos()
        {
            // The pairs are copied under the lock so callers can iterate the list while other
            // threads change the cache.
            List<Tuple<string, DataTransferObjects.UserDto>> result = new List<Tuple<string, DataTransferObjects.UserDto>>();

            lock (_locker)
            {
                foreach (var item in _userDtos)
                    result.Add(new Tuple<string, DataTransferObjects.UserDto>(item.Key, item.Value));
            }

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetUserDtos)}: returns {result.Count} item(s)");

            return result;
        }
    }
}
