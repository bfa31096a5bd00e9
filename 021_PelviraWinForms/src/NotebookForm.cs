/*
 * Hosts a notebook control in a dialog window and passes record selection on to the owner. The
 * window can run modal or modeless. The constructor builds the layout and a RealModify for a
 * NotebookForm path under the common data folder. OnLoad creates the NotebookControl unless
 * GetNotebookTables already did, docks it into the first row of the content panel and subscribes
 * to its ContentToPassFire. A content-pass request or the OK button goes through Accept or
 * RecordSelected. Closing first leaves edit mode, then offers to save unsaved changes; Cancel
 * keeps the form open.
 */
using Pelvira.AplicationServices;
using Pelvira.DataServices;
using Pelvira.WinForms.Controls;
using Pelvira.WinForms.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Pelvira.WinForms
{
    /// <summary>
    /// Форма для просмотра и редактирования записных книжек
    /// </summary>
    public class NotebookForm : Form
    {
        /// <summary>
        /// Created lazily by GetNotebookTables or OnLoad, whichever runs first, and reused after
        /// that.
        /// </summary>
        private NotebookControl _notebookControl;
        protected RealModify _realMod;

        #region Field

        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.Button _HelpNotebookButton;
        public Controls.McStdButton _OKButton;

        private TableLayoutPanel _contentPanel;
        private TableLayoutPanel _bottomPanel;

        private ToolTip _helpToolTip;

        #endregion

        #region Construction/Destruction
        /// <summary>
        /// Инициализация формы
        /// </summary>
        public NotebookForm()
        {
            InitializeComponent();

            string dataPath = McContext.GetDataPath(McContext.DataPathType.CommonIcvdataFolder);
            // The path is joined with a literal backslash, so a data path D gives D\NotebookForm.
            _realMod = new RealModify(dataPath + "\\NotebookForm", this );

            this.Icon = McContext.MainIcon;
            
        }

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        /// <param name="disposing">Освободить управляемые ресурсы</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Events
        /// <summary>
        /// Событие выбора записи
        /// </summary>
        public event EventHandler RecordSelected;
        /// <summary>
        /// Событие выбора записи
        /// </summary>
        protected virtual void OnRecordSelected()
        {
            RaiseRecordSelectedEvent();
        }
        /// <summary>
        /// Вызов события выбора записи
        /// </summary>
        protected void RaiseRecordSelectedEvent()
        {
            // Raising is skipped when there are no subscribers. The handlers and Accept call this
            // method directly, not OnRecordSelected.
            if (RecordSelected != null)
                RecordSelected(this, new EventArgs());
        }
        #endregion

        #region Methods

        /// <summary>
        /// Получить контент записной книжки для передачи
        /// </summary>
        /// <param name="type">Тип возвращаемой записной книжки</param>
        /// <returns>Контент записной книжки для передачи</returns>
        public string GetNotebookContent(NotebookReturnType type)
        {
            // Before OnLoad or GetNotebookTables has created the control there is nothing to pass,
            // so the caller gets null.
            if (_notebookControl == null)
            {
                return null;
            }
            return _notebookControl.GetRecordToPass(type);
        }
        /// <summary>
        /// Получить таблицы текущей записи
        /// </summary>
        /// <returns>Список таблиц текущей записи</returns>
        public List<NotebookTableInfo> GetNotebookTables()
        {
            // Unlike GetNotebookContent, this creates the control on demand, so tables can be read
            // before the form is shown. OnLoad then reuses the same instance.
            if (_notebookControl == null)
            {
                _notebookControl = new NotebookControl();
            }
            return _notebookControl.GetNotebookTables();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Событие загрузки формы
        /// </summary>
        /// <param name="e">Аргумент события</param>
        protected override void OnLoad(EventArgs e)
        {
            // Заполним иконки на кнопках
            _HelpNotebookButton.Image = McContext.CommonImageList[0];

            // Создаем NotebookControl.
            if (_notebookControl == null)
            {
                // Keeps an instance already made by GetNotebookTables instead of replacing it.
                _notebookControl = new NotebookControl();
            }

            // Заполним панель
            _notebookControl.Parent = this;
            _notebookControl.Dock = DockStyle.Fill;
            _notebookControl.Margin = new Padding(0);
            _notebookControl.ContentToPassFire += NotebookControl_ContentToPassFire;
            // Row 0 is the 100% row of the content panel. Row 1 holds the button strip added in
            // InitializeComponent.
            _contentPanel.Controls.Add(_notebookControl, 0, 0);
            _notebookControl.Show();
            // The base call comes last, so Load handlers see the control already placed.
            base.OnLoad(e);
        }
        /// <summary>
        /// Обрабатывает модальность формы и вызывает событие
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void NotebookControl_ContentToPassFire(object sender, EventArgs e)
        {
            // In a modal dialog a pass request also ends the dialog with OK through Accept. When
            // modeless, only RecordSelected is raised and the form stays open.
            if (Modal)
            {
                Accept();
                return;
            }

            RaiseRecordSelectedEvent();
        }
        /// <summary>
        /// Событие закрытия формы
        /// </summary>
        /// <param name="e">Аргумент события</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Проверка на режим редактирования
            if (_notebookControl != null)
            {
                // Edit mode is switched off and EditPage runs before CheckModified, so the check
                // runs with the page out of edit mode.
                if (_notebookControl.EditPageModeOn)
                {
                    _notebookControl.EditPageModeOn = false;
                    _notebookControl.EditPage(null, null);
                }

                if (_notebookControl.CheckModified())
                {
                    DialogResult dialogResult = MessageBox.Show(NetNotebookResources.SaveNotebookChanges,
                        McContext.ApplicationName(McContext.AppNameType.ProductName), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    // Cancel keeps the form open, No closes without saving, and Yes saves and then
                    // closes.
                    if (dialogResult == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                    else if (dialogResult == DialogResult.Yes)
                    {
                        _notebookControl.SaveNotebookChanges();
                    }
                }
            }
            base.OnFormClosing(e);
        }

        #endregion

        #region Event Handlers

        private void Accept()
        {
            // Setting DialogResult on a modal form closes it with that result. A modeless form is
            // closed directly instead, without raising RecordSelected.
            if (Modal)
            {
                RaiseRecordSelectedEvent();
                DialogResult = System.Windows.Forms.DialogResult.OK;
                return;
            }
            Close();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            Accept();
        }

        private void HelpNotebookButton_Click(object sender, EventArgs e)
        {
            McContext.CallHelp("MCS_HELP_TT_LIB");
        }

        #endregion

        #region Designer

        /// <summary>
        /// The bottom strip puts the help button in column 0 and OK in column 2. The 100% middle
        /// column pushes them to opposite edges. Margins come from the shared dialog spacing
        /// values.
        /// </summary>
        private void InitializeComponent()
        {
            int frameSpacing = McSmartDialogControlCenter.DialogFrameSpacing;
            int controlSpacing = McSmartDialogControlCenter.ControlSpacing;
            this.components = new System.ComponentModel.Container();
            this._helpToolTip = new System.Windows.Forms.ToolTip(this.components);
            this._HelpNotebookButton = new System.Windows.Forms.Button();
            this._OKButton = new Controls.McStdButton();
            this._bottomPanel = new System.Windows.Forms.TableLayoutPanel();
            this._bottomPanel.SuspendLayout();
            this._contentPanel = new System.Windows.Forms.TableLayoutPanel();
            this._contentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _HelpNotebookButton
            // 
            this._helpToolTip.SetToolTip(this._HelpNotebookButton, NetNotebookResources.Help);
            this._HelpNotebookButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._HelpNotebookButton.FlatAppearance.BorderSize = 0;
            this._HelpNotebookButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._HelpNotebookButton.Margin = new System.Windows.Forms.Padding(0);
            this._HelpNotebookButton.Name = "_HelpNotebookButton";
            this._HelpNotebookButton.Size = new System.Drawing.Size(23, 22);
            this._HelpNotebookButton.TabIndex = 0;
            this._HelpNotebookButton.UseVisualStyleBackColor = true;
            this._HelpNotebookButton.Click += new System.EventHandler(this.HelpNotebookButton_Click);
            // 
            // _OKButton
            // 
            this._OKButton.AutoSize = true;
            this._OKButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this._OKButton.Margin = new System.Windows.Forms.Padding(0);
            this._OKButton.Name = "_OKButton";
            this._OKButton.TabIndex = 1;
            this._OKButton.Text = NetNotebookResources.OKButton;
            this._OKButton.UseVisualStyleBackColor = true;
            this._OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // _bottomPanel
            // 
            this._bottomPanel.AutoSize = true;
            this._bottomPanel.ColumnCount = 3;
            this._bottomPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._bottomPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._bottomPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._bottomPanel.Controls.Add(this._HelpNotebookButton, 0, 0);
            this._bottomPanel.Controls.Add(this._OKButton, 2, 0);
            this._bottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bottomPanel.Margin = new System.Windows.Forms.Padding(frameSpacing, controlSpacing, frameSpacing, frameSpacing);
            this._bottomPanel.Name = "_bottomPanel";
            this._bottomPanel.RowCount = 1;
            this._bottomPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this._bottomPanel.TabIndex = 0;
            // 
            // _contentPanel
            // 
            this._contentPanel.ColumnCount = 1;
            this._contentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._contentPanel.Controls.Add(this._bottomPanel, 0, 1);
            this._contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contentPanel.Name = "_formContentPanel";
            this._contentPanel.RowCount = 2;
            this._contentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._contentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this._contentPanel.TabIndex = 0;
            // 
            // NotebookForm
            // 
            this.AutoSize = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ClientSize = new System.Drawing.Size(494, 345);
            this.Controls.Add(this._contentPanel);
            this.Name = "NBForm";
            this.ShowInTaskbar = false;
            this.Text = NetNotebookResources.Notebook;
            this._bottomPanel.ResumeLayout(true);
            this._contentPanel.ResumeLayout(true);
            this.ResumeLayout(true);
        }

        #endregion
    }
}
