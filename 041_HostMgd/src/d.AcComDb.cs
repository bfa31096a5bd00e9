/*
 * Declares fixed-size native layouts for palettes, palette sets, monitor data, input and
 * visual-selection types in the global namespace. Each reserves its StructLayout Size in bytes
 * behind one private long, so managed code sizes and passes them without touching their contents.
 */
#pragma warning disable 105

using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 256)]
[NativeCppClass]
internal struct hostUiPalette
{
	private long reserved;
}

/// <summary>
/// At 1368 bytes this is the largest layout here. UnsafeValueType marks it as holding an unmanaged
/// buffer that can overrun.
/// </summary>
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 1368)]
[NativeCppClass]
internal struct hostUiPaletteSet
{
	private long reserved;
}

[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
internal struct monitor_extra_data
{
	private long reserved;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct specialInput
{
	private long reserved;
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
[NativeCppClass]
internal struct t_vs_entity
{
	private long reserved;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct t_vs_enum
{
	private long reserved;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal partial struct hostVisualSelection
{
	/// <summary>
	/// The partial keyword lets other declarations of hostVisualSelection add members to this same
	/// 8-byte type.
	/// </summary>
	private long reserved;
}
