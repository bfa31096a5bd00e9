// Core-type members that 044's WPF dialogs (PeldeNor, 3D animation) call: a sphere from its centre
// and radius, the transient-graphics display settings of a geometry.
using Pelvira.Geometry;

namespace Pelvira.Geometry
{
    public partial class Sphere
    {
        /// <summary>A sphere from its centre and radius (the kernel's geometry).</summary>
        public unsafe Sphere(Point3d center, double radius) : this(NativeHeap.New<mcsSphere>(), GeEntityDelFlag.kOwnIt) { }
    }

    public partial class EntityGeometry
    {
        /// <summary>The geometry of a sphere (the kernel's).</summary>
        public unsafe EntityGeometry(Sphere sphere) : this(NativeHeap.New<McsEntityGeometry>(), true) { }

        /// <summary>Display settings the renderer reads: transparency (0 opaque), and a size fixed in
        /// screen pixels around the scaling point.</summary>
        public double Transparency { get; set; }
        public Point3d ConstSizeScalingPt { get; set; }
        public bool ConstPixelSize { get; set; }
    }
}
