/*
 * Holds an IMcPTBaseWall pointer for McPTBaseWall.GetImpObj, which copies Pointer and disposes
 * this holder.
 */
using System;
using System.Runtime.InteropServices;

internal partial class PtBaseWallHandle : IDisposable
{
    public unsafe IMcPTBaseWall* Pointer;

    private void ReleaseHandle()
    {
        this.ajqw();
    }

    // Operators
    public static unsafe implicit operator IMcPTBaseWall*(PtBaseWallHandle n)
    {
        return n.Pointer;
    }

    /// <summary>
    /// Both branches run ajqw, so the disposing argument does not alter the release.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ajqw();
        }
        else
        {
            this.ajqw();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
