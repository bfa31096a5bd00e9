namespace Pelvira.Mc3D
{
	public enum Modeler3dType
	{
		/// <summary>
		/// Unk is 0 so a zeroed value means no modeler was set.
		/// </summary>
		Unk = 0,
		Acad,   // ACAD
		INV,    // ИНВентор
		ACIS,   // SolidWorks
		C3D,		// КОМПАС
		Parasolid, OpenCascade, Type2015,
	}
}
