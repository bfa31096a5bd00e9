using TelvoVel;

namespace BelneNor
{
	/// <summary>
	/// Wraps a native int attribute given as an MbRefItem pointer.
	/// </summary>
	public class MbIntAttribute : MbCommonAttribute
	{
		/// <summary>
		/// Creation of a wrapper object by a native pointer.
		/// </summary>
		/// <param name="ptr">
		/// A pointer to the <see cref="global.MbRefItem"/> native object.
		/// This pointer must be allocated by the <c> new </c> operator.
		/// </param>
		public MbIntAttribute(MbRefItemPtr ptr) : base(ptr)
		{ }

		public unsafe MbIntAttribute(global::MbRefItem* ptr) : base(ptr)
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
