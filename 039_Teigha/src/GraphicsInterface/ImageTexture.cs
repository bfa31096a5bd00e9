using System;
using Teigha.Core;
using Teigha.Runtime;
using Memory;

namespace Teigha.GraphicsInterface
{
	[Wrapper("OdGiImageTexture")]
	public class ImageTexture : MaterialTexture
	{
		#region Internal
		/// <summary>
		/// Unchecked cast of the stored pointer. Subclasses rely on the native object deriving from
		/// the image-texture type.
		/// </summary>
		internal unsafe OdGiImageTexture* GetImpObj()
		{
			return (OdGiImageTexture*)UnmanagedObject.ToPointer();
		}

		/// <summary>
		/// Creates a ImageTexture object using the supplied unmanaged pointer, and optionally specifying whether the unmanaged 
		/// resources should be deleted when the Dispose() method is called.
		/// </summary>
		protected internal ImageTexture(IntPtr unmanagedPointer, bool autoDelete)
			: base(unmanagedPointer, autoDelete)
		{
		}
		#endregion
	}
}
