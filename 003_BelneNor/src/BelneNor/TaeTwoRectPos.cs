/*
 * Four outcomes for a pair of rectangles, numbered zero to three in declared order.
 */
namespace BelneNor;

public enum TaeTwoRectPos
{
  FirstInside,
  SecondInside,
  Intersect,
  NoIntersect
}
