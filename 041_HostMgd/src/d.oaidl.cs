/*
 * Declares one 40-byte native variant layout behind a single private field.
 */
#pragma warning disable 105
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct tagCSVARIANT
{
	private long reserved;
}
