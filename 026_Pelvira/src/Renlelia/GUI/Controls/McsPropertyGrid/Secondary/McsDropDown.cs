/*
 * Shows a property value in a read-only text box with an optional preview image and a small drawn
 * button, and hands button clicks to the wrapped UI type editor. The constructor builds a service
 * provider and descriptor context from this control, the parent form and the property owner, and
 * the editor receives these whenever it edits or paints. The public SetValue records the target
 * type first; a value is accepted only on an exact type match, then painted, shown as text and,
 * unless initialising, written back through the editor. ShowControl and CloseControl host a
 * supplied control in a modal form placed below the button.
 */
using System;
using Renlelia.GUI.Interfaces;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Pelvira;
using Pelvira.Text.RTF;
using Pelvira.DesignTime;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    class McsDropDown : UserControl
    {
        private UITypeMcsPropertyEditor _mcsEditor;
        private IServiceProvider _service;
        private bool _modal;
        private ITypeDescriptorContext _context;
        private FormDropDown _controlsForm;
        private PropertyDescriptor _property;        
        private object _value;
        private Type _targetPropertyType;

        private IContainer components;
        private PictureBox pictureBox;
        private TextBoxBase richTextBox;
        private Panel button;

        public McsDropDown(UITypeMcsPropertyEditor mcsEditor,bool modal, UITypeEditorEditStyle uiStyle, PropertyDescriptor property, object propertyOwner, Form parent)
        {           
            _property = property;
            // _property must be set before InitializeComponent, because the text box factory
            // chooses the box from the property.
            InitializeComponent();
            _service = new McsServiceProviderClass(this, parent);
            _context = new McsTypeDescriptorContext(_property, _service, propertyOwner);
            _modal = modal;
            _mcsEditor = mcsEditor;

            //установка картинки
            if (uiStyle == UITypeEditorEditStyle.DropDown)
            {
                // Draws a downward-pointing triangle outline on a bitmap the size of the 15x15
                // panel to mark drop-down editors.
                button.BackgroundImage = new Bitmap(button.Width, button.Height);
                Graphics g = Graphics.FromImage(button.BackgroundImage); 
                g.DrawLine(Pens.Black, 3, 3, 7, 7);
                g.DrawLine(Pens.Black, 11, 3, 7, 7);
                g.DrawLine(Pens.Black, 3, 3, 11, 3);
            }
            if (uiStyle == UITypeEditorEditStyle.Modal)
            {                
                // Three short dashes at y 7 mark editors that open modally.
                button.BackgroundImage = new Bitmap(button.Width, button.Height);
                Graphics g = Graphics.FromImage(button.BackgroundImage);
                g.DrawLine(Pens.Black, 2, 7, 3, 7);
                g.DrawLine(Pens.Black, 6, 7, 7, 7);
                g.DrawLine(Pens.Black, 10, 7, 11, 7);
            }
            if (uiStyle == UITypeEditorEditStyle.None)
            {
                // With no edit style the button is hidden, so button_Click cannot be reached.
                button.Visible = false;
            }

            button.ForeColor = Color.Black;
            richTextBox.ForeColor = Color.Black;
            
        }

        /// <summary>
        /// Отрисовать превью формат значения
        /// </summary>
        private void PaintValue()
        {
            // Paints into a new bitmap the size of the picture box. The rectangle takes its origin
            // from the text box position and its size from the picture box.
            if (_mcsEditor._uiEditor.GetPaintValueSupported())
            {
                pictureBox.Visible = true;
                pictureBox.Image = new Bitmap(pictureBox.Width, pictureBox.Height);
                Graphics g = Graphics.FromImage(pictureBox.Image);

                Rectangle rec = new Rectangle(richTextBox.Left, richTextBox.Top, pictureBox.Width, pictureBox.Height);
                PaintValueEventArgs e = new PaintValueEventArgs(_context, _value, g, rec);

                _mcsEditor._uiEditor.PaintValue(e);
            }
            else
                pictureBox.Visible = false;
        }



        /// <summary>
        /// Покази скрытый control.
        /// Управляет управлением. Позиционирует control под button.
        /// </summary>
        /// <param name="control"></param>
        public void ShowControl(Control control)
        {
            if (control == null)
                return;
                        
            // Aligns the hosted control's right edge with the button's right edge, just below this
            // control. For example, a button at screen x 500 and 15 wide, with a control 200 wide,
            // gives x 315.
            Point p = base.PointToScreen(button.Location); 
            int x = p.X - control.Width + button.Width;
            int y = p.Y + this.Height;

            FormDropDown controlForm = new FormDropDown(x,y);
            controlForm.SetDesctopLocation(x,y);
            // The form is kept so that CloseControl can hide it, and ShowDialog blocks until the
            // form closes.
            _controlsForm = controlForm;

            controlForm.Controls.Add(control);
            control.Left = 0;
            control.Top = 0;

            controlForm.Height = control.Height;
            controlForm.Width = control.Width;

            controlForm.ShowDialog();           
        }

        /// <summary>
        /// Закрыть control
        /// </summary>
        public void CloseControl()
        {
            // Requires an earlier ShowControl, because _controlsForm is null until then.
            _controlsForm.Hide();
        }

        private void button_Click(object sender, EventArgs e)
        {
            // The editor's result goes through the same type check, so a null result or one of
            // another type leaves the shown value unchanged.
            object obj = _mcsEditor._uiEditor.EditValue(_context, _service, _value);            
            SetValue(obj, false);           
        }

        private void SetValue(object value, bool init)
        {           
            // Only an exact type match is accepted. A subclass of the target type is ignored, and
            // so is any value while no target type is set.
            if (value != null && value.GetType().Equals(_targetPropertyType))
            {
                _value = value;
                PaintValue();
                ForeColor = Color.Black;
                richTextBox.ForeColor = Color.Black;

                string text = Util.ObjectToString(McsTypeConverterManager.ConvertToInUIEditor(_property, value));
                // RTF is assigned only when the text parses as formatted and the factory produced
                // a RichTextBox; otherwise plain Text is set.
                RichTextBox tb = Node.Parse(text, true) != null ? richTextBox as RichTextBox : null;//если в text форматированный текст                
                if (tb != null)
                    tb.Rtf = text;
                else
                    richTextBox.Text = text;

                // Initialising calls only display the value, while later calls write it to the
                // target property through the editor.
                if (!init)
                    _mcsEditor.SetTargetProperty(_value);
            }

        }


        /// <summary>
        /// Установить значение в control
        /// </summary>
        public void SetValue(object newValue, Type targetPropertyType, bool init)
        {  
            // The type is kept for later button edits, which reuse it in the private overload.
            _targetPropertyType = targetPropertyType;           
            SetValue(newValue, init);
        }

        /// <summary>
        /// Получить значение из control
        /// </summary>
        /// <returns></returns>
        public object GetValue()
        {
            // Holds the last accepted value, which stays null until some value passes the type
            // check.
            return _value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox = new PictureBox();
            this.richTextBox = TextBoxFactory.GetTextBox(_property);
            this.button = new Panel();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Right)));
            this.pictureBox.BackColor = SystemColors.Window;
            this.pictureBox.Location = new Point(88, 0);
            this.pictureBox.Margin = new Padding(0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(32, 15);
            this.pictureBox.TabIndex = 2;
            this.pictureBox.TabStop = false;
            // 
            // richTextBox
            // 
            this.richTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.richTextBox.BackColor = SystemColors.Window;
            this.richTextBox.BorderStyle = BorderStyle.None;
            this.richTextBox.Location = new Point(0, 0);
            this.richTextBox.Margin = new Padding(0);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.ReadOnly = true;
            this.richTextBox.Size = new Size(120, 13);
            this.richTextBox.TabIndex = 3;
            // 
            // button
            // 
            this.button.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.button.BorderStyle = BorderStyle.FixedSingle;
            this.button.Cursor = Cursors.Hand;
            this.button.Location = new Point(123, 0);
            this.button.Margin = new Padding(0);
            this.button.MaximumSize = new Size(15, 15);
            this.button.MinimumSize = new Size(15, 15);
            this.button.Name = "button";
            this.button.Size = new Size(15, 15);
            this.button.TabIndex = 4;
            this.button.Click += new EventHandler(this.button_Click);
            // 
            // McsDropDown
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.button);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.richTextBox);
            this.Margin = new Padding(0);
            this.Name = "McsDropDown";
            this.Size = new Size(143, 15);
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
