/*
 * GDI, OpenGL and D3D are single bits, so For3D is 2 | 4 = 6.
 */
namespace Pelvira.Painter
{
	public enum DrawingModes
	{
		Auto = -1,
		Unknown = 0,
		GDI = 1,
		OpenGL = 2,
		D3D = 4,
		For3D = OpenGL | D3D
	}
}
