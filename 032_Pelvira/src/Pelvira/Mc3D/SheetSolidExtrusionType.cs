namespace Pelvira.Mc3D
{
	/// <summary>
	/// Implicit values 0 to 3: forward, reverse, both ways, middle plane.
	/// </summary>
	public enum SheetSolidExtrusionType
	{
		Forward, //вперед	
		Reverse, //назад
		Both, //в обе стороны
		MiddlePlane //по средней плоскости
	}
}
