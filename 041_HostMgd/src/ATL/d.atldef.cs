/*
 * Declares five fixed-size native layouts under the ATL namespace. Each struct has a single
 * private long, while its StructLayout Size sets the full byte count. Managed code therefore
 * reserves the right amount of memory without reading any member.
 */
#pragma warning disable 105
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ATL
{
	/// <summary>
	/// Size = 96 makes the struct 96 bytes, although its only field covers the first 8.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 96)]
	[NativeCppClass]
	internal struct CAtlBaseModule
	{
		private long reserved;
	}

	[StructLayout(LayoutKind.Sequential, Size = 72)]
	[NativeCppClass]
	internal struct CAtlComModule
	{
		private long reserved;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct AtlHandle
	{
		private long reserved;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct IAtlStringMgr
	{
		private long reserved;
	}

	/// <summary>
	/// Sized at 64 bytes, so an array of these entries advances 64 bytes per element.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 64)]
	[NativeCppClass]
	internal struct _ATL_OBJMAP_ENTRY110
	{
		private long reserved;
	}
}
