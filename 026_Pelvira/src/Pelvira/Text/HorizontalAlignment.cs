/*
 * Lists the horizontal text alignments, Left through Justify, as a serializable enum.
 */
using System;

namespace Pelvira.Text;

[Serializable]
public enum HorizontalAlignment
{
	Left,
	Center,
	Right,
	Justify
}
