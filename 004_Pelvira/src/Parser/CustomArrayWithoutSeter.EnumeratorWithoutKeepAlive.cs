/*
 * Walks a CustomArrayWithoutSeter by position, reading each element through its indexer. The
 * constructor calls Reset so that index starts at -1, before the first element.
 */
namespace Pelvira.Parser;

using System;
using System.Collections;
using System.Collections.Generic;
using global::System.Runtime.InteropServices;

public abstract partial class CustomArrayWithoutSeter<T> : IEnumerable<T>, IEnumerable, ICollection
{
    private partial class _Enumerator : IEnumerator, IEnumerator<T>, IDisposable
    {
        /// <summary>
        /// Reads from parent on every access rather than caching the value at MoveNext.
        /// </summary>
        public virtual object Current => parent[index];

        public virtual T CurrentT => parent[index];

        T IEnumerator<T>.Current => CurrentT;

        private _Enumerator() { }

        public _Enumerator(CustomArrayWithoutSeter<T> parent)
        {
            this.parent = parent;
            Reset();
        }

        public virtual void Reset() => index = -1;

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool MoveNext()
        {
            // Pre-increments the index, so with Count 3 the calls return true at indices 0, 1 and
            // 2, and false at 3.
            if (++index < parent.Count)
                return true;
            return false;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
