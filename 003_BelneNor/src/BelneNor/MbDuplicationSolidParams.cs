/*
 * Wraps a native MbDuplicationSolidParams object in a managed handle. The abstract base stores the
 * pointer and an ownership flag. On Dispose or finalization it frees the object through
 * Module1.DeleteMbDuplicationSolidParams, but only when owned, then clears the pointer. The sealed
 * subclass only exposes the pointer, as internal NPtr/NRef and as a public IntPtr through MPtr.
 */
namespace BelneNor
{
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.Versioning;
  using System.Runtime.ConstrainedExecution;
  using System.Runtime.ExceptionServices;
  using System.Security.Permissions;
  
  public abstract partial class DuplicationSolidParamsHandleBase : IDisposable
  {
    private unsafe global::MbDuplicationSolidParams* m_ptr;
    
    private bool m_pointerOwner;
    /// <summary>
    /// Nulling the pointer in every case makes repeated releases harmless and turns the wrapper
    /// into an empty one.
    /// </summary>
    private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbDuplicationSolidParams(m_ptr); m_ptr = null; }
    
    // protected
    protected unsafe global::MbDuplicationSolidParams* RootNPtr
    {
      get
      {
        // RootNPtr and RootNRef both return the same field.
        return m_ptr;
      }
    }
    
    // protected
    protected unsafe global::MbDuplicationSolidParams* RootNRef
    {
      get
      {
        return m_ptr;
      }
    }
    
    // internal
    internal bool IsPointerOwner
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return m_pointerOwner;
      }
    }
    
    // protected
    protected unsafe DuplicationSolidParamsHandleBase(global::MbDuplicationSolidParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      m_ptr = ptr;
      // The flag is taken as given. Passing true makes this wrapper responsible for deleting ptr.
      m_pointerOwner = pointerOwner;
    }
    
    private void _NET_DESTRUCTOR_IMPL()
    {
      TryDeleteNObj();
    }
    
    // Finalizer (or destructor)
    ~DuplicationSolidParamsHandleBase()
    {
      // Runs only if Dispose was never called, because Dispose suppresses finalization.
      _NET_DESTRUCTOR_IMPL();
    }
    
    private void _NET_RELEASE_IMPL()
    {
      TryDeleteNObj();
    }
    
    public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
    
    // internal
    internal unsafe void ReplaceNPtr(global::MbDuplicationSolidParams* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // The old pointer is freed only on request and only if owned. In every other case it is just
      // overwritten.
      if (needDeleteExistingObj)
      {
        TryDeleteNObj();
      }
      m_ptr = newPtr;
      m_pointerOwner = isPointerOwner;
    }
    
    // Do not copy this function when creating new
    // wrappers for big classes, but customize manually
    [HandleProcessCorruptedStateExceptions]    // .NET 4 specific
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool _NET_DISPOSE_NATIVE_OBJECT)
    {
      if (_NET_DISPOSE_NATIVE_OBJECT)
      {
        // Managed disposal and finalization both end in the same delete.
        _NET_RELEASE_IMPL();
      }
      else
      {
        _NET_DESTRUCTOR_IMPL();
      }
    }
    
    public void Dispose()
    {
      Dispose(true);
      // The native object is already gone, so running the finalizer would only repeat a no-op.
      GC.SuppressFinalize(this);
    }
  }
  
  /// <summary>
  /// Adds no native calls of its own, so its state can only be reached through the raw pointer.
  /// </summary>
  public sealed class MbDuplicationSolidParams : DuplicationSolidParamsHandleBase
  {
      /// <summary>
      /// Creates the wrapper from an existing native pointer. No managed-side constructor allocates
      /// a new object.
      /// </summary>
      internal unsafe MbDuplicationSolidParams(global::MbDuplicationSolidParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
    // Parameterless Properties
    // internal
    internal unsafe global::MbDuplicationSolidParams* NPtr
    {
      get
      {
        return RootNPtr;
      }
    }
    
    // internal
    internal unsafe global::MbDuplicationSolidParams* NRef
    {
      get
      {
        return RootNPtr;
      }
    }
    
    // public
    public unsafe IntPtr MPtr
    {
      get
      {
        return new IntPtr(RootNPtr);
      }
      set
      {
        // The IntPtr is adopted as borrowed, so disposing this wrapper will not free it. The old
        // object is left as is.
        ReplaceNPtr((global::MbDuplicationSolidParams*) value.ToPointer(), false, false);
      }
    }
  }
}
