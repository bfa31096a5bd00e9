/*
 * Exposes a native MpEdge through a non-owning wrapper whose methods pass base.RootNPtr, and the
 * NPtr of any argument wrappers, to a Module1 routine. Queries that yield objects build fresh
 * wrappers around the returned pointers: MpVertex for vertices and the factory-chosen type for
 * curves. Each call ends with GC.KeepAlive(this), so the wrapper stays reachable until the native
 * routine has returned. MPtr lets callers read or repoint the wrapped pointer as an IntPtr.
 */
using TelvoVel;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MpEdge : EdgeWrapperBase
	{
		internal unsafe global::MpEdge* NPtr
		{
			get
			{
				return base.RootNPtr;
			}
		}

		internal unsafe global::MpEdge* NRef
		{
			get
			{
				return base.RootNPtr;
			}
		}

		public unsafe IntPtr MPtr
		{
			get
			{
				IntPtr result = (IntPtr)((void*)base.RootNPtr);
				return result;
			}
			set
			{
				// Passing false, false makes the wrapper non-owning and leaves the previous
				// pointer untouched.
				base.ReplaceNPtr((global::MpEdge*)value.ToPointer(), false, false);
			}
		}

		/// <summary>
		/// Every MpEdge built here is non-owning, including those returned by MpVertex.GetBegEdge
		/// and GetEndEdge.
		/// </summary>
		internal unsafe MpEdge(global::MpEdge* ptr) : base(ptr, false)
		{
		}

		public unsafe MbCurve GetCurve()
		{
			// The factory picks the managed type; the cast throws InvalidCastException if that
			// object is not an MbCurve.
			MbCurve result = (MbCurve)ActualTypeObjFactory.xon(Module1.nkw(base.RootNPtr));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe PtrDiffT GetName()
		{
			PtrDiffT result = new PtrDiffT(Module1.nmv(base.RootNPtr));
			GC.KeepAlive(this);
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetSense()
		{
			bool result = Module1.nmu(base.RootNPtr);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe MpVertex GetBegVertex()
		{
			// Each call creates a new MpVertex, so two results are distinct objects even when they
			// wrap the same native pointer.
			MpVertex result = new MpVertex(Module1.nmt(base.RootNPtr));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe MpVertex GetEndVertex()
		{
			MpVertex result = new MpVertex(Module1.nms(base.RootNPtr));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe double GetTBeg()
		{
			double result = Module1.nmr(base.RootNPtr);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe double GetTEnd()
		{
			double result = Module1.nmq(base.RootNPtr);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Declared without new, this hides object.GetType(): through an MpEdge-typed reference it
		/// returns the native uint, while a call through object still yields the runtime Type.
		/// </summary>
		public unsafe uint GetType()
		{
			uint result = Module1.nmp(base.RootNPtr);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe void GetBegPoint(MbCartPoint cp)
		{
			global::MpEdge* nptr;
			global::MbCartPoint* ptr;
			// cp's native pointer is read here, so cp must be a non-null wrapper; the method
			// itself returns nothing.
			Module1.nkv(nptr = base.RootNPtr, ptr = cp.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void GetEndPoint(MbCartPoint cp)
		{
			global::MpEdge* nptr;
			global::MbCartPoint* ptr;
			Module1.nku(nptr = base.RootNPtr, ptr = cp.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void GetBegTangent(MbDirection tan)
		{
			global::MpEdge* nptr;
			global::MbDirection* ptr;
			Module1.nkt(nptr = base.RootNPtr, ptr = tan.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void GetEndTangent(MbDirection tan)
		{
			global::MpEdge* nptr;
			global::MbDirection* ptr;
			Module1.nks(nptr = base.RootNPtr, ptr = tan.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe double GetBegCurvature()
		{
			double result = Module1.nmo(base.RootNPtr);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe double GetEndCurvature()
		{
			double result = Module1.nmn(base.RootNPtr);
			GC.KeepAlive(this);
			return result;
		}

		public unsafe void SetName(PtrDiffT n)
		{
			// The value is copied into a local, and its raw Value goes to the native setter.
			PtrDiffT ptrDiffT = n;
			Module1.nmm(base.RootNPtr, ptrDiffT.Value);
			GC.KeepAlive(this);
		}

		public unsafe void SetSense([MarshalAs(UnmanagedType.U1)] bool s)
		{
			Module1.nml(base.RootNPtr, s);
			GC.KeepAlive(this);
		}

		public unsafe void SetBegVertex(MpVertex vert)
		{
			global::MpEdge* nptr;
			global::MpVertex* ptr;
			// The edge wrapper stores nothing from vert; only its native pointer goes to
			// Module1.nmk.
			Module1.nmk(nptr = base.RootNPtr, ptr = vert.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void SetEndVertex(MpVertex vert)
		{
			global::MpEdge* nptr;
			global::MpVertex* ptr;
			Module1.nmj(nptr = base.RootNPtr, ptr = vert.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void SetTBeg(double t)
		{
			Module1.nmi(base.RootNPtr, t);
			GC.KeepAlive(this);
		}

		public unsafe void SetTEnd(double t)
		{
			Module1.nmh(base.RootNPtr, t);
			GC.KeepAlive(this);
		}

		public unsafe void Reverse()
		{
			Module1.nmg(base.RootNPtr);
			GC.KeepAlive(this);
		}

		public unsafe MbCurve MakeCurve()
		{
			// Uses a different native routine from GetCurve but the same factory-and-cast step, so
			// the same InvalidCastException rule applies.
			MbCurve result = (MbCurve)ActualTypeObjFactory.xon(Module1.nkq(base.RootNPtr));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe void Transform(MbMatrix matr)
		{
			global::MpEdge* nptr;
			global::MbMatrix* ptr;
			Module1.nkp(nptr = base.RootNPtr, ptr = matr.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void Move(MbVector to)
		{
			global::MpEdge* nptr;
			global::MbVector* ptr;
			Module1.nko(nptr = base.RootNPtr, ptr = to.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void Rotate(MbCartPoint pnt, MbDirection angle)
		{
			global::MpEdge* nptr;
			global::MbCartPoint* ptr;
			global::MbDirection* ptr2;
			// angle is an MbDirection, passed as a native pointer alongside the pivot point.
			Module1.nkn(nptr = base.RootNPtr, ptr = pnt.NPtr, ptr2 = angle.NPtr);
			GC.KeepAlive(this);
		}
	}
}
