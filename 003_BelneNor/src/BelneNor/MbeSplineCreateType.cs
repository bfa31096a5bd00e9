/*
 * Three spline creation versions, numbered zero to two in declared order.
 */
namespace BelneNor;

public enum MbeSplineCreateType
{
  Version0,
  Version1,
  Version2
}
