/*
 * Holds an MbRefItem pointer, given either as an MbRefItemPtr or as a raw native pointer, and
 * passes it to MaDimension.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	/// <summary>
	/// Diameter dimension wrapper; construction and disposal go straight to MaDimension.
	/// </summary>
	public class MaDiameterDimension : MaDimension
	{
		public MaDiameterDimension(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MaDiameterDimension(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// The flag goes up unchanged through MaDimension and MaAnnotationItem to MbRefItem, so
		/// disposal matches in both paths.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
				return;
			}
			base.Dispose(false);
		}
	}
}
