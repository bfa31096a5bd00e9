/*
 * Packs a drive's seven descriptor strings into one string with ToRegistryString and rebuilds them
 * with the string constructor. The field order is fixed: DbGuid, UserSysId, Server, Login,
 * DriveLetter, ProjectGuid, ProjectDescription. Check a stored value with IsValidString before
 * passing it to the string constructor.
 */
using System;

namespace lanneren.Drive
{
    public class DriveItemInfo
    {
        private const char _SPLITTER = '\u00A0';

        public string DbGuid          { get; set; }
        public string UserSysId       { get; set; }
        public string Server          { get; set; }
        public string Login           { get; set; }
        public string DriveLetter     { get; set; }
        public string ProjectGuid     { get; set; }
        public string ProjectDescription { get; set; }

        /// <summary>
        /// Indexes split[0] through split[6] without a length check, so fewer than six separators
        /// throw IndexOutOfRangeException. With more parts, only the first seven are read.
        /// </summary>
        public DriveItemInfo(string s)
        {
            var split = s.Split(_SPLITTER);

            DbGuid          = split[0];
            UserSysId       = split[1];
            Server          = split[2];
            Login           = split[3];
            DriveLetter     = split[4];
            ProjectGuid     = split[5];
            ProjectDescription = split[6];
        }

        public DriveItemInfo(string dbGuid, string userSysId, string server, string login, string driveLetter, string projectGuid, string projectDescription)
        {
            DbGuid          = dbGuid;
            UserSysId       = userSysId;
            Server          = server;
            Login           = login;
            DriveLetter     = driveLetter;
            ProjectGuid     = projectGuid;
            ProjectDescription = projectDescription;
        }

        /// <summary>
        /// Returns true only for exactly six separators, so a separator inside any field makes the
        /// string invalid. Empty fields still count: six separators alone give seven empty parts
        /// and pass.
        /// </summary>
        public static bool IsValidString(string s)
        {
            var split = s.Split(_SPLITTER);

            return split.Length == 7;
        }

        /// <summary>
        /// A null property becomes an empty segment, so after a round trip through the string
        /// constructor it reads back as an empty string, not null.
        /// </summary>
        public string ToRegistryString()
        {
            return $"{DbGuid}{_SPLITTER}"       +
                   $"{UserSysId}{_SPLITTER}"       +
                   $"{Server}{_SPLITTER}"       +
                   $"{Login}{_SPLITTER}"        +
                   $"{DriveLetter}{_SPLITTER}"  +
                   $"{ProjectGuid}{_SPLITTER}"  +
                   $"{ProjectDescription}";
        }
    }
}
