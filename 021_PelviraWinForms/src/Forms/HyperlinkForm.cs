/*
 * Shows a small modal dialog for editing a hyperlink's address and display text, and hands it to
 * the RTF hyperlink code through IHyperlinkEditDialog. The constructor builds the controls and may
 * prefill the address from the clipboard. The caller sets LinkAddress and LinkValue, calls
 * EditHyperlink with a native owner handle, and reads both properties back when that call returns
 * true. EditHyperlink sets a flag that OnShown reads to center the window on its owner through
 * user32 calls. WndProc rewrites hit-test results so the window can only be resized horizontally.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Text.Rtf;
namespace Pelvira.WinForms.Forms
{
    public class HyperlinkForm : Form, RtfEmbeddedHyperlinkExtensions.IHyperlinkEditDialog
    {
        RealModify _realMod;

        /// Set by EditHyperlink and read in OnShown
        private bool _centerOnOwner;

        



        /// <summary>
        /// Controls are built first, so the TextChanged handler is already attached when the
        /// clipboard prefill sets the address, and the OK button's enabled state follows it.
        /// Clipboard text is copied only when it is shorter than 260 characters, so 300 characters
        /// leaves the box empty.
        /// </summary>
        public HyperlinkForm()
        {
            McInitializeComponent();
            Icon = McContext.MainIcon;
            _realMod = new RealModify(this);

            if (Clipboard.ContainsText())
            {
                string clipboardText = Clipboard.GetText();

                if (clipboardText.Length < 260)
                {
                    _linkAddressTextBox.Text = clipboardText;
                }
            }

            // Selecting the prefilled text lets the user's first keystroke replace it.
            _linkAddressTextBox.SelectAll();
        }

        #region IHyperlinkEditDialog

        /// <summary>
        /// Gets the link address
        /// </summary>        
        public string LinkAddress
        {
            get
            {
                // Return the empty string instead of null to prevent exceptions caused by 
                // [D1106] Cannot pass nulls as native parameter
                // when we call RtfLinkAnalyzer.RemoveLink(_link) which expects a string as a parameter.
                string link = _linkAddressTextBox.Text;
                if (link == null) return String.Empty;
                return link;
            }
            set
            {                
                // Null is stored as the empty string. Assigning text raises TextChanged, which
                // recomputes whether OK is enabled.
                _linkAddressTextBox.Text = value != null ? value : String.Empty;

            }
        }

        /// <summary>
        /// Gets the link value
        /// </summary>    
        public string LinkValue
        {
            get
            {
                // Return the empty string instead of null to prevent exceptions caused by 
                // [D1106] Cannot pass nulls as native parameter
                // when we call RtfLinkAnalyzer.RemoveLink(_link) which expects a string as a parameter.
                string linkValue = _linkValueTextBox.Text;
                // A blank display text falls back to the address, so an empty box with address
                // "abc" yields "abc".
                if (string.IsNullOrEmpty(linkValue))
                {
                    linkValue = LinkAddress; // default to the link address
                }

                if (linkValue == null) return String.Empty;

                return linkValue;
            }
            set
            {
                _linkValueTextBox.Text = value !=null ? value : String.Empty;
                
            }
        }

        protected override void OnShown(EventArgs e)
        {
            PerformLayout(); // ensure that the [_okButton] is sized according to the text because we need to know its size for centering
            // Only EditHyperlink sets _centerOnOwner, so a form shown any other way keeps its
            // normal placement.
            if (_centerOnOwner) CenterWindowOnOwner();
                        
            base.OnShown(e);
        }        

        /// <summary>
        /// We override WndProc to restrict resizing of the form to the horizontal direction.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // The base call runs first, so m.Result already holds the default hit-test code that
            // the block below remaps.
            base.WndProc(ref m);

           
            if (m.Msg == 132 /*WM_NCHITTEST*/)
            {
                // Message structure:
                // m.Msg contains the message id.
                // m.WParam, m.LParam contain addittional message-dependent info.
                // m.Result is filled by [WndProc] and thus could hold return value for this specific message.
                int result = m.Result.ToInt32();

                // For example, a hit on the bottom-right corner returns 17 and becomes 11, so a
                // drag there changes only the width. Top and bottom edges become a plain border
                // that cannot be dragged, and all other codes pass through unchanged.
                if (result == 12 || result == 15 /*HTTOP, HTBOTTOM*/) // Top and bottom edges do not resize
                    result = 18; //HTBORDER
                else if (result == 13 || result == 16 /*HTTOPLEFT, HTBOTTOMLEFT*/)
                    result = 10; //HTLEFT
                else if (result == 14 || result == 17 /*HTTOPRIGHT, HTBOTTOMRIGHT*/)
                    result = 11; //HTRIGHT
                
                m.Result = new IntPtr(result);
            }
          
        }

        private void LinkAddressTextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // OK stays disabled while the address is empty.
            _okButton.Enabled = !string.IsNullOrEmpty(tb.Text);          
        }


        /// <summary>
        /// Pinvoke
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)] 
        private static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        /// <summary>
        /// The field order matches the Win32 RECT that GetWindowRect fills: the screen coordinates
        /// of the left, top, right and bottom edges.
        /// </summary>
        private struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);

        /// <summary>
        /// Reads the owner's screen rectangle and puts this form's center at its center. For
        /// example, an owner spanning 100..500 horizontally and a form 200 wide give left = 300 -
        /// 100 = 200. Returns without moving the form when the window has no owner.
        /// </summary>
        private void CenterWindowOnOwner()
        {
            IntPtr hWndParent = GetWindow(Handle, 4/*GW_OWNER*/);
            if (hWndParent == IntPtr.Zero) return;
            RECT rcParent = new RECT();
            GetWindowRect(hWndParent, ref rcParent);

            // [left, top, right, bottom] are the coordinates of the borders of the window
            int newLeft = (rcParent.left + rcParent.right) / 2 - Size.Width / 2;
            int newTop = (rcParent.top + rcParent.bottom) / 2 - Size.Height / 2;
            this.Location = new Point(newLeft, newTop);
        }
        #endregion

        #region IHyperlinkEditDialog_explicit
        /// <summary>
        /// These explicit implementations forward to the public properties, so the same null
        /// handling applies whether the form is used through the interface or directly.
        /// </summary>
        string RtfEmbeddedHyperlinkExtensions.IHyperlinkEditDialog.LinkAddress
        {
            get { return this.LinkAddress; }
            set { this.LinkAddress = value; }
        }
        string RtfEmbeddedHyperlinkExtensions.IHyperlinkEditDialog.LinkValue
        {
            get { return this.LinkValue; }
            set { this.LinkValue = value; }
        }

        /// <summary>
        /// Returns true only when the dialog closes with OK. Cancel, closing the window, or any
        /// exception while showing gives false.
        /// </summary>
        bool RtfEmbeddedHyperlinkExtensions.IHyperlinkEditDialog.EditHyperlink(IntPtr hWndOwner)
        {
            _centerOnOwner = true; // OnShown centers the window on its owner

            try
            {
                // Manual positioning makes the form use its Location, which OnShown then sets by
                // centering on the owner.
                StartPosition = FormStartPosition.Manual;
                // We need a wrapper anyway because [ShowDialog] does not accept [IntPtr], so let [McContext.MainWindow()] be the default owner
                IWin32Window owner = McContext.MainWindow();
                // A handle that is not a live window leaves the main window as the owner.
                // Otherwise a NativeWindow wraps the handle so ShowDialog can accept it.
                if (IsWindow(hWndOwner))
                {
                    NativeWindow nw = new NativeWindow();
                    nw.AssignHandle(hWndOwner);
                    owner = nw;
                }
                DialogResult dr = ShowDialog(owner);
                if (dr == DialogResult.OK) return true;
            }
            catch (Exception ) { } // the return value will be false
            return false;
        }
        #endregion


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HyperlinkForm));
            _linkAddressTextBox = new TextBox();
            _linkValueTextBox = new TextBox();
            _okButton = new Button();
            TableLayoutPanel tableLayoutPanel1 = new TableLayoutPanel();
            Panel panel1 = new Panel();
            Button _cancelButton = new Button();
            Label _linkAddressLabel = new Label();
            Label _linkValueLabel = new Label();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_linkAddressTextBox, 1, 1);
            tableLayoutPanel1.Controls.Add(_linkValueTextBox, 1, 0);
            tableLayoutPanel1.Controls.Add(panel1, 0, 2);
            tableLayoutPanel1.Controls.Add(_linkAddressLabel, 0, 1);
            tableLayoutPanel1.Controls.Add(_linkValueLabel, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _linkAddressTextBox
            // 
            resources.ApplyResources(_linkAddressTextBox, "_linkAddressTextBox");
            _linkAddressTextBox.Name = "_linkAddressTextBox";
            _linkAddressTextBox.TextChanged += new System.EventHandler(this.LinkAddressTextBox_TextChanged);
            // 
            // _linkValueTextBox
            // 
            resources.ApplyResources(_linkValueTextBox, "_linkValueTextBox");
            _linkValueTextBox.Name = "_linkValueTextBox";
            // 
            // panel1
            // 
            tableLayoutPanel1.SetColumnSpan(panel1, 2);
            panel1.Controls.Add(_okButton);
            panel1.Controls.Add(_cancelButton);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // _okButton
            // 
            resources.ApplyResources(_okButton, "_okButton");
            _okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            _okButton.Name = "_okButton";
            _okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;
            // 
            // _linkAddressLabel
            // 
            resources.ApplyResources(_linkAddressLabel, "_linkAddressLabel");
            _linkAddressLabel.Name = "_linkAddressLabel";
            // 
            // _linkValueLabel
            // 
            resources.ApplyResources(_linkValueLabel, "_linkValueLabel");
            _linkValueLabel.Name = "_linkValueLabel";
            // 
            // HyperlinkForm
            // 
            AcceptButton = _okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            CancelButton = _cancelButton;
            Controls.Add(tableLayoutPanel1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "HyperlinkForm";
            ShowInTaskbar = false;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Constructs the controls and loads resources through McCompResMan, and is the method the
        /// constructor calls. The table puts the display text in row 0, the address in row 1, and a
        /// button panel spanning both columns in row 2. Layout stays suspended while properties are
        /// applied.
        /// </summary>
        private void McInitializeComponent()
        {
            McCompResMan resources = new McCompResMan(typeof(HyperlinkForm));
            _linkAddressTextBox = new TextBox();
            _linkValueTextBox = new TextBox();
            _okButton = new Button();
            TableLayoutPanel tableLayoutPanel1 = new TableLayoutPanel();
            Panel panel1 = new Panel();
            Button _cancelButton = new Button();
            Label _linkAddressLabel = new Label();
            Label _linkValueLabel = new Label();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_linkAddressTextBox, 1, 1);
            tableLayoutPanel1.Controls.Add(_linkValueTextBox, 1, 0);
            tableLayoutPanel1.Controls.Add(panel1, 0, 2);
            tableLayoutPanel1.Controls.Add(_linkAddressLabel, 0, 1);
            tableLayoutPanel1.Controls.Add(_linkValueLabel, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _linkAddressTextBox
            // 
            resources.ApplyResources(_linkAddressTextBox, "_linkAddressTextBox");
            _linkAddressTextBox.Name = "_linkAddressTextBox";
            _linkAddressTextBox.TextChanged += new System.EventHandler(this.LinkAddressTextBox_TextChanged);
            // 
            // _linkValueTextBox
            // 
            resources.ApplyResources(_linkValueTextBox, "_linkValueTextBox");
            _linkValueTextBox.Name = "_linkValueTextBox";
            // 
            // panel1
            // 
            tableLayoutPanel1.SetColumnSpan(panel1, 2);
            panel1.Controls.Add(_okButton);
            panel1.Controls.Add(_cancelButton);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // _okButton
            // 
            resources.ApplyResources(_okButton, "_okButton");
            _okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            _okButton.Name = "_okButton";
            _okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;
            // 
            // _linkAddressLabel
            // 
            resources.ApplyResources(_linkAddressLabel, "_linkAddressLabel");
            _linkAddressLabel.Name = "_linkAddressLabel";
            // 
            // _linkValueLabel
            // 
            resources.ApplyResources(_linkValueLabel, "_linkValueLabel");
            _linkValueLabel.Name = "_linkValueLabel";
            // 
            // HyperlinkForm
            // 
            AcceptButton = _okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            CancelButton = _cancelButton;
            Controls.Add(tableLayoutPanel1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "HyperlinkForm";
            ShowInTaskbar = false;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Each lookup first tries the culture from McContext.GetCulture. If that throws, it
        /// repeats without an explicit culture, so the base manager falls back to its default
        /// culture lookup.
        /// </summary>
        private class McCompResMan : ComponentResourceManager
        {
            /// <summary>
            /// Read on every call, so a change of culture takes effect on the next lookup.
            /// </summary>
            private System.Globalization.CultureInfo Culture => McContext.GetCulture();

            public McCompResMan(Type t) : base(t) { }

            public override object GetObject(string name)
            {
                try { return base.GetObject(name, Culture); }
                catch { }
                return base.GetObject(name);
            }

            /// <summary>
            /// Declared without override, so this version runs only when called through a
            /// McCompResMan reference.
            /// </summary>
            public System.IO.UnmanagedMemoryStream GetStream(string name)
            {
                try { return base.GetStream(name, Culture); }
                catch { }
                return base.GetStream(name);
            }

            public override string GetString(string name)
            {
                try { return base.GetString(name, Culture); }
                catch { }
                return base.GetString(name);
            }

            /// <summary>
            /// The caller's culture argument is ignored. The McContext culture is tried first, then
            /// the invariant culture, and a failure of both is swallowed, so the value keeps
            /// whatever properties it had.
            /// </summary>
            public override void ApplyResources(object value, string objectName, System.Globalization.CultureInfo culture)
            {
                try { base.ApplyResources(value, objectName, Culture); }
                catch
                {
                    try { base.ApplyResources(value, objectName, System.Globalization.CultureInfo.InvariantCulture); }
                    catch { }
                }
            }
        }
        #endregion

        private IContainer components;
        /// <summary>
        /// Display text of the link. Leaving it blank makes LinkValue fall back to the address.
        /// </summary>
        private TextBox _linkValueTextBox;
        /// <summary>
        /// Address box. Its TextChanged handler decides whether OK is enabled.
        /// </summary>
        private TextBox _linkAddressTextBox;
        /// <summary>
        /// Enabled only while the address is non-empty. It is also the form's AcceptButton and
        /// closes the dialog with OK.
        /// </summary>
        private Button _okButton;
    }
}
