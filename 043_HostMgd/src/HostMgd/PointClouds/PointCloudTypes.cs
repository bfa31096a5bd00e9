// Point-cloud enums that the clipping and coloring wrappers return and the repo defines nowhere;
// members are those the wrappers name.
namespace HostMgd.PointClouds
{
  public enum ClippingElementType
  {
    ZERO, IDENTITY, GEOMETRY, GEOMETRY_STACK, ATTRIBUTE_BY_ECHO, ATTRIBUTE_BY_CODE, ATTRIBUTE_BY_DIMENSION, ATTRIBUTE_STACK, STACK,
    ATTRIBUTE_BY_DEVIATION,
  }

  public enum ColoringType
  {
    WITH_COLOR, BY_ELEVATION, BY_INTENSITY, BY_ECHO, BY_CODE, BY_DEFAULT_COLOR, BY_SOURCE_ID, BY_DEVIATION, BY_NORMAL,
    BY_FEATURES, BY_FEATURE_TYPES, BY_DIMENSION_MEASURE,
  }
}
