/*
 * Wraps native geometry objects in managed classes, each holding a raw native pointer and
 * forwarding its calls to functions on Module1. Two wrapper shapes appear. The *Base classes keep
 * the pointer and an ownership flag in private fields, which ReplaceNPtr and Dispose update. The
 * WrappedObject subclasses keep the pointer through the inherited MPtr and supply
 * DestroyNativeObject to release it. Most instance methods that call native code end with
 * GC.KeepAlive(this), so the wrapper stays reachable until the native call has returned.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace BelneNor
{
  public abstract partial class BreaksRebuildBase : IDisposable
  { 
    /// <summary>
    /// Native object this wrapper addresses. The constructor or ReplaceNPtr sets it, and nothing
    /// else in this class writes it.
    /// </summary>
    private unsafe global::MbBreaksRebuild* m_ptr;
    /// <summary>
    /// Ownership flag stored with the pointer. ReplaceNPtr always overwrites it together with
    /// m_ptr, so the two stay paired.
    /// </summary>
    private bool m_pointerOwner;

    protected unsafe global::MbBreaksRebuild* RootNPtr
    {
      get {
            return this.m_ptr;
        }
    }

    /// <summary>
    /// Returns the same pointer as RootNPtr. Both exist so that derived classes can expose NPtr and
    /// NRef with one source.
    /// </summary>
    protected unsafe global::MbBreaksRebuild* RootNRef
    {
      get {
            return this.m_ptr;
        }
    }

    internal bool IsPointerOwner
    {
      // U1 marshals the bool as a single byte when this getter crosses the interop boundary.
      [return: MarshalAs(UnmanagedType.U1)]
      get {
            return this.m_pointerOwner;
        }
    }

    protected unsafe BreaksRebuildBase(global::MbBreaksRebuild* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      this.m_ptr = ptr;
      this.m_pointerOwner = pointerOwner;
    }

    /// <summary>
    /// The old object is released before the fields are overwritten, because after the assignment
    /// the old pointer is no longer reachable from this wrapper. For example, ReplaceNPtr(p2, true,
    /// true) on a wrapper holding p1 first runs TryDeleteNObj against p1, then stores p2 as owned.
    /// </summary>
    internal unsafe void ReplaceNPtr(global::MbBreaksRebuild* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      if (needDeleteExistingObj)
        this.TryDeleteNObj();
      this.m_ptr = newPtr;
      this.m_pointerOwner = isPointerOwner;
    }

    /// <summary>
    /// The disposing flag is not consulted here, so explicit disposal and the finalizer path run
    /// the same TryDeleteNObj step.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      this.TryDeleteNObj();
    }

    /// <summary>
    /// Standard dispose pattern: the virtual Dispose(true) runs first, and then SuppressFinalize
    /// stops the finalizer from repeating the cleanup.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
    }
  }

  /// <summary>
  /// Sealed wrapper that exposes the base pointer as typed NPtr and NRef, as an IntPtr through
  /// MPtr, and as an array view through baseNumbers.
  /// </summary>
  public sealed class MbBreaksRebuild : BreaksRebuildBase
  {
    internal unsafe global::MbBreaksRebuild* NPtr
    {
      get {
            return this.RootNPtr;
        }
    }

    internal unsafe global::MbBreaksRebuild* NRef
    {
      get {
            return this.RootNPtr;
        }
    }

    /// <summary>
    /// Round-trips the native pointer as an IntPtr. A zero IntPtr maps to and from a null pointer.
    /// </summary>
    public unsafe IntPtr MPtr
    {
      get {
            return (IntPtr) ((void*) this.RootNPtr);
        }
      // The setter passes false for both flags, so the previous object is never released and the
      // new pointer is marked as not owned. Assigning MPtr only re-points the wrapper.
      set {
            this.ReplaceNPtr((global::MbBreaksRebuild*) ((IntPtr)value).ToPointer(), false, false);
        }
    }

    /// <summary>
    /// Each read builds a new SizeT_SArray over the same native address, reinterpreted as
    /// NativeBlock40Part81*, with false as the second constructor argument. Callers therefore get
    /// distinct wrapper objects that share one native block.
    /// </summary>
    public unsafe SizeT_SArray baseNumbers
    {
      get {
            return new SizeT_SArray((NativeBlock40Part81*) this.RootNPtr, false);
        }
    }
  }

  /// <summary>
  /// MbPlaneItem subclass with no state of its own. It accepts either the managed MbRefItemPtr or a
  /// raw MbRefItem pointer and hands both to the base constructor.
  /// </summary>
  public class MbMultiline : MbPlaneItem
  {
    public MbMultiline(MbRefItemPtr ptr)
      : base(ptr)
    {
    }

    public unsafe MbMultiline(global::MbRefItem* ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Passes the disposing flag through to the base unchanged. Both branches call the same base
    /// method with the same value.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        base.Dispose(true);
      else
        base.Dispose(false);
    }
  }

  /// <summary>
  /// MbCurve subclass with no state of its own. Its constructors and Dispose simply pass their
  /// arguments on to MbCurve.
  /// </summary>
  public class MbContour : MbCurve
  {
    public MbContour(MbRefItemPtr ptr)
      : base(ptr)
    {
    }

    public unsafe MbContour(global::MbRefItem* ptr)
      : base(ptr)
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        base.Dispose(true);
      else
        base.Dispose(false);
    }
  }

  /// <summary>
  /// Holds a native MbRegTransform pointer and its ownership flag. The same ReplaceNPtr and Dispose
  /// sequence is used as in BreaksRebuildBase.
  /// </summary>
  public abstract class RegTransformBase : IDisposable
  {
    private unsafe global::MbRegTransform* m_ptr;
    private bool m_pointerOwner;

    protected unsafe global::MbRegTransform* RootNPtr
    {
      get {
            return this.m_ptr;
      }
    }

    protected unsafe global::MbRegTransform* RootNRef
    {
      get {
            return this.m_ptr;
        }
    }

    internal bool IsPointerOwner
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
            return this.m_pointerOwner;
        }
    }

    /// <summary>
    /// Only clears the stored pointer and makes no Module1 call, whatever m_pointerOwner says.
    /// After this runs, RootNPtr reads null until a new pointer is assigned.
    /// </summary>
    private unsafe void TryDeleteNObj()
    {
      this.m_ptr = null;
      GC.KeepAlive((object) this);
    }

    protected unsafe RegTransformBase(global::MbRegTransform* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      this.m_ptr = ptr;
      this.m_pointerOwner = pointerOwner;
    }

    /// <summary>
    /// When needDeleteExistingObj is true, TryDeleteNObj clears m_ptr first. The new pointer and
    /// flag are then written, so the fields always end up holding the arguments.
    /// </summary>
    internal unsafe void ReplaceNPtr(global::MbRegTransform* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      if (needDeleteExistingObj)
        this.TryDeleteNObj();
      this.m_ptr = newPtr;
      this.m_pointerOwner = isPointerOwner;
    }

    /// <summary>
    /// Disposal ends with m_ptr set to null, so later reads of RootNPtr or MPtr return null or
    /// IntPtr.Zero.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      this.TryDeleteNObj();
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
    }
  }

  /// <summary>
  /// Public wrapper over RegTransformBase. It can start empty and be pointed at a native object
  /// later through MPtr.
  /// </summary>
  public class MbRegTransform : RegTransformBase
  {
    internal unsafe global::MbRegTransform* NPtr
    {
      get {
            return this.RootNPtr;
      }
    }

    internal unsafe global::MbRegTransform* NRef
    {
      get {
            return this.RootNPtr;
        }
    }

    public unsafe IntPtr MPtr
    {
      get {
            return (IntPtr) ((void*) this.RootNPtr);
        }
      // Re-points the wrapper without releasing the old object and without taking ownership of the
      // new one.
      set {
            this.ReplaceNPtr((global::MbRegTransform*) ((IntPtr)value).ToPointer(), false, false);
        }
    }

    /// <summary>
    /// Starts with a null, non-owned pointer. MPtr reads IntPtr.Zero until it is assigned.
    /// </summary>
    public unsafe MbRegTransform()
      : base((global::MbRegTransform*) null, false)
    {
    }
  }

  public abstract partial class AutoRegTransformBase : IDisposable
  {
    /// <summary>
    /// Native pointer, set only by the constructor in the code here. The Dispose path passes it to
    /// TryDeleteNObj.
    /// </summary>
    private unsafe global::MbAutoRegTransform* m_ptr;
    private bool m_pointerOwner;

    protected unsafe global::MbAutoRegTransform* RootNPtr
    {
      get {
            return this.m_ptr;
        }
    }

    protected unsafe global::MbAutoRegTransform* RootNRef
    {
      get {
            return this.m_ptr;
        }
    }

    internal bool IsPointerOwner
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
            return this.m_pointerOwner;
        }
    }

    /// <summary>
    /// The flag is ignored, and TryDeleteNObj runs on both the explicit and the finalizer path.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      this.TryDeleteNObj();
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
    }

    protected unsafe AutoRegTransformBase(global::MbAutoRegTransform* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      this.m_ptr = ptr;
      this.m_pointerOwner = pointerOwner;
    }
  }

  /// <summary>
  /// WrappedObject subclass over a native MbMatrix. The pointer comes from the inherited MPtr, and
  /// DestroyNativeObject tells the base how to release it.
  /// </summary>
  public class MbMatrix : WrappedObject
  {
    public MbMatrix(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
      : base(ptr, autodelete)
    {
    }

    public MbMatrix(IntPtr ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Widens both indices from uint to ulong before the native call, so any uint value reaches syp
    /// unchanged. For example, El(2, 3) passes 2UL and 3UL.
    /// </summary>
    public unsafe double El(uint i, uint j)
    {
      double num = Module1.syp((global::MbMatrix*) ((IntPtr)this.MPtr).ToPointer(), (ulong) i, (ulong) j);
      GC.KeepAlive((object) this);
      return num;
    }

    /// <summary>
    /// Each read wraps the pointer returned by sxl in a new MbCartPoint, passing false as the
    /// second constructor argument.
    /// </summary>
    public unsafe MbCartPoint origin
    {
      get {
        MbCartPoint mbCartPoint = new MbCartPoint(Module1.sxl((global::MbMatrix*) ((void*) this.MPtr)), false);
        GC.KeepAlive((object) this);
        return mbCartPoint;
      }
    }

    /// <summary>
    /// When MPtr is zero, neither native call is made. Otherwise msx receives the typed pointer and
    /// then msy receives it as void*, in that order.
    /// </summary>
    protected override unsafe void DestroyNativeObject()
    {
      global::MbMatrix* pointer = (global::MbMatrix*) ((void*) this.MPtr);
      if ((IntPtr) pointer != IntPtr.Zero)
      {
        Module1.msx(pointer);
        Module1.msy((void*) pointer);
      }
      GC.KeepAlive((object) this);
    }

    internal unsafe global::MbMatrix* NPtr
    {
      get {
            return (global::MbMatrix*) ((IntPtr)this.MPtr).ToPointer();
        }
    }

    internal unsafe global::MbMatrix* NRef
    {
      get {
            return (global::MbMatrix*) ((IntPtr)this.MPtr).ToPointer();
        }
    }

    /// <summary>
    /// Exposes the inherited MPtr unchanged as the SysIntPtr override.
    /// </summary>
    internal override IntPtr SysIntPtr
    {
      get {
            return this.MPtr;
        }
    }

    /// <summary>
    /// Converts the typed pointer to IntPtr and forwards to the inherited IntPtr overload, keeping
    /// both flags as given.
    /// </summary>
    internal unsafe void ReplaceNPtr(global::MbMatrix* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      this.ReplaceNPtr(new IntPtr((void*) ptr), isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        base.Dispose(true);
      else
        base.Dispose(false);
    }
  }

  /// <summary>
  /// WrappedObject subclass over a native MbVector. It follows the MbMatrix layout, with its own
  /// release call.
  /// </summary>
  public class MbVector : WrappedObject
  {
    public MbVector(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
      : base(ptr, autodelete)
    {
    }

    public MbVector(IntPtr ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Passes MPtr to msw as it stands. There is no zero check here, unlike MbMatrix and
    /// MbControlData.
    /// </summary>
    protected override unsafe void DestroyNativeObject()
    {
      Module1.msw(((IntPtr) this.MPtr).ToPointer());
      GC.KeepAlive((object) this);
    }

    internal unsafe global::MbVector* NPtr
    {
      get {
            return (global::MbVector*) ((IntPtr)this.MPtr).ToPointer();
        }
    }

    internal unsafe global::MbVector* NRef
    {
      get {
            return (global::MbVector*) ((IntPtr)this.MPtr).ToPointer();
        }
    }

    internal override IntPtr SysIntPtr
    {
      get {
            return this.MPtr;
        }
    }

    internal unsafe void ReplaceNPtr(global::MbVector* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      this.ReplaceNPtr(new IntPtr((void*) ptr), isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        base.Dispose(true);
      else
        base.Dispose(false);
    }
  }

  public abstract partial class DirectionBase : IDisposable
  {
    /// <summary>
    /// Native MbDirection pointer. MbDirection dereferences it directly in Angle and passes it to
    /// every Module1 call.
    /// </summary>
    private unsafe global::MbDirection* m_ptr;
    private bool m_pointerOwner;

    protected unsafe global::MbDirection* RootNPtr
    {
      get {
            return this.m_ptr;
        }
    }

    protected unsafe global::MbDirection* RootNRef
    {
      get {
            return this.m_ptr;
        }
    }

    internal bool IsPointerOwner
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
            return this.m_pointerOwner;
        }
    }

    internal unsafe void ReplaceNPtr(global::MbDirection* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      if (needDeleteExistingObj)
        this.TryDeleteNObj();
      this.m_ptr = newPtr;
      this.m_pointerOwner = isPointerOwner;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      this.TryDeleteNObj();
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
    }

    protected unsafe DirectionBase(global::MbDirection* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      this.m_ptr = ptr;
      this.m_pointerOwner = pointerOwner;
    }
  }

  /// <summary>
  /// Value-like wrapper over a native direction. Each operation forwards RootNPtr, together with
  /// the other operand's RootNPtr where there is one, to a Module1 function.
  /// </summary>
  public class MbDirection : DirectionBase
  {
    internal unsafe global::MbDirection* NPtr
    {
      get {
            return this.RootNPtr;
      }
    }

    internal unsafe global::MbDirection* NRef
    {
      get {
            return this.RootNPtr;
        }
    }

    public unsafe IntPtr MPtr
    {
      get {
            return (IntPtr) ((void*) this.RootNPtr);
        }
      set {
            this.ReplaceNPtr((global::MbDirection*) ((IntPtr)value).ToPointer(), false, false);
        }
    }

    /// <summary>
    /// Reads and writes the first double stored at the native address. A null pointer makes both
    /// accessors fault.
    /// </summary>
    public unsafe double Angle
    {
      get {
            return *(double*) this.RootNPtr;
        }
      set {
            *(double*) this.RootNPtr = value;
        }
    }

    /// <summary>
    /// The overloads differ only in the second argument, another wrapper's pointer or a double, and
    /// both go to Module1.rmz. Reading other.RootNPtr throws NullReferenceException when other is
    /// null.
    /// </summary>
    public unsafe void Rotate(MbDirection other)
    {
      Module1.rmz(this.RootNPtr, other.RootNPtr);
      GC.KeepAlive((object) this);
    }

    public unsafe void Rotate(double angle)
    {
      Module1.rmz(this.RootNPtr, angle);
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Passes the matrix's native pointer, taken from its MPtr, to rmy.
    /// </summary>
    public unsafe void Transform(MbMatrix matrix)
    {
      Module1.rmy(this.RootNPtr, matrix.NPtr);
      GC.KeepAlive((object) this);
    }

    public unsafe double DirectionAngle()
    {
      double num = Module1.rmx(this.RootNPtr);
      GC.KeepAlive((object) this);
      return num;
    }

    /// <summary>
    /// Hands both point wrappers' native pointers to rna along with this one. The two points are
    /// only read through NPtr here.
    /// </summary>
    public unsafe void Calculate(MbCartPoint from, MbCartPoint to)
    {
      Module1.rna(this.RootNPtr, from.NPtr, to.NPtr);
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Single-pointer native call with no return value; Perpendicular and Invert follow the same
    /// pattern.
    /// </summary>
    public unsafe void Normalize()
    {
      Module1.rnc(this.RootNPtr);
      GC.KeepAlive((object) this);
    }

    public unsafe void Perpendicular()
    {
      Module1.rmu(this.RootNPtr);
      GC.KeepAlive((object) this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool operator ==(MbDirection left, MbDirection right)
    {
      // A null operand is compared by reference. != makes its own native call rather than
      // negating this one.
      if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
        return ReferenceEquals(left, right);
      return Module1.rmt(left.RootNPtr, right.RootNPtr);
    }

    /// <summary>
    /// Instance counterpart to the operators; it calls rms, a separate native function from the
    /// ones == and != use. A null other throws when its RootNPtr is read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool Equal(MbDirection other)
    {
      bool flag = Module1.rms(this.RootNPtr, other.RootNPtr);
      GC.KeepAlive((object) this);
      return flag;
    }

    /// <summary>
    /// With exactly one null operand the result is true, and with two nulls it is false. Otherwise
    /// rmr decides.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool operator !=(MbDirection left, MbDirection right)
    {
      if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
        return !ReferenceEquals(left, right);
      return Module1.rmr(left.RootNPtr, right.RootNPtr);
    }

    public unsafe void Invert()
    {
      Module1.rmo(this.RootNPtr);
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// There is no null check, so a null operand throws NullReferenceException when its RootNPtr is
    /// read. The native result is returned as a double.
    /// </summary>
    public static unsafe double operator *(MbDirection left, MbDirection right)
    {
      return Module1.rmn(left.RootNPtr, right.RootNPtr);
    }

    /// <summary>
    /// Same shape as operator *, but forwards to rmm. No GC.KeepAlive is needed because neither
    /// operand is this.
    /// </summary>
    public static unsafe double operator |(MbDirection left, MbDirection right)
    {
      return Module1.rmm(left.RootNPtr, right.RootNPtr);
    }

    /// <summary>
    /// Both Init overloads go to rml. One copies from another wrapper's pointer, and the other
    /// passes two doubles.
    /// </summary>
    public unsafe void Init(MbDirection other)
    {
      Module1.rml(this.RootNPtr, other.RootNPtr);
      GC.KeepAlive((object) this);
    }

    public unsafe void Init(double xx, double yy)
    {
      Module1.rml(this.RootNPtr, xx, yy);
      GC.KeepAlive((object) this);
    }

    public unsafe void Set(double angle)
    {
      Module1.rmk(this.RootNPtr, angle);
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Returns rmj's int unchanged. The meaning of its values is defined natively.
    /// </summary>
    public unsafe int Relative(MbDirection other)
    {
      int num = Module1.rmj(this.RootNPtr, other.RootNPtr);
      GC.KeepAlive((object) this);
      return num;
    }

    /// <summary>
    /// accuracy is passed through unvalidated, so it is up to the caller to supply a meaningful
    /// tolerance.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool IsSame(MbDirection other, double accuracy)
    {
      bool flag = Module1.rmf(this.RootNPtr, other.RootNPtr, accuracy);
      GC.KeepAlive((object) this);
      return flag;
    }
  }

  /// <summary>
  /// Holds a native MbRegDuplicate pointer and its ownership flag. Disposal and replacement go
  /// through TryDeleteNObj.
  /// </summary>
  public abstract class RegDuplicateBase : IDisposable
  {
    private unsafe global::MbRegDuplicate* m_ptr;
    private bool m_pointerOwner;

    protected unsafe global::MbRegDuplicate* RootNPtr
    {
      get {
            return this.m_ptr;
        }
    }

    protected unsafe global::MbRegDuplicate* RootNRef
    {
      get {
            return this.m_ptr;
        }
    }

    internal bool IsPointerOwner
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
            return this.m_pointerOwner;
        }
    }

    /// <summary>
    /// Clears the pointer without a native call. Later reads of RootNPtr or MPtr yield null or
    /// IntPtr.Zero.
    /// </summary>
    private unsafe void TryDeleteNObj()
    {
      this.m_ptr = null;
      GC.KeepAlive((object) this);
    }

    protected unsafe RegDuplicateBase(global::MbRegDuplicate* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      this.m_ptr = ptr;
      this.m_pointerOwner = pointerOwner;
    }

    internal unsafe void ReplaceNPtr(global::MbRegDuplicate* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      if (needDeleteExistingObj)
        this.TryDeleteNObj();
      this.m_ptr = newPtr;
      this.m_pointerOwner = isPointerOwner;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      this.TryDeleteNObj();
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
    }
  }

  /// <summary>
  /// Sealed public wrapper over RegDuplicateBase with typed and IntPtr views of the same pointer.
  /// </summary>
  public sealed class MbRegDuplicate : RegDuplicateBase
  {
    internal unsafe global::MbRegDuplicate* NPtr
    {
      get {
            return this.RootNPtr;
      }
    }

    internal unsafe global::MbRegDuplicate* NRef
    {
      get {
            return this.RootNPtr;
        }
    }

    public unsafe IntPtr MPtr
    {
      get {
            return (IntPtr) ((void*) this.RootNPtr);
        }
      set {
            this.ReplaceNPtr((global::MbRegDuplicate*) ((IntPtr)value).ToPointer(), false, false);
        }
    }

    /// <summary>
    /// Starts empty and non-owned, so a native object must be supplied through MPtr before the
    /// pointer is used.
    /// </summary>
    public unsafe MbRegDuplicate()
      : base((global::MbRegDuplicate*) null, false)
    {
    }
  }

  public abstract partial class AutoRegDuplicateBase : IDisposable
  {
    /// <summary>
    /// Native pointer shared by RootNPtr and RootNRef. Only the constructor and ReplaceNPtr write
    /// it.
    /// </summary>
    private unsafe global::MbAutoRegDuplicate* m_ptr;
    private bool m_pointerOwner;

    protected unsafe global::MbAutoRegDuplicate* RootNPtr
    {
      get {
            return this.m_ptr;
        }
    }

    protected unsafe global::MbAutoRegDuplicate* RootNRef
    {
      get {
            return this.m_ptr;
        }
    }

    internal bool IsPointerOwner
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
            return this.m_pointerOwner;
        }
    }

    internal unsafe void ReplaceNPtr(global::MbAutoRegDuplicate* newPtr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      if (needDeleteExistingObj)
        this.TryDeleteNObj();
      this.m_ptr = newPtr;
      this.m_pointerOwner = isPointerOwner;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      this.TryDeleteNObj();
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
    }

    protected unsafe AutoRegDuplicateBase(global::MbAutoRegDuplicate* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      this.m_ptr = ptr;
      this.m_pointerOwner = pointerOwner;
    }
  }

  /// <summary>
  /// Sealed wrapper over AutoRegDuplicateBase. MPtr re-points it without deleting the previous
  /// object and without taking ownership.
  /// </summary>
  public sealed class MbAutoRegDuplicate : AutoRegDuplicateBase
  {
    internal unsafe global::MbAutoRegDuplicate* NPtr
    {
      get {
            return this.RootNPtr;
      }
    }

    internal unsafe global::MbAutoRegDuplicate* NRef
    {
      get {
            return this.RootNPtr;
        }
    }

    public unsafe IntPtr MPtr
    {
      get {
            return (IntPtr) ((void*) this.RootNPtr);
        }
      set {
            this.ReplaceNPtr((global::MbAutoRegDuplicate*) ((IntPtr)value).ToPointer(), false, false);
        }
    }
  }

  /// <summary>
  /// WrappedObject subclass over a native MbRect, with per-axis queries and native equality
  /// operators.
  /// </summary>
  public class MbRect : WrappedObject
  {
    public MbRect(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
      : base(ptr, autodelete)
    {
    }

    public MbRect(IntPtr ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Returns uku's result for the native rectangle. IsDegenerateY has the same shape with ukt.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool IsDegenerateX()
    {
      bool flag = Module1.uku((global::MbRect*) ((void*) this.MPtr));
      GC.KeepAlive((object) this);
      return flag;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool IsDegenerateY()
    {
      bool flag = Module1.ukt((global::MbRect*) ((void*) this.MPtr));
      GC.KeepAlive((object) this);
      return flag;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool operator ==(MbRect left, MbRect other)
    {
      // Compares the two native rectangles; a null operand is compared by reference.
      if (ReferenceEquals(left, null) || ReferenceEquals(other, null))
        return ReferenceEquals(left, other);
      return Module1.ukr((global::MbRect*) ((void*) left.MPtr), (global::MbRect*) ((void*) other.MPtr));
    }

    /// <summary>
    /// With one null operand the result is true, and with both null it is false. Otherwise ukq
    /// decides, independently of the ukr call used by ==.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool operator !=(MbRect left, MbRect other)
    {
      if (ReferenceEquals(left, null) || ReferenceEquals(other, null))
        return !ReferenceEquals(left, other);
      return Module1.ukq((global::MbRect*) ((void*) left.MPtr), (global::MbRect*) ((void*) other.MPtr));
    }

    /// <summary>
    /// Passes MPtr to msv without a zero check. MbControlData and MbMatrix check for zero first.
    /// </summary>
    protected override unsafe void DestroyNativeObject()
    {
      Module1.msv(((IntPtr) this.MPtr).ToPointer());
      GC.KeepAlive((object) this);
    }

    internal unsafe global::MbRect* NPtr
    {
      get {
            return (global::MbRect*) ((IntPtr)this.MPtr).ToPointer();
        }
    }

    internal unsafe global::MbRect* NRef
    {
      get {
            return (global::MbRect*) ((IntPtr)this.MPtr).ToPointer();
        }
    }

    internal override IntPtr SysIntPtr
    {
      get {
            return this.MPtr;
        }
    }

    internal unsafe void ReplaceNPtr(global::MbRect* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      this.ReplaceNPtr(new IntPtr((void*) ptr), isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        base.Dispose(true);
      else
        base.Dispose(false);
    }
  }

  /// <summary>
  /// WrappedObject subclass over a native MbControlData. Its release step calls two native
  /// functions.
  /// </summary>
  public class MbControlData : WrappedObject
  {
    public MbControlData(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
      : base(ptr, autodelete)
    {
    }

    public MbControlData(IntPtr ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Skips both calls when MPtr is zero. Otherwise msu runs on the typed pointer first, then
    /// Module1.delete receives the same pointer and the size constant 96.
    /// </summary>
    protected override unsafe void DestroyNativeObject()
    {
      global::MbControlData* pointer = (global::MbControlData*) ((void*) this.MPtr);
      if ((IntPtr) pointer != IntPtr.Zero)
      {
        Module1.msu(pointer);
        Module1.delete((void*) pointer, 96UL);
      }
      GC.KeepAlive((object) this);
    }

    internal unsafe global::MbControlData* NPtr
    {
      get {
            return (global::MbControlData*) ((IntPtr)this.MPtr).ToPointer();
        }
    }

    internal unsafe global::MbControlData* NRef
    {
      get {
            return (global::MbControlData*) ((IntPtr)this.MPtr).ToPointer();
        }
    }

    internal override IntPtr SysIntPtr
    {
      get {
            return this.MPtr;
        }
    }

    /// <summary>
    /// Forwards to the inherited IntPtr overload, so ownership and deletion follow WrappedObject's
    /// rules for that overload.
    /// </summary>
    internal unsafe void ReplaceNPtr(global::MbControlData* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      this.ReplaceNPtr(new IntPtr((void*) ptr), isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        base.Dispose(true);
      else
        base.Dispose(false);
    }
  }
}
