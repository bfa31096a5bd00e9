/*
 * Three change states; dp_NoChanged is zero, so it is the default value.
 */
namespace BelneNor;

public enum MbeState
{
  dp_NoChanged,
  dp_Changed,
  dp_Degenerated
}
