namespace Pelvira.Text.Rtf;

/// <summary>
/// Unknown is the zero value, so it is also the default.
/// </summary>
public enum RtfEmbeddingType
{
	Unknown,
	Hyperlink,
	Object,

	/// <summary>
	///   Reference.
	/// </summary>
	Reference,
	SpecPositionReference,

	/// <summary>
	///   Reference template.
	/// </summary>
	ReferenceTemplate
}
