using System;
using System.Runtime.InteropServices;

internal partial class SplineWrapper : IDisposable
{
	/// <summary>
	/// Both Dispose and the finalizer path call Release, ending validity of converted pointers.
	/// </summary>
	public unsafe IMcSpline* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcSpline*(SplineWrapper n)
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
