using System;
using TelvoVel;

namespace BelneNor
{
	/// <summary>
	/// Wraps a native temporary circle held as an IntPtr in WrappedObject.
	/// </summary>
	public class MbTempCircle : WrappedObject
	{
		/// <summary>
		/// This constructor is deprecated.
		/// You must manually destroy the derived object in the Dispose() method, if you set the <code>autodelete</code> flag.
		/// </summary>
		/// <param name="ptr"></param>
		/// <param name="autodelete"></param>
		public MbTempCircle(IntPtr ptr, bool autodelete) : base(ptr, autodelete)
		{}

		public MbTempCircle(IntPtr ptr) : base(ptr)
		{ }
		/////////////////////////////////////////////////////////////////////////////////////
		///  Non-public API
		/////////////////////////////////////////////////////////////////////////////////////

		internal unsafe global::MbTempCircle* NPtr => (global::MbTempCircle*)MPtr.ToPointer();
		internal unsafe global::MbTempCircle* NRef => (global::MbTempCircle*)MPtr.ToPointer();

		internal override IntPtr SysIntPtr
		{
			get { return this.MPtr; }
		}

		/// <summary>
		/// Widens the typed pointer to an IntPtr for the base replacement.
		/// </summary>
		internal unsafe void ReplaceNPtr(global::MbTempCircle* ptr, bool isPointerOwner, bool needDeleteExistingObj)
		{
			IntPtr pointer = (IntPtr)ptr;
			base.ReplaceNPtr(pointer, isPointerOwner, needDeleteExistingObj);
		}

		#region Internal methods

		/// <summary>
		/// Clean up a native temporary object.
		/// </summary>
		protected unsafe override void DestroyNativeObject()
		{
			// A null pointer is skipped, so destroying an empty wrapper does nothing.
			if (MPtr.ToPointer() != null)
			{
				IntPtr ptr = MPtr;
				global::MbTempCircle* obj = (global::MbTempCircle*)ptr.ToPointer();
				if (obj != null)
				{
					// The native cleanup runs before the memory is freed; the delete call takes a
					// size of 24.
					Module1.mbr(obj);
					Module1.delete(obj, 24);
				}
			}
			GC.KeepAlive(this);
		}
		#endregion
	}
}
