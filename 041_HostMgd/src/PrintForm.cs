/*
 * Shows a borderless, always-on-top progress window, centred on the screen, with a sheet bar, a
 * plot bar, three bold labels, a tooltip on the sheet name label and a cancel button. Callers
 * drive it through properties that map straight onto these controls. The range setters keep
 * Minimum no greater than Maximum on each bar, and the position setters ignore values outside the
 * current range. Cancelling works by polling: the button's click handler sets a flag that the
 * caller reads through IsSheetCancelled and may reset through its setter. Dispose releases the
 * component container that owns the tooltip before the form itself.
 */
namespace HostMgd
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class PrintForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set true only by the cancel button's click handler or by a caller through
        /// IsSheetCancelled; the form itself never clears it after construction.
        /// </summary>
        private bool m_IsSheetCancelled;
        private System.Windows.Forms.ProgressBar prBarSheet;
        private System.Windows.Forms.Button btnCancelSheet;
        private System.Windows.Forms.ProgressBar prBarPlot;
        private System.Windows.Forms.Label lbSheetName;
        private System.Windows.Forms.ToolTip toolTipForm;
        private System.Windows.Forms.Label lbStatus;
        private System.Windows.Forms.Label lbSheetProgressCaption;
        /// <summary>
        /// Container created first in InitializeComponent and passed to the ToolTip, so disposing
        /// it in DisposeComponents also disposes the tooltip.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// If InitializeComponent throws, constructed stays false and the finally block disposes
        /// the base form before the exception propagates.
        /// </summary>
        public PrintForm()
        {
            bool constructed = false;
            try
            {
                this.InitializeComponent();
                this.m_IsSheetCancelled = false;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// The null check covers a form whose container was never created.
        /// </summary>
        private void DisposeComponents()
        {
            IContainer container = this.components;
            if (container != null)
            {
                container.Dispose();
            }
        }

        /// <summary>
        /// After Minimum is set, Maximum is raised to match if it would fall below it. Example:
        /// with a range of 0..100, setting 150 leaves the range at 150..150.
        /// </summary>
        public int LowerPlotProgressRange
        {
            get
            {
                return this.prBarPlot.Minimum;
            }
            set
            {
                this.prBarPlot.Minimum = value;
                if (this.prBarPlot.Maximum < value)
                {
                    this.prBarPlot.Maximum = value;
                }
            }
        }

        /// <summary>
        /// Mirrors the lower setter: Minimum is lowered to match if it would exceed Maximum.
        /// Example: with a range of 50..100, setting 20 leaves 20..20.
        /// </summary>
        public int UpperPlotProgressRange
        {
            get
            {
                return this.prBarPlot.Maximum;
            }
            set
            {
                this.prBarPlot.Maximum = value;
                if (this.prBarPlot.Minimum > value)
                {
                    this.prBarPlot.Minimum = value;
                }
            }
        }

        /// <summary>
        /// Values outside Minimum..Maximum are ignored without error, so ProgressBar.Value never
        /// receives an out-of-range value from here. Example: with a range of 0..10, setting 12
        /// leaves the bar where it was.
        /// </summary>
        public int PlotProgressPos
        {
            get
            {
                return this.prBarPlot.Value;
            }
            set
            {
                if ((value >= this.prBarPlot.Minimum) && (value <= this.prBarPlot.Maximum))
                {
                    this.prBarPlot.Value = value;
                }
            }
        }

        /// <summary>
        /// Same rules as the plot bar, applied to the sheet bar: the upper bound follows a larger
        /// lower bound.
        /// </summary>
        public int LowerSheetProgressRange
        {
            get
            {
                return this.prBarSheet.Minimum;
            }
            set
            {
                this.prBarSheet.Minimum = value;
                if (this.prBarSheet.Maximum < value)
                {
                    this.prBarSheet.Maximum = value;
                }
            }
        }

        public int UpperSheetProgressRange
        {
            get
            {
                return this.prBarSheet.Maximum;
            }
            set
            {
                this.prBarSheet.Maximum = value;
                if (this.prBarSheet.Minimum > value)
                {
                    this.prBarSheet.Minimum = value;
                }
            }
        }

        /// <summary>
        /// Out-of-range positions are dropped, exactly as in PlotProgressPos.
        /// </summary>
        public int SheetProgressPos
        {
            get
            {
                return this.prBarSheet.Value;
            }
            set
            {
                if ((value >= this.prBarSheet.Minimum) && (value <= this.prBarSheet.Maximum))
                {
                    this.prBarSheet.Value = value;
                }
            }
        }

        /// <summary>
        /// Shows or hides the cancel button, and writes Visible only when the value actually
        /// changes.
        /// </summary>
        public bool CancelSheetShow
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.btnCancelSheet.Visible;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (value != this.btnCancelSheet.Visible)
                {
                    this.btnCancelSheet.Visible = value;
                }
            }
        }

        /// <summary>
        /// Lets the caller read the flag set by the cancel button and clear it before the next
        /// sheet; the click handler only ever sets it to true.
        /// </summary>
        public bool IsSheetCancelled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_IsSheetCancelled;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (value != this.m_IsSheetCancelled)
                {
                    this.m_IsSheetCancelled = value;
                }
            }
        }

        public string SheetName
        {
            get
            {
                return this.lbSheetName.Text;
            }
            set
            {
                this.lbSheetName.Text = value;
            }
        }

        /// <summary>
        /// Stored in the shared toolTipForm component rather than on the label, so it is read back
        /// through GetToolTip.
        /// </summary>
        public string SheetNameToolTip
        {
            get
            {
                return this.toolTipForm.GetToolTip(this.lbSheetName);
            }
            set
            {
                this.toolTipForm.SetToolTip(this.lbSheetName, value);
            }
        }

        public string Status
        {
            get
            {
                return this.lbStatus.Text;
            }
            set
            {
                this.lbStatus.Text = value;
            }
        }

        public string SheetProgressCaption
        {
            get
            {
                return this.lbSheetProgressCaption.Text;
            }
            set
            {
                this.lbSheetProgressCaption.Text = value;
            }
        }

        public string CancelSheetButtonMessage
        {
            get
            {
                return this.btnCancelSheet.Text;
            }
            set
            {
                this.btnCancelSheet.Text = value;
            }
        }

        /// <summary>
        /// Builds and places every control between SuspendLayout and ResumeLayout so layout runs
        /// once, makes the form borderless, centred and topmost, and attaches the event handlers
        /// defined below.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.prBarSheet = new System.Windows.Forms.ProgressBar();
            this.btnCancelSheet = new System.Windows.Forms.Button();
            this.prBarPlot = new System.Windows.Forms.ProgressBar();
            this.lbSheetName = new System.Windows.Forms.Label();
            this.toolTipForm = new System.Windows.Forms.ToolTip(this.components);
            this.lbStatus = new System.Windows.Forms.Label();
            this.lbSheetProgressCaption = new System.Windows.Forms.Label();
            base.SuspendLayout();
            this.prBarSheet.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.prBarSheet.Location = new Point(9, 0x51);
            this.prBarSheet.Name = "prBarSheet";
            this.prBarSheet.Size = new Size(0x178, 0x11);
            this.prBarSheet.TabIndex = 0;
            this.prBarSheet.Click += new EventHandler(this.prBarSheet_Click);
            this.btnCancelSheet.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancelSheet.Cursor = Cursors.Hand;
            this.btnCancelSheet.Location = new Point(0x12d, 0x81);
            this.btnCancelSheet.Name = "btnCancelSheet";
            this.btnCancelSheet.Size = new Size(0x53, 0x1b);
            this.btnCancelSheet.TabIndex = 1;
            this.btnCancelSheet.Text = "Cancel Sheet";
            this.btnCancelSheet.UseVisualStyleBackColor = true;
            this.btnCancelSheet.Click += new EventHandler(this.btnCancelSheet_Click);
            this.prBarPlot.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.prBarPlot.Location = new Point(9, 0x68);
            this.prBarPlot.Name = "prBarPlot";
            this.prBarPlot.Size = new Size(0x178, 0x11);
            this.prBarPlot.TabIndex = 0;
            this.lbSheetName.AutoSize = true;
            this.lbSheetName.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0xcc);
            this.lbSheetName.Location = new Point(10, 11);
            this.lbSheetName.Name = "lbSheetName";
            this.lbSheetName.Size = new Size(0x4c, 13);
            this.lbSheetName.TabIndex = 2;
            this.lbSheetName.Text = "Sheet Name";
            this.toolTipForm.SetToolTip(this.lbSheetName, "111");
            this.toolTipForm.ToolTipIcon = ToolTipIcon.Info;
            this.toolTipForm.Popup += new PopupEventHandler(this.toolTip_Popup);
            this.lbStatus.AutoSize = true;
            this.lbStatus.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0xcc);
            this.lbStatus.Location = new Point(10, 0x21);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new Size(11, 13);
            this.lbStatus.TabIndex = 2;
            this.lbStatus.Text = "-";
            this.lbSheetProgressCaption.AutoSize = true;
            this.lbSheetProgressCaption.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0xcc);
            this.lbSheetProgressCaption.Location = new Point(12, 0x37);
            this.lbSheetProgressCaption.Name = "lbSheetProgressCaption";
            this.lbSheetProgressCaption.Size = new Size(0x84, 13);
            this.lbSheetProgressCaption.TabIndex = 2;
            this.lbSheetProgressCaption.Text = "SheetProgressCaption";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x18c, 0xa8);
            base.Controls.Add(this.lbStatus);
            base.Controls.Add(this.lbSheetProgressCaption);
            base.Controls.Add(this.lbSheetName);
            base.Controls.Add(this.btnCancelSheet);
            base.Controls.Add(this.prBarPlot);
            base.Controls.Add(this.prBarSheet);
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = "Form1";
            base.StartPosition = FormStartPosition.CenterScreen;
            base.TopMost = true;
            base.Shown += new EventHandler(this.Form1_Shown);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Empty handler; it is attached in InitializeComponent, so removing it also means removing
        /// that subscription. The same holds for the two handlers that follow.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
        }

        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
        }

        private void prBarSheet_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only sets the flag; the form stays open and the button stays visible, so what cancelling
        /// does is up to the caller polling IsSheetCancelled.
        /// </summary>
        private void btnCancelSheet_Click(object sender, EventArgs e)
        {
            this.m_IsSheetCancelled = true;
        }

        /// <summary>
        /// Disposes the container inside try so that base.Dispose(true) still runs in finally if
        /// that throws. On the finalizer path only base.Dispose(false) runs and managed components
        /// are left alone.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
