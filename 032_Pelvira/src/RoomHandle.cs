/*
 * Holds the IMcRoom pointer read once by McRoom.GetImpObj; the holder is disposed right after.
 */
using System;
using System.Runtime.InteropServices;

internal partial class RoomHandle : IDisposable
{
    public unsafe IMcRoom* Pointer;

    private void ReleaseHandle()
    {
        this.ajqs();
    }

    // Operators
    public static unsafe implicit operator IMcRoom*(RoomHandle n)
    {
        return n.Pointer;
    }

    /// <summary>
    /// The same ajqs call runs on both branches, and no disposed flag is kept.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ajqs();
        }
        else
        {
            this.ajqs();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
