/*
 * Wraps a native IMcDocument pointer, converts implicitly to that raw pointer, and calls afev when
 * disposed.
 */
using System;
using System.Runtime.InteropServices;

internal partial class DocumentPointer : IDisposable
{
	public unsafe IMcDocument* Pointer;

	public static unsafe implicit operator IMcDocument*(DocumentPointer n)
	{
		return n.Pointer;
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Runs whether disposing is true or false.
		afev();
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}
}
