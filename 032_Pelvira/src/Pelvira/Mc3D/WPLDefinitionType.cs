namespace Pelvira.Mc3D
{
	/// <summary>
	/// Implicit values run 0 to 7; PlaneNOffset is 7, so inserting an entry renumbers every kind
	/// after it.
	/// </summary>
	public enum WPLDefinitionType
	{
		Unknown,
		Fixed,
		ThreePoints,    //по 3 точкам
		TwoLines,       //по пересекающимся или параллельным прямым 
		NormalToCurveInPt, //по нормали к кривой в заданной точке
		NormalToSurfInPt, //по нормали к поверхности в заданной точке
		PlaneLineNAngle, //базовая плоскость и линия, выставленные под углом друг к другу
		PlaneNOffset //базовая плоскость и отступ
	}
}
