/*
 * Combinable RTF feature bits; All equals -1, so every bit is set.
 */
using System;

namespace Pelvira.Text.Rtf;

[Flags]
public enum RtfFeatures
{
	None = 0,
	BaselineAlignment = 1 << 0,
	Embeddings = 1 << 1,
	TextDecorations = 1 << 2,
	Colors = 1 << 3,
	All = -1
}
