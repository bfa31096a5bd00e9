/*
 * Decides whether a file may be uploaded to a server under that server's extension rules, which
 * are fetched once per server and cached. IsValidExtension calls Initialize on the first check for
 * a server. Initialize stores the restriction flag, whitelist and blacklist, and only then adds
 * the server to _isInitialized, which every later check reads first. If the server is offline or
 * its request fails, the server stays uninitialized: checks return false and the next check
 * fetches again. Private projects use the whitelist and public ones the blacklist.
 */
using lanneren.Drive.CustomHttp;
using lanneren.Drive.Model;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace lanneren.Drive
{
    public class ExtensionsRestrictionService
    {
        private readonly HttpConnectionService _httpConnectionService;
        private readonly ReconnectService _reconnectService;
        /// <summary>
        /// Servers whose rules were loaded successfully. The list also serves as the lock object
        /// for its own reads and writes.
        /// </summary>
        private List<string> _isInitialized;
        private Dictionary<string, bool> _hasExtensionsRestriction;
        private Dictionary<string, string[]> _freeWhiteLists;
        private Dictionary<string, string[]> _blackLists;

        public ExtensionsRestrictionService(HttpConnectionService httpConnectionService, ReconnectService reconnectService)
        {
            _httpConnectionService = httpConnectionService;
            _reconnectService = reconnectService;
            _isInitialized = new List<string>();
            _hasExtensionsRestriction = new Dictionary<string, bool>();
            _freeWhiteLists = new Dictionary<string, string[]>();
            _blackLists = new Dictionary<string, string[]>();
        }

        /// <summary>
        /// Returns false until the server's rules are loaded and true when the server has no upload
        /// restriction. Otherwise it applies the whitelist or the blacklist to the file's
        /// extension.
        /// </summary>
        public async Task<bool> IsValidExtension(string server, string fileName, bool isPrivateProject)
        {
            var initializeRequired = false;
            lock (_isInitialized)
            {
                initializeRequired = !_isInitialized.Contains(server);
            }
            if (initializeRequired)
                await Initialize(server).ConfigureAwait(false);

            // Checked again after Initialize, because Initialize returns early without marking the
            // server when it is offline or the request fails.
            var isInitialized = false;
            lock (_isInitialized)
            {
                isInitialized = _isInitialized.Contains(server);
            }
            if (!isInitialized)
                return false;

            if (!_hasExtensionsRestriction[server])
                return true;
            if (isPrivateProject)
            {
                // приватные папки
                // Пустой вайтлист запрещает заливать файлы в приватные папки
                if (!_freeWhiteLists.ContainsKey(server) || _freeWhiteLists[server].Length == 0)
                    return false;
                // The extension loses its dot and is compared by exact, case-sensitive equality
                // with the comma-split entries. For example, "report.PDF" gives "PDF", which
                // matches an entry "PDF" but not "pdf". A name without an extension gives an empty
                // string.
                return _freeWhiteLists[server].Contains(Path.GetExtension(fileName).TrimStart('.'));
            }
            else
            {
                // публичные папки
                // Если черный список пуст, то в данных папках отключено ограничение на загрузку любых файлов
                if (!_blackLists.ContainsKey(server) || _blackLists[server].Length == 0)
                    return true;
                // Uses the same matching as the whitelist, inverted: a listed extension is
                // rejected and any other is allowed.
                return !_blackLists[server].Contains(Path.GetExtension(fileName).TrimStart('.'));
            }
        }

        private async Task Initialize(string server)
        {
            if (!_reconnectService.IsOnline(server))
                return;

            var httpClient = _httpConnectionService.GetHttpClient(server);
            ExtensionsRestrictionDto extensionsRestriction = null;
            try
            {
                // Any exception is swallowed and handled like a null result, which leaves the
                // server uninitialized.
                extensionsRestriction = await httpClient.GetAsync<ExtensionsRestrictionDto>(server + "/api/nanodisk/data/v1/extensions").ConfigureAwait(false);
            }
            catch { }
            if (extensionsRestriction == null)
                return;

            lock (_hasExtensionsRestriction)
            {
                // Only the first successful load for a server is stored; a repeated load does not
                // overwrite it.
                if(!_hasExtensionsRestriction.ContainsKey(server))
                    _hasExtensionsRestriction.Add(server, extensionsRestriction.HasFileUploadRestriction);
            }
            if (!extensionsRestriction.HasFileUploadRestriction)
            {
                lock (_isInitialized)
                {
                    if (!_isInitialized.Contains(server))
                        _isInitialized.Add(server);
                }
                return;
            }

            lock (_freeWhiteLists)
            {
                // An empty or missing list string adds no entry. IsValidExtension reads that as an
                // empty whitelist (private uploads refused) or an empty blacklist (public uploads
                // allowed).
                if (!_freeWhiteLists.ContainsKey(server) && !string.IsNullOrEmpty(extensionsRestriction.FreeWhiteList))
                    _freeWhiteLists.Add(server, extensionsRestriction.FreeWhiteList.Split(','));
            }
            lock (_blackLists)
            {
                if (!_blackLists.ContainsKey(server) && !string.IsNullOrEmpty(extensionsRestriction.BlackList))
                    _blackLists.Add(server, extensionsRestriction.BlackList.Split(','));
            }
            // Marked last, so a check that finds the server here also finds its flag and lists
            // already stored.
            lock (_isInitialized)
            {
                if (!_isInitialized.Contains(server))
                    _isInitialized.Add(server);
            }
        }
    }
}
