/*
 * Holds an IMcEntityRoughness pointer for McRoughness.GetImpObj, which reads Pointer and then
 * disposes the holder.
 */
using System;
using System.Runtime.InteropServices;

internal partial class EntityRoughnessHandle : IDisposable
{
    public unsafe IMcEntityRoughness* Pointer;

    private void ReleaseHandle()
    {
        this.ajpy();
    }

    // Operators
    public static unsafe implicit operator IMcEntityRoughness*(EntityRoughnessHandle n)
    {
        return n.Pointer;
    }

    /// <summary>
    /// Both branches call ajpy, so the disposing argument changes nothing, and no flag records an
    /// earlier call.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ajpy();
        }
        else
        {
            this.ajpy();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
