/*
 * Attribute type codes, each with an explicit value: one block runs 0 to 35, a second runs 1000 to
 * 1021, and no member takes 36 to 999.
 */
namespace BelneNor;

public enum MbeTypeAttr
{
  ta_Undefined = 0,
  /// <summary>
  /// Values 1 to 18 form six facet, edge, vertex triples, one each for bool, uint, int, sizet,
  /// double and float.
  /// </summary>
  ta_BoolValuesFacet = 1,
  ta_BoolValuesEdge = 2,
  ta_BoolValuesVertex = 3,
  ta_UintValuesFacet = 4,
  ta_UintValuesEdge = 5,
  ta_UintValuesVertex = 6,
  ta_IntValuesFacet = 7,
  ta_IntValuesEdge = 8,
  ta_IntValuesVertex = 9,
  ta_SizetValuesFacet = 10,
  ta_SizetValuesEdge = 11,
  ta_SizetValuesVertex = 12,
  ta_DoubleValuesFacet = 13,
  ta_DoubleValuesEdge = 14,
  ta_DoubleValuesVertex = 15,
  ta_FloatValuesFacet = 16,
  ta_FloatValuesEdge = 17,
  ta_FloatValuesVertex = 18,
  ta_Points3D = 19,
  ta_Parameters2D = 20,
  ta_NormalsFacet = 21,
  ta_NormalsVertex = 22,
  ta_DihedralAngles = 23,
  ta_Sharp = 24,
  ta_Curvatures = 25,
  ta_Density = 26,
  ta_DirectionEdge3D = 27,
  ta_DirectionVertex3D = 28,
  ta_SegmentationSurface = 29,
  ta_Parameters2DEdgeDependent = 30,
  ta_Strains = 31,
  ta_PairValuesEdge = 32,
  /// <summary>
  /// Values 33 to 35 add a uchar triple in the same facet, edge, vertex order.
  /// </summary>
  ta_UcharValuesFacet = 33,
  ta_UcharValuesEdge = 34,
  ta_UcharValuesVertex = 35,
  /// <summary>
  /// Values 1000 to 1005 hold two more facet, edge, vertex triples, first for containers and then
  /// for bool flags.
  /// </summary>
  ta_ContainerFacet = 1000,
  ta_ContainerEdge = 1001,
  ta_ContainerVertex = 1002,
  ta_BoolFlagsFacet = 1003,
  ta_BoolFlagsEdge = 1004,
  ta_BoolFlagsVertex = 1005,
  ta_Segmentation = 1006,
  ta_SegmentationEdge = 1007,
  ta_SegmentationRegions = 1008,
  ta_Silhouette = 1009,
  ta_IntersectEdge = 1010,
  ta_LocationFacet = 1011,
  ta_LocationVertex = 1012,
  ta_GridIds = 1013,
  ta_SegmentValues = 1014,
  ta_FacetData = 1015,
  ta_PoleSeamUvEdge = 1016,
  ta_Rosy = 1017,
  ta_Moto = 1018,
  ta_ComplFacet = 1019,
  ta_Fiber = 1020,
  ta_SegmentationShellMap = 1021
}
