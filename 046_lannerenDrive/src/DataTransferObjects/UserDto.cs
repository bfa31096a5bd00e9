/*
 * Holds a signed-in user's identity, database, inbox handle, update information and admin flag as
 * a record with value equality. It has no parameterless constructor, so every value must be given
 * when it is created.
 */
using System;

namespace lanneren.Drive.DataTransferObjects
{
    public record UserDto
    {
        public string Login { get; set; }
        public string UserSysName { get; set; }
        public string UserDescription { get; set; }
        public string DatabaseGuid { get; set; }
        public string DatabaseName { get; set; }
        public string InboxHandle { get; set; }
        public string Version { get; set; }
        public long UpdateLength { get; set; }
        public bool IsAdmin { get; set; }
        public string ExtensionVersion { get; set; }
        public string Key { get; set; }

        /// <summary>
        /// The userHandle argument is stored in Key. The parameters also come in a different order
        /// from the properties, with userHandle and isAdmin before databaseGuid, so positional
        /// calls must follow this signature.
        /// </summary>
        public UserDto(string login, string userSysName, string userDescription, string userHandle, bool isAdmin, string databaseGuid, string databaseName, string inboxHandle, string version, long updateLength, string extensionVersion)
        {
            Login = login;
            UserSysName = userSysName;
            UserDescription = userDescription;
            Key = userHandle;
            IsAdmin = isAdmin;
            DatabaseGuid = databaseGuid;
            DatabaseName = databaseName;
            InboxHandle = inboxHandle;
            Version = version;
            UpdateLength = updateLength;
            ExtensionVersion = extensionVersion;
        }
    }
}
