/*
 * A cast to this subclass lets static code read GeometricFeature's protected pointer, because C#
 * allows protected access only through the derived type.
 */
namespace HostMgd.PointClouds
{
  internal class unmanagedFeatureAccessor : GeometricFeature
  {
    public static unsafe NPC.GeometricFeature* accessUnmanagedFeature(GeometricFeature obj)
    {
      return ((unmanagedFeatureAccessor)obj).unmanagedFeature;
    }
  }
}
