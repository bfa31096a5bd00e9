using TelvoVel;

namespace BelneNor
{
	/// <summary>
	/// Wraps a native arc curve given as an MbRefItem pointer.
	/// </summary>
	public partial class MbArc : MbCurve
	{
		/// <summary>
		/// Creation of the <see cref="MbArc"/> wrapper object by a native pointer.
		/// </summary>
		/// <param name="ptr">The pointer to the native object <see cref="global.Arc"/>.
		/// This pointer must be allocated by the <c>new</c> operator.
		/// </param>
		public MbArc(MbRefItemPtr ptr) : base(ptr)
		{ }

		public unsafe MbArc(global::MbRefItem* ptr) : base(ptr)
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
