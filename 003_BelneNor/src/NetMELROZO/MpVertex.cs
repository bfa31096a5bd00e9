/*
 * Wraps a native MpVertex without owning it. Each method passes base.RootNPtr and the argument
 * pointers to a Module1 routine, then calls GC.KeepAlive(this). It links back to MpEdge:
 * GetBegEdge and GetEndEdge return new non-owning MpEdge wrappers, while the setters hand an
 * edge's NPtr to native code.
 */
using TelvoVel;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;

namespace NetMELROZO
{
	public class MpVertex : VertexWrapperBase
	{
		internal unsafe global::MpVertex* NPtr
		{
			get
			{
				return base.RootNPtr;
			}
		}

		internal unsafe global::MpVertex* NRef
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
				// Repointing through MPtr keeps the wrapper non-owning and does nothing with the
				// pointer it replaces.
				base.ReplaceNPtr((global::MpVertex*)value.ToPointer(), false, false);
			}
		}

		/// <summary>
		/// Construction is internal and never takes ownership.
		/// </summary>
		internal unsafe MpVertex(global::MpVertex* ptr) : base(ptr, false)
		{
		}

		public unsafe void GetCartPoint(MbCartPoint p)
		{
			global::MpVertex* nptr;
			global::MbCartPoint* ptr;
			// p is dereferenced for its NPtr, so a null argument throws NullReferenceException
			// before native code runs.
			Module1.nlg(nptr = base.RootNPtr, ptr = p.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void SetCartPoint(MbCartPoint p)
		{
			global::MpVertex* nptr;
			global::MbCartPoint* ptr;
			Module1.nlf(nptr = base.RootNPtr, ptr = p.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void SetBegEdge(MpEdge edge)
		{
			global::MpVertex* nptr;
			global::MpEdge* ptr;
			Module1.nle(nptr = base.RootNPtr, ptr = edge.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void SetEndEdge(MpEdge edge)
		{
			global::MpVertex* nptr;
			global::MpEdge* ptr;
			Module1.nld(nptr = base.RootNPtr, ptr = edge.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe MpEdge GetBegEdge()
		{
			// A new MpEdge is allocated on each call, so repeated calls give separate wrappers
			// even when they wrap the same native edge.
			MpEdge result = new MpEdge(Module1.nlc(base.RootNPtr));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe MpEdge GetEndEdge()
		{
			MpEdge result = new MpEdge(Module1.nlb(base.RootNPtr));
			GC.KeepAlive(this);
			return result;
		}

		public unsafe void Transform(MbMatrix matr)
		{
			global::MpVertex* nptr;
			global::MbMatrix* ptr;
			Module1.nla(nptr = base.RootNPtr, ptr = matr.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void Move(MbVector to)
		{
			global::MpVertex* nptr;
			global::MbVector* ptr;
			Module1.nkz(nptr = base.RootNPtr, ptr = to.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void Rotate(MbCartPoint p, MbDirection angle)
		{
			global::MpVertex* nptr;
			global::MbCartPoint* ptr;
			global::MbDirection* ptr2;
			Module1.nky(nptr = base.RootNPtr, ptr = p.NPtr, ptr2 = angle.NPtr);
			GC.KeepAlive(this);
		}
	}
}
