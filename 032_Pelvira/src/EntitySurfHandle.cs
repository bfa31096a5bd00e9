/*
 * Carries an IMcEntitySurf pointer that McOldRoughness.GetImpObj copies out before disposing this
 * holder.
 */
using System;
using System.Runtime.InteropServices;

internal partial class EntitySurfHandle : IDisposable
{
    public unsafe IMcEntitySurf* Pointer;

    private void ReleaseHandle()
    {
        this.ajpw();
    }

    // Operators
    public static unsafe implicit operator IMcEntitySurf*(EntitySurfHandle n)
    {
        return n.Pointer;
    }

    /// <summary>
    /// ajpw runs on either branch, and since nothing records a release, every Dispose call reaches
    /// it.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ajpw();
        }
        else
        {
            this.ajpw();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
