/*
 * Names edit modes for tool-palette tools. EditDefault is zero, and EditMultiple is 4.
 */
using HostMgd.ApplicationServices;
using System.Windows;
using System.Windows.Interop;
namespace HostMgd.Windows.ToolPalette
{
    public enum ToolEditFlags
    {
        EditCustom = 1,
        EditDefault = 0,
        EditMultiple = 4,
        EditNone = 2,
    }
}
