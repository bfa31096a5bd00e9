/*
 * Draws a color variable's value. LoadData maps the value string to a ColorItem, uses its
 * description as Text and repaints. Painting clears to BackColor before handing the item to
 * VisualStyleManager.
 */
using System.Drawing;
using System.Windows.Forms;
using SysVarMngr;

namespace SystemVariable {
    public class ViewerColor:Control {
        Data data;
        ColorItem colorItem;
        public ViewerColor()
            : base() {
            init();
        }
        public ViewerColor(Data sysvar):this() {
            LoadData(sysvar);
        }

        void ViewerColor_Paint(object sender,PaintEventArgs e) {
            e.Graphics.Clear(BackColor);
            DrawItemEventArgs args=new DrawItemEventArgs(e.Graphics,Font,ClientRectangle,-1,DrawItemState.None,ForeColor,BackColor);            
            VisualStyleManager.PaintColorItem((Control)sender,args,colorItem);
        }

        /// <summary>
        /// sysvar must be non-null, as its ValueString is read at once.
        /// </summary>
        public void LoadData(Data sysvar) {
            data=sysvar;
            colorItem=Utility.GetColorItemByValue(data, data.ValueString);
            Text=colorItem.Descr;
            Refresh();
        }

        private void init() {
            Paint+=new PaintEventHandler(ViewerColor_Paint);
        }
    }
}
