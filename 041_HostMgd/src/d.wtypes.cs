/*
 * Declares two public 16-byte native layouts, each holding one private long. Being public, they
 * can appear in public member signatures.
 */
#pragma warning disable 105
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct tagCADWORD
{
	private long reserved;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct tagCALPOLESTR
{
	private long reserved;
}
