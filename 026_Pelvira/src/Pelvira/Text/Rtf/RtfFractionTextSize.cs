namespace Pelvira.Text.Rtf;

/// <summary>
/// Default is the zero value.
/// </summary>
public enum RtfFractionTextSize
{
	Default,
	Basic,

	/// <summary>
	///   One step less.
	/// </summary>
	OneStepLess
}
