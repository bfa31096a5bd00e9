/*
 * Holds a raw IMcDimNumber pointer for disposal; ReleaseHandle and both Dispose paths all end in
 * the same ajps call.
 */
using System;
using System.Runtime.InteropServices;

internal partial class DimNumberHandle : IDisposable
{
    public unsafe IMcDimNumber* Pointer;

    private void ReleaseHandle()
    {
        this.ajps();
    }

    // Operators
    public static unsafe implicit operator IMcDimNumber*(DimNumberHandle n)
    {
        // Hands out the stored pointer itself; converting a null handle throws
        // NullReferenceException here.
        return n.Pointer;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ajps();
        }
        else
        {
            this.ajps();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
