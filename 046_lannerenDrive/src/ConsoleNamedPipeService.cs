/*
 * Holds the services used by a console named-pipe endpoint, together with a cancellation source
 * that Stop cancels and Dispose releases. UpdateDriveLettersInRegistry rebuilds the Explorer
 * context-menu AppliesTo conditions from the current drive items and stores the joined drive
 * letters in settings.
 */
using lanneren.Drive;
using lanneren.Drive.Logging;
using System.IO;
using System.IO.Pipes;
using lanneren.Drive.DataTransferObjects;
using System.Threading;

namespace lanneren.Drive
{
    public class ConsoleNamedPipeService : Loggable
    {
        const char _NEWLINE = '\u00A0';
        const string _pipeName = "lannerenConsole";
        const int _numOfPipes = 1;
        const int _bufferSize = 256;

        /// <summary>
        /// Created once in the constructor; Stop must come before Dispose, because
        /// CancellationTokenSource.Cancel throws ObjectDisposedException after disposal.
        /// </summary>
        private CancellationTokenSource _cts;

        private readonly AuthorizationService _authorizationService;
        private readonly UserDtoManager _userDtoManager;
        private readonly RefreshTokenManager _refreshTokenManager;
        private readonly RootManager _rootManager;
        private readonly DriveItemsManager _driveItemsManager;
        private readonly RecentAuthenticationService _recentAuthenticationService;

        public ConsoleNamedPipeService(AuthorizationService authorizationService
            , UserDtoManager userDtoManager
            , RefreshTokenManager refreshTokenManager
            , RootManager rootManager
            , DriveItemsManager driveItemsManager
            , RecentAuthenticationService recentAuthenticationService
            , Microsoft.Extensions.Logging.ILogger<ConsoleNamedPipeService> logger) : base(logger)
        {
            _authorizationService = authorizationService;
            _userDtoManager = userDtoManager;
            _refreshTokenManager = refreshTokenManager;
            _rootManager = rootManager;
            _driveItemsManager = driveItemsManager;
            _recentAuthenticationService = recentAuthenticationService;

            _cts = new CancellationTokenSource();
        }

        /// <summary>
        /// Builds Windows shell AppliesTo conditions, in which "~&lt;" means "path begins with".
        /// One main condition matches items under "&lt;letter&gt;:\Документы проекта\" (project
        /// documents), and one recycle condition matches items under "&lt;letter&gt;:\Корзина\"
        /// (recycle bin).
        /// </summary>
        private void UpdateDriveLettersInRegistry()
        {
            if (DefaultSettings.IsDebugEnabled) Debug(nameof(UpdateDriveLettersInRegistry));
            string appliesToFiles = string.Empty;
            string appliesToDirectories = string.Empty;
            string driveLetters = string.Empty;
            var driveItems = _driveItemsManager.DriveItems;
            for (int i = 0; i < driveItems.Length; i++)
            {
                var d = driveItems[i];
                string driveLetter = d.DriveLetter;
                appliesToFiles = appliesToFiles + "System.ItemPathDisplay:~<\"" + driveLetter + ":\\Документы проекта\\\"";
                appliesToDirectories = appliesToDirectories + "System.ItemPathDisplay:~<\"" + driveLetter + ":\\Корзина\\\"";
                driveLetters = driveLetters + driveLetter;
                // Separators go only between entries: drives X and Y give "X;Y" and two conditions
                // joined by " OR ". With no drive items, all three strings stay empty and are
                // still written.
                if (i < driveItems.Length - 1)
                {
                    appliesToFiles += " OR ";
                    appliesToDirectories += " OR ";
                    driveLetters += ";";
                }
            }

            // The main verb and the recycle verb each get their condition for both all files (*)
            // and folders; appliesToDirectories is also written under the * key.
            RegistryHelper.WriteValue("AppliesTo", appliesToFiles, @"SOFTWARE\Classes\*\shell\lanneren");
            RegistryHelper.WriteValue("AppliesTo", appliesToFiles, @"SOFTWARE\Classes\Directory\shell\lanneren");
            RegistryHelper.WriteValue("AppliesTo", appliesToDirectories, @"SOFTWARE\Classes\*\shell\lanneren.recycle");
            RegistryHelper.WriteValue("AppliesTo", appliesToDirectories, @"SOFTWARE\Classes\Directory\shell\lanneren.recycle");

            // Saving persists the joined letters, such as "X;Y".
            DefaultSettings.DriveLetters = driveLetters;
            DefaultSettings.Save();
        }

        public void Stop()
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug("Stop");
           _cts.Cancel();
        }

        public void Dispose()
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug("Dispose");
            _cts.Dispose();
        }
    }
}
