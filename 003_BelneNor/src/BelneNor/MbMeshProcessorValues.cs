/*
 * Wraps a native MbMeshProcessorValues pointer and exposes one flag stored in it.
 * ProcessorValuesBase holds the pointer and an ownership flag across partial blocks. On Dispose it
 * frees the object through Module1.FreeMeshProcessorValues only when it owns it.
 * MbMeshProcessorValues adds typed accessors and useRelativeTolerance, which reads and writes
 * native memory directly.
 */
using System;

namespace BelneNor {
    public abstract partial class ProcessorValuesBase : System.IDisposable {
        /// \brief Конструктор.
        protected unsafe ProcessorValuesBase(global::MbMeshProcessorValues* ptr, bool pointerOwner) {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }
    }

    public abstract partial class ProcessorValuesBase { 
        /// \brief Свойство возвращает множество истина или ложь.
        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// With needDeleteExistingObj false, the old object is kept even if it was owned; the new
        /// flag decides what Dispose frees later.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MbMeshProcessorValues* newPtr, bool isPointerOwner, bool needDeleteExistingObj) {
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
    public abstract partial class ProcessorValuesBase { 
        private unsafe global::MbMeshProcessorValues* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// m_ptr is cleared whether or not anything was freed.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeMeshProcessorValues(null, m_ptr); m_ptr = null; }
        protected unsafe global::MbMeshProcessorValues* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MbMeshProcessorValues* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }
    }
    public partial class MbMeshProcessorValues : ProcessorValuesBase { 
        internal unsafe MbMeshProcessorValues(global::MbMeshProcessorValues* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MbMeshProcessorValues* NPtr { get { return RootNPtr; } }
        internal unsafe global::MbMeshProcessorValues* NRef { get { return RootNPtr; } }
        public unsafe System.IntPtr MPtr {
            get {
                // https://docs.microsoft.com/en-us/dotnet/api/system.intptr.op_explicit
                return new System.IntPtr(RootNPtr);
            }
            // A pointer set here is never freed by this wrapper, and the one held before is not
            // freed either.
            set {
                ReplaceNPtr((global::MbMeshProcessorValues*)value.ToPointer(), false, false);
            }
        }
    }
    public partial class MbMeshProcessorValues {
        public unsafe bool useRelativeTolerance {
            get {
                // Reads the first byte of the native object, and any nonzero value counts as true.
                // The setter writes a bool at that same address.
                return *(byte*)RootNPtr != 0;
            }
            set {
                *(bool*)RootNPtr = value;
            }
        }
    }
}
