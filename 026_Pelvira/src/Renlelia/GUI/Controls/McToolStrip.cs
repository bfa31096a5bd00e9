/*
 * Provides a ToolStrip that draws with the system renderer minus its border line, and re-declares
 * Location only to mark it non-localizable.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Pelvira;

namespace Renlelia.GUI.Controls
{
    /// <summary>
    /// Simple customization of ToolStrip
    /// </summary>
    public class McToolStrip : ToolStrip
    {
        public McToolStrip()
        {

            Renderer = new ToolStripSystemRendererWithoutLine();
        }

        /// <summary>
        /// Hides the inherited Location with new so that Localizable(false) applies; both accessors
        /// just forward to base.
        /// </summary>
        [Localizable(false)]
        public new Point Location
        {
            get
            {
                return base.Location;
            }
            
            set
            {
                base.Location = value;
            }
        }

    }

    public class ToolStripSystemRendererWithoutLine : ToolStripSystemRenderer
    {
        public ToolStripSystemRendererWithoutLine()
        {

        }

        /// <summary>
        /// Leaving this empty skips the base border drawing, which is the only difference from
        /// ToolStripSystemRenderer.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            // No Border line
        }

    }


}
