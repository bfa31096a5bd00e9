/*
 * Wraps a native data link database object and hands its raw pointer to code inside this assembly.
 */
using System;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
	[Wrapper("AcDbDataLink")]
	public sealed class DataLink : DBObject
	{
		#region Constructors/Destructors

		protected internal DataLink(System.IntPtr unmanagedObjPtr, bool autoDelete) :
			base(unmanagedObjPtr, autoDelete)
		{
		}

		#endregion

        internal unsafe OdDbDataLink* GetImpObj()
        {
            // Only reinterprets the stored handle; nothing is copied or checked.
            return (OdDbDataLink*)UnmanagedObject;
        }
    }
}
