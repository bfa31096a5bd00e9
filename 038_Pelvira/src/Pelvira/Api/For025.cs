// Members of 038's ids and stream that 025_DalmeDex (IFC / model-check panels, BCF file list) calls and no file held.
namespace Pelvira
{
    public partial struct McObjectId
    {
        /// <summary>Class name of the object the id points at (null when none is loaded).</summary>
        public string ClassName => GetObject()?.GetType().Name;
    }

    public partial class McStream
    {
        /// <summary>A string array: its count, then each string.</summary>
        public bool PutStringArr(string[] vals) => PutArr(vals, v => PutString(v ?? string.Empty));

        public bool GetStringArr(out string[] vals) => GetArr(out vals, (ref string v) => GetString(ref v));
    }
}

namespace Pelvira.Geometry
{
    public partial struct Point3d
    {
        /// <summary>Scales the point's coordinates (BCF camera points from metres to millimetres).</summary>
        public static Point3d operator *(Point3d p, double s) => new Point3d(p.X * s, p.Y * s, p.Z * s);
    }
}

namespace Pelvira.Geometry
{
    public partial class Hatch
    {
        /// <summary>A hatch of the loops with a named pattern (the pattern data is the engine's, as in the other constructors).</summary>
        public unsafe Hatch(System.Collections.Generic.List<Polyline3d> contours, string patternName, double angle, double scale) : this(NativeHeap.New<mcsHatch>(), GeEntityDelFlag.kOwnIt) { }
    }

    /// <summary>A group of points (025's CheckIM names it in a brush key).</summary>
    public class McPointGroup
    {
    }
}
