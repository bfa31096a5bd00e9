namespace Pelvira.Text;

/// <summary>
///   Card zoom states
/// </summary>
public enum ZoomState
{
	/// <summary>
	/// Unknown is a separate state from None and Zoomed.
	/// </summary>
	None,
	Zoomed,
	Unknown
}
