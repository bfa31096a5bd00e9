/*
 * Wraps an IMcArc pointer that converts implicitly to its raw form. ReleaseFromFinalizer and each
 * Dispose overload call Release, and Dispose() also suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

internal partial class ArcWrapper : IDisposable
{
	public unsafe IMcArc* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcArc*(ArcWrapper n)
	{
		return n.NativePointer;
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		Release();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
