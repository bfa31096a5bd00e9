/*
 * Names where RTF text sits relative to the baseline: normal, subscript or superscript.
 */
namespace Pelvira.Text.Rtf;

public enum RtfBaselineAlignment
{
	Baseline,
	Subscript,
	Superscript
}
