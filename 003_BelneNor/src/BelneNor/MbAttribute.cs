/*
 * Abstract attribute wrapper over a native ref item that adds no state of its own. It forwards
 * disposal to MbRefItem and defines the owner-action enumerations for change, convert, copy,
 * delete, merge, replace, split and transform.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public abstract class MbAttribute : MbRefItem
	{
		/// <summary>
		/// The MbRefItemPtr is turned into a raw base pointer through its op_Implicit before it
		/// reaches MbRefItem.
		/// </summary>
		public unsafe MbAttribute(MbRefItemPtr ptr) : base(ptr.op_Implicit()) {}
		public unsafe MbAttribute(MbRefItem_wrapper* ptr) : base(ptr)  {}
		#region IDisposable Members

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches pass the same flag on, so this is equivalent to
			// base.Dispose(disposing).
			if (disposing)
			{
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}

		#endregion
		public enum OnChangeOwnerAction
		{
			chn_Self = 0,
			chn_Free,
			chn_Keep,
			/// <summary>
			/// Each *_ActCount member comes last and so equals the count of the members before it,
			/// e.g. chn_ActCount is 3 and cnv_ActCount is 5.
			/// </summary>
			chn_ActCount
		}
		public enum OnConvertOwnerAction
		{
			cnv_Self = 0,
			cnv_Free,
			cnv_Keep,
			cnv_Copy,
			cnv_Convert,
			cnv_ActCount
		}
		public enum OnCopyOwnerAction
		{
			cpy_Self = 0,
			cpy_Free,
			cpy_Keep,
			cpy_Copy,
			cpy_ActCount
		}
		public enum OnDeleteOwnerAction
		{
			del_Self = 0,
			del_Free,
			del_ActCount
		}

		public enum OnMergeOwnerAction
		{
			mrg_Self = 0,
			mrg_Free,
			mrg_Keep,
			mrg_KeepAll,
			mrg_KeepRep,
			mrg_ActCount
		}

		public enum OnReplaceOwnerAction
		{
			rep_Self = 0,
			rep_Free,
			rep_Keep,
			rep_KeepAll,
			rep_KeepRep,
			rep_ActCount
		}
		public enum OnSplitOwnerAction
		{
			spl_Self = 0,
			spl_Free,
			spl_Keep,
			spl_Copy,
			spl_ActCount
		}
		public enum OnTransformOwnerAction
		{
			trn_Self = 0,
			trn_Free,
			trn_Keep,
			trn_ActCount
		}
	}
}
