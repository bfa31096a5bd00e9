/*
 * Runs a modal dialog that lists the multiline styles of the active drawing and lets the user make
 * one current, create, edit, rename, delete, import and export styles. Shared state lives in
 * static StyleMLineCom fields: the load handler seeds them, the child dialogs receive them, and
 * the handlers here read them back once those dialogs close. After each change,
 * CompletingSpisokStyle rebuilds the list box and the cached name and description lists from the
 * drawing's multiline style dictionary. ManagementAccessButtons then enables only the buttons the
 * selected style allows. The load handler opens an outer transaction that lives as long as the
 * dialog, and each edit runs in a shorter transaction started while it is open: OK commits the
 * outer one, while Cancel, the close key and closing the window dispose it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Teigha.Colors;
using Teigha.DatabaseServices;
using OpenMode = Teigha.DatabaseServices.OpenMode;
using DbDictionaryEnumerator = System.Collections.Generic.IEnumerator<Teigha.DatabaseServices.DBDictionaryEntry>;
using Teigha.Runtime;
using Application = HostMgd.ApplicationServices.Application;
using Exception = System.Exception;

namespace lanrovo
{
    /// <summary>
    /// Controls are created in InitializeComponent and reached through the properties below; the
    /// setters of the event-bearing properties are where the click, key and focus handlers get
    /// attached, so assigning a control through its property is what wires it.
    /// </summary>
    [DesignerGenerated]
    internal class StyleMLineUI : Form
    {
        /// <summary>
        /// Owns the tooltip component created in InitializeComponent and is disposed with the form
        /// in Dispose.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// In-place edit box laid over the selected list row during a rename; it stays hidden the
        /// rest of the time and its text is the candidate new name.
        /// </summary>
        [AccessedThroughProperty("tbNameMLStyleNew")]
        private TextBox _tbNameMLStyleNew;
        [AccessedThroughProperty("lbCurSample")]
        private Label _lbCurSample;
        [AccessedThroughProperty("lbCurStyleMLine")]
        private Label _lbCurStyleMLine;
        [AccessedThroughProperty("pbSample")]
        private PictureBox _pbSample;
        [AccessedThroughProperty("labSample")]
        private Label _labSample;
        [AccessedThroughProperty("lbStyle")]
        private Label _lbStyle;
        [AccessedThroughProperty("btReference")]
        private Button _btReference;
        [AccessedThroughProperty("btRepeal")]
        private Button _btRepeal;
        [AccessedThroughProperty("btOK")]
        private Button _btOK;
        [AccessedThroughProperty("labStyleMLine")]
        private Label _labStyleMLine;
        [AccessedThroughProperty("SaveFileDialog1")]
        private SaveFileDialog _SaveFileDialog1;
        [AccessedThroughProperty("btRemain")]
        private Button _btRemain;
        [AccessedThroughProperty("btMove")]
        private Button _btMove;
        [AccessedThroughProperty("lbListStyles")]
        private ListBox _lbListStyles;
        [AccessedThroughProperty("btChange")]
        private Button _btChange;
        [AccessedThroughProperty("btLoad")]
        private Button _btLoad;
        [AccessedThroughProperty("btRename")]
        private Button _btRename;
        [AccessedThroughProperty("labDescription")]
        private Label _labDescription;
        [AccessedThroughProperty("ToolTip1")]
        private ToolTip _ToolTip1;
        [AccessedThroughProperty("btCreate")]
        private Button _btCreate;
        [AccessedThroughProperty("btInstall")]
        private Button _btInstall;
        [AccessedThroughProperty("gbDescription")]
        private GroupBox _gbDescription;
        private int i;
        /// <summary>
        /// Counts keystrokes typed into the rename box since the rename began, not the text length;
        /// tbNameMLStyleNew_KeyPress uses it to stop input after 32 counted keys.
        /// </summary>
        private int countNewName = 0;
        private string lineCenter;
        /// <summary>
        /// Name the style had when the rename started; the key, focus and text handlers compare the
        /// box text with it to tell whether anything changed, and RenameMLineStyle clears it to an
        /// empty string when it finishes.
        /// </summary>
        private string nameMLStyleOld;
        /// <summary>
        /// Index of the row being renamed, kept as text; "-1" means no rename is pending, and
        /// lbListStyles_Click converts it back to a number to compare with the clicked row.
        /// </summary>
        private string renameSelectedIndex = Conversions.ToString(-1);
        /// <summary>
        /// True while the rename box text differs from nameMLStyleOld; both the Enter key and the
        /// focus-loss path call RenameMLineStyle only when it is set.
        /// </summary>
        private bool flagRenameMLineStyle = false;
        /// <summary>
        /// These are bound to the document that is active when the form is constructed; curDb
        /// supplies every transaction here, whereas CompletingSpisokStyle reads the active document
        /// afresh on each call.
        /// </summary>
        private Document curDoc = Application.DocumentManager.MdiActiveDocument;
        private Database curDb = Application.DocumentManager.MdiActiveDocument.Database;
        private Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
        /// <summary>
        /// Outer transaction started at the end of the load handler and kept open until OK commits
        /// it or Cancel, the close key or closing the window disposes it; transactions started
        /// while it is open nest inside it.
        /// </summary>
        private Transaction curTransParent;

        /// <summary>
        /// Form events are attached before InitializeComponent, while the control events are
        /// attached during it when the designer code assigns each control through its property
        /// setter.
        /// </summary>
        public StyleMLineUI()
        {
            base.Load += new EventHandler(this.StyleMLineUI_Load);
            base.Closed += new EventHandler(this.StyleMLineUI_Closed);
            base.Move += new EventHandler(this.StyleMLineUI_Move);
            base.KeyDown += new KeyEventHandler(this.StyleMlineUI_KeyDown);
            this.InitializeComponent();
        }

        /// <summary>
        /// The component container is released only when disposing is true; the finally block makes
        /// sure the base form is disposed even if releasing the components throws.
        /// </summary>
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this.components != null)
                    this.components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Builds every control and applies layout and text from the form's resources; the load
        /// handler later overwrites the visible texts from the StyleMLine resource class.
        /// KeyPreview is set so the form's KeyDown handler sees keys before the focused control
        /// does.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(lanrovo.StyleMLineUI));
            this.tbNameMLStyleNew = new System.Windows.Forms.TextBox();
            this.lbCurSample = new System.Windows.Forms.Label();
            this.lbCurStyleMLine = new System.Windows.Forms.Label();
            this.pbSample = new System.Windows.Forms.PictureBox();
            this.labSample = new System.Windows.Forms.Label();
            this.lbStyle = new System.Windows.Forms.Label();
            this.btReference = new System.Windows.Forms.Button();
            this.btRepeal = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.labStyleMLine = new System.Windows.Forms.Label();
            this.SaveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.btRemain = new System.Windows.Forms.Button();
            this.btMove = new System.Windows.Forms.Button();
            this.lbListStyles = new System.Windows.Forms.ListBox();
            this.btChange = new System.Windows.Forms.Button();
            this.btLoad = new System.Windows.Forms.Button();
            this.btRename = new System.Windows.Forms.Button();
            this.labDescription = new System.Windows.Forms.Label();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btCreate = new System.Windows.Forms.Button();
            this.btInstall = new System.Windows.Forms.Button();
            this.gbDescription = new System.Windows.Forms.GroupBox();
            ((ISupportInitialize)this.pbSample).BeginInit();
            this.gbDescription.SuspendLayout();
            this.SuspendLayout();
            componentResourceManager.ApplyResources(this.tbNameMLStyleNew, "tbNameMLStyleNew");
            this.tbNameMLStyleNew.Name = "tbNameMLStyleNew";
            componentResourceManager.ApplyResources(this.lbCurSample, "lbCurSample");
            this.lbCurSample.BackColor = System.Drawing.Color.Transparent;
            this.lbCurSample.Name = "lbCurSample";
            this.lbCurStyleMLine.BackColor = System.Drawing.Color.Transparent;
            componentResourceManager.ApplyResources(this.lbCurStyleMLine, "lbCurStyleMLine");
            this.lbCurStyleMLine.Name = "lbCurStyleMLine";
            componentResourceManager.ApplyResources(this.pbSample, "pbSample");
            this.pbSample.Name = "pbSample";
            this.pbSample.TabStop = false;
            componentResourceManager.ApplyResources(this.labSample, "labSample");
            this.labSample.BackColor = System.Drawing.Color.Transparent;
            this.labSample.Name = "labSample";
            componentResourceManager.ApplyResources(this.lbStyle, "lbStyle");
            this.lbStyle.BackColor = System.Drawing.SystemColors.Control;
            this.lbStyle.Name = "lbStyle";
            this.btReference.ForeColor = System.Drawing.SystemColors.ControlText;
            componentResourceManager.ApplyResources(this.btReference, "btReference");
            this.btReference.Name = "btReference";
            this.btReference.UseVisualStyleBackColor = true;
            this.btRepeal.ForeColor = System.Drawing.SystemColors.ControlText;
            componentResourceManager.ApplyResources(this.btRepeal, "btRepeal");
            this.btRepeal.Name = "btRepeal";
            this.btRepeal.UseVisualStyleBackColor = true;
            this.btOK.ForeColor = System.Drawing.SystemColors.ControlText;
            componentResourceManager.ApplyResources(this.btOK, "btOK");
            this.btOK.Name = "btOK";
            this.btOK.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.labStyleMLine, "labStyleMLine");
            this.labStyleMLine.BackColor = System.Drawing.Color.Transparent;
            this.labStyleMLine.Name = "labStyleMLine";
            this.btRemain.ForeColor = System.Drawing.SystemColors.ControlText;
            componentResourceManager.ApplyResources(this.btRemain, "btRemain");
            this.btRemain.Name = "btRemain";
            this.btRemain.UseVisualStyleBackColor = true;
            this.btMove.ForeColor = System.Drawing.SystemColors.ControlText;
            componentResourceManager.ApplyResources(this.btMove, "btMove");
            this.btMove.Name = "btMove";
            this.btMove.UseVisualStyleBackColor = true;
            this.lbListStyles.FormattingEnabled = true;
            componentResourceManager.ApplyResources(this.lbListStyles, "lbListStyles");
            this.lbListStyles.Name = "lbListStyles";
            this.lbListStyles.TabStop = false;
            this.btChange.ForeColor = System.Drawing.SystemColors.ControlText;
            componentResourceManager.ApplyResources(this.btChange, "btChange");
            this.btChange.Name = "btChange";
            this.btChange.UseVisualStyleBackColor = true;
            this.btLoad.ForeColor = System.Drawing.SystemColors.ControlText;
            componentResourceManager.ApplyResources(this.btLoad, "btLoad");
            this.btLoad.Name = "btLoad";
            this.btLoad.UseVisualStyleBackColor = true;
            this.btRename.ForeColor = System.Drawing.SystemColors.ControlText;
            componentResourceManager.ApplyResources(this.btRename, "btRename");
            this.btRename.Name = "btRename";
            this.btRename.UseVisualStyleBackColor = true;
            this.labDescription.BackColor = System.Drawing.Color.Transparent;
            componentResourceManager.ApplyResources(this.labDescription, "labDescription");
            this.labDescription.Name = "labDescription";
            this.ToolTip1.IsBalloon = true;
            this.btCreate.ForeColor = System.Drawing.SystemColors.ControlText;
            componentResourceManager.ApplyResources(this.btCreate, "btCreate");
            this.btCreate.Name = "btCreate";
            this.btCreate.UseVisualStyleBackColor = true;
            this.btInstall.ForeColor = System.Drawing.SystemColors.ControlText;
            componentResourceManager.ApplyResources(this.btInstall, "btInstall");
            this.btInstall.Name = "btInstall";
            this.btInstall.UseVisualStyleBackColor = true;
            this.gbDescription.Controls.Add(this.labDescription);
            componentResourceManager.ApplyResources(this.gbDescription, "gbDescription");
            this.gbDescription.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbDescription.Name = "gbDescription";
            this.gbDescription.TabStop = false;
            componentResourceManager.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.labSample);
            this.Controls.Add(this.tbNameMLStyleNew);
            this.Controls.Add(this.lbCurStyleMLine);
            this.Controls.Add(this.pbSample);
            this.Controls.Add(this.lbStyle);
            this.Controls.Add(this.btReference);
            this.Controls.Add(this.btRepeal);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.labStyleMLine);
            this.Controls.Add(this.btRemain);
            this.Controls.Add(this.btMove);
            this.Controls.Add(this.lbListStyles);
            this.Controls.Add(this.btChange);
            this.Controls.Add(this.btLoad);
            this.Controls.Add(this.btRename);
            this.Controls.Add(this.btCreate);
            this.Controls.Add(this.btInstall);
            this.Controls.Add(this.gbDescription);
            this.Controls.Add(this.lbCurSample);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = nameof(StyleMLineUI);
            ((ISupportInitialize)this.pbSample).EndInit();
            this.gbDescription.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Moving the box detaches the KeyPress, LostFocus and TextChanged handlers from the old
        /// control and attaches them to the new one, so only the current box carries them;
        /// assigning null only detaches. Removal works with freshly built delegates because
        /// delegate equality compares target and method.
        /// </summary>
        internal virtual TextBox tbNameMLStyleNew
        {
            get
            {
                return this._tbNameMLStyleNew;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                KeyPressEventHandler keyPressHandler = new KeyPressEventHandler(this.tbNameMLStyleNew_KeyPress);
                EventHandler lostFocusHandler = new EventHandler(this.tbNameMLStyleNew_LostFocus);
                EventHandler textChangedHandler = new EventHandler(this.tbNameMLStyleNew_TextChanged);
                TextBox oldTextBox = this._tbNameMLStyleNew;
                if (oldTextBox != null)
                {
                    oldTextBox.KeyPress -= keyPressHandler;
                    oldTextBox.LostFocus -= lostFocusHandler;
                    oldTextBox.TextChanged -= textChangedHandler;
                }
                this._tbNameMLStyleNew = value;
                TextBox newTextBox = this._tbNameMLStyleNew;
                if (newTextBox == null)
                    return;
                newTextBox.KeyPress += keyPressHandler;
                newTextBox.LostFocus += lostFocusHandler;
                newTextBox.TextChanged += textChangedHandler;
            }
        }

        /// <summary>
        /// Plain wrapper around the field; no handlers hang off this label.
        /// </summary>
        internal virtual Label lbCurSample
        {
            get
            {
                return this._lbCurSample;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lbCurSample = value;
            }
        }

        internal virtual Label lbCurStyleMLine
        {
            get
            {
                return this._lbCurStyleMLine;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lbCurStyleMLine = value;
            }
        }

        internal virtual PictureBox pbSample
        {
            get
            {
                return this._pbSample;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._pbSample = value;
            }
        }

        internal virtual Label labSample
        {
            get
            {
                return this._labSample;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._labSample = value;
            }
        }

        internal virtual Label lbStyle
        {
            get
            {
                return this._lbStyle;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lbStyle = value;
            }
        }

        internal virtual Button btReference
        {
            get
            {
                return this._btReference;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._btReference = value;
            }
        }

        /// <summary>
        /// Same detach-then-attach pattern as the text box, for Click only: the cancel handler
        /// follows whichever button is assigned.
        /// </summary>
        internal virtual Button btRepeal
        {
            get
            {
                return this._btRepeal;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btRepeal_Click);
                Button oldButton = this._btRepeal;
                if (oldButton != null)
                    oldButton.Click -= eventHandler;
                this._btRepeal = value;
                Button newButton = this._btRepeal;
                if (newButton == null)
                    return;
                newButton.Click += eventHandler;
            }
        }

        /// <summary>
        /// Attaches btOK_Click, the only handler that commits the outer transaction.
        /// </summary>
        internal virtual Button btOK
        {
            get
            {
                return this._btOK;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btOK_Click);
                Button oldButton = this._btOK;
                if (oldButton != null)
                    oldButton.Click -= eventHandler;
                this._btOK = value;
                Button newButton = this._btOK;
                if (newButton == null)
                    return;
                newButton.Click += eventHandler;
            }
        }

        internal virtual Label labStyleMLine
        {
            get
            {
                return this._labStyleMLine;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._labStyleMLine = value;
            }
        }

        internal virtual SaveFileDialog SaveFileDialog1
        {
            get
            {
                return this._SaveFileDialog1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._SaveFileDialog1 = value;
            }
        }

        /// <summary>
        /// Attaches the export handler btRemain_Click through the same swap pattern.
        /// </summary>
        internal virtual Button btRemain
        {
            get
            {
                return this._btRemain;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btRemain_Click);
                Button oldButton = this._btRemain;
                if (oldButton != null)
                    oldButton.Click -= eventHandler;
                this._btRemain = value;
                Button newButton = this._btRemain;
                if (newButton == null)
                    return;
                newButton.Click += eventHandler;
            }
        }

        /// <summary>
        /// Attaches the delete handler btMove_Click through the same swap pattern.
        /// </summary>
        internal virtual Button btMove
        {
            get
            {
                return this._btMove;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btMove_Click);
                Button oldButton = this._btMove;
                if (oldButton != null)
                    oldButton.Click -= eventHandler;
                this._btMove = value;
                Button newButton = this._btMove;
                if (newButton == null)
                    return;
                newButton.Click += eventHandler;
            }
        }

        /// <summary>
        /// The list is wired through Click, not selection change, so when code sets SelectedIndex
        /// (CompletingSpisokStyle, btLoad_Click) lbListStyles_Click does not run and those callers
        /// update the labels themselves.
        /// </summary>
        internal virtual ListBox lbListStyles
        {
            get
            {
                return this._lbListStyles;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.lbListStyles_Click);
                ListBox oldListBox = this._lbListStyles;
                if (oldListBox != null)
                    oldListBox.Click -= eventHandler;
                this._lbListStyles = value;
                ListBox newListBox = this._lbListStyles;
                if (newListBox == null)
                    return;
                newListBox.Click += eventHandler;
            }
        }

        /// <summary>
        /// Attaches the edit handler btChange_Click through the same swap pattern.
        /// </summary>
        internal virtual Button btChange
        {
            get
            {
                return this._btChange;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btChange_Click);
                Button oldButton = this._btChange;
                if (oldButton != null)
                    oldButton.Click -= eventHandler;
                this._btChange = value;
                Button newButton = this._btChange;
                if (newButton == null)
                    return;
                newButton.Click += eventHandler;
            }
        }

        /// <summary>
        /// Attaches the import handler btLoad_Click through the same swap pattern.
        /// </summary>
        internal virtual Button btLoad
        {
            get
            {
                return this._btLoad;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btLoad_Click);
                Button oldButton = this._btLoad;
                if (oldButton != null)
                    oldButton.Click -= eventHandler;
                this._btLoad = value;
                Button newButton = this._btLoad;
                if (newButton == null)
                    return;
                newButton.Click += eventHandler;
            }
        }

        /// <summary>
        /// Attaches btRename_Click, which opens the in-place rename box.
        /// </summary>
        internal virtual Button btRename
        {
            get
            {
                return this._btRename;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btRename_Click);
                Button oldButton = this._btRename;
                if (oldButton != null)
                    oldButton.Click -= eventHandler;
                this._btRename = value;
                Button newButton = this._btRename;
                if (newButton == null)
                    return;
                newButton.Click += eventHandler;
            }
        }

        internal virtual Label labDescription
        {
            get
            {
                return this._labDescription;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._labDescription = value;
            }
        }

        internal virtual ToolTip ToolTip1
        {
            get
            {
                return this._ToolTip1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._ToolTip1 = value;
            }
        }

        /// <summary>
        /// Attaches btCreate_Click, which chains the create dialog and the style editor.
        /// </summary>
        internal virtual Button btCreate
        {
            get
            {
                return this._btCreate;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btCreate_Click);
                Button oldButton = this._btCreate;
                if (oldButton != null)
                    oldButton.Click -= eventHandler;
                this._btCreate = value;
                Button newButton = this._btCreate;
                if (newButton == null)
                    return;
                newButton.Click += eventHandler;
            }
        }

        /// <summary>
        /// Attaches btInstall_Click, which writes CMLSTYLE.
        /// </summary>
        internal virtual Button btInstall
        {
            get
            {
                return this._btInstall;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = new EventHandler(this.btInstall_Click);
                Button oldButton = this._btInstall;
                if (oldButton != null)
                    oldButton.Click -= eventHandler;
                this._btInstall = value;
                Button newButton = this._btInstall;
                if (newButton == null)
                    return;
                newButton.Click += eventHandler;
            }
        }

        internal virtual GroupBox gbDescription
        {
            get
            {
                return this._gbDescription;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._gbDescription = value;
            }
        }

        /// <summary>
        /// Prepares the shared state in a fixed order: file paths, separators and colours,
        /// localised texts, new-style defaults, the filled style list, the colour tables, and last
        /// the outer transaction. The list is filled before that transaction exists, so its
        /// read-only transaction does not nest.
        /// </summary>
        private void StyleMLineUI_Load(object sender, EventArgs e)
        {
            // File names are fixed; the paths below combine them with the SHX standard directory
            // when the host can report it.
            StyleMLineCom.fileTypeLine = "GOST 2.303-68.lin";
            StyleMLineCom.fileMLineStyle = "nCAD.mln";
            string pathStr;
            // When the lookup fails, both paths fall back to a bare directory, while the success
            // branch appends the file names to the directory it found.
            if (!HostMgd.Native.Utils.StdDirs_GetValue("SHX", out pathStr))
            {
                StyleMLineCom.pathFileTypeLine = "C:\\Program Files\\Nanosoft\\";
                StyleMLineCom.pathFileMLineStyle = "C:\\Program Files\\Nanosoft\\";
            }
            else
            {
                StyleMLineCom.pathFileTypeLine = pathStr + StyleMLineCom.fileTypeLine;
                StyleMLineCom.pathFileMLineStyle = pathStr + StyleMLineCom.fileMLineStyle;
            }
            this.lineCenter = "GOST2.303 5";
            StyleMLineCom.spDS = ",";
            StyleMLineCom.ColorYellow = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.nanoCAD_Yellow;
            StyleMLineCom.ColorGreen = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.nanoCAD_Green;
            // The lock mode is compared as its enum name text; Close is requested for that mode,
            // but the rest of this handler still runs afterwards.
            if (Operators.CompareString(this.curDoc.LockMode().ToString(), "ProtectedAutoWrite", false) == 0)
                this.Close();
            // Visible texts come from the StyleMLine resource class and replace those applied by
            // InitializeComponent.
            this.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.StyleMlineUI_Text;
            this.labStyleMLine.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.labStyleMLine_Text;
            this.lbStyle.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.lbStyle_Text;
            this.btInstall.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btInstall_Text;
            this.btCreate.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btCreate_Text;
            this.btChange.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btChange_Text;
            this.btRename.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btRename_Text;
            this.btMove.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btMove_Text;
            this.btLoad.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btLoad_Text;
            this.btRemain.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btRemain_Text;
            this.gbDescription.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.gbDescription_Text;
            this.labSample.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.labSample_Text;
            this.btOK.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btOK_Text;
            this.btRepeal.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btRepeal_Text;
            this.btReference.Text = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btReference_Text;
            // Its result is overwritten at the end of this handler, where spDS is recomputed from
            // the UI culture.
            this.PVar_Define();
            // Seeds the values for a brand-new style: no caps or arcs, 90-degree end angles,
            // offset 0.5, and colour index 256, which in the ACI scheme means ByLayer, for both
            // fill and line.
            StyleMLineCom.nameStyleMLineNewUI = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineUI_Load_New_Style_Multiline;
            StyleMLineCom.MLNewStyleMLine = "";
            StyleMLineCom.MLDescr = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineUI_Load_New_Style_Multiline;
            StyleMLineCom.MLBeginPiece = false;
            StyleMLineCom.MLEndingPiece = false;
            StyleMLineCom.MLBeginOutwardArc = false;
            StyleMLineCom.MLEndingOutwardArc = false;
            StyleMLineCom.MLBeginInnerAtcs = false;
            StyleMLineCom.MLEndingInnerAtcs = false;
            StyleMLineCom.MLDisplayButt = false;
            StyleMLineCom.MLBeginAngle = 90f;
            StyleMLineCom.MLEndingAngle = 90f;
            StyleMLineCom.MLColorFill = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 256).ColorValue;
            StyleMLineCom.MLRemoval = 0.5f;
            StyleMLineCom.MLColorLine = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 256).ColorValue;
            StyleMLineCom.MLColorFillACI = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 256);
            // The line type defaults to the resource text for the layer, and the changed flag
            // starts cleared.
            StyleMLineCom.MLTypeLine = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.The_Layer;
            StyleMLineCom.flgChangedMLTypeLine = false;
            // No preview image is shown until a style is built or picked elsewhere.
            this.pbSample.Image = (System.Drawing.Image)null;
            // Fills the list and selects the drawing's current style (CMLSTYLE), which also sets
            // the sample labels, the description and the button states.
            this.CompletingSpisokStyle(Conversions.ToString(Application.GetSystemVariable("CMLSTYLE")));
            // Stores the starting position in shared fields; the Move handler keeps them current
            // afterwards.
            StyleMLineCom.tekFrm00LocatX = this.Location.X;
            StyleMLineCom.tekFrm00LocatY = this.Location.Y;
            // The X positions come from resources so they can differ by language; the Y positions
            // are fixed at 6 and 262.
            this.lbCurStyleMLine.Location = new Point(Conversions.ToInteger(Conversion.Int(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.lbCurStyleMLineLocationX)), 6);
            this.lbCurSample.Location = new Point(Conversions.ToInteger(Conversion.Int(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.lbCurSampleLocationX)), 262);
            StyleMLineCom.flgKindOperationStyle = "";
            // The six colour lists are cleared first so reopening the dialog does not append a
            // second copy of every entry.
            StyleMLineCom.arrlstNameColorFill.Clear();
            StyleMLineCom.arrlstACIColorFill.Clear();
            StyleMLineCom.arrlstColorFill.Clear();
            StyleMLineCom.arrlstNameColorLine.Clear();
            StyleMLineCom.arrlstACIColorLine.Clear();
            StyleMLineCom.arrlstColorLine.Clear();
            StyleMLineCom.arrlstNameColorFill.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.No);
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 256).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 256));
            StyleMLineCom.arrlstNameColorFill.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.The_Layer);
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 256).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 256));
            StyleMLineCom.arrlstNameColorLine.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.The_Layer);
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 256).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 256));
            StyleMLineCom.arrlstNameColorFill.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.On_the_block);
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 0).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 0));
            StyleMLineCom.arrlstNameColorLine.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.On_the_block);
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 0).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 0));
            StyleMLineCom.arrlstNameColorFill.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Red);
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 1).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 1));
            StyleMLineCom.arrlstNameColorLine.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Red);
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 1).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 1));
            StyleMLineCom.arrlstNameColorFill.Add(StyleMLineCom.ColorYellow);
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 2).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 2));
            StyleMLineCom.arrlstNameColorLine.Add(StyleMLineCom.ColorYellow);
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 2).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 2));
            StyleMLineCom.arrlstNameColorFill.Add(StyleMLineCom.ColorGreen);
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 3).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 3));
            StyleMLineCom.arrlstNameColorLine.Add(StyleMLineCom.ColorGreen);
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 3).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 3));
            StyleMLineCom.arrlstNameColorFill.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Cyan);
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 4).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 4));
            StyleMLineCom.arrlstNameColorLine.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Cyan);
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 4).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 4));
            StyleMLineCom.arrlstNameColorFill.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Blue);
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 5).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 5));
            StyleMLineCom.arrlstNameColorLine.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Blue);
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 5).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 5));
            StyleMLineCom.arrlstNameColorFill.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Magenta);
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 6).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 6));
            StyleMLineCom.arrlstNameColorLine.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Magenta);
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 6).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 6));
            StyleMLineCom.arrlstNameColorFill.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.White);
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 7).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 7));
            StyleMLineCom.arrlstNameColorLine.Add(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.White);
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 7).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(ColorMethod.ByAci, 7));
            // The provider takes the UI culture's decimal separator, and spDS becomes the other
            // one: with "." it is ",", and with "," it is ".".
            StyleMLineCom.provider.NumberDecimalSeparator = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
            StyleMLineCom.spDS = Operators.CompareString(StyleMLineCom.provider.NumberDecimalSeparator, ".", false) == 0 ? "," : ".";
            // Started last, so everything above and the initial list fill ran outside it;
            // transactions started later by the buttons nest inside it until OK or cancel.
            this.curTransParent = this.curDb.TransactionManager.StartTransaction();
            // Focus starts on the cancel button, so Enter right after opening triggers no edit.
            this.btRepeal.Focus();
        }

        /// <summary>
        /// Disposing the outer transaction without a commit drops the nested edits; on the OK path
        /// it was already committed.
        /// </summary>
        private void StyleMLineUI_Closed(object sender, EventArgs e)
        {
            this.curTransParent.Dispose();
        }

        /// <summary>
        /// Makes the clicked row the working style and refreshes the description and buttons; a
        /// pending rename on another row is abandoned.
        /// </summary>
        private void lbListStyles_Click(object sender, EventArgs e)
        {
            // Clicking a row other than the one being renamed hides the edit box and clears the
            // pending index without calling RenameMLineStyle; clicking the same row keeps the box.
            if (Conversions.ToDouble(this.renameSelectedIndex) != (double)this.lbListStyles.SelectedIndex)
            {
                this.renameSelectedIndex = Conversions.ToString(-1);
                this.tbNameMLStyleNew.Text = string.Empty;
                this.tbNameMLStyleNew.Visible = false;
            }
            // The clicked name becomes the sample label and is copied to CurrentSample,
            // BazaStyleMLine and MLNewStyleMLine, which the other handlers and dialogs read.
            this.lbCurSample.Text = Conversions.ToString(this.lbListStyles.Items[this.lbListStyles.SelectedIndex]);
            StyleMLineCom.CurrentSample = this.lbCurSample.Text;
            StyleMLineCom.BazaStyleMLine = this.lbCurSample.Text;
            StyleMLineCom.MLNewStyleMLine = StyleMLineCom.CurrentSample;
            int styleIndex = 0;
            // The description is found by position in arrlstListStyle, because the list box is
            // sorted while the cached name and description lists keep dictionary order; the match
            // is case-sensitive, and without one the label keeps its old text.
            foreach (object styleName in StyleMLineCom.arrlstListStyle)
            {
                if (Operators.CompareString(Conversions.ToString(styleName), this.lbCurSample.Text, false) == 0)
                {
                    this.labDescription.Text = Conversions.ToString(StyleMLineCom.arrlstDescrMLineStl[styleIndex]);
                    break;
                }
                checked { ++styleIndex; }
            }
            // Button states depend on CurrentSample, so they are set only after it has been
            // updated above.
            this.ManagementAccessButtons();
            this.labStyleMLine.Focus();
        }

        /// <summary>
        /// Makes the selected style current by writing CMLSTYLE; ManagementAccessButtons then finds
        /// the selection equal to CMLSTYLE and disables this button.
        /// </summary>
        private void btInstall_Click(object sender, EventArgs e)
        {
            StyleMLineCom.flgOperation = 100;
            this.lbCurStyleMLine.Text = Conversions.ToString(this.lbListStyles.Items[this.lbListStyles.SelectedIndex]);
            StyleMLineCom.CurStyleMLine = this.lbCurStyleMLine.Text;
            Application.SetSystemVariable("CMLSTYLE", StyleMLineCom.CurStyleMLine);
            this.ManagementAccessButtons();
        }

        /// <summary>
        /// Runs two dialogs in turn: the create dialog, then the style editor if
        /// StyleMLineCom.flgStyleMLineNewUI is set once the first closes. When the editor ends with
        /// OK, the list is rebuilt with MLNewStyleMLine selected.
        /// </summary>
        private void btCreate_Click(object sender, EventArgs e)
        {
            StyleMLineCom.flgOperation = 200;
            StyleMLineCreateUI form = new StyleMLineCreateUI(this);
            Application.ShowModalDialog((Form)form);
            if (form.DialogResult != DialogResult.OK)
                return;
            if (StyleMLineCom.flgStyleMLineNewUI)
            {
                StyleMLineNewUI styleMlineNewUi = new StyleMLineNewUI();
                Application.ShowModalDialog((Form)styleMlineNewUi);
                if (styleMlineNewUi.DialogResult == DialogResult.OK)
                    this.CompletingSpisokStyle(StyleMLineCom.MLNewStyleMLine);
            }
            form.Dispose();
        }

        /// <summary>
        /// Keeps the shared position fields in step with the form after every move.
        /// </summary>
        private void StyleMLineUI_Move(object sender, EventArgs e)
        {
            StyleMLineCom.tekFrm00LocatX = this.Location.X;
            StyleMLineCom.tekFrm00LocatY = this.Location.Y;
        }

        /// <summary>
        /// Disposes the outer transaction uncommitted so the nested edits made in the dialog are
        /// dropped, then closes the form.
        /// </summary>
        private void btRepeal_Click(object sender, EventArgs e)
        {
            this.curTransParent.Dispose();
            this.Close();
        }

        /// <summary>
        /// Opens the editor in "Change" mode on the selected style, passing its name through
        /// MLNewStyleMLine. After OK or Cancel the list is rebuilt selecting whatever
        /// MLNewStyleMLine holds then, so a name changed in the editor is reselected. Any other
        /// result leaves the list as it was.
        /// </summary>
        private void btChange_Click(object sender, EventArgs e)
        {
            StyleMLineCom.flgOperation = 300;
            StyleMLineCom.nameStyleMLineNewUI = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.nameStyleMLineNewUI_Edit_Text;
            StyleMLineCom.flgKindOperationStyle = "Change";
            StyleMLineCom.MLNewStyleMLine = Conversions.ToString(this.lbListStyles.Items[this.lbListStyles.SelectedIndex]);
            StyleMLineNewUI styleMlineNewUi = new StyleMLineNewUI();
            Application.ShowModalDialog((Form)styleMlineNewUi);
            if (styleMlineNewUi.DialogResult == DialogResult.OK)
            {
                this.CompletingSpisokStyle(StyleMLineCom.MLNewStyleMLine);
                styleMlineNewUi.Dispose();
            }
            if (styleMlineNewUi.DialogResult != DialogResult.Cancel)
                return;
            this.CompletingSpisokStyle(StyleMLineCom.MLNewStyleMLine);
            styleMlineNewUi.Dispose();
        }

        /// <summary>
        /// After the import dialog returns OK, selects the row whose text equals CurrentSample
        /// exactly and shows its description. The list is not rebuilt here, so only rows already
        /// present can be selected; with no match the selection stays as it was.
        /// </summary>
        private void btLoad_Click(object sender, EventArgs e)
        {
            StyleMLineCom.flgOperation = 600;
            StyleMLineLoadUI form = new StyleMLineLoadUI(this);
            Application.ShowModalDialog((Form)form);
            if (form.DialogResult != DialogResult.OK)
                return;
            int lastItemIndex = checked(this.lbListStyles.Items.Count - 1);
            int itemIndex = 0;
            while (itemIndex <= lastItemIndex)
            {
                if (Operators.ConditionalCompareObjectEqual(this.lbListStyles.Items[itemIndex], StyleMLineCom.CurrentSample, false))
                {
                    this.lbListStyles.SelectedIndex = itemIndex;
                    break;
                }
                checked { ++itemIndex; }
            }
            int styleIndex = 0;
            foreach (object styleName in StyleMLineCom.arrlstListStyle)
            {
                if (Operators.CompareString(Conversions.ToString(styleName), StyleMLineCom.CurrentSample, false) == 0)
                {
                    this.labDescription.Text = Conversions.ToString(StyleMLineCom.arrlstDescrMLineStl[styleIndex]);
                    break;
                }
                checked { ++styleIndex; }
            }
            this.lbCurSample.Text = StyleMLineCom.CurrentSample;
            StyleMLineCom.BazaStyleMLine = StyleMLineCom.CurrentSample;
            form.Dispose();
        }

        /// <summary>
        /// Exports the current sample style to a .mln file chosen in a save dialog that starts at
        /// the stored style-file path; with OverwritePrompt off, choosing an existing file asks no
        /// confirmation.
        /// </summary>
        private void btRemain_Click(object sender, EventArgs e)
        {
            StyleMLineCom.flgOperation = 700;
            this.SaveFileDialog1.Filter = "*.mln|*.mln";
            this.SaveFileDialog1.InitialDirectory = StyleMLineCom.pathFileMLineStyle;
            this.SaveFileDialog1.RestoreDirectory = true;
            this.SaveFileDialog1.OverwritePrompt = false;
            this.SaveFileDialog1.Title = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.SaveFileDialog1_Title;
            this.SaveFileDialog1.FileName = StyleMLineCom.fileMLineStyle;
            if (this.SaveFileDialog1.ShowDialog() != DialogResult.OK)
                return;
            // FileName is read only after the user confirmed the dialog.
            StyleMLineCom.pathFileMLineStyle = this.SaveFileDialog1.FileName;
            // Keeps the text after the last backslash. For "D:\lib\my.mln", InStrRev gives 7 and
            // the length is 13, so Mid(path, 8, 6) returns "my.mln"; with no backslash InStrRev
            // gives 0 and the whole path is kept.
            StyleMLineCom.fileMLineStyle = Strings.Mid(StyleMLineCom.pathFileMLineStyle, checked(Strings.InStrRev(StyleMLineCom.pathFileMLineStyle, "\\", -1, CompareMethod.Binary) + 1), checked(Strings.Len(StyleMLineCom.pathFileMLineStyle) - Strings.InStrRev(StyleMLineCom.pathFileMLineStyle, "\\", -1, CompareMethod.Binary)));
            StyleMLine styleMline = new StyleMLine();
            // DbExportStyleMLineFile returning true ends the handler silently; false shows the
            // warning with the style name.
            if (styleMline.DbExportStyleMLineFile(StyleMLineCom.CurrentSample, StyleMLineCom.pathFileMLineStyle))
                return;
            int num = (int)MessageBox.Show(string.Format(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Export_of_style_of_multilines_was_finished_unsuccessfully, StyleMLineCom.CurrentSample), global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Starts an in-place rename: records the row, resets the key counter and lays the edit box
        /// over that row.
        /// </summary>
        private void btRename_Click(object sender, EventArgs e)
        {
            StyleMLineCom.flgOperation = 400;
            this.renameSelectedIndex = Conversions.ToString(this.lbListStyles.SelectedIndex);
            // The typed-key counter starts again for each rename.
            this.countNewName = 0;
            // The item rectangle is in list coordinates, so the list's top is added to Y to put
            // the box over the row in form coordinates; X is used as is.
            this.tbNameMLStyleNew.Location = new Point(this.lbListStyles.GetItemRectangle(this.lbListStyles.SelectedIndex).X, checked(this.lbListStyles.GetItemRectangle(this.lbListStyles.SelectedIndex).Y + this.lbListStyles.Location.Y));
            this.tbNameMLStyleNew.Visible = true;
            // Setting Text raises TextChanged while nameMLStyleOld still holds its previous value,
            // so the flag may be set here; the Enter and focus-loss paths still compare the text
            // with the old name before renaming.
            this.tbNameMLStyleNew.Text = Conversions.ToString(this.lbListStyles.Items[this.lbListStyles.SelectedIndex]);
            this.nameMLStyleOld = Conversions.ToString(this.lbListStyles.Items[this.lbListStyles.SelectedIndex]);
            this.tbNameMLStyleNew.Focus();
            // Selecting the whole name means the first typed character replaces it.
            this.tbNameMLStyleNew.Select(0, this.tbNameMLStyleNew.Text.Length);
        }

        /// <summary>
        /// Filters keys in the rename box. A space is turned into a null character; Enter with
        /// changed text and the flag set runs the rename and is not counted; Backspace lowers the
        /// counter, which can go below zero. Every other key, including a space that was just
        /// nulled, raises it. The 33rd counted key shows a warning, is dropped, and sets the
        /// counter back to 32.
        /// </summary>
        private void tbNameMLStyleNew_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Operators.CompareString(Conversions.ToString(e.KeyChar), " ", false) == 0)
            {
                e.KeyChar = '\0';
            }
            else if ((int)e.KeyChar == 13 && Operators.CompareString(this.tbNameMLStyleNew.Text, this.nameMLStyleOld, false) != 0 && this.flagRenameMLineStyle)
            {
                if (this.RenameMLineStyle())
                    this.flagRenameMLineStyle = false;
                return;
            }
            if ((int)e.KeyChar == 8)
            {
                this.countNewName = checked(this.countNewName - 1);
                return;
            }
            this.countNewName = checked(this.countNewName + 1);
            if (this.countNewName == 33)
            {
                int num = (int)MessageBox.Show(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.tbNameMLStyleNew_KeyPress_32, global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                e.KeyChar = '\0';
                this.countNewName = 32;
            }
        }

        /// <summary>
        /// Leaving the box with a changed name publishes it in MLNewStyleMLine, clears the pending
        /// index, and renames if the flag is still set; an unchanged name leaves everything as it
        /// was.
        /// </summary>
        private void tbNameMLStyleNew_LostFocus(object sender, EventArgs e)
        {
            if (Operators.CompareString(this.tbNameMLStyleNew.Text, this.nameMLStyleOld, false) == 0)
                return;
            StyleMLineCom.MLNewStyleMLine = this.tbNameMLStyleNew.Text;
            this.renameSelectedIndex = Conversions.ToString(-1);
            if (!this.flagRenameMLineStyle || !this.RenameMLineStyle())
                return;
            this.flagRenameMLineStyle = false;
        }

        /// <summary>
        /// Recomputed on every edit, so typing the old name back clears the flag and suppresses the
        /// rename.
        /// </summary>
        private void tbNameMLStyleNew_TextChanged(object sender, EventArgs e)
        {
            this.flagRenameMLineStyle = Operators.CompareString(this.tbNameMLStyleNew.Text, this.nameMLStyleOld, false) != 0;
        }

        /// <summary>
        /// Renames the style nameMLStyleOld to the box text in its own transaction, then updates
        /// the caches and the list row. It returns true only when the old name is an exact
        /// dictionary key and no Teigha exception occurred.
        /// </summary>
        private bool RenameMLineStyle()
        {
            bool renamed = false;
            using (Transaction transaction = this.curDb.TransactionManager.StartTransaction())
            {
                try
                {
                    // The dictionary is opened for write because its key is renamed along with the
                    // style object.
                    DBDictionary dbDictionary = (DBDictionary)transaction.GetObject(this.curDb.MLStyleDictionaryId, OpenMode.ForWrite);
                    // This key check is exact and case-sensitive; when it fails, nothing is
                    // renamed, the caches stay as they are and the result is false.
                    if (this.IsDbDictionaryExist(dbDictionary, this.nameMLStyleOld))
                    {
                        using (DbDictionaryEnumerator dictionaryEnumerator = dbDictionary.GetEnumerator())
                        {
                            while (dictionaryEnumerator.MoveNext())
                            {
                                DictionaryEntry current = (DictionaryEntry)dictionaryEnumerator.Current;
                                MlineStyle mlineStyle = (MlineStyle)transaction.GetObject((ObjectId)current.Value, OpenMode.ForWrite);
                                // The style is matched by name ignoring case; its name and its
                                // dictionary key are both changed, so later look-ups by
                                // upper-cased name find it under the new name.
                                if (Operators.CompareString(Strings.UCase(mlineStyle.Name), Strings.UCase(this.nameMLStyleOld), false) == 0)
                                {
                                    mlineStyle.Name = this.tbNameMLStyleNew.Text;
                                    dbDictionary.SetName(this.nameMLStyleOld, this.tbNameMLStyleNew.Text);
                                    // The commit happens only when a style matched; otherwise the
                                    // using block disposes the transaction uncommitted.
                                    transaction.Commit();
                                    break;
                                }
                            }
                        }
                        // These updates run after the enumeration whether or not a style matched,
                        // as long as the key check passed.
                        StyleMLineCom.CurrentSample = this.tbNameMLStyleNew.Text;
                        StyleMLineCom.MLNewStyleMLine = StyleMLineCom.CurrentSample;
                        this.i = 0;
                        foreach (object styleName in StyleMLineCom.arrlstListStyle)
                        {
                            if (Operators.CompareString(Conversions.ToString(styleName), this.nameMLStyleOld, false) == 0)
                            {
                                // The cached name is replaced in place so its index still lines up
                                // with arrlstDescrMLineStl.
                                StyleMLineCom.arrlstListStyle[this.i] = this.tbNameMLStyleNew.Text;
                                break;
                            }
                            checked { ++this.i; }
                        }
                        renamed = true;
                    }
                }
                catch (Teigha.Runtime.Exception ex)
                {
                    ProjectData.SetProjectError((Exception)ex);
                    Teigha.Runtime.Exception exception = ex;
                    int num = (int)MessageBox.Show(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.RenameMLineStyle_Handling_Exceptions + this.nameMLStyleOld + ">\r" + exception.ToString(), global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    renamed = false;
                    ProjectData.ClearProjectError();
                }
            }
            // The flag is cleared before the box is hidden, so a LostFocus raised while hiding it
            // does not call this method again.
            this.nameMLStyleOld = "";
            this.flagRenameMLineStyle = false;
            // The selected row takes CurrentSample; after a failed rename that is still the style
            // selected before.
            this.lbListStyles.Items[this.lbListStyles.SelectedIndex] = StyleMLineCom.CurrentSample;
            this.lbCurSample.Text = Conversions.ToString(this.lbListStyles.Items[this.lbListStyles.SelectedIndex]);
            StyleMLineCom.BazaStyleMLine = this.lbCurSample.Text;
            // IndexOf compares exactly; at -1 the description label keeps its text.
            int descrIndex = StyleMLineCom.arrlstListStyle.IndexOf(StyleMLineCom.CurrentSample);
            if (descrIndex >= 0)
                this.labDescription.Text = Conversions.ToString(StyleMLineCom.arrlstDescrMLineStl[descrIndex]);
            this.tbNameMLStyleNew.Visible = false;
            return renamed;
        }

        /// <summary>
        /// Deletes the sample style after three refusal checks and a yes/no confirmation, inside a
        /// transaction that commits on every path that does not throw.
        /// </summary>
        private void btMove_Click(object sender, EventArgs e)
        {
            StyleMLineCom.flgOperation = 500;
            using (Transaction transaction = this.curDb.TransactionManager.StartTransaction())
            {
                // The dictionary is only read; each style is opened for write during the
                // enumeration before erasing.
                DBDictionary dbDictionary = (DBDictionary)transaction.GetObject(this.curDb.MLStyleDictionaryId, OpenMode.ForRead);
                try
                {
                    // A blank or single-space sample label means nothing is selected, so no check
                    // or message runs.
                    if (Operators.CompareString(this.lbCurSample.Text, "", false) != 0 & Operators.CompareString(this.lbCurSample.Text, " ", false) != 0)
                    {
                        bool canDelete = true;
                        string refusalReason = " ";
                        // STANDARD may not be deleted, whether it is matched under its literal
                        // name or under the localised name from resources. The current style
                        // (CMLSTYLE) and styles still in use are refused too; refusalReason holds the reason
                        // shown in the message.
                        if (Operators.CompareString(Strings.UCase(this.lbCurSample.Text), "STANDARD", false) == 0 | Operators.CompareString(Strings.UCase(this.lbCurSample.Text), global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.STANDARD, false) == 0)
                        {
                            refusalReason = " ";
                            canDelete = false;
                        }
                        else if (Operators.CompareString(Strings.UCase(Conversions.ToString(Application.GetSystemVariable("CMLSTYLE"))), Strings.UCase(this.lbCurSample.Text), false) == 0)
                        {
                            refusalReason = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Current_Style;
                            canDelete = false;
                        }
                        else
                        {
                            // Database.Purge takes out of the collection every id that is still
                            // referenced, so an empty collection afterwards means the style is in
                            // use. A name missing from the dictionary yields a null ObjectId. The
                            // look-up uses CurrentSample, which the handlers set together with
                            // lbCurSample.
                            ObjectIdCollection objectIdCollection = new ObjectIdCollection();
                            object o = dbDictionary[Strings.UCase(StyleMLineCom.CurrentSample)];
                            ObjectId objectId;
                            if (o == null)
                                objectId = new ObjectId();
                            else
                                objectId = (ObjectId)o;
                            objectIdCollection.Add(objectId);
                            this.curDb.Purge(objectIdCollection);
                            if (objectIdCollection.Count == 0)
                            {
                                refusalReason = global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Style_To_Use;
                                canDelete = false;
                            }
                        }
                        if (!canDelete)
                        {
                            int num = (int)MessageBox.Show(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btMove_Click_Can_Not_be_Removed_1 + "\r" + global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btMove_Click_Can_Not_be_Removed_2 + "\r" + string.Format(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btMove_Click_Can_Not_be_Removed_3, refusalReason, StyleMLineCom.CurrentSample), global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Notice, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            // MsgBox returns MsgBoxResult.Yes, numerically 6, when the user
                            // confirms.
                            if (Conversions.ToDouble(Conversions.ToString((int)Interaction.MsgBox(string.Format(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Answer_Move, StyleMLineCom.CurrentSample), MsgBoxStyle.YesNo | MsgBoxStyle.Question, global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Notice))) == 6.0)
                            {
                                using (DbDictionaryEnumerator dictionaryEnumerator = dbDictionary.GetEnumerator())
                                {
                                    while (dictionaryEnumerator.MoveNext())
                                    {
                                        DictionaryEntry current = (DictionaryEntry)dictionaryEnumerator.Current;
                                        MlineStyle mlineStyle = (MlineStyle)transaction.GetObject((ObjectId)current.Value, OpenMode.ForWrite);
                                        if (Operators.CompareString(Strings.UCase(mlineStyle.Name), Strings.UCase(StyleMLineCom.CurrentSample), false) == 0)
                                        {
                                            // Only the first style whose name matches ignoring
                                            // case is erased.
                                            mlineStyle.Erase(true);
                                            break;
                                        }
                                    }
                                }
                                // Rebuilds the list selecting the current style shown in
                                // lbCurStyleMLine, since the deleted row no longer exists.
                                this.CompletingSpisokStyle(this.lbCurStyleMLine.Text);
                            }
                        }
                    }
                    // Commits even when deletion was refused or declined, in which case nothing
                    // was changed.
                    transaction.Commit();
                }
                catch (Teigha.Runtime.Exception ex)
                {
                    ProjectData.SetProjectError((Exception)ex);
                    Teigha.Runtime.Exception exception = ex;
                    int num = (int)MessageBox.Show(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.btMove_Click_Handling_Exceptions + StyleMLineCom.CurrentSample + "\r" + exception.ToString(), global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    ProjectData.ClearProjectError();
                }
            }
        }

        /// <summary>
        /// Rebuilds the list box and the cached names, descriptions and image list from the style
        /// dictionary. It then selects the row matching newNameStyleMLine ignoring case and
        /// refreshes the current-style label and the buttons. It returns false on every path.
        /// </summary>
        internal bool CompletingSpisokStyle(string newNameStyleMLine)
        {
            bool flag = false;
            Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
            Database database = mdiActiveDocument.Database;
            Editor editor = mdiActiveDocument.Editor;
            // Read-only transaction: it is never committed, and the finally block disposes it even
            // when an exception escapes.
            Transaction transaction = database.TransactionManager.StartTransaction();
            try
            {
                DBDictionary dbDictionary = (DBDictionary)transaction.GetObject(database.MLStyleDictionaryId, OpenMode.ForRead);
                try
                {
                    // All caches are cleared, but this loop refills only names and descriptions;
                    // the image list stays empty.
                    StyleMLineCom.arrlstListStyle.Clear();
                    StyleMLineCom.arrlstDescrMLineStl.Clear();
                    StyleMLineCom.arrlstImageMLineStl.Clear();
                    this.lbListStyles.Items.Clear();
                    using (DbDictionaryEnumerator dictionaryEnumerator = dbDictionary.GetEnumerator())
                    {
                        while (dictionaryEnumerator.MoveNext())
                        {
                            DictionaryEntry current = (DictionaryEntry)dictionaryEnumerator.Current;
                            MlineStyle mlineStyle = (MlineStyle)transaction.GetObject((ObjectId)current.Value, OpenMode.ForRead);
                            this.lbListStyles.Items.Add(mlineStyle.Name);
                            StyleMLineCom.arrlstListStyle.Add(mlineStyle.Name);
                            StyleMLineCom.arrlstDescrMLineStl.Add(mlineStyle.Description);
                        }
                    }
                    // Sorting reorders only the list box; the cached lists keep dictionary order,
                    // which is why other code matches by name rather than by index.
                    this.lbListStyles.Sorted = true;
                    int lastItemIndex = checked(this.lbListStyles.Items.Count - 1);
                    int itemIndex = 0;
                    while (itemIndex <= lastItemIndex)
                    {
                        int index = itemIndex;
                        // Each row is upper-cased through late binding and compared with the
                        // upper-cased argument. For the argument "wall" the row "Wall" matches,
                        // but the sample label shows "wall" as given; the loop keeps going after a
                        // match.
                        object objectValue = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet((object)null, typeof(Strings), "UCase", new object[1]
                        {
                            RuntimeHelpers.GetObjectValue(this.lbListStyles.Items[index])
                        }, (string[])null, (Type[])null, new bool[1] { true }));
                        if (Operators.ConditionalCompareObjectEqual(objectValue, Strings.UCase(newNameStyleMLine), false))
                        {
                            this.lbListStyles.SelectedIndex = itemIndex;
                            this.lbCurSample.Text = newNameStyleMLine;
                            StyleMLineCom.CurrentSample = this.lbCurSample.Text;
                            StyleMLineCom.MLNewStyleMLine = StyleMLineCom.CurrentSample;
                            StyleMLineCom.BazaStyleMLine = this.lbCurSample.Text;
                            int styleIndex = 0;
                            foreach (object styleName in StyleMLineCom.arrlstListStyle)
                            {
                                if (Operators.CompareString(Conversions.ToString(styleName), newNameStyleMLine, false) == 0)
                                {
                                    this.labDescription.Text = Conversions.ToString(StyleMLineCom.arrlstDescrMLineStl[styleIndex]);
                                    break;
                                }
                                checked { ++styleIndex; }
                            }
                        }
                        checked { ++itemIndex; }
                    }
                    // The current-style label is reread from CMLSTYLE on every rebuild, so it
                    // follows the drawing even when no row matched.
                    this.lbCurStyleMLine.Text = Conversions.ToString(Application.GetSystemVariable("CMLSTYLE"));
                    StyleMLineCom.CurStyleMLine = this.lbCurStyleMLine.Text;
                    this.ManagementAccessButtons();
                }
                catch (Teigha.Runtime.Exception ex)
                {
                    ProjectData.SetProjectError((Exception)ex);
                    Teigha.Runtime.Exception exception = ex;
                    int num = (int)MessageBox.Show(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.CompletingSpisokStyle_Handling_Exceptions + "\r" + exception.ToString(), global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    ProjectData.ClearProjectError();
                }
            }
            finally
            {
                transaction.Dispose();
            }
            return flag;
        }

        /// <summary>
        /// Create, Load and Export are always left enabled. Install, Change, Rename and Delete
        /// depend on whether the sample is STANDARD, is the current style, and is in use.
        /// </summary>
        private void ManagementAccessButtons()
        {
            this.btInstall.Enabled = false;
            this.btCreate.Enabled = true;
            this.btChange.Enabled = false;
            this.btRename.Enabled = false;
            this.btMove.Enabled = false;
            this.btLoad.Enabled = true;
            this.btRemain.Enabled = true;
            // STANDARD is recognised by its literal name or the localised resource name. It can
            // never be renamed or deleted, and it can be installed only when it is not current.
            if (Operators.CompareString(Strings.UCase(StyleMLineCom.CurrentSample), "STANDARD", false) == 0 | Operators.CompareString(Strings.UCase(StyleMLineCom.CurrentSample), global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.STANDARD, false) == 0)
            {
                this.btInstall.Enabled = !Operators.ConditionalCompareObjectEqual(Strings.UCase(StyleMLineCom.CurrentSample), NewLateBinding.LateGet((object)null, typeof(Strings), "UCase", new object[1]
                {
                    Application.GetSystemVariable("CMLSTYLE")
                }, (string[])null, (Type[])null, (bool[])null), false);
                this.btChange.Enabled = true;
                this.btRename.Enabled = false;
                this.btMove.Enabled = false;
                // For a STANDARD that is in use, editing stays allowed only when the dictionary
                // holds exactly one style, because the check leaves commonNumberMLStyleBD at the
                // number of dictionary entries.
                if (!this.CheckApplyMLStylesComNum(StyleMLineCom.CurrentSample))
                    return;
                if (StyleMLineCom.commonNumberMLStyleBD == 1)
                    this.btChange.Enabled = true;
                else
                    this.btChange.Enabled = false;
            }
            else if (Operators.ConditionalCompareObjectEqual(Strings.UCase(StyleMLineCom.CurrentSample), NewLateBinding.LateGet((object)null, typeof(Strings), "UCase", new object[1]
            {
                Application.GetSystemVariable("CMLSTYLE")
            }, (string[])null, (Type[])null, (bool[])null), false))
            {
                // The current style can be edited or renamed while unused, and can never be
                // installed again or deleted.
                this.btInstall.Enabled = false;
                this.btChange.Enabled = true;
                this.btRename.Enabled = true;
                this.btMove.Enabled = false;
                if (!this.CheckApplyMLStylesComNum(StyleMLineCom.CurrentSample))
                    return;
                this.btChange.Enabled = false;
                this.btRename.Enabled = false;
            }
            else
            {
                // Any other style gets every action; once it is in use it can only be installed.
                this.btInstall.Enabled = true;
                this.btChange.Enabled = true;
                this.btRename.Enabled = true;
                this.btMove.Enabled = true;
                if (!this.CheckApplyMLStylesComNum(StyleMLineCom.CurrentSample))
                    return;
                this.btChange.Enabled = false;
                this.btRename.Enabled = false;
                this.btMove.Enabled = false;
            }
        }

        /// <summary>
        /// Tells whether the style is in use by purging a one-id collection: true when Purge
        /// empties it. The look-up uses StyleMLineCom.CurrentSample, not nameMLStyle. After a
        /// caught exception the result stays true.
        /// </summary>
        private bool CheckApplyMLStyles(string nameMLStyle)
        {
            bool styleInUse = true;
            using (Transaction transaction = this.curDb.TransactionManager.StartTransaction())
            {
                DBDictionary dbDictionary = (DBDictionary)transaction.GetObject(this.curDb.MLStyleDictionaryId, OpenMode.ForRead);
                try
                {
                    ObjectIdCollection objectIdCollection = new ObjectIdCollection();
                    object o = dbDictionary[Strings.UCase(StyleMLineCom.CurrentSample)];
                    ObjectId objectId;
                    if (o == null)
                        objectId = new ObjectId();
                    else
                        objectId = (ObjectId)o;
                    objectIdCollection.Add(objectId);
                    this.curDb.Purge(objectIdCollection);
                    if (objectIdCollection.Count > 0)
                        styleInUse = false;
                }
                catch (Teigha.Runtime.Exception ex)
                {
                    ProjectData.SetProjectError((Exception)ex);
                    Teigha.Runtime.Exception exception = ex;
                    int num = (int)MessageBox.Show(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.CheckApplyMLStyles_Handling_Exceptions + StyleMLineCom.CurrentSample + "\r" + exception.ToString(), global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    ProjectData.ClearProjectError();
                }
            }
            return styleInUse;
        }

        /// <summary>
        /// Same in-use test as CheckApplyMLStyles, also on CurrentSample, and it also leaves
        /// commonNumberMLStyleBD at the number of dictionary entries. The counter is set to 1
        /// first, then to the purge remainder, then overwritten with the full count. For example,
        /// STANDARD plus two others gives 3, and names missing from the dictionary still add a null
        /// id and count.
        /// </summary>
        private bool CheckApplyMLStylesComNum(string nameMLStyle)
        {
            bool styleInUse = true;
            StyleMLineCom.commonNumberMLStyleBD = 1;
            using (Transaction transaction = this.curDb.TransactionManager.StartTransaction())
            {
                DBDictionary dbDictionary = (DBDictionary)transaction.GetObject(this.curDb.MLStyleDictionaryId, OpenMode.ForRead);
                try
                {
                    ObjectIdCollection purgeCandidates = new ObjectIdCollection();
                    object o = dbDictionary[Strings.UCase(StyleMLineCom.CurrentSample)];
                    ObjectId objectId;
                    if (o == null)
                        objectId = new ObjectId();
                    else
                        objectId = (ObjectId)o;
                    purgeCandidates.Add(objectId);
                    this.curDb.Purge(purgeCandidates);
                    if (purgeCandidates.Count > 0)
                        styleInUse = false;
                    StyleMLineCom.commonNumberMLStyleBD = purgeCandidates.Count;
                    ObjectIdCollection allStyleIds = new ObjectIdCollection();
                    using (DbDictionaryEnumerator dictionaryEnumerator = dbDictionary.GetEnumerator())
                    {
                        while (dictionaryEnumerator.MoveNext())
                        {
                            DictionaryEntry current = (DictionaryEntry)dictionaryEnumerator.Current;
                            MlineStyle mlineStyle = (MlineStyle)transaction.GetObject((ObjectId)current.Value, OpenMode.ForRead);
                            object styleEntry = dbDictionary[Strings.UCase(mlineStyle.Name)];
                            ObjectId styleId;
                            if (styleEntry == null)
                                styleId = new ObjectId();
                            else
                                styleId = (ObjectId)styleEntry;
                            allStyleIds.Add(styleId);
                        }
                    }
                    StyleMLineCom.commonNumberMLStyleBD = allStyleIds.Count;
                }
                catch (Teigha.Runtime.Exception ex)
                {
                    ProjectData.SetProjectError((Exception)ex);
                    Teigha.Runtime.Exception exception = ex;
                    int num = (int)MessageBox.Show(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.CheckApplyMLStyles_Handling_Exceptions + StyleMLineCom.CurrentSample + "\r" + exception.ToString(), global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    ProjectData.ClearProjectError();
                }
            }
            return styleInUse;
        }

        /// <summary>
        /// Linear scan of the dictionary keys with an exact, case-sensitive comparison; an empty
        /// dictionary returns false.
        /// </summary>
        private bool IsDbDictionaryExist(DBDictionary parent, string dictname)
        {
            using (DbDictionaryEnumerator dictionaryEnumerator = parent.GetEnumerator())
            {
                while (dictionaryEnumerator.MoveNext())
                {
                    if (Operators.CompareString(((DictionaryEntry)dictionaryEnumerator.Current).Key.ToString(), dictname, false) == 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Formats "60.00" with a numeric pattern and converts it back to test the separator;
        /// whatever the test gives, the following line leaves spDS as a comma, as does the catch.
        /// </summary>
        private void PVar_Define()
        {
            ProjectData.ClearProjectError();
            try
            {
                if (Conversions.ToDouble(Strings.Format("60.00", "#0.00000000000000")) == 60.0)
                    StyleMLineCom.spDS = ".";
                StyleMLineCom.spDS = ",";
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                StyleMLineCom.spDS = ",";
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Compares the pressed key code with a number parsed from a resource string; a match
        /// discards the dialog's edits by disposing the outer transaction and closes, like the
        /// cancel button.
        /// </summary>
        private void StyleMlineUI_KeyDown(object sender, KeyEventArgs e)
        {
            if (checked((int)e.KeyCode) != Conversions.ToDouble(global::lanrovo.My.StyleMLine.Resources.StyleMLine_Resources.Code_of_button_Esc))
                return;
            this.curTransParent.Dispose();
            this.Close();
        }

        /// <summary>
        /// Commits the outer transaction so the nested edits made in the dialog take effect, then
        /// disposes it and closes; the Closed handler disposes it once more.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            this.curTransParent.Commit();
            this.curTransParent.Dispose();
            this.Close();
        }
    }
}
