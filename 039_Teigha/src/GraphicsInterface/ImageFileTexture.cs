using System;
using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
	[Wrapper("OdGiImageFileTexture")]
	public sealed partial class ImageFileTexture : ImageTexture, ICloneable
	{
		#region Internal
		/// <summary>
		/// Creates a ImageFileTexture object using the supplied unmanaged pointer, and optionally specifying whether the unmanaged 
		/// resources should be deleted when the Dispose() method is called.
		/// </summary>
		protected internal ImageFileTexture(IntPtr unmanagedPointer, bool autoDelete)
			: base(unmanagedPointer, autoDelete)
		{
		}

		/// <summary>
		/// This hides the base GetImpObj so that callers get the file-texture pointer type
		/// directly.
		/// </summary>
		internal unsafe OdGiImageFileTexture* GetImpObj()
		{
			return (OdGiImageFileTexture*)UnmanagedObject.ToPointer();
		}

		#endregion

		#region Methods
		/// <summary>
		/// Overridden alongside the operators so the compiler does not warn. It keeps the base
		/// hash, which must stay consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion

		#region Operators

		/// <summary>
		/// ReferenceEquals is used instead of == so the null check does not call this operator
		/// again and recurse. Two nulls compare equal; a null and a non-null compare unequal.
		/// </summary>
		public static bool operator == (ImageFileTexture a, ImageFileTexture b)
		{
			if (ReferenceEquals(a, null))
				return ReferenceEquals(b, null);
			return a.Equals(b);
		}

		public static bool operator != (ImageFileTexture a, ImageFileTexture b)
		{
			// Defined through == so the two operators can never disagree.
			return !(a == b);
		}

		#endregion
	}
}
