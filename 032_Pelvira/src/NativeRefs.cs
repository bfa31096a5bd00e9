/*
 * Six wrapper classes hold a native interface pointer for the material library, wall, poly wall,
 * window, column and stair objects, and expose it through an implicit conversion. Each class
 * releases its pointer through ReleasePointer, which is called from both Dispose overloads and
 * from ReleaseOnFinalize. The GetImpObj methods of the architecture classes create one of these
 * from their IUnknown pointer inside a using block. They copy NativePointer into a cached m_pClass
 * field and let Dispose run when the block ends.
 */
using System;

internal partial class NativeMaterialLibraryRef : IDisposable
{
    /// <summary>
    /// Raw interface pointer returned by the implicit conversion; the architecture wrappers'
    /// GetImpObj methods also read it directly.
    /// </summary>
    public unsafe IMcMaterialLibrary* NativePointer;

    private void ReleaseOnFinalize()
    {
        ReleasePointer();
    }

    /// <summary>
    /// Lets a wrapper be passed where the native interface pointer is expected; it reads the field
    /// of reference, so a null reference throws NullReferenceException.
    /// </summary>
    public static unsafe implicit operator IMcMaterialLibrary*(NativeMaterialLibraryRef reference)
    {
        return reference.NativePointer;
    }

    /// <summary>
    /// Releases the pointer whether disposing is true or false, so a call from Dispose behaves the
    /// same as a call from any other path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        ReleasePointer();
    }

    public void Dispose()
    {
        Dispose(true);
        // Runs after the release, so the runtime does not finalize an object whose pointer has
        // already been released.
        GC.SuppressFinalize(this);
    }
}

internal partial class NativeWallRef : IDisposable
{
    public unsafe IMcPTWall* NativePointer;

    private void ReleaseOnFinalize()
    {
        ReleasePointer();
    }

    public static unsafe implicit operator IMcPTWall*(NativeWallRef reference)
    {
        return reference.NativePointer;
    }

    protected virtual void Dispose(bool disposing)
    {
        ReleasePointer();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

internal partial class NativePolyWallRef : IDisposable
{
    public unsafe IMcPTPolyWall* NativePointer;

    private void ReleaseOnFinalize()
    {
        ReleasePointer();
    }

    public static unsafe implicit operator IMcPTPolyWall*(NativePolyWallRef reference)
    {
        return reference.NativePointer;
    }

    protected virtual void Dispose(bool disposing)
    {
        ReleasePointer();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

internal partial class NativeWindowRef : IDisposable
{
    public unsafe IMcPTWindow* NativePointer;

    private void ReleaseOnFinalize()
    {
        ReleasePointer();
    }

    public static unsafe implicit operator IMcPTWindow*(NativeWindowRef reference)
    {
        return reference.NativePointer;
    }

    protected virtual void Dispose(bool disposing)
    {
        ReleasePointer();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

internal partial class NativeColumnRef : IDisposable
{
    public unsafe IMcPTColumn* NativePointer;

    private void ReleaseOnFinalize()
    {
        ReleasePointer();
    }

    public static unsafe implicit operator IMcPTColumn*(NativeColumnRef reference)
    {
        return reference.NativePointer;
    }

    protected virtual void Dispose(bool disposing)
    {
        ReleasePointer();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

internal partial class NativeStairRef : IDisposable
{
    public unsafe IMcPTStair* NativePointer;

    private void ReleaseOnFinalize()
    {
        ReleasePointer();
    }

    public static unsafe implicit operator IMcPTStair*(NativeStairRef reference)
    {
        return reference.NativePointer;
    }

    protected virtual void Dispose(bool disposing)
    {
        ReleasePointer();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
