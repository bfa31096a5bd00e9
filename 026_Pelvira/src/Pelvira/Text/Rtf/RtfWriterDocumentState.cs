namespace Pelvira.Text.Rtf;

/// <summary>
///   Document states.
/// </summary>
public enum RtfWriterDocumentState
{
	/// <summary>
	///   Document is to be opened.
	/// </summary>
	Initial,

	/// <summary>
	///   Opened.
	/// </summary>
	Opened,

	/// <summary>
	///   Closed.
	/// </summary>
	Closed
}
