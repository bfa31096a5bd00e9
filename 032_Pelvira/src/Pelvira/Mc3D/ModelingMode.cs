using System;

namespace Pelvira.Mc3D
{
	/// <summary>
	/// Bit flags: None is 0, Solid is 1, Sheet is 2, All is 3.
	/// </summary>
	[Flags]
	public enum ModelingMode
	{
		None,
		Solid,
		Sheet = 1 << 1,
		All = Solid | Sheet,
	    ModelingMode_3D = 9001, ProjectOnPlane, TwoSideProject // names 012 uses
	}
}
