/*
 * Wraps a native rectangular-array parameters object and exposes the handle held by the base class
 * as a typed pointer.
 */
using System;
using System.ComponentModel;
using Teigha.Core;
using Teigha.Runtime;
using Memory;

namespace Teigha.DatabaseServices
{
	[TypeDescriptionProvider(typeof(Teigha.ComponentModel.TypeDescriptionProvider<AssocArrayRectangularParameters>))]
	[Wrapper("AcDbAssocArrayRectangularParameters")]
	public  class AssocArrayRectangularParameters : AssocArrayCommonParameters
	{
		#region Internal
		internal unsafe OdDbAssocArrayRectangularParameters* GetImpObj()
		{
			return (OdDbAssocArrayRectangularParameters*)UnmanagedObject.ToPointer();
		}
		/// <summary>
		/// autoDelete is passed through unchanged and decides whether disposal also deletes the
		/// native object.
		/// </summary>
		internal AssocArrayRectangularParameters(IntPtr unmanagedPointer, bool autoDelete)
			: base(unmanagedPointer, autoDelete) { }
		#endregion Internal
	}
}
