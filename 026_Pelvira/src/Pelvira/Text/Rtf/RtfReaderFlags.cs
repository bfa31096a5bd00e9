using System;

namespace Pelvira.Text.Rtf;

/// <summary>
/// Reader and writer options. Bits 3 and 4 are input and output options.
/// </summary>
[Flags]
public enum RtfReaderFlags
{
	/// <summary>
	///   None.
	/// </summary>
	None = 0,

	/// <summary>
	///   The hidden text is allowed. The \v tags are read and added to the contents.
	/// </summary>
	HiddenTextAllowed = 1 << 0,

	/// <summary>
	///   The EOA to use to end the unordered text lines.
	/// </summary>
	SingleLineOutput = 1 << 1,

	/// <summary>
	///   Swaps the tags \ul and \strike during read/write. 
	/// </summary>
	SwapOverlineAndStrikethrough = 1 << 2,

	//If \fr has been read in in the previous state, do 
	//not read and skip. \v ..\v0 - uniset 2
	CxFtEditInput = 1 << 3,

	//****** Output options *****
	//If our output (need to output \fr with value 1 
	//instead of reading or skipping - uniset 2
	CxFtEditOutput = 1 << 4,

	//Do not parse embeddings
	EmbeddingAsIs = 1 << 5
}
