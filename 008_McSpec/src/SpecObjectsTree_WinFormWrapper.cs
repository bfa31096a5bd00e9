/*
 * Windows Forms control that hosts SpecObjectsTreeControl in an ElementHost filling its whole
 * area, so the WPF tree can sit inside a Windows Forms container.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Windows.Forms.Integration;

using McSpec.ViewModels;

namespace McSpec
{ 
    public class SpecObjectsTree_WinFormWrapper : UserControl
    {
        private SpecObjectsTreeControl_ViewModel m_ViewModel;
        private IContainer components;
        private ElementHost elementHost1;
        private SpecObjectsTreeControl m_SpecTreeCtrl;

        public SpecObjectsTree_WinFormWrapper(SpecObjectsTreeControl_ViewModel viewModel)
        {
            // This must be stored before InitializeComponent, which passes it to the WPF control's
            // constructor.
            this.m_ViewModel = viewModel;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.elementHost1 = new ElementHost();
            this.m_SpecTreeCtrl = new SpecObjectsTreeControl(m_ViewModel);
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = DockStyle.Fill;
            this.elementHost1.Location = new Point(16, 92);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new Size(108, 37);
            this.elementHost1.TabIndex = 2;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_SpecTreeCtrl;
            // 
            // SpecObjectsTree_WinFormWrapper
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.elementHost1);
            this.Name = "SpecAUnitsTreeForm";
            this.ResumeLayout(false);
        }
    }
}
