using System;

namespace Pelvira.Text;

/// <summary>
/// Vertical text alignment.
/// </summary>
[Serializable]
public enum VerticalAlignment
{
	Top,
	Center,
	Bottom
	, Default = Top // a segment's alignment when none is given
}
