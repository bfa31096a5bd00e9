/*
 * Presents a native vector of size_t pairs as a .NET enumerable that can be disposed. The
 * constructor here only borrows an existing native vector, and DestroyNativeObject destroys and
 * frees it only when m_pointerOwner is set. The nested Enumerator finds elements by reading the
 * vector's element-array pointer and stepping by whole records. It repoints one shared
 * SizeTSizeT_StdPair wrapper at each element, so a reference kept from Current changes when
 * Current is read again. Reserve, ShrinkToFit and DestroyNativeObject call GC.KeepAlive after
 * their native calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;

#pragma warning disable 1591

namespace TelvoVel
{
    using S_SIZE_T = BelneNor.SizeT;

    public sealed partial class SizeTSizeT_StdPair_StdVector : IEnumerable<SizeTSizeT_StdPair>, IDisposable
    {
        /// <summary>
        /// m_resetState keeps the first MoveNext at index 0. Each later call steps by one and
        /// returns false once the index reaches Size, which is read again on each call.
        /// </summary>
        public sealed class Enumerator : IEnumerator<SizeTSizeT_StdPair>
        {
            internal unsafe Enumerator(SizeTSizeT_StdPair_StdVector v)
            {
                m_v           = v;
                // A non-owning wrapper with no native pair yet; Current repoints it instead of
                // allocating per element.
                m_item        = new SizeTSizeT_StdPair(null, false);
                Reset();
            }
                
        #region IDisposable Members

            /// <summary> Public implementation of Dispose pattern callable by consumers. </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

        #endregion

            /// <summary> Protected implementation of Dispose pattern. </summary>
            [HandleProcessCorruptedStateExceptions]
            protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
            {
            }

            #region Impl

            [return: MarshalAs(UnmanagedType.U1)] 
            public bool MoveNext()
            {
                S_SIZE_T size    = m_v.Size;
                // For an empty vector, index 0 is not below size 0, so the first call already
                // returns false.
                if (m_index >= size.Value)
                {
                    return false;
                }

                if (true == m_resetState)
                {
                    m_resetState     = false;
                }
                else
                {
                    // Example with size 2: calls land on indices 0 and 1 and return true, the
                    // third steps to 2 and returns false, and later calls stop at the check above.
                    ++m_index;
                }
                    
                size = m_v.Size;

                return m_index < size.Value;
            }

            /// <summary>
            /// Sets the enumerator to its initial position. Before the first element is returned via
            /// a call to Current(), you must call MoveNext().
            /// </summary>
            public void Reset() 
            {
                m_resetState     = true;
                m_index          = 0;
            }

            /// <summary>
            /// Gets the item at the current position
            /// </summary>
            public unsafe SizeTSizeT_StdPair Current
            {
                get
                {
                    unsafe
                    {
                        // Reads the native vector's first pointer-sized field as the start of its
                        // element array.
                        Native.SizeTPairRecord*     nativeBegin    = *(Native.SizeTPairRecord**) m_v.SizeTSizeT_StdPair_StdVectorNRef();
                        // Pointer arithmetic steps by whole records, so m_index 2 addresses the
                        // third pair. Nothing checks the index, so MoveNext must have returned
                        // true first.
                        m_item.ReplaceNPtr((NativePairSizeT*)(nativeBegin + m_index),false,false);
                        GC.KeepAlive(this);
                        return m_item;
                    }
                }
            }
                
            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }
                
            #endregion Impl

            private             SizeTSizeT_StdPair_StdVector    m_v;
            private             SizeTSizeT_StdPair              m_item;
            private             bool                            m_resetState;
            /// <summary>
            /// Zero-based position. It is 0 both before the first MoveNext and at the first
            /// element, and m_resetState tells the two apart.
            /// </summary>
            private             ulong                         m_index;
        }

        /// <summary>
        /// Borrows the native vector; m_pointerOwner stays false, so DestroyNativeObject will not
        /// free it.
        /// </summary>
        internal unsafe SizeTSizeT_StdPair_StdVector(Native.LayoutRecord129* src)
        {
            m_nv = src;
            m_pointerOwner     = false;
        }

        internal unsafe Native.LayoutRecord129* SizeTSizeT_StdPair_StdVectorNPtr()
        {
            return m_nv;
        }

        /// <summary>
        /// Returns the same pointer as SizeTSizeT_StdPair_StdVectorNPtr.
        /// </summary>
        internal unsafe Native.LayoutRecord129* SizeTSizeT_StdPair_StdVectorNRef()
        {
            return m_nv;
        }

        private void DestroyNativeObject()
        {
            unsafe
            {
                Native.LayoutRecord129*      nativePtr     = m_nv;
                // Only an owned, non-null vector is destructed and then its 24 bytes freed;
                // clearing m_nv afterward makes repeat calls do nothing.
                if (true == m_pointerOwner && null != nativePtr)
                {
                    Module1.SizeTPairVectorDestruct(nativePtr);
                    Module1.delete(nativePtr, 24ul);
                    m_nv = null;
                }
            }
            GC.KeepAlive(this);
        }

        private void Dispose_impl_()
        {
            DestroyNativeObject();
        }
            
        #region Enumeration
        public System.Collections.Generic.IEnumerator<SizeTSizeT_StdPair> GetEnumerator()
        {
            return new Enumerator(this);
        }
                    
        internal System.Collections.IEnumerator  __GetEnumerator() 
        {
            return this.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion Enumeration

        #region Properties
        public S_SIZE_T MaxSize
        {
            get
            {
                unsafe
                {
                    // A fixed constant returned without asking the native vector.
                    S_SIZE_T                   rv           = (S_SIZE_T) 1152921504606846975ul;
                    GC.KeepAlive(this);
                    return rv;
                }
            }
        }
        /// <summary>
        /// Write-only: the requested capacity is passed to the native reserve routine.
        /// </summary>
        public S_SIZE_T Reserve
        {
            set
            {
                unsafe
                {
                    S_SIZE_T                  capacity     = value;
                    Module1.SizeTPairVectorReserve(m_nv, capacity.Value);
                    GC.KeepAlive(this);
                }
            }
        }

        #endregion Properties

        #region Methods
        public void ShrinkToFit()
        {
            unsafe
            {
                Module1.SizeTPairVectorShrinkToFit(m_nv);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Lets collection initializers add pairs and forwards each one to PushBack.
        /// </summary>
        public void Add(KeyValuePair<S_SIZE_T, S_SIZE_T> v)
        {
            PushBack(v);
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Both branches end in DestroyNativeObject, the first by way of Dispose_impl_.
            if (true == disposing)
            {
                Dispose_impl_();
            }
            else
            {
                DestroyNativeObject();
            }
        }
        #endregion Methods
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #region Data members

        /// <summary>
        /// Native vector address, set by the constructor and cleared only when an owned vector is
        /// destroyed.
        /// </summary>
        private                 unsafe Native.LayoutRecord129*        m_nv;
        private                 bool                  m_pointerOwner;

        #endregion Data members
    }
}
