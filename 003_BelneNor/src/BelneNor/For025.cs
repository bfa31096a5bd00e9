// Kernel wrapper members called by 025_DalmeDex (the model check's geometry of objects that are not
// IFC). Stand-ins for the native geometry kernel: a segment keeps its points in managed fields; what
// needs the native kernel (lofting, union, writing the kernel's file format) answers plainly.
using System.Collections.Generic;

namespace BelneNor
{
    public partial class ActionCurve3d
    {
        /// <summary>A line segment between two points.</summary>
        public static MbResultType Segment(MbCartPoint3D point1, MbCartPoint3D point2, ref MbCurve3D result)
        {
            result = new MbLineSegment3D(point1, point2);
            return MbResultType.rt_Success;
        }
    }

    public partial class MbLineSegment3D
    {
        public double GetMetricLength() => new MbVector3D(point1, point2).Length();
    }

    public partial class ActionShell
    {
        public static MbResultType LoftedShell(MbLoftedCurvesShellParams parameters, ref MbSolid result) { result = null; return MbResultType.rt_Error; }
    }

    public partial class ActionSolid
    {
        public static MbResultType UnionSolid(List<MbSolid> solids, MbSNameMaker names, ref MbSolid result) { result = null; return MbResultType.rt_Error; }
    }

    public sealed partial class MbLoftedCurvesShellParams
    {
        public unsafe MbLoftedCurvesShellParams(List<MbCurve3D> curves, MbSNameMaker names, ref uint index) : this((global::MbLoftedCurvesShellParams*)null, false) { }
    }

    public partial class MbWireFrame
    {
        public MbWireFrame(MbCurve3D curve) : this(default(MbRefItemPtr)) { }
        public MbWireFrame(List<MbCurve3D> curves) : this(default(MbRefItemPtr)) { }
    }

    public partial class WriterMELROZO
    {
        /// <summary>Writes an item in the kernel's file format (native: nothing is written here).</summary>
        public static void WriteItem(MbItem item, System.IO.Stream stream) { }
    }
}
