using System;
using System.Runtime.InteropServices;

internal partial class RayWrapper : IDisposable
{
	/// <summary>
	/// Both Dispose and the finalizer path call Release, so a caller converting to the raw pointer
	/// must not outlive this wrapper.
	/// </summary>
	public unsafe IMcRay* NativePointer;

	private void ReleaseFromFinalizer()
	{
		Release();
	}

	public static unsafe implicit operator IMcRay*(RayWrapper n)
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
