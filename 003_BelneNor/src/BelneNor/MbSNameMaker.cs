/*
 * Partial name maker that adds the ESides enumeration and forwards disposal unchanged to
 * MbNameMaker.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	public partial class MbSNameMaker : MbNameMaker
	{
		internal unsafe MbSNameMaker(MbNameMaker_wrapper* ptr) : base(ptr) { }
		#region IDisposable Members

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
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
		/// <summary>
		/// SideMinus and SidePlus are -1 and 1, on either side of SideNone at 0.
		/// </summary>
		public enum ESides
		{
			SideNone = 0,
			SidePlus = 1,
			SideMinus = -1
		}
	}
}
