/*
 * Walks a CustomArrayWithoutSeter<T> by position, reading each element through the parent's
 * indexer. The constructor calls Reset, so the position starts at -1. Each MoveNext advances the
 * position and reports whether it is still below the parent's Count, and Current then reads the
 * element at that position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Pelvira.Parser
{
    /// <summary>
    /// Represent readonly array wrapper
    /// </summary>
    public abstract partial class CustomArrayWithoutSeter<T> : IEnumerable<T>, ICollection
    {
        partial class _Enumerator : IEnumerator<T>
        {
            #region IEnumerator<T> Members
            public T Current
            {
                get
                {
                    T res = parent[index];
                    GC.KeepAlive(this);
                    return res;
                }
            }
            #endregion

            private _Enumerator() { }

            public _Enumerator(CustomArrayWithoutSeter<T> parent)
            {
                this.parent = parent;
                Reset();
            }

            public virtual void Reset()
            {
                index = -1;
            }

            public virtual bool MoveNext()
            {
                index++;
                // Count is reread on every step, so a parent of length 2 yields positions 0 and 1,
                // then returns false at 2.
                if (index < parent.Count)
                {
                    GC.KeepAlive(this); return true;
                }

                return false;
            }
            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { object res = (object)parent[index]; GC.KeepAlive(this); return res; }
            }
            #endregion
            #region IDisposable Members
            protected virtual void Dispose(bool disposing)
            {
            }
            /// <summary>
            /// The Dispose(bool) overload shown here is empty, so this releases nothing unless a
            /// subclass overrides it.
            /// </summary>
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
            }
            #endregion
        }
    }
}
