using System;
using System.Collections;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using System.Drawing;
using Teigha.Colors;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using Teigha.Geometry;
using ErrorStatus = Teigha.Runtime.ErrorStatus;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using Application = HostMgd.ApplicationServices.Application;

namespace HostMgd
{
    /// <summary>
    /// Dialog over the multiline style dictionary of the active drawing. Database changes made from
    /// it run under one parent transaction opened when the form loads: OK commits it, and every
    /// other way of closing disposes it uncommitted. Shared state such as the style lists and the
    /// selected sample is kept in StyleMLineCom rather than in this form.
    /// </summary>
    internal class StyleMLineUI : Form
    {
        #region "Controls of the FORM"

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.TextBox tbNameMLStyleNew;
        internal System.Windows.Forms.Label lbCurSample;
        internal System.Windows.Forms.Label lbCurStyleMLine;
        internal System.Windows.Forms.PictureBox pbSample;
        internal System.Windows.Forms.Label labSample;
        internal System.Windows.Forms.Label lbStyle;
        internal System.Windows.Forms.Button btReference;
        internal System.Windows.Forms.Button btRepeal;
        internal System.Windows.Forms.Button btOK;
        internal System.Windows.Forms.Label labStyleMLine;
        internal System.Windows.Forms.SaveFileDialog SaveFileDialog1;
        internal System.Windows.Forms.Button btRemain;
        internal System.Windows.Forms.Button btMove;
        internal System.Windows.Forms.ListBox lbListStyles;
        internal System.Windows.Forms.Button btChange;
        internal System.Windows.Forms.Button btLoad;
        internal System.Windows.Forms.Button btRename;
        internal System.Windows.Forms.Label labDescription;
        internal System.Windows.Forms.ToolTip ToolTip1;
        internal System.Windows.Forms.Button btCreate;
        internal System.Windows.Forms.Button btInstall;
        internal System.Windows.Forms.GroupBox gbDescription;

