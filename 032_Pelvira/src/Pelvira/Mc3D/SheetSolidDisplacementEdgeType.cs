/*
 * BendLineInside through OffsetOutside are 0 to 4. The members that follow continue in order from
 * 5, so BackSide is 5 and SheetSolidWidthBend is 23.
 */
namespace Pelvira.Mc3D
{
	public enum SheetSolidDisplacementEdgeType
	{
		BendLineInside,
		BendLineOutside,
		ByProjection,
		OffsetInside,
		OffsetOutside
	    , BackSide, BackSideByParameter, Inside, LeftUp, NoOffset, Outside, RightDown, SelectedEdgeAxle, SelectedEdgeByParameter, SheetSolidConstant, SheetSolidDistanceBendEdge, SheetSolidFromAxis, SheetSolidInternalRadius, SheetSolidWidthBend // names 012 uses
	}
}
