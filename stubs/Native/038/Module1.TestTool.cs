// Stand-in for the native engine entry points that 038's test-tool members (Api/TestToolGeometry.cs) call:
// the point of a point geometry and the origin of a hatch. Plain: each returns default.
#pragma warning disable
internal partial class Module1
{
    internal static unsafe global::Pelvira.Geometry.Point3d EntityGeometry_point(global::McsEntityGeometry* a0) { return default; }
    internal static unsafe global::Pelvira.Geometry.Point3d Hatch_origin(global::mcsHatch* a0) { return default; }
}
