/*
 * Shows a system variable's colour as an inline editor: a painted viewer strip and a drop-down
 * arrow sit over an owner-drawn ComboBox of colour items. Picking an item, or the "more colours"
 * entry that opens the host colour dialog, sets ciCurrent. Enter, closing the list or focus
 * leaving every child then raise EditingApproved with the value Utility derives from ciCurrent.
 * Escape raises EditingCanceled. The constructor must run init before loadData, because loadData
 * fills controls that init creates.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using SystemVariable.EventArgs;
using SystemVariable.EventHandlers;

using Teigha.Colors;

using HostMgd.Windows;

using SysVarMonitor;

using Color = Teigha.Colors.Color;

namespace SystemVariable
{
    public class EditorColor : Control
    {
        #region Event

        [Category("Action")]
        public event EventHandlers.EditingApproved EditingApproved;

        [Category("Action")]
        public event EventHandlers.EditingCanceled EditingCanceled;

        #endregion

        #region Variables

        /// <summary>
        /// Variable being edited; when null, approval falls through to cancellation.
        /// </summary>
        private Data _sysvar;

        /// <summary>
        /// Items in the same order as comboBox.Items, so a combo index also indexes this array.
        /// </summary>
        private ColorItem[] arrColorItem;

        /// <summary>
        /// Colour that approval reports; it changes only on a list pick or an OK from the colour
        /// dialog.
        /// </summary>
        private ColorItem ciCurrent;

        /// <summary>
        /// Set while the modal colour dialog is open, so the focus loss it causes does not approve
        /// the edit early.
        /// </summary>
        private bool isDialogActivated;

        private Viewer itemMain;

        private ComboBox comboBox;

        private Control buttonDropDown;

        private ToolTip tltpTip;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts hidden in init and is shown, raised and focused only after loadData has filled
        /// the controls.
        /// </summary>
        public EditorColor( Data sysvar)
        {
            init();
            loadData(sysvar);

            this.Visible = true;
            base.BringToFront();
            this.Focus();
        }

        #endregion

        #region Events

        #region Editor event

        /// <summary>
        /// Approval fires even when nothing is selected (index -1). If the colour dialog is
        /// cancelled, ciCurrent keeps its old item and that item is approved again.
        /// </summary>
        private void EditorColor_DropDownClosed( object sender, System.EventArgs e)
        {
            if ( comboBox.SelectedIndex >= 0)
            {
                if ( arrColorItem[comboBox.SelectedIndex].Value == SystemVariableLocalization.EditorColor_MoreColors)
                {
                    isDialogActivated = true;
                    setCurrentColorItemFromColorDialog();
                    this.Focus();
                    isDialogActivated = false;
                }
                else
                {
                    ciCurrent = arrColorItem[comboBox.SelectedIndex];
                }

                this.Text = ciCurrent.Descr;
            }

            OnEditingApproved();
        }

        private void EditorColor_LostFocus( object sender, System.EventArgs e)
        {
            // ContainsFocus covers all three children, so moving focus between them does not end
            // the edit. Only leaving the whole editor does.
            if ( this.Visible && ! this.ContainsFocus && ! this.isDialogActivated)
            {
                OnEditingApproved();
            }
        }

        private void EditorColor_KeyUp( object sender, KeyEventArgs e)
        {
            // KeyData includes modifiers, so Shift+Enter or Ctrl+Escape match neither branch.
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

        #region Component event

        private void comboBox_DrawItem( object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();

            ColorItem ci;
            // Index -1 is the combo's closed edit area; it always shows the variable's stored
            // value, not the highlighted row.
            if ( e.Index == -1)
            {
                ci = Utility.GetColorItemByValue( _sysvar, _sysvar.ValueString);
            }
            else
            {
                ci = arrColorItem[e.Index];
                if ( Utility.CheckValueIsDefaultByDescription( _sysvar, ci.Descr))
                {
                    // Adds the Default state flag so the painter and the tooltip branch below can
                    // mark the variable's default colour.
                    e = new DrawItemEventArgs( e.Graphics, e.Font, e.Bounds, e.Index, e.State | DrawItemState.Default, e.ForeColor, e.BackColor);
                }

                // The row matching the stored value is drawn bold, even while another row is
                // highlighted.
                if ( ci.Value == Utility.GetColorItemByValue( _sysvar, _sysvar.ValueString).Value)
                {
                    e = new DrawItemEventArgs( e.Graphics, new Font( e.Font, FontStyle.Bold), e.Bounds, e.Index, e.State, e.ForeColor, e.BackColor);
                }
            }
            
            VisualStyleManager.PaintColorItem( (Control) sender, e, ci);

            if ( e.State.HasFlag( DrawItemState.Selected))
            {
                if ( e.State.HasFlag( DrawItemState.Default))
                {
                    // Converts the cursor position to combo coordinates, so the tooltip appears
                    // beside the pointer for 3000 ms.
                    Rectangle rect = comboBox.RectangleToClient( new Rectangle( Cursor.Position, System.Windows.Forms.Cursors.Default.Size));
                    tltpTip.Show( SystemVariableLocalization.Default_value, comboBox, rect.X, rect.Y + rect.Height / 2, 3000);
                }
                else
                {
                    tltpTip.RemoveAll();
                }
            }
        }

        private void buttonDropDown_Paint( object sender, PaintEventArgs e)
        {
            Control btn = (Control) sender;

            VisualStyleManager.Paint3DBorders( btn, e, false);

            // Draws a down arrow whose tip is at (x0, y0). On a 20x20 button: x0=10, y0=11, and
            // the rows at y=10, 9 and 8 span 9-11, 8-12 and 7-13.
            int x0 = btn.Width / 2;
            int y0 = btn.Height / 2 + 1;

            Pen p = new Pen( VisualStyleManager.MainEnabledTextColor);
            Point point0 = new Point( x0, y0 - 3);
            Point point = new Point( x0, y0);
            e.Graphics.DrawLine( p, point0, point);

            for ( int i = 1; i < 4; i++)
            {
                Point curPoint = new Point( x0 - i, y0 - i);
                Point nxtPoint = new Point( x0 + i, y0 - i);

                e.Graphics.DrawLine( p, curPoint, nxtPoint);
            }
        }

        private void itemMain_Paint(object sender, PaintEventArgs e)
        {
            VisualStyleManager.Paint3DBorders((Control)sender, e, false);
        }

        private void itemMain_Click( object sender, System.EventArgs e)
        {
            // A second click on the viewer while the list is open confirms the edit instead of
            // reopening the list.
            if ( comboBox.DroppedDown)
            {
                OnEditingApproved();
                return;
            }

            comboBox.DroppedDown = true;
            comboBox.Focus();
        }

        private void buttonDropDown_Click( object sender, System.EventArgs e)
        {
            this.comboBox.DroppedDown = true;
            comboBox.Focus();
        }

        #endregion

        #region Control event

        private void EditorColor_ForeColorChanged( object sender, System.EventArgs e)
        {
            // Normal colour for read-only or default values, otherwise the highlight colour for a
            // changed value.
            if ( _sysvar.IsReadOnly || Utility.CheckValueIsDefaultByDescription( _sysvar, itemMain.Text))
            {
                itemMain.ForeColor = this.ForeColor;
            }
            else
            {
                itemMain.ForeColor = VisualStyleManager.NotDefaultTextColor;
            }

            comboBox.ForeColor = this.ForeColor;
        }

        private void EditorColor_BackColorChanged( object sender, System.EventArgs e)
        {
            this.comboBox.BackColor = this.BackColor;
            itemMain.BackColor = this.BackColor;
            this.buttonDropDown.BackColor = this.BackColor;
        }

        private void EditorColor_SizeChanged( object sender, System.EventArgs e)
        {
            // Keeps the arrow square at the right edge. For a 200x20 client: button 20x20 at
            // x=180, viewer 180 wide, combo beneath both at full 200.
            this.buttonDropDown.Height = this.ClientSize.Height;
            this.buttonDropDown.Width = this.ClientSize.Height;
            this.buttonDropDown.Top = 0;
            this.buttonDropDown.Left = this.ClientSize.Width - this.buttonDropDown.Width;

            this.comboBox.Bounds = ClientRectangle;

            // A narrow editor still gets a 100-pixel list, plus 20 when there are more items than
            // fit without scrolling.
            if ( comboBox.Width < 100)
            {
                comboBox.DropDownWidth = 100;

                if ( comboBox.Items.Count > comboBox.MaxDropDownItems)
                {
                    comboBox.DropDownWidth += 20;
                }
            }

            Rectangle itemMainRect = new Rectangle( 0, 0, buttonDropDown.Left, this.ClientSize.Height);
            itemMain.Bounds = itemMainRect;
        }

        private void EditorColor_GotFocus( object sender, System.EventArgs e)
        {
            // Focus is pushed to the viewer, so key and focus events arrive through its handlers.
            itemMain.Focus();
        }

        #endregion

        #region Children event

        private void itemMain_EditingApproved( object sender, EventArgs.EditingApproved e)
        {
            // Passes the viewer's own approval upward with the viewer as sender, not this editor.
            if ( this.EditingApproved != null)
            {
                this.EditingApproved( sender, e);
            }
        }

        #endregion

        #endregion

        #region Property

        public override bool Focused { 
            get
            {
                // Counts focus in any child, so callers see the composite as focused. itemMain is
                // null-checked because it is created partway through init.
                return base.Focused || this.comboBox.Focused || ( this.itemMain != null && this.itemMain.Focused) || this.buttonDropDown.Focused;
            }
        }
        
        #endregion

        #region Methods

        #region Private

        private void init()
        {
            this.Visible = false;

            this.ciCurrent = new ColorItem();

            this.isDialogActivated = false;

            comboBox = new ComboBox();
            this.comboBox.AutoSize = false;
            this.comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox.FlatStyle = FlatStyle.Popup;
            // Owner drawing routes every row and the edit area through comboBox_DrawItem.
            comboBox.DrawMode = DrawMode.OwnerDrawVariable;
            comboBox.DropDownClosed += EditorColor_DropDownClosed;
            comboBox.KeyUp += EditorColor_KeyUp;
            comboBox.LostFocus += EditorColor_LostFocus;
            comboBox.DrawItem += comboBox_DrawItem;
            this.Controls.Add( comboBox);

            itemMain = new Viewer();
            itemMain.Click += itemMain_Click;
            itemMain.LostFocus += EditorColor_LostFocus;
            itemMain.Paint += itemMain_Paint;
            itemMain.EditingApproved += itemMain_EditingApproved;
            itemMain.KeyUp += EditorColor_KeyUp;
            this.Controls.Add( itemMain);
            // Viewer and arrow are added after the combo and brought to front, so they cover it.
            // The combo is only seen as its drop-down list.
            itemMain.BringToFront();

            buttonDropDown = new Control();
            buttonDropDown.Click += buttonDropDown_Click;
            buttonDropDown.Paint += buttonDropDown_Paint;
            buttonDropDown.KeyUp += EditorColor_KeyUp;
            buttonDropDown.LostFocus += EditorColor_LostFocus;
            this.Controls.Add( buttonDropDown);
            buttonDropDown.BringToFront();

            tltpTip = new ToolTip();

            this.SizeChanged += EditorColor_SizeChanged;
            this.ForeColorChanged += EditorColor_ForeColorChanged;
            this.BackColorChanged += EditorColor_BackColorChanged;
            this.KeyUp += EditorColor_KeyUp;
            this.LostFocus += EditorColor_LostFocus;
            this.GotFocus += EditorColor_GotFocus;
        }

        private void loadData( Data sysvar)
        {
            _sysvar = sysvar;

            if ( _sysvar != null)
            {
                arrColorItem = Utility.GetColorItemsForComboBox( _sysvar);
                comboBox.Items.AddRange( arrColorItem);
                // Sizes the list to show every item with no scrolling: ItemHeight times the count,
                // plus 2.
                comboBox.DropDownHeight = comboBox.ItemHeight * this.arrColorItem.Length + 2;

                ciCurrent = Utility.GetColorItemByValue( _sysvar, _sysvar.ValueString);
                // No break, so if values repeat the last matching index is selected. If none
                // match, the selection stays unset.
                for ( int i = 0; i < arrColorItem.Length; i++)
                {
                    if ( arrColorItem[i].Value == ciCurrent.Value)
                    {
                        comboBox.SelectedIndex = i;
                    }
                }

                itemMain.LoadData( _sysvar);

                this.Text = ciCurrent.Descr;
            }
        }

        private string getRealValue()
        {
            if ( _sysvar != null)
            {
                return Utility.GetColorValueByColorItem( _sysvar, ciCurrent);
            }

            // Reached only without a variable, where OnEditingApproved cancels before calling
            // this; kept as a fallback.
            return this.Text;
        }

        private void setCurrentColorItemFromColorDialog()
        {
            HostMgd.Windows.ColorDialog cd = new HostMgd.Windows.ColorDialog();
            cd.Color = Color.FromColor( this.ciCurrent.Color);
            cd.IncludeByBlockByLayer = Utility.IsColorDataHasByLayerAndByBlock( _sysvar);
            // Index-only variables get just the ACI tab, so the dialog cannot return a true
            // colour.
            if ( Utility.IsColorDataIndexOnly( _sysvar))
            {
                cd.SetDialogTabs( HostMgd.Windows.ColorDialog.ColorTabs.ACITab);
            }
            if ( cd.ShowDialog() == DialogResult.OK)
            {
                ColorItem ci = new ColorItem();
                ci.Color = cd.Color.ColorValue;

                // Maps the dialog result to the value strings this editor uses: by-layer "256",
                // by-block "0", none "257", indexed colours their index. Any other kind gets a
                // single space.
                if ( cd.Color.IsByLayer)
                {
                    ci.Value = "256";
                }
                else if ( cd.Color.IsByBlock)
                {
                    ci.Value = "0";
                }
                else if ( cd.Color.IsNone)
                {
                    ci.Value = "257";
                }
                else if ( cd.Color.IsByAci)
                {
                    ci.Value = cd.Color.ColorIndex.ToString();
                }
                else
                {
                    ci.Value = " ";
                }

                ciCurrent = ci;
            }
        }

        private void OnEditingApproved()
        {
            // Closes the list and clears any tooltip first, so nothing stays on screen after the
            // editor reports.
            comboBox.DroppedDown = false;
            tltpTip.RemoveAll();

            // With no subscriber nothing happens; with a subscriber but no variable, the edit is
            // reported as cancelled.
            if ( this.EditingApproved != null)
            {
                if ( _sysvar != null)
                {
                    EventArgs.EditingApproved args = new EventArgs.EditingApproved( _sysvar.Name, getRealValue());
                    this.EditingApproved( this, args);
                }
                else
                {
                    OnEditingCanceled();
                }
            }
        }

        private void OnEditingCanceled()
        {
            comboBox.DroppedDown = false;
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
                    // With no variable, the cancellation still fires, using an empty name.
                    args = new EventArgs.EditingCanceled( "");
                }

                this.EditingCanceled( this, args);
            }
        }

        #endregion

        #endregion
    }
}
