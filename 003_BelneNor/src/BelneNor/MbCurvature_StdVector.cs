/*
 * Wraps a native MbCurvature vector and enumerates it as MbCurvature items. The public
 * constructors allocate and own a new native vector. The internal one wraps an existing vector
 * without owning it, so Dispose leaves it alone.
 */
using System;
using System.Collections.Generic;

namespace BelneNor {
    public sealed partial class MbCurvature_StdVector : System.Collections.Generic.IEnumerable<BelneNor.MbCurvature>, System.IDisposable {
        internal System.Collections.IEnumerator __GetEnumerator() {
            return this.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.__GetEnumerator();
        }

        public unsafe MbCurvature_StdVector(ICollection<MbCurvature> c) {
            Native.LayoutRecord33* nv = (Native.LayoutRecord33*)Module1.@new(24ul);
            // Module1.nts runs only on a non-null allocation; otherwise m_nv stays null.
            m_nv = nv != null ? Module1.nts(nv) : null;
            m_pointerOwner = true;

            // Reserves room for c.Count items through the call the Reserve setter uses, then
            // appends each item through the call PushBack uses.
            Module1.nto( m_nv, (ulong)c.Count );
            var ee = c.GetEnumerator();
            if( ee.MoveNext() )
                do {
                    var item_p = ee.Current.NPtr;
                    Module1.ntr( m_nv, item_p );
                } while (ee.MoveNext());

            System.GC.KeepAlive(this);
        }
        public unsafe MbCurvature_StdVector() { Native.LayoutRecord33* nv = (Native.LayoutRecord33*)Module1.@new(24ul); m_nv = nv != null ? Module1.nts(nv) : null; m_pointerOwner = true; System.GC.KeepAlive(this); }
        internal unsafe MbCurvature_StdVector(Native.LayoutRecord33* src) { m_nv = src; m_pointerOwner = false; }
    }
}
