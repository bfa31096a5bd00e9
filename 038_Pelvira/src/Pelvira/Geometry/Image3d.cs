/*
 * Holds a native 3D image pointer plus a deletion flag; ToNative exposes the pointer, and both
 * Dispose paths end in ReleaseNative whatever the disposing argument is.
 */
namespace Pelvira.Geometry
{
	using System;
	using System.Runtime.InteropServices;

	using Pelvira;

	/// <summary>
	/// Трехмерный образ.
	/// </summary>
	public partial class Image3d : IDisposable, ICloneable, IMcStreamSerializable
	{
		internal bool m_bDelNativeImg;
		internal unsafe Mc3dImage* m_pNative3dImg;
		/// <summary>
		/// Filled by SetSourceGeomOwner; holding it keeps the supplied object reachable for as long
		/// as this image is.
		/// </summary>
		protected object m_pExtGeomCnt;

		#region - #converters -

		internal static unsafe Mc3dImage* ToNative(Image3d pVal)
		{
			return pVal.m_pNative3dImg;
		}

		#endregion

		internal void SetSourceGeomOwner(object obj)
		{
			m_pExtGeomCnt = obj;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			ReleaseNative();
		}

		~Image3d()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			// Stops the finalizer from calling ReleaseNative a second time after an explicit
			// Dispose.
			GC.SuppressFinalize(this);
		}
	}
}
