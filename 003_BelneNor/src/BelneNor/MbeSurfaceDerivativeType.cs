/*
 * Indexes a surface point, its derivatives and its normals, implicitly numbered zero to fifteen.
 */
namespace BelneNor;

public enum MbeSurfaceDerivativeType
{
  sdt_SurPoint,
  sdt_DeriveU,
  sdt_DeriveV,
  sdt_DeriveUU,
  sdt_DeriveUV,
  sdt_DeriveVV,
  sdt_DeriveUUU,
  sdt_DeriveUUV,
  sdt_DeriveUVV,
  sdt_DeriveVVV,
  sdt_Normal,
  sdt_NormalU,
  sdt_NormalV,
  sdt_NormalUU,
  sdt_NormalUV,
  sdt_NormalVV,
  /// <summary>
  /// Sixteen, the number of entries above it.
  /// </summary>
  sdt_CountNor = 16,
  /// <summary>
  /// Ten, equal to sdt_Normal, so it counts the point and derivative entries before the normals.
  /// </summary>
  sdt_CountDer = 10
}
