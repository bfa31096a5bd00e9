/*
 * Combines a borderless text box and a clickable eye picture in a two-cell table, and draws one
 * rounded border around both cells. Clicking the eye flips _passwordVisible. That flag drives the
 * text box's mask character and, together with Enabled, picks which of four images the eye shows.
 * The border colour is chosen again on every cell paint, and focus changes on the text box
 * invalidate the table so the colour follows focus.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace lanneren.Drive
{
    public partial class CustomPasswordTextBox : UserControl
    {
        /// <summary>
        /// False means the text is masked; it starts false and only pbEye_Click changes it.
        /// </summary>
        private bool _passwordVisible;

        private Image _passwordInvisibleImage;
        private Image _passwordInvisibleDisabledImage;
        private Image _passwordVisibleImage;
        private Image _passwordVisibleDisabledImage;

        /// <summary>
        /// Hides Control.KeyUp; the handlers are attached to the inner text box once, in the Load
        /// handler, so handlers added after Load are not forwarded.
        /// </summary>
        [Browsable(true), Category("Action"), Description("Событие при отпускании клавиши")]
        public new event KeyEventHandler KeyUp;

        /// <summary>
        /// Same rule as KeyUp: only handlers attached before Load reach the text box.
        /// </summary>
        [Browsable(true), Category("Action"), Description("Событие при нажатии на клавишу")]
        public new event KeyPressEventHandler KeyPress;

        /// <summary>
        /// Used as the width and height of each corner arc's bounding square, so the default 8
        /// gives corners with a radius of 4.
        /// </summary>
        [DefaultValue(8)]
        public int CornerRadius { get; set; }

        /// <summary>
        /// Border pen colours: Disabled whenever the control is disabled, otherwise Focused while
        /// the inner text box has focus, else Normal.
        /// </summary>
        public Color BorderColorNormal { get; set; }
        public Color BorderColorFocused { get; set; }
        public Color BorderColorDisabled { get; set; }

        /// <summary>
        /// Each image setter shows the new image at once only if it matches the current visibility
        /// state, and for the disabled variants also the disabled state; otherwise it appears at
        /// the next toggle or Enabled change.
        /// </summary>
        public Image PasswordInvisibleImage
        {
            get { return _passwordInvisibleImage; }
            set
            {
                if (_passwordInvisibleImage != value)
                {
                    _passwordInvisibleImage = value;
                    if (!_passwordVisible) pbEye.Image = _passwordInvisibleImage;
                }
            }
        }
        public Image PasswordInvisibleDisabledImage
        {
            get { return _passwordInvisibleDisabledImage; }
            set
            {
                if (_passwordInvisibleDisabledImage != value)
                {
                    _passwordInvisibleDisabledImage = value;
                    if (!_passwordVisible && !Enabled) pbEye.Image = _passwordInvisibleDisabledImage;
                }
            }
        }
        public Image PasswordVisibleImage
        {
            get { return _passwordVisibleImage; }
            set
            {
                if (_passwordVisibleImage != value)
                {
                    _passwordVisibleImage = value;
                    if (_passwordVisible) pbEye.Image = _passwordVisibleImage;
                }
            }
        }
        public Image PasswordVisibleDisabledImage
        {
            get { return _passwordVisibleDisabledImage; }
            set
            {
                if (_passwordVisibleDisabledImage != value)
                {
                    _passwordVisibleDisabledImage = value;
                    if (_passwordVisible && !Enabled) pbEye.Image = _passwordVisibleDisabledImage;
                }
            }
        }

        public string Placeholder
        {
            get { return textBox.GetPlaceholderText(); }
            set { textBox.SetPlaceholderText(value); }
        }

        /// <summary>
        /// Hides Control.Text so reads and writes go to the inner text box.
        /// </summary>
        public new string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        public Size ImageSize
        {
            get
            {
                return pbEye.Size;
            }
            set
            {
                if (pbEye.Size != value)
                {
                    pbEye.Size = value;
                    pbEye.Invalidate();
                }
            }
        }

        public new int SelectionStart
        {
            get { return textBox.SelectionStart; }
            set { textBox.SelectionStart = value; }
        }

        public new int SelectionLength
        {
            get { return textBox.SelectionLength; }
            set { textBox.SelectionLength = value; }
        }

        /// <summary>
        /// CornerRadius is set before InitializeComponent so it matches the declared default of 8.
        /// </summary>
        public CustomPasswordTextBox()
        {
            base.DoubleBuffered = true;
            CornerRadius = 8;

            InitializeComponent();
        }

        /// <summary>
        /// Runs once on load. The inner parts copy BackColor only here, so later BackColor changes
        /// don't reach them, and the eye starts in the masked state.
        /// </summary>
        private void CustomPasswordTextBox_Load(object sender, EventArgs e)
        {
            textBox.BackColor = BackColor;
            textBox.GotFocus += (ss, ee) => { tableLayoutPanel1.Invalidate(); };
            textBox.LostFocus += (ss, ee) => { tableLayoutPanel1.Invalidate(); };
            textBox.KeyUp += KeyUp;
            textBox.KeyPress += KeyPress;

            pbEye.BackColor = BackColor;
            pbEye.Image = PasswordInvisibleImage;
        }

        private void CustomPasswordTextBox_EnabledChanged(object o, EventArgs e)
        {
            // Enabled picks the normal or disabled pair, then _passwordVisible picks within it;
            // for example, disabled and visible shows PasswordVisibleDisabledImage.
            pbEye.Image = Enabled ? _passwordVisible ? PasswordVisibleImage : PasswordInvisibleImage : _passwordVisible ? PasswordVisibleDisabledImage : PasswordInvisibleDisabledImage;
        }

        /// <summary>
        /// Draws the border as two open halves, one per cell, whose ends meet at the cell boundary,
        /// so no line separates the text from the eye.
        /// </summary>
        private void tableLayoutPanel1_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            var r = e.CellBounds;
            using (var p = new Pen(!Enabled ? BorderColorDisabled : (textBox.Focused ? BorderColorFocused : BorderColorNormal)))
            {
                switch (e.Column)
                {
                    case 0:
                        using (GraphicsPath gp = new GraphicsPath())
                        {
                            // Left half: bottom edge from the cell's right end, bottom-left arc,
                            // left edge, top-left arc, then top edge back to the right end; the -1
                            // keeps the bottom line inside the cell.
                            gp.AddLine(r.X + r.Width, r.Y + r.Height - 1, r.X + CornerRadius, r.Y + r.Height - 1);
                            gp.AddArc(r.X, r.Y + r.Height - 1 - CornerRadius, CornerRadius, CornerRadius, 90, 90);
                            gp.AddLine(r.X, r.Y + r.Height - 1 - CornerRadius, r.X, r.Y + CornerRadius);
                            gp.AddArc(r.X, r.Y, CornerRadius, CornerRadius, 180, 90);
                            gp.AddLine(r.X + CornerRadius, r.Y, r.X + r.Width, r.Y);
                            g.DrawPath(p, gp);                            
                        }
                        break;
                    case 1:
                        using (GraphicsPath gp = new GraphicsPath())
                        {
                            // Mirrors column 0: top edge, top-right arc, right edge at Width - 1,
                            // bottom-right arc, then bottom edge back to the left end.
                            gp.AddLine(r.X, r.Y, r.X + r.Width - 1 - CornerRadius, r.Y);
                            gp.AddArc(r.X + r.Width - 1 - CornerRadius, r.Y, CornerRadius, CornerRadius, 270, 90);
                            gp.AddLine(r.X + r.Width - 1, r.Y + CornerRadius, r.X + r.Width - 1, r.Y + r.Height - 1 - CornerRadius);
                            gp.AddArc(r.X + r.Width - 1 - CornerRadius, r.Y + r.Height - 1 - CornerRadius, CornerRadius, CornerRadius, 0, 90);
                            gp.AddLine(r.X + r.Width - 1 - CornerRadius, r.Y + r.Height - 1, r.X, r.Y + r.Height - 1);
                            g.DrawPath(p, gp);
                        }
                        break;
                }
            }
        }

        private void pbEye_Click(object sender, EventArgs e)
        {
            _passwordVisible = !_passwordVisible;
            pbEye.Image = Enabled ? _passwordVisible ? PasswordVisibleImage : PasswordInvisibleImage : _passwordVisible ? PasswordVisibleDisabledImage : PasswordInvisibleDisabledImage;
            // '\0' turns masking off and shows plain text; hiding the text again restores the
            // bullet.
            textBox.PasswordChar = _passwordVisible ? '\0' : '•';
        }

        /// <summary>
        /// Hides rather than overrides Component.Dispose, so it runs only when called through a
        /// reference of this type; it disposes every image set through the four image properties,
        /// then the control.
        /// </summary>
        public new void Dispose()
        {
            _passwordInvisibleDisabledImage?.Dispose();
            _passwordInvisibleImage?.Dispose();
            _passwordVisibleDisabledImage?.Dispose();
            _passwordVisibleImage?.Dispose();
            base.Dispose();
        }
    }
}
