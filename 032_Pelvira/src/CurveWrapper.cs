/*
 * Holds an IMcCurve pointer with an implicit conversion to the raw pointer. Both Dispose overloads
 * and ReleaseFromFinalizer call Release, then Dispose() suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

internal partial class CurveWrapper : IDisposable
{
	public unsafe IMcCurve* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcCurve*(CurveWrapper n)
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
