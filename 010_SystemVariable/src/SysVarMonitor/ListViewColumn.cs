using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SysVarMonitor
{
    /// <summary>
    /// A header column of ListView: its items stacked top to bottom, each ItemsHeight high, laid
    /// out as the item columns are: a vertical grid line GridWidth wide on the left and a
    /// horizontal one under each item. Items are WidthIncreased wide and the column clips them,
    /// unless the column width is fixed.
    /// </summary>
    public class ListViewColumn : Control
    {
        private readonly List<Control> items = new List<Control>();
        private int gridWidth = 1;
        private int itemsHeight = 20;
        private int widthIncreased;
        private bool isWidthFixed;
        private Color verticalGridColor;
        private Color horizontalGridColor;

        public int GridWidth { get { return gridWidth; } set { gridWidth = value; updateLayout(); } }

        public int ItemsHeight { get { return itemsHeight; } set { itemsHeight = value; updateLayout(); } }

        public int WidthIncreased { get { return widthIncreased; } set { widthIncreased = value; updateLayout(); } }

        public bool IsWidthFixed { get { return isWidthFixed; } set { isWidthFixed = value; updateLayout(); } }

        public Color VerticalGridColor { get { return verticalGridColor; } set { verticalGridColor = value; Invalidate(); } }

        public Color HorizontalGridColor { get { return horizontalGridColor; } set { horizontalGridColor = value; Invalidate(); } }

        /// <summary>The height the items and their grid lines take.</summary>
        public int RealHeight
        {
            get { return items.Count * (itemsHeight + gridWidth); }
        }

        public void AddItem(Control item)
        {
            items.Add(item);
            Controls.Add(item);
            updateLayout();
        }

        public void ReplaceItem(Control oldItem, Control newItem)
        {
            int index = items.IndexOf(oldItem);
            if (index < 0)
                return;
            Controls.Remove(oldItem);
            items[index] = newItem;
            Controls.Add(newItem);
            updateLayout();
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            updateLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Brush horizontal = new SolidBrush(horizontalGridColor), vertical = new SolidBrush(verticalGridColor))
            {
                e.Graphics.FillRectangle(horizontal, ClientRectangle);
                e.Graphics.FillRectangle(vertical, 0, 0, gridWidth, Height);
            }
        }

        private void updateLayout()
        {
            int width = (isWidthFixed || widthIncreased < Width) ? Width : widthIncreased;
            for (int i = 0; i < items.Count; i++)
            {
                items[i].SetBounds(gridWidth, i * (itemsHeight + gridWidth), width - gridWidth, itemsHeight);
            }
            Height = RealHeight;
            Invalidate();
        }
    }
}
