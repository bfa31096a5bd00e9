namespace DalmeDex.IFC.ButtonState
{
    /// <summary>Helpers of the IFC panel's button states (IfcWindow.LookupsAndStates.cs imports them statically; none is called).</summary>
    public static class ButtonStateSupport
    {
    }
}
