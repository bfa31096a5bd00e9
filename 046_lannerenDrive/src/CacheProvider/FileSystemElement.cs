/*
 * Describes one cached file or directory and also serves as an equality comparer for such
 * elements. Comparer equality checks Guid, type, parent path, description and the read-only,
 * deleted, locked and being-edited flags. It ignores times, length, hash, lock user and explorer
 * fields. Hashing uses Guid alone, so elements equal under the comparer always share a hash.
 */
using System;
using System.Collections.Generic;

namespace lanneren.Drive.CacheProvider
{
    public record FileSystemElement : IEqualityComparer<FileSystemElement>
    {
        public string Guid { get; set; }
        public FileSystemElementType Type { get; set; }
        public string ParentVirtualPath { get; set; }
        public string Description { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime ModifiedTime { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsLocked { get; set; }
        public bool IsBeingEdited { get; set; }
        public string ExplorerPathGuid { get; set; }
        public string ExplorerPath { get; set; }
        public long Length { get; set; }
        public string Hash { get; set; }
        public string LockUser { get; set; }
        public bool HasSystemElements { get; set; }
        public bool HasDeletedElements { get; set; }


        /// <summary>
        /// The instance itself is not consulted. Either argument being null throws
        /// NullReferenceException at the first property read. Two snapshots of a file differing
        /// only in Length or ModifiedTime compare equal.
        /// </summary>
        public bool Equals(FileSystemElement x, FileSystemElement y)
        {
#pragma warning disable CA1062 // Validate arguments of public methods
            string guid1 = x.Guid;
            FileSystemElementType type1 = x.Type;
            string parentVirtualPath1 = x.ParentVirtualPath;
            string description1 = x.Description;
            bool isReadOnly1 = x.IsReadOnly;
            bool isDeleted1 = x.IsDeleted;
            bool isLocked1 = x.IsLocked; ;
            bool isBeingEdited1 = x.IsBeingEdited;

            string guid2 = y.Guid;
            FileSystemElementType type2 = y.Type;
            string parentVirtualPath2 = y.ParentVirtualPath;
            string description2 = y.Description;
            bool isReadOnly2 = y.IsReadOnly;
            bool isDeleted2 = y.IsDeleted;
            bool isLocked2 = y.IsLocked; ;
            bool isBeingEdited2 = y.IsBeingEdited;
#pragma warning restore CA1062 // Validate arguments of public methods

            return guid1 == guid2 && type1 == type2 && parentVirtualPath1 == parentVirtualPath2
                && description1 == description2 && isReadOnly1 == isReadOnly2 && isDeleted1 == isDeleted2
                && isLocked1 == isLocked2 && isBeingEdited1 == isBeingEdited2;
        }

        public int GetHashCode(FileSystemElement element)
        {
            if (element is null)
                throw new ArgumentNullException(nameof(element));

            // Hashes Guid only; a null Guid throws NullReferenceException here.
            return element.Guid.GetHashCode();
        }

        /// <summary>
        /// Returns a shallow copy. Every property is a string or value type, so later assignments
        /// to the copy's properties leave the original unchanged.
        /// </summary>
        public FileSystemElement Clone1() => (FileSystemElement)MemberwiseClone();
    }
}
