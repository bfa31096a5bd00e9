/*
 * Presents a native vector of curve-edge pointers as a .NET enumerable that can be disposed. The
 * public constructor allocates and constructs the native vector and owns it, while the internal
 * constructor only borrows one and never frees it. Each member passes the stored pointer to a
 * native vector routine and then calls GC.KeepAlive so the wrapper outlives the call. The nested
 * Enumerator reuses a single MbCurveEdge wrapper and repoints it at each element's native edge. As
 * a result, a reference kept from Current changes when Current is read at another index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;

#pragma warning disable 1591

namespace BelneNor
{
    public sealed partial class MbCurveEdgePtr_StdVector : IEnumerable<MbCurveEdge>, IDisposable
    {
        /// <summary>
        /// Walks indices from 0 to Size minus 1. m_resetState marks the position before the first
        /// element, where the first MoveNext keeps index 0 instead of stepping past it.
        /// </summary>
        public sealed class Enumerator : IEnumerator<MbCurveEdge>
        {
            internal Enumerator(MbCurveEdgePtr_StdVector v)
            {
                m_v           = v;
                // One non-owning wrapper with no native edge yet; Current repoints it rather than
                // creating a wrapper per element.
                m_item        = new MbCurveEdge((MbSurfaceIntersectionCurve)null, false);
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
                // Size is read from the native vector on every call, so elements added or removed
                // during the walk move the end point.
                SizeT size = m_v.Size;
                // At or past the end, this reports done without moving. For an empty vector, index
                // 0 is not below size 0, so the first call returns false.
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
                    // Example with size 3: after Reset the calls land on indices 0, 1 and 2 and
                    // return true, then the fourth steps to 3 and returns false.
                    ++m_index;
                }
                
                size = m_v.Size;

                return m_index < size.Value;
            }
            
            public void MoveTo(SizeT index)
            {
                // MoveTo clears the reset flag, so the next MoveNext steps to index plus one. An
                // index at or past Size throws and leaves the position unchanged.
                SizeT size = m_v.Size;
                if (index.Value >= size.Value)
                {
                    throw new System.IndexOutOfRangeException();
                }

                m_index          = index.Value;
                m_resetState     = false;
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
            public unsafe MbCurveEdge Current
            {
                get
                {
                    // No bounds check is made here; Current is meaningful only after MoveNext or
                    // MoveTo has placed m_index inside the vector.
                    global::MbCurveEdge**     nativeRval    = Module1.CurveEdgeVectorAt(m_v.MbCurveEdgePtr_StdVectorNRef(), m_index);
                    // Repoints the shared wrapper at the edge stored in this slot, neither taking
                    // ownership of it nor deleting the edge it pointed at before.
                    m_item.ReplaceNPtr((global::MbRefItem*)*nativeRval,false,false);
                    GC.KeepAlive(this);
                    return m_item;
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

            private             MbCurveEdgePtr_StdVector    m_v;
            private             MbCurveEdge                 m_item;
            private             bool                        m_resetState;
            /// <summary>
            /// Zero-based position. It is 0 both before the first MoveNext and at the first
            /// element, and m_resetState tells the two apart.
            /// </summary>
            private             ulong                     m_index;
        }

        #region Constructor/Destructor/Dispose
        public MbCurveEdgePtr_StdVector()
        {
            unsafe
            {
                // Raw 24-byte allocation; the vector is constructed in it only when the allocation
                // is non-null, otherwise m_nv stays null.
                Native.LayoutRecord37* nativePtrObj    = (Native.LayoutRecord37*) Module1.@new(24ul);
                m_nv = (nativePtrObj != null) ? Module1.CurveEdgeVectorConstruct(nativePtrObj) : (Native.LayoutRecord37*) null;
                m_pointerOwner                  = true;
                GC.KeepAlive(this);
            }
        }
        
        /// <summary>
        /// Borrows an existing native vector; with m_pointerOwner false, DestroyNativeObject leaves
        /// it for its owner to free.
        /// </summary>
        internal unsafe MbCurveEdgePtr_StdVector(Native.LayoutRecord37* src)
        {
            unsafe
            {
                m_nv = src;
                m_pointerOwner     = false;
            }
        }

        internal unsafe Native.LayoutRecord37* MbCurveEdgePtr_StdVectorNPtr()
        {
            unsafe
            {
                return m_nv;
            }
        }
        
        /// <summary>
        /// Returns the same pointer as MbCurveEdgePtr_StdVectorNPtr.
        /// </summary>
        internal unsafe Native.LayoutRecord37* MbCurveEdgePtr_StdVectorNRef()
        {
            unsafe
            {
                return m_nv;
            }
        }

        private void DestroyNativeObject()
        {
            unsafe
            {
                if (true == m_pointerOwner)
                {
                    Native.LayoutRecord37*       nativePtr     = m_nv;
                    if (null != nativePtr)
                    {
                        // The vector is destructed before its 24 bytes are freed; clearing m_nv
                        // afterward makes a second Dispose do nothing.
                        Module1.CurveEdgeVectorDestruct(nativePtr);
                        Module1.delete(nativePtr, 24ul);
                        m_nv = null;
                    }
                }
            }
            GC.KeepAlive(this);
        }

        private void Dispose_impl_()
        {
            DestroyNativeObject();
        }

        /// <summary> Protected implementation of Dispose pattern. </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Both branches do the same work, because the only resource held is the native vector.
            if (true == disposing)
            {
                DestroyNativeObject();
            }
            else
            {
                DestroyNativeObject();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Constructor/Destructor/Dispose

        #region Enumeration
        public System.Collections.Generic.IEnumerator<MbCurveEdge> GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Returns the concrete Enumerator type, which offers MoveTo beyond the IEnumerator
        /// interface.
        /// </summary>
        public Enumerator GetEnumeratorEx()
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
        public bool Empty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    bool                    rv           = Module1.CurveEdgeVectorEmpty(m_nv);
                    GC.KeepAlive(this);
                    return rv;
                }
            }
        }
        /// <summary>Returns the number of elements.</summary>
        /// <returns>Returns the number of elements.</returns>
        public SizeT Size
        {
            get
            {
                unsafe
                {
                    SizeT                   rv           = (SizeT) Module1.CurveEdgeVectorSize(m_nv);
                    GC.KeepAlive(this);
                    return rv;
                }
            }
        }
        public SizeT MaxSize
        {
            get
            {
                unsafe
                {
                    SizeT                   rv           = (SizeT) Module1.CurveEdgeVectorMaxSize(m_nv);
                    GC.KeepAlive(this);
                    return rv;
                }
            }
        }
        /// <summary>
        /// Write-only: the value goes to the native reserve routine; read Capacity to see its
        /// effect.
        /// </summary>
        public SizeT Reserve
        {
            set
            {
                SizeT                      capacity     = value;
                unsafe
                {
                    Module1.CurveEdgeVectorReserve(m_nv, capacity.Value);
                }
                GC.KeepAlive(this);
            }
        }
        public SizeT Capacity
        {
            get
            {
                unsafe
                {
                    SizeT                   rv           = (SizeT) Module1.CurveEdgeVectorCapacity(m_nv);
                    GC.KeepAlive(this);
                    return rv;
                }
            }
        }

        #endregion Properties

        #region Methods
        public void ShrinkToFit()
        {
            unsafe
            {
                Module1.CurveEdgeVectorShrinkToFit(m_nv);
                GC.KeepAlive(this);
            }
        }
        
        /// <summary>Erases all elements</summary>
        public void Clear()
        {
            unsafe
            {
                Module1.CurveEdgeVectorClear(m_nv);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Add lets collection initializers fill the vector and forwards each edge to PushBack.
        /// </summary>
        public void Add(MbCurveEdge v)
        {
            PushBack(v);
        }
        
        /// <summary>Erase last element</summary>
        public void PopBack()
        {
            unsafe
            {
                Module1.CurveEdgeVectorPopBack(m_nv);
                GC.KeepAlive(this);
            }
        }

        public void Resize(SizeT newSize)
        {
            SizeT                      size         = newSize;
            unsafe
            {
                Module1.CurveEdgeVectorResize(m_nv, size.Value);
                GC.KeepAlive(this);
            }
        }

        #endregion Methods

        #region Data members

        /// <summary>
        /// Native vector address; null when the allocation failed or after an owned vector was
        /// destroyed.
        /// </summary>
        private                 unsafe Native.LayoutRecord37*        m_nv;
        /// <summary>
        /// True only for vectors this wrapper allocated; decides whether DestroyNativeObject frees
        /// m_nv.
        /// </summary>
        private                 bool                  m_pointerOwner;

        #endregion Data members
    }
}
