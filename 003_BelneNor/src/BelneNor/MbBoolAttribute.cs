using TelvoVel;

namespace BelneNor
{
    /// <summary>
    /// Wraps a native bool attribute given as an MbRefItem pointer.
    /// </summary>
    public class MbBoolAttribute : MbCommonAttribute
    {
		/// <summary>
		/// Creation of the <see cref="MbBoolAttribute"/> wrapper object by a native pointer.
		/// </summary>
		/// <param name="ptr">The pointer to the native object <see cref="global.MbRefItem"/>.
		/// This pointer must be allocated by the <c>new</c> operator.
		/// </param>
		public MbBoolAttribute(MbRefItemPtr ptr) : base(ptr)
		{ }

		public unsafe MbBoolAttribute(global::MbRefItem* ptr) : base(ptr)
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
