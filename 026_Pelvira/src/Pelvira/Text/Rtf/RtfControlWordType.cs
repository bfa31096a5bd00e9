/*
 * Classifies RTF control words into five kinds: flag, destination, symbol, toggle and value.
 */
namespace Pelvira.Text.Rtf;

public enum RtfControlWordType
{
	Flag,

	Destination,
	Symbol,
	Toggle,
	Value
}
