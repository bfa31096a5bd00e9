// Stand-ins for the opaque native point-cloud structs (namespace NPC and the engine's point-cloud
// objects) that 043_HostMgd wraps. They hold nothing: the managed side only passes their pointers on.
namespace NPC
{
  public struct AggregateGeometricFeature { }
  public struct AttributeClippingByCode { }
  public struct AttributeClippingByDeviation { }
  public struct AttributeClippingByDimension { }
  public struct AttributeClippingByEchoNumber { }
  public struct AttributeClipping_Stack { }
  public struct Clipping { }
  public struct ClippingStack { }
  public struct Coloring { }
  public struct ColoringByCode { }
  public struct ColoringByDeviation { }
  public struct ColoringByDimension { }
  public struct ColoringByEchoNumber { }
  public struct ColoringByElevation { }
  public struct ColoringByFeatureTypes { }
  public struct ColoringByFeatures { }
  public struct ColoringByIntensity { }
  public struct ColoringByNormals { }
  public struct ColoringBySourceId { }
  public struct ColoringWithColor { }
  public struct ColoringWithDefaultColor { }
  public struct ConeFeature { }
  public struct ConstructionGeometricFeature { }
  public struct CylinderFeature { }
  public struct GeometricFeature { }
  public struct GeometryClipping_Element { }
  public struct GeometryClipping_Stack { }
  public struct PipeFeature { }
  public struct PlaneFeature { }
  public struct Planes2IntersectionFeature { }
  public struct Planes3IntersectionFeature { }
  public struct PointCloudVertexIterator { }
  public struct RandomPointCloudVertexIterator { }
  public struct SphereFeature { }
  public struct TeeFeature { }
  public struct TorusFeature { }
  public struct VisualizationParamsWrapper { }
}

public struct VoxelParameters { }
public struct PointCloudIdArray { }
public struct InsertionPointCloudInfo { }
public struct hostDbPointCloudInsertion { }
public struct hostDbPointCloudDefinition { }
