/*
 * Dialog asking for a column header and a positive integer width. It starts from the given width,
 * or from 90 when that is not positive. OK stores the header, parses the width into ColumnWidth
 * and closes; an invalid width paints the box pink and keeps the dialog open. Callers read
 * ColumnWidth and ColumnHeader after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Pelvira.AplicationServices;
using Pelvira.WinForms.Properties;

namespace Pelvira.WinForms
{
    public class NotebookTableColumnPropertiesForm : Form
    {
        private const int _defaultColumnWidth = 90;
        public int ColumnWidth;
        public string ColumnHeader;
        private IContainer components;
        private Label label1;
        private Label label2;
        private TextBox ColumnHeaderTextBox;
        private TextBox ColumnWidthTextBox;
        private Button OkButton;
        private Button CancelButton;

        public bool ColumnWidthIsCorrect(string value)
        {
            // Writes ColumnWidth even when validation fails. For example, "abc" leaves 0 and "-5"
            // leaves -5, both returning false, while "120" sets 120 and returns true.
            var result = int.TryParse(value, out ColumnWidth);
            if (result)
            {
                result = ColumnWidth > 0;
            }
            return result;
        }

        public NotebookTableColumnPropertiesForm(int columnWidth)
        {
            InitializeComponent();
            ColumnHeader = "";
            ColumnWidth = columnWidth > 0 ? columnWidth : _defaultColumnWidth;

            ColumnWidthTextBox.Text = ColumnWidth.ToString(McContext.GetCulture());

            OkButton.Click += OKButtonPressed;
            CancelButton.Click += CancelButtonPressed;
        }

        private void OKButtonPressed(object sender, EventArgs e)
        {
            // The header is taken even when the width is rejected.
            ColumnHeader = ColumnHeaderTextBox.Text;
            bool result = ColumnWidthIsCorrect(ColumnWidthTextBox.Text);
            ColumnWidthTextBox.BackColor = result ? Color.White : Color.Pink;
            // The button's designer DialogResult of OK would close the form, so an invalid width
            // resets DialogResult to None to keep the form open.
            if (result) Close();
            else DialogResult = DialogResult.None;
        }

        private void CancelButtonPressed(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            ColumnHeaderTextBox = new TextBox();
            ColumnWidthTextBox = new TextBox();
            OkButton = new Button();
            CancelButton = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(13, 26);
            label1.Name = "label1";
            label1.Size = new Size(91, 13);
            label1.TabIndex = 0;
            label1.Text = NetNotebookResources.ColumnWidth;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(12, 54);
            label2.Name = "label2";
            label2.Size = new Size(102, 13);
            label2.TabIndex = 1;
            label2.Text = NetNotebookResources.ColumnName;
            // 
            // ColumnHeaderTextBox
            // 
            ColumnHeaderTextBox.Location = new Point(120, 54);
            ColumnHeaderTextBox.Name = "ColumnHeaderTextBox";
            ColumnHeaderTextBox.Size = new Size(152, 20);
            ColumnHeaderTextBox.TabIndex = 2;
            // 
            // ColumnWidthTextBox
            // 
            ColumnWidthTextBox.Location = new Point(120, 26);
            ColumnWidthTextBox.Name = "ColumnWidthTextBox";
            ColumnWidthTextBox.Size = new Size(152, 20);
            ColumnWidthTextBox.TabIndex = 3;
            // 
            // OkButton
            // 
            OkButton.Location = new Point(26, 94);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(88, 23);
            OkButton.TabIndex = 4;
            OkButton.Text = NetNotebookResources.OKButton;
            OkButton.UseVisualStyleBackColor = true;
            OkButton.DialogResult = DialogResult.OK;
            // 
            // CancelButton
            // 
            CancelButton.Location = new Point(157, 94);
            CancelButton.Name = "CancelButton";
            CancelButton.Size = new Size(75, 23);
            CancelButton.TabIndex = 5;
            CancelButton.Text = NetNotebookResources.Cancel;
            CancelButton.UseVisualStyleBackColor = true;
            CancelButton.DialogResult = DialogResult.Cancel;
            // 
            // NotebookTableHeaderPropertiesForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(204)));
            ClientSize = new Size(284, 129);
            Controls.Add(CancelButton);
            Controls.Add(OkButton);
            Controls.Add(ColumnWidthTextBox);
            Controls.Add(ColumnHeaderTextBox);
            Controls.Add(label2);
            Controls.Add(label1);
            Name = "NotebookTableHeaderPropertiesForm";
            Text = NetNotebookResources.ColumnProperties;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
