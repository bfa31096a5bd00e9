/*
 * Signed three-way value: negative -1, neutral 0 and positive 1, in declared order.
 */
namespace BelneNor;

public enum ThreeStates
{
  negative = -1,
  neutral,
  positive
}
