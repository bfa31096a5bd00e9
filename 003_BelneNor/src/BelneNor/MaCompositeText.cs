/*
 * Composite text wrapper over an MbRefItem pointer, on the text branch MaTextItem, MbRefItem.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	/// <summary>
	/// Adds no state; construction and disposal go to MaTextItem.
	/// </summary>
	public class MaCompositeText : MaTextItem
	{
		public MaCompositeText(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MaCompositeText(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// Both branches hand the same flag to MaTextItem, which forwards it unchanged to
		/// MbRefItem.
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
