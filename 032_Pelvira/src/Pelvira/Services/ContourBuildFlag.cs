/*
 * Holds bit flags that combine with |: Default is 0 and sets no bit, and AbortByEscape | Is3d =
 * 0x11. No member uses bit 0x0008.
 */
namespace Pelvira.Services
{
    using System;

    [Flags]
    public enum ContourBuildFlag : uint
    {
#pragma warning disable CS1591
        Default = 0x0000,
        AbortByEscape = 0x0001,
        UndoFirstPoint = 0x0002,
        UsingGrid = 0x0004,
        Is3d = 0x0010,
        SelectWorkPlane = 0x0020,
        SelectWorkPlaneFirst = 0x0040,
        ViewWorkPlane = 0x0080,
        HideGraphics = 0x0100,
#pragma warning restore CS1591
    }

}
