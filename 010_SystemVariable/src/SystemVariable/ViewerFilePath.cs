/*
 * Shows a file path as a one-line label with a square "..." button at its right edge, which opens
 * a file dialog and puts the chosen file into Text. Key, mouse-enter and focus-loss events from
 * the button are re-raised as the label's own. A parent watching the label therefore also sees
 * input on the button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SystemVariable {
    public class ViewerFilePath:Label {
        Button _btnBrowse;
        bool _isFileName;

        public ViewerFilePath()
            : base() {
            init();
        }
        public ViewerFilePath(string text)
            : this() {
            Text=text;
        }
        /// <summary>
        /// Chains through the other constructors, so init first sets _isFileName to false and this
        /// line then overrides it.
        /// </summary>
        public ViewerFilePath(string text, bool isfilename)
            : this(text) {
            this._isFileName=isfilename;
        }

        private void init() {
            // Hidden while the button and label styles are set up, then shown at the end of init.
            Visible=false;
            _isFileName=false;
            _btnBrowse=new Button();
            _btnBrowse.Dock=DockStyle.Right;
            _btnBrowse.Text="...";
            _btnBrowse.Click+=new EventHandler(_btnBrowse_Click);
            _btnBrowse.MouseEnter+=new EventHandler(_btnBrowse_MouseEnter);
            _btnBrowse.KeyUp+=new KeyEventHandler(ViewerFilePath_KeyUp);
            _btnBrowse.KeyPress+=new KeyPressEventHandler(ViewerFilePath_KeyPress);
            _btnBrowse.KeyDown+=new KeyEventHandler(ViewerFilePath_KeyDown);
            _btnBrowse.LostFocus+=new EventHandler(ViewerFilePath_LostFocus);
            Controls.Add(_btnBrowse);
            _btnBrowse.BringToFront();
            AutoEllipsis=true;
            AutoSize=false;
            BorderStyle=System.Windows.Forms.BorderStyle.None;
            TextAlign=ContentAlignment.MiddleLeft;
            FlatStyle=FlatStyle.Flat;
            SizeChanged+=new EventHandler(ViewerFilePath_SizeChanged);
            Visible=true;
        }

        private void _btnBrowse_MouseEnter(object sender, System.EventArgs e) {
            OnMouseEnter(e);
        }

        private void ViewerFilePath_KeyUp(object sender, KeyEventArgs e) {
            OnKeyUp(e);
        }

        private void ViewerFilePath_KeyDown(object sender, KeyEventArgs e) {
            OnKeyDown(e);
        }

        private void ViewerFilePath_KeyPress(object sender, KeyPressEventArgs e) {
            OnKeyPress(e);
        }

        private void _btnBrowse_Click(object sender, System.EventArgs e) {
            #region Browse files
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect=false;
            if(dlg.ShowDialog() == DialogResult.OK) {
                // With _isFileName set only the file name is kept, via SafeFileName; otherwise the
                // full path from FileName. Cancelling leaves Text unchanged.
                if(_isFileName)
                    Text = dlg.SafeFileName;
                else
                    Text = dlg.FileName;
            }
            #endregion
        }

        /// <summary>
        /// Keeps the button square, as tall and as wide as the label's client height.
        /// </summary>
        private void ViewerFilePath_SizeChanged(object sender, System.EventArgs e) {
            _btnBrowse.Height=ClientSize.Height;
            _btnBrowse.Width=_btnBrowse.Height;
        }

        private void ViewerFilePath_LostFocus(object sender, System.EventArgs e) {
            OnLostFocus(e);
        }

    }
}
