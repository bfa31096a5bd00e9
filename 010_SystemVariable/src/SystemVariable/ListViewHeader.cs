/*
 * Header strip control that draws its own background, caption and an optional corner marker.
 * OnPaint fills the client area with BackColor unless a background image is set and writes Text
 * from the left edge. When DrawCornerArrow is true it adds a small filled triangle, positioned
 * from RectangleVisible rather than from the client area.
 */
namespace SystemVariable
{
    using System.Drawing;
    using System.Windows.Forms;

    public class ListViewHeader : Control
    {
        private bool drawCornerArrow;
        /// <summary>
        /// Set from ClientRectangle only at construction and not updated here on resize, so whoever
        /// uses the control assigns it when the marker area changes.
        /// </summary>
        private Rectangle rectangleVisible;

        public ListViewHeader()
        {
            drawCornerArrow = false;
            rectangleVisible = ClientRectangle;
        }
        public ListViewHeader(string text) :
            this()
        {
            Text = text;
        }
        public bool DrawCornerArrow
        {
            get { return drawCornerArrow; }
            set { drawCornerArrow = value; }
        }
        public Rectangle RectangleVisible
        {
            get { return rectangleVisible; }
            set { rectangleVisible = value; }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // получаем объект System.Drawing.Graphics для рисования
            Graphics g = e.Graphics;

            // рисуем фон, если не обои
            if (BackgroundImage == null)
            {
                // заполняем всю клиентскую область цветом
                g.FillRectangle(new SolidBrush(BackColor), ClientRectangle);
            }

            // Null or empty text draws nothing. y centres one text line using integer division: a
            // client height of 20 and a font height of 13 give y = 0 + 7 / 2 = 3.
            if (Text != null && Text != "")
            {
                // рисуем текст по левой границе
                int x = 2;

                // рисуем текст по центру по высоте
                int y = ClientRectangle.Y + (ClientRectangle.Height - this.Font.Height) / 2;

                SolidBrush textBrush = new SolidBrush(ForeColor);
                RectangleF textRect = new RectangleF(x, y, ClientRectangle.Width - x, ClientRectangle.Height);

                // выводим текст заголовка
                g.DrawString(Text, this.Font, textBrush, textRect);
            }

            if(drawCornerArrow)
            {
                Pen pen = new Pen(VisualStyleManager.CornerArrowColor);
                // The right-angle corner sits two pixels in from the bottom-right. For (0, 0, 100,
                // 20) the points are (98, 18), (96, 18) and (98, 16).
                Point point1 = new Point(rectangleVisible.X + rectangleVisible.Width - 2, rectangleVisible.Y + rectangleVisible.Height - 2);
                Point point2 = new Point(point1.X - 2, point1.Y);
                Point point3 = new Point(point1.X, point1.Y - 2);
                Point[] curve = 
                {
                    point1,
                    point2,
                    point3
                };
                g.DrawPolygon(pen, curve);
                g.FillPolygon(pen.Brush, curve);
            }

            // вызываем базовый метод
            base.OnPaint(e);
        }
    }
}
