using Pelvira.Geometry;

namespace McConnection
{
    /// <summary> Информация об активной ручке смещения </summary>
    internal class OffsetGripInfo
    {
        /// <summary> Индекс точки к которой относится ручка. 
        /// -1 до определения</summary>
        public int idxSeg = -1;
        /// <summary> Координаты курсора</summary>
        public Point3d ptOrigin = Point3d.Origin;
        /// <summary> Смещение ручки </summary>
        public Vector3d vOffsetPlus = Vector3d.Identity;
        /// <summary>
        /// All defaults come from the field initializers. idxSeg stays -1 until the grip's point is
        /// known.
        /// </summary>
        public OffsetGripInfo()
        {

        }
    }
}
