// Geometry members 022_PelviraArchitecture (slabs and roofs) calls that the API lacked. What the
// native geometry engine holds (a hatch's pattern data, a geometry's line type) stays plain here.
namespace Pelvira.Geometry
{
    public partial class Hatch
    {
        public unsafe Hatch() : this(NativeHeap.New<mcsHatch>(), GeEntityDelFlag.kOwnIt) { }
        public double Spacing { get; set; }
        public double PatternScale { get; set; } = 1;
        public string PatternName { get; set; } = "";
    }

    public partial class EntityGeometry
    {
        public bool Visible { get; set; } = true;
        /// <summary>The line type the engine keeps for the geometry (set through LineType).</summary>
        public int GetLineType() => 0;
    }
}
