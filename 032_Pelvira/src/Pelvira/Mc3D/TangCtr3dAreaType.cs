/*
 * Point, Line and Circle are numbered 0, 1 and 2, and Point is the default.
 */
namespace Pelvira.Mc3D
{
	public enum TangCtr3dAreaType
	{
		Tan3dCtrAreaPoint = 0,
		Tan3dCtrAreaLine = 1,
		Tan3dCtrAreaCircle = 2
	}
}
