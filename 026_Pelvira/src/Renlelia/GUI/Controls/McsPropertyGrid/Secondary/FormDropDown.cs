/*
 * Borderless, topmost window without a taskbar entry that hides itself when the left mouse button
 * is pressed outside its bounds. A timer started in the constructor polls the mouse. The position
 * passed to the constructor is applied once the form is first shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class FormDropDown : Form
    {
        private int x;
        private int y;
        private IContainer components;
        private Timer timer1;
        private CheckBox checkBox1;

        public FormDropDown(int x1, int y1)
        {
            InitializeComponent();
            timer1.Enabled = true;
            x = x1;
            y = y1;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (MouseButtons == MouseButtons.Left)
            {
                // Comparisons are strict, so the right and bottom edges count as inside; with Left
                // 100 and Width 238, X from 100 through 338 keeps the form open.
                if (Cursor.Position.X > Left + Width || Cursor.Position.X < Left || Cursor.Position.Y > Top + Height ||
                    Cursor.Position.Y < Top)
                    Hide();
            }
        }

        private void FormDropDown_Shown(object sender, EventArgs e)
        {
            DesktopLocation = new Point(x, y);
        }

        /// <summary>
        /// Moves the form after it has been shown; the Shown handler only applies the constructor
        /// position.
        /// </summary>
        public void SetDesctopLocation(int x1, int y1)
        {
            DesktopLocation = new Point(x1, y1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            timer1 = new Timer(components);
            checkBox1 = new CheckBox();
            SuspendLayout();
            // 
            // timer1
            // 
            timer1.Tick += timer1_Tick;
            // 
            // checkBox1
            // 
            checkBox1.AutoSize = true;
            checkBox1.Location = new Point(89, 72);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new Size(122, 17);
            checkBox1.TabIndex = 0;
            checkBox1.Text = "checkBox1 yj tyj ty j ";
            checkBox1.UseVisualStyleBackColor = true;
            // 
            // FormDropDown
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
            BackColor = SystemColors.Window;
            ClientSize = new Size(238, 189);
            ControlBox = false;
            Controls.Add(checkBox1);
            ForeColor = SystemColors.WindowText;
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormDropDown";
            ShowInTaskbar = false;
            TopMost = true;
            Shown += FormDropDown_Shown;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
