// Stand-in for the Teigha .NET members that 031_Action3D (region and slice tests) calls and the
// in-memory database does not otherwise hold: region perimeters, the handle seed, a plane's point.
using Teigha.Geometry;

namespace Teigha.DatabaseServices
{
  public partial class Region
  {
    public double Perimeter { get; internal set; }
  }

  public sealed partial class Database
  {
    /// <summary>The handle the next new object gets.</summary>
    public Handle Handseed => new Handle(m_nextHandle);
  }

  public static class PlanePoint
  {
    extension(Plane plane)
    {
      /// <summary>The stand-in's planes (PlaneData.Make) pass through the origin.</summary>
      public Point3d PointOnPlane => Point3d.Origin;
    }
  }
}
