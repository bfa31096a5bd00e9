using System;
using System.Runtime.InteropServices;

internal partial class PointWrapper : IDisposable
{
	/// <summary>
	/// Dispose and the finalizer path both release; do not keep the converted pointer past this
	/// wrapper's life.
	/// </summary>
	public unsafe IMcPoint* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcPoint*(PointWrapper n)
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
