/*
 * Declares uint bit flags that are combined with OR, for example AbortByEscape | UsingGrid = 5.
 * Default, which is 0, sets no bit.
 */
using System;

namespace Pelvira.Services
{
	[FlagsAttribute]
	public enum ContourBuildFlag : uint
	{
		/// <summary>
		/// default value
		/// </summary>
		Default = 0,
		AbortByEscape = 1 << 0,
		UndoFirstPoint = 1 << 1,
		UsingGrid = 1 << 2,
		Is3d = 1 << 4,
		SelectWorkPlane = 1 << 5,
		SelectWorkPlaneFirst = 1 << 6,
		ViewWorkPlane = 1 << 7,
		HideGraphics = 1 << 8
	}
}
