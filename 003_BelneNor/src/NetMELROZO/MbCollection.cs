/*
 * Adds a collection wrapper under MbItem whose constructors only forward the native pointer and
 * whose Dispose forwards its flag unchanged.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public class MbCollection : MbItem
	{
		/// <summary>
		/// Kinds of collection, numbered 0 to 3 in declaration order.
		/// </summary>
		public enum CollectionType
		{
			PointCloud = 0,
			Tessellation = 1,
			Elements = 2,
			Segmentation = 3
		}

		public MbCollection(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbCollection(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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
