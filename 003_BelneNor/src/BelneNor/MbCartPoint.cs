/*
 * Wraps a native MbCartPoint in a disposable managed object that also records whether the object
 * owns that pointer. CartPointHandle keeps the pointer and the ownership flag. Dispose, and
 * ReplaceNPtr when asked to delete, hand an owned non-null pointer to Module1.FreeCartPoint and
 * then clear it. MbCartPoint passes its pointer and the pointers of its arguments to RawWrappers,
 * then calls GC.KeepAlive so the wrapper stays reachable until the native call has returned.
 * Points returned by Transform and Move go through the one-argument constructor, so each new
 * wrapper owns its native result.
 */
namespace BelneNor
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Runtime;
	using System.Security.Permissions;

	public abstract partial class CartPointHandle : IDisposable
	{
        /// <exclude/>
		private unsafe global::MbCartPoint* m_ptr;

        /// <exclude/>
		private bool m_pointerOwner;
		/// <summary>
		/// m_ptr is cleared even when the wrapper does not own it. After this runs, IsEmptyWrapper
		/// is true, and a second Dispose finds null and passes nothing to Module1.FreeCartPoint.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeCartPoint(null, m_ptr); m_ptr = null; }

        unsafe protected global::MbCartPoint* RootNPtr {
            get { return m_ptr; }
        }

        unsafe protected global::MbCartPoint* RootNRef {
            get { return m_ptr; }
        }

        /// <exclude/>
        internal bool IsPointerOwner{
          [return: MarshalAs(UnmanagedType.U1)]
          get { return m_pointerOwner; }
        }

        unsafe protected CartPointHandle(global::MbCartPoint* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner){
          m_ptr = ptr;
          m_pointerOwner = pointerOwner;

        }

        public bool IsEmptyWrapper{
          [return: MarshalAs(UnmanagedType.U1)]
          get { unsafe { return m_ptr == null; } }
        }

        /// <summary>
        /// When needDeleteExistingObj is false, the old pointer is simply overwritten, whatever its
        /// ownership flag was. The new ownership flag always replaces the old one.
        /// </summary>
        unsafe internal void ReplaceNPtr(global::MbCartPoint* newPtr, bool isPointerOwner,[MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj){
          if(needDeleteExistingObj) {
            TryDeleteNObj();
          }
          m_ptr = newPtr;
          m_pointerOwner = isPointerOwner;

        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
          TryDeleteNObj();
        }

        /// <exclude/>
	    public void Dispose() {
          Dispose(true);
          GC.SuppressFinalize(this);
        }
    }
  public partial class MbCartPoint:CartPointHandle {
    unsafe internal global::MbCartPoint* NPtr {
      get { return RootNPtr; }
    }

    unsafe internal global::MbCartPoint* NRef {
      get { return RootNPtr; }
    }

    unsafe public IntPtr MPtr {
      get {
        return new IntPtr(RootNPtr);
      }

      set {
        // The setter stores the address as non-owning and leaves the previous pointer alone, so
        // the caller stays responsible for freeing both.
        ReplaceNPtr((global::MbCartPoint*)value.ToPointer(), false, false);
      }
    }

    /// <summary>
    /// A pointer passed without a flag counts as owned, so disposing this wrapper sends it to
    /// Module1.FreeCartPoint.
    /// </summary>
    unsafe internal MbCartPoint(global::MbCartPoint* ptr) : this(ptr, true) { }
    unsafe internal MbCartPoint(IntPtr ptr, bool pointerOwner) : this((global::MbCartPoint*)ptr.ToPointer(), pointerOwner) { }
    unsafe internal MbCartPoint(global::MbCartPoint* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) {
    }

    unsafe public void SetZero() {
      BelneNor.RawWrappers.SetZero(RootNPtr);
      GC.KeepAlive(this);
    }

    unsafe public MbCartPoint Transform(MbMatrix matr) {
      global::MbMatrix* matrPtr = matr.NPtr;
      // The matrix pointer is read before the call, and the native result becomes a new owning
      // MbCartPoint that is separate from this one.
      MbCartPoint retValue = new MbCartPoint(RawWrappers.Transform(RootNPtr, matrPtr));
      GC.KeepAlive(this);
      return retValue;
    }

    unsafe public MbCartPoint Move(double dx, double dy) {
      MbCartPoint retValue = new MbCartPoint(BelneNor.RawWrappers.Move(RootNPtr, dx, dy));
      GC.KeepAlive(this);
      return retValue;
    }

    unsafe public MbCartPoint Move(MbVector to) {
      global::MbVector* toPtr = to.NPtr;
      MbCartPoint retValue = new MbCartPoint(BelneNor.RawWrappers.Move(RootNPtr, toPtr));
      GC.KeepAlive(this);
      return retValue;
    }

    /// <summary>
    /// Passes this point's pointer, p1's and dir's to RawWrappers.Mirror and returns nothing, so
    /// any result stays in the native objects.
    /// </summary>
    unsafe public void Mirror(MbCartPoint p1, MbDirection dir) {
      global::MbDirection* dirPtr = dir.NPtr;
      global::MbCartPoint* p1Ptr = p1.RootNPtr;
      BelneNor.RawWrappers.Mirror(RootNPtr, p1Ptr, dirPtr);
      GC.KeepAlive(this);
    }

    unsafe public SizeT GetDimension() {
      // Does not use this point's pointer: the value comes only from RawWrappers.GetDimension and
      // is wrapped in a SizeT.
      SizeT retValue = new SizeT(BelneNor.RawWrappers.GetDimension());
      SizeT cvr = retValue;
      GC.KeepAlive(this);
      return cvr;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public bool Equal(MbCartPoint with) {
      bool retValue;
      // A null argument throws NullReferenceException here, before any native call is made.
      global::MbCartPoint* withPtr = with.RootNPtr;
      retValue = BelneNor.RawWrappers.Equal(RootNPtr, withPtr);
      GC.KeepAlive(this);
      return retValue;
    }
  }
}
