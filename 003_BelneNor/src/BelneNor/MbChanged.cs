using TelvoVel;

namespace BelneNor
{
	/// <summary>
	/// An attribute for determining whether an object is changed by boolean operations.
	/// </summary>
	/// <order number = '300000'/>
	public class MbChanged : MbElementaryAttribute
	{
		/// <summary>
		/// Takes the native attribute pointer as an MbRefItemPtr.
		/// </summary>
		public MbChanged(MbRefItemPtr ptr) : base(ptr)
		{ }

		public unsafe MbChanged(global::MbRefItem* ptr) : base(ptr)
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
