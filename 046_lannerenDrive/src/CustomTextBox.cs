/*
 * Wraps a borderless TextBox in a one-cell table panel and draws a rounded outline around that
 * cell, with the outline colour following the enabled and focus state. Text, Placeholder and
 * AutoCompleteCustomSource forward to the inner box, and the KeyUp and TextChanged events are
 * handed to it when the control loads.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace lanneren.Drive
{
    /// <summary>
    /// TextBox с собственным контуром и скруглёнными краями
    /// </summary>
    public partial class CustomTextBox : UserControl
    {
        #region Fields

        /// <summary>
        /// Passed to AddArc as the arc's width and height, so it is the diameter of each corner
        /// rather than its radius.
        /// </summary>
        [System.ComponentModel.DefaultValue(8)]
        public int CornerRadius { get; set; }

        /// <summary>
        /// Picked at each cell paint: the disabled colour when Enabled is false, otherwise the
        /// focused colour while the inner box has focus, otherwise the normal colour.
        /// </summary>
        public Color BorderColorNormal { get; set; }
        public Color BorderColorFocused { get; set; }
        public Color BorderColorDisabled { get; set; }

        public string Placeholder
        {
            get => textBox.GetPlaceholderText();
            set => textBox.SetPlaceholderText(value);
        }
        /// <summary>
        /// Hides UserControl.Text so that reading and writing go straight to the inner box.
        /// </summary>
        public new string Text
        {
            get => textBox.Text;
            set => textBox.Text = value;
        }
        public new AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get => textBox.AutoCompleteCustomSource;
            set => textBox.AutoCompleteCustomSource = value;
        }

        /// <summary>
        /// Handlers must be attached before Load, because the inner box receives the delegate held
        /// at that moment. Handlers added later are not forwarded, and the handlers that are
        /// forwarded get the inner TextBox as sender.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Action"),
            System.ComponentModel.Description("Событие при нажатии на клавишу")]
        public new event KeyEventHandler KeyUp;

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Action"),
            System.ComponentModel.Description("Событие при изменении текста")]
        public new event EventHandler TextChanged;

        #endregion Fields

        /// <summary>
        /// Конструктор
        /// </summary>
        public CustomTextBox()
        {
            DoubleBuffered = true;
            CornerRadius = 8;

            InitializeComponent();
        }

        #region Event handlers

        /// <summary>
        /// Событие при загрузке компонента
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        private void CustomTextBox_Load(object sender, EventArgs e)
        {
            textBox.AutoCompleteMode = AutoCompleteMode.Append;
            textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;

            // BackColor is copied once at load, so a later change of the control's BackColor does
            // not reach the inner box.
            textBox.BackColor = BackColor;
            // Focus changes repaint the panel so that the outline switches between the focused and
            // normal colours.
            textBox.GotFocus += (ss, ee) => tableLayoutPanel1.Invalidate();
            textBox.LostFocus += (ss, ee) => tableLayoutPanel1.Invalidate();

            textBox.KeyUp += KeyUp;
            textBox.TextChanged += TextChanged;
        }

        /// <summary>
        /// Событие при отрисовке ячейки
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        private void tableLayoutPanel1_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.HighQuality;

            Rectangle rectangle = e.CellBounds;
            using(Pen pen = new Pen(!Enabled ? BorderColorDisabled : textBox.Focused ? BorderColorFocused :
                BorderColorNormal))
            {
                #region Rectangle

                using(GraphicsPath path = new GraphicsPath())
                {
                    // The -1 in the right and bottom arcs keeps the pen inside the cell bounds;
                    // CloseFigure joins the last arc back to the first.
                    path.AddArc(rectangle.X, rectangle.Y, CornerRadius, CornerRadius, 180, 90);
                    path.AddArc(rectangle.X + rectangle.Width - 1 - CornerRadius, rectangle.Y,
                        CornerRadius, CornerRadius, 270, 90);

                    path.AddArc(rectangle.X + rectangle.Width - 1 - CornerRadius,
                        rectangle.Y + rectangle.Height - 1 - CornerRadius,
                        CornerRadius, CornerRadius, 0, 90);
                    path.AddArc(rectangle.X, rectangle.Y + rectangle.Height - 1 - CornerRadius,
                        CornerRadius, CornerRadius, 90, 90);

                    path.CloseFigure();
                    graphics.DrawPath(pen, path);
                }

                #endregion Rectangle
            }
        }

        #endregion Event handlers
    }
}
