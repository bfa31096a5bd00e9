namespace SysVarMonitor
{
    /// <summary>
    /// The text box of the monitor's editors and search field.
    /// </summary>
    public class TextBox : System.Windows.Forms.TextBox
    {
    }
}
