/*
 * Wraps a native cross-point object whose address is held in the inherited MPtr. Init turns a
 * managed point and two points-on-curve into native pointers and passes them, with the object's
 * own address, to one native call; Point reads back from that same address. DestroyNativeObject
 * releases the native object with two native calls and skips both when the address is null.
 */
using System;
using TelvoVel;

namespace BelneNor
{
	public class MbCrossPoint : WrappedObject
	{
		/// <summary>
		/// This constructor is deprecated.
		/// You must manually destroy the derived object in the Dispose() method, if you set the <code>autodelete</code> flag.
		/// </summary>
		/// <param name="ptr"></param>
		/// <param name="autodelete"></param>
		public MbCrossPoint(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
		{}

		public MbCrossPoint(IntPtr ptr) : base(ptr)
		{ }

		/// <summary>
		/// Each argument is converted before the native call, and GC.KeepAlive afterwards keeps
		/// this wrapper reachable until that call has returned.
		/// </summary>
		public unsafe void Init(MbCartPoint pnt, MbPointOnCurve_MbCurve pOn1, MbPointOnCurve_MbCurve pOn2)
		{
			PointHandle* pOn2Ptr;
			PointHandle* pOn1Ptr;
			IntPtr handle = this.MPtr;
			void* nPtr = handle.ToPointer();
			global::MbCartPoint* pntPtr = Module1.GetCartPointPointer(pnt);
			pOn1Ptr = Module1.ToNativePointOnCurve(pOn1);
			pOn2Ptr = Module1.ToNativePointOnCurve(pOn2);
			
			Module1.puw((global::MbCrossPoint*)nPtr, pntPtr, pOn1Ptr, pOn2Ptr);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Builds a new MbCartPoint wrapper on every read, over the very address held in MPtr
		/// rather than a separately allocated native point.
		/// </summary>
		public unsafe MbCartPoint Point { get { IntPtr handle = this.MPtr; return new MbCartPoint((global::MbCartPoint*)(handle.ToPointer()));	} }

		protected override unsafe void DestroyNativeObject()
		{
			IntPtr handle = MPtr;
			global::MbCrossPoint* nPtr = (global::MbCrossPoint*)handle.ToPointer();

			// A null address skips both native calls, so destroying an empty wrapper does nothing
			// natively.
			if (nPtr != null)
			{
				Module1.mcd(nPtr);
				Module1.delete(nPtr, 56);
			}

			GC.KeepAlive(this);
		}

		/////////////////////////////////////////////////////////////////////////////////////
		///  Non-public API
		/////////////////////////////////////////////////////////////////////////////////////
		internal unsafe global::MbCrossPoint* NPtr => (global::MbCrossPoint*)MPtr.ToPointer();
		internal unsafe global::MbCrossPoint* NRef => (global::MbCrossPoint*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr
		{
			get { return this.MPtr; }
		}

		/// <summary>
		/// Only casts the typed pointer to IntPtr; ownership and deletion of the old object are
		/// left to the base ReplaceNPtr.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbCrossPoint* ptr, bool isPointerOwner, bool needDeleteExistingObj)
		{
			base.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
