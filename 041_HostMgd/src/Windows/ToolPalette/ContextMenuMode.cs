/*
 * Identifies which tool-palette element a context menu was opened on, with -1 meaning none.
 */
using HostMgd.ApplicationServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
namespace HostMgd.Windows.ToolPalette
{
    public enum ContextMenuMode
    {
        ContextMenuEditorImage = 1,
        ContextMenuPaletteBackground = 2,
        ContextMenuPaletteSetCaption = 4,
        ContextMenuPaletteSetOptionButton = 5,
        ContextMenuPaletteSetTab = 3,
        ContextMenuPaletteTool = 0,
        /// <summary>
        /// This value is negative so it stays apart from the element codes 0 through 5.
        /// </summary>
        ContextNone = -1,
    }
}
