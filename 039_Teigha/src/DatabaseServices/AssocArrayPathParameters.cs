/*
 * Wraps a native path-array parameters object and exposes its handle as a typed pointer. It also
 * declares the MethodType enumeration for this kind of array.
 */
using System;
using System.ComponentModel;
using Teigha.Core;
using Teigha.Runtime;
using Memory;

namespace Teigha.DatabaseServices
{
	[TypeDescriptionProvider(typeof(Teigha.ComponentModel.TypeDescriptionProvider<AssocArrayPathParameters>))]
	[Wrapper("OdDbAssocArrayPathParameters")]
	public  class AssocArrayPathParameters : AssocArrayCommonParameters
	{
		#region Internal
		internal unsafe OdDbAssocArrayPathParameters* GetImpObj()
		{
			return (OdDbAssocArrayPathParameters*)UnmanagedObject.ToPointer();
		}
		/// <summary>
		/// autoDelete is passed to the base class, which decides whether disposal also deletes the
		/// native object.
		/// </summary>
		internal AssocArrayPathParameters(IntPtr unmanagedPointer, bool autoDelete)
			: base(unmanagedPointer, autoDelete) { }
		#endregion Internal

		public enum MethodType
		{
			/// <summary>
			/// The explicit values 0 and 1 fix the integer that each member converts to.
			/// </summary>
			Divide = 0,
			Measure = 1
		}
	}
}
