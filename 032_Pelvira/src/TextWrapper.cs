using System;
using System.Runtime.InteropServices;

internal partial class TextWrapper : IDisposable
{
	/// <summary>
	/// Release runs from both Dispose and the finalizer path; converted pointers end with it.
	/// </summary>
	public unsafe IMcText* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcText*(TextWrapper n)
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
