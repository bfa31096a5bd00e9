/*
 * Wraps an IMcDocPlotter pointer that converts implicitly to its raw form. Release is called from
 * ReleaseFromFinalizer and from each Dispose overload, and Dispose() suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

internal partial class DocPlotterWrapper : IDisposable
{
	public unsafe IMcDocPlotter* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcDocPlotter*(DocPlotterWrapper n)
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
