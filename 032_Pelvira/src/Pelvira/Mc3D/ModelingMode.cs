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
	    ModelingMode_3D = All, ProjectOnPlane = 1 << 2, TwoSideProject = 1 << 3 // names 012 uses: picking in 3-D sees solid and sheet bodies; the two projections are modes of their own
	}
}
