using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Pelvira;
using Pelvira.Units;
using Pelvira.DatabaseServices;

namespace Renlelia.GUI.Controls
{
    /// <summary>
    /// TextBox с расширенными возможностями для работы с единицами измерения.
    /// </summary>
    public class McTextBox : TextBox
    {
        private IUnitFormater unitFormater;
        private Color customForeColor;
        private string hintText;
        private Color hintForeColor;
		private Font hintFont;

        private Pelvira.Units.Name displayUnitName;
        private Pelvira.Units.Name serviceUnitName;

        private Pelvira.Units.MeasureCategory unitCategory;

        /// <summary>
        /// Получает или задает объект, производящий операции над единицами измерения.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DefaultValue(null)]
        public IUnitFormater UnitFormater
        {
            get
            {
                // Hidden from the designer so that it does not try to serialize the formatter.
                return this.DesignMode ? null : this.unitFormater;
            }

            set
            {
                // Null is refused because every parse, format and hint path dereferences the
                // formatter directly.
                if (value == null)
                    throw new ArgumentNullException();

                this.unitFormater = value;
            }
        }

        /// <summary>
        /// Получает или задает цвет шрифта текста в элементе управления.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }

            set
            {
                // While the text is invalid the red error colour stays on screen; the colour is
                // only stored and is applied once the text is valid.
                if (this.IsValidValue)
                    base.ForeColor = value;

                this.customForeColor = value;
            }
        }

