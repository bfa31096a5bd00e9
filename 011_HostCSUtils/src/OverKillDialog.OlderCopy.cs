/*
 * Shows a fixed-size form that gathers options for removing duplicate objects: eight check boxes
 * for properties to ignore and a distance tolerance. The caller passes a dictionary to the
 * constructor and shows the form. Load replaces every caption from resources and seeds the
 * tolerance, TextChanged keeps the last readable distance, and OK writes all nine values into the
 * dictionary and closes with DialogResult.OK. Cancel closes without writing anything. Help, by
 * button or F1, opens the host's help topic.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace HostCSUtils;

    public class OverKillDialog : Form
    {
        /// <summary>
        /// This is the caller's own dictionary, not a copy, so values written on OK are seen by the
        /// caller. It stays null with the parameterless constructor, and OK indexes it without a
        /// check.
        /// </summary>
        private Dictionary<string,object> param = null;

        public OverKillDialog()
        {
            InitializeComponent();
        }

        public OverKillDialog(Dictionary<string, object> prm)
        {
            InitializeComponent();
            param = prm;
        }

        private void OverKillDialog_Load(object sender, System.EventArgs e)
        {
            // This is set before the text box is filled because assigning Text raises TextChanged,
            // and a failed parse there keeps this value.
            dToleranceBoxText = 1e-3;
            ToleranceBox.Text = HostMgd.Runtime.Converter.DistanceToString(dToleranceBoxText);

            this.ShowIcon = false;

            // Each caption is replaced from the resource strings, so the texts set in
            // InitializeComponent, including the helpBtn text, are only designer defaults.
            this.Text = HostCsUtils.Properties.Resources.OverkillFormText;
            ToleranceCaption.Text = HostCsUtils.Properties.Resources.OverkillFormTolerance;
            ColorCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormColor;
            LayerCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormLayer;
            LineTypeCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormLineType;
            LineTypeScaleCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormLineTypeScale;
            LineWeightCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormLineWeight;
            LineHeightCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormThickness;
            TransparencyCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormTransparency;
            PrintStyleCheckBox.Text = HostCsUtils.Properties.Resources.OverkillFormPlotstyle;
            ParameterSettings.Text = HostCsUtils.Properties.Resources.OverkillFormParameterSettings;
            IgnoreProperty.Text = HostCsUtils.Properties.Resources.OverkillFormIgnoreProperty;
            OKButton.Text = HostCsUtils.Properties.Resources.OverkillFormOKButton;
            CButton.Text = HostCsUtils.Properties.Resources.OverkillFormCancelButton;
            helpBtn.Text = HostCsUtils.Properties.Resources.OverkillFormHelp;
        }

        private void CButton_Click(object sender, System.EventArgs e)
        {
            // Leaves param untouched. Closing a modal form without a result gives the caller
            // Cancel, so results should be read only after OK.
            this.Close();
        }
        private void OKButton_Click(object sender, System.EventArgs e)
        {
            // Each key gets the check state as a boxed bool. Readers must use these exact
            // spellings, including heigth, which is fed by LineHeightCheckBox (captioned
            // Thickness).
            param["color"] = ColorCheckBox.Checked;
            param["layer"] = LayerCheckBox.Checked;
            param["linetype"] = LineTypeCheckBox.Checked;
            param["linetypescale"] = LineTypeScaleCheckBox.Checked;
            param["lineweight"] = LineWeightCheckBox.Checked;
            param["heigth"] = LineHeightCheckBox.Checked;
            param["transparency"] = TransparencyCheckBox.Checked;
            param["printstyle"] = PrintStyleCheckBox.Checked;
            // TextChanged has already read the box with the host distance converter, like the
            // text it fills in. Text it cannot read leaves the last value accepted.
            param["tolerance"] = dToleranceBoxText;
            // DialogResult is set before Close so the ShowDialog caller sees OK rather than
            // Cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void helpBtn_Click(object sender, System.EventArgs e)
        {
            HostMgd.ApplicationServices.Application.InvokeHelp("", "IDH_DeleteDuplicates");
        }

        /// <summary>
        /// Holds the tolerance last read from the box, in drawing units. Load seeds it with 1e-3
        /// and OK copies it into the tolerance key.
        /// </summary>
        private double dToleranceBoxText;
        /// <summary>
        /// Keeps the last distance the host converter accepted. Empty or partial text is left as
        /// typed; other bad text is rewritten from that value.
        /// </summary>
        private void ToleranceBox_TextChanged(object sender, System.EventArgs e)
        {
          try
            { 
              // Example: clearing the box and typing 0.05 leaves the stored value unchanged while
              // the text is empty, since "0" would parse, and ends with 0.05 stored.
              double dRes = HostMgd.Runtime.Converter.StringToDistance(ToleranceBox.Text);
              dToleranceBoxText = dRes;
            }
          catch (System.Exception)
            {
                // Text that one more digit makes readable ("", ".", "1/") is partial: it stays.
                try { HostMgd.Runtime.Converter.StringToDistance(ToleranceBox.Text + "0"); }
                catch (System.Exception) { ToleranceBox.Text = HostMgd.Runtime.Converter.DistanceToString(dToleranceBoxText); }
            }
        }

        private void OverKillDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                // F1 goes through the help button's click so both routes open the same topic.
                helpBtn.PerformClick();
            }
        }

        #region
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// These are designer-created controls. panel1 holds the tolerance box, the caption labels
        /// and the eight check boxes, while the three buttons sit on the form itself.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox PrintStyleCheckBox;
        private System.Windows.Forms.CheckBox TransparencyCheckBox;
        private System.Windows.Forms.CheckBox LineHeightCheckBox;
        private System.Windows.Forms.CheckBox LineWeightCheckBox;
        private System.Windows.Forms.CheckBox LineTypeScaleCheckBox;
        private System.Windows.Forms.CheckBox LineTypeCheckBox;
        private System.Windows.Forms.CheckBox LayerCheckBox;
        private System.Windows.Forms.CheckBox ColorCheckBox;
        private System.Windows.Forms.Label IgnoreProperty;
        private System.Windows.Forms.TextBox ToleranceBox;
        private System.Windows.Forms.Label ToleranceCaption;
        private System.Windows.Forms.Label ParameterSettings;
        private System.Windows.Forms.Button CButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button helpBtn;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.PrintStyleCheckBox = new System.Windows.Forms.CheckBox();
            this.TransparencyCheckBox = new System.Windows.Forms.CheckBox();
            this.LineHeightCheckBox = new System.Windows.Forms.CheckBox();
            this.LineWeightCheckBox = new System.Windows.Forms.CheckBox();
            this.LineTypeScaleCheckBox = new System.Windows.Forms.CheckBox();
            this.LineTypeCheckBox = new System.Windows.Forms.CheckBox();
            this.LayerCheckBox = new System.Windows.Forms.CheckBox();
            this.ColorCheckBox = new System.Windows.Forms.CheckBox();
            this.IgnoreProperty = new System.Windows.Forms.Label();
            this.ToleranceBox = new System.Windows.Forms.TextBox();
            this.ToleranceCaption = new System.Windows.Forms.Label();
            this.ParameterSettings = new System.Windows.Forms.Label();
            this.CButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.helpBtn = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.PrintStyleCheckBox);
            this.panel1.Controls.Add(this.TransparencyCheckBox);
            this.panel1.Controls.Add(this.LineHeightCheckBox);
            this.panel1.Controls.Add(this.LineWeightCheckBox);
            this.panel1.Controls.Add(this.LineTypeScaleCheckBox);
            this.panel1.Controls.Add(this.LineTypeCheckBox);
            this.panel1.Controls.Add(this.LayerCheckBox);
            this.panel1.Controls.Add(this.ColorCheckBox);
            this.panel1.Controls.Add(this.IgnoreProperty);
            this.panel1.Controls.Add(this.ToleranceBox);
            this.panel1.Controls.Add(this.ToleranceCaption);
            this.panel1.Controls.Add(this.ParameterSettings);
            this.panel1.Location = new System.Drawing.Point(10, 26);            
            this.panel1.Name = "panel1";            
            this.panel1.Size = new System.Drawing.Size(346, 205);
            this.panel1.TabIndex = 9;            
            // 
            // PrintStyleCheckBox
            // 
            this.PrintStyleCheckBox.AutoSize = true;
            this.PrintStyleCheckBox.Location = new System.Drawing.Point(198, 115);
            this.PrintStyleCheckBox.Name = "PrintStyleCheckBox";
            this.PrintStyleCheckBox.Size = new System.Drawing.Size(68, 17);
            this.PrintStyleCheckBox.TabIndex = 13;            
            this.PrintStyleCheckBox.Text = "Plot style";
            this.PrintStyleCheckBox.UseVisualStyleBackColor = true;            
            // 
            // TransparencyCheckBox
            // 
            this.TransparencyCheckBox.AutoSize = true;
            this.TransparencyCheckBox.Location = new System.Drawing.Point(198, 92);
            this.TransparencyCheckBox.Name = "TransparencyCheckBox";
            this.TransparencyCheckBox.Size = new System.Drawing.Size(91, 17);
            this.TransparencyCheckBox.TabIndex = 12;            
            this.TransparencyCheckBox.Text = "Transparency";
            this.TransparencyCheckBox.UseVisualStyleBackColor = true;            
            // 
            // LineHeightCheckBox
            // 
            this.LineHeightCheckBox.AutoSize = true;
            this.LineHeightCheckBox.Location = new System.Drawing.Point(198, 69);
            this.LineHeightCheckBox.Name = "LineHeightCheckBox";
            this.LineHeightCheckBox.Size = new System.Drawing.Size(75, 17);
            this.LineHeightCheckBox.TabIndex = 11;            
            this.LineHeightCheckBox.Text = "Thickness";
            this.LineHeightCheckBox.UseVisualStyleBackColor = true;            
            // 
            // LineWeightCheckBox
            // 
            this.LineWeightCheckBox.AutoSize = true;
            this.LineWeightCheckBox.Location = new System.Drawing.Point(18, 163);
            this.LineWeightCheckBox.Name = "LineWeightCheckBox";
            this.LineWeightCheckBox.Size = new System.Drawing.Size(80, 17);
            this.LineWeightCheckBox.TabIndex = 10;            
            this.LineWeightCheckBox.Text = "Line weight";
            this.LineWeightCheckBox.UseVisualStyleBackColor = true;            
            // 
            // LineTypeScaleCheckBox
            // 
            this.LineTypeScaleCheckBox.AutoSize = true;
            this.LineTypeScaleCheckBox.Location = new System.Drawing.Point(18, 139);
            this.LineTypeScaleCheckBox.Name = "LineTypeScaleCheckBox";
            this.LineTypeScaleCheckBox.Size = new System.Drawing.Size(100, 17);
            this.LineTypeScaleCheckBox.TabIndex = 9;            
            this.LineTypeScaleCheckBox.Text = "LineType Scale";
            this.LineTypeScaleCheckBox.UseVisualStyleBackColor = true;            
            // 
            // LineTypeCheckBox
            // 
            this.LineTypeCheckBox.AutoSize = true;
            this.LineTypeCheckBox.Location = new System.Drawing.Point(18, 115);
            this.LineTypeCheckBox.Name = "LineTypeCheckBox";
            this.LineTypeCheckBox.Size = new System.Drawing.Size(73, 17);
            this.LineTypeCheckBox.TabIndex = 8;            
            this.LineTypeCheckBox.Text = "Line Type";
            this.LineTypeCheckBox.UseVisualStyleBackColor = true;            
            // 
            // LayerCheckBox
            // 
            this.LayerCheckBox.AutoSize = true;
            this.LayerCheckBox.Location = new System.Drawing.Point(18, 92);
            this.LayerCheckBox.Name = "LayerCheckBox";
            this.LayerCheckBox.Size = new System.Drawing.Size(52, 17);
            this.LayerCheckBox.TabIndex = 7;            
            this.LayerCheckBox.Text = "Layer";
            this.LayerCheckBox.UseVisualStyleBackColor = true;            
            // 
            // ColorCheckBox
            // 
            this.ColorCheckBox.AutoSize = true;
            this.ColorCheckBox.Location = new System.Drawing.Point(18, 69);
            this.ColorCheckBox.Name = "ColorCheckBox";
            this.ColorCheckBox.Size = new System.Drawing.Size(50, 17);
            this.ColorCheckBox.TabIndex = 6;            
            this.ColorCheckBox.Text = "Color";
            this.ColorCheckBox.UseVisualStyleBackColor = true;            
            // 
            // IgnoreProperty
            // 
            this.IgnoreProperty.AutoSize = true;
            this.IgnoreProperty.Location = new System.Drawing.Point(15, 53);
            this.IgnoreProperty.Name = "IgnoreProperty";
            this.IgnoreProperty.Size = new System.Drawing.Size(78, 13);
            this.IgnoreProperty.TabIndex = 5;            
            this.IgnoreProperty.Text = "Ignore property";
            // 
            // ToleranceBox
            // 
            this.ToleranceBox.Location = new System.Drawing.Point(73, 19);
            this.ToleranceBox.Name = "ToleranceBox";
            this.ToleranceBox.Size = new System.Drawing.Size(100, 20);
            this.ToleranceBox.TabIndex = 4;            
            this.ToleranceBox.TextChanged += new System.EventHandler(this.ToleranceBox_TextChanged);
            // 
            // ToleranceCaption
            // 
            this.ToleranceCaption.AutoSize = true;
            this.ToleranceCaption.Location = new System.Drawing.Point(12, 22);
            this.ToleranceCaption.Name = "ToleranceCaption";
            this.ToleranceCaption.Size = new System.Drawing.Size(58, 13);
            this.ToleranceCaption.TabIndex = 3;            
            this.ToleranceCaption.Tag = "";
            this.ToleranceCaption.Text = "Tolerance:";
            // 
            // ParameterSettings
            // 
            this.ParameterSettings.AutoSize = true;
            this.ParameterSettings.Location = new System.Drawing.Point(0, 3);
            this.ParameterSettings.Name = "ParameterSettings";
            this.ParameterSettings.Size = new System.Drawing.Size(94, 13);
            this.ParameterSettings.TabIndex = 2;            
            this.ParameterSettings.Text = "Parameter settings";
            // 
            // CButton
            // 
            this.CButton.Location = new System.Drawing.Point(144, 241);
            this.CButton.Name = "CButton";
            this.CButton.Size = new System.Drawing.Size(75, 23);
            this.CButton.TabIndex = 8;
            this.CButton.Text = "Cancel";
            this.CButton.UseVisualStyleBackColor = true;
            this.CButton.Click += new System.EventHandler(this.CButton_Click);
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(63, 241);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 7;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // helpBtn
            // 
            this.helpBtn.Location = new System.Drawing.Point(225, 241);
            this.helpBtn.Name = "helpBtn";
            this.helpBtn.Size = new System.Drawing.Size(75, 23);
            this.helpBtn.TabIndex = 10;
            this.helpBtn.Text = "button1";
            this.helpBtn.UseVisualStyleBackColor = true;
            this.helpBtn.Click += new System.EventHandler(this.helpBtn_Click);
            // 
            // OverKillDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(392, 298);
            this.Controls.Add(this.helpBtn);            
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.CButton);
            this.Controls.Add(this.OKButton);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(400, 325);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 325);
            this.Name = "OverKillDialog";
            this.ShowIcon = false;
            this.Text = "OverKillDialog";
            this.Load += new System.EventHandler(this.OverKillDialog_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OverKillDialog_KeyDown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
