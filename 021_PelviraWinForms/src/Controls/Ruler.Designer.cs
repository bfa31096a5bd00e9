namespace Pelvira.WinForms.Controls {
    using System;

    partial class Ruler {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes of the managed and unmanaged resources used by the <see cref="Ruler"/> object.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources.
        /// </param>
        /// <remarks>
        /// This method is called by the base class's <see cref="System.IDisposable.Dispose"/> method
        /// and the <see cref="System.Windows.Forms.Control.Dispose(bool)"/> method.
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // Ruler
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "RichEdit_Ruler";
            this.Size = new System.Drawing.Size(150, 30);
            this.ResumeLayout(false);

            this.MouseDown += this.Ruler_MouseDown;
            this.MouseMove += this.Ruler_MouseMove;
            this.MouseUp += this.Ruler_MouseUp;
        }

        #endregion
    }
}
