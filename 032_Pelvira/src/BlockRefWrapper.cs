/*
 * Carries an IMcBlockRef pointer, usable wherever the raw pointer is expected through the implicit
 * operator. Release runs from ReleaseFromFinalizer and both Dispose overloads, and Dispose() also
 * suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

internal partial class BlockRefWrapper : IDisposable
{
	public unsafe IMcBlockRef* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcBlockRef*(BlockRefWrapper n)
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
