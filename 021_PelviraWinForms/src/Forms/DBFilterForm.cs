/*
 * Shows a caller-supplied control, or a new ListBox when none is given, filling a resizable dialog
 * above OK and Cancel buttons. The control must be stored before the layout method runs, because
 * that method anchors, positions and adds it. A RealModify on this form then restores and saves
 * the dialog's size and position under the dialog-defaults data path.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using Pelvira.AplicationServices;

namespace Pelvira.WinForms.Forms
{
  public class DBFilterForm : System.Windows.Forms.Form
  {
    private Button button1;
    private Button button2;
    private RealModify mod;

    // Required designer variable.
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Control m_control;

    public DBFilterForm( Control ctrl )
    {
      m_control = ctrl;
      if ( m_control == null )
        m_control = new ListBox();
      // Required for Windows Form Designer support
      McInitializeComponent();  
      String dataPath = McContext.GetDataPath( McContext.DataPathType.DialogsDefaults );
      mod = new RealModify(dataPath + "\\DBFiltr", this);
    }


    /// <summary>
    /// Taking the control out of Controls before the form is disposed keeps it from being disposed
    /// with the form's children, so the caller can keep using it.
    /// </summary>
    public void RemoveControl()
    {
      Controls.Remove(m_control);
      m_control = null;
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if ( components != null )
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      this.button1 = new System.Windows.Forms.Button();
      this.button2 = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // button1
      // 
      this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.button1.Location = new System.Drawing.Point(419, 282);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(75, 23);
      this.button1.TabIndex = 2;
      this.button1.Text = "Cancel";
      this.button1.UseVisualStyleBackColor = true;
      // 
      // button2
      // 
      this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.button2.Location = new System.Drawing.Point(338, 282);
      this.button2.Name = "button2";
      this.button2.Size = new System.Drawing.Size(75, 23);
      this.button2.TabIndex = 1;
      this.button2.Text = "OK";
      this.button2.UseVisualStyleBackColor = true;
      // 
      // m_Control
      // 
      this.m_control.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_control.Location = new System.Drawing.Point(12, 12);
      this.m_control.Name = "m_control";
      this.m_control.Size = new System.Drawing.Size(482, 264);
      this.m_control.TabIndex = 2;
      // 
      // DBFilterForm
      // 
      this.AcceptButton = this.button2;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.CancelButton = this.button1;
      this.ClientSize = new System.Drawing.Size(506, 317);
      this.Controls.Add(this.m_control);
      this.Controls.Add(this.button2);
      this.Controls.Add(this.button1);
      this.Name = "DBFilterForm";
      this.ShowInTaskbar = false;
      this.Text = "DBFilterForm";
      this.ResumeLayout(false);

    }
    #endregion

    #region Windows Form Designer generated code
    // обертка у core.ComponentResourceManager чтобы грузить ресурсы на нужном языке
    private class McCompResMan : ComponentResourceManager
    {
      public McCompResMan(System.Type t) : base(t)
      {}
      /// <summary>
      /// Ignores the culture argument and applies resources in McContext's culture; any failure is
      /// swallowed, leaving the object's properties unchanged.
      /// </summary>
      public override void  ApplyResources(object value, string objectName, CultureInfo culture)
      {
        //Загрузить ресурсы на нужном языке
        CultureInfo lang = McContext.GetCulture();
        try
        {
          base.ApplyResources(value, objectName, lang);
        }
        catch
        {
        }
      }
    }
    private void McInitializeComponent()
    {
      this.button1 = new System.Windows.Forms.Button();
      this.button2 = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // button1
      // 
      this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.button1.Location = new System.Drawing.Point(419, 282);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(75, 23);
      this.button1.TabIndex = 2;
      this.button1.Text = "Cancel";
      this.button1.UseVisualStyleBackColor = true;
      // 
      // button2
      // 
      this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.button2.Location = new System.Drawing.Point(338, 282);
      this.button2.Name = "button2";
      this.button2.Size = new System.Drawing.Size(75, 23);
      this.button2.TabIndex = 1;
      this.button2.Text = "OK";
      this.button2.UseVisualStyleBackColor = true;
      // 
      // m_Control
      // 
      this.m_control.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_control.Location = new System.Drawing.Point(12, 12);
      this.m_control.Name = "m_control";
      this.m_control.Size = new System.Drawing.Size(482, 264);
      this.m_control.TabIndex = 2;
      // 
      // DBFilterForm
      // 
      this.AcceptButton = this.button2;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.CancelButton = this.button1;
      this.ClientSize = new System.Drawing.Size(506, 317);
      this.Controls.Add(this.m_control);
      this.Controls.Add(this.button2);
      this.Controls.Add(this.button1);
      this.Name = "DBFilterForm";
      this.ShowInTaskbar = false;
      this.Text = "DBFilterForm";
      this.ResumeLayout(false);
    }
    #endregion

  }
}
