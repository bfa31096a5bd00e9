/*
 * Edits a path-valued system variable inline: a text box fills the panel, and a square "..."
 * button docked right opens a file dialog. Text typed or picked is mirrored into the panel's Text,
 * which is the value EditingApproved reports. Enter, focus leaving the panel, or OK in the dialog
 * approves. Escape or a cancelled dialog cancels. Typing recolours the text box and shows a
 * tooltip when the text equals the default.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SystemVariable.EventArgs;
using SystemVariable.EventHandlers;

using SysVarMonitor;

namespace SystemVariable
{
    public class EditorFilePath : Panel
    {
        #region Events

        [Category("Action")]
        public event EventHandlers.EditingApproved EditingApproved;

        [Category("Action")]
        public event EventHandlers.EditingCanceled EditingCanceled;

        #endregion

        #region Variables

        private Data _sysvar;

        /// <summary>
        /// Child text box; each change is copied into this.Text by _tbValue_TextChanged.
        /// </summary>
        private SysVarMonitor.TextBox _tbValue;

        private SysVarMonitor.Button _btnBrowse;

        /// <summary>
        /// Non-null only while the file dialog is open. The focus-loss handler uses this to ignore
        /// the focus the modal dialog takes.
        /// </summary>
        private OpenFileDialog ofdFile;

        /// <summary>
        /// True stores only the picked file's name; false stores the full path.
        /// </summary>
        private bool _isFileName;

        private ToolTip tltpTip;

        #endregion
        
        #region Constructors

        public EditorFilePath( Data sysvar)
        {
            init();
            loadData( sysvar);
        }

        /// <summary>
        /// Runs the one-argument constructor first, then overrides the false that init set.
        /// </summary>
        public EditorFilePath( Data sysvar, bool isfilename) : this( sysvar)
        {
            _isFileName = isfilename;
        }

        #endregion

        #region Events

        #region Control event

        private void EditorFilePath_SizeChanged( object sender, System.EventArgs e)
        {
            // The button is docked right, so only its size is set here; the text box takes the
            // remaining width. A 300x22 panel gives a 22x22 button and a 278-wide text box.
            this._btnBrowse.Height = this.ClientSize.Height;
            this._btnBrowse.Width = this._btnBrowse.Height;

            this._tbValue.Height = this.ClientSize.Height;
            this._tbValue.Width = this.ClientSize.Width - this._btnBrowse.Width;
        }

        private void EditorFilePath_BackColorChanged( object sender, System.EventArgs e)
        {
            _tbValue.BackColor = this.BackColor;
            _btnBrowse.BackColor = this.BackColor;
        }

        private void EditorFilePath_ForeColorChanged( object sender, System.EventArgs e)
        {
            // Read-only or default text keeps the panel's colour; any other text gets the
            // highlight colour.
            if ( _sysvar.IsReadOnly || Utility.CheckValueIsDefaultByDescription( _sysvar, _tbValue.Text))
            {
                _tbValue.ForeColor = this.ForeColor;
            }
            else
            {
                _tbValue.ForeColor = VisualStyleManager.NotDefaultTextColor;
            }

            _btnBrowse.ForeColor = this.ForeColor;
        }

        private void EditorString_LostFocus( object sender, System.EventArgs e)
        {
            // Approves only when focus has left both children and no file dialog is open.
            if ( this.Visible && ! this.ContainsFocus && this.ofdFile == null)
            {
                OnEditingApproved();
            }
        }

        #endregion

        #region Edit event

        /// <summary>
        /// Exact key match: modified Escape or Enter is ignored.
        /// </summary>
        private void EditorFilePath_KeyUp( object sender, KeyEventArgs e)
        {
            if ( e.KeyData == Keys.Escape)
            {
                OnEditingCanceled();
                return;
            }

            if ( e.KeyData == Keys.Enter)
            {
                OnEditingApproved();
            }
        }

        #endregion

        #region Textbox event

        private void _tbValue_LostFocus( object sender, System.EventArgs e)
        {
            this.Text = _tbValue.Text;
            // Raises the panel's LostFocus from the child, so the single check in
            // EditorString_LostFocus decides whether the edit ends.
            this.OnLostFocus( e);
        }

        #endregion

        #region Button event

        private void _btnBrowse_LostFocus( object sender, System.EventArgs e)
        {
            this.OnLostFocus( e);
        }

        private void _btnBrowse_Click( object sender, System.EventArgs e)
        {
            ofdFile = new OpenFileDialog();
            ofdFile.Multiselect = false;

            // SafeFileName is the name without its folder; FileName is the full path. Either is
            // written to both Text and the text box before approving.
            if ( ofdFile.ShowDialog() == DialogResult.OK)
            {
                if ( _isFileName)
                {
                    this.Text = ofdFile.SafeFileName;
                    _tbValue.Text = ofdFile.SafeFileName;
                }
                else
                {
                    this.Text = ofdFile.FileName;
                    _tbValue.Text = ofdFile.FileName;
                }

                OnEditingApproved();
            }
            else
            {
                OnEditingCanceled();
            }

            // Cleared after either outcome, so later focus loss can approve again.
            ofdFile = null;
        }

        #endregion

        #endregion

        #region Children event

        private void _tbValue_TextChanged( object sender, System.EventArgs e)
        {
            this.Text = _tbValue.Text;

            // Without a variable, or when it is read-only, no default check applies: normal
            // colour, no tooltip.
            if ( this._sysvar == null || this._sysvar.IsReadOnly)
            {
                _tbValue.ForeColor = this.ForeColor;
                tltpTip.RemoveAll();
                return;
            }
            
            if ( Utility.CheckValueIsDefaultByDescription( _sysvar, _tbValue.Text))
            {
                _tbValue.ForeColor = this.ForeColor;

                Rectangle rect = this.ClientRectangle;
                // The tooltip appears just below the panel for 3000 ms.
                tltpTip.Show( SystemVariableLocalization.Default_value, this, rect.X, rect.Y + rect.Height, 3000);
            }
            else
            {
                _tbValue.ForeColor = VisualStyleManager.NotDefaultTextColor;
                tltpTip.RemoveAll();
            }
        }

        #endregion

        #region Methods

        #region Mothods private 

        private void init()
        {
            // Hidden while children are built and handlers attached, then shown at the end of
            // init.
            this.Visible = false;

            this.Focus();

            // Default is full path; the two-argument constructor may change it after init.
            _isFileName = false;

            _btnBrowse = new SysVarMonitor.Button();
            this._btnBrowse.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._btnBrowse.FlatStyle = FlatStyle.Popup;
            this._btnBrowse.UseCompatibleTextRendering = true;
            this._btnBrowse.Font = new Font( _btnBrowse.Font.Name, 8);
            this._btnBrowse.Dock = DockStyle.Right;
            this._btnBrowse.Text = "...";
            this._btnBrowse.Click += _btnBrowse_Click;
            this._btnBrowse.KeyUp += EditorFilePath_KeyUp;
            this._btnBrowse.LostFocus += _btnBrowse_LostFocus;
            this.Controls.Add( _btnBrowse);

            _tbValue = new SysVarMonitor.TextBox();
            this._tbValue.AutoSize = false;
            this._tbValue.BorderStyle = BorderStyle.Fixed3D;
            this._tbValue.LostFocus += _tbValue_LostFocus;
            this._tbValue.KeyUp += EditorFilePath_KeyUp;
            this._tbValue.TextChanged += _tbValue_TextChanged;
            this.Controls.Add( _tbValue);

            tltpTip = new ToolTip();

            this.SizeChanged += EditorFilePath_SizeChanged;
            this.ForeColorChanged += EditorFilePath_ForeColorChanged;
            this.BackColorChanged += EditorFilePath_BackColorChanged;
            this.KeyUp += EditorFilePath_KeyUp;
            this.LostFocus += EditorString_LostFocus;

            this.Visible = true;
        }

        private void loadData( Data sysvar)
        {
            _sysvar = sysvar;

            if ( _sysvar != null)
            {
                this.Text = _sysvar.ValueString;

                // Assigning the text box the text it already holds raises no TextChanged, so this
                // branch repeats the colour and tooltip logic. A fresh box has empty text, so this
                // runs when the stored value is empty.
                if ( this._tbValue.Text == _sysvar.ValueString)
                {
                    if ( this._sysvar.IsReadOnly)
                    {
                        _tbValue.ForeColor = this.ForeColor;
                        tltpTip.RemoveAll();
                    }
                    else if ( Utility.CheckValueIsDefaultByDescription( _sysvar, _tbValue.Text))
                    {
                        _tbValue.ForeColor = this.ForeColor;

                        Rectangle rect = this.ClientRectangle;
                        tltpTip.Show( SystemVariableLocalization.Default_value, this, rect.X, rect.Y + rect.Height, 3000);
                    }
                    else
                    {
                        _tbValue.ForeColor = VisualStyleManager.NotDefaultTextColor;
                        tltpTip.RemoveAll();
                    }  
                }

                // Normally raises TextChanged, which syncs this.Text and applies colouring.
                _tbValue.Text = _sysvar.ValueString;

                _tbValue.BringToFront();
                _tbValue.Focus();
            }
        }

        private void OnEditingApproved()
        {
            tltpTip.RemoveAll();

            if ( this.EditingApproved != null)
            {
                if ( _sysvar != null)
                {
                    // Reports this.Text, which TextChanged, the text box's focus loss and the
                    // dialog keep equal to the shown path.
                    EventArgs.EditingApproved args = new EventArgs.EditingApproved( _sysvar.Name, this.Text);
                    this.EditingApproved( this, args);
                }
                else
                {
                    // A subscriber but no variable turns approval into cancellation.
                    OnEditingCanceled();
                }
            }
        }

        private void OnEditingCanceled()
        {
            tltpTip.RemoveAll();

            if ( this.EditingCanceled != null)
            {
                EventArgs.EditingCanceled args;
                if ( _sysvar != null)
                {
                    args = new EventArgs.EditingCanceled( _sysvar.Name);
                }
                else
                {
                    // Cancellation without a variable carries an empty name.
                    args = new EventArgs.EditingCanceled( "");
                }
                
                this.EditingCanceled( this, args);
            }
        }

        #endregion

        #region Methods override

        protected override void OnGotFocus( System.EventArgs e)
        {
            base.OnGotFocus( e);

            // Any focus given to the panel moves on to the text box, so typing starts there at
            // once.
            this._tbValue.Focus();
        }

        #endregion

        #endregion
    }
}
