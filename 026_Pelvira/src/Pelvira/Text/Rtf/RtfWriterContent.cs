using System;

namespace Pelvira.Text.Rtf;

/// <summary>
///   Defines types of RTF tags in output.
/// </summary>
[Flags]
public enum RtfWriterContent
{
	/// <summary>
	///   Text.
	/// </summary>
	Text = 0,

	/// <summary>
	///   Indices of embeddings - \v...\v0.
	/// </summary>
	Indices = 1 << 0,

	/// <summary>
	///   Embeddings - \objattr.
	/// </summary>
	Embeddings = 1 << 1
	, RichText = 1 << 2 // character formatting - \super, \sub
}
