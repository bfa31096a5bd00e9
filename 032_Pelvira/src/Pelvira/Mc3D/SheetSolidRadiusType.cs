namespace Pelvira.Mc3D
{
	/// <summary>
	/// Says which sheet surface the bend radius is measured on.
	/// </summary>
	public enum SheetSolidRadiusType
	{
		Internal,   // по внутренней поверхности изгибаемого листа
		External    // по внешней поверхности изгибаемого листа
	}
}
