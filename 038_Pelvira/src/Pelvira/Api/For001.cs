// Core-type members that 001 (the drawing-symbol tests) calls: geometry of a point.

namespace Pelvira.Geometry
{
    public partial class EntityGeometry
    {
        /// <summary>The geometry of a point (the kernel's).</summary>
        public unsafe EntityGeometry(Point3d point) : this(NativeHeap.New<McsEntityGeometry>(), true) { }
    }
}
