/*
 * Linear dimension wrapper over an MbRefItem pointer, in the chain MaDimension, MaAnnotationItem,
 * MbRefItem.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	/// <summary>
	/// Only forwards construction and disposal to MaDimension.
	/// </summary>
	public class MaLinearDimension : MaDimension
	{
		public MaLinearDimension(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MaLinearDimension(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// The disposing flag is forwarded unchanged, so explicit disposal and finalization take
		/// the same route up to MbRefItem.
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
