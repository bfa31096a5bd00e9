/*
 * Three pole kinds; spt_Undefined is zero, so it is the default value.
 */
namespace BelneNor;

public enum MbeSurfacePoleType
{
  spt_Undefined,
  spt_Point,
  spt_Curve
}
