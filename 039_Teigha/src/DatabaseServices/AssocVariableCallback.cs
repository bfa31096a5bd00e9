using System.Runtime.InteropServices;
using System.ComponentModel;
using Teigha.Core;
using Memory;
using Teigha.Runtime;
using Teigha.TD_AssocRoot;

namespace Teigha.DatabaseServices
{
  /// <summary>
  /// Native code calls back into these abstract members to validate variable names, expressions and
  /// erasure. Subclasses provide the answers.
  /// </summary>
  [TypeDescriptionProvider(typeof(ComponentModel.TypeDescriptionProvider<AssocVariableCallback>))]
  [Wrapper("AcDbAssocVariableCallback")]
  public abstract class AssocVariableCallback : DisposableWrapper
  {
    #region Methods
    /// <summary>
    /// Used by AssocVariable::validateNameAndExpression() to ask the assoc variable callback 
    /// if the passed in name and expression are valid for the passed in assoc variable.		
    /// </summary>
    /// <param name="variable"> Pointer to the assoc variable on which this object was registered		
    /// to be the callback.		
    /// </param>
    /// <param name="nameToValidate"> The new variable name to be validated.		
    /// </param>
    /// <param name="expressionToValidate"> The new expression to be validated.		
    /// </param>
    /// <returns>
    /// Returns an empty string if the name and/or expression are valid.  
    /// Else, returns an error message that indicate why the name/expression are not valid.		
    /// </returns>		
    /// <remarks> The callback may use the isValid argument to the changeValue() method to 
    /// determine if the new value to be used for a variable is valid for the value of a 
    /// constraint's components.		
    /// 
    /// The callback may utilize the AssocSetValue* functions to get the values to some
    /// of the variables still propagating, and set substitute values for the variable 
    /// whose value the callback validated.
    /// 
    /// This function should not attempt to utilize any of the 
    /// AssocAction::evaluateOverride()/postEvaluateOverride() methods to pass additional
    /// information via them, because such methods will be not called for the AssocAction
    /// that calls this function.
    /// 
    /// The implementation of this method should not modify the variables in the variable 
    /// graph or the associative annotation objects managed by the variables in the variables
    /// graph.
    /// </remarks>
    public abstract string ValidateNameAndExpression(AssocVariable variable, string nameToValidate, string expressionToValidate);

    /// <summary>
    /// Used by AssocVariable::erase() to ask the assoc variable callback 
    /// if the passed in assoc variable can be erased.
    /// </summary>
    /// <param name=" variable"> Pointer to the assoc variable on which this object was registered
    /// to be the callback.
    /// </param>
    /// <returns>
    ///     Returns true if the variable can be erased. Returns false otherwise.
    /// </returns>		
    /// <remarks>
    /// This function should not attempt to utilize any of the AssocAction::evaluateOverride()/
    /// postEvaluateOverride() methods to pass additional information via them, 
    /// because such methods will be not called for the AssocAction that calls this function.
    /// </remarks>				
    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool CanBeErased(AssocVariable variable);
	
	#endregion /Methods
    
	#region Internal			
	/// <summary>
	/// The pointer refers to the native shim that forwards calls to this managed object. It is cast
	/// without a check.
	/// </summary>
	internal unsafe AssocVariableCallbackMgd* GetImpObj()
	{
		return (AssocVariableCallbackMgd*)UnmanagedObject.ToPointer();
	}	
	#endregion /Internal
  }
}
