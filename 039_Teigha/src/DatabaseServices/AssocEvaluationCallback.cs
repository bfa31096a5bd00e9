/*
 * An abstract base for callbacks that receive notifications while associative actions are
 * evaluated. Subclasses must implement every hook: begin and end notifications for an action,
 * object-specific variants of both, and a query that can cancel evaluation. The class inherits its
 * disposal behaviour from DisposableWrapper.
 */
using System;
using System.Runtime.InteropServices;
using Teigha.Runtime;
using Teigha.Core;
using Teigha.TD_AssocRoot;

namespace Teigha.DatabaseServices
{
	[Wrapper("AcDbAssocEvaluationCallback")]
	public abstract class AssocEvaluationCallback  : DisposableWrapper
	{

		#region Internal
		internal unsafe OdDbAssocEvaluationCallback* GetImpObj()
		{
			return (OdDbAssocEvaluationCallback*)UnmanagedObject.ToPointer();
		}
		internal AssocEvaluationCallback(IntPtr unmanagedObjPtr, bool autoDelete) 
			: base(unmanagedObjPtr, autoDelete) 
		{
		}
		#endregion
		#region Methods
		public abstract void BeginActionEvaluation(AssocAction action);
		/// <summary>
		/// Both flags are marshaled as one-byte booleans so that they match a single-byte native
		/// bool at the interop boundary.
		/// </summary>
		public abstract void BeginActionEvaluationUsingObject( AssocAction pAction, ObjectId objectId,
            [MarshalAs(UnmanagedType.U1)] bool objectIsGoingToBeUsed, [MarshalAs(UnmanagedType.U1)] bool objectIsGoingToBeModified, DBObject substituteObject);
		/// <summary>
		/// The return value is also marshaled as a one-byte boolean.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public abstract bool CancelActionEvaluation();
		public abstract void EndActionEvaluation(Teigha.DatabaseServices.AssocAction action); 
		public abstract void EndActionEvaluationUsingObject(AssocAction action, ObjectId objectId, Teigha.DatabaseServices.DBObject obj);

		#endregion
	}
}
