/*
 * A dialog that collects a fraction's numerator and denominator as raw text, plus a flag for
 * drawing the dividing bar. The OK button closes it with DialogResult.OK, after which the caller
 * reads Numerator, Denominator and IsSplitterDisplayed. Captions come from NetNotebookResources.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace Pelvira.WinForms.Forms
{
	/// <summary>
  /// Диалоговое окно для ввода параметров дроби: числителя, знаменателя,
  /// и состояния флага, указывающего, нужно ли отображать в дроби разделительную черту
  /// </summary>
  public class FractionForm : System.Windows.Forms.Form
  {
    private System.ComponentModel.IContainer components;

    public TextBox _numeratorTextBox;

    public TextBox _denominatorTextBox;

    public Button _oKButton;

    private CheckBox cbDisplaySplitter;

    private Label lDisplaySplitter;

    public Boolean IsSplitterDisplayed
    {
      get
      {
        // Falls back to true if the checkbox has not been created, which matches the checkbox's
        // initial checked state.
        if( cbDisplaySplitter == null)
          return true;

        return cbDisplaySplitter.Checked;
      }
    }

    public string Numerator
    {
      get
      {
        // Returned without validation, so it may be empty or non-numeric.
        return _numeratorTextBox.Text;
      }
    }

    public string Denominator
    {
      get
      {
        return _denominatorTextBox.Text;
      }
    }

    public FractionForm()
    {
      InitializeComponent();
      // Set after InitializeComponent so the dialog centers over its owner when shown modally.
      StartPosition = FormStartPosition.CenterParent;
    }
    /// <summary>
    /// Освобождение занятых ресурсов.
    /// </summary>
    protected override void Dispose( bool disposing)
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Обязательный метод для поддержки конструктора. Не изменяйте содержимое этого метода
    /// с помощью редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
      this._numeratorTextBox = new System.Windows.Forms.TextBox();
      this._denominatorTextBox = new System.Windows.Forms.TextBox();
      this._oKButton = new System.Windows.Forms.Button();
      this.cbDisplaySplitter = new System.Windows.Forms.CheckBox();
      this.lDisplaySplitter = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // NumeratorTextBox
      // 
      this._numeratorTextBox.Location = new System.Drawing.Point(12, 13);
      this._numeratorTextBox.Name = "NumeratorTextBox";
      this._numeratorTextBox.Size = new System.Drawing.Size(171, 20);
      this._numeratorTextBox.TabIndex = 0;
      // 
      // DenominatorTextBox
      // 
      this._denominatorTextBox.Location = new System.Drawing.Point(13, 40);
      this._denominatorTextBox.Name = "DenominatorTextBox";
      this._denominatorTextBox.Size = new System.Drawing.Size(170, 20);
      this._denominatorTextBox.TabIndex = 1;
      // 
      // OKButton
      // 
      this._oKButton.Location = new System.Drawing.Point(145, 91);
      this._oKButton.Name = "OKButton";
      this._oKButton.Size = new System.Drawing.Size(38, 23);
      this._oKButton.TabIndex = 2;
      this._oKButton.Text = Pelvira.WinForms.Properties.NetNotebookResources.OKButton;
      this._oKButton.UseVisualStyleBackColor = true;
      this._oKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      // 
      // cbDisplaySplitter
      // 
      this.cbDisplaySplitter.AutoSize = true;
      this.cbDisplaySplitter.Location = new System.Drawing.Point(13, 67);
      this.cbDisplaySplitter.Size = new System.Drawing.Size(15, 14);
      this.cbDisplaySplitter.TabIndex = 3;
      this.cbDisplaySplitter.UseVisualStyleBackColor = true;
      this.cbDisplaySplitter.Checked = true;
      // 
      // lDisplaySplitter
      // 
      this.lDisplaySplitter.AutoSize = true;
      this.lDisplaySplitter.Location = new System.Drawing.Point(34, 68);
      this.lDisplaySplitter.Size = new System.Drawing.Size(145, 13);
      this.lDisplaySplitter.TabIndex = 4;
      this.lDisplaySplitter.Text = Pelvira.WinForms.Properties.NetNotebookResources.DisplayFractionTrait;
      // 
      // FractionForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.ClientSize = new System.Drawing.Size(195, 120);
      this.Controls.Add(this.lDisplaySplitter);
      this.Controls.Add(this.cbDisplaySplitter);
      this.Controls.Add(this._oKButton);
      this.Controls.Add(this._denominatorTextBox);
      this.Controls.Add(this._numeratorTextBox);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "FractionForm";
      this.Text = Pelvira.WinForms.Properties.NetNotebookResources.Fraction;
      this.ResumeLayout(false);
      this.PerformLayout();
      
    }
    #endregion
  }
}
