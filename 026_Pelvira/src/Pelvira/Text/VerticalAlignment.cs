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
}
