/*
 * Lists drawing back ends as low bits, with modes in higher bits.
 */
namespace Pelvira.Painter
{
    public enum DrawingModes
    {
#pragma warning disable CS1591
        Auto = -1,
        Unknown = 0x0,
        GDI = 0x0001,
        OpenGL = 0x0002,
        D3D = 0x0004,
        /// <summary>
        /// For3D combines the OpenGL and D3D bits: 2 | 4 = 6.
        /// </summary>
        For3D = OpenGL | D3D,
#pragma warning restore CS1591
Normal = 0x10,
Temporary = 0x20,
WorldMode = 0x40
}
}
