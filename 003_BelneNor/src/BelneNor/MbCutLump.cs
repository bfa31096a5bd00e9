/*
 * Cut lump wrapper under MbLump and MbRefItem, and the base that MbMappingLumps extends.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Messys;

namespace BelneNor
{
	/// <summary>
	/// Adds no state to MbLump; disposal is forwarded unchanged.
	/// </summary>
	public class MbCutLump : MbLump
	{
		public MbCutLump(MbRefItemPtr ptr)
			: base(ptr)
		{
		}

		public unsafe MbCutLump(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// The disposing flag passes up unchanged through MbLump to MbRefItem, so both paths behave
		/// alike.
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
