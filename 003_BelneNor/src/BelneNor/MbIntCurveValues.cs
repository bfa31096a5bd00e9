/*
 * Wraps three native types: MbIntCurveValues, MbIntCurveParams and MbIntCurveResults. Each has an
 * abstract handle class that holds the pointer and an ownership flag, plus a thin public class
 * that exposes the pointer as NPtr, NRef and MPtr. Each handle releases an owned non-null pointer
 * on Dispose, or on ReplaceNPtr when asked to delete, and then sets it to null. The release calls
 * are DeleteMbIntCurveValues, FreeIntCurveParams and FreeIntCurveResults on Module1.
 * MbIntCurveOnePointValues and MbIntCurveLimitPointsValues keep their pointer as an
 * MbIntCurveValues in the base handle and cast it to their own native type whenever it is read.
 */
namespace BelneNor
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Runtime;
	using System.Security.Permissions;

	public abstract partial class IntCurveValuesHandle : IDisposable
	{
        /// <exclude/>
		private unsafe global::MbIntCurveValues* m_ptr;

        /// <exclude/>
		private bool m_pointerOwner;
		/// <summary>
		/// DeleteMbIntCurveValues takes only the pointer, while the Params and Results handles call
		/// Free functions with a leading null. The pointer is cleared whether or not it was owned.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbIntCurveValues(m_ptr); m_ptr = null; }

        unsafe protected global::MbIntCurveValues* RootNPtr {
            get { return m_ptr; }
        }

        unsafe protected global::MbIntCurveValues* RootNRef {
            get { return m_ptr; }
        }

        /// <exclude/>
        internal bool IsPointerOwner{
          [return: MarshalAs(UnmanagedType.U1)]
          get { return m_pointerOwner; }
        }

        unsafe protected IntCurveValuesHandle(global::MbIntCurveValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner){
          m_ptr = ptr;
          m_pointerOwner = pointerOwner;

        }

        public bool IsEmptyWrapper{
          [return: MarshalAs(UnmanagedType.U1)]
          get { unsafe { return m_ptr == null; } }
        }

        unsafe internal void ReplaceNPtr(global::MbIntCurveValues* newPtr, bool isPointerOwner,[MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj){
          // The old pointer is released first, and only if it was owned and non-null. The new
          // pointer and ownership flag are stored afterwards, whatever the old state was.
          if(needDeleteExistingObj) {
            TryDeleteNObj();
          }
          m_ptr = newPtr;
          m_pointerOwner = isPointerOwner;

        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
          // Dispose() and any override that calls base.Dispose both reach TryDeleteNObj. Because
          // that method sets m_ptr to null, a repeated Dispose releases nothing.
          TryDeleteNObj();
        }

        /// <exclude/>
	    public void Dispose() {
          Dispose(true);
          GC.SuppressFinalize(this);
        }
    }
  public class MbIntCurveValues:IntCurveValuesHandle {
    unsafe internal global::MbIntCurveValues* NPtr {
      get { return RootNPtr; }
    }

    unsafe internal global::MbIntCurveValues* NRef {
      get { return RootNPtr; }
    }

    unsafe public IntPtr MPtr {
      get {
        return new IntPtr(RootNPtr);
      }

      set {
        // The adopted address never belongs to the wrapper, so a later Dispose does not release
        // it. The pointer it replaces is not released either.
        ReplaceNPtr((global::MbIntCurveValues*)value.ToPointer(), false, false);
      }
    }

    unsafe internal MbIntCurveValues(global::MbIntCurveValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) {
    }
  }
  /// <summary>
  /// The caller must pass a pointer to a native MbIntCurveOnePointValues, since NPtr and NRef
  /// convert RootNPtr to that type without any check.
  /// </summary>
  public class MbIntCurveOnePointValues:MbIntCurveValues {
      internal unsafe MbIntCurveOnePointValues(global::MbIntCurveValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
    unsafe internal global::MbIntCurveOnePointValues* NPtr {
      get { return (global::MbIntCurveOnePointValues*)RootNPtr; }
    }

    unsafe internal global::MbIntCurveOnePointValues* NRef {
      get { return (global::MbIntCurveOnePointValues*)RootNPtr; }
    }

    /// <summary>
    /// This MPtr hides the base property of the same name. The getter returns the same address, and
    /// the setter stores it as a non-owning MbIntCurveValues pointer.
    /// </summary>
    unsafe public IntPtr MPtr {
      get {
        return new IntPtr(RootNPtr);
      }

      set {
        ReplaceNPtr((global::MbIntCurveValues*)value.ToPointer(), false, false);
      }
    }
  }
  /// <summary>
  /// Same pattern as MbIntCurveOnePointValues: the stored base pointer is converted to
  /// MbIntCurveLimitPointsValues, without checking, each time NPtr or NRef is read.
  /// </summary>
  public class MbIntCurveLimitPointsValues:MbIntCurveValues {
      internal unsafe MbIntCurveLimitPointsValues(global::MbIntCurveValues* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
    unsafe internal global::MbIntCurveLimitPointsValues* NPtr {
      get { return (global::MbIntCurveLimitPointsValues*)RootNPtr; }
    }

    unsafe internal global::MbIntCurveLimitPointsValues* NRef {
      get { return (global::MbIntCurveLimitPointsValues*)RootNPtr; }
    }

    /// <summary>
    /// Hides the base MPtr. Setting it replaces the shared base pointer without ownership and does
    /// not release the previous one.
    /// </summary>
    unsafe public IntPtr MPtr {
      get {
        return new IntPtr(RootNPtr);
      }

      set {
        ReplaceNPtr((global::MbIntCurveValues*)value.ToPointer(), false, false);
      }
    }
  }
  public abstract partial class IntCurveParamsHandle : IDisposable
	{
        /// <exclude/>
		private unsafe global::MbIntCurveParams* m_ptr;

        /// <exclude/>
		private bool m_pointerOwner;
		/// <summary>
		/// An owned non-null pointer goes to Module1.FreeIntCurveParams with a leading null
		/// argument. The pointer is then cleared in every case.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeIntCurveParams(null, m_ptr); m_ptr = null; }

        unsafe protected global::MbIntCurveParams* RootNPtr {
            get { return m_ptr; }
        }

        unsafe protected global::MbIntCurveParams* RootNRef {
            get { return m_ptr; }
        }

        /// <exclude/>
        internal bool IsPointerOwner{
          [return: MarshalAs(UnmanagedType.U1)]
          get { return m_pointerOwner; }
        }

        unsafe protected IntCurveParamsHandle(global::MbIntCurveParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner){
          m_ptr = ptr;
          m_pointerOwner = pointerOwner;

        }

        public bool IsEmptyWrapper{
          [return: MarshalAs(UnmanagedType.U1)]
          get { unsafe { return m_ptr == null; } }
        }

        unsafe internal void ReplaceNPtr(global::MbIntCurveParams* newPtr, bool isPointerOwner,[MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj){
          // Releases the old object before storing the new one. If needDeleteExistingObj is false,
          // the old pointer is just overwritten.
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
  public class MbIntCurveParams:IntCurveParamsHandle {
      /// <summary>
      /// The only constructor is internal and requires an explicit ownership flag, so code outside
      /// the assembly can attach a pointer only through the non-owning MPtr setter.
      /// </summary>
      internal unsafe MbIntCurveParams(global::MbIntCurveParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) { }
    unsafe internal global::MbIntCurveParams* NPtr {
      get { return RootNPtr; }
    }

    unsafe internal global::MbIntCurveParams* NRef {
      get { return RootNPtr; }
    }

    unsafe public IntPtr MPtr {
      get {
        return new IntPtr(RootNPtr);
      }

      set {
        ReplaceNPtr((global::MbIntCurveParams*)value.ToPointer(), false, false);
      }
    }
  }
  public abstract partial class IntCurveResultsHandle : IDisposable
	{
        /// <exclude/>
		private unsafe global::MbIntCurveResults* m_ptr;

        /// <exclude/>
		private bool m_pointerOwner;
		/// <summary>
		/// An owned non-null pointer goes to Module1.FreeIntCurveResults with a leading null
		/// argument. m_ptr is cleared even when the pointer was not owned.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeIntCurveResults(null, m_ptr); m_ptr = null; }

        unsafe protected global::MbIntCurveResults* RootNPtr {
            get { return m_ptr; }
        }

        unsafe protected global::MbIntCurveResults* RootNRef {
            get { return m_ptr; }
        }

        /// <exclude/>
        internal bool IsPointerOwner{
          [return: MarshalAs(UnmanagedType.U1)]
          get { return m_pointerOwner; }
        }

        unsafe protected IntCurveResultsHandle(global::MbIntCurveResults* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner){
          m_ptr = ptr;
          m_pointerOwner = pointerOwner;

        }

        public bool IsEmptyWrapper{
          [return: MarshalAs(UnmanagedType.U1)]
          get { unsafe { return m_ptr == null; } }
        }

        unsafe internal void ReplaceNPtr(global::MbIntCurveResults* newPtr, bool isPointerOwner,[MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj){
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
  public class MbIntCurveResults:IntCurveResultsHandle {
    unsafe internal global::MbIntCurveResults* NPtr {
      get { return RootNPtr; }
    }

    unsafe internal global::MbIntCurveResults* NRef {
      get { return RootNPtr; }
    }

    unsafe public IntPtr MPtr {
      get {
        return new IntPtr(RootNPtr);
      }

      set {
        // Stores the address as non-owning and does not release the previous pointer.
        ReplaceNPtr((global::MbIntCurveResults*)value.ToPointer(), false, false);
      }
    }

    unsafe internal MbIntCurveResults(global::MbIntCurveResults* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) {
    }
  }
}
