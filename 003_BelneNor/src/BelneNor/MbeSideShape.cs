/*
 * Five side shapes numbered zero to four; side_Non is zero and so is the default.
 */
namespace BelneNor;

public enum MbeSideShape
{
  side_Non,
  side_Min,
  side_Max,
  side_Cut,
  side_Tau
}
