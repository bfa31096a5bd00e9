/*
 * Forwards the vector operations of MbCurvature_StdVector to Module1 with one call each on m_nv.
 * Each call is followed by GC.KeepAlive so the wrapper stays reachable until the native call
 * returns. Size results are cast to SizeT, and the enumerator relies on Size for its bounds.
 */
namespace BelneNor {
    public partial class MbCurvature_StdVector {
        public unsafe bool Empty { get {
                bool result = Module1.nti(m_nv);
                System.GC.KeepAlive(this);
                return result;
            }
        }
        public unsafe SizeT Size { get {
                SizeT result = (SizeT)Module1.nth(m_nv);
                System.GC.KeepAlive(this);
                return result;
            }
        }
        public unsafe SizeT MaxSize { get {
                SizeT result = (SizeT)Module1.ntg(m_nv);
                System.GC.KeepAlive(this);
                return result;
            }
        }
        /// <summary>
        /// Set-only; the constructor that takes a collection makes the same call with the item
        /// count.
        /// </summary>
        public unsafe SizeT Reserve {
            set {
                    Module1.nto(m_nv, value.Value);
                System.GC.KeepAlive(this);
            }
        }
        public unsafe SizeT Capacity { get {
                SizeT result = (SizeT)Module1.ntf(m_nv);
                System.GC.KeepAlive(this);
                return result;
            }
        }
        public unsafe void ShrinkToFit() {
            Module1.ntn(m_nv);
            System.GC.KeepAlive(this);
        }
        public unsafe void Clear() {
            Module1.ntk(m_nv);
            System.GC.KeepAlive(this);
        }
        public unsafe void PushBack(MbCurvature v) {
            global::MbCurvature* item_p = v.NPtr;
            Module1.ntr(m_nv, item_p);
            System.GC.KeepAlive(this);
        }
        /// <summary>
        /// Add lets collection initializer syntax fill the vector, since the class also implements
        /// IEnumerable.
        /// </summary>
        public void Add(MbCurvature v) { PushBack(v); }
        public unsafe void PopBack() {
            Module1.ntm(m_nv);
            System.GC.KeepAlive(this);
        }
        /// <summary>
        /// Passes the element pointer of value to Module1.ntp; the overload below calls it without
        /// one.
        /// </summary>
        public unsafe void Resize(SizeT newSize, MbCurvature value) {
            global::MbCurvature* item_p = value.NPtr;
            Module1.ntp(m_nv, newSize.Value, item_p);
            System.GC.KeepAlive(this);
        }
        public unsafe void Resize(SizeT newSize) {
            Module1.ntp(m_nv, newSize.Value);
            System.GC.KeepAlive(this);
        }
    }
}
