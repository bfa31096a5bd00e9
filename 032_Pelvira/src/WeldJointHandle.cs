/*
 * Holds the IMcWeldJoint pointer that McWeldJoint.GetImpObj caches, after which the holder is
 * disposed.
 */
using System;
using System.Runtime.InteropServices;

internal partial class WeldJointHandle : IDisposable
{
    public unsafe IMcWeldJoint* Pointer;

    private void ReleaseHandle()
    {
        this.ajqa();
    }

    // Operators
    public static unsafe implicit operator IMcWeldJoint*(WeldJointHandle n)
    {
        return n.Pointer;
    }

    /// <summary>
    /// Both branches call ajqa; nothing marks the handle released, so a second Dispose runs ajqa
    /// again.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ajqa();
        }
        else
        {
            this.ajqa();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
