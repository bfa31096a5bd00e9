using TelvoVel;

namespace BelneNor
{
	/// <summary>
	/// Base class for elementary attributes; it takes an MbRefItem pointer.
	/// </summary>
	public class MbElementaryAttribute : MbAttribute
	{
		/// <summary>
		/// Creation of a wrapper object by a native pointer.
		/// </summary>
		/// <param name="ptr">
		/// A pointer to the <see cref="global.MbRefItem"/> native object.
		/// This pointer must be allocated by the <c> new </c> operator.
		/// </param>
		public MbElementaryAttribute(MbRefItemPtr ptr) : base(ptr)
		{ }

		public unsafe MbElementaryAttribute(global::MbRefItem* ptr) : base(ptr)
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
