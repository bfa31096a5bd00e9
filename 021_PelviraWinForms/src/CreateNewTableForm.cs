/*
 * Dialog that asks for a new table's name, row count and column count. On OK it validates both
 * counts and tints each invalid box pink. It closes with DialogResult.OK only when both are valid,
 * after which the caller reads TableName, RowCount and ColumnCount from the public fields.
 */
using System.Windows.Forms;
using Pelvira.WinForms.Properties;
using Pelvira.Text;

namespace Pelvira.WinForms
{
    /// <summary>
    /// Форма создания новой таблицы
    /// </summary>
    public class CreateNewTableForm : Form
    {
      /// <summary>
      /// This is an exclusive upper bound: a count must be below it, so the largest accepted count
      /// is 999.
      /// </summary>
      const int _maxRowCount = 1000;
      const int _maxColumnCount = 1000;

      public bool RowCountCorrect;
      public bool ColumnCountCorrect;
      public int RowCount;
      public int ColumnCount;
      public string TableName;

      private System.ComponentModel.IContainer components = null;
      private Label label1;
      private Label label2;
      private Label label3;
      private TextBox NewTableNameTextBox;
      private TextBox RowCountTextBox;
      private TextBox ColumnCountTextBox;
      public Button OkButton;
      private Button CancelButton;
	  
      /// <summary>
      /// Конструктор
      /// </summary>
      public CreateNewTableForm()
      {
         InitializeComponent();
         TableName = "";
         RowCount = 0;
         ColumnCount = 0;
      }

      /// <summary>
      /// Обработка нажатия кнопки "Ок"
      /// </summary>
      void OKButtonPressed(object sender, System.EventArgs e)
      {
            /* валидация данных*/
            TableName = NewTableNameTextBox.Text;

            string rowCount = RowCountTextBox.Text;
            RowCountCorrect = int.TryParse(rowCount, out RowCount);
            // Accepts 1 to 999, so "5" passes while "0", "1000" and "abc" fail; a failed parse
            // leaves RowCount at 0.
            RowCountCorrect &= (RowCount > 0) && (RowCount < _maxRowCount);
            RowCountTextBox.BackColor = RowCountCorrect ? System.Drawing.Color.White : System.Drawing.Color.Pink;


            string columnCount = ColumnCountTextBox.Text;
            ColumnCountCorrect = int.TryParse(columnCount, out ColumnCount);
            ColumnCountCorrect &= (ColumnCount > 0) && (ColumnCount < _maxColumnCount);
            ColumnCountTextBox.BackColor = ColumnCountCorrect ? System.Drawing.Color.White : System.Drawing.Color.Pink;


            // DialogResult is set on every press, so after one valid press a later invalid press
            // keeps the form open.
            DialogResult = ((RowCountCorrect) && (ColumnCountCorrect)) ? DialogResult.OK : DialogResult.None;


            // Closing only on success keeps the dialog open so the user can correct the pink
            // fields.
            if (DialogResult == DialogResult.OK)
                Close();
        }

      /// <summary>
      /// Обработка нажатия кнопки "Отмена"
      /// </summary>
      void CancelButtonPressed(object sender, System.EventArgs e)
      {
          // The button's DialogResult is set to Cancel in InitializeComponent, so the dialog
          // reports Cancel.
          Close();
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
         this.label1 = new Label();
         this.label2 = new Label();
         this.label3 = new Label();
         this.NewTableNameTextBox = new TextBox();
         this.RowCountTextBox = new TextBox();
         this.ColumnCountTextBox = new TextBox();
         this.OkButton = new Button();
         this.CancelButton = new Button();
         this.SuspendLayout();
         // 
         // label1
         // 
         this.label1.AutoSize = true;
         this.label1.Location = new System.Drawing.Point(13, 24);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(103, 13);
         this.label1.TabIndex = 0;
         this.label1.Text = NetNotebookResources.TableName;
         // 
         // label2
         // 
         this.label2.AutoSize = true;
         this.label2.Location = new System.Drawing.Point(16, 120);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(98, 13);
         this.label2.TabIndex = 1;
         this.label2.Text = NetNotebookResources.RowCount;
         // 
         // label3
         // 
         this.label3.AutoSize = true;
         this.label3.Location = new System.Drawing.Point(16, 157);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(116, 13);
         this.label3.TabIndex = 2;
         this.label3.Text = NetNotebookResources.ColumnCount;
         // 
         // NewTableNameTextBox
         // 
         this.NewTableNameTextBox.Location = new System.Drawing.Point(16, 52);
         this.NewTableNameTextBox.Name = "NewTableNameTextBox";
         this.NewTableNameTextBox.Size = new System.Drawing.Size(164, 20);
         this.NewTableNameTextBox.TabIndex = 3;
         // 
         // RowCountTextBox
         // 
         this.RowCountTextBox.Location = new System.Drawing.Point(142, 117);
         this.RowCountTextBox.Name = "RowCountTextBox";
         this.RowCountTextBox.Size = new System.Drawing.Size(38, 20);
         this.RowCountTextBox.TabIndex = 4;
         // 
         // ColumnCountTextBox
         // 
         this.ColumnCountTextBox.Location = new System.Drawing.Point(142, 157);
         this.ColumnCountTextBox.Name = "ColumnCountTextBox";
         this.ColumnCountTextBox.Size = new System.Drawing.Size(38, 20);
         this.ColumnCountTextBox.TabIndex = 5;
         // 
         // OkButton
         // 
         this.OkButton.Location = new System.Drawing.Point(19, 187);
         this.OkButton.Name = "OkButton";
         this.OkButton.Size = new System.Drawing.Size(56, 23);
         this.OkButton.TabIndex = 6;
         this.OkButton.Text = NetNotebookResources.OKButton;
         this.OkButton.UseVisualStyleBackColor = true;
         this.OkButton.Click += new System.EventHandler(this.OKButtonPressed);
         // 
         // CancelButton
         // 
         this.CancelButton.Location = new System.Drawing.Point(105, 187);
         this.CancelButton.Name = "CancelButton";
         this.CancelButton.Size = new System.Drawing.Size(75, 23);
         this.CancelButton.TabIndex = 7;
         this.CancelButton.Text = NetNotebookResources.Cancel;
         this.CancelButton.UseVisualStyleBackColor = true;
         this.CancelButton.Click += new System.EventHandler(this.CancelButtonPressed);
         this.CancelButton.DialogResult = DialogResult.Cancel;
         // 
         // CreateNewTableForm
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.Font;
         this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this.ClientSize = new System.Drawing.Size(202, 221);
         this.Controls.Add(this.CancelButton);
         this.Controls.Add(this.OkButton);
         this.Controls.Add(this.ColumnCountTextBox);
         this.Controls.Add(this.RowCountTextBox);
         this.Controls.Add(this.NewTableNameTextBox);
         this.Controls.Add(this.label3);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.label1);
         this.Name = "CreateNewTableForm";
         this.Text = NetNotebookResources.TableCreation;
         this.ResumeLayout(false);
         this.PerformLayout();
      }
   }

}
