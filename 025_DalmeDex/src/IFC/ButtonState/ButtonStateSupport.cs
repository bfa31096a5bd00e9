namespace DalmeDex.IFC.ButtonState
{
    /// <summary>Helpers of the IFC panel's button states (IfcWindow.3 imports them statically; none is called).</summary>
    public static class ButtonStateSupport
    {
    }
}
