/*
 * Holds one file's metadata as a record, so two instances compare equal when all their property
 * values match. The only computed member is WorkFileName, which joins LocalPath and FileName into
 * a relative path.
 */
using System;

namespace lanneren.Drive.DataTransferObjects
{
    public record FileDto
    {
        public string FileName { get; set; }
        public string LocalPath { get; set; }
        public DateTime CreatedTime { get; set; }
        public DateTime ModifiedTime { get; set; }
        public long Length { get; set; }
        public string Hash { get; set; }
        public bool IsPrimary { get; set; }
        public string Key { get; set; }
        public string OwnerKey { get; set; }
        public string BodyID { get; set; }

        /// <summary>
        /// An empty or null LocalPath gives FileName alone. Otherwise the platform separator joins
        /// them: LocalPath "docs" and FileName "a.txt" give "docs\a.txt" on Windows and
        /// "docs/a.txt" on Linux.
        /// </summary>
        public string WorkFileName => string.IsNullOrEmpty(LocalPath)? FileName: $"{LocalPath}{System.IO.Path.DirectorySeparatorChar}{FileName}";

        public bool IsLockOwner { get; set; }
        public string OwnerGuid { get; set; }

        /// <summary>
        /// Arguments are assigned by name, but their order is not the property order: ownerGuid
        /// comes before bodyId, and isLockOwner comes last.
        /// </summary>
        public FileDto(string fileName, string localPath, DateTime createdTime, DateTime modifiedTime, long length, string hash, bool isPrimary, string key, string ownerKey, string ownerGuid, string bodyId, bool isLockOwner)
        {
            FileName = fileName;
            LocalPath = localPath;
            CreatedTime = createdTime;
            ModifiedTime = modifiedTime;
            Length = length;
            Hash = hash;
            IsPrimary = isPrimary;
            Key = key;
            OwnerKey = ownerKey;
            OwnerGuid = ownerGuid;
            BodyID = bodyId;
            IsLockOwner = isLockOwner;
        }

        /// <summary>
        /// Leaves strings null, dates at DateTime.MinValue, Length 0 and flags false until they are
        /// set.
        /// </summary>
        public FileDto()
        {
        }
    }
}
