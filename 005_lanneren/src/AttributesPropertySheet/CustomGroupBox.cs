/*
 * Provides a group box that paints its own frame and a caption with an optional icon. In design
 * mode it falls back to the base painting. Otherwise OnPaint lowers the frame by the top margin
 * plus half the taller of the text and the icon, so the border line runs through the middle of the
 * caption. It then fills the caption area with BackColor to hide that line, and draws the icon
 * followed by the text. Dispose also disposes the Icon. Because it hides the base method instead
 * of overriding it, this only happens when Dispose is called through a CustomGroupBox reference.
 */
namespace lanneren.AttributesPropertySheet
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Drawing2D = System.Drawing.Drawing2D;
    using VisualStyles = System.Windows.Forms.VisualStyles;

    public class CustomGroupBox : GroupBox
    {
        public Image Icon { get; set; }

        public CustomGroupBox()
        {
            DoubleBuffered = true;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (DesignMode)
            {
                base.OnPaint(e);
                return;
            }

            Graphics graph = e.Graphics;
            graph.SmoothingMode = Drawing2D.SmoothingMode.HighQuality;
            Rectangle rectangle = ClientRectangle;
            Size textSize = TextRenderer.MeasureText(Text, Font);
            Size imageSize = Icon?.Size ?? Size.Empty;
            // Example: text 16 pixels high and a 24x24 icon give halfHeight 12, so the frame
            // starts 12 pixels below the top margin.
            int halfHeight = Math.Max(textSize.Height / 2, imageSize.Height / 2);
            rectangle.Y += + Margin.Top + halfHeight;
            rectangle.Height -= Margin.Top + Margin.Bottom + halfHeight;
            GroupBoxRenderer.DrawGroupBox(graph, rectangle, VisualStyles.GroupBoxState.Normal);
            rectangle = ClientRectangle;
            // The caption background starts at x 6 and is twice halfHeight tall, covering the
            // frame line behind the icon and text. With the same 24x24 icon, it is 24 plus the
            // text width minus 2 pixels wide.
            Rectangle fillRectangle = new Rectangle(6, rectangle.Y + Margin.Top, imageSize.Width + textSize.Width - 2, halfHeight + halfHeight);
            using (SolidBrush backgroundBrush = new SolidBrush(BackColor))
            {
                graph.FillRectangle(backgroundBrush, fillRectangle);
            }
            if (Icon != null)
            graph.DrawImage(Icon,
                new Rectangle(fillRectangle.X, fillRectangle.Y, imageSize.Width, imageSize.Height),
                new Rectangle(0, 0, imageSize.Width, imageSize.Height),
                GraphicsUnit.Pixel);
            using (SolidBrush foreBrush = new SolidBrush(ForeColor))
            {
                graph.DrawString(Text, Font, foreBrush, fillRectangle.X + imageSize.Width, fillRectangle.Y);
            }
        }

        public new void Dispose()
        {
            Icon?.Dispose();
            base.Dispose();
        }
    }
}
