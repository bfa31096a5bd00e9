/*
 * Wraps a native data link manager and defines a read-only pair of counts reported by field
 * evaluation.
 */
using System;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
	[Wrapper("AcDbDataLinkManager")]
	public sealed class DataLinkManager : RXObject
	{
		#region Constructors/Destructors

		internal DataLinkManager(System.IntPtr unmanagedObjPtr, bool autoDelete) :
			base(unmanagedObjPtr, autoDelete)
		{
		}

        #endregion

        internal unsafe OdDbDataLinkManager* GetImpObj()
        {
            return (OdDbDataLinkManager*)UnmanagedObject;
        }
    }

	public struct FieldEvaluationResult
	{
		/// <summary>
		/// Only assembly code sets these; callers read them through the getters, and a default
		/// instance reports zero for both.
		/// </summary>
		internal int m_numFound;
		internal int m_numEvaluated;

		public int Found
		{
			get
			{
				return this.m_numFound;
			}
		}

		public int Evaluated
		{
			get
			{
				return this.m_numEvaluated;
			}
		}
	}
}
