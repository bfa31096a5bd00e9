/*
 * Declares fixed-size native layouts for run-time type information, dimension data and Windows
 * message, point and rectangle shapes. Each one's size comes from StructLayout Size rather than
 * its single declared field.
 */
#pragma warning disable 105
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
[UnsafeValueType]
internal struct type_info
{
	private long reserved;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct hstDimData
{
	private long reserved;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct tagMSG
{
	private long reserved;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct tagPOINT
{
	/// <summary>
	/// The field is a 4-byte int, yet Size = 8 makes the struct 8 bytes.
	/// </summary>
	private int reserved;
}

/// <summary>
/// The 4-byte int field is padded to 16 bytes, and UnsafeValueType flags a possible buffer overrun.
/// </summary>
[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct tagRECT
{
	private int reserved;
}
