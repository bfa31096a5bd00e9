/*
 * Releases the native vector on Dispose and lets internal code read or swap the pointer. Only an
 * owning wrapper deletes its vector, using Module1.lma and then Module1.delete with the same size
 * argument the constructors allocate with.
 */
namespace BelneNor {
    public partial class MbCurvature_StdVector { 
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose(bool disposing) {
            ReleaseNative();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class MbCurvature_StdVector {
        private unsafe Native.LayoutRecord33* m_nv;
        private bool m_pointerOwner;

        internal unsafe Native.LayoutRecord33* MbCurvature_StdVectorNPtr() { return m_nv; }
        internal unsafe Native.LayoutRecord33* MbCurvature_StdVectorNRef() { return m_nv; }
        internal unsafe void ReplaceNPtr(Native.LayoutRecord33* nv, bool isPointerOwner, bool needDeleteExistingObj) {
            // Deletes the current vector whenever needDeleteExistingObj is set, without the
            // m_pointerOwner check that ReleaseNative makes.
            if (needDeleteExistingObj) { Native.LayoutRecord33* v = m_nv; if (v != null) { Module1.lma(v); Module1.delete(v, 24); } }
            m_nv = nv;
            m_pointerOwner = isPointerOwner;
            System.GC.KeepAlive(this);
        }
        private unsafe void ReleaseNative() {
            if (m_pointerOwner) {
                Native.LayoutRecord33* v = m_nv;
                if (v != null) {
                    Module1.lma(v);
                    Module1.delete(v, 24);
                    // Only an owning wrapper clears m_nv, so a non-owning one still holds its
                    // pointer after Dispose.
                    m_nv = null;
                }
            }
            System.GC.KeepAlive(this);
        }
    }
}
