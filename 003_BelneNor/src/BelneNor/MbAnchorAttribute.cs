using TelvoVel;

namespace BelneNor
{
	/// <summary>
	/// Wraps a native anchor attribute given as an MbRefItem pointer.
	/// </summary>
	public class MbAnchorAttribute : MbAttribute
	{
		/// <summary>
		/// Undefined is the default value of 0.
		/// </summary>
		public enum AnchorType
		{
			Undefined,
			TopoName
		}
		/// <summary>
		/// Creation of a wrapper object by a native pointer.
		/// </summary>
		/// <param name="ptr">
		/// A pointer to the <see cref="global.MbRefItem"/> native object.
		/// This pointer must be allocated by the <c> new </c> operator.
		/// </param>
		public MbAnchorAttribute(MbRefItemPtr ptr) : base(ptr)
		{ }

		public unsafe MbAnchorAttribute(global::MbRefItem* ptr) : base(ptr)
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
