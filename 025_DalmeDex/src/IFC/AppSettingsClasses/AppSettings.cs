namespace DalmeDex.IFC.AppSettingsClasses
{
    /// <summary>Settings of the IFC panel (IfcWindow.5 names the class; no member of it is called).</summary>
    public class AppSettings
    {
    }
}
