/*
 * cbCircle is 3 and Circle is 8, so the two are distinct values despite their similar names.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidCloseBendsType
	{
		cbNone,
		cbChord,
		cbEdge,
		cbCircle
		, Same, Offset, OffsetEnds, Sheear, Circle, EllipsArc, SheetSolidCloseBendAllAroundBend // 012's names (4 on)
	}
}
