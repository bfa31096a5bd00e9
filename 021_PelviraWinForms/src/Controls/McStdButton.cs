/*
 * Sizes a button to its caption at the screen DPI: the measured text plus 12 by 6 units of padding
 * is scaled by DPI/96, and the result never drops below the standard button size scaled the same
 * way.
 */
using Pelvira.AplicationServices;
using System;
using System.Windows.Forms;

namespace Pelvira.WinForms.Controls
{
    public class McStdButton : Button
    {
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            using (System.Drawing.Graphics g = this.CreateGraphics())
            {
                if (g == null)
                {
                    return base.GetPreferredSize(proposedSize);
                }
                float w = g.DpiX / 96;
                float h = g.DpiY / 96;
                var sz = g.MeasureString(this.Text, this.Font);
                // At 144 DPI the scale is 1.5, so text 50 wide gives ceil(62 × 1.5) = 93, unless
                // the scaled standard width is larger.
                int szWidth = (int)Math.Ceiling((sz.Width + 12) * w);
                int szWidthS = (int)Math.Ceiling(McSmartDialogControlCenter.StandardButtonWidth * w);
                if (szWidth < szWidthS) szWidth = szWidthS;
                int szHeight = (int)Math.Ceiling((sz.Height + 6) * h);
                int szHeightS = (int)Math.Ceiling(McSmartDialogControlCenter.StandardButtonHeight * h);
                if (szHeight < szHeightS) szHeight = szHeightS;
                return new System.Drawing.Size(szWidth, szHeight);
            }
        }
    }
}
