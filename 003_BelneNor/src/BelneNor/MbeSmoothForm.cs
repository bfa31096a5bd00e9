/*
 * Explicit values run from -3 to 4; st_Fillet is zero, so it is the default value.
 */
namespace BelneNor;

public enum MbeSmoothForm
{
  st_Unknown = -3,
  st_Ellipse = -2,
  st_Span = -1,
  st_Fillet = 0,
  st_Chamfer = 1,
  st_Slant1 = 2,
  st_Slant2 = 3,
  st_ByCurvature = 4
}
