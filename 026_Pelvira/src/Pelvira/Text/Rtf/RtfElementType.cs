/*
 * Distinguishes the two RTF element kinds: embeddings and paragraphs.
 */
namespace Pelvira.Text.Rtf;

public enum RtfElementType
{
	Embedding,
	Paragraph
}
