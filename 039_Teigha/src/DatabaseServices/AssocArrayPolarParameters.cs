/*
 * Wraps a native polar-array parameters object and exposes its handle as a typed pointer. It also
 * declares the ArcDirection enumeration.
 */
using System;
using System.ComponentModel;
using Teigha.Core;
using Teigha.Runtime;
using Memory;

namespace Teigha.DatabaseServices
{
	[TypeDescriptionProvider(typeof(Teigha.ComponentModel.TypeDescriptionProvider<AssocArrayPolarParameters>))]
	[Wrapper("AcDbAssocArrayPolarParameters")]
	public class AssocArrayPolarParameters : AssocArrayCommonParameters
	{
		#region Internal
		internal unsafe OdDbAssocArrayPolarParameters* GetImpObj()
		{
			return (OdDbAssocArrayPolarParameters*)UnmanagedObject.ToPointer();
		}
		internal AssocArrayPolarParameters(IntPtr unmanagedPointer, bool autoDelete)
			: base(unmanagedPointer, autoDelete) { }
		#endregion Internal
		public enum ArcDirection
		{			
			/// <summary>
			/// Clockwise is 0 and CounterClockwise is 1, so a cast from any other integer gives an
			/// unnamed value.
			/// </summary>
			Clockwise = 0,			
			CounterClockwise = 1
		}

	}
}
