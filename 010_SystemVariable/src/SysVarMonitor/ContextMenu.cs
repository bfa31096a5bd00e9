/*
 * Context menu strip that sizes itself and each added item automatically and passes item painting
 * to a shared visual-style drawer. Each added item gets a Paint handler that looks up the item's
 * index and wraps the paint graphics and clip area, with this menu's font and colours, in
 * DrawItemEventArgs.
 */
using SysVarMngr;
using System;
using System.Linq;
using System.Windows.Forms;

namespace SysVarMonitor
{
    public class ContextMenu : ContextMenuStrip
    {
        public ContextMenu()
        {
            AutoSize = true;
            ItemAdded += MainMenu_ItemAdded;
        }

        private void MainMenu_ItemAdded(object sender, ToolStripItemEventArgs e)
        {
            e.Item.AutoSize = true;
            e.Item.Paint += contextMenu_Paint;
        }

        private void contextMenu_Paint(object sender, PaintEventArgs e)
        {
            int index = Items.IndexOf(sender as System.Windows.Forms.ToolStripItem);
            // Senders not found in Items give -1 and are not drawn.
            if ((index >= 0) && (index < Items.Count))
            {
                System.Windows.Forms.DrawItemEventArgs drawItemEventArgs =
                    new System.Windows.Forms.DrawItemEventArgs(e.Graphics, this.Font, e.ClipRectangle, index,
                    System.Windows.Forms.DrawItemState.None, ForeColor, BackColor);
                SystemVariable.VisualStyleManager.DrawContextMenuItems(this, drawItemEventArgs, false);
            }
        }
    }
}
