/*
 * Keeps an IMcCircle pointer that converts implicitly to the raw pointer. Disposal and
 * ReleaseFromFinalizer both end in Release, and Dispose() suppresses finalization afterwards.
 */
using System;
using System.Runtime.InteropServices;

internal partial class CircleWrapper : IDisposable
{
	public unsafe IMcCircle* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcCircle*(CircleWrapper n)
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
