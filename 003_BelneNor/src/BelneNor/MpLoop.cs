using System;
using System.Linq;
using System.Runtime.InteropServices;
using TelvoVel;

namespace BelneNor
{
    /// <summary>
    /// Non-owning wrapper over a native planar loop of edges. Each method forwards to the native
    /// object and then calls GC.KeepAlive on this wrapper.
    /// </summary>
    public class MpLoop : LoopWrapperBase
    {
        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MpLoop* NPtr
        {
            get
            {
                return RootNPtr;
            }
        }

        /// <summary>
        /// Native pointer
        /// </summary>
        internal unsafe global::MpLoop* NRef
        {
            get
            {
                return RootNPtr;
            }
        }

        /// <summary>
        /// System wrapper.
        /// </summary>
        /// <returns>Intptr</returns>
        public unsafe nint MPtr
        {
            get
            {
                // The raw address is returned as it is. Because this wrapper never owns the loop,
                // the value is usable only while the native loop is alive.
                return new IntPtr(RootNPtr);
            }
            set
            {
                // Rebinds to another native loop without taking ownership and without touching the
                // loop held before.
                this.ReplaceNPtr((global::MpLoop*)value, false, false);
            }
        }

        /// <summary>
        /// Internal constructor for wrapping native pointer: MpLoop*.
        /// This wrapper doesn't owner this native object.
        /// </summary>
        internal unsafe MpLoop(global::MpLoop* ptr):
            base(ptr, false)
        {
        }

        /// <summary>
        /// Many edges. 
        /// </summary>
        /// <returns>ptrdiff_t</returns>
        public unsafe PtrDiffT GetEdgesCount()
        {
            PtrDiffT result = new PtrDiffT(Module1.nmc(RootNPtr));
            // KeepAlive stops this wrapper from being collected while the native call above still
            // uses its pointer. Every method here follows the same pattern.
            GC.KeepAlive((object)this);
            return result;
        }

        /// <summary>
        /// Read edges.
        /// </summary>
        /// <returns>MpEdge</returns>
        public unsafe MpEdge GetEdge()
        {
            // Without an index, the native result is wrapped directly.
            MpEdge result = new MpEdge(Module1.nmb(RootNPtr));
            GC.KeepAlive((object)this);
            return result;
        }

        /// <summary>
        /// Read edges.
        /// </summary>
        /// <param name="index">ptrdiff_t</param>
        /// <returns>MpEdge</returns>
        public unsafe MpEdge GetEdge(PtrDiffT index)
        {
            // The indexed accessor yields a slot, so it is dereferenced to get the edge pointer
            // stored at that index. The index is not range-checked on the managed side.
            MpEdge result = new MpEdge(*Module1.nmb(RootNPtr, index.Value));
            GC.KeepAlive((object)this);
            return result;
        }

        /// <summary>
        /// Access to edges.
        /// </summary>
        /// <param name="index">Index from 0.</param>
        /// <param name="e">Not owner object.</param>
        public unsafe void SetEdge(PtrDiffT index, MpEdge e)
        {
            *Module1.nmb(RootNPtr, index.Value) = e.NPtr;
            // Only the raw edge pointer is written into the slot above. The MpEdge wrapper itself
            // is not kept reachable by this call.
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Get orientation. The orientation is true if the external loop is ordered counter clockwise.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetOrientation()
        {
            bool result = Module1.nma(RootNPtr);
            GC.KeepAlive((object)this);
            return result;
        }


        /// <summary>
        /// The mode comes back as a plain int, with no range check here.
        /// </summary>
        public unsafe int GetMode()
        {
            int result = Module1.nlz(RootNPtr);
            GC.KeepAlive((object)this);
            return result;
        }

        /// <summary>
        /// Add edge.
        /// </summary>
        /// <param name="edge">Not owner object.</param>
        public unsafe void AddEdge(MpEdge edge)
        {
            global::MpLoop* nPtr = RootNPtr;
            // The cast is a no-op on a typed parameter. A null edge throws NullReferenceException
            // before the native call.
            global::MpEdge* edgePtr = ((MpEdge)edge).NPtr;
            Module1.nly(nPtr, edgePtr);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Delete edge from index.
        /// </summary>
        /// <param name="index">Index from 0.</param>
        public unsafe void DeleteEdge(PtrDiffT index)
        {
            // The index is passed unchecked, counting from 0.
            Module1.nlx(RootNPtr, index.Value);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Delete last edge.
        /// </summary>
        public unsafe void DeleteEdge()
        {
            // This overload removes the last edge.
            Module1.nlx(RootNPtr);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Set orientation. The orientation is true if the external loop is ordered counter clockwise.
        /// </summary>
        /// <param name="s">Orientation</param>
        public unsafe void SetOrientation([MarshalAs(UnmanagedType.U1)] bool s)
        {
            Module1.nlw(RootNPtr, s);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// The value is passed to native code unchecked.
        /// </summary>
        public unsafe void SetMode(int m)
        {
            Module1.nlv(RootNPtr, m);
            GC.KeepAlive((object)this);
        }

        /// <summary>
        /// Reverse orientation.
        /// </summary>
        public unsafe void Reverse()
        {
            Module1.nlu(RootNPtr);
            GC.KeepAlive((object)this);
        }


        public unsafe void CreateVertices()
        {
            Module1.nlt(RootNPtr);
            GC.KeepAlive((object)this);
        }

        /// <param name="epsilon">double</param>
        /// <returns>MbContour?</returns>
        public unsafe MbContour MakeContour(double epsilon)
        {
            // Direct cast: a null from the factory passes through as null, and an object of
            // another type throws InvalidCastException.
            MbContour result = (MbContour)ActualTypeObjFactory.xoq(Module1.nkg(RootNPtr, epsilon));
            GC.KeepAlive((object)this);
            return result;
        }

        /// <param name="matr">Not owner object.</param>
        public unsafe void Transform(MbMatrix matr)
        {
            global::MpLoop* nPtr = RootNPtr;
            // The matrix is borrowed. A null argument throws NullReferenceException before the
            // native call.
            global::MbMatrix* matrPtr = ((MbMatrix)matr).NPtr;
            Module1.nkf(nPtr, matrPtr);
            GC.KeepAlive((object)this);
        }

        /// <param name="to">Not owner object.</param>
        public unsafe void Move(MbVector to)
        {
            global::MpLoop* nPtr = RootNPtr;
            // The vector is borrowed. A null argument fails here, before the native call.
            global::MbVector* toPtr = ((MbVector)to).NPtr;
            Module1.nke(nPtr, toPtr);
            GC.KeepAlive((object)this);
        }

        /// <param name="pnt">Not owner object.</param>
        /// <param name="angle">Not owner object.</param>
        public unsafe void Rotate(MbCartPoint pnt, MbDirection angle)
        {
            global::MpLoop* nPtr = RootNPtr;
            // Both point and direction are borrowed. Either being null throws before the native
            // call.
            global::MbCartPoint* pntPtr = pnt.NPtr;
            global::MbDirection* anglePtr = angle.NPtr;
            Module1.nkd(nPtr, pntPtr, anglePtr);
            GC.KeepAlive((object)this);
        }
    }
}
