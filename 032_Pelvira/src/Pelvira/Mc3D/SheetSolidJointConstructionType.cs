namespace Pelvira.Mc3D
{
	public enum SheetSolidJointConstructionType
	{
		/// <summary>
		/// Values start at 1, so 0 is not a valid construction type.
		/// </summary>
		cmByWidth = 1, //По ширине (два стыкуемых объекта)
		cmByManyEdges = 2 //По границам (больше двух стыкуемых объектов)
	    , DirectionAndDistance = 9001, Inclined, Sketch // names 012 uses
	}
}
