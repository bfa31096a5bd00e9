using System;
using System.Runtime.InteropServices;

internal partial class XLineWrapper : IDisposable
{
	/// <summary>
	/// Dispose and the finalizer path both call Release; a converted pointer is only meaningful
	/// while this wrapper has not been disposed.
	/// </summary>
	public unsafe IMcXLine* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcXLine*(XLineWrapper n)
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
