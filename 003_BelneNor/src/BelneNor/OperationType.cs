/*
 * Operation kinds from -4 to 3, counting up from bo_Internal; bo_Unknown is zero, so it is the
 * default.
 */
namespace BelneNor;

public enum OperationType
{
  bo_Internal = -4,
  bo_External,
  bo_Intersect,
  bo_Difference,
  bo_Unknown,
  bo_Union,
  bo_Base,
  bo_Variety
}
