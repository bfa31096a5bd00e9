namespace Pelvira.Text.Rtf;

/// <summary>
/// Only None means the parser has not stopped.
/// </summary>
public enum RtfParserStopReason
{
	None,

	/// <summary>
	///   The end of the embedded document is reached.
	/// </summary>
	EndOfDocument,

	/// <summary>
	///   The document stream reading completely.
	/// </summary>
	EndOfStream,
	Suspended,
	NotRtf,
	BadFormat
}
