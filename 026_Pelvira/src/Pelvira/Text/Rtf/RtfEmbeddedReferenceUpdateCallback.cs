/*
 * Callback taking an RTF filter and an embedded reference, returning a Boolean.
 */
using System;

namespace Pelvira.Text.Rtf;

public delegate Boolean RtfEmbeddedReferenceUpdateCallback(RtfFilter rtfFilter, RtfEmbeddedReference embeddedReference);
