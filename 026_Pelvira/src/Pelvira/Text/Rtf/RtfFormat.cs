namespace Pelvira.Text.Rtf;

/// <summary>
///   Serialized RTF formats.
/// </summary>
public enum RtfFormat
{
	/// <summary>
	///   CxEdit serialized format. Means that serialized content of card has additional information for embeddings.
	/// </summary>
	CxEdit,

	/// <summary>
	///   \b TT serialized format. Means that serialized content of card contains only card text
	/// </summary>
	TT,

	/// <summary>
	///   Word-compatible format: sub- and superscript written as Word writes them.
	/// </summary>
	Winword,

	/// <summary>
	///   Built-in format of the notebook's old records: text, paragraphs and sub- and superscript only.
	/// </summary>
	Builtin
}
