/*
 * Carries an IMcImageRef pointer, exposed as the raw pointer by the implicit operator.
 * ReleaseFromFinalizer and both Dispose overloads call Release, and Dispose() suppresses
 * finalization.
 */
using System;
using System.Runtime.InteropServices;

internal partial class ImageRefWrapper : IDisposable
{
	public unsafe IMcImageRef* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcImageRef*(ImageRefWrapper n)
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
