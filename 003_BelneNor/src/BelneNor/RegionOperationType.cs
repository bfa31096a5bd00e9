/*
 * Uses the same values as OperationType for intersect -2, difference -1, unknown 0 and union 1.
 */
namespace BelneNor;

public enum RegionOperationType
{
  rbo_Intersect = -2,
  rbo_Difference,
  rbo_Unknown,
  rbo_Union
}
