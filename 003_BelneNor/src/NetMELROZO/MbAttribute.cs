/*
 * Declares the abstract attribute wrapper over a native MbRefItem pointer, with enums that name
 * owner actions for change, convert, copy, delete, merge, replace, split and transform events.
 * Both constructors only hand the pointer to MbRefItem.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
	public abstract class MbAttribute : MbRefItem
	{
		/// <summary>
		/// Each *_ActCount member equals the number of members before it, here 3 for Self, Free and
		/// Keep, so it counts the actions of its enum.
		/// </summary>
		public enum OnChangeOwnerAction
		{
			chn_Self = 0,
			chn_Free = 1,
			chn_Keep = 2,
			chn_ActCount = 3
		}

		public enum OnConvertOwnerAction
		{
			cnv_Self = 0,
			cnv_Free = 1,
			cnv_Keep = 2,
			cnv_Copy = 3,
			cnv_Convert = 4,
			cnv_ActCount = 5
		}

		public enum OnCopyOwnerAction
		{
			cpy_Self = 0,
			cpy_Free = 1,
			cpy_Keep = 2,
			cpy_Copy = 3,
			cpy_ActCount = 4
		}

		public enum OnDeleteOwnerAction
		{
			del_Self = 0,
			del_Free = 1,
			del_ActCount = 2
		}

		public enum OnMergeOwnerAction
		{
			mrg_Self = 0,
			mrg_Free = 1,
			mrg_Keep = 2,
			mrg_KeepAll = 3,
			mrg_KeepRep = 4,
			mrg_ActCount = 5
		}

		public enum OnReplaceOwnerAction
		{
			rep_Self = 0,
			rep_Free = 1,
			rep_Keep = 2,
			rep_KeepAll = 3,
			rep_KeepRep = 4,
			rep_ActCount = 5
		}

		public enum OnSplitOwnerAction
		{
			spl_Self = 0,
			spl_Free = 1,
			spl_Keep = 2,
			spl_Copy = 3,
			spl_ActCount = 4
		}

		public enum OnTransformOwnerAction
		{
			trn_Self = 0,
			trn_Free = 1,
			trn_Keep = 2,
			trn_ActCount = 3
		}

		public unsafe MbAttribute(MbRefItemPtr ptr)
			: base(ptr.op_Implicit())
		{
		}

		public unsafe MbAttribute(global::MbRefItem* ptr)
			: base(ptr)
		{
		}

		/// <summary>
		/// With disposing true, the finally block calls base.Dispose(true) and the return skips
		/// base.Dispose(false); with false only the last call runs.
		/// </summary>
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
