/*
 * A Windows Forms control that hosts the WPF IfcPropertiesWindow in an ElementHost filling the
 * whole control. It exposes its native handle and search keywords through the IMgdBaseDialog and
 * IMgdTabExtension interfaces.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Pelvira;
using Pelvira.DataServices;
using Pelvira.Runtime;
using DalmeDex.Properties;

namespace DalmeDex.IFC
{
    public class PanelWrapperIfcProperties : System.Windows.Forms.UserControl, IMgdTabExtension, IMgdBaseDialog
    {
        private System.ComponentModel.IContainer components = null;
        private ElementHost elementHost;

        /// <summary>
        /// InitializeComponent runs first so that elementHost exists before the window is assigned
        /// to it.
        /// </summary>
        public PanelWrapperIfcProperties(out IfcPropertiesWindow ifcPropertiesWindow)
        {
            InitializeComponent();
            var window = new IfcPropertiesWindow(this);
            elementHost.Child = window;
            ifcPropertiesWindow = window;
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

            if (elementHost != null) elementHost.Invalidate(true);
        }

        /// <summary>
        /// The local keyword is the localized panel title with "IFC" spelled out letter by letter,
        /// so "IFC properties" becomes "I F C properties". The global keyword is fixed, and the
        /// method always reports success.
        /// </summary>
        public bool GetKeywords(out string stLocal, out string stGlobal)
        {
            stLocal = Resources.IDS_IFC_PROPERTIES.Replace("IFC", "I F C");
            stGlobal = "I F C properties";
            return true;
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
            this.elementHost.Margin = new Padding(4, 3, 4, 3);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new Size(175, 173);
            this.elementHost.TabIndex = 0;
            this.elementHost.Text = "elementHost";
            // 
            // PanelWrapperIfcProperties
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Margin = new Padding(4, 3, 4, 3);
            this.Name = "PanelWrapperIfcProperties";
            this.Size = new Size(175, 173);
            this.ResumeLayout(false);
        }
    }
}
