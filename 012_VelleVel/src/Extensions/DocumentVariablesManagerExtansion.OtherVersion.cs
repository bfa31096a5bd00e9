/*
 * Checks a number against a range and writes it into a document variable tied to an object. The
 * variable is created on first use; after that its expression is rewritten only when the stored
 * value really differs.
 */
using Pelvira;
using Pelvira.DatabaseServices.DocumentVariables;
using static Pelvira.Mc3D.Service;

namespace VelleVel.Extensions
{
    /// <summary>
    /// Расширения для харнанилища переменных
    /// </summary>
    internal static class DocumentVariablesManagerExtansion
    {
        public static bool OnUpdateVariable(this DocumentVariablesManager dvm, McObjectId objectId, 
            ref McObjectId objectVariableId, double variable ,double minValue, double maxValue, VariableValueType valueType, string description)
        {
            // Out-of-range input changes nothing and returns false. For example, 12 with limits
            // 0..10 leaves objectVariableId as it was.
            if (variable < minValue || variable > maxValue)
            {
                return false;
            }

            // A null id means no variable exists yet. The new id goes back to the caller through
            // ref, so the next call takes the update path.
            if(objectVariableId.IsNull)
            {
                objectVariableId = DocumentVariablesManager.AddModelVariable(
                    objectId, valueType, variable);
                dvm.SetVariableDescription(objectVariableId, description);
                return true;
            }
            
            if (!dvm.GetVariableValue(objectVariableId, out var currentValue))
            {
                return false;
            }

            // Values equal within Tol3d.EqualPoint count as unchanged and return false, so true
            // means a write was attempted.
            if (Util.FEQ(currentValue, variable, Tol3d.EqualPoint))
            {
                return false;
            }

            return dvm.SetVariableExpression(objectVariableId, variable.ToString());
        }
    }
}
