using SysVarMngr;

namespace SystemVariable
{
    /// <summary>
    /// Wraps a SysVarMngr.Variable and passes only its Name to the base constructor.
    /// </summary>
    public class Variable : SysVarMngr.Variable
    {
        #region Constructors

        public Variable(SysVarMngr.Variable variable) : base(variable.Name)
        {
            
        }
        
        #endregion // Constructors

    }
}
