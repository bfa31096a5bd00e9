/*
 * Wraps a native curvature record held in WrappedObject's MPtr, exposing k_h as the double stored
 * at its first byte, and deletes the record as a 128-byte block in DestroyNativeObject.
 * ReplaceNPtr lets a holder such as MbCurvature_StdVector.Enumerator repoint one instance at
 * different records without copying them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public sealed class MbCurvature : WrappedObject
	{
		private MbVector3D m_normal;

		private MbVector3D m_meanNormal;

		private MbVector3D m_cdir1;

		private MbVector3D m_cdir2;

		/// <summary>
		/// Reads and writes through MPtr directly, so a set lands in the native record and any
		/// wrapper pointing at that record sees the change.
		/// </summary>
		public unsafe double k_h
		{
			get
			{
				return *(double*)base.MPtr.ToPointer();
			}
			set
			{
				*(double*)base.MPtr.ToPointer() = value;
			}
		}

		public MbCurvature(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
			: base(ptr, autodelete)
		{
		}

		public MbCurvature(IntPtr ptr)
			: base(ptr)
		{
		}

		protected sealed override unsafe void DestroyNativeObject()
		{
			Module1.delete(base.MPtr.ToPointer(), 128uL);
			GC.KeepAlive(this);
		}

		internal unsafe global::MbCurvature* NPtr => (global::MbCurvature*)(void*)base.MPtr;

		internal unsafe global::MbCurvature* NRef => (global::MbCurvature*)(void*)base.MPtr;

		internal override IntPtr SysIntPtr => base.MPtr;

		internal unsafe void ReplaceNPtr(global::MbCurvature* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
		{
			base.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
		}

		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}
	}
}
