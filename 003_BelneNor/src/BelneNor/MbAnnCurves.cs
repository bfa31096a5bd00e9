/*
 * Wraps an MbRefItem pointer directly, with no intermediate annotation or text base. The pointer
 * can be given as an MbRefItemPtr or as a raw native pointer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Messys;

namespace BelneNor
{
	/// <summary>
	/// Wraps a reference-counted item through MbRefItem; disposal is forwarded unchanged.
	/// </summary>
	public class MbAnnCurves : MbRefItem
	{
		public unsafe MbAnnCurves(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbAnnCurves(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// Both branches pass the same flag straight to MbRefItem, with nothing done at this level.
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
