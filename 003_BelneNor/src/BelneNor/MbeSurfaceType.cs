/*
 * Two surface kinds: ordinary is zero and the default, and specific is one.
 */
namespace BelneNor;

public enum MbeSurfaceType
{
  sst_OrdinarySurface,
  sst_SpecificSurface
}
