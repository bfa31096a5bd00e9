using System;
using System.Runtime.InteropServices;

internal partial class PolylineWrapper : IDisposable
{
	/// <summary>
	/// Dispose and the finalizer path both release, so converted pointers must not outlive the
	/// wrapper.
	/// </summary>
	public unsafe IMcPolyline* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcPolyline*(PolylineWrapper n)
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
