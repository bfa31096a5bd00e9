/*
 * Bit flags naming window coordinates, size and state; the named groups combine them into location
 * and size sets.
 */
using System;

namespace Pelvira.Wpf.Extensions {
    [Flags]
    public enum WindowPersistedParameters : uint {
        None = 0,
        X = 1 << 0,
        Y = 1 << 1,
        Width = 1 << 2,
        Height = 1 << 3,
        Location = X | Y,
        Position = Location,
        Size = Width | Height,
        SizeAndLocation = Location | Size,
        /// <summary>
        /// Every bit is set, so All also covers WindowState, which SizeAndLocation does not.
        /// </summary>
        All = UInt32.MaxValue,
        WindowState = 1 << 4
    }
}
