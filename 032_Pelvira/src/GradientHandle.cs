/*
 * Holds the IMcGradient pointer that McConeAngle.GetImpObj caches; the holder itself is disposed
 * right after.
 */
using System;
using System.Runtime.InteropServices;

internal partial class GradientHandle : IDisposable
{
    public unsafe IMcGradient* Pointer;

    private void ReleaseHandle()
    {
        this.ajpu();
    }

    // Operators
    public static unsafe implicit operator IMcGradient*(GradientHandle n)
    {
        // Returns the stored field; converting a null handle throws NullReferenceException.
        return n.Pointer;
    }

    /// <summary>
    /// The same ajpu call runs on both branches.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ajpu();
        }
        else
        {
            this.ajpu();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
