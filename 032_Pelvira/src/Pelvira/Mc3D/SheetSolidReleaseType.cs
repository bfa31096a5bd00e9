/*
 * No, Only, Bend and All are 0 to 3, so No is the default. Arc through StraightLine continue at 4
 * to 20, which puts SheetSolidBend at 14.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidReleaseType
	{
		No,     // Отсутствует
		Only,   // Только
		Bend,   // В гибке
		All     // Везде
	    , Arc, Break, CutAtEdgeBendUnchanged, CutAtEdgeWithRoundedFold, CutTillEnd, Lined, Pointed, ReleaseSheet, ReleaseSheetKeepEdges, ReleaseSheetWithGap, SheetSolidBend, SheetSolidRoundBend, SheetSolidSlot, SheetSolidTrimCorner, Spherical, Square, StraightLine // names 012 uses
	}
}
