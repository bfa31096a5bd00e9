using TelvoVel;

namespace BelneNor
{
	/// <summary>
	/// Wraps a native double attribute given as an MbRefItem pointer.
	/// </summary>
	public class MbDoubleAttribute : MbCommonAttribute
	{
		/// <summary>
		/// Creation of a wrapper object by a native pointer.
		/// </summary>
		/// <param name="ptr">
		/// Pointer to the <see cref="global.MbRefItem"/> native object.
		/// This pointer must be allocated by the **new** operator.
		/// </param>
		public MbDoubleAttribute(MbRefItemPtr ptr) : base(ptr)
		{ }

		public unsafe MbDoubleAttribute(global::MbRefItem* ptr) : base(ptr)
		{ }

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
