namespace BelneNor;

/// <summary>
/// Values are implicit, No = 0 through All = 3, so reordering changes the codes.
/// </summary>
public enum MbeReleaseType
{
  No,
  Only,
  Bend,
  All,
  // The sheet-metal features' (012) own release kinds, each passed on as chosen.
  MbeRoundedBend,
  MbeSlot,
  MbeTrimCorner,
  SheetStraightLine,
  SheetByArc,
  SheetBreak,
  SheetByPoint,
  Lined,
  CutAtEdgeWithRoundedFold,
  CutAtEdgeBendUnchanged,
  CutTillEnd,
  cnRelease,
  cnNoChanges,
  cnReleaseV2,
  mrt_Surface,
  re_Round
}
