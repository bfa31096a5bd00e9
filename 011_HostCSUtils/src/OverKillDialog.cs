using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Teigha.DatabaseServices;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using HostMgd.Runtime;
using Application = HostMgd.ApplicationServices.Application;

namespace HostCSUtils
{
    public partial class OverKillDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// The caller's dictionary; only OKButton_Click writes to it.
        /// </summary>
        private Dictionary<string, object> param;

        /// <summary>
        /// Last tolerance that Converter.StringToDistance accepted while typing; OK passes it on.
        /// </summary>
        private double dToleranceBoxText;

        public OverKillDialog()
        {
            InitializeComponent();
        }

        public OverKillDialog(Dictionary<string, object> prm)
        {
            InitializeComponent();
            param = prm;
        }

        private void OverKillDialog_Load(object sender, EventArgs e)
        {
            // Controls are not filled from param, so the dialog always opens at 0.001 with every
            // box unchecked.
            this.dToleranceBoxText = 0.001;
            ToleranceBox.Text = Converter.DistanceToString(dToleranceBoxText);

            ShowIcon = false;

            // Localized captions replace the designer's placeholder texts.
            this.Text = HostCsUtils.Properties.Resources.OverkillFormText;
            this.ToleranceCaption.Text = HostCsUtils.Properties.Resources.OverkillFormTolerance;
            this.ColorCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormColor;
            this.LayerCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormLayer;
            this.LineTypeCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormLineType;
            this.LineTypeScaleCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormLineTypeScale;
            this.LineWeightCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormLineWeight;
            this.LineHeightCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormThickness;
            this.TransparencyCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormTransparency;
            this.PrintStyleCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormPlotstyle;
            ParameterSettings.Text = HostCsUtils.Properties.Resources.OverkillFormParameterSettings;
            IgnoreProperty.Text = HostCsUtils.Properties.Resources.OverkillFormIgnoreProperty;
            OKButton.Text = HostCsUtils.Properties.Resources.OverkillFormOKButton;
            CButton.Text = HostCsUtils.Properties.Resources.OverkillFormCancelButton;
            helpBtn.Text = HostCsUtils.Properties.Resources.OverkillFormHelp;
        }

        /// <summary>
        /// Leaves param untouched; the form closes with no OK result, so RunCommand returns without
        /// erasing.
        /// </summary>
        private void CButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            param["color"] = ColorCheckBox.Checked;
            param["layer"] = LayerCheckBox.Checked;
            param["linetype"] = LineTypeCheckBox.Checked;
            param["linetypescale"] = LineTypeScaleCheckBox.Checked;
            param["lineweight"] = LineWeightCheckBox.Checked;
            param["heigth"] = LineHeightCheckBox.Checked;
            param["transparency"] = TransparencyCheckBox.Checked;
            param["printstyle"] = PrintStyleCheckBox.Checked;

            // TextChanged has already read the box with Converter, like the text it fills in; text
            // it cannot read leaves the last value accepted, e.g. 0.001 if nothing valid was ever
            // entered.
            param["tolerance"] = dToleranceBoxText;

            DialogResult = DialogResult.OK;

            Close();
        }

        private void helpBtn_Click(object sender, EventArgs e)
        {
            Application.InvokeHelp("", "IDH_DeleteDuplicates");
        }

        /// <summary>
        /// Reverts the box to the last accepted distance whenever the text stops converting. That
        /// assignment raises TextChanged again, and the nested pass parses the restored text.
        /// Partial text, such as an emptied box, is left as typed.
        /// </summary>
        private void ToleranceBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                double dToleranceChecker = Converter.StringToDistance(ToleranceBox.Text);
                dToleranceBoxText = dToleranceChecker;
            }
            catch (System.Exception)
            {
                // Text that one more digit makes readable ("", ".", "1/") is partial: it stays.
                try { Converter.StringToDistance(ToleranceBox.Text + "0"); }
                catch (System.Exception) { ToleranceBox.Text = Converter.DistanceToString(dToleranceBoxText); }
            }
        }

        /// <summary>
        /// F1 leads to the same help topic as the help button.
        /// </summary>
        private void OverKillDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
                helpBtn.PerformClick();
        }
    }
}
