/*
 * Gives MbRefItem a subclass with two constructors, one taking an MbRefItemPtr and one taking a
 * raw native pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;

namespace BelneNor
{
	public class MbLumpCube :  MbRefItem 
	{
		public MbLumpCube(MbRefItemPtr ptr) : base(ptr)
		{
			unsafe 
			{
				// Runs after base(ptr) and passes isPointerOwner true and needDeleteExistingObj
				// false, so the wrapper takes the pointer as owned without deleting the object
				// already held.
				base.ReplaceNPtr(ptr.ToPointer(), true, false);
			}

			Reserved();
		}
		public unsafe MbLumpCube(global::MbRefItem* ptr) : base(ptr)
		{
			Reserved();
		}
		
		private void Reserved()
		{
		}
		
		#region IDisposable Support
		#pragma warning disable CA1063, IDE1006, IDE0018
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.I1)]bool disposing)
		{
			if(disposing)
			{
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}
		#pragma warning restore
		#endregion
	}
}
