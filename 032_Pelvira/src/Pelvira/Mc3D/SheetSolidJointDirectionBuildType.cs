namespace Pelvira.Mc3D
{
	/// <summary>
	/// Implicit values 0 to 3, same order as SheetSolidExtrusionType.
	/// </summary>
	public enum SheetSolidJointDirectionBuildType
	{
		//текущее направление
		Forward,	// - Вперед
		Opposite,	// - Назад
		TwoDirection,	// - Вперед и назад
		MedianPlane	// - По срединной плоскости
	    , FromBothEdges, FromFace, FromFirstEdge, FromSecondEdge // names 012 uses
	}
}
