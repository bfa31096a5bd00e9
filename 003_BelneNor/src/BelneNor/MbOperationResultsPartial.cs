/*
 * Completes the disposable wrapper around a native MbOperationResults pointer.
 * OperationResultsBase holds the pointer and an ownership flag, both set by its constructor. On
 * Dispose it frees the object through Module1.DeleteMbOperationResults only when it owns it.
 * MbOperationResults reaches the pointer through RootNPtr and exposes it as NPtr, NRef and MPtr.
 * Setting MPtr or calling ReplaceNPtr changes pointer and flag together.
 */
namespace BelneNor {
    public abstract partial class OperationResultsBase { 
        /// \brief Свойство возвращает множество истина или ложь.
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Frees the previous object first only when needDeleteExistingObj is set and the wrapper
        /// owned it; otherwise it is left as is.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbOperationResults* newPtr, bool isPointerOwner, bool needDeleteExistingObj) {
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
    public abstract partial class OperationResultsBase {
        private unsafe global::MbOperationResults* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Clears m_ptr even when nothing was freed, so a second Dispose does nothing.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeleteMbOperationResults(m_ptr); m_ptr = null; }
        protected unsafe global::MbOperationResults* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbOperationResults* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
    }
    public partial class MbOperationResults : OperationResultsBase {
        internal unsafe MbOperationResults(global::MbOperationResults* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbOperationResults* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbOperationResults* NRef { get { return RootNPtr; } }
        public unsafe System.IntPtr MPtr {
            get {
                // https://docs.microsoft.com/en-us/dotnet/api/system.intptr.op_explicit
                return new System.IntPtr(RootNPtr);
            }
            // Setting a pointer turns ownership off, so Dispose will not free the new object.
            set {
                ReplaceNPtr((global::MbOperationResults*)value.ToPointer(), false, false);
            }
        }
    }

    /// <summary>
    /// Base wrapper class
    /// </summary>
    public abstract partial class OperationResultsBase : System.IDisposable {
        /// \brief Конструктор.
        protected unsafe OperationResultsBase(global::MbOperationResults* ptr, bool pointerOwner) {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }
}
