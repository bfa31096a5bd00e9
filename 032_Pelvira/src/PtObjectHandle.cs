/*
 * Carries the IMcPTObject pointer that McPtObject.GetImpObj caches before disposing the holder.
 */
using System;
using System.Runtime.InteropServices;

internal partial class PtObjectHandle : IDisposable
{
    public unsafe IMcPTObject* Pointer;

    private void ReleaseHandle()
    {
        this.ajqu();
    }

    // Operators
    public static unsafe implicit operator IMcPTObject*(PtObjectHandle n)
    {
        return n.Pointer;
    }

    /// <summary>
    /// ajqu runs whatever disposing is, and each Dispose call runs it again since no flag is kept.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ajqu();
        }
        else
        {
            this.ajqu();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
