/*
 * Bit flags: cspt_Revolution is 2|4 and cspt_Extrusion is 8|16, the unions of their two parts.
 */
namespace BelneNor;

public enum MbeSurfaceProlongType
{
  cspt_None,
  cspt_Planar,
  cspt_RevolutionAxis,
  cspt_RevolutionAngle = 4,
  cspt_Revolution = 6,
  cspt_ExtrusionGeneratrix = 8,
  cspt_ExtrusionDistance = 16,
  cspt_Extrusion = 24
}
