/*
 * Holds the IMcSpecNativeCodeUtilities pointer for McSpecNativeCodeUtilities.GetImpObj, which
 * disposes the holder after copying it.
 */
using System;
using System.Runtime.InteropServices;

internal partial class SpecNativeHandle : IDisposable
{
    public unsafe IMcSpecNativeCodeUtilities* Pointer;

    private void ReleaseHandle()
    {
        this.ajqq();
    }

    // Operators
    public static unsafe implicit operator IMcSpecNativeCodeUtilities*(SpecNativeHandle n)
    {
        return n.Pointer;
    }

    /// <summary>
    /// ajqq is called on both branches, so disposing has no effect and repeated Dispose calls each
    /// reach it.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ajqq();
        }
        else
        {
            this.ajqq();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
