namespace Pelvira.Mc3D
{
	/// <summary>
	/// Implicit values 0 to 6; WPTClone takes its axes from another coordinate system.
	/// </summary>
	public enum WPTDefinitionType
	{
		Unknown,
		Fixed,
		ThreePlanes,
		TwoCurves,  // по двум кривым (например, WP в точке пересечения кривых)
		CurveNSurf, // по кривой и поверхности (например, WP в точке пересечения кривой и поверхности)
		WPTClone,   // клонированной системой координат
		Center      // центр объекта
	}
}
