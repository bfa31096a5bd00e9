/*
 * Managed access to a native MpLoop. It covers edge count, edge access through a native slot,
 * orientation and mode, adding and deleting edges, vertex creation, conversion to an MbContour and
 * in-place transforms. Each method calls a Module1 entry point with RootNPtr and then
 * GC.KeepAlive(this). Each returned edge is a fresh MpEdge wrapper.
 */
using System;
using System.Runtime.InteropServices;
using TelvoVel;

namespace BelneNor
{
	public class MpLoop : LoopHandleBase
	{
		internal unsafe global::MpLoop* NPtr
		{
			get
			{
				return RootNPtr;
			}
		}

		internal unsafe global::MpLoop* NRef
		{
			get
			{
				return RootNPtr;
			}
		}

		public unsafe nint MPtr
		{
			get
			{
				IntPtr handle = new IntPtr((void*)RootNPtr);
				return handle;
			}
			set
			{
				ReplaceNPtr((global::MpLoop*)((IntPtr)value).ToPointer(), false, false);
			}
		}

		internal unsafe MpLoop(global::MpLoop* ptr)
			: base(ptr, false)
		{
		}

		public unsafe PtrDiffT GetEdgesCount()
		{
			try
			{
				global::MpLoop* rootNPtr = RootNPtr;
				PtrDiffT result = new PtrDiffT(Module1.mjk(rootNPtr));
				return result;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// This overload passes mjj's result straight to MpEdge, while the indexed overload treats
		/// the result as the address of an edge slot and dereferences it.
		/// </summary>
		public unsafe MpEdge GetEdge()
		{
			try
			{
				MpEdge edge = new MpEdge(Module1.mjj(RootNPtr));
				return edge;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe MpEdge GetEdge(PtrDiffT index)
		{
			try
			{
				// The result is read as MpEdge**, and the pointer stored there is wrapped; index
				// is not bounds-checked.
				MpEdge edge = new MpEdge(*(global::MpEdge**)Module1.mjj(RootNPtr, index.Value));
				return edge;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// This writes e.NPtr into the slot that the indexed getter reads, replacing the stored
		/// pointer; no deletion of the previous edge occurs here.
		/// </summary>
		public unsafe void SetEdge(PtrDiffT index, MpEdge e)
		{
			*(global::MpEdge**)Module1.mjj(RootNPtr, index.Value) = e.NPtr;
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetOrientation()
		{
			try
			{
				global::MpLoop* rootNPtr = RootNPtr;
				bool result = Module1.mji(rootNPtr);
				return result;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe int GetMode()
		{
			try
			{
				global::MpLoop* rootNPtr = RootNPtr;
				int result = Module1.mjh(rootNPtr);
				return result;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe void AddEdge(MpEdge edge)
		{
			Module1.mjg(RootNPtr, edge.NPtr);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The indexed and parameterless DeleteEdge reach two mjf overloads; the index is forwarded
		/// as its raw value.
		/// </summary>
		public unsafe void DeleteEdge(PtrDiffT index)
		{
			Module1.mjf(RootNPtr, index.Value);
			GC.KeepAlive(this);
		}

		public unsafe void DeleteEdge()
		{
			global::MpLoop* rootNPtr = RootNPtr;
			Module1.mjf(rootNPtr);
			GC.KeepAlive(this);
		}

		public unsafe void SetOrientation([MarshalAs(UnmanagedType.U1)] bool s)
		{
			global::MpLoop* rootNPtr = RootNPtr;
			Module1.mje(rootNPtr, s);
			GC.KeepAlive(this);
		}

		public unsafe void SetMode(int m)
		{
			global::MpLoop* rootNPtr = RootNPtr;
			Module1.mjd(rootNPtr, m);
			GC.KeepAlive(this);
		}

		public unsafe void Reverse()
		{
			global::MpLoop* rootNPtr = RootNPtr;
			Module1.mjc(rootNPtr);
			GC.KeepAlive(this);
		}

		public unsafe void CreateVertices()
		{
			global::MpLoop* rootNPtr = RootNPtr;
			Module1.mjb(rootNPtr);
			GC.KeepAlive(this);
		}

		public unsafe MbContour MakeContour(double epsilon)
		{
			try
			{
				// The cast to MbContour throws InvalidCastException if wjr produces another type;
				// epsilon goes straight to the native call.
				MbContour mbContour = (MbContour)ActualTypeObjFactory.wjr(Module1.mhn(RootNPtr, epsilon));
				return mbContour;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		public unsafe void Transform(MbMatrix matr)
		{
			global::MbMatrix* matrix = matr.NPtr;
			Module1.mhm(RootNPtr, matrix);
			GC.KeepAlive(this);
		}

		public unsafe void Move(MbVector to)
		{
			global::MbVector* vector = to.NPtr;
			Module1.mhl(RootNPtr, vector);
			GC.KeepAlive(this);
		}

		public unsafe void Rotate(MbCartPoint pnt, MbDirection angle)
		{
			global::MbDirection* direction = angle.NPtr;
			global::MbCartPoint* point = pnt.NPtr;
			Module1.mhk(RootNPtr, point, direction);
			GC.KeepAlive(this);
		}
	}
}
