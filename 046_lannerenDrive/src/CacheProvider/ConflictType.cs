/*
 * Kinds of conflict reported when a local change meets another user's change, plus the delegate
 * that receives one found Conflict. Each member carries Russian display text in a Description
 * attribute.
 */
using lanneren.Drive.VirtualFileSystem;
using Newtonsoft.Json;
using System.ComponentModel;

namespace lanneren.Drive.CacheProvider
{
    public delegate void ConflictFoundHandler(Conflict c);

    /// <summary>
    /// Eighteen members in three blocks of six (local move, rename, modify), each paired with
    /// remote erase, lock, delete, move, rename, modify in that order. Values follow declaration
    /// order, so value = block × 6 + position: RenamedLocallyButMovedRemotely is 1 × 6 + 3 = 9.
    /// Inserting or reordering a member shifts every later value.
    /// </summary>
    public enum ConflictType
    {
        [Description("Перемещен локально, но уничтожен другим пользователем")]
        MovedLocallyButErasedRemotely,

        [Description("Перемещен локально, но заблокирован другим пользователем")]
        MovedLocallyButLocked,

        [Description("Перемещен локально, но удален другим пользователем")]
        MovedLocallyButDeleted,

        [Description("Перемещен локально, но перемещен другим пользователем")]
        MovedLocallyButMovedRemovely,

        [Description("Перемещен локально, но переименован другим пользователем")]
        MovedLocallyButRenamedRemovely,

        [Description("Перемещен локально, но изменен другим пользователем")]
        MovedLocallyButModifiedRemovely,


        [Description("Переименован локально, но уничтожен другим пользователем")]
        RenamedLocallyButErasedRemotely,

        [Description("Переименован локально, но заблокирован другим пользователем")]
        RenamedLocallyButLocked,

        [Description("Переименован локально, но удален другим пользователем")]
        RenamedLocallyButDeleted,

        [Description("Переименован локально, но перемещен другим пользователем")]
        RenamedLocallyButMovedRemotely,

        [Description("Переименован локально, но переименован другим пользователем")]
        RenamedLocallyButRenamedRemotely,

        [Description("Переименован локально, но изменен другим пользователем")]
        RenamedLocallyButModifiedRemotely,


        /// <summary>
        /// The modify block starts at 12 and ends at ModifiedLocallyButModifiedRemotely = 17.
        /// </summary>
        [Description("Изменен локально, но уничтожен другим пользователем")]
        ModifiedLocallyButErasedRemotely,

        [Description("Изменен локально, но заблокирован другим пользователем")]
        ModifiedLocallyButLocked,

        [Description("Изменен локально, но удален другим пользователем")]
        ModifiedLocallyButDeleted,

        [Description("Изменен локально, но перемещен другим пользователем")]
        ModifiedLocallyButMovedRemotely,

        [Description("Изменен локально, но переименован другим пользователем")]
        ModifiedLocallyButRenamedRemotely,

        [Description("Изменен локально, но изменен другим пользователем")]
        ModifiedLocallyButModifiedRemotely
    }
}
