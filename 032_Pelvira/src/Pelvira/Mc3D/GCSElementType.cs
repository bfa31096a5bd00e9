using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    /// <summary>
    /// Тип элемента локальной системы координат
    /// </summary>
    public enum GCSElementType
    {
        /// <summary>
        /// Unknown is -1, so a default value of 0 means WPT_Origin, not Unknown.
        /// </summary>
        Unknown = -1,
        WPT_Origin = 0,
        WA_OX = 1,
        WA_OY = 2,
        WA_OZ = 3,
        WPL_XY = 4,
        WPL_YZ = 5,
        WPL_ZX = 6,
    }
}
