/*
 * Presents a native byte vector as a managed IEnumerable<byte>. Every member hands the block
 * pointer m_nv to a Module1 function and keeps the wrapper alive until that call returns. The
 * public constructor allocates and sets up its own block and so owns it, while the internal one
 * adopts a caller's block as borrowed; only an owned block is released on disposal. The nested
 * Enumerator reads elements through the same Module1.vyy accessor as the indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelneNor;

namespace TelvoVel
{
    public sealed partial class UnsignedChar_StdVector
        : IEnumerable<byte>, IDisposable
    {
        /// <summary>
        /// Re-reads Size on every MoveNext, so changing the vector during a loop moves the point
        /// where iteration stops.
        /// </summary>
        public sealed class Enumerator
            : IEnumerator<byte>
        {
            UnsignedChar_StdVector m_v;
            bool m_resetState;
            ulong m_index;

            internal Enumerator(UnsignedChar_StdVector v)
            {
                this.m_v = v;
                this.Reset();
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public bool MoveNext()
            {
                bool result;
                ulong num;
                // m_resetState makes the first successful call stay on index 0 instead of
                // advancing. With Size 3, calls one to three leave m_index at 0, 1 and 2 and
                // return true. The fourth call advances to 3 and returns false, and later calls
                // fail the first test without advancing. With Size 0, the first call returns false
                // at once.
                if (m_index >= m_v.Size.Value)
                {
                    result = false;
                }
                else
                {
                    if (m_resetState)
                    {
                        m_resetState = false;
                    }
                    else
                    {
                        // checked turns an overflow of m_index into an OverflowException instead
                        // of wrapping to zero.
                        checked
                        {
                            m_index += 1uL;
                        }
                    }
                    num = m_v.Size.Value;
                    result = (m_index < num);
                }
                return result;
            }

            public void Reset()
            {
                m_resetState = true;
                m_index = 0uL;
            }

            public unsafe byte Current
            {
                get
                {
                    // There is no bounds test here: Current is only meaningful after MoveNext has
                    // returned true, when m_index is below Size.
                    byte result = *Module1.vyy(m_v.UnsignedChar_StdVectorNRef(), m_index);
                    GC.KeepAlive(this);
                    return result;
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            /// <summary>
            /// The enumerator holds only a reference to the vector, so disposing it releases
            /// nothing and leaves the vector usable.
            /// </summary>
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        unsafe Native.ResourceBlock* m_nv;

        bool m_pointerOwner;

        public unsafe UnsignedChar_StdVector()
        {
            Native.ResourceBlock* ptr;
            // If Module1.@new returns null, m_nv stays null while m_pointerOwner is still set, and
            // ReleaseNativeResources then finds nothing to free.
            Native.ResourceBlock* num = (Native.ResourceBlock*)Module1.@new(24uL);
            if (num != null)
            {
                ptr = Module1.vzn(num);
            }
            else
            {
                ptr = null;
            }
            m_nv = ptr;
            m_pointerOwner = true;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// A block adopted here is never freed by this wrapper, because ownership is false.
        /// </summary>
        internal unsafe UnsignedChar_StdVector(Native.ResourceBlock* src)
        {
            m_nv = src;
            m_pointerOwner = false;
        }
        internal unsafe Native.ResourceBlock* UnsignedChar_StdVectorNPtr()
        {
            return m_nv;
        }

        internal unsafe Native.ResourceBlock* UnsignedChar_StdVectorNRef()
        {
            return m_nv;
        }
        private unsafe void ReleaseNativeResources()
        {
            // Frees only an existing, owned block. vzm runs while the block is still allocated,
            // delete gets the same 24 that was passed to @new, and nulling m_nv makes a second
            // Dispose do nothing.
            if (m_nv != null && m_pointerOwner)
            {
                Module1.vzm(m_nv);
                Module1.delete((void*)m_nv, 24uL);
                m_nv = null;
            }
            GC.KeepAlive(this);
        }

        private void ReleaseManagedResources()
        {
            ReleaseNativeResources();
        }

        public IEnumerator<byte> GetEnumerator()
        {
            return new UnsignedChar_StdVector.Enumerator(this);
        }

        internal IEnumerator __GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The explicit non-generic GetEnumerator routes through __GetEnumerator to the generic
        /// one, so foreach over either interface gets the same Enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => this.__GetEnumerator();

        /// <summary>
        /// Both accessors dereference the pointer returned by vyy, so the setter writes straight
        /// into native storage; nothing here checks i against Size.
        /// </summary>
        public unsafe byte this[SizeT i]
        {
            get
            {
                byte result = *Module1.vyy(m_nv, i.Value);
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                *Module1.vyy(m_nv, i.Value) = value;
                GC.KeepAlive(this);
            }
        }

        public unsafe byte Front
        {
            get
            {
                byte result = *Module1.vyx(m_nv);
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                *Module1.vyx(m_nv) = value;
                GC.KeepAlive(this);
            }
        }

        public unsafe byte Back
        {
            get
            {
                byte result = *Module1.vyw(m_nv);
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                *Module1.vyw(m_nv) = value;
                GC.KeepAlive(this);
            }
        }

        public unsafe bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = Module1.vzb(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe SizeT Size
        {
            get
            {
                SizeT result = (SizeT)Module1.wao(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe SizeT MaxSize
        {
            get
            {
                SizeT result = (SizeT)Module1.vza(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Write-only: assigning passes the SizeT's Value to vzi, and there is no getter.
        /// </summary>
        public unsafe SizeT Reserve
        {
            set
            {
                Module1.vzi(m_nv, value.Value);
                GC.KeepAlive(this);
            }
        }

        public unsafe SizeT Capacity
        {
            get
            {
                SizeT result = (SizeT)Module1.vyz(m_nv);
                GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe void ShrinkToFit()
        {
            Module1.vzh(m_nv);
            GC.KeepAlive(this);
        }

        public unsafe void Clear()
        {
            Module1.vze(m_nv);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Forwards to PushBack; together with IEnumerable&lt;byte&gt;, this lets a collection
        /// initialiser fill the vector.
        /// </summary>
        public void Add(byte v)
        {
            PushBack(v);
        }

        public unsafe void PopBack()
        {
            Module1.vzg(m_nv);
            GC.KeepAlive(this);
        }

        public unsafe void Resize(SizeT newSize)
        {
            Module1.vzj(m_nv, newSize.Value);
            GC.KeepAlive(this);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches end in ReleaseNativeResources; the disposing one gets there through
            // ReleaseManagedResources.
            if (disposing)
            {
                ReleaseManagedResources();
            }
            else
            {
                ReleaseNativeResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
