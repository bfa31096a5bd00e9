using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.WinForms.Properties;
using System.Windows.Forms;

namespace Pelvira.WinForms
{
    partial class NotebookToolBar
    {

        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            LoadFromFileButton = new System.Windows.Forms.ToolStripButton();
            SaveToFileButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            AddSectionButton = new System.Windows.Forms.ToolStripButton();
            AddPageButton = new System.Windows.Forms.ToolStripButton();
            InsertTableButton = new System.Windows.Forms.ToolStripButton();
            DeleteElemButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            EditPageButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            PassDataButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            SearchTextBox = new System.Windows.Forms.ToolStripTextBox();
            SearchButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            AddTableRowButton = new System.Windows.Forms.ToolStripButton();
            DeleteTableRowButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            AddTableColumnButton = new System.Windows.Forms.ToolStripButton();
            DeleteTableColumnButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            RenameTableColumnButton = new System.Windows.Forms.ToolStripButton();
            AddPointButton = new System.Windows.Forms.ToolStripButton();
            DeletePointButton = new System.Windows.Forms.ToolStripButton();
            SuperscriptButton = new System.Windows.Forms.ToolStripButton();
            SubscriptButton = new System.Windows.Forms.ToolStripButton();
            FractionButton = new System.Windows.Forms.ToolStripButton();
            MaterialButton = new System.Windows.Forms.ToolStripButton();
            ToleranceButton = new System.Windows.Forms.ToolStripButton();
            SpecSymbolButton = new System.Windows.Forms.ToolStripButton();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { LoadFromFileButton, SaveToFileButton, toolStripSeparator1, AddSectionButton, AddPageButton, InsertTableButton, DeleteElemButton, toolStripSeparator2, EditPageButton, toolStripSeparator3, PassDataButton, toolStripSeparator7, SearchTextBox, SearchButton, toolStripSeparator4, AddPointButton, DeletePointButton, AddTableRowButton, DeleteTableRowButton, toolStripSeparator5, SubscriptButton, SuperscriptButton, FractionButton, MaterialButton, ToleranceButton, SpecSymbolButton, AddTableColumnButton, DeleteTableColumnButton, toolStripSeparator6, RenameTableColumnButton });
            toolStrip1.Location = new System.Drawing.Point(0, 27);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new System.Drawing.Size(411, 25);
            toolStrip1.TabIndex = 0;
            toolStrip1.Text = "toolStrip1";
            // 
            // LoadFromFileButton
            // 
            LoadFromFileButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            LoadFromFileButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            LoadFromFileButton.Name = "LoadFromFileButton";
            LoadFromFileButton.Size = new System.Drawing.Size(23, 22);
            LoadFromFileButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.FileOpen;
            // 
            // SaveToFileButton
            // 
            SaveToFileButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            SaveToFileButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            SaveToFileButton.Name = "SaveToFileButton";
            SaveToFileButton.Size = new System.Drawing.Size(23, 22);
            SaveToFileButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.FileSave;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // AddSectionButton
            // 
            AddSectionButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            AddSectionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            AddSectionButton.Name = "AddSectionButton";
            AddSectionButton.Size = new System.Drawing.Size(23, 22);
            AddSectionButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.AddBook;
            // 
            // AddPageButton
            // 
            AddPageButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            AddPageButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            AddPageButton.Name = "AddPageButton";
            AddPageButton.Size = new System.Drawing.Size(23, 22);
            AddPageButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.AddPage;
            // 
            // InsertTableButton
            // 
            InsertTableButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            InsertTableButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            InsertTableButton.Name = "InsertTableButton";
            InsertTableButton.Size = new System.Drawing.Size(23, 22);
            InsertTableButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.AddTable;
            // 
            // DeleteElemButton
            // 
            DeleteElemButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            DeleteElemButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            DeleteElemButton.Name = "DeleteElemButton";
            DeleteElemButton.Size = new System.Drawing.Size(23, 22);
            DeleteElemButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.DeleteTreeElement;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // EditPageButton
            // 
            EditPageButton.CheckOnClick = true;
            EditPageButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            EditPageButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            EditPageButton.Name = "EditPageButton";
            EditPageButton.Size = new System.Drawing.Size(23, 22);
            EditPageButton.Text = "toolStripButton1";
            EditPageButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.EditPage;
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // SearchTextBox
            // 
            SearchTextBox.Name = "SearchTextBox";
            SearchTextBox.Size = new System.Drawing.Size(100, 25);
            // 
            // SearchButton
            // 
            SearchButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            SearchButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            SearchButton.Name = "SearchButton";
            SearchButton.Size = new System.Drawing.Size(23, 22);
            SearchButton.Text = "toolStripButton1";
            SearchButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.Search;
            // 
            // PassDataButton
            // 
            PassDataButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            PassDataButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            PassDataButton.Size = new System.Drawing.Size(23, 22);
            PassDataButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.PassNotebookData;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            toolStripSeparator4.Visible = false;
            // 
            // AddTableRowButton
            // 
            AddTableRowButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            AddTableRowButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            AddTableRowButton.Name = "AddTableRowButton";
            AddTableRowButton.Size = new System.Drawing.Size(23, 22);
            AddTableRowButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.AddTableRow;
            // 
            // DeleteTableRowButton
            // 
            DeleteTableRowButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            DeleteTableRowButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            DeleteTableRowButton.Name = "DeleteTableRowButton";
            DeleteTableRowButton.Size = new System.Drawing.Size(23, 22);
            DeleteTableRowButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.DeleteTableRow;
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            toolStripSeparator5.Visible = false;
            // 
            // AddTableColumnButton
            // 
            AddTableColumnButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            AddTableColumnButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            AddTableColumnButton.Name = "AddTableColumnButton";
            AddTableColumnButton.Size = new System.Drawing.Size(23, 4);
            AddTableColumnButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.AddTableColumn;
            // 
            // DeleteTableColumnButton
            // 
            DeleteTableColumnButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            DeleteTableColumnButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            DeleteTableColumnButton.Name = "DeleteTableColumnButton";
            DeleteTableColumnButton.Size = new System.Drawing.Size(23, 4);
            DeleteTableColumnButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.DeleteTableColumn;
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            toolStripSeparator6.Visible = false;
            // 
            // AddPointButton
            // 
            AddPointButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            AddPointButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            AddPointButton.Name = "AddPointButton";
            AddPointButton.Size = new System.Drawing.Size(23, 4);
            AddPointButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.AddParagraph;
            // 
            // DeletePointButton
            // 
            DeletePointButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            DeletePointButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            DeletePointButton.Name = "DeletePointButton";
            DeletePointButton.Size = new System.Drawing.Size(23, 4);
            DeletePointButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.DeleteParagraph;
            // 
            // SubscriptButton
            // 
            SubscriptButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            SubscriptButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            SubscriptButton.Name = "SubscriptButton";
            SubscriptButton.Size = new System.Drawing.Size(23, 4);
            SubscriptButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.Subscript;
            // 
            // SuperscriptButton
            // 
            SuperscriptButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            SuperscriptButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            SuperscriptButton.Name = "SuperscriptButton";
            SuperscriptButton.Size = new System.Drawing.Size(23, 4);
            SuperscriptButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.Superscript;
            // 
            // FractionButton
            // 
            FractionButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            FractionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            FractionButton.Name = "FractionButton";
            FractionButton.Size = new System.Drawing.Size(23, 4);
            FractionButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.Fraction;
            // 
            // MaterialButton
            // 
            MaterialButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            MaterialButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            MaterialButton.Name = "MaterialButton";
            MaterialButton.Size = new System.Drawing.Size(23, 4);
            MaterialButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.InsertMaterial;
            // 
            // ToleranceButton
            // 
            ToleranceButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            ToleranceButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            ToleranceButton.Name = "TolearnceButton";
            ToleranceButton.Size = new System.Drawing.Size(23, 4);
            ToleranceButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.InsertTolerance;
            // 
            // SpecSymbolButton
            // 
            SpecSymbolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            SpecSymbolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            SpecSymbolButton.Name = "SpecSymbolButton";
            SpecSymbolButton.Size = new System.Drawing.Size(23, 4);
            SpecSymbolButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.InsertSpecSymbol;
            // 
            // RenameTableColumnButton
            // 
            RenameTableColumnButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            RenameTableColumnButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            RenameTableColumnButton.Name = "RenameTableColumnButton";
            RenameTableColumnButton.Size = new System.Drawing.Size(23, 4);
            RenameTableColumnButton.ToolTipText = Pelvira.WinForms.Properties.NetNotebookResources.RenameTableColumn;
            // 
            // UserControl 
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(toolStrip1);
            Name = "NotebookToolBar";
            Size = new System.Drawing.Size(411, 30);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private ToolStrip toolStrip1;
        public ToolStripButton LoadFromFileButton;
        public ToolStripButton SaveToFileButton;
        private ToolStripSeparator toolStripSeparator1;
        public ToolStripButton AddSectionButton;
        public ToolStripButton AddPageButton;
        public ToolStripButton InsertTableButton;
        public ToolStripButton DeleteElemButton;
        private ToolStripSeparator toolStripSeparator2;
        public ToolStripButton EditPageButton;
        private ToolStripSeparator toolStripSeparator3;
        public ToolStripButton PassDataButton;
        public ToolStripSeparator toolStripSeparator7;
        public ToolStripTextBox SearchTextBox;
        public ToolStripButton SearchButton;
        public ToolStripSeparator toolStripSeparator4;
        public ToolStripButton AddTableRowButton;
        public ToolStripButton DeleteTableRowButton;
        public ToolStripSeparator toolStripSeparator5;
        public ToolStripButton AddTableColumnButton;
        public ToolStripButton DeleteTableColumnButton;
        public ToolStripSeparator toolStripSeparator6;
        public ToolStripButton RenameTableColumnButton;
        public ToolStripButton AddPointButton;
        public ToolStripButton DeletePointButton;
        public ToolStripButton SuperscriptButton;
        public ToolStripButton SubscriptButton;
        public ToolStripButton FractionButton;
        public ToolStripButton MaterialButton;
        public ToolStripButton ToleranceButton;
        public ToolStripButton SpecSymbolButton;
    }
}
