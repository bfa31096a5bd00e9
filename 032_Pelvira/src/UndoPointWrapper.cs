using System;
using System.Runtime.InteropServices;

internal partial class UndoPointWrapper : IDisposable
{
	/// <summary>
	/// Release runs from both Dispose and the finalizer path; converted pointers end with it.
	/// </summary>
	public unsafe IMcUndoPoint* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcUndoPoint*(UndoPointWrapper n)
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
