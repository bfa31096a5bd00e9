/*
 * Managed access to a native MpGraph. It offers loop count, indexed loop access, per-loop
 * orientation, adding and inserting loops, a mode value and in-place Transform/Move/Rotate. Each
 * operation is a Module1 call on RootNPtr followed by GC.KeepAlive(this).
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public class MpGraph : GraphHandleBase
	{
		internal unsafe global::MpGraph* NPtr
		{
			get
			{
				return RootNPtr;
			}
		}

		internal unsafe global::MpGraph* NRef
		{
			get
			{
				return RootNPtr;
			}
		}

		/// <summary>
		/// Setting MPtr installs the pointer as non-owned without deleting the old graph.
		/// </summary>
		public unsafe nint MPtr
		{
			get
			{
				IntPtr handle = new IntPtr((void*)RootNPtr);
				return handle;
			}
			set
			{
				ReplaceNPtr((global::MpGraph*)((IntPtr)value).ToPointer(), false, false);
			}
		}

		internal unsafe MpGraph(global::MpGraph* ptr)
			: base(ptr, false)
		{
		}

		public unsafe SizeT GetLoopsCount()
		{
			try
			{
				global::MpGraph* rootNPtr = RootNPtr;
				SizeT result = new SizeT(Module1.miy(rootNPtr));
				return result;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// The index goes to the native call as SizeT.Value with no range check. Each call returns
		/// a new MpLoop built as a non-owner, so disposing it only clears that wrapper's pointer.
		/// </summary>
		public unsafe MpLoop GetLoop(SizeT index)
		{
			try
			{
				SizeT loopIndex = index;
				MpLoop loop = new MpLoop(Module1.mix(RootNPtr, loopIndex.Value));
				return loop;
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
				global::MpGraph* rootNPtr = RootNPtr;
				int result = Module1.miw(rootNPtr);
				return result;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// i is passed through as its raw value without a range check.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetLoopOrientation(SizeT i)
		{
			try
			{
				global::MpGraph* rootNPtr = RootNPtr;
				bool result = Module1.miv(rootNPtr, i.Value);
				return result;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Only newLoop's raw pointer is passed; newLoop remains a separate wrapper whose Dispose
		/// only clears its own pointer.
		/// </summary>
		public unsafe void AddLoop(MpLoop newLoop)
		{
			Module1.miu(RootNPtr, newLoop.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void InsertLoop(MpLoop newLoop)
		{
			Module1.mit(RootNPtr, newLoop.NPtr);
			GC.KeepAlive(this);
		}

		public unsafe void SetMode(int m)
		{
			global::MpGraph* rootNPtr = RootNPtr;
			Module1.mis(rootNPtr, m);
			GC.KeepAlive(this);
		}

		public unsafe void Transform(MbMatrix matr)
		{
			global::MbMatrix* matrix = matr.NPtr;
			Module1.mhb(RootNPtr, matrix);
			GC.KeepAlive(this);
		}

		public unsafe void Move(MbVector to)
		{
			global::MbVector* vector = to.NPtr;
			Module1.mha(RootNPtr, vector);
			GC.KeepAlive(this);
		}

		public unsafe void Rotate(MbCartPoint pnt, MbDirection angle)
		{
			global::MbDirection* direction = angle.NPtr;
			global::MbCartPoint* point = pnt.NPtr;
			Module1.mgz(RootNPtr, point, direction);
			GC.KeepAlive(this);
		}
	}
}
