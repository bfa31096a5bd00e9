/*
 * Managed view of a native MpEdge. Getters read the parameter range, vertices, sense, name,
 * curvature and type through Module1 calls on RootNPtr. Setters, Reverse and Transform/Move/Rotate
 * act on the native edge in place. Point and tangent queries pass the native pointer of a
 * caller-supplied MbCartPoint or MbDirection rather than returning new objects. Every call is
 * followed by GC.KeepAlive(this), so the wrapper cannot be collected while its raw pointer is in
 * use.
 */
using System;
using System.Runtime.InteropServices;
using TelvoVel;

namespace BelneNor
{
	public class MpEdge : EdgeHandleBase
	{
		internal unsafe global::MpEdge* NPtr
		{
			get
			{
				return RootNPtr;
			}
		}

		internal unsafe global::MpEdge* NRef
		{
			get
			{
				return RootNPtr;
			}
		}

		/// <summary>
		/// Assigning MPtr installs the pointer as non-owned and leaves the previous native edge
		/// untouched.
		/// </summary>
		public unsafe nint MPtr
		{
			get
			{
				return new IntPtr(RootNPtr);
			}
			set
			{
				ReplaceNPtr((global::MpEdge*)((IntPtr)value).ToPointer(), false, false);
			}
		}

		/// <summary>
		/// The base receives false as its second argument, the same value the other handle wrappers
		/// use to mark a pointer as not owned.
		/// </summary>
		internal unsafe MpEdge(global::MpEdge* ptr)
			: base(ptr, false)
		{
		}

		public unsafe MbCurve GetCurve()
		{
			try
			{
				// The cast throws InvalidCastException if wjo returns a wrapper of another type;
				// GetCurve and MakeCurve differ only in which Module1 call supplies the native
				// curve.
				return (MbCurve)ActualTypeObjFactory.wjo(Module1.mid(RootNPtr));
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe PtrDiffT GetName()
		{
			try
			{
				return new PtrDiffT(Module1.mkd(RootNPtr));
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetSense()
		{
			try
			{
				return Module1.mkc(RootNPtr);
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe MpVertex GetBegVertex()
		{
			try
			{
				// Each call builds a new MpVertex wrapper, so two calls return distinct managed
				// objects even when they refer to the same native vertex.
				return new MpVertex(Module1.mkb(RootNPtr));
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe MpVertex GetEndVertex()
		{
			try
			{
				return new MpVertex(Module1.mka(RootNPtr));
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe double GetTBeg()
		{
			try
			{
				return Module1.mjz(RootNPtr);
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe double GetTEnd()
		{
			try
			{
				return Module1.mjy(RootNPtr);
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// This hides object.GetType with a native uint result; use ((object)edge).GetType() to get
		/// the runtime type.
		/// </summary>
		public unsafe uint GetType()
		{
			try
			{
				return Module1.mjx(RootNPtr);
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Only cp's native pointer is passed to the native call, so cp must wrap a live point; the
		/// method returns nothing.
		/// </summary>
		public unsafe void GetBegPoint(MbCartPoint cp)
		{
			global::MbCartPoint* point = cp.NPtr;
			Module1.mic(RootNPtr, point);
			GC.KeepAlive(this);
		}

		public unsafe void GetEndPoint(MbCartPoint cp)
		{
			global::MbCartPoint* point = cp.NPtr;
			Module1.mib(RootNPtr, point);
			GC.KeepAlive(this);
		}

		public unsafe void GetBegTangent(MbDirection tan)
		{
			global::MbDirection* direction = tan.NPtr;
			Module1.mia(RootNPtr, direction);
			GC.KeepAlive(this);
		}

		public unsafe void GetEndTangent(MbDirection tan)
		{
			global::MbDirection* direction = tan.NPtr;
			Module1.mhz(RootNPtr, direction);
			GC.KeepAlive(this);
		}

		public unsafe double GetBegCurvature()
		{
			try
			{
				return Module1.mjw(RootNPtr);
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe double GetEndCurvature()
		{
			try
			{
				return Module1.mjv(RootNPtr);
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe void SetName(PtrDiffT n)
		{
			Module1.mju(RootNPtr, n.Value);
			GC.KeepAlive(this);
		}

		public unsafe void SetSense([MarshalAs(UnmanagedType.U1)] bool s)
		{
			Module1.mjt(RootNPtr, s);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// vert.NPtr is read directly, so a null vert throws NullReferenceException before the
		/// native call.
		/// </summary>
		public unsafe void SetBegVertex(MpVertex vert)
		{
			Module1.mjs(RootNPtr, vert.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void SetEndVertex(MpVertex vert)
		{
			Module1.mjr(RootNPtr, vert.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void SetTBeg(double t)
		{
			Module1.mjq(RootNPtr, t);
			GC.KeepAlive(this);
		}

		public unsafe void SetTEnd(double t)
		{
			Module1.mjp(RootNPtr, t);
			GC.KeepAlive(this);
		}

		public unsafe void Reverse()
		{
			Module1.mjo(RootNPtr);
			GC.KeepAlive(this);
		}

		public unsafe MbCurve MakeCurve()
		{
			try
			{
				return (MbCurve)ActualTypeObjFactory.wjo(Module1.mhx(RootNPtr));
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe void Transform(MbMatrix matr)
		{
			global::MbMatrix* matrix = matr.NPtr;
			Module1.mhw(RootNPtr, matrix);
			GC.KeepAlive(this);
		}

		public unsafe void Move(MbVector to)
		{
			global::MbVector* vector = to.NPtr;
			Module1.mhv(RootNPtr, vector);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The direction pointer is fetched first, but the native call takes the point before the
		/// direction.
		/// </summary>
		public unsafe void Rotate(MbCartPoint pnt, MbDirection angle)
		{
			global::MbDirection* direction = angle.NPtr;
			global::MbCartPoint* point = pnt.NPtr;
			Module1.mhu(RootNPtr, point, direction);
			GC.KeepAlive(this);
		}
	}
}
