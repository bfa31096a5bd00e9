namespace Pelvira.Mc3D
{
	/// <summary>
	/// The first three names and values match SheetSolidDisplacementType; only the last two differ.
	/// </summary>
	public enum SheetSolidDisplacementEdgeType
	{
		BendLineInside,
		BendLineOutside,
		ByProjection,
		OffsetInside,
		OffsetOutside
	}
}