        /// <summary>
        /// Получает значение, указывающее, содержит ли Text корректную строку 
        /// для ввода в параметр, имя которого предоставлено в качестве параметра.
        /// </summary>
        public virtual bool IsValidValue
        {
            get
            {
                try
                {
                    // Display unit to display unit, so this checks only that the text parses, with
                    // no conversion. Any exception means the text is invalid.
                    this.unitFormater.ParseUnit(this.Text, this.unitCategory, this.displayUnitName, this.displayUnitName);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Получает или задает текст подсказки.
        /// </summary>
        [Browsable(true)]
        public virtual string HintText
        {
            get
            {
                return this.hintText;
            }

            set
            {
                this.hintText = value;
                // Each assignment repaints and raises the event, even if the text has not changed.
                OnHintTextChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Происходит при изменении св-ва HintText.
        /// </summary>
		public event EventHandler HintTextChanged;

        /// <summary>
        /// Вызывает событие для получения делегатом HintTextChanged.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Данные события.</param>
        protected virtual void OnHintTextChanged(object sender, EventArgs e)
        {
            Refresh();

            if (this.HintTextChanged != null)
                this.HintTextChanged(sender, e);
        }

        /// <summary>
        /// Получает или задает цвет подсказки.
        /// </summary>
        [Browsable(true)]
        public virtual Color HintForeColor
        {
            get
            {
                return this.hintForeColor;
            }
            set
            {
                this.hintForeColor = value;
                OnHintForeColorChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Происходит при изменении св-ва HintForeColor.
        /// </summary>
        public event EventHandler HintForeColorChanged;

        /// <summary>
        /// Вызывает событие для получения делегатом HintForeColorChanged.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Данные события.</param>
        protected virtual void OnHintForeColorChanged(object sender, EventArgs e)
        {
            Refresh();

            if (this.HintForeColorChanged != null)
                this.HintForeColorChanged(sender, e);
        }

        [Browsable(true)]
        public virtual Font HintFont
        {
            get
            {
                return this.hintFont;
            }
            set
            {
                this.hintFont = value;
                OnHintFontChanged(this, new EventArgs());
            }
        }

        public event EventHandler HintFontChanged;

        /// <summary>
        /// Вызывает событие для получения делегатом HintFontChanged.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Данные события.</param>
        protected virtual void OnHintFontChanged(object sender, EventArgs e)
        {
            Refresh();

            if (this.HintFontChanged != null)
                this.HintFontChanged(sender, e);
        }

        /// <summary>
        /// Получает или задает Имя единицы измерения для отображения.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
		public Pelvira.Units.Name DisplayUnitName
        {
            get
            {
                return this.displayUnitName;
            }

            set
            {
                this.displayUnitName = value;
                this.OnDisplayUnitNameChanged(this, new EventArgs());
            }
        }

        public event EventHandler DisplayUnitNameChanged;

        /// <summary>
        /// Вызывает событие для получения делегатом DisplayUnitNameChanged.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Данные события.</param>
        protected virtual void OnDisplayUnitNameChanged(object sender, EventArgs e)
        {
            // A null unit string from the formatter keeps the current hint instead of clearing it.
            this.HintText = this.unitFormater.GetUnitString(this.unitCategory, this.displayUnitName) ?? this.hintText;

            if (this.DisplayUnitNameChanged != null)
                this.DisplayUnitNameChanged(sender, e);
        }

        /// <summary>
        /// Получает или задает Имя единицы измерения для хранения.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Pelvira.Units.Name ServiceUnitName
        {
            get
            {
                return this.serviceUnitName;
            }

            set
            {
                this.serviceUnitName = value;
                this.OnServiceUnitNameChanged(this, new EventArgs());
            }
        }

        public event EventHandler ServiceUnitNameChanged;

        /// <summary>
        /// Вызывает событие для получения делегатом ServiceUnitNameChanged.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Данные события</param>
        protected virtual void OnServiceUnitNameChanged(object sender, EventArgs e)
        {
            // The hint keeps the display unit, since the text is shown and parsed in it.
            this.HintText = this.unitFormater.GetUnitString(this.unitCategory, this.displayUnitName) ?? this.hintText;

            if (this.ServiceUnitNameChanged != null)
                this.ServiceUnitNameChanged(sender, e);
        }

        /// <summary>
        /// Получает или задает категорию величин измерения.
        /// </summary>
        public Pelvira.Units.MeasureCategory UnitCategory
        {
            get
            {
                return this.unitCategory;
            }

            set
            {
                this.unitCategory = value;
                this.OnMeasureCategoryChanged(this, new EventArgs());
            }
        }

        public event EventHandler MeasureCategoryChanged;

        /// <summary>
        /// Вызывает событие для получения делегатом MeasureCategoryChanged.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Данные события</param>
        protected virtual void OnMeasureCategoryChanged(object sender, EventArgs e)
        {
            // After a category change the hint uses the display unit.
            this.HintText = this.unitFormater.GetUnitString(this.unitCategory, this.displayUnitName) ?? this.hintText;
            
            if (this.MeasureCategoryChanged != null)
                this.MeasureCategoryChanged(sender, e);
        }

        /// <summary>
        /// Получает или задает значение.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public double Value
        {
            get
            {
                // Converts the text from the display unit into the storage unit, and throws if the
                // text does not parse.
                return this.unitFormater.ParseUnit(this.Text, this.unitCategory, this.displayUnitName, this.serviceUnitName);
            }
            set
            {
                // The value comes in the storage unit and is formatted into the display unit.
                this.Text = this.unitFormater.FormatValue(Util.ObjectToString(value), this.unitCategory, this.serviceUnitName, this.displayUnitName);
            }
        }

        public McTextBox()
        {
            // Takes the font at construction time, so later changes to Font are not carried over
            // to the hint.
            this.hintFont = this.Font;
            this.hintForeColor = Color.FromArgb(160, 160, 160);
            this.unitFormater = DefaultUnitFormater.Implementation;
        }

        /// <summary>
        /// Отрисовывает текст подсказки (см. св-во HintText) в крайнем правом углу строки.
        /// </summary>
        private void drawHint()
        {
            // The hint is skipped when the text already carries a unit, so two unit labels are
            // never drawn.
            if (this.unitFormater.HasValidUnitString(this.Text, this.unitCategory))
                return;

            Graphics g = CreateGraphics();

            // The hint starts right after the typed text, on a row at y = 0.
            Point p = new Point((int)(g.MeasureString(Text, Font).Width), 0);

            // Empty text gets a 4-pixel inset so the hint is not drawn over the caret.
            if (Text == "")
                p.Offset(4, 0);

            SizeF size = g.MeasureString(" " + this.hintText, this.hintFont, int.MaxValue, StringFormat.GenericTypographic);
            SolidBrush brush = new SolidBrush(this.BackColor);
            // Clears the area first so that an earlier hint does not show through.
            g.FillRectangle(brush, p.X, p.Y, size.Width, size.Height);

            brush.Color = this.hintForeColor;

            g.DrawString(" " + this.hintText, this.hintFont, brush, p, StringFormat.GenericTypographic);
            brush.Dispose();
            g.Dispose();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // On leaving the control the text is normalized in the display unit; text the
            // formatter rejects is left as typed.
            try
            {
                this.Text = this.unitFormater.FormatValue(this.Text, this.unitCategory, this.displayUnitName, this.displayUnitName);
            }
            catch
            {
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Colour is set before the base handler and the hint is drawn after it, so listeners
            // see the new colour and the hint is painted over the updated text.
            if (this.IsValidValue)
                base.ForeColor = this.customForeColor;
            else
                base.ForeColor = Color.Red;
            
            base.OnTextChanged(e);
            this.drawHint();
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0xF: //WM_PINT
                // The hint is drawn both before and after the base paint: the native edit control
                // paints on its own and would otherwise erase it.
                case 0x282:
                    drawHint();
                    base.WndProc(ref m);
                    drawHint();
                    return;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Явно устанавливает значение для текущей единицы измерения.
        /// </summary>
        public void SetValue(double value, Pelvira.Units.Name unitName)
        {
            // The value is in unitName and is shown converted into the display unit.
            this.Text = this.unitFormater.FormatValue(value.ToString(Util.GetCulture()), this.unitCategory, unitName, this.displayUnitName);
        }

        public double GetValue(Pelvira.Units.Name unitName)
        {
            return this.unitFormater.ParseUnit(this.Text, this.unitCategory, this.displayUnitName, unitName);
        }
    }
}
