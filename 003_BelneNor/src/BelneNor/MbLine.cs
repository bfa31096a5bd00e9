using TelvoVel;

namespace BelneNor
{
	/// <summary>
	/// Wraps a native line curve given as an MbRefItem pointer.
	/// </summary>
	public partial class MbLine : MbCurve
	{
		/// <summary>
		/// Creation of the <see cref="MbLine"/> wrapper object by a native pointer.
		/// </summary>
		/// <param name="ptr">The pointer to the native object <see cref="global.MbLine"/>.
		/// This pointer must be allocated by the <c>new</c> operator.
		/// </param>
		public MbLine(MbRefItemPtr ptr) : base(ptr)
		{ }

		public unsafe MbLine(global::MbRefItem* ptr) : base(ptr)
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
