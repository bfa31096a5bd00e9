/*
 * An abstract wrapper that sits between the array-parameters base class and the path, polar and
 * rectangular parameter classes derived from it. Its only addition is a typed view of the native
 * pointer that the base class stores.
 */
using System;
using System.ComponentModel;
using Teigha.Core;
using Teigha.Runtime;
using Memory;

namespace Teigha.DatabaseServices
{
	[TypeDescriptionProvider(typeof(Teigha.ComponentModel.TypeDescriptionProvider<AssocArrayCommonParameters>))]
	[Wrapper("AcDbAssocArrayCommonParameters")]
	abstract public class AssocArrayCommonParameters : AssocArrayParameters
	{
		#region Internal
		/// <summary>
		/// The cast is unchecked, so the stored handle must point to a native common-parameters
		/// object.
		/// </summary>
		internal unsafe OdDbAssocArrayCommonParameters* GetImpObj()
		{
			return (OdDbAssocArrayCommonParameters*)UnmanagedObject.ToPointer();
		}
		internal AssocArrayCommonParameters(IntPtr unmanagedPointer, bool autoDelete)
			: base(unmanagedPointer, autoDelete) { }
		#endregion Internal
	}
}