        protected override void Dispose(bool disposing)
        {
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleMLineUI));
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
            ((System.ComponentModel.ISupportInitialize)(this.pbSample)).BeginInit();
            this.gbDescription.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbNameMLStyleNew
            // 
            resources.ApplyResources(this.tbNameMLStyleNew, "tbNameMLStyleNew");
            this.tbNameMLStyleNew.Name = "tbNameMLStyleNew";
            this.tbNameMLStyleNew.TextChanged += new System.EventHandler(this.tbNameMLStyleNew_TextChanged);
            this.tbNameMLStyleNew.LostFocus += new System.EventHandler(this.tbNameMLStyleNew_LostFocus);
            this.tbNameMLStyleNew.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbNameMLStyleNew_KeyPress);
            // 
            // lbCurSample
            // 
            resources.ApplyResources(this.lbCurSample, "lbCurSample");
            this.lbCurSample.BackColor = System.Drawing.Color.Transparent;
            this.lbCurSample.Name = "lbCurSample";
            // 
            // lbCurStyleMLine
            // 
            this.lbCurStyleMLine.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lbCurStyleMLine, "lbCurStyleMLine");
            this.lbCurStyleMLine.Name = "lbCurStyleMLine";
            // 
            // pbSample
            // 
            resources.ApplyResources(this.pbSample, "pbSample");
            this.pbSample.Name = "pbSample";
            this.pbSample.TabStop = false;
            // 
            // labSample
            // 
            resources.ApplyResources(this.labSample, "labSample");
            this.labSample.BackColor = System.Drawing.Color.Transparent;
            this.labSample.Name = "labSample";
            // 
            // lbStyle
            // 
            resources.ApplyResources(this.lbStyle, "lbStyle");
            this.lbStyle.BackColor = System.Drawing.SystemColors.Control;
            this.lbStyle.Name = "lbStyle";
            // 
            // btReference
            // 
            this.btReference.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.btReference, "btReference");
            this.btReference.Name = "btReference";
            this.btReference.UseVisualStyleBackColor = true;
            // 
            // btRepeal
            // 
            this.btRepeal.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.btRepeal, "btRepeal");
            this.btRepeal.Name = "btRepeal";
            this.btRepeal.UseVisualStyleBackColor = true;
            this.btRepeal.Click += new System.EventHandler(this.btRepeal_Click);
            // 
            // btOK
            // 
            this.btOK.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.btOK, "btOK");
            this.btOK.Name = "btOK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // labStyleMLine
            // 
            resources.ApplyResources(this.labStyleMLine, "labStyleMLine");
            this.labStyleMLine.BackColor = System.Drawing.Color.Transparent;
            this.labStyleMLine.Name = "labStyleMLine";
            // 
            // btRemain
            // 
            this.btRemain.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.btRemain, "btRemain");
            this.btRemain.Name = "btRemain";
            this.btRemain.UseVisualStyleBackColor = true;
            this.btRemain.Click += new System.EventHandler(this.btRemain_Click);
            // 
            // btMove
            // 
            this.btMove.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.btMove, "btMove");
            this.btMove.Name = "btMove";
            this.btMove.UseVisualStyleBackColor = true;
            this.btMove.Click += new System.EventHandler(this.btMove_Click);
            // 
            // lbListStyles
            // 
            this.lbListStyles.FormattingEnabled = true;
            resources.ApplyResources(this.lbListStyles, "lbListStyles");
            this.lbListStyles.Name = "lbListStyles";
            this.lbListStyles.TabStop = false;
            this.lbListStyles.Click += new System.EventHandler(this.lbListStyles_Click);
            // 
            // btChange
            // 
            this.btChange.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.btChange, "btChange");
            this.btChange.Name = "btChange";
            this.btChange.UseVisualStyleBackColor = true;
            this.btChange.Click += new System.EventHandler(this.btChange_Click);
            // 
            // btLoad
            // 
            this.btLoad.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.btLoad, "btLoad");
            this.btLoad.Name = "btLoad";
            this.btLoad.UseVisualStyleBackColor = true;
            this.btLoad.Click += new System.EventHandler(this.btLoad_Click);
            // 
            // btRename
            // 
            this.btRename.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.btRename, "btRename");
            this.btRename.Name = "btRename";
            this.btRename.UseVisualStyleBackColor = true;
            this.btRename.Click += new System.EventHandler(this.btRename_Click);
            // 
            // labDescription
            // 
            this.labDescription.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labDescription, "labDescription");
            this.labDescription.Name = "labDescription";
            // 
            // ToolTip1
            // 
            this.ToolTip1.IsBalloon = true;
            // 
            // btCreate
            // 
            this.btCreate.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.btCreate, "btCreate");
            this.btCreate.Name = "btCreate";
            this.btCreate.UseVisualStyleBackColor = true;
            this.btCreate.Click += new System.EventHandler(this.btCreate_Click);
            // 
            // btInstall
            // 
            this.btInstall.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.btInstall, "btInstall");
            this.btInstall.Name = "btInstall";
            this.btInstall.UseVisualStyleBackColor = true;
            this.btInstall.Click += new System.EventHandler(this.btInstall_Click);
            // 
            // gbDescription
            // 
            this.gbDescription.Controls.Add(this.labDescription);
            resources.ApplyResources(this.gbDescription, "gbDescription");
            this.gbDescription.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbDescription.Name = "gbDescription";
            this.gbDescription.TabStop = false;
            // 
            // StyleMLineUI
            // 
            resources.ApplyResources(this, "$this");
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
            this.Name = "StyleMLineUI";
            ((System.ComponentModel.ISupportInitialize)(this.pbSample)).EndInit();
            this.gbDescription.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region "Process of initializing the FORM"

        #region "Values and variables"

        //Result of attainment of style MLine as new name
        int i = 0;
        //Count of symbols of new  
        int countNewName = 0;
        //Type of line for GOST G2.303-68
        //Symbols of type of lint for GOST G2.303-68 in dwg- file
        string lineCenter = "GOST2.303 5";
        //Name of removed style MLine before renaming
        string nameMLStyleOld = "";
        //System index of leader chosen style MLine for renaming
        string renameSelectedIndex = Conversions.ToString(-1);
        //Flag of renaming style MLine
        bool flagRenameMLineStyle = false;

        Document curDoc = null;
        Database curDb = null;
        Editor ed = null;
        /// <summary>
        /// Parent transaction started at the end of the Load handler and held for the life of the
        /// dialog. Renames and deletions run in their own transactions nested inside it, so their
        /// Commit only hands the change up to this one. The drawing keeps them only when btOK_Click
        /// commits this transaction; disposing it without Commit, as Cancel and Esc do, rolls all
        /// of them back.
        /// </summary>
        Transaction curTransParent = null;

        #endregion

        #region "Procedures of initilaizing FORM"

        public StyleMLineUI() : base()
        {
            this.Load += new System.EventHandler(StyleMLineUI_Load);

            //Assignment of area and purified variables
            //curDoc,curDb,ed variables
            curDoc = Application.DocumentManager.MdiActiveDocument;
            // The constructor dereferences the active document immediately, so the dialog can only
            // be built while a drawing is open. These fields keep that document;
            // CompletingSpisokStyle reads the active document afresh each time.
            curDb = curDoc.Database;
            ed = curDoc.Editor;

            //Reinstalline of values and variables before displaing lisbox "lbListStyles"
            renameSelectedIndex = Conversions.ToString(-1);
            flagRenameMLineStyle = false;

            this.KeyDown += new System.Windows.Forms.KeyEventHandler(StyleMlineUI_KeyDown);
            this.Closed += new System.EventHandler(StyleMLineUI_Closed);
            this.Move += new System.EventHandler(StyleMLineUI_Move);

            InitializeComponent();
        }

        private void StyleMLineUI_Load(object sender, System.EventArgs e)
        {
            // If the SHX folder cannot be resolved, both paths fall back to the same folder with
            // no file name appended.
            string shxDir = "";

            //Type of line for GOST G2.303-68
            StyleMLineCom.fileTypeLine = "GOST 2.303-68.lin";
            //File of multiline styles
            StyleMLineCom.fileMLineStyle = "nCAD.mln";
            //Analysis of tape reflecting path of evviVel system files and removal path of shx files
            //(path = C:\Program Files\evviVel x64 10.0\SHX\) from databases

            if (Native.Utils.StdDirs_GetValue("SHX", out shxDir) == true)
            {
                //Path for folder without name file of type of line
                StyleMLineCom.pathFileTypeLine = shxDir + StyleMLineCom.fileTypeLine;
                //Path for folder without name file multiline style name
                StyleMLineCom.pathFileMLineStyle = shxDir + StyleMLineCom.fileMLineStyle;

            }
            else
            {
                //Path for folder without name file of type of line
                StyleMLineCom.pathFileTypeLine = "C:\\Program Files\\Prisarix\\";
                //Path for folder without name file multiline style name
                StyleMLineCom.pathFileMLineStyle = "C:\\Program Files\\Prisarix\\";
            }

            //Separators of numbers (comma or dot)
            StyleMLineCom.spDS = ",";
            //Color of "evviVel_Yellow"
            StyleMLineCom.ColorYellow = My.StyleMLine.Resources.StyleMLine_Resources.evviVel_Yellow;
            //Color of "evviVel_Green"
            StyleMLineCom.ColorGreen = My.StyleMLine.Resources.StyleMLine_Resources.evviVel_Green;


            //Reinstalling (after reinstall or creating of style "STANDARD")
            if (Operators.CompareString(curDoc.LockMode().ToString(), "ProtectedAutoWrite", false) == 0)
            {
                //After dialog window and message "Dwg-file was locked and written-protected from export in 
                //external application." (evvivel_ru) button "Cancel" closes the FORM of dialog window in 
                //case of PROTECT of reading/writing from eport in external application.
                this.Close();
            }

            //Designations of marked terms of "MLine" command in FORM of dialog menu
            //"StyleMlineUI"
            this.Text = My.StyleMLine.Resources.StyleMLine_Resources.StyleMlineUI_Text;
            this.labStyleMLine.Text = My.StyleMLine.Resources.StyleMLine_Resources.labStyleMLine_Text;
            this.lbStyle.Text = My.StyleMLine.Resources.StyleMLine_Resources.lbStyle_Text;
            //"btInstall"
            this.btInstall.Text = My.StyleMLine.Resources.StyleMLine_Resources.btInstall_Text;
            //"btCreate"
            this.btCreate.Text = My.StyleMLine.Resources.StyleMLine_Resources.btCreate_Text;
            //"btChange"
            this.btChange.Text = My.StyleMLine.Resources.StyleMLine_Resources.btChange_Text;
            //"btRename"
            this.btRename.Text = My.StyleMLine.Resources.StyleMLine_Resources.btRename_Text;
            //"btMove"
            this.btMove.Text = My.StyleMLine.Resources.StyleMLine_Resources.btMove_Text;
            //"btLoad"
            this.btLoad.Text = My.StyleMLine.Resources.StyleMLine_Resources.btLoad_Text;
            //"btRemain"
            this.btRemain.Text = My.StyleMLine.Resources.StyleMLine_Resources.btRemain_Text;
            //"gbDescription"
            this.gbDescription.Text = My.StyleMLine.Resources.StyleMLine_Resources.gbDescription_Text;
            //"labSample"
            this.labSample.Text = My.StyleMLine.Resources.StyleMLine_Resources.labSample_Text;
            //"btOK"
            this.btOK.Text = My.StyleMLine.Resources.StyleMLine_Resources.btOK_Text;
            //"btRepeal"
            this.btRepeal.Text = My.StyleMLine.Resources.StyleMLine_Resources.btRepeal_Text;
            //"btReference"
            this.btReference.Text = My.StyleMLine.Resources.StyleMLine_Resources.btReference_Text;

            //Initialization of PVar_Define() to determine how numbers will be written (дробные числа  0.001)
            PVar_Define();

            //Determination of specific "New Style of Multilines"
            StyleMLineCom.nameStyleMLineNewUI = My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineUI_Load_New_Style_Multiline;

            //Filling variables with initial values in "Create Style of Multilines"
            StyleMLineCom.MLNewStyleMLine = "";
            // These defaults for a new style are reassigned on every load, so values left in
            // StyleMLineCom by an earlier use of the dialog do not carry over into the next
            // creation.
            StyleMLineCom.MLDescr = My.StyleMLine.Resources.StyleMLine_Resources.StyleMLineUI_Load_New_Style_Multiline;
            StyleMLineCom.MLBeginPiece = false;
            StyleMLineCom.MLEndingPiece = false;
            StyleMLineCom.MLBeginOutwardArc = false;
            StyleMLineCom.MLEndingOutwardArc = false;
            StyleMLineCom.MLBeginInnerAtcs = false;
            StyleMLineCom.MLEndingInnerAtcs = false;
            StyleMLineCom.MLDisplayButt = false;
            StyleMLineCom.MLBeginAngle = 90;
            StyleMLineCom.MLEndingAngle = 90;
            // ACI index 256 is ByLayer and index 0 is ByBlock. ColorValue gives the
            // System.Drawing.Color form, while the ACI lists keep the Teigha Color itself.
            StyleMLineCom.MLColorFill = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256).ColorValue;
            StyleMLineCom.MLRemoval = 0.5f;
            StyleMLineCom.MLColorLine = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256).ColorValue;

            StyleMLineCom.MLColorFillACI = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256);
            StyleMLineCom.MLTypeLine = My.StyleMLine.Resources.StyleMLine_Resources.The_Layer;
            StyleMLineCom.flgChangedMLTypeLine = false;

            //Removal of image "pbSample"
            pbSample.Image = null;

            //Receiving name of current style of MLine from variable nameCurrentMLineStyle and filling of
            // list box "lbListStyles" with the multiline styles of the drawing
            CompletingSpisokStyle(Conversions.ToString(Application.GetSystemVariable("CMLSTYLE")));

            //Memorizing location of added FORM in variables tekFrm00LocatX, tekFrm00LocatY
            StyleMLineCom.tekFrm00LocatX = this.Location.X;
            StyleMLineCom.tekFrm00LocatY = this.Location.Y;

            //Determination of position label of "lbCurStyleMLine" in FORME "StyleMLineUI"
            lbCurStyleMLine.Location = new Point(Conversions.ToInteger(Conversion.Int(My.StyleMLine.Resources.StyleMLine_Resources.lbCurStyleMLineLocationX)), 6);
            //Determination of position label "lbCurSample" in FORM "StyleMLineUI"
            lbCurSample.Location = new Point(Conversions.ToInteger(Conversion.Int(My.StyleMLine.Resources.StyleMLine_Resources.lbCurSampleLocationX)), 262);

            //Clearing of installed description
            StyleMLineCom.flgKindOperationStyle = "";

            //Filling of boxes of assortment of colors
            StyleMLineCom.arrlstNameColorFill.Clear();
            // These lists are reached through StyleMLineCom rather than through this form, so they
            // outlive one showing of the dialog. Clearing them first keeps a reopened dialog from
            // appending a second copy of every color.
            StyleMLineCom.arrlstACIColorFill.Clear();
            StyleMLineCom.arrlstColorFill.Clear();
            StyleMLineCom.arrlstNameColorLine.Clear();
            StyleMLineCom.arrlstACIColorLine.Clear();
            StyleMLineCom.arrlstColorLine.Clear();
            //Each index of array of color corresponds to color of lines and fill for index of color
            //from the list "evviVel indexes". For example: index=2 in this list: yellow 

            StyleMLineCom.arrlstNameColorFill.Add(My.StyleMLine.Resources.StyleMLine_Resources.No); // index 256
            // The Add calls below build parallel lists in which the name, ColorValue and ACI
            // entries at the same position describe the same color. Entries must therefore be
            // added, removed or reordered in all three lists of a kind together. The fill lists
            // start with an extra "No" entry that the line lists lack, so every color sits one
            // position further on in the fill lists: Red is position 3 in arrlstNameColorFill and
            // position 2 in arrlstNameColorLine.
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256));

            StyleMLineCom.arrlstNameColorFill.Add(My.StyleMLine.Resources.StyleMLine_Resources.The_Layer); // index 256
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256));
            StyleMLineCom.arrlstNameColorLine.Add(My.StyleMLine.Resources.StyleMLine_Resources.The_Layer); // index 256
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256));

            StyleMLineCom.arrlstNameColorFill.Add(My.StyleMLine.Resources.StyleMLine_Resources.On_the_block); // index 0
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 0).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 0));
            StyleMLineCom.arrlstNameColorLine.Add(My.StyleMLine.Resources.StyleMLine_Resources.On_the_block); // index 0
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 0).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 0));

            StyleMLineCom.arrlstNameColorFill.Add(My.StyleMLine.Resources.StyleMLine_Resources.Red); // index 1
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 1).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 1));
            StyleMLineCom.arrlstNameColorLine.Add(My.StyleMLine.Resources.StyleMLine_Resources.Red); // index 1
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 1).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 1));

            StyleMLineCom.arrlstNameColorFill.Add(StyleMLineCom.ColorYellow); // index 2
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 2).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 2));
            StyleMLineCom.arrlstNameColorLine.Add(StyleMLineCom.ColorYellow); // index 2
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 2).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 2));

            StyleMLineCom.arrlstNameColorFill.Add(StyleMLineCom.ColorGreen); // index 3
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 3).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 3));
            StyleMLineCom.arrlstNameColorLine.Add(StyleMLineCom.ColorGreen); // index 3
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 3).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 3));

            StyleMLineCom.arrlstNameColorFill.Add(My.StyleMLine.Resources.StyleMLine_Resources.Cyan); // index 4
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 4).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 4));
            StyleMLineCom.arrlstNameColorLine.Add(My.StyleMLine.Resources.StyleMLine_Resources.Cyan); // index 4
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 4).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 4));

            StyleMLineCom.arrlstNameColorFill.Add(My.StyleMLine.Resources.StyleMLine_Resources.Blue); // index 5
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 5).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 5));
            StyleMLineCom.arrlstNameColorLine.Add(My.StyleMLine.Resources.StyleMLine_Resources.Blue); // index 5
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 5).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 5));

            StyleMLineCom.arrlstNameColorFill.Add(My.StyleMLine.Resources.StyleMLine_Resources.Magenta); // index 6
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 6).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 6));
            StyleMLineCom.arrlstNameColorLine.Add(My.StyleMLine.Resources.StyleMLine_Resources.Magenta); // index 6
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 6).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 6));

            StyleMLineCom.arrlstNameColorFill.Add(My.StyleMLine.Resources.StyleMLine_Resources.White); // index 7
            StyleMLineCom.arrlstColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 7).ColorValue);
            StyleMLineCom.arrlstACIColorFill.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 7));
            StyleMLineCom.arrlstNameColorLine.Add(My.StyleMLine.Resources.StyleMLine_Resources.White); // index 7
            StyleMLineCom.arrlstColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 7).ColorValue);
            StyleMLineCom.arrlstACIColorLine.Add(Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 7));

            //Determination of the superior control:
            //separator of number of decimal places: depending on the local language of this computer

            //Separator of whole and fractional part of decimal number. In Russian languange is comma "," and Английском языке is dot "."
            StyleMLineCom.provider.NumberDecimalSeparator = System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;

            // This runs after PVar_Define and after the earlier assignment in this handler, so it
            // decides the value spDS keeps. spDS is set to the opposite of the UI culture's
            // decimal separator: a culture using "." gives spDS = ",", and a culture using ","
            // gives spDS = ".".
            if (Operators.CompareString(StyleMLineCom.provider.NumberDecimalSeparator, ".", false) == 0)
            {
                StyleMLineCom.spDS = ",";
            }
            else
            {
                StyleMLineCom.spDS = ".";
            }

            // Preparing current DWG database transaction
            curTransParent = curDb.TransactionManager.StartTransaction();

            // setting up focus for label of "btRepeal"
            btRepeal.Focus();

        }
        #endregion

        #endregion

        /// <summary>
        /// Closed is raised on every way out of the form, including the title-bar cross, so the
        /// parent transaction is always disposed here. Without a prior Commit, this rolls back the
        /// renames and deletions done since the dialog opened.
        /// </summary>
        private void StyleMLineUI_Closed(object sender, System.EventArgs e)
        {
            // Close current DWG database transaction
            curTransParent.Dispose();
        }

        #region "Procedures of management"

        #region "Procedures of management of events"

        #region "Control lbListStyles (ListBox)"

        /// <summary>
        /// Clicking an item other than the one being renamed abandons the rename: the edit box is
        /// cleared and hidden, and renameSelectedIndex goes back to -1. renameSelectedIndex holds
        /// the index as a string and is converted back to a number for this comparison.
        /// </summary>
        private void lbListStyles_Click(object sender, System.EventArgs e)
        {
            //Putting down the flag of repeated pressing of this button
            if (Conversions.ToDouble(renameSelectedIndex) != lbListStyles.SelectedIndex)
            {
                renameSelectedIndex = Conversions.ToString(-1);
                tbNameMLStyleNew.Text = string.Empty;
                tbNameMLStyleNew.Visible = false;
            }

            //Fixation of name of chosen style of multilines
            lbCurSample.Text = Conversions.ToString(lbListStyles.Items[lbListStyles.SelectedIndex]);
            //Utilization of identifier of chosen sample + passport
            StyleMLineCom.CurrentSample = lbCurSample.Text;
            //Backup copy of baza for cancel of changing in evviVel, save in case of canselling of changing in dialog menu
            StyleMLineCom.BazaStyleMLine = lbCurSample.Text;
            //Name of new style of multiline
            StyleMLineCom.MLNewStyleMLine = StyleMLineCom.CurrentSample;

            //Filling description of chosen sample of multiline style
            int i = 0;
            // The list box is sorted and arrlstListStyle is in dictionary order, so the
            // description is found by name rather than by list box index. arrlstDescrMLineStl
            // shares arrlstListStyle's positions because both are filled in the same loop. The
            // comparison is case-sensitive, and when no name matches, labDescription keeps its
            // previous text.
            IEnumerator enumBaza = null;
            try
            {
                enumBaza = StyleMLineCom.arrlstListStyle.GetEnumerator();
                while (enumBaza.MoveNext())
                {
                    string styleName = Conversions.ToString(enumBaza.Current);
                    if (Operators.CompareString(styleName, lbCurSample.Text, false) == 0)
                    {
                        labDescription.Text = Conversions.ToString(StyleMLineCom.arrlstDescrMLineStl[i]);
                        break;
                    }
                    i += 1;
                }
            }
            finally
            {
                if (enumBaza is System.IDisposable)
                {
                    (enumBaza as System.IDisposable).Dispose();
                }
            }

            //Managment of buttons and fields
            ManagementAccessButtons();

            //Setting focus for label "labStyleMLine"
            labStyleMLine.Focus();
        }

        #endregion

        #region "Control of btInstall(Button) (*Установить*)"

        /// <summary>
        /// Operation codes written to flgOperation by this form: 100 set current, 200 create, 300
        /// change, 400 rename, 500 delete, 600 load, 700 save to file. ManagementAccessButtons
        /// compares StyleMLineCom.CurrentSample with the new CMLSTYLE value, so Install is disabled
        /// when they match.
        /// </summary>
        private void btInstall_Click(object sender, System.EventArgs e)
        {
            //Assignment flag of operation - installation of selected style of multilines
            StyleMLineCom.flgOperation = 100;
            //Current chosen name of style of multilines
            lbCurStyleMLine.Text = Conversions.ToString(lbListStyles.Items[lbListStyles.SelectedIndex]);

            //Сохранение в переменной CurStyleMLine признака текущего стиля мультилинии
            StyleMLineCom.CurStyleMLine = lbCurStyleMLine.Text;

            //Установка текущего стиля мультилинии в системной переменной CMLSTYLE
            Application.SetSystemVariable("CMLSTYLE", StyleMLineCom.CurStyleMLine);

            //Managment of buttons and fields
            ManagementAccessButtons();

        }

        #endregion

        #region "Control of btCreate(Button) (*Создать*)"

        /// <summary>
        /// Creation takes two dialogs. StyleMLineCreateUI comes first, and StyleMLineNewUI follows
        /// only if the first was confirmed with OK and StyleMLineCom.flgStyleMLineNewUI is set.
        /// After the second is confirmed, the list is rebuilt and the entry named
        /// StyleMLineCom.MLNewStyleMLine is selected.
        /// </summary>
        private void btCreate_Click(object sender, System.EventArgs e)
        {
            {
                //Assigment of flag of operation - creation of MLine style
                StyleMLineCom.flgOperation = 200;

                using (var _StyleMLineCreateUI = new StyleMLineCreateUI(this))
                {

                    // ShowModalDialog returns only after the dialog has closed, so DialogResult is
                    // final when it is read below.
                    Application.ShowModalDialog(_StyleMLineCreateUI);

                    //If dialog window of multiline style was confirmed by pressing button "OK"
                    if (_StyleMLineCreateUI.DialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        //Information source of dialog menu of style of multilines
                        //chosen from list menu, properties of MLine of current style
                        if ((StyleMLineCom.flgStyleMLineNewUI))
                        {
                            //Impoved or new dialog window for creation of multiline style
                            using (var _StyleMLineNewUI = new StyleMLineNewUI())
                            {
                                Application.ShowModalDialog(_StyleMLineNewUI);

                                //If dialog window of multiline style was confirmed by pressing button "OK"
                                if (_StyleMLineNewUI.DialogResult == DialogResult.OK)
                                {
                                    //Modernized assignment name of multilines style
                                    CompletingSpisokStyle(StyleMLineCom.MLNewStyleMLine);

                                }


                            }
                        }
                        _StyleMLineCreateUI.Dispose();
                    }

                }

            }


        }

        #endregion

        #endregion

        #region "Control of button of move and crosses for StyleMLineUI"

        private void StyleMLineUI_Move(object sender, System.EventArgs e)
        {
            //Memorizing location of added FORM in variables tekFrm00LocatX, tekFrm00LocatY
            StyleMLineCom.tekFrm00LocatX = this.Location.X;
            StyleMLineCom.tekFrm00LocatY = this.Location.Y;
        }

        #endregion

        #region "Control of button on FORM "StyleMLineUI" in right upper corner for cross (Close theForm)"

        /// <summary>
        /// Cancel disposes the parent transaction without Commit, so renames and deletions made
        /// since the dialog opened are rolled back.
        /// </summary>
        private void btRepeal_Click(object sender, System.EventArgs e)
        {
            // escaping the current DWG db transaction			
            curTransParent.Dispose();

            //Closement of FORM without applying of changes
            this.Close();

        }

        #endregion

        #region "Control of btChange (Button) (*Изменить)"

        /// <summary>
        /// nameStyleMLineNewUI, flgKindOperationStyle and MLNewStyleMLine are all set before
        /// StyleMLineNewUI is constructed, so they are in place when that dialog is created.
        /// </summary>
        private void btChange_Click(object sender, EventArgs e)
        {
            //Assignment flag of operation - change description of multilines style with chosen with saving.
            //Action for button "btChange"
            StyleMLineCom.flgOperation = 300;
            //Definition of specific name in frame of identity "Edit of style of multilines" in dialog menu
            StyleMLineCom.nameStyleMLineNewUI = My.StyleMLine.Resources.StyleMLine_Resources.nameStyleMLineNewUI_Edit_Text;
            //Determination of kind of operation of editing of multiline style
            StyleMLineCom.flgKindOperationStyle = "Change";
            // Defining new name multillines style
            StyleMLineCom.MLNewStyleMLine = Conversions.ToString(lbListStyles.Items[lbListStyles.SelectedIndex]);
            
                //Impoved or new dialog window for creation of multiline style
            using (var _StyleMLineNewUI = new StyleMLineNewUI())
            {

                // The list is rebuilt after both OK and Cancel, reselecting MLNewStyleMLine; any
                // other DialogResult leaves the list as it was.
                Application.ShowModalDialog(_StyleMLineNewUI);

                //If dialog window of multiline style was confirmed by pressing button "OK"
                if (_StyleMLineNewUI.DialogResult == DialogResult.OK)
                {

                    //Modernized assignment name of multilines style of available multilines
                    CompletingSpisokStyle(StyleMLineCom.MLNewStyleMLine);
                    _StyleMLineNewUI.Dispose();
                }

                //If dialog window of multiline style was canselled by pressing button "Cancel"
                if (_StyleMLineNewUI.DialogResult == DialogResult.Cancel)
                {

                    //Modernized assignment name of multilines style of available multilines
                    //In this case memorized name of multiline style is equal to the name of last style of multilines
                    CompletingSpisokStyle(StyleMLineCom.MLNewStyleMLine);
                    _StyleMLineNewUI.Dispose();
                }
            }
        }

        #endregion

        #region "Control of "btLoad"/Загрузить (button)"

        private void btLoad_Click(object sender, System.EventArgs e)
        {
            //Designaion of flag of operation to load file of multilines
            StyleMLineCom.flgOperation = 600;
            //Initiating dialog window to load file of multilines styles
            using (var _StyleMLineLoadUI = new StyleMLineLoadUI(this))
            {
                Application.ShowModalDialog(_StyleMLineLoadUI);

                //If dialog window of multiline style was confirmed by pressing button "OK"
                if (_StyleMLineLoadUI.DialogResult == DialogResult.OK)
                {
                    //Determine the sequence number of the multiline style when loading new styles of multilines
                    int i = default(int);
                    // The entry for StyleMLineCom.CurrentSample is selected if the list box holds
                    // it. The match is by exact text, and without a match the selection stays
                    // where it was.
                    int loopTo = lbListStyles.Items.Count - 1;
                    for (i = 0; i <= loopTo; i++)
                    {
                        if (Operators.ConditionalCompareObjectEqual(lbListStyles.Items[i], StyleMLineCom.CurrentSample, false))
                        {
                            lbListStyles.SelectedIndex = i; break;
                        }
                    }

                    //Filling box of description of element
                    i = default(int);
                    // This uses the same name-based lookup as lbListStyles_Click, because list box
                    // positions are sorted and arrlstListStyle positions are not.
                    IEnumerator enumBaza = null;
                    try
                    {
                        enumBaza = StyleMLineCom.arrlstListStyle.GetEnumerator();
                        while (enumBaza.MoveNext())
                        {
                            string styleName = Conversions.ToString(enumBaza.Current);
                            if (Operators.CompareString(styleName, StyleMLineCom.CurrentSample, false) == 0)
                            {
                                labDescription.Text = Conversions.ToString(StyleMLineCom.arrlstDescrMLineStl[i]);
                                break;
                            }
                            i = i + 1;
                        }
                    }
                    finally
                    {
                        if (enumBaza is System.IDisposable)
                        {
                            (enumBaza as System.IDisposable).Dispose();
                        }
                    }
                    //Filling label with name of current basread style of multilines
                    lbCurSample.Text = StyleMLineCom.CurrentSample;
                    //Backup copy of baza for cancel of changing in evviVel in case of load from dialog menu
                    StyleMLineCom.BazaStyleMLine = StyleMLineCom.CurrentSample;
                    _StyleMLineLoadUI.Dispose();
                }
            }
        }

        #endregion

        #region "Control of "btRemain"/"Сохранить (button)"

        private void btRemain_Click(object sender, System.EventArgs e)
        {
            //Determination of flag of load of file of outward look of multiline style
            StyleMLineCom.flgOperation = 700;
            //Loading dialog window for save file of outward look of multiline style
            //With in evviVel chosen name of current style in case of create of new style or with name of multilines style in 
            //case of remaining edited style
            SaveFileDialog1.Filter = "*.mln|*.mln";
            SaveFileDialog1.InitialDirectory = StyleMLineCom.pathFileMLineStyle;
            // RestoreDirectory puts the process's current directory back after the dialog closes,
            // so browsing to a folder here does not change relative paths used elsewhere.
            SaveFileDialog1.RestoreDirectory = true;
            SaveFileDialog1.OverwritePrompt = false; // reject  "Confirm..."
            SaveFileDialog1.Title = My.StyleMLine.Resources.StyleMLine_Resources.SaveFileDialog1_Title;
            // defing default name of new style with extension to save in mln file format 
            SaveFileDialog1.FileName = StyleMLineCom.fileMLineStyle;

            if (SaveFileDialog1.ShowDialog() != DialogResult.OK) { return; }
            // The file name is everything after the last backslash of the chosen path. For
            // C:\Styles\my.mln (16 characters, last backslash at position 10), Mid starts at 11
            // and takes 16 - 10 = 6 characters, giving my.mln. A path with no backslash is kept
            // whole, since InStrRev then returns 0.
            StyleMLineCom.pathFileMLineStyle = SaveFileDialog1.FileName;
            // Defining Name of savsd file of multilines style with name of multilines style and its type
            StyleMLineCom.fileMLineStyle = Strings.Mid(StyleMLineCom.pathFileMLineStyle, Strings.InStrRev(StyleMLineCom.pathFileMLineStyle, (Conversions.ToString('\u005C')), -1, Microsoft.VisualBasic.CompareMethod.Binary) + 1, (int)Strings.Len(StyleMLineCom.pathFileMLineStyle) - Strings.InStrRev(StyleMLineCom.pathFileMLineStyle, (Conversions.ToString('\u005C')), -1, Microsoft.VisualBasic.CompareMethod.Binary));

            // Export uses StyleMLineCom.CurrentSample, the style last selected, whatever file name
            // was chosen in the dialog.
            StyleMLine _StyleMLine = new StyleMLine();
            //Call function to save file of multilines style to the Name_MLStyle.mln file
            if (!(_StyleMLine.DbExportStyleMLineFile(StyleMLineCom.CurrentSample, StyleMLineCom.pathFileMLineStyle)))
            {

                //Window "Export of outward look of multiline style Name_MLStyle was finished unsuccessfuly."

                MessageBox.Show(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.Export_of_style_of_multilines_was_finished_unsuccessfully, StyleMLineCom.CurrentSample), My.StyleMLine.Resources.StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }

        #endregion

        #region "Control of btRename (Button) (*Переименовать*)"

        /// <summary>
        /// Rename works in place: the edit box is moved over the selected row. GetItemRectangle is
        /// relative to the list box, so the list box's top is added to turn the row's Y into form
        /// coordinates.
        /// </summary>
        private void btRename_Click(object sender, System.EventArgs e)
        {
            // Designation of flag of operation - renaming of name of current selected multilines style
            StyleMLineCom.flgOperation = 400;
            //writing down system index of currently chosen name of multilines style
            renameSelectedIndex = Conversions.ToString(lbListStyles.SelectedIndex);
            //Restarting the counter of typed characters for this renaming
            countNewName = 0;
            //Putting down textbox ower label that allow enter input name with keyboard
            tbNameMLStyleNew.Location = new Point(lbListStyles.GetItemRectangle(lbListStyles.SelectedIndex).X, lbListStyles.GetItemRectangle(lbListStyles.SelectedIndex).Y + lbListStyles.Location.Y);
            //Visualization of window for manual input of name of style of multilines
            tbNameMLStyleNew.Visible = true;
            // nameMLStyleOld is assigned after Text, so the TextChanged raised by this line
            // compares against the previous value of nameMLStyleOld. KeyPress and LostFocus
            // compare the text with nameMLStyleOld again before renaming, so a flag set at this
            // point does not rename anything by itself.
            tbNameMLStyleNew.Text = Conversions.ToString(lbListStyles.Items[lbListStyles.SelectedIndex]);
            nameMLStyleOld = Conversions.ToString(lbListStyles.Items[lbListStyles.SelectedIndex]);
            tbNameMLStyleNew.Focus();
            // The whole name is selected so that the first key typed replaces it.
            tbNameMLStyleNew.Select(0, tbNameMLStyleNew.Text.Length);

        }

        #endregion

        #region "Committing Customairation"

        #region "Processing of event of press of keys in window "tbNameMLStyleNew""

        /// <summary>
        /// Key rules for the rename box. A space is suppressed. Enter commits the rename only when
        /// the text differs from the original name and the rename flag is set. Backspace lowers
        /// countNewName and any other key raises it, so countNewName is a keystroke count, not the
        /// text length.
        /// </summary>
        private void tbNameMLStyleNew_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            //User does not have right to assign style MLine  name with containing of ctar(space)
            if (Operators.CompareString(Conversions.ToString(e.KeyChar), " ", false) == 0)
            {

                e.KeyChar = '\0';

            }
            else if (e.KeyChar == '\r' && Operators.CompareString(tbNameMLStyleNew.Text, nameMLStyleOld, false) != 0 && flagRenameMLineStyle)
            {
                // Enter confirms renaming of multiline style
                if (!(RenameMLineStyle())) { return; }
                else { flagRenameMLineStyle = false; return; }
            }

            // 8 is the Backspace character code.
            if ((((int)e.KeyChar == 8)))
            {
                countNewName = countNewName - 1;
            }
            else
            {
                //Incrementation of counter of number of characters
                countNewName = countNewName + 1;
                if ((countNewName == 33))
                {

                    // The key that would bring the count to 33 is suppressed and the counter is
                    // held at 32. Every further key other than Backspace is then suppressed with
                    // the same warning; for example, at 32 counted keys, typing "x" shows the
                    // warning and leaves the text unchanged.
                    e.KeyChar = '\0';
                    countNewName = 32;
                    MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.tbNameMLStyleNew_KeyPress_32, My.StyleMLine.Resources.StyleMLine_Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                }

            }

        }

        #endregion

        #region "Processing of event of leaving of window "tbNameMLStyleNew""

        /// <summary>
        /// Leaving the box commits a pending rename under the same conditions as Enter.
        /// MLNewStyleMLine takes the typed name even when the flag is clear. renameSelectedIndex is
        /// reset first, so a later list click is not compared with the row being renamed.
        /// </summary>
        private void tbNameMLStyleNew_LostFocus(object sender, System.EventArgs e)
        {
            if (Operators.CompareString(tbNameMLStyleNew.Text, nameMLStyleOld, false) != 0)
            {
                StyleMLineCom.MLNewStyleMLine = tbNameMLStyleNew.Text;

                renameSelectedIndex = Conversions.ToString(-1);

                if (flagRenameMLineStyle)
                {

                    if (!(RenameMLineStyle())) { return; }
                    else { flagRenameMLineStyle = false; }
                }
            }
        }

        #endregion

        /// <summary>
        /// The flag is set only while the text differs from the original name. Typing the original
        /// name back clears it, and then neither Enter nor leaving the box renames anything.
        /// </summary>
        private void tbNameMLStyleNew_TextChanged(object sender, EventArgs e)
        {
            if (Operators.CompareString(tbNameMLStyleNew.Text, nameMLStyleOld, false) != 0)
            {
                flagRenameMLineStyle = true;
            }
            else
            {
                flagRenameMLineStyle = false;
            }

        }

        #region "Process of renaming of currently used style of multilines (if it is possible)"

        /// <summary>
        /// Renames the style named nameMLStyleOld to the text of tbNameMLStyleNew, inside a
        /// transaction nested in curTransParent, so the rename is kept only if OK is pressed.
        /// Returns false when nameMLStyleOld is not an exact key of the style dictionary or when
        /// Teigha throws. No check for an empty or already used name is made here; the text goes to
        /// the database as typed. The list row, labels and edit box are refreshed in every case,
        /// and when no rename happened, CurrentSample still holds the previous name.
        /// </summary>
        private bool RenameMLineStyle()
        {
            bool RenameMLineStyle = false;
            using (Transaction curTrans = curDb.TransactionManager.StartTransaction())
            {
                try
                {
                    DBDictionary mlStyleDict = (DBDictionary)curTrans.GetObject(curDb.MLStyleDictionaryId, OpenMode.ForWrite);
                    // Check whether the needed multiline style already exists or not
                    if ((IsDbDictionaryExist(mlStyleDict, nameMLStyleOld) == true))
                    {
                        foreach (System.Collections.DictionaryEntry Rec in mlStyleDict)
                        {
                            MlineStyle mspace = (MlineStyle)curTrans.GetObject((ObjectId)Rec.Value, OpenMode.ForWrite);

                            if (Operators.CompareString(Strings.UCase(mspace.Name), Strings.UCase(nameMLStyleOld), false) == 0)
                            {

                                // MlineStyle.Name and the dictionary key are separate values. Both
                                // are changed so that the style's own name and the key used by the
                                // mlStyleDict[...] lookups in this form agree.
                                mspace.Name = tbNameMLStyleNew.Text;
                                mlStyleDict.SetName(nameMLStyleOld, tbNameMLStyleNew.Text);
                                // Commit ends this transaction, so the loop stops at once and no
                                // further GetObject call uses it.
                                curTrans.Commit();
                                break;
                            }
                        }
                        StyleMLineCom.CurrentSample = tbNameMLStyleNew.Text;
                        StyleMLineCom.MLNewStyleMLine = StyleMLineCom.CurrentSample;
                        //Filling new name of multilines style to "arrlstListStyle" after renaming of style of multiline in evviVel
                        i = 0;
                        IEnumerator enumBaza = null;
                        try
                        {
                            enumBaza = StyleMLineCom.arrlstListStyle.GetEnumerator();
                            while (enumBaza.MoveNext())
                            {
                                string styleName = Conversions.ToString(enumBaza.Current);
                                if (Operators.CompareString(styleName, nameMLStyleOld, false) == 0)
                                {
                                    // arrlstListStyle is kept in step with the database so later
                                    // lookups by name still find this style; its description keeps
                                    // the same position in arrlstDescrMLineStl.
                                    StyleMLineCom.arrlstListStyle[i] = tbNameMLStyleNew.Text;
                                    break;
                                }
                                i += 1;
                            }
                        }
                        finally
                        {
                            if (enumBaza is System.IDisposable)
                            {
                                (enumBaza as System.IDisposable).Dispose();
                            }
                        }

                        RenameMLineStyle = true;
                    }
                    else
                    {
                        RenameMLineStyle = false;
                    }
                }
                catch (Teigha.Runtime.Exception Ex)
                {
                    //Message about of non-successful getting of pinter and checking add 
                    //of style of multilines to directory
                    MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.RenameMLineStyle_Handling_Exceptions + nameMLStyleOld + ">" + "\r" + Ex, My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    RenameMLineStyle = false;
                }
            }
            //Putting down check box of renatil=mng of style of MLine
            nameMLStyleOld = "";
            flagRenameMLineStyle = false;
            //Refilling list item of style of MLine with new name
            lbListStyles.Items[lbListStyles.SelectedIndex] = StyleMLineCom.CurrentSample;
            //Refilling label of current style of MLine against new (renamed) name

            lbCurSample.Text = Conversions.ToString(lbListStyles.Items[lbListStyles.SelectedIndex]);
            //Refilling name of current style of MLine after renaming
            StyleMLineCom.BazaStyleMLine = lbCurSample.Text;

            //Filling label with description of current style of MLine
            int descrIndex = StyleMLineCom.arrlstListStyle.IndexOf(StyleMLineCom.CurrentSample);
            if (descrIndex >= 0)
                labDescription.Text = Conversions.ToString(StyleMLineCom.arrlstDescrMLineStl[descrIndex]);
            //Remove window for renaming of style of MLine
            tbNameMLStyleNew.Visible = false;
            return RenameMLineStyle;
        }

        #endregion

        #endregion

        #region "Control of btMove (Button) (* ВЫДЕЛИТЬ *)"

        /// <summary>
        /// The delete rules are checked in this order. Nothing happens when no sample is shown
        /// (empty or a single space). STANDARD, under its English or its localized name, is never
        /// deleted, and neither is the style named by CMLSTYLE. A style still referenced in the
        /// drawing is refused. Only after all of these pass is the user asked to confirm, and the
        /// erase is kept only when OK commits curTransParent.
        /// </summary>
        private void btMove_Click(object sender, System.EventArgs e)
        {
            StyleMLineCom.flgOperation = 500;
            bool commStyle = true;
            string message = " ";
            using (Transaction curTrans = curDb.TransactionManager.StartTransaction())
            {
                DBDictionary mlStyleDict = (DBDictionary)curTrans.GetObject(curDb.MLStyleDictionaryId, OpenMode.ForRead);
                try
                {

                    //If chosen by flag of operation btMove (Button) (goal:Удаление элемента)
                    //Check whether any style is chosen 
                    if ((Operators.CompareString(lbCurSample.Text, "", false)) != 0 & (Operators.CompareString(lbCurSample.Text, " ", false)) != 0)
                    {
                        //Check whether it is not the STANDARD style
                        if ((Operators.CompareString(Strings.UCase(lbCurSample.Text), "STANDARD", false) == 0 | (Operators.CompareString(Strings.UCase(lbCurSample.Text), My.StyleMLine.Resources.StyleMLine_Resources.STANDARD, false) == 0)))
                        {
                            message = " ";
                            commStyle = false;
                        }
                        else
                        {
                            //Check whether it currently used style
                            string currentStyle = Conversions.ToString(Application.GetSystemVariable("CMLSTYLE"));
                            if ((Operators.CompareString(Strings.UCase(currentStyle), Strings.UCase(lbCurSample.Text), false) == 0))
                            {
                                message = My.StyleMLine.Resources.StyleMLine_Resources.Current_Style;
                                commStyle = false;
                            }
                            else
                            {
                                //Check whether the style is used in the drawing
                                ObjectIdCollection acIdCol = new ObjectIdCollection();
                                ObjectId mObj;
                                mObj = (ObjectId)(mlStyleDict[Strings.UCase(StyleMLineCom.CurrentSample)] ?? default(ObjectId));
                                acIdCol.Add(mObj);
                                curDb.Purge(acIdCol);
                                // Purge leaves in the collection only ids that are not referenced,
                                // so a count of 0 means the style is still used by something in
                                // the drawing.
                                if (acIdCol.Count == 0)
                                {
                                    message = My.StyleMLine.Resources.StyleMLine_Resources.Style_To_Use;
                                    commStyle = false;
                                }
                            }
                        }
                        //Analysis of possibility to delete style of multiline
                        if ((commStyle != true))
                        {
                            MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.btMove_Click_Can_Not_be_Removed_1 + "\r" + My.StyleMLine.Resources.StyleMLine_Resources.btMove_Click_Can_Not_be_Removed_2 + "\r" + string.Format(My.StyleMLine.Resources.StyleMLine_Resources.btMove_Click_Can_Not_be_Removed_3, message, StyleMLineCom.CurrentSample), My.StyleMLine.Resources.StyleMLine_Resources.Notice, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            // MsgBox returns MsgBoxResult, in which 6 is Yes. The result passes
                            // through a string here, hence the numeric comparison.
                            string answer = Conversions.ToString((int)Interaction.MsgBox(string.Format(My.StyleMLine.Resources.StyleMLine_Resources.Answer_Move, StyleMLineCom.CurrentSample), MsgBoxStyle.YesNo | MsgBoxStyle.Question, My.StyleMLine.Resources.StyleMLine_Resources.Notice));

                            if (Conversions.ToDouble(answer) == 6)
                            {
                                foreach (System.Collections.DictionaryEntry Rec in mlStyleDict)
                                {
                                    MlineStyle mspace = (MlineStyle)curTrans.GetObject((ObjectId)Rec.Value, OpenMode.ForWrite);
                                    //Deleting style of multilines from db of drawing (TheDWG file) if it is possible
                                    if (Operators.CompareString(Strings.UCase(mspace.Name), Strings.UCase(StyleMLineCom.CurrentSample), false) == 0)
                                    {

                                        // Names are compared ignoring case, and only the first
                                        // match is erased.
                                        mspace.Erase();
                                        break;
                                    }
                                }
                                //Refilling box of description of multiline style after deleting of one item of list of multilines styles
                                CompletingSpisokStyle(lbCurStyleMLine.Text);

                            }

                        }
                    }

                    // This is reached on every path that does not throw, refusals included; a
                    // refusal leaves nothing to commit. A Teigha exception skips the Commit, so
                    // the nested transaction is rolled back when it is disposed.
                    curTrans.Commit();
                }
                catch (Teigha.Runtime.Exception Ex)
                {
                    //Message about of non-successful getting of pinter and checking add 
                    //of style of multilines to directory
                    MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.btMove_Click_Handling_Exceptions + StyleMLineCom.CurrentSample + "\r" + Ex, My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        #endregion


        #endregion
        #region "Procedures which prepare list of multilines styles, current style of multilines and check whether the style of multiline is needed for utilization, define possibility of change of multiline styles, initialasing of position of separators of whole part from fractional one and set of labels of added FORM"

        #region "Initializatioon of manage after remaiery of list of styles of multilines"

        /// <summary>
        /// Rebuilds the list box and the parallel name and description lists from the style
        /// dictionary, then selects the entry whose name equals newNameStyleMLine, ignoring case.
        /// Clearing the list box drops the selection, so when no entry matches, nothing stays
        /// selected while the labels and StyleMLineCom.CurrentSample keep their earlier values.
        /// arrlstImageMLineStl is cleared but not refilled here.
        /// </summary>
        internal bool CompletingSpisokStyle(string newNameStyleMLine)

        {

            bool CompletingSpisokStyle = false;

            // These locals hide the fields of the same name, so the list comes from whichever
            // drawing is active when this runs.
            Document curDoc = Application.DocumentManager.MdiActiveDocument;
            Database curDb = curDoc.Database;
            Editor ed = curDoc.Editor;

            using (Teigha.DatabaseServices.Transaction curTrans = curDb.TransactionManager.StartTransaction())
            {
                Teigha.DatabaseServices.DBDictionary mlStyleDict = (Teigha.DatabaseServices.DBDictionary)curTrans.GetObject(curDb.MLStyleDictionaryId, Teigha.DatabaseServices.OpenMode.ForRead);


                try
                {
                    //Filling array list box "arrlstListStyle" with added values - names of styles of multilines files, dsecription and image
                    StyleMLineCom.arrlstListStyle.Clear();
                    StyleMLineCom.arrlstDescrMLineStl.Clear();
                    StyleMLineCom.arrlstImageMLineStl.Clear();
                    lbListStyles.Items.Clear();

                    // Each style adds one entry to each list at the same position, which the
                    // name-based description lookups rely on.
                    foreach (System.Collections.DictionaryEntry Rec in mlStyleDict)
                    {
                        //Defining pointer for DBObject
                        Teigha.DatabaseServices.MlineStyle mspace = (Teigha.DatabaseServices.MlineStyle)curTrans.GetObject((Teigha.DatabaseServices.ObjectId)Rec.Value, Teigha.DatabaseServices.OpenMode.ForRead);
                        // Adding name of style of multilines to list box "lbListStyles"
                        lbListStyles.Items.Add(mspace.Name);
                        // Adding name of style of multilines to array "arrlstListStyle" 
                        StyleMLineCom.arrlstListStyle.Add(mspace.Name);
                        // Adding description of multiline style to array "arrlstDescrMLineStl" with buffering of records about description of style of multilines
                        StyleMLineCom.arrlstDescrMLineStl.Add(mspace.Description);

                    }

                    //Classification of array of box "lbListStyles", putting down property "Sorted" in "True" state
                    lbListStyles.Sorted = true;

                    //Defining whether multiline f given name of not
                    int i = 0;
                    // From here on the list box is in alphabetical order, while arrlstListStyle
                    // and arrlstDescrMLineStl stay in dictionary order. A list box index must
                    // therefore not be used to index those lists; descriptions are looked up by
                    // name instead.
                    int loopTo = lbListStyles.Items.Count - 1;
                    for (i = 0; i <= loopTo; i++)
                    {
                        // The match ignores case. The label and CurrentSample take
                        // newNameStyleMLine as passed, not as the name is stored.
                        if (Operators.CompareString(Strings.UCase(Conversions.ToString(lbListStyles.Items[i])), Strings.UCase(newNameStyleMLine), false) == 0)
                        {
                            //Defining sequence number of style of multiline
                            lbListStyles.SelectedIndex = i;
                            //Reassigning label of current style of multilines
                            lbCurSample.Text = newNameStyleMLine;
                            //To use identifier of chosen sample + passport
                            StyleMLineCom.CurrentSample = lbCurSample.Text;
                            //New name of style of multilines
                            StyleMLineCom.MLNewStyleMLine = StyleMLineCom.CurrentSample;
                            //Backup copy for cancel in case of cancel of changing
                            StyleMLineCom.BazaStyleMLine = lbCurSample.Text;
                            //Filling description of chosen style of multilines
                            int j = 0;
                            IEnumerator enumBaza = null;
                            try
                            {
                                enumBaza = StyleMLineCom.arrlstListStyle.GetEnumerator();
                                while (enumBaza.MoveNext())
                                {
                                    string styleName = Conversions.ToString(enumBaza.Current);
                                    if (Operators.CompareString(styleName, newNameStyleMLine, false) == 0)
                                    {
                                        labDescription.Text = Conversions.ToString(StyleMLineCom.arrlstDescrMLineStl[j]);
                                        break;
                                    }
                                    j = j + 1;
                                }
                            }
                            finally
                            {
                                if (enumBaza is System.IDisposable)
                                {
                                    (enumBaza as System.IDisposable).Dispose();
                                }
                            }
                        }
                    }

                    //Defining the current style of multilines
                    lbCurStyleMLine.Text = Conversions.ToString(Application.GetSystemVariable("CMLSTYLE"));
                    //Save chosen name of current multiline for saving in defferences of FORM after block change
                    StyleMLineCom.CurStyleMLine = lbCurStyleMLine.Text;


                    //Managment of buttons and fields
                    ManagementAccessButtons();
                }

                catch (Teigha.Runtime.Exception Ex)
                {
                    //Message of appearence of non-standard situation in case if unsuccessful adding of style of multilines to directory

                    MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.CompletingSpisokStyle_Handling_Exceptions + "\r" + Ex, My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
            }

            return CompletingSpisokStyle;
        }

        #endregion


        #region "Initialazation of buttons and fields after load UI.StyleMLineUI"

        /// <summary>
        /// Enables the buttons by comparing StyleMLineCom.CurrentSample with CMLSTYLE. Create, Load
        /// and Save are always enabled, and Install is enabled only when the sample is not the
        /// current style. STANDARD can never be renamed or deleted, and the current style can be
        /// changed and renamed but not deleted. Any style that CheckApplyMLStylesComNum reports in
        /// use loses Change, Rename and Delete. STANDARD is the exception: it keeps Change while it
        /// is the only style in the dictionary.
        /// </summary>
        private void ManagementAccessButtons()

        {
            //Initialization of property "Enable" of buttons "Установить", "Создать", "Изменить", "Переименовать",
            //"Выделить", "Загрузить" и "Сохранить"
            btInstall.Enabled = false;
            btCreate.Enabled = true;
            btChange.Enabled = false;
            btRename.Enabled = false;
            btMove.Enabled = false;
            btLoad.Enabled = true;
            btRemain.Enabled = true;

            //(((If standard style of multilines was chosen)))
            //"Стандарт"
            if (Operators.CompareString(Strings.UCase(StyleMLineCom.CurrentSample), "STANDARD", false) == 0 | Operators.CompareString(Strings.UCase(StyleMLineCom.CurrentSample), My.StyleMLine.Resources.StyleMLine_Resources.STANDARD, false) == 0)
            {
                //(((If current style of multilines of Standard for saving in evviVel)))
                //"Стандарт"
                string currentSample = Strings.UCase(StyleMLineCom.CurrentSample);
                string currentStyle = Conversions.ToString(Application.GetSystemVariable("CMLSTYLE"));
                if (Operators.CompareString(currentSample, Strings.UCase(currentStyle), false) == 0)
                {
                    btInstall.Enabled = false;
                }
                else
                {
                    btInstall.Enabled = true;
                }

                btChange.Enabled = true;
                btRename.Enabled = false;
                btMove.Enabled = false;
                //If style of multilines currently is applied in DWG-file, buttons "Изменить" and "Переименовать"
                //for this multilines style
                if (CheckApplyMLStylesComNum(StyleMLineCom.CurrentSample))
                {
                    //When chosen style for editing is equal to chosen style of multilines in evviVel
                    if (StyleMLineCom.commonNumberMLStyleBD == 1)
                    {
                        // commonNumberMLStyleBD is the number of styles in the dictionary. A
                        // drawing whose only style is STANDARD gives 1 and keeps Change enabled;
                        // with STANDARD plus two more styles it is 3, and Change is disabled.
                        btChange.Enabled = true;
                    }
                    else
                    {
                        btChange.Enabled = false;
                    }
                }
            }
            else
            {
                //(((If the chosen style of multilines is not standard)))

                //Ask whether the chosen style of multilines is used in evviVel
                string currentSample = Strings.UCase(StyleMLineCom.CurrentSample);
                string currentStyle = Conversions.ToString(Application.GetSystemVariable("CMLSTYLE"));
                if (Operators.CompareString(currentSample, Strings.UCase(currentStyle), false) == 0)
                {
                    btInstall.Enabled = false;
                    btChange.Enabled = true;
                    btRename.Enabled = true;
                    btMove.Enabled = false;

                    //If in style of multilines for choosing "CurrentSampleLev" to chosen style for editing is applied in DWS-file and buttons "Изменить" and "Переименовать" block
                    if (CheckApplyMLStylesComNum(StyleMLineCom.CurrentSample))
                    {
                        //for this multilines style
                        btChange.Enabled = false;
                        btRename.Enabled = false;
                    }
                }
                else
                {
                    //Unlocking button of «Установить», «Изменить», «Переименовать» and «Выделить»
                    btInstall.Enabled = true;
                    btChange.Enabled = true;
                    btRename.Enabled = true;
                    btMove.Enabled = true;

                    //If style of multilines is currently applied in the DWG-file then lock buttons "Изменить", 
                    //"Переименовать" and "Выделить" for this style of multilines
                    if (CheckApplyMLStylesComNum(StyleMLineCom.CurrentSample))
                    {
                        btChange.Enabled = false;
                        btRename.Enabled = false;
                        btMove.Enabled = false;
                    }
                }
            }

        }

        #endregion


        #region "Checking of usage of multiline style in DWG-database"
        //Aplied style can't be removed 
        //There is a built-in function in the drawing dictionaries
        //because it has multiline applied multiline style 
        //(point in the dictionary pointing to one of the applied).

        //Function is FALSE if the multiline style is applied
        //That is, if there is no element in the drawing database,
        //which is indicated by a point in the dictionary
        //For example: "STANDARD" or "GOST2.303 5"
        //AND
        //Function is TRUE if mutiline style is not applied
        //Т.е. в базе чертежа отсутствует элемент на который имеется указатель в словаре.
        //Например: отсутствует в базе любых мультилиний элемент "Новый стиль" или "GOST2.303 5_100"

        private bool CheckApplyMLStyles(string nameMLStyle)

        {
            bool CheckApplyMLStyles = true;
            using (Transaction curTrans = curDb.TransactionManager.StartTransaction())
            {
                DBDictionary mlStyleDict = (DBDictionary)curTrans.GetObject(curDb.MLStyleDictionaryId, OpenMode.ForRead);
                try
                {
                    //Creating set of indentifiers
                    ObjectIdCollection acIdCol = new ObjectIdCollection();
                    //Defining name of current MLS
                    ObjectId mObj;
                    mObj = (ObjectId)(mlStyleDict[Strings.UCase(StyleMLineCom.CurrentSample)] ?? default(ObjectId));
                    acIdCol.Add(mObj);

                    //Checking items of set
                    curDb.Purge(acIdCol);

                    //Checking identifiers in set
                    if (acIdCol.Count > 0)
                    {
                        CheckApplyMLStyles = false;
                    }
                }

                catch (Teigha.Runtime.Exception Ex)
                {
                    //Message about not successful getting in addition and checking of style for multilines in directory
                    MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.CheckApplyMLStyles_Handling_Exceptions + StyleMLineCom.CurrentSample + "\r" + Ex, My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            return CheckApplyMLStyles;
        }

        //Function to check repetition of multiline style in evviVel drawing database

        private bool CheckApplyMLStylesComNum(string nameMLStyle)

        {
            // Returns true when the style named by StyleMLineCom.CurrentSample is referenced in
            // the drawing and false when it could be purged. As a side effect
            // commonNumberMLStyleBD ends up holding the number of entries in the multiline style
            // dictionary, not the purge count. If a Teigha exception is thrown before the purge
            // test, the result stays true and commonNumberMLStyleBD stays 1.
            bool CheckApplyMLStylesComNum = true;
            StyleMLineCom.commonNumberMLStyleBD = 1;
            using (Transaction curTrans = curDb.TransactionManager.StartTransaction())
            {
                DBDictionary mlStyleDict = (DBDictionary)curTrans.GetObject(curDb.MLStyleDictionaryId, OpenMode.ForRead);

                try
                {
                    //Creating collection of identifiers
                    ObjectIdCollection acIdCol = new ObjectIdCollection();

                    //1.Проверяем, используется ли текущий стиль мультилинии в чертеже
                    ObjectId mObj;
                    mObj = (ObjectId)(mlStyleDict[Strings.UCase(StyleMLineCom.CurrentSample)] ?? default(ObjectId));
                    acIdCol.Add(mObj);

                    //Checking elements to remove
                    curDb.Purge(acIdCol);

                    // Purge removes from the collection every id that is still referenced and
                    // erases nothing, which is why this transaction is never committed. A count of
                    // 1 means Purge kept the id, so the style is unreferenced; a count of 0 means
                    // it is in use.
                    if (acIdCol.Count > 0)
                    {
                        CheckApplyMLStylesComNum = false;
                    }

                    //Number of names of used styles
                    StyleMLineCom.commonNumberMLStyleBD = acIdCol.Count;

                    //2.Перебираем все имена стилей мультилиний по словарю и получаем суммарное количество стилей
                    ObjectIdCollection acIdCol2 = new ObjectIdCollection();
                    // The purge count just stored in commonNumberMLStyleBD is replaced below by
                    // the number of dictionary entries, and only that final value reaches
                    // ManagementAccessButtons.
                    foreach (System.Collections.DictionaryEntry Rec in mlStyleDict)
                    {
                        MlineStyle mspace = (MlineStyle)curTrans.GetObject((ObjectId)Rec.Value, OpenMode.ForRead);

                        ObjectId mObj2;
                        mObj2 = (ObjectId)(mlStyleDict[Strings.UCase(mspace.Name)] ?? default(ObjectId));
                        acIdCol2.Add(mObj2);

                    }
                    //Number of styles
                    StyleMLineCom.commonNumberMLStyleBD = acIdCol2.Count;
                }

                catch (Teigha.Runtime.Exception Ex)
                {
                    //Message about not successful getting in addition and checking of style for multilines in directory
                    MessageBox.Show(My.StyleMLine.Resources.StyleMLine_Resources.CheckApplyMLStyles_Handling_Exceptions + StyleMLineCom.CurrentSample + "\r" + Ex, My.StyleMLine.Resources.StyleMLine_Resources.Handling_Exceptions, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            return CheckApplyMLStylesComNum;
        }
        #endregion

        #region "Checking existens dictionary name (function)"

        //Procedure IsDbDictionaryExist is used to check whether the selected directory DBDictionary
        //exist or not.
        private bool IsDbDictionaryExist(DBDictionary parent, string dictname)
        {
            //This is a procedure to check existing of required directory for  MLine Styles in evviVel. We will use
            //the dictionary enumerator. The check value is returned boolean.
            bool IsDbDictionaryExist = false;
            // Keys are compared exactly and case-sensitively, so a key that differs only in case
            // is not found. An empty dictionary gives false.
            DbDictionaryEnumerator Rec = null;

            try
            {
                Rec = parent.GetEnumerator();

                while (Rec.MoveNext())
                {
                    DBDictionaryEntry entry = Rec.Current;
                    if (Operators.CompareString(entry.Key, dictname, false) == 0)
                    {
                        IsDbDictionaryExist = true;  // key founded
                        break;
                    }
                }
            }
            finally
            {
                if (!(Rec == null))
                {
                    ((IDisposable)Rec).Dispose();
                }
            }

            return IsDbDictionaryExist;
        }
        #endregion

        #region "Procedure to define the character of recording of separator in the line of number divider(Процедура PVar_Define)"

        //Procedure PVar_Define is used to determine the way of the displaying numbers that is displaying with a comma or a dot separates the numbers before the delimiter. 
        //This procedure is required because Ukrainian and Russian locale uses a comma, and English language uses a dot as the delimiter.
        private void PVar_Define()
        {
            // This procedure PVar_Define is used to separate fractional numbers by comma (the Russian standard) or period (International Standard)

            Interaction.Err().Clear();

            //This procedures defines the symbol of decimal delimiter: comma "," and dot "."
            try
            {
                //Check
                if (Conversions.ToDouble(Strings.Format("60.00", "#0.00000000000000")) == 60)
                {
                    //Fix it
                    StyleMLineCom.spDS = ".";
                }

                //Otherwise comma
                StyleMLineCom.spDS = ",";
            }
            catch (System.Exception)
            {
                //This blockis necessary to process non typical situation when separator can not define
                //by some kind of error in next instuctions.

                //When error appears than is it means decimal separator "," still now it is correct
                StyleMLineCom.spDS = ",";
                Interaction.Err().Clear();
            }

        }
        #endregion

        #endregion

        /// <summary>
        /// KeyPreview is set on the form, so Esc reaches this handler even while a control has
        /// focus. The key code is compared with a value read from resources.
        /// </summary>
        private void StyleMlineUI_KeyDown(object sender, KeyEventArgs e)
        {
            //Actions due to pressing ESC
            if ((int)e.KeyCode == Conversions.ToDouble(My.StyleMLine.Resources.StyleMLine_Resources.Code_of_button_Esc))
            {
                // escaping the current DWG db transaction			
                curTransParent.Dispose();

                //Closement of FORM without applying of changes
                this.Close();
            }

        }

        /// <summary>
        /// Commit makes the nested renames and deletions permanent. It has to come before Dispose,
        /// because disposing an uncommitted transaction rolls them back.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            //Applying and closing the dialog box
            //Commit trasactions
            curTransParent.Commit();
            // escaping the current DWG db transaction			
            curTransParent.Dispose();
            Close();
        }
    }
}
