/*
 * Wraps a native name-maker object as an MbRefItem. Only code in this assembly can create it, by
 * casting its native pointer to the base item pointer, and Dispose forwards the flag unchanged.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
	using MbNameMaker_coreType = System.IntPtr;

	/// <summary> Объект, правило, по которому порождаются новые имена
	/// </summary>
	public class MbNameMaker : MbRefItem
	{
		#region MbNameMaker wrapper internal members

		internal unsafe MbNameMaker(MbNameMaker_wrapper* ptr) : base((MbRefItem_wrapper*)ptr) { }
		#endregion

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
	}
}
