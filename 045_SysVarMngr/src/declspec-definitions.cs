/*
 * Declares delegate signatures for handlers of variable-changed and variable-changing events.
 */
namespace SysVarMngr
{
    public delegate void VariableChangedEventHandler(object sender, VariableChangedEventArgs e);
    public delegate void VariableChangingEventHandler(object sender, VariableChangingEventArgs e);
}
