/*
 * Holds a native MbPrecision pointer behind a disposable wrapper and exposes two static tolerance
 * limits read from Module1. PrecisionBase keeps the pointer and an ownership flag. MbPrecision
 * reaches them only through RootNPtr, and MPtr lets outside code swap in a pointer the wrapper
 * will not free. Dispose frees the native object through Module1.FreePrecision only when the
 * wrapper owns it, then clears the pointer either way.
 */
namespace BelneNor {
    public abstract partial class PrecisionBase : System.IDisposable {
        private unsafe global::MbPrecision* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Clears m_ptr even when nothing is freed, so after Dispose IsEmptyWrapper is true for
        /// owning and non-owning wrappers alike.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreePrecision(null, m_ptr); m_ptr = null; }
        protected unsafe global::MbPrecision* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbPrecision* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }

        /// \brief Конструктор.
        protected unsafe PrecisionBase(global::MbPrecision* ptr, bool pointerOwner) {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// With needDeleteExistingObj false, the previous object is left in place even if it was
        /// owned.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbPrecision* newPtr, bool isPointerOwner, bool needDeleteExistingObj) {
            if (needDeleteExistingObj) { TryDeleteNObj(); }
            m_ptr = newPtr;
            m_pointerOwner = isPointerOwner;
        }

        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            TryDeleteNObj();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class MbPrecision : PrecisionBase {
        internal unsafe global::MbPrecision* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbPrecision* NRef { get { return RootNPtr; } }
        public unsafe System.IntPtr MPtr {
            get {
                return new System.IntPtr(RootNPtr);
            }
            set {
                ReplaceNPtr((global::MbPrecision*)value.ToPointer(), false, false);
            }
        }
        internal unsafe MbPrecision(global::MbPrecision* ptr, bool pointerOwner) : base (ptr, pointerOwner) { }
        public static double GetMaxMetricTolerance() {
            return Module1.lpd();
        }
        public static double GetMaxAngleTolerance() {
            return Module1.lpc();
        }
    } 
}
