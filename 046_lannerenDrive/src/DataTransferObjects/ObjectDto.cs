/*
 * Gathers, in one mutable class, fields for a stored item's state, its file content, lock holder,
 * disk space and ownership. Clone gives a field-by-field copy.
 */
using System;

namespace lanneren.Drive.DataTransferObjects
{
    public class ObjectDto : ICloneable
    {
        public string Guid { get; set; }
        public DiskItemType Type { get; set; }
        public string Description { get; set; }
        public DateTime CreatedTime { get; set; }
        public DateTime ModifiedTime { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so reference-typed values are shared with the
        /// source. Strings cannot change, so editing the copy's properties leaves the source
        /// unchanged. Callers must cast the returned object back to ObjectDto.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public bool HasSystemObjects { get; set; }
        public bool HasDeletedObjects { get; set; }
        public bool HasLockedObjects { get; set; }
        public bool HasBeingEditedObjects { get; set; }

        public string Hash { get; set; }
        public long Length { get; set; }

        public string BodyId { get; set; }

        public bool Locked { get; set; }
        public bool LockOwner { get; set; }
        public string LockComputer { get; set; }
        public string LockUser { get; set; }

        /// <summary>
        /// DiskLetter, TotalSpace and FreeSpace are plain settable values; nothing here checks that
        /// FreeSpace stays at or below TotalSpace.
        /// </summary>
        public string DiskLetter { get; set; }
        public long TotalSpace { get; set; }
        public long FreeSpace { get; set; }

        public string Customer { get; set; }

        public bool IsArchive { get; set; }
        public bool IsPrivate { get; set; }

        public string Organization { get; set; }
    }
}
