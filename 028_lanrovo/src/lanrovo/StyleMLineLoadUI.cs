/*
 * Lets the user pick a multiline style file, lists the style names it holds and imports the chosen
 * style into the active drawing. On load the form reads the start file from the shared
 * StyleMLineCom fields and parses it line by line into the list box. Choosing a new file refills
 * the list and writes the chosen path back to those fields. Continue passes the selected name and
 * the remembered path to StyleMLine.DbImportStyleMLineFile, may update CMLSTYLE, and then asks the
 * parent StyleMLineUI form to refresh its style list.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

namespace lanrovo
{
    /// <summary>
    /// Dialog tied to one parent StyleMLineUI and to the document that was active when it was
    /// built. Its controls are stored through properties whose setters move click handlers, so each
    /// handler follows whatever control is assigned.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    internal class StyleMLineLoadUI : System.Windows.Forms.Form
    {

        // Форма переопределяет dispose для очистки списка компонентов.
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Only the components in the container are disposed here, and the tooltip is the one
            // added to it. base.Dispose in the finally block still runs if that call throws.
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Является обязательной для конструктора форм Windows Forms
        private System.ComponentModel.IContainer components;

        // Примечание: следующая процедура является обязательной для конструктора форм Windows Forms
        // Для ее изменения используйте конструктор форм Windows Form.  
        // Не изменяйте ее в редакторе исходного кода.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleMLineLoadUI));
            btFile = new System.Windows.Forms.Button();
            btReferenceLoad = new System.Windows.Forms.Button();
            btRepealLoad = new System.Windows.Forms.Button();
            btContinue = new System.Windows.Forms.Button();
            labFileStyleMLine = new System.Windows.Forms.Label();
            labArchivMLineStyle = new System.Windows.Forms.Label();
            OpenFileDlg = new System.Windows.Forms.OpenFileDialog();
            ToolTip1 = new System.Windows.Forms.ToolTip(components);
            lbNameMLineStyle = new System.Windows.Forms.ListBox();
            SuspendLayout();
            // 
            // btFile
            // 
            btFile.AccessibleDescription = null;
            btFile.AccessibleName = null;
            resources.ApplyResources(btFile, "btFile");
            btFile.BackgroundImage = null;
            btFile.Font = null;
            btFile.ForeColor = System.Drawing.SystemColors.ControlText;
            btFile.Name = "btFile";
            ToolTip1.SetToolTip(btFile, resources.GetString("btFile.ToolTip"));
            btFile.UseVisualStyleBackColor = true;
            // 
            // btReferenceLoad
            // 
            btReferenceLoad.AccessibleDescription = null;
            btReferenceLoad.AccessibleName = null;
            resources.ApplyResources(btReferenceLoad, "btReferenceLoad");
            btReferenceLoad.BackgroundImage = null;
            btReferenceLoad.Font = null;
            btReferenceLoad.ForeColor = System.Drawing.SystemColors.ControlText;
            btReferenceLoad.Name = "btReferenceLoad";
            ToolTip1.SetToolTip(btReferenceLoad, resources.GetString("btReferenceLoad.ToolTip"));
            btReferenceLoad.UseVisualStyleBackColor = true;
            // 
            // btRepealLoad
            // 
            btRepealLoad.AccessibleDescription = null;
            btRepealLoad.AccessibleName = null;
            resources.ApplyResources(btRepealLoad, "btRepealLoad");
            btRepealLoad.BackgroundImage = null;
            btRepealLoad.Font = null;
            btRepealLoad.ForeColor = System.Drawing.SystemColors.ControlText;
            btRepealLoad.Name = "btRepealLoad";
            ToolTip1.SetToolTip(btRepealLoad, resources.GetString("btRepealLoad.ToolTip"));
            btRepealLoad.UseVisualStyleBackColor = true;
            // 
            // btContinue
            // 
            btContinue.AccessibleDescription = null;
            btContinue.AccessibleName = null;
            resources.ApplyResources(btContinue, "btContinue");
            btContinue.BackgroundImage = null;
            btContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
            btContinue.Font = null;
            btContinue.ForeColor = System.Drawing.SystemColors.ControlText;
            btContinue.Name = "btContinue";
            ToolTip1.SetToolTip(btContinue, resources.GetString("btContinue.ToolTip"));
            btContinue.UseVisualStyleBackColor = true;
            // 
            // labFileStyleMLine
            // 
            labFileStyleMLine.AccessibleDescription = null;
            labFileStyleMLine.AccessibleName = null;
            resources.ApplyResources(labFileStyleMLine, "labFileStyleMLine");
            labFileStyleMLine.BackColor = System.Drawing.SystemColors.Control;
            labFileStyleMLine.Name = "labFileStyleMLine";
            ToolTip1.SetToolTip(labFileStyleMLine, resources.GetString("labFileStyleMLine.ToolTip"));
            // 
            // labArchivMLineStyle
            // 
            labArchivMLineStyle.AccessibleDescription = null;
            labArchivMLineStyle.AccessibleName = null;
            resources.ApplyResources(labArchivMLineStyle, "labArchivMLineStyle");
            labArchivMLineStyle.BackColor = System.Drawing.SystemColors.Control;
            labArchivMLineStyle.Name = "labArchivMLineStyle";
            ToolTip1.SetToolTip(labArchivMLineStyle, resources.GetString("labArchivMLineStyle.ToolTip"));
            // 
            // OpenFileDlg
            // 
            OpenFileDlg.FileName = "OpenFileDialog1";
            resources.ApplyResources(OpenFileDlg, "OpenFileDlg");
            // 
            // ToolTip1
            // 
            ToolTip1.IsBalloon = true;
            // 
            // lbNameMLineStyle
            // 
            lbNameMLineStyle.AccessibleDescription = null;
            lbNameMLineStyle.AccessibleName = null;
            resources.ApplyResources(lbNameMLineStyle, "lbNameMLineStyle");
            lbNameMLineStyle.BackgroundImage = null;
            lbNameMLineStyle.Font = null;
            lbNameMLineStyle.FormattingEnabled = true;
            lbNameMLineStyle.Name = "lbNameMLineStyle";
            ToolTip1.SetToolTip(lbNameMLineStyle, resources.GetString("lbNameMLineStyle.ToolTip"));
            // 
            // StyleMLineLoadUI
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackgroundImage = null;
            Controls.Add(btFile);
            Controls.Add(btReferenceLoad);
            Controls.Add(btRepealLoad);
            Controls.Add(btContinue);
            Controls.Add(labFileStyleMLine);
            Controls.Add(labArchivMLineStyle);
            Controls.Add(lbNameMLineStyle);
            Font = null;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Icon = null;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "StyleMLineLoadUI";
            ShowInTaskbar = false;
            ToolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Setter in the VB WithEvents style: it unhooks btFile_Click from the old button and hooks
        /// it to the new one, so the assignment in InitializeComponent is what connects the
        /// handler.
        /// </summary>
        internal virtual Button btFile
        {
            get
            {
                return _btFile;
            }

            // Synchronized locks the instance while the handler moves, so two assignments cannot
            // interleave the unhook and hook steps.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btFile_Click = new EventHandler(btFile_Click);
                var tempButton = _btFile;
                if (tempButton != null)
                {
                    // A new delegate to the same method on the same instance compares equal to the
                    // earlier one, so -= removes the handler added before.
                    tempButton.Click -= withEventsField__btFile_Click;
                }
                _btFile = value;
                tempButton = _btFile;
                if (tempButton != null)
                {
                    tempButton.Click += withEventsField__btFile_Click;
                }
            }
        }
        private Button _btFile;
        /// <summary>
        /// This button gets no click handler; its setter only stores the control.
        /// </summary>
        internal virtual Button btReferenceLoad
        {
            get
            {
                return _btReferenceLoad;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _btReferenceLoad = value;
            }
        }
        private Button _btReferenceLoad;
        internal virtual Button btRepealLoad
        {
            get
            {
                return _btRepealLoad;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btRepealLoad_Click = new EventHandler(btRepealLoad_Click);
                var tempButton = _btRepealLoad;
                if (tempButton != null)
                {
                    tempButton.Click -= withEventsField__btRepealLoad_Click;
                }
                _btRepealLoad = value;
                tempButton = _btRepealLoad;
                if (tempButton != null)
                {
                    tempButton.Click += withEventsField__btRepealLoad_Click;
                }
            }
        }
        private Button _btRepealLoad;
        internal virtual Button btContinue
        {
            get
            {
                return _btContinue;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The button also carries DialogResult.OK, set in InitializeComponent. When the
                // form is shown with ShowDialog, the click ends the dialog after this handler has
                // run.
                var withEventsField__btContinue_Click = new EventHandler(btContinue_Click);
                var tempButton = _btContinue;
                if (tempButton != null)
                {
                    tempButton.Click -= withEventsField__btContinue_Click;
                }
                _btContinue = value;
                tempButton = _btContinue;
                if (tempButton != null)
                {
                    tempButton.Click += withEventsField__btContinue_Click;
                }
            }
        }
        private Button _btContinue;
        internal virtual Label labFileStyleMLine
        {
            get
            {
                return _labFileStyleMLine;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _labFileStyleMLine = value;
            }
        }
        private Label _labFileStyleMLine;
        internal virtual Label labArchivMLineStyle
        {
            get
            {
                return _labArchivMLineStyle;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _labArchivMLineStyle = value;
            }
        }
        private Label _labArchivMLineStyle;
        internal virtual ToolTip ToolTip1
        {
            get
            {
                return _ToolTip1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolTip1 = value;
            }
        }
        private ToolTip _ToolTip1;
        internal virtual OpenFileDialog OpenFileDlg
        {
            get
            {
                return _OpenFileDlg;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _OpenFileDlg = value;
            }
        }
        private OpenFileDialog _OpenFileDlg;
        internal virtual ListBox lbNameMLineStyle
        {
            get
            {
                return _lbNameMLineStyle;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same unhook-then-hook pattern as the buttons, wiring lbNameMLineStyle_Click,
                // which decides whether Continue is enabled.
                var withEventsField__lbNameMLineStyle_Click = new EventHandler(lbNameMLineStyle_Click);
                var tempListBox = _lbNameMLineStyle;
                if (tempListBox is object)
                {
                    tempListBox.Click -= withEventsField__lbNameMLineStyle_Click;
                }
                _lbNameMLineStyle = value;
                tempListBox = _lbNameMLineStyle;
                if (tempListBox is object)
                {
                    tempListBox.Click += withEventsField__lbNameMLineStyle_Click;
                }
            }
        }
        private ListBox _lbNameMLineStyle;

        /// <summary>
        /// Load and KeyDown are hooked before InitializeComponent. The active document, its
        /// database and its editor are read once here, so a later document switch does not change
        /// them. With no active document curDoc is null and the next line throws.
        /// </summary>
        internal StyleMLineLoadUI(StyleMLineUI p)
        {
            Load += StyleMLineLoadUI_Load;
            KeyDown += StyleMLineLoadUI_KeyDown;
            curDoc = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            curDb = curDoc.Database;
            ed = curDoc.Editor;
            // Вызов метода является обязательным для конструктора форм Windows Forms
            InitializeComponent();
            // frmParent is only used after Continue, to make the parent refresh its list.
            frmParent = p;
        }
        private StyleMLineUI frmParent;
        private string selectFileName;
        private HostMgd.ApplicationServices.Document curDoc;
        private Teigha.DatabaseServices.Database curDb;
        private HostMgd.EditorInput.Editor ed;

        private void StyleMLineLoadUI_Load(object sender, EventArgs e)
        {
            Text = My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineLoadUI_Text;
            ToolTip1.SetToolTip(labArchivMLineStyle, My.StyleMLine.Resources.StyleMLine_Resources.labArchivMLineStyle_ToolTip);
            btFile.Text = My.StyleMLine.Resources.StyleMLine_Resources.btFile_Text;
            btContinue.Text = My.StyleMLine.Resources.StyleMLine_Resources.btContinue_Text;
            btRepealLoad.Text = My.StyleMLine.Resources.StyleMLine_Resources.btRepealLoad_Text;
            btReferenceLoad.Text = My.StyleMLine.Resources.StyleMLine_Resources.btReferenceLoad_Text;
            // The label shows the remembered file while the list is filled from
            // pathFileMLineStyle. btFile_Click sets both fields to the same full path.
            labFileStyleMLine.Text = StyleMLineCom.fileMLineStyle;
            labArchivMLineStyle.Text = "";
            btContinue.Enabled = false;
            // Заполнить lbNameMLineStyle именами стилей мультилиний из файла
            lbNameMLineStyle.Items.Clear();
            // FillingListMLStyles only adds items and never selects one. After a fresh fill
            // SelectedIndex is -1, so Continue stays disabled until the user clicks a name.
            FillingListMLStyles(StyleMLineCom.pathFileMLineStyle);
            // Определить состояние кнопки btContinue
            if (lbNameMLineStyle.SelectedIndex > -1)
            {
                btContinue.Enabled = true;
                // NotifyDefault(true) draws the button as the default button of the form.
                btContinue.NotifyDefault(true);
            }
            else
            {
                btContinue.Enabled = false;
            }

            labFileStyleMLine.Focus();
        }
        private void FillingListMLStyles(string fileName)
        {
            long countRecord = 0L;
            string CurrString;
            int SwitchLine = 0;
            long qtyMLStyles = 0L;
            string curNameMLStyle = "";
            // For a missing file only a warning is shown and the list keeps its current items.
            if (File.Exists(fileName))
            {
                try
                {
                    lbNameMLineStyle.Items.Clear();
                    // Открываем файл 
                    using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // Text is decoded with the code page named in the localization resources.
                        var Enc = Encoding.GetEncoding(My.StyleMLine.Resources.StyleMLine_Resources.Code_page_for_the_localization);
                        using (var fch = new StreamReader(fs, Enc))
                        {
                            while (!fch.EndOfStream)
                            {
                                // countRecord is the 1-based number of the line being read and is
                                // also the line reported in the error messages. checked makes an
                                // overflow throw instead of wrapping.
                                countRecord = checked(countRecord + 1L);
                                CurrString = fch.ReadLine();
                                if (SwitchLine == 0)
                                {
                                    if (countRecord == 1L & Conversions.ToBoolean(Strings.Trim(Conversions.ToString(Operators.CompareString(Strings.UCase(CurrString), "MLSTYLE", false) == 0))))
                                    {
                                        SwitchLine = 1;
                                    }
                                    else
                                    {
                                        // After a rejected header the list stays empty, because it
                                        // was cleared above, and the count label is not updated.
                                        MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.FillingListMLStyles_Notice_1 + fileName + "\r" + My.StyleMLine.Resources.StyleMLine_Resources.FillingListMLStyles_Notice_2, My.StyleMLine.Resources.StyleMLine_Resources.Notice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        // Закрываем файловый поток
                                        fch.Close();
                                        // Выход
                                        return;
                                    }
                                }
                                else if (SwitchLine == 1 && countRecord % 2L == 0L && Operators.CompareString(CurrString, "2", false) == 0)
                                {
                                    // After the one-line header, even lines are read as codes and
                                    // odd lines as values. Only an even line whose exact text is 2
                                    // marks the next line as a style name, so " 2" or a 2 on an
                                    // odd line is ignored.
                                    SwitchLine = 2;
                                }
                                else if (SwitchLine == 2)
                                {
                                    // The name line is trimmed and listed in file order; a name
                                    // that appears twice in the file is listed twice.
                                    curNameMLStyle = Strings.Trim(CurrString);
                                    // A transaction is started and disposed for each name. Nothing
                                    // is written, because it is never committed.
                                    using (var tr = curDb.TransactionManager.StartTransaction())
                                    {
                                        var dictMLStyle = (Teigha.DatabaseServices.DBDictionary)tr.GetObject(curDb.MLStyleDictionaryId, Teigha.DatabaseServices.OpenMode.ForRead);
                                        lbNameMLineStyle.Items.Add(curNameMLStyle);
                                        qtyMLStyles = checked(qtyMLStyles + 1L);
                                    }

                                    // Going back to state 1 makes the search for the next name
                                    // code start on the line after the name.
                                    SwitchLine = 1;
                                }
                            }

                            // Закрываем файловый поток
                            fch.Close();
                        }
                        // Закрываем файл
                        fs.Close();
                    }
                    // The count is shown only when the whole file was read without an exception.
                    labArchivMLineStyle.Text = Conversions.ToString(qtyMLStyles);
                }
                catch (Teigha.Runtime.Exception ex)
                {
                    // Teigha errors are recorded in the VB project error state and then cleared.
                    // Names listed before the error stay in the list, and the label keeps its
                    // earlier text.
                    ProjectData.SetProjectError(ex);
                    MessageBox.Show(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.FillingListMLStyles_Handling_Exceptions, countRecord, fileName), My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ProjectData.ClearProjectError();
                }
                catch (IOException ex)
                {
                    // IO errors get the same message plus the system text. Other exception types
                    // are not caught here.
                    MessageBox.Show(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.FillingListMLStyles_Handling_Exceptions, countRecord, fileName) + "\r" + ex.Message, My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Если отсутствует - выдать сообщение об его отсутствии
            else
            {
                // The format argument is the file name that was not found.
                MessageBox.Show(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.FillingListMLStyles_Notice, fileName), My.StyleMLine.Resources.StyleMLine_Resources.Notice, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Closes without importing and without asking the parent to refresh.
        /// </summary>
        private void btRepealLoad_Click(object sender, EventArgs e)
        {
            // Закрыть форму
            Close();
        }
        private void btFile_Click(object sender, EventArgs e)
        {
            // Only .mln files are offered in the dialog.
            OpenFileDlg.Filter = "*.mln|*.mln";
            OpenFileDlg.InitialDirectory = StyleMLineCom.pathFileMLineStyle;
            OpenFileDlg.RestoreDirectory = true;
            OpenFileDlg.Title = My.StyleMLine.Resources.StyleMLine_Resources.btFile_Click_OpenFileDlg_Title;
            // The dialog opens on the last remembered file. Cancel leaves the list and the
            // remembered file as they are.
            OpenFileDlg.FileName = StyleMLineCom.fileMLineStyle;
            // Cancel leaves the list, the labels and the shared fields unchanged.
            if (OpenFileDlg.ShowDialog() != DialogResult.OK)
                return;
            // Извлечение пути к выбранному файлу стилей мультилиний
            selectFileName = OpenFileDlg.FileName;
            // Заполнить lbNameMLineStyle именами стилей мультилиний
            FillingListMLStyles(selectFileName);
            // Отобразить выбранный файл стилей мультилиний
            labFileStyleMLine.Text = selectFileName;
            // Запомнить выбранный файл стилей мультилиний
            StyleMLineCom.pathFileMLineStyle = selectFileName;
            // Both shared fields receive the full path, even if the header was rejected or reading
            // failed, because FillingListMLStyles reports no result.
            StyleMLineCom.fileMLineStyle = StyleMLineCom.pathFileMLineStyle;
        }
        /// <summary>
        /// Imports the name in lbNameMLineStyle.Text from pathFileMLineStyle, the same file the
        /// list was filled from. Success and failure both end by closing the form and refreshing
        /// the parent.
        /// </summary>
        private void btContinue_Click(object sender, EventArgs e)
        {
            var newStyleMTL = new StyleMLine();
            // Импорт вновь выбранного стиля мультилинии - DbImportStyleMLineFile
            if (!newStyleMTL.DbImportStyleMLineFile(lbNameMLineStyle.Text, StyleMLineCom.pathFileMLineStyle))
            {
                // On failure the name and the file path are shown, and CMLSTYLE is left untouched.
                MessageBox.Show(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.Import_of_style_of_multilines_was_finished_unsuccessfully, lbNameMLineStyle.Text, StyleMLineCom.pathFileMLineStyle), My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // Если импортированный стиль мультилинии является текущим - перекорректировать CMLSTYLE
                if (Operators.CompareString(StyleMLineCom.CurStyleMLine, lbNameMLineStyle.Text, false) == 0)
                {
                    // CMLSTYLE is reset only when the imported name equals the current style name,
                    // using a binary, case-sensitive comparison. The document is locked while the
                    // system variable is set from this form.
                    using (curDoc.LockDocument())
                    {
                        HostMgd.ApplicationServices.Application.SetSystemVariable("CMLSTYLE", lbNameMLineStyle.Text);
                    }
                }

                // Дополнить имя импортируемым именем
                var topFrmStyleMTL = new StyleMLineUI();
                // A new StyleMLineUI instance is created just for this call with the argument
                // "500" and is not displayed by this method.
                topFrmStyleMTL.CompletingSpisokStyle(Conversions.ToString(500));
            }

            // Закрыть форму
            Close();
            // The parent is told to refresh with "400" after Close, whether the import succeeded
            // or not.
            frmParent.CompletingSpisokStyle(Conversions.ToString(400));
        }
        /// <summary>
        /// Re-checks the selection on each click, so Continue is enabled only while a name is
        /// selected.
        /// </summary>
        private void lbNameMLineStyle_Click(object sender, EventArgs e)
        {
            // Определить состояние кнопки btContinue
            if (lbNameMLineStyle.SelectedIndex > -1)
            {
                btContinue.Enabled = true;
                btContinue.NotifyDefault(true);
            }
            else
            {
                btContinue.Enabled = false;
            }
        }
        private void StyleMLineLoadUI_KeyDown(object sender, KeyEventArgs e)
        {
            if ((int)e.KeyCode == Conversions.ToDouble(My.StyleMLine.Resources.StyleMLine_Resources.Code_of_button_Esc))
            {
                Close();
            }
        }
    }
}
