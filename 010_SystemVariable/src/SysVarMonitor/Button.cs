/*
 * A flat Windows Forms button whose hover and press colors are kept equal to its back color, so
 * hovering or pressing shows no color change. Its border comes from the shared style helpers:
 * setting BackColor, or choosing the Flat or Popup style, copies the back color into both mouse
 * colors. OnPaint then adds a one-color frame for Flat or a raised 3D frame for Popup.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SysVarMonitor
{
    public class Button : System.Windows.Forms.Button
    {
        /// <summary>
        /// The FlatStyle assignment goes through the new property below, which already zeroes the
        /// border and copies BackColor into the hover and press colors.
        /// </summary>
        public Button()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        /// <summary>
        /// Override the base BackColor
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // Copying the value into both mouse colors keeps a later BackColor change from
                // leaving stale hover or press colors behind.
                base.BackColor = value;
                base.FlatAppearance.MouseDownBackColor = value;
                base.FlatAppearance.MouseOverBackColor = value;
            }
        }
        /// <summary>
        /// Override the base FlatStyle
        /// </summary>
        public new FlatStyle FlatStyle
        {
            get
            {
                return base.FlatStyle;
            }
            set
            {
                base.FlatStyle = value;
                // The property is declared with new, not override, so this setter runs only when
                // FlatStyle is set through this type; Standard and System leave the border and
                // mouse colors as they are.
                switch (value) {
                    case FlatStyle.Flat:
                    case FlatStyle.Popup:
                        base.FlatAppearance.BorderSize = 0;
                        base.FlatAppearance.MouseDownBackColor = this.BackColor;
                        base.FlatAppearance.MouseOverBackColor = this.BackColor;
                        break;
                    case FlatStyle.Standard:
                    case FlatStyle.System:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Overriden Paint Method
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            // Borders are drawn after the base paint so they sit on top of it; Standard and System
            // styles get no extra border.
            base.OnPaint(pevent);
            switch (FlatStyle) {
                case FlatStyle.Flat:
                    SystemVariable.VisualStyleManager.PaintSingleBorders(this, pevent, SystemVariable.VisualStyleManager.Control3DDarkSideColor);
                    break;
                case FlatStyle.Popup:
                    SystemVariable.VisualStyleManager.Paint3DBorders(this, pevent, false);
                    break;
            }
        }
    }
}
