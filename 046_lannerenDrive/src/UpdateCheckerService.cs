/*
 * Checks a server for a newer application version and downloads the installer. CheckForUpdate asks
 * UserDtoManager for the server's user data, reads its ExtensionVersion, and raises
 * OnUpdateAvailable when that version is higher than the one passed in. GetUpdate streams the
 * installer through ByteReceiverService into a new folder under the temp path and returns the file
 * path.
 */
using lanneren.Drive.Configuration;
using lanneren.Drive.Logging;
using System;
using System.Threading.Tasks;

namespace lanneren.Drive
{
    public class UpdateCheckerService : Loggable
    {
        private readonly UserDtoManager _userDtoManager;

        private readonly ByteReceiverService _byteReceiverService;

        /// <summary>
        /// This is invoked with no arguments, only from CheckForUpdate, and only when the server
        /// version is strictly higher; if it is null, nobody is notified.
        /// </summary>
        public Action OnUpdateAvailable { get; set; }

        #region [  CONSTRUCTORS  ]

        public UpdateCheckerService(UserDtoManager userDtoManager, ByteReceiverService byteReceiverService, Microsoft.Extensions.Logging.ILogger<UpdateCheckerService> logger)
            : base(logger)
        {
            _userDtoManager = userDtoManager;
            _byteReceiverService = byteReceiverService;
        }

        #endregion [  CONSTRUCTORS  ]

        public async Task CheckForUpdate(string server, string currentVersionText, bool configureAwait = true, System.Threading.CancellationToken ct = default)
        {
            // The user data may come from UserDtoManager's cache, so a repeat check against the
            // same server does not refetch. A failed fetch yields null, which ?. turns into a null
            // version string.
            string newVersionText = (await _userDtoManager.GetUserDtoAsync(server, configureAwait, ct).ConfigureAwait(configureAwait))?.ExtensionVersion;

            if (string.IsNullOrEmpty(newVersionText))
            {
                if (DefaultSettings.IsDebugEnabled) Debug($"CheckForUpdate: server={server}, currentVersionText={currentVersionText} - no server version");
                return;
            }

            // Version parses the text numerically, so a malformed string on either side throws
            // here. Comparison goes component by component, so 1.10.0 is higher than 1.9.3.
            var currentVersion = new Version(currentVersionText);
            var newVersion = new Version(newVersionText);

            if (newVersion > currentVersion)
            {
                if (DefaultSettings.IsDebugEnabled) Debug($"CheckForUpdate: server={server}, currentVersionText={currentVersionText} - update available");
                OnUpdateAvailable?.Invoke();
            }
            else
            {
                if (DefaultSettings.IsDebugEnabled) Debug($"CheckForUpdate: server={server}, currentVersionText={currentVersionText} - no updates available");
            }
        }

        public async Task<string> GetUpdate(IProgress<long> progress, bool configureAwait = true, System.Threading.CancellationToken ct = default)
        {
            var guid = Guid.NewGuid().ToString();

            DefaultSettings.UpdateGuid = guid;

            var dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), guid);

            if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);

            var fileName = System.IO.Path.Combine(dir, $"lanneren.Setup.exe");

            // FileMode.Create overwrites any existing file. The using block closes the stream
            // before the path is returned. If the download throws, the partial file stays and the
            // exception propagates.
            using (var fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
            { 
                await _byteReceiverService.DownloadAsync(DefaultSettings.ServerUrl, DefaultSettings.ServerUrl + "/api/nanodisk/data/v1/app", fs, progress, configureAwait, ct).ConfigureAwait(configureAwait);
            }

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetUpdate)}: progress={progress} - returns {fileName}");

            return fileName;
        }
    }
}
