/*
 * Decides whether the extension version reported for a server fits this program's own assembly
 * version. The assembly version is read once in the constructor. Each check fetches the user data
 * for the server through UserDtoManager, optionally dropping its entry first, and compares the two
 * values with System.Version.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;

namespace lanneren.Drive
{
    public class ExtensionModuleCompatibilityChecker : Loggable
    {
        private readonly UserDtoManager _userDtoManager;

        public string AssemblyVersion { get; private set; }
        public Action ExtensionModuleIncompatible { get; set; }
        
        public ExtensionModuleCompatibilityChecker(UserDtoManager userDtoManager, Service service, ILogger<ExtensionModuleCompatibilityChecker> logger) : base(logger)
        {
            _userDtoManager = userDtoManager;
            // Takes the first element of the returned array as the version text. It must parse as
            // a Version, or the checks below throw.
            AssemblyVersion = service.GetAssemblyVersionAndLastWriteTime()[0];
        }

        public async Task<bool> IsAllowedExtensionVersionAsync(string server, bool isNeedToUpdateUserDto = false, bool configureAwait = true, CancellationToken ct = default)
        {
            // configureAwait is used both here and inside GetUserDto, so a caller on a UI context
            // can keep or leave that context throughout.
            var userDto = await GetUserDto(server, isNeedToUpdateUserDto, configureAwait, ct).ConfigureAwait(configureAwait);
            var extensionVersionText = userDto?.ExtensionVersion;
            var result = false;
            if (!string.IsNullOrEmpty(extensionVersionText))
            {
                var assemblyVersion = new Version(AssemblyVersion);
                var extensionVersion = new Version(extensionVersionText);
                result = assemblyVersion.Major == extensionVersion.Major && assemblyVersion.Minor == extensionVersion.Minor;
            }
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsAllowedExtensionVersionAsync)}: isNeedToUpdateUserDto={isNeedToUpdateUserDto}, assemblyVersion={AssemblyVersion}, extensionVersion={extensionVersionText} - returns {result}");
            return result;
        }

        public async Task<bool> IsAllowedExtensionVersionToUpdateAsync(string server, bool isNeedToUpdateUserDto = false, bool configureAwait = true, CancellationToken ct = default)
        {
            var userDto = await GetUserDto(server, isNeedToUpdateUserDto, configureAwait, ct).ConfigureAwait(configureAwait);
            var extensionVersion = userDto?.ExtensionVersion;
            // True only when the extension is strictly newer: assembly 2.3.0 against 2.4.0 gives
            // true, and equal versions give false. Missing components count as lower, so assembly
            // 2.3 against extension 2.3.0 also gives true.
            var result = !string.IsNullOrEmpty(extensionVersion) && new Version(AssemblyVersion) < new Version(extensionVersion);
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsAllowedExtensionVersionToUpdateAsync)}: isNeedToUpdateUserDto={isNeedToUpdateUserDto}, assemblyVersion={AssemblyVersion}, extensionVersion={extensionVersion} - returns {result}");
            return result;
        }

        private async Task<DataTransferObjects.UserDto> GetUserDto(string server, bool isNeedToUpdateUserDto, bool configureAwait = true, CancellationToken ct = default)
        {
            // When a refresh is asked for, the server's entry is removed from the UserDtoManager
            // before the lookup, so the stored entry is not reused.
            if (isNeedToUpdateUserDto) _userDtoManager.Remove(server);
            return await _userDtoManager.GetUserDtoAsync(server, configureAwait, ct).ConfigureAwait(configureAwait);
        }
    }
}
