/*
 * Walks a CustomArrayWithoutSeter by position. The enumerator keeps its parent and an index that
 * starts one before the first element. MoveNext advances the index and checks it against the
 * parent's Count, and both Current properties read the parent's indexer at that index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Pelvira.Parser
{
    public abstract partial class CustomArrayWithoutSeter<T> : IEnumerable<T>, ICollection
    {
        /// <summary>Simple Enumerator implementation.</summary>
        private partial class _Enumerator : IEnumerator, IEnumerator<T>
        {
            T IEnumerator<T>.Current
            {
                get
                {
                    // Reads through the parent's indexer at read time, so it is meaningful only
                    // after MoveNext returned true. Before that the index is -1.
                    T result = parent[index];
                    GC.KeepAlive(this);
                    return result;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    // When T is a value type, the result is boxed here.
                    object result = parent[index];
                    GC.KeepAlive(this);
                    return result;
                }
            }

            private _Enumerator()
            {
            }

            public _Enumerator(CustomArrayWithoutSeter<T> parent)
            {
                this.parent = parent;
                // Puts the index at -1, so the first MoveNext lands on element 0.
                Reset();
            }

            public void Reset()
            {
                index = -1;
            }

            public bool MoveNext()
            {
                // This is a pre-increment. With Count 3, the index goes to 0, 1 and 2 (each true),
                // then to 3 (false).
                if (++index < parent.Count)
                {
                    GC.KeepAlive(this);
                    return true;
                }

                return false;
            }

            protected virtual void Dispose(bool explicitDisposing)
            {
            }

            public void Dispose()
            {
                Dispose(explicitDisposing: true);
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
            }
        }
    }
}
