/*
 * Combinable text decoration bits: overline, strikethrough, underline and shadow, one bit each.
 */
using System;

namespace Pelvira.Text.Rtf;

[Flags]
public enum RtfTextDecorations
{
	None = 0,
	Overline = 1 << 0,
	Strikethrough = 1 << 1,
	Underline = 1 << 2,
	Shadow = 1 << 3
}
