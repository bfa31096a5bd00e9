/*
 * Enumerates a CustomArrayWithoutSeter by position, reading each element through the parent's
 * indexer from 0 up to Count minus 1. The constructor resets the cursor, MoveNext advances it, and
 * Current reads the element at it; Dispose releases nothing of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Pelvira.Parser
{
    public abstract partial class CustomArrayWithoutSeter<T> : IEnumerable<T>, System.Collections.IEnumerable, System.Collections.ICollection
    { 
        private partial class _Enumerator : IEnumerator, IEnumerator<T>
        {
            private CustomArrayWithoutSeter<T> parent;
            /// <summary>
            /// Cursor into parent; -1 means before the first element, so Current is only valid
            /// after MoveNext has returned true.
            /// </summary>
            private int index;

            
            object IEnumerator.Current
            {
                get
                {
                    var result = (object)parent[index];
                    GC.KeepAlive(this);
                    return result;
                }
            }

            public T Current
            {
                get
                {
                    var result = parent[index];
                    GC.KeepAlive(this);
                    return result;
                }
            }

            private _Enumerator() { }
            public _Enumerator(CustomArrayWithoutSeter<T> parent)
            {
                this.parent = parent;
                Reset();
            }

            private void OnReset() { }
            private void OnDispose() { }
            public virtual void Reset()
            {
                index = -1;
            }

            /// <summary>
            /// The bool result is marshaled as a one-byte value when it crosses into unmanaged
            /// code.
            /// </summary>
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            public virtual bool MoveNext()
            {
                // Count is read on every call, so a parent of 3 elements yields indexes 0, 1 and
                // 2, and the fourth call returns false.
                if (++index < parent.Count)
                {
                    GC.KeepAlive(this);
                    return true;
                }
                return false;
            }

            protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
            {
            }

            /// <summary>
            /// Calls the virtual Dispose(true) first, then suppresses finalization.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
            }
        
        } 
    }

}
