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
