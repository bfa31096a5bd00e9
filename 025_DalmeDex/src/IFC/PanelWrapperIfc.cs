/*
 * A Windows Forms control that hosts the WPF IfcWindow in an ElementHost filling the whole
 * control. It gives its native handle through IMgdBaseDialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Pelvira;
using Pelvira.DataServices;
using Pelvira.Runtime;

namespace DalmeDex.IFC
{
    public class PanelWrapperIfc : System.Windows.Forms.UserControl, IMgdBaseDialog
    {
        private System.ComponentModel.IContainer components = null;
        private ElementHost elementHost;

        /// <summary>
        /// InitializeComponent has to run first because it creates elementHost. The out parameter
        /// gives the caller the same window that is placed in the host.
        /// </summary>
        public PanelWrapperIfc(out IfcWindow ifcWindow)
        {
            InitializeComponent();
            var window = new IfcWindow(this);
            elementHost.Child = window;
            ifcWindow = window;
        }

        #region IMgdBaseDialog Members

        public IntPtr GetHandle()
        {
            return Handle;
        }

        /// <summary>
        /// Returns false for every event without acting on it.
        /// </summary>
        public bool OnEvent(int Event, object param1, object param2)
        {
            return false;
        }

        #endregion

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Invalidating the host and its children makes the hosted WPF content redraw at the
            // new size.
            if (elementHost != null) elementHost.Invalidate(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.elementHost = new ElementHost();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Dock = DockStyle.Fill;
            this.elementHost.Location = new Point(0, 0);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new Size(150, 150);
            this.elementHost.TabIndex = 0;
            this.elementHost.Text = "elementHost";
            this.elementHost.Child = null;
            // 
            // PanelWrapperIfc
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Name = "PanelWrapperIfc";
            this.ResumeLayout(false);
        }
    }
}
