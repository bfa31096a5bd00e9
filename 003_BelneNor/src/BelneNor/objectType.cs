/*
 * Three object kinds whose values match the first three of TapePointerType: null is 0, indexed is
 * 1 and object is 2.
 */
namespace BelneNor;

public enum objectType
{
  otNull,
  otIndexed,
  otObject
}
