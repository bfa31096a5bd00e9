namespace Pelvira.Mc3D
{
	/// <summary>
	/// Bend is measured along the bend axis; the contour and tangent kinds each have an outer and
	/// an inner form.
	/// </summary>
	public enum SheetSolidLengthType
	{
		Bend, //длина по оси сгиба по верхней грани листа
		ContourOut, //длина контура по внешнему ребру листа
		ContourIn, //длина контура по внутреннему ребру листа
		TangetOut, //длина тангенсов со стороны внешней касательной
		TangetIn //длина тангенсов со стороны внутренней касательной
	    , FromSelectedEdge, FromSheetExternalLayer, FromSheetInnerLayer, FromSheetMiddleLayer, SheetSolidInnerBend, SheetSolidOuterBend, SheetSolidThickness, SheetSolidToAxisBend // names 012 uses
	}
}
