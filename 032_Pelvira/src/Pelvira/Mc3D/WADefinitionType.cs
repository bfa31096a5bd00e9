namespace Pelvira.Mc3D
{
	/// <summary>
	/// Fixed is pinned to 4, so Axis is 5 and the rest follow; values 1 to 3 are not used.
	/// </summary>
	public enum WADefinitionType
	{
		Unknown,
		Fixed = 2 + 2,
		Axis,   // ось X - для плоскости XZ; ось Y - для плоскости YZ; ось Z - для плоскости XY
		TwoPoints,
		TwoPlanes,
		NormalToCurveInPt,
		NormalToSurfInPt
	}
}
