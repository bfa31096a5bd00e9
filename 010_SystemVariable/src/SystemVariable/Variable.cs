/*
 * Derives a variable type from the SysVarMngr base, built from an existing variable's name, and
 * exposes a secondary-type alias.
 */
using SysVarMngr;

namespace SystemVariable
{
    public class Variable : SysVarMngr.Variable
    {
        #region Constructors

        /// <summary>
        /// Only the given variable's name is passed on.
        /// </summary>
        public Variable(SysVarMngr.Variable variable) : base(variable.Name)
        {
            
        }
        
        #endregion // Constructors

        /// <summary>The secondary types under the names 010's editors give them.</summary>
        public new static class SecondaryType
        {
            public const SysVarMngr.Variable.SecondaryTypeInfo SEC_SINT_32 = SysVarMngr.Variable.SecondaryTypeInfo.SInt32;
        }

    }
}
