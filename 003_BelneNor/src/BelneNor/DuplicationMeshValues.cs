/*
 * Wraps a native DuplicationMeshValues object in a managed handle whose base owns or borrows the
 * pointer. Setters and getters for direction, step, step count, the polar flag, the axis flag and
 * the center each forward RootNPtr to a Module1 routine, then call GC.KeepAlive(this) so
 * finalization cannot free the object mid-call. Most methods take a bool first that is passed
 * straight through to native code, so one wrapper addresses two parallel sets of values. Release
 * goes through Module1.DeleteDuplicationMeshValues, and only when the wrapper owns the pointer.
 */
namespace BelneNor
{
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.Versioning;
  using System.Runtime.ConstrainedExecution;
  using System.Runtime.ExceptionServices;
  using System.Security.Permissions;
  
  public abstract partial class DuplicationMeshValuesHandleBase : IDisposable
  {
    private unsafe global::DuplicationMeshValues* m_ptr;
    
    private bool m_pointerOwner;
    /// <summary>
    /// Deletes only an owned, non-null object, and nulls the pointer in every case. Disposing
    /// twice, or disposing and then finalizing, therefore deletes at most once.
    /// </summary>
    private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteDuplicationMeshValues(m_ptr); m_ptr = null; }
    
    // protected
    protected unsafe global::DuplicationMeshValues* RootNPtr
    {
      get
      {
        return m_ptr;
      }
    }
    
    // protected
    protected unsafe global::DuplicationMeshValues* RootNRef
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
    protected unsafe DuplicationMeshValuesHandleBase(global::DuplicationMeshValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      m_ptr = ptr;
      m_pointerOwner = pointerOwner;
    }
    
    private void _NET_DESTRUCTOR_IMPL()
    {
      TryDeleteNObj();
    }
    
    // Finalizer (or destructor)
    ~DuplicationMeshValuesHandleBase()
    {
      _NET_DESTRUCTOR_IMPL();
    }
    
    private void _NET_RELEASE_IMPL()
    {
      TryDeleteNObj();
    }
    
    /// <summary>
    /// Reads only the managed field, with no native call.
    /// </summary>
    public bool IsEmptyWrapper { [return: MarshalAs(UnmanagedType.U1)] get { unsafe { return m_ptr == null; } } }
    
    // internal
    internal unsafe void ReplaceNPtr(global::DuplicationMeshValues* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // Callers that replace an owned object without asking for deletion take over its release
      // themselves.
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
        _NET_RELEASE_IMPL();
      }
      else
      {
        _NET_DESTRUCTOR_IMPL();
      }
    }
    
    public void Dispose()
    {
      // Releases the native object right away, then drops the finalizer, which would otherwise
      // call TryDeleteNObj again with nothing left to free.
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
  
  public sealed partial class DuplicationMeshValues : DuplicationMeshValuesHandleBase, IDuplicationValues
  {
    // Parameterless Properties
    // internal
    internal unsafe global::DuplicationMeshValues* NPtr
    {
      get
      {
        return RootNPtr;
      }
    }
    
    // internal
    internal unsafe global::DuplicationMeshValues* NRef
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
        // Assigning MPtr never frees the old object and always marks the new one as borrowed.
        ReplaceNPtr((global::DuplicationMeshValues*) value.ToPointer(), false, false);
      }
    }
    
    // Non-default non-copy constructors
    // internal
    internal unsafe DuplicationMeshValues(global::DuplicationMeshValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
      : base(ptr, pointerOwner)
    {
    }
    
    // Methods
    // public
    public unsafe void Init(DuplicationMeshValues source)
    {
      global::DuplicationMeshValues* _this = RootNPtr;
      global::DuplicationMeshValues* _Value = source.RootNPtr;
      // This object's pointer comes first and source's second. A null source fails on the line
      // above, before native code runs.
      Module1.nql(_this, _Value);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe DuplicationValues* DuplicationValuesNPtr()
    {
      // The address is reused unchanged, typed as DuplicationValues.
      return (DuplicationValues*) RootNPtr;
    }
    
    // public
    public unsafe DuplicationValues* DuplicationValuesNRef()
    {
      return DuplicationValuesNPtr();
    }
    
    // public
    public unsafe void SetDirection([MarshalAs(UnmanagedType.U1)] bool first, MbVector3D dir)
    {
      global::DuplicationMeshValues* _this = RootNPtr;
      global::MbVector3D* _dir = dir.NPtr;
      // The vector is passed by its native pointer. Only this is kept alive, so dir must stay
      // referenced by the caller until the call returns.
      Module1.nqj(_this, first, _dir);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe void GetDirection([MarshalAs(UnmanagedType.U1)] bool first, MbVector3D dir)
    {
      global::DuplicationMeshValues* _this = RootNPtr;
      global::MbVector3D* _dir = dir.NPtr;
      // dir is passed in as the destination that Module1.nqi works with. The method itself returns
      // nothing.
      Module1.nqi(_this, first, _dir);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe void SetStep([MarshalAs(UnmanagedType.U1)] bool first, double step)
    {
      // first picks which of the two value sets the step applies to. The double is passed without
      // any range check here.
      Module1.nqh(RootNPtr, first, step);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe void SetNumStep([MarshalAs(UnmanagedType.U1)] bool first, uint num)
    {
      // The count is an unsigned int, so negative counts cannot be expressed from managed code.
      Module1.nqf(RootNPtr, first, num);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe bool Polar
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // The result is copied into a local so the wrapper can be kept alive before returning.
        bool __ret = Module1.nqd(RootNPtr);
        GC.KeepAlive(this);
        return __ret;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        Module1.nqc(RootNPtr, value);
        GC.KeepAlive(this);
      }
    }
    
    // public
    public unsafe bool IsAlongAxis
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // Read-only: this wrapper offers no setter for IsAlongAxis.
        bool __ret = Module1.nqb(RootNPtr);
        GC.KeepAlive(this);
        return __ret;
      }
    }
    
    // public
    public unsafe MbCartPoint3D Center
    {
      get
      {
        // Allocates a buffer for the result point. A null return is handled below rather than
        // throwing.
        global::MbCartPoint3D* __ret = (global::MbCartPoint3D*) Module1.mub(24);
        bool __deleteStubs = false;
        global::MbCartPoint3D* centerPtr;
        try
        {
          // Only a successfully allocated buffer is handed to Module1.nqa. Otherwise the result
          // pointer stays null.
          if (__ret != null)
          {
            centerPtr = Module1.nqa(RootNPtr, __ret);
            // The flag is set only after nqa returns. If nqa throws, it stays false and the
            // finally block releases the buffer.
            __deleteStubs = true;
          }
          else
          {
            centerPtr = null;
            __deleteStubs = true;
          }
        }
        finally
        {
          if (!__deleteStubs)
          {
            // Reached only when an exception left __deleteStubs false. The buffer is destroyed
            // through the unwind helper with Module1.mht.
            Module1.___CxxCallUnwindDelDtor(&Module1.mht, __ret);
          }
        }
        // The wrapper is created as owner of whatever pointer came back, so it frees that point on
        // dispose. When the allocation failed, it is an empty wrapper.
        MbCartPoint3D center = new MbCartPoint3D(centerPtr, true);
        GC.KeepAlive(this);
        return center;
      }
      set
      {
        global::DuplicationMeshValues* _this = RootNPtr;
        global::MbCartPoint3D* _c = value.NPtr;
        // Passes the point's native pointer. Only this is kept alive, so value must stay
        // referenced by the caller until npz returns.
        Module1.npz(_this, _c);
        GC.KeepAlive(this);
      }
    }
  }
}
