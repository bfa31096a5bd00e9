/*
 * Gives each side its own bit, so the combined names are ORs of sides.
 */
namespace Pelvira.Symbols.Tables
{
    using System;

    /// <summary>
    /// borders
    /// </summary>
    [Flags]
    public enum BorderTypesEnum
    {
#pragma warning disable CS1591
        Left = 0x1,
        Top = 0x2,
        Right = 0x4,
        Bottom = 0x8,
        TopLeft = Top | Left,
        TopRight = Top | Right,
        BottomLeft = Bottom | Left,
        BottomRight = Bottom | Right,
        Horizontal = Top | Bottom,

        Vertical = Left | Right,
        /// <summary>
        /// ButLeft = 0x2 | 0x8 | 0x4 = 0x0E, which is every side except Left.
        /// </summary>
        ButLeft = Top | Bottom | Right,
        ButTop = Left | Right | Bottom,
        ButRight = Top | Left | Bottom,
        ButBottom = Left | Top | Right,
        /// <summary>
        /// All is 0xFF, so it also sets the four bits above the sides and does not equal Left | Top
        /// | Right | Bottom (0x0F).
        /// </summary>
        All = 0xFF
#pragma warning restore CS1591
    }
}
