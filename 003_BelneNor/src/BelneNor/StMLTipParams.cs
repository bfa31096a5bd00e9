/*
 * Wraps a native StMLTipParams. TipParamsHandle holds the pointer and an ownership flag, and
 * passes an owned non-null pointer to Module1.FreeMLTipParams on Dispose, or on ReplaceNPtr when
 * asked to delete. StMLTipParams is sealed and reads values through RawWrappers with the held
 * pointer. After each read it calls GC.KeepAlive so the wrapper stays reachable until the native
 * call returns.
 */
namespace BelneNor
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Runtime;
	using System.Security.Permissions;

	public abstract partial class TipParamsHandle : IDisposable
	{
        /// <exclude/>
		private unsafe global::StMLTipParams* m_ptr;

        /// <exclude/>
		private bool m_pointerOwner;
		/// <summary>
		/// m_ptr is cleared even when it was not owned, so repeated Dispose calls make no further
		/// native call.
		/// </summary>
		private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeMLTipParams(null, m_ptr); m_ptr = null; }

        unsafe protected global::StMLTipParams* RootNPtr {
            get { return m_ptr; }
        }

        unsafe protected global::StMLTipParams* RootNRef {
            get { return m_ptr; }
        }

        /// <exclude/>
        internal bool IsPointerOwner{
          [return: MarshalAs(UnmanagedType.U1)]
          get { return m_pointerOwner; }
        }

        unsafe protected TipParamsHandle(global::StMLTipParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner){
          m_ptr = ptr;
          m_pointerOwner = pointerOwner;

        }

        public bool IsEmptyWrapper{
          [return: MarshalAs(UnmanagedType.U1)]
          get { unsafe { return m_ptr == null; } }
        }

        unsafe internal void ReplaceNPtr(global::StMLTipParams* newPtr, bool isPointerOwner,[MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj){
          // Any release of the old object happens before the new pointer and flag are stored. With
          // needDeleteExistingObj false, the old pointer is overwritten without being released.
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
  public sealed class StMLTipParams:TipParamsHandle {
    unsafe internal global::StMLTipParams* NPtr {
      get { return RootNPtr; }
    }

    unsafe internal global::StMLTipParams* NRef {
      get { return RootNPtr; }
    }

    unsafe public IntPtr MPtr {
      get {
        return new IntPtr(RootNPtr);
      }

      set {
        // The setter adopts the address as non-owning and does not release the pointer it
        // replaces.
        ReplaceNPtr((global::StMLTipParams*)value.ToPointer(), false, false);
      }
    }

    /// <summary>
    /// Internal only. Callers inside the assembly decide ownership, while outside code can attach a
    /// pointer only through the non-owning MPtr setter.
    /// </summary>
    unsafe internal StMLTipParams(global::StMLTipParams* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner) : base(ptr, pointerOwner) {
    }

    unsafe public EnMLTipType GetTipType() {
      global::EnMLTipType retValue = RawWrappers.GetTipType(RootNPtr);
      GC.KeepAlive(this);
      // The native enum value is cast by its numeric value to the managed EnMLTipType, so the two
      // enums must keep matching numbers.
      return (EnMLTipType)retValue;
    }

    unsafe public double GetTipParam() {
      // Returns the double exactly as RawWrappers.GetTipParam gives it, with no conversion.
      double retValue = RawWrappers.GetTipParam(RootNPtr);
      GC.KeepAlive(this);
      return retValue;
    }
  }
}
