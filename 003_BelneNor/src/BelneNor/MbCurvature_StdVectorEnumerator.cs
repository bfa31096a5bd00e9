/*
 * Walks a native MbCurvature vector by index, checking the index against Size on each step. It
 * repoints one reused MbCurvature wrapper at the current element. Reset and MoveTo set the index,
 * and MoveNext advances it, except that the first call after Reset lands on element 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BelneNor {
    public sealed partial class MbCurvature_StdVector : System.Collections.Generic.IEnumerable<BelneNor.MbCurvature>, System.IDisposable {
        public System.Collections.Generic.IEnumerator<MbCurvature> GetEnumerator() {
            return new Enumerator( this );
        }
        public Enumerator GetEnumeratorEx() {
            return new Enumerator( this );
        }
        public sealed class Enumerator : IEnumerator<MbCurvature> {
            private MbCurvature_StdVector m_v;
            private MbCurvature m_item;
            private bool m_resetState;
            private ulong m_index;

            /// \brief Конструктор.
            internal unsafe Enumerator(MbCurvature_StdVector v) { 
                m_v = v;
                m_item = new MbCurvature(null, false);
                Reset();
            }

            /// <summary>
            /// Example with two items: after Reset the index is 0 and the flag is set, so the first
            /// call clears the flag and returns true at 0. The second call moves to 1 and returns
            /// true, and the third moves to 2 and returns false. An empty vector returns false at
            /// once.
            /// </summary>
            public bool MoveNext() {
                ulong index = m_index;
                if (index >= m_v.Size.Value) {
                    return false;
                }
                if (m_resetState) {
                    m_resetState = false;
                } else {
                    m_index = index + 1ul;
                }
                return m_index < m_v.Size.Value;
            }

            /// <summary>
            /// Clears the reset flag, so the next MoveNext advances past index rather than landing
            /// on it.
            /// </summary>
            public void MoveTo(SizeT index) {
                if (index.Value >= m_v.Size.Value) {
                    throw new System.IndexOutOfRangeException();
                }
                m_index = index.Value;
                m_resetState = false;
            }

            public void Reset() {
                m_resetState = true;
                m_index = 0ul;
            }

            public unsafe MbCurvature Current {
                get {
                    // The same m_item is returned every time and never owns the element, so a
                    // reference kept across MoveNext shows the later element.
                    m_item.ReplaceNPtr(Module1.nte(m_v.MbCurvature_StdVectorNRef(), m_index), false, false);
                    System.GC.KeepAlive(this);
                    return m_item;
                }
            }

            object System.Collections.IEnumerator.Current {
                get { return Current; }
            }

            public void Dispose() {
                System.GC.SuppressFinalize(this);
            }
        }
    }
}
