using System;
using TelvoVel;

namespace BelneNor
{
	/// <summary>
	/// Wraps a native attribute container held as an IntPtr in WrappedObject.
	/// </summary>
	public class MbAttributeContainer : WrappedObject
	{
		/// <summary>
		/// This constructor is deprecated.
		/// You must manually destroy the derived object in the Dispose() method, if you set the <code>autodelete</code> flag.
		/// </summary>
		/// <param name="ptr"></param>
		/// <param name="autodelete"></param>
		public MbAttributeContainer(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
		{}

		public MbAttributeContainer(IntPtr ptr) : base(ptr)
		{ }

		/////////////////////////////////////////////////////////////////////////////////////
		///  Non-public API
		/////////////////////////////////////////////////////////////////////////////////////

		internal unsafe global::MbAttributeContainer* NPtr => (global::MbAttributeContainer*)MPtr.ToPointer();
		internal unsafe global::MbAttributeContainer* NRef => (global::MbAttributeContainer*)MPtr.ToPointer();

		/// <summary>
		/// Hands the raw native pointer to the base class.
		/// </summary>
		internal override IntPtr SysIntPtr
		{
			get { return this.MPtr; }
		}

		/// <summary>
		/// Converts the typed pointer to an IntPtr; ownership and deletion are handled by the base
		/// replacement.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbAttributeContainer* ptr, bool isPointerOwner, bool needDeleteExistingObj)
		{
			base.ReplaceNPtr((IntPtr)ptr, isPointerOwner, needDeleteExistingObj);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool disposing)
		{
			// Both branches pass the flag through unchanged.
			if (disposing)
			{
				base.Dispose(true);
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
