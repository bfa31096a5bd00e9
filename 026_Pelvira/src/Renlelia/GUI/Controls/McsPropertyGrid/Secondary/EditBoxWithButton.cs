/*
 * Puts a text box supplied by the caller beside an image button in one user control. Clicking the
 * button parses the text as a double and passes it to the supplied callback, together with the
 * stored extra parameter. The control takes over the caller's text box rather than creating one,
 * so the constructor must store it before InitializeComponent positions it and adds it. Resizing
 * keeps the box centred vertically.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using static Renlelia.Gate.IMGate;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    public class EditBoxWithButton : UserControl
    {
        private TextBoxBase _tb;
        private GetNewDoubleValue _getValueMethod;
        private McPropertyEditor _editor;
        private object _additionalParametr;

        public Button btn;

        public EditBoxWithButton(TextBoxBase tb, GetNewDoubleValue getValueMethod, McPropertyEditor editor, object additionalParametr)
        {
            _tb = tb;
            _getValueMethod = getValueMethod;
            _editor = editor;
            _additionalParametr = additionalParametr;

            InitializeComponent();
        }

        /// <summary>
        /// Centres the box vertically: a height of 19 with a box 13 high gives Top 3, and a box at
        /// least as tall as the control sits at 0.
        /// </summary>
        private void GetDoubleControl_SizeChanged(object sender, EventArgs e)
        {
            if (_tb.Height >= Height)
                _tb.Top = 0;
            else
                _tb.Top = (Height - _tb.Height) / 2;

        }

        private void btn_Click(object sender, EventArgs e)
        {

            // Without a callback, the text turns red and nothing is invoked.
            if (_getValueMethod == null)
            {
                _tb.ForeColor = Color.Red;
                return;
            }

            double result = 0;
            try
            {
                result = Convert.ToDouble(_tb.Text);
            }
            catch (Exception ex)
            {
            }

            _getValueMethod.Invoke(result, _additionalParametr);
        }

        protected override void Dispose(bool disposing)
        {                       
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btn = new Button();
            this.SuspendLayout();
            // 
            // btn
            // 
            this.btn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btn.Location = new System.Drawing.Point(114, -1);
            this.btn.Margin = new System.Windows.Forms.Padding(0);
            this.btn.Name = "btn";
            this.btn.Size = new System.Drawing.Size(22, 20);
            this.btn.TabIndex = 1;
            this.btn.UseVisualStyleBackColor = true;
            this.btn.Image = Renlelia.Gate.IMGate.Gate.GetCommonImage(99);
            this.btn.Click += new EventHandler(btn_Click);
            // 
            // _tb
            // 
            this._tb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tb.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tb.Location = new System.Drawing.Point(0, 2);
            this._tb.Margin = new System.Windows.Forms.Padding(0);
            this._tb.Name = "tb";
            this._tb.Size = new System.Drawing.Size(111, 13);
            this._tb.TabIndex = 2;
            this._tb.BorderStyle = BorderStyle.None;
            // 
            // GetDoubleControl
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tb);            
            this.Controls.Add(this.btn);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "GetDoubleControl";
            this.Size = new System.Drawing.Size(138, 19);
            this.SizeChanged += new System.EventHandler(this.GetDoubleControl_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
