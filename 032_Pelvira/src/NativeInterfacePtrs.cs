/*
 * Eight wrapper classes follow one pattern: each holds a typed native interface pointer in a
 * public Handle field and converts implicitly to that pointer type, so a wrapper can be passed
 * where the raw pointer is expected. Disposing any of them calls Release through the standard
 * Dispose pattern, then suppresses finalization.
 */
using System;

internal partial class NativeSolidPtr : IDisposable
{
  /// <summary>
  /// Public and writable; the implicit conversion returns it unchanged, so a null Handle converts
  /// to a null pointer.
  /// </summary>
  public unsafe IMc3dSolid* Handle;

  /// <summary>
  /// Reads ptr.Handle with no null check, so converting a null wrapper reference throws
  /// NullReferenceException.
  /// </summary>
  public static unsafe implicit operator IMc3dSolid*(NativeSolidPtr ptr)
  {
    return ptr.Handle;
  }

  /// <summary>
  /// Release runs whether disposing is true or false, so the flag changes nothing in this class.
  /// </summary>
  protected virtual void Dispose(bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    // Runs after Dispose(true), so the runtime is told not to finalize an object whose Release has
    // already run.
    GC.SuppressFinalize(this);
  }
}

internal partial class NativeAlienSolidPtr : IDisposable
{
  public unsafe IMc3dAlienSolid* Handle;

  public static unsafe implicit operator IMc3dAlienSolid*(NativeAlienSolidPtr ptr)
  {
    return ptr.Handle;
  }

  protected virtual void Dispose(bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

internal partial class NativeSectionPtr : IDisposable
{
  public unsafe IMc3dSection* Handle;

  public static unsafe implicit operator IMc3dSection*(NativeSectionPtr ptr)
  {
    return ptr.Handle;
  }

  protected virtual void Dispose(bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

internal partial class NativeDrawingViewPtr : IDisposable
{
  public unsafe IMc3dDrawingView* Handle;

  public static unsafe implicit operator IMc3dDrawingView*(NativeDrawingViewPtr ptr)
  {
    return ptr.Handle;
  }

  protected virtual void Dispose(bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

internal partial class NativeDocHistoryPtr : IDisposable
{
  public unsafe IMc3dDocHistory* Handle;

  public static unsafe implicit operator IMc3dDocHistory*(NativeDocHistoryPtr ptr)
  {
    return ptr.Handle;
  }

  protected virtual void Dispose(bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

internal partial class NativeIppDefPtr : IDisposable
{
  /// <summary>
  /// Same layout as NativeSolidPtr, typed for m3dIPPDef; the conversion and disposal behave
  /// identically.
  /// </summary>
  public unsafe m3dIPPDef* Handle;

  public static unsafe implicit operator m3dIPPDef*(NativeIppDefPtr ptr)
  {
    return ptr.Handle;
  }

  protected virtual void Dispose(bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

internal partial class NativeCircArrIppPtr : IDisposable
{
  public unsafe m3dCircArrIPP* Handle;

  public static unsafe implicit operator m3dCircArrIPP*(NativeCircArrIppPtr ptr)
  {
    return ptr.Handle;
  }

  protected virtual void Dispose(bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

internal partial class NativeRectArrIppPtr : IDisposable
{
  public unsafe m3dRectArrIPP* Handle;

  public static unsafe implicit operator m3dRectArrIPP*(NativeRectArrIppPtr ptr)
  {
    return ptr.Handle;
  }

  protected virtual void Dispose(bool disposing)
  {
    // As in every wrapper here, Release runs regardless of the disposing flag.
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}
