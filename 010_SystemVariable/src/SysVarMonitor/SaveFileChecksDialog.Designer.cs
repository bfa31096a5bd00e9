using System.Drawing;
using System.Windows.Forms;

namespace SysVarMonitor
{
    partial class SaveFileChecksDialog
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            labelSaveToFile = new Label();
            checkBoxAll = new CheckBox();
            checkBoxPinned = new CheckBox();
            buttonOk = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            // 
            // labelSaveToFile
            // 
            labelSaveToFile.AutoSize = true;
            labelSaveToFile.Location = new Point(12, 9);
            labelSaveToFile.Name = "labelSaveToFile";
            labelSaveToFile.Size = new Size(63, 13);
            labelSaveToFile.TabIndex = 0;
            labelSaveToFile.Text = "Save to file:";
            // 
            // checkBoxAll
            // 
            checkBoxAll.AutoSize = true;
            checkBoxAll.Location = new Point(29, 25);
            checkBoxAll.Name = "checkBoxAll";
            checkBoxAll.Size = new Size(82, 17);
            checkBoxAll.TabIndex = 1;
            checkBoxAll.Text = "All variables";
            checkBoxAll.UseVisualStyleBackColor = true;
            checkBoxAll.CheckedChanged += checkBoxAll_CheckedChanged;
            checkBoxAll.KeyPress += checkBoxAll_KeyPress;
            checkBoxAll.KeyUp += checkBoxAll_KeyUp;
            // 
            // checkBoxPinned
            // 
            checkBoxPinned.AutoSize = true;
            checkBoxPinned.Checked = true;
            checkBoxPinned.CheckState = CheckState.Checked;
            checkBoxPinned.Location = new Point(29, 45);
            checkBoxPinned.Name = "checkBoxPinned";
            checkBoxPinned.Size = new Size(81, 17);
            checkBoxPinned.TabIndex = 2;
            checkBoxPinned.Text = "Pinned only";
            checkBoxPinned.UseVisualStyleBackColor = true;
            checkBoxPinned.CheckedChanged += checkBoxPinned_CheckedChanged;
            checkBoxPinned.KeyPress += checkBoxPinned_KeyPress;
            checkBoxPinned.KeyUp += checkBoxPinned_KeyUp;
            // 
            // buttonOk
            // 
            buttonOk.BackColor = SystemColors.Control;
            buttonOk.FlatStyle = FlatStyle.System;
            buttonOk.Location = new Point(120, 78);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(73, 21);
            buttonOk.TabIndex = 3;
            buttonOk.Text = "OK";
            buttonOk.UseVisualStyleBackColor = false;
            buttonOk.Click += buttonOk_Click;
            buttonOk.KeyPress += buttonOk_KeyPress;
            buttonOk.KeyUp += buttonOk_KeyUp;
            // 
            // buttonCancel
            // 
            buttonCancel.FlatStyle = FlatStyle.System;
            buttonCancel.Location = new Point(199, 78);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(73, 21);
            buttonCancel.TabIndex = 4;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            buttonCancel.KeyPress += buttonCancel_KeyPress;
            buttonCancel.KeyUp += buttonCancel_KeyUp;
            // 
            // SaveFileChecksDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(284, 111);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(checkBoxPinned);
            Controls.Add(checkBoxAll);
            Controls.Add(labelSaveToFile);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MaximumSize = new Size(300, 150);
            MinimizeBox = false;
            MinimumSize = new Size(300, 150);
            Name = "SaveFileChecksDialog";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "SaveFileChecksDialog";
            Load += SaveFileChecksDialog_Load;
            BackColorChanged += SaveFileChecksDialog_BackColorChanged;
            ForeColorChanged += SaveFileChecksDialog_ForeColorChanged;
            KeyUp += SaveFileChecksDialog_KeyUp;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label labelSaveToFile;
        private CheckBox checkBoxAll;
        private CheckBox checkBoxPinned;
        private Button buttonOk;
        private Button buttonCancel;
    }
}
