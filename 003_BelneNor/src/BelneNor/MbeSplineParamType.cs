/*
 * Four spline parameter choices numbered zero to three; spt_Unstated is zero and so is the
 * default.
 */
namespace BelneNor;

public enum MbeSplineParamType
{
  spt_Unstated,
  spt_EquallySpaced,
  spt_ChordLength,
  spt_Centripetal
}
