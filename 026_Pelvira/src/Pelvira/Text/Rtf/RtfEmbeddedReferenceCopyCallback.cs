/*
 * Callback taking an RTF filter and an embedded reference, returning a bool.
 */
namespace Pelvira.Text.Rtf;

public delegate bool RtfEmbeddedReferenceCopyCallback(RtfFilter rtfFilter, RtfEmbeddedReference embeddedReference);
