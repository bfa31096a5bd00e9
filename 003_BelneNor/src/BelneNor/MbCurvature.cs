/*
 * Wraps a native curvature record, exposing the double stored at its start as Curvature, and holds
 * four public MbVector3D fields. Disposal first detaches those vector wrappers and then lets
 * CurvatureWrapperBase free the record if this wrapper owns it.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using MbCurvature_wrapper = global::MbCurvature; // the native curvature record, named so in these files only

namespace BelneNor
{
	using MbCurvature_coreType = System.IntPtr;

	/// <summary> Кривизны и другие характеристики поверхности в точке </summary>
	public sealed class MbCurvature : CurvatureWrapperBase
	{
		public MbVector3D m_normal;
		public MbVector3D m_meanNormal;
		public MbVector3D m_cdir1;
		public MbVector3D m_cdir2;
		internal unsafe MbCurvature_wrapper* NPtr { get { return RootNPtr; } }		
		internal unsafe MbCurvature_wrapper* NRef { get { return RootNPtr; } }		
		/// <summary>
		/// Assigning MPtr makes the wrapper non-owning and leaves the previously held record
		/// undeleted, so this wrapper no longer frees it.
		/// </summary>
		public unsafe MbCurvature_coreType MPtr { 
			get { return new MbCurvature_coreType(RootNPtr); } 
			set { ReplaceNPtr( (MbCurvature_wrapper*)value.ToPointer(), false, false ); }  
		}
		internal unsafe MbCurvature( MbCurvature_wrapper* ptr, [MarshalAs(UnmanagedType.U1)] bool pointerOwner ) : base( ptr, pointerOwner ) { }
		internal unsafe MbCurvature(IntPtr ptr, bool pointerOwner) : this((MbCurvature_wrapper*)ptr.ToPointer(), pointerOwner) { }
		/// <summary>
		/// Reads and writes the first double at the native record's address.
		/// </summary>
		public unsafe double Curvature
		{
			get
			{
				return *(double*)RootNPtr;
			}
			set
			{
				*(double*)RootNPtr = value;
			}
		}

		
		/// <summary>
		/// ReplaceNPtr(null, false, false) empties each non-null vector wrapper without deleting
		/// what it pointed to.
		/// </summary>
		private unsafe void DetachVectors()
		{
			if ( m_normal != null ) m_normal.ReplaceNPtr( null, false, false ) ;
			if ( m_meanNormal != null ) m_meanNormal.ReplaceNPtr( null, false, false ) ;
			if ( m_cdir1 != null ) m_cdir1.ReplaceNPtr( null, false, false ) ;
			if ( m_cdir2 != null ) m_cdir2.ReplaceNPtr( null, false, false ) ;
		}

		private void OnDispose()
		{
			DetachVectors();
		}

		[HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// try/finally makes the base free the record even if detaching throws; both paths
			// detach before freeing.
			if (disposing)
			{
				try
				{
					OnDispose();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					DetachVectors();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

	}
}
