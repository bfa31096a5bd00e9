namespace lanneren.Drive
{
    partial class ContextMenu
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ContextMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(100, 100);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 10.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "ContextMenu";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "lanneren";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ContextMenu_FormClosing);
            this.Load += new System.EventHandler(this.ContextMenu_Load);
            this.Shown += new System.EventHandler(this.ContextMenu_Shown);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ContextMenu_Paint);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ContextMenu_KeyUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ContextMenu_MouseDown);
            this.MouseLeave += new System.EventHandler(this.ContextMenu_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ContextMenu_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ContextMenu_MouseUp);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
