/*
 * Entity property bits, one per property; All is 0xFF, covering the four named bits and four more.
 */
using System;

namespace Renlelia.GUI.Controls.McsPropertyGrid;

[Flags]
public enum EntityProperties
{
	None = 0,
	Color = 1 << 0,
	LineWeight = 1 << 1,
	LineType = 1 << 2,
	Layer = 1 << 3,
	All = 0xFF
}
