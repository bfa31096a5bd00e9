/*
 * Owns a natively allocated McR2VConvertorParams block. Every constructor creates one through
 * CreateNative, and the internal constructors copy another block into it. Properties such as
 * RecLines read and write its memory directly, and Dispose releases it through ReleaseNative.
 */
using System;
using System.Runtime.InteropServices;

namespace Pelvira.DatabaseServices.StandardObjects;

public partial class R2VConvertorParams : IDisposable
{
	internal unsafe McR2VConvertorParams* m_pUmObj;

	public unsafe bool RecLines
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			// RecLines lives in the first byte of the native block, and any nonzero byte reads as
			// true.
			return *(byte*)m_pUmObj != 0;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			*(bool*)m_pUmObj = value;
		}
	}

	public unsafe R2VConvertorParams()
	{
		m_pUmObj = CreateNative();
		GC.KeepAlive(this);
	}

	internal unsafe R2VConvertorParams(ref McR2VConvertorParams extObj)
	{
		McR2VConvertorParams* ptr = CreateNative();
		m_pUmObj = ptr;
		fixed (McR2VConvertorParams* pExtObj = &extObj)
		{
			Module1.AssignR2VConvertorParams(ptr, pExtObj);
		}
		GC.KeepAlive(this);
	}

	internal unsafe R2VConvertorParams(McR2VConvertorParams* pExtObj)
	{
		McR2VConvertorParams* ptr = CreateNative();
		m_pUmObj = ptr;
		// A null source leaves the newly constructed defaults in place instead of copying.
		if (pExtObj != null)
		{
			Module1.AssignR2VConvertorParams(ptr, pExtObj);
		}
		GC.KeepAlive(this);
	}

	private static unsafe McR2VConvertorParams* CreateNative()
	{
		// If memory is null, construction is skipped and null is returned.
		McR2VConvertorParams* memory = (McR2VConvertorParams*)Module1.@new(56ul);
		McR2VConvertorParams* ptr;
		bool constructed = false;
		try
		{
			ptr = memory != null ? Module1.ConstructR2VConvertorParams(memory) : null;
			constructed = true;
		}
		finally
		{
			// If the construction call throws, the allocation is freed here with the same 56-byte
			// size that was passed to new.
			if (!constructed)
			{
				Module1.delete(memory, 56ul);
			}
		}
		return ptr;
	}

	private void ReleaseFromFinalizer()
	{
		ReleaseNative();
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		ReleaseNative();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
