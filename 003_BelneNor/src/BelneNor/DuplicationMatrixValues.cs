/*
 * Wraps a native DuplicationMatrixValues object in a managed handle. The abstract base holds the
 * raw pointer and an ownership flag, and the sealed subclass adds typed accessors that call into
 * Module1. The native object is freed through Module1.DeleteDuplicationMatrixValues only when the
 * wrapper owns it, by either Dispose or the finalizer. The pointer is cleared afterwards, so a
 * second release does nothing. Each native call is followed by GC.KeepAlive(this), so the
 * finalizer cannot free the object while that call is still running.
 */
namespace BelneNor
{
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.Versioning;
  using System.Runtime.ConstrainedExecution;
  using System.Runtime.ExceptionServices;
  using System.Security.Permissions;
  
  public abstract partial class DuplicationMatrixValuesHandleBase : IDisposable
  {
    /// <summary>
    /// Raw address of the native object. It is null after any release, and it is shared with the
    /// subclass only through RootNPtr.
    /// </summary>
    private unsafe global::DuplicationMatrixValues* m_ptr;
    
    /// <summary>
    /// Decides whether TryDeleteNObj actually frees m_ptr. A borrowed pointer (false) is only
    /// forgotten, never deleted.
    /// </summary>
    private bool m_pointerOwner;
    /// <summary>
    /// Frees the object only when it is owned and non-null, but always nulls the pointer. After
    /// this the wrapper reports IsEmptyWrapper, and any later call hands null to native code.
    /// </summary>
    private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteDuplicationMatrixValues(m_ptr); m_ptr = null; }
    
    // protected
    protected unsafe global::DuplicationMatrixValues* RootNPtr
    {
      get
      {
        return m_ptr;
      }
    }
    
    // protected
    protected unsafe global::DuplicationMatrixValues* RootNRef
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
    protected unsafe DuplicationMatrixValuesHandleBase(global::DuplicationMatrixValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      m_ptr = ptr;
      m_pointerOwner = pointerOwner;
    }
    
    private void _NET_DESTRUCTOR_IMPL()
    {
      TryDeleteNObj();
    }
    
    // Finalizer (or destructor)
    ~DuplicationMatrixValuesHandleBase()
    {
      _NET_DESTRUCTOR_IMPL();
    }
    
    private void _NET_RELEASE_IMPL()
    {
      TryDeleteNObj();
    }
    
    /// <summary>
    /// True when the wrapper was built with null or its pointer has since been released or replaced
    /// with null.
    /// </summary>
    public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
    
    // internal
    internal unsafe void ReplaceNPtr(global::DuplicationMatrixValues* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // With false, the previous object is not freed here even if this wrapper owned it. It simply
      // stops being tracked.
      if (needDeleteExistingObj)
      {
        TryDeleteNObj();
      }
      m_ptr = newPtr;
      // The ownership flag is replaced together with the pointer, so the new object's lifetime
      // follows isPointerOwner and not the old setting.
      m_pointerOwner = isPointerOwner;
    }
    
    // Do not copy this function when creating new
    // wrappers for big classes, but customize manually
    [HandleProcessCorruptedStateExceptions]    // .NET 4 specific
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool _NET_DISPOSE_NATIVE_OBJECT)
    {
      // Both branches end in TryDeleteNObj, so an explicit Dispose and finalization release the
      // native object in the same way.
      if (_NET_DISPOSE_NATIVE_OBJECT)
      {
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
      // The native object is already released at this point, so the finalizer has nothing left to
      // do and is skipped.
      GC.SuppressFinalize(this);
    }
  }
  
  public sealed partial class DuplicationMatrixValues : DuplicationMatrixValuesHandleBase, IDuplicationValues
  {
    /// <summary>
    /// Matrices returns this field exactly as it is stored, without any native call.
    /// </summary>
    public MbMatrix3D_StdVector m_matrices;
    
    // Parameterless Properties
    // internal
    internal unsafe global::DuplicationMatrixValues* NPtr
    {
      get
      {
        return RootNPtr;
      }
    }
    
    // internal
    internal unsafe global::DuplicationMatrixValues* NRef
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
        // Adopts the given address as borrowed (not owned) and leaves the current object
        // untouched. The caller keeps responsibility for the target's lifetime.
        ReplaceNPtr((global::DuplicationMatrixValues*) value.ToPointer(), false, false);
      }
    }
    
    // Methods
    // public
    public unsafe void Init(DuplicationMatrixValues source)
    {
      global::DuplicationMatrixValues* _this = RootNPtr;
      // A null source throws NullReferenceException here, before any native call is made.
      global::DuplicationMatrixValues* _Value = source.RootNPtr;
      // Module1.npx receives this object's native pointer first and source's second.
      Module1.npx(_this, _Value);
      // Only this is passed to KeepAlive. The source wrapper stays reachable only through the
      // caller's own reference.
      GC.KeepAlive(this);
    }
    
    // public
    public MbMatrix3D_StdVector Matrices
    {
      get
      {
        return m_matrices;
      }
    }
    
    // public
    public unsafe DuplicationValues* DuplicationValuesNPtr()
    {
      // A plain pointer reinterpretation of the same address as the DuplicationValues type used by
      // IDuplicationValues.
      return (DuplicationValues*) RootNPtr;
    }
    
    // public
    public unsafe DuplicationValues* DuplicationValuesNRef()
    {
      return DuplicationValuesNPtr();
    }
  }
}
