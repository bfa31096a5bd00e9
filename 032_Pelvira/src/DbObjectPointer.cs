/*
 * Wraps a native IMcDbObject pointer, converts implicitly to that raw pointer, and calls afez when
 * disposed.
 */
using System;
using System.Runtime.InteropServices;

internal partial class DbObjectPointer : IDisposable
{
	public unsafe IMcDbObject* Pointer;

	public static unsafe implicit operator IMcDbObject*(DbObjectPointer n)
	{
		return n.Pointer;
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Runs whether disposing is true or false.
		afez();
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}
}
