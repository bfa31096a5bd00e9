using TelvoVel;

namespace BelneNor
{
    /// <include file='XmlDocumentation/NetC3D_Extensions.xml' path='NetC3D/MbIdentifier'/>
    /// <preliminary>
    /// This class does not belong to the stable part of API now and may be changed or replaced 
    /// in incompatible way in future releases. 
    /// </preliminary>
	/// <order number = '300009'/>
	public class MbIdentifier : MbElementaryAttribute
	{
		/// <summary>
		/// Creation of a wrapper object by a native pointer.
		/// </summary>
		/// <param name="ptr">
		/// A pointer to the <see cref="global.MbRefItem"/> native object.
		/// This pointer must be allocated by the <c> new </c> operator.
		/// </param>
		public MbIdentifier(MbRefItemPtr ptr) : base(ptr)
		{ }

		/// <summary>
		/// Takes a raw native pointer, the same as the MbRefItemPtr overload.
		/// </summary>
		public unsafe MbIdentifier(global::MbRefItem* ptr) : base(ptr)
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
