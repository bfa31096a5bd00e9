/*
 * Wraps a native MbBooleanFlags object and exposes its switches as managed properties. The
 * abstract base holds the pointer and ownership flag and frees the object through
 * Module1.DeleteMbBooleanFlags, but only when owned. MbBooleanFlags forwards each call to its own
 * Module1 routine, passing RootNPtr, and afterwards keeps the wrapper alive with GC.KeepAlive.
 * InitBoolean and InitCutting take the same two switches and call separate routines. doClosed and
 * isCutting are read-only, while repairShellEdges is write-only.
 */
namespace BelneNor
{
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.Versioning;
  using System.Runtime.ConstrainedExecution;
  using System.Runtime.ExceptionServices;
  using System.Security.Permissions;
  
  public abstract partial class BooleanFlagsHandleBase : IDisposable
  {
    private unsafe global::MbBooleanFlags* m_ptr;
    
    private bool m_pointerOwner;
    /// <summary>
    /// An owned object is deleted at most once, because the pointer is nulled on every call, owned
    /// or not.
    /// </summary>
    private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbBooleanFlags(m_ptr); m_ptr = null; }
    
    // protected
    protected unsafe global::MbBooleanFlags* RootNPtr
    {
      get
      {
        return m_ptr;
      }
    }
    
    // protected
    protected unsafe global::MbBooleanFlags* RootNRef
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
        // Exposes only the flag, so internal callers can tell whether disposing this wrapper would
        // free the native object.
        return m_pointerOwner;
      }
    }
    
    // protected
    protected unsafe BooleanFlagsHandleBase(global::MbBooleanFlags* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      m_ptr = ptr;
      m_pointerOwner = pointerOwner;
    }
    
    private void _NET_DESTRUCTOR_IMPL()
    {
      TryDeleteNObj();
    }
    
    // Finalizer (or destructor)
    ~BooleanFlagsHandleBase()
    {
      _NET_DESTRUCTOR_IMPL();
    }
    
    private void _NET_RELEASE_IMPL()
    {
      TryDeleteNObj();
    }
    
    public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
    
    // internal
    internal unsafe void ReplaceNPtr(global::MbBooleanFlags* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // Without deletion, an owned object is simply dropped from this wrapper and will not be
      // freed by it.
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
      // Both paths reach TryDeleteNObj, so the bool does not change what gets released.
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
      // Skipping finalization is fine because the pointer is already null after the release above.
      GC.SuppressFinalize(this);
    }
  }
  
  /// <summary>
  /// Unlike the sibling wrappers, this class is not sealed, so subclasses inherit the same pointer
  /// and ownership handling.
  /// </summary>
  public class MbBooleanFlags : BooleanFlagsHandleBase
  {
    // Parameterless Properties
    // internal
    internal unsafe global::MbBooleanFlags* NPtr
    {
      get
      {
        return RootNPtr;
      }
    }
    
    // internal
    internal unsafe global::MbBooleanFlags* NRef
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
        // A pointer assigned through MPtr is always borrowed. The previous object is neither freed
        // nor tracked afterwards.
        ReplaceNPtr((global::MbBooleanFlags*) value.ToPointer(), false, false);
      }
    }
    
    // Non-default non-copy constructors
    // internal
    internal unsafe MbBooleanFlags(global::MbBooleanFlags* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
      : base(ptr, pointerOwner)
    {
    }
    
    // Methods
    // public
    public unsafe void InitBoolean([MarshalAs(UnmanagedType.U1)] bool closed, [MarshalAs(UnmanagedType.U1)] bool allowNonIntersecting)
    {
      // Both switches go to Module1.npe in the order given. InitCutting passes the same pair to a
      // different routine.
      Module1.npe(RootNPtr, closed, allowNonIntersecting);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe void InitCutting([MarshalAs(UnmanagedType.U1)] bool closed, [MarshalAs(UnmanagedType.U1)] bool allowNonIntersecting)
    {
      // isCutting is read back from native code and has no setter, so these Init methods are the
      // only way shown to change that mode.
      Module1.npd(RootNPtr, closed, allowNonIntersecting);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe bool mergeFaces
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // Each getter reads the native state fresh on every access. Nothing is cached on the
        // managed side.
        bool __ret = Module1.npc(RootNPtr);
        GC.KeepAlive(this);
        return __ret;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        Module1.npb(RootNPtr, value);
        GC.KeepAlive(this);
      }
    }
    
    // public
    public unsafe bool mergeEdges
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        bool __ret = Module1.npa(RootNPtr);
        GC.KeepAlive(this);
        return __ret;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        Module1.noz(RootNPtr, value);
        GC.KeepAlive(this);
      }
    }
    
    // public
    public unsafe bool doClosed
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // doClosed has no setter here. The closed argument of InitBoolean and InitCutting is the
        // only input shown that relates to it.
        bool __ret = Module1.noy(RootNPtr);
        GC.KeepAlive(this);
        return __ret;
      }
    }
    
    // public
    public unsafe bool checkEnclosure
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        bool __ret = Module1.nox(RootNPtr);
        GC.KeepAlive(this);
        return __ret;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        Module1.now(RootNPtr, value);
        GC.KeepAlive(this);
      }
    }
    
    // public
    public unsafe bool allowNonIntersecting
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        bool __ret = Module1.nov(RootNPtr);
        GC.KeepAlive(this);
        return __ret;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        Module1.nou(RootNPtr, value);
        GC.KeepAlive(this);
      }
    }
    
    // public
    public unsafe bool isCutting
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // Read-only: this value comes back from Module1.nos.
        bool __ret = Module1.nos(RootNPtr);
        GC.KeepAlive(this);
        return __ret;
      }
    }
    
    // public
    public unsafe bool repairShellEdges
    {
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        Module1.noq(RootNPtr, value);
        GC.KeepAlive(this);
      }
    }
  }
}
