/*
 * A Windows Forms user control that hosts a WPF BcfWpfWindow in an ElementHost filling the whole
 * control, and hands the created window back to the caller through the out parameter. It meets the
 * IMgdBaseDialog contract by exposing its native window handle and handling no events. Each resize
 * invalidates the host so the WPF content repaints.
 */
using LorraLix.BcfWpf;

using System;
using System.ComponentModel.Design;


namespace DalmeDex.BcfWpf
{
    public class PanelWrapperBcf : System.Windows.Forms.UserControl, Pelvira.DataServices.IMgdBaseDialog
    {
        private System.ComponentModel.IContainer? components;
        private System.Windows.Forms.Integration.ElementHost elementHost;

        public PanelWrapperBcf(out BcfWpfWindow bcfWindow)
        {
#pragma warning disable CS8618
            // This must run first because it creates elementHost, which the next lines fill with
            // the new window.
            InitializeComponent();
#pragma warning restore CS8618
            var bcfUserControl = new BcfWpfWindow(this, 1000, 2.5, 65);
            elementHost.Child = bcfUserControl;
            bcfWindow = bcfUserControl;
        }


        public IntPtr GetHandle() { return this.Handle; }

        /// <summary>
        /// Ignores the event code and both parameters and reports every event as not handled.
        /// </summary>
        public bool OnEvent(int Event, object? param1, object? param2)
        {
            return false;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Guards against a resize raised while elementHost is still unassigned.
            if (elementHost != null)
            {
                // Passing true also invalidates the host's child controls.
                elementHost.Invalidate(true);
            }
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
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost.Location = new System.Drawing.Point(0, 0);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new System.Drawing.Size(150, 150);
            this.elementHost.TabIndex = 0;
            this.elementHost.Text = "elementHost";
            this.elementHost.Child = null;
            // 
            // PanelWrapperBcf
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Name = "PanelWrapperBcf";
            this.ResumeLayout(false);

        }
    }
}
