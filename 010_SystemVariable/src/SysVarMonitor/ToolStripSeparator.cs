using System.Drawing;
using System.Windows.Forms;

namespace SysVarMonitor
{
    /// <summary>
    /// A vertical separator of the tool strip: a line in MainColor with a shadow line beside it.
    /// </summary>
    public class ToolStripSeparator : Control
    {
        public ToolStripSeparator()
        {
            Width = 2;
        }

        public Color MainColor { get; set; } = SystemColors.ControlDark;

        public Color ShadowColor { get; set; } = SystemColors.ControlLightLight;

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Pen main = new Pen(MainColor), shadow = new Pen(ShadowColor))
            {
                e.Graphics.DrawLine(main, 0, 0, 0, Height);
                e.Graphics.DrawLine(shadow, 1, 0, 1, Height);
            }
        }
    }
}
