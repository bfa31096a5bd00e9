/*
 * Keeps the list of saved drive entries, which is stored as a string array in the registry. The
 * constructor loads and parses the stored value once. Add, Remove and Get then work only on that
 * in-memory list. Nothing reaches the registry until Save writes the whole list back, replacing
 * the stored value.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;

namespace lanneren.Drive
{
    public class DriveItemInfoService : Loggable
    {
        private const string _REGISTRY_KEY = "DriveItems";
        /// <summary>
        /// Never null after construction. DriveItemInfos hands out this same list, so changes made
        /// through it by outside code are saved too.
        /// </summary>
        private List<DriveItemInfo> _driveItems;
        
        public List<DriveItemInfo> DriveItemInfos => _driveItems;
        
        public DriveItemInfoService(ILogger<DriveItemInfoService> logger) : base(logger)
        {
            var rows = RegistryHelper.ReadValue<string[]>(_REGISTRY_KEY, "SOFTWARE\\Prisarix\\lanneren");
            // A missing or empty registry value gives an empty list rather than null, so later
            // calls need no null checks.
            if (rows == null || rows.Length == 0)
            {
                _driveItems = new List<DriveItemInfo>();
                return;
            }

            // Rows that fail IsValidString are dropped without a message, so one malformed entry
            // does not stop the rest from loading.
            var qDriveItemInfos = rows
                .Where(row => DriveItemInfo.IsValidString(row))
                .Select(row => new DriveItemInfo(row));
            
            if (qDriveItemInfos.Any())
                _driveItems = new List<DriveItemInfo>(qDriveItemInfos);
            else
                _driveItems = new List<DriveItemInfo>();
        }
        
        public void Add(string dbGuid, string userSysId, string server, string login, string driveLetter, string projectGuid, string projectDescription)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"Add: dbGuid={dbGuid}, userSysId={userSysId}, server={server}, login={login}, driveLetter={driveLetter}, projectGuid={projectGuid}, projectDescription={projectDescription}");
            // An entry is identified by server, login and project together. A match only gets its
            // description and drive letter updated and keeps its original dbGuid and userSysId.
            var driveItem = _driveItems.FirstOrDefault(row => row.Server == server && row.Login == login && row.ProjectGuid == projectGuid);
            if (driveItem != null)
            {
                driveItem.ProjectDescription = projectDescription;
                driveItem.DriveLetter = driveLetter;
            }
            else
            {
                _driveItems.Add(new DriveItemInfo(dbGuid, userSysId, server, login, driveLetter, projectGuid, projectDescription));
            }
        }
        
        public void Remove(string server, string projectGuid)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"Remove: server={server}, projectGuid={projectGuid}");
            // Removes every entry matching both values, so duplicates go too.
            _driveItems.RemoveAll(e => e.Server == server && e.ProjectGuid == projectGuid);
        }

        public void Remove(string server)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"Remove: server={server}");
            _driveItems.RemoveAll(e => e.Server == server);
        }

        public DriveItemInfo[] Get(string server)
        {
            // Returns a new array, but its elements are the same objects held in the list.
            return _driveItems.Where(e => e.Server == server).ToArray();
        }

        public void Save()
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"Save");
            // Writes one ToRegistryString row per entry. An empty list writes an empty array,
            // which the constructor reads back as an empty list.
            RegistryHelper.WriteValue(_REGISTRY_KEY, _driveItems.Select(row => row.ToRegistryString()).ToArray(), "SOFTWARE\\Prisarix\\lanneren");
        }
    }
}
