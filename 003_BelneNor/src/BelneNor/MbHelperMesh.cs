/*
 * Wraps a native MeshInfo pointer in a disposable object and names the states a checked shell can
 * be in. MeshInfoBase holds the pointer and an ownership flag. On Dispose it frees the object
 * through Module1.FreeMeshInfo only when it owns it. The sealed MeshInfo exposes the pointer as
 * NPtr, NRef and MPtr.
 */
using System;

namespace BelneNor {
    public abstract partial class MeshInfoBase : System.IDisposable {
        private unsafe global::MeshInfo* m_ptr;
        private bool m_pointerOwner;
        /// <summary>
        /// Clears m_ptr in every case, so IsEmptyWrapper is true after Dispose even for a
        /// non-owning wrapper.
        /// </summary>
        private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.FreeMeshInfo(null, m_ptr); m_ptr = null; }
        protected unsafe global::MeshInfo* RootNPtr { get { return m_ptr; } }
        protected unsafe global::MeshInfo* RootNRef { get { return m_ptr; } }
        internal bool IsPointerOwner { get { return m_pointerOwner; } }

        /// \brief Конструктор.
        protected unsafe MeshInfoBase(global::MeshInfo* ptr, bool pointerOwner) {
            m_ptr = ptr;
            m_pointerOwner = pointerOwner;
        }

        public bool IsEmptyWrapper { get { unsafe { return m_ptr == null; } } }

        /// <summary>
        /// Frees the old object only when needDeleteExistingObj is set and the wrapper owned it.
        /// </summary>
        internal unsafe void ReplaceNPtr(global::MeshInfo* newPtr, bool isPointerOwner, bool needDeleteExistingObj) {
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

    public sealed partial class MeshInfo : MeshInfoBase { //структура - инкапсуляция на плюху
        internal unsafe MeshInfo(global::MeshInfo* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
        internal unsafe global::MeshInfo* NPtr { get { return RootNPtr; } }
        internal unsafe global::MeshInfo* NRef { get { return RootNPtr; } }
        public unsafe System.IntPtr MPtr {
            get {
                return new System.IntPtr(RootNPtr);
            }
            // Assigning MPtr makes the wrapper non-owning and does not free what it held before.
            set {
                ReplaceNPtr((global::MeshInfo*)value.ToPointer(), false, false);
            }
        }

        /// <summary>
        /// Each member has an explicit int value, so casts to and from int keep the number;
        /// es_Unknown, being 0, is also the default of an unset field.
        /// </summary>
        public enum ErrorState : int {
            es_Unknown = 0,   /**< Не определено. */ 
            es_Closed = 1,   /**< Оболочка закрыта. */ 
            es_Open = 2,  /**< Оболочка незамкнута. */
            es_InconsistPolys = 3, /** Нарушена согласованность полигонов в оболочке */
            es_InconsistGrids = 4, /** Нарушена согласованность сеток в оболочке */
            es_DegeneratePoly = 5   /**< Вырожденный полигон в оболочке. */ 
        }
    }
}
