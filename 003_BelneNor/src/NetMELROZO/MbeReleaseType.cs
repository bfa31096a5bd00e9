namespace BelneNor;

/// <summary>
/// Values are implicit, No = 0 through All = 3, so reordering changes the codes.
/// </summary>
public enum MbeReleaseType
{
  No,
  Only,
  Bend,
  All
}
