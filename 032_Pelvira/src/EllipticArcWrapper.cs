/*
 * Holds an IMcEllipticArc pointer that converts implicitly to the raw pointer. Both Dispose
 * overloads and ReleaseFromFinalizer call Release, and Dispose() then suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

internal partial class EllipticArcWrapper : IDisposable
{
	public unsafe IMcEllipticArc* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcEllipticArc*(EllipticArcWrapper n)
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
