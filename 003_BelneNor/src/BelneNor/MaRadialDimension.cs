/*
 * Radial dimension wrapper over an MbRefItem pointer, in the chain MaDimension, MaAnnotationItem,
 * MbRefItem.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	/// <summary>
	/// Adds no state; all native handling stays in MaDimension.
	/// </summary>
	public class MaRadialDimension : MaDimension
	{
		public MaRadialDimension(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MaRadialDimension(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// Both branches pass the same flag to MaDimension, so disposal is identical on the
		/// explicit and finalizer paths.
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
