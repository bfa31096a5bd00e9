/*
 * Holds a raw IMcPropertySource pointer, converts implicitly to that pointer, and calls Release on
 * disposal through the virtual Dispose overload.
 */
using System;
using System.Runtime.InteropServices;

internal partial class ComPointerHolder2 : IDisposable
{
    public unsafe IMcPropertySource* Pointer;

    public static unsafe implicit operator IMcPropertySource*(ComPointerHolder2 holder)
    {
        return holder.Pointer;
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
