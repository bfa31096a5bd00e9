namespace DalmeDex.IFC.AppSettingsClasses
{
    /// <summary>Settings of the IFC panel (IfcWindow.ShowAndSelect.cs names the class; no member of it is called).</summary>
    public class AppSettings
    {
    }
}
