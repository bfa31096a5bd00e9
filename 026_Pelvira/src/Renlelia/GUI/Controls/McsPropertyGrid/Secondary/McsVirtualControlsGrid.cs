/*
 * Lays out one category of a property grid: a bold title check box that expands or collapses the
 * category, an optional enable check box beside it, and a list of rows that each pair a header
 * control with an editor control. Vertical positions are derived by walking _rows in list order
 * and adding the heights of visible rows under the title band, so GridHeight, SetY, FindRowIndex
 * and SetNestedOpened all measure the same way. Rows are looked up by their own Index rather than
 * list position, and the active row is tracked by that index. Controls are added to the parent's
 * collection, while DrawGrid paints the frame and hands each visible row its own drawing.
 */
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using Pelvira;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class McsVirtualControlsGrid
    {
        public delegate void MouseDownEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Height of the title band; it is set to 0 when the constructor gets isNoTitle, which
        /// moves every row up by that amount.
        /// </summary>
        private int titleHeight = 20;
        /// <summary>
        /// Width reserved for the enable check box left of the title; the title is narrowed and
        /// shifted right by it while that box is visible.
        /// </summary>
        private int titleCheckBoxWidth = 15;

        #region Constructors
        /// <summary>
        /// Creates the title and enable check boxes at (startX, startY) and adds both to the given
        /// collection; rows come later through AddRow. The header column starts at 100 pixels, and
        /// no row is active (-1).
        /// </summary>
        public McsVirtualControlsGrid(string category, int startX, int startY, 
            int width, Control.ControlCollection parentControlCollection, 
            Color titleBackColor, bool isNoTitle, bool isTitleCheckBoxVisible, Control parentControl)
        {
            this._parentControl = parentControl;
            if (isNoTitle)
                this.titleHeight = 0;
            this._startX = startX;
            this._startY = startY;
            this._leftPartWidth = 100;
            this._activeRowIndex = -1;
            this._categoryName = category;
            this._rowsWidth = width;
            // With AutoCheck off, clicking never flips Checked; SetVisible flips it, and
            // titleControl_Paint reads it to draw the expander glyph.
            this._titleControl = new CheckBox() { AutoCheck = false };
            this._titleControl.Text = category;
            this._titleControl.Font = new System.Drawing.Font(this._titleControl.Font, FontStyle.Bold);
            this._titleControl.ForeColor = Color.Black;
            this._titleControl.BackColor = titleBackColor;
            this._titleControl.Top = startY + 1;
            this._titleControl.Height = titleHeight - 2;
            this._titleControl.Paint += new PaintEventHandler(titleControl_Paint);
            this._titleControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            this._titleControl.MouseDown += new MouseEventHandler(title_MouseDown);
            this._titleControl.Name = "_titleControl";
            this._titleControl.TabStop = false;

            this._titleCheckBox = new System.Windows.Forms.CheckBox();
            this._titleCheckBox.Checked = true;
            this._titleCheckBox.Left = startX + 1;
            this._titleCheckBox.Top = startY + 1;
            this._titleCheckBox.BackColor = titleBackColor;            
            this._titleCheckBox.Text = System.String.Empty;
            this._titleCheckBox.Width = titleCheckBoxWidth;
            this._titleCheckBox.Height = titleHeight - 2;
            this._titleCheckBox.MouseDown +=new MouseEventHandler(title_CheckBoxMouseDown);
            // Keeps _isCategoryEnabled equal to the box state on every change, whether it comes
            // from a click or from SetEnabled.
            this._titleCheckBox.CheckedChanged += (s, args) => this._isCategoryEnabled = this._titleCheckBox.Checked;
            this._titleCheckBox.Name = "_titleCheckBox";
            this._titleCheckBox.BackColor = Color.Red;
            this._titleCheckBox.TabStop = false;

            this._isCategoryEnabled = true;
            // Set only after _rowsWidth and _startX are stored, because the setter sizes and
            // places the title from them.
            this.TitleCheckBoxVisible = isTitleCheckBoxVisible;

            parentControlCollection.Add(this._titleControl);
            parentControlCollection.Add(this._titleCheckBox);
            this._titleControl.Show();

            _rows = new List<McsVirtualControlsGridRow>();
            _isVisible = true;
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// The first visible row whose bottom edge passes coordY wins. Example: with _startY 0,
        /// title 20 and two visible rows of 20, y 30 gives the first row, y 45 the second and y 70
        /// gives -1. A y inside the title band also yields the first visible row.
        /// </summary>
        private int FindRowIndex(int coordY)
        {
            int currentHeight = this._startY + titleHeight;
            for(int i=0; i< _rows.Count; i++)
            {
                McsVirtualControlsGridRow oneRow = _rows[i];
                if (oneRow.IsVisible())
                {
                    currentHeight = currentHeight + oneRow.GetHeight();
                    if (currentHeight > coordY)
                        return oneRow.Index;
                }
            }
            return -1;
        }


        /// <summary>
        /// Only visible rows can match; the first whose descriptor name equals propertyName is
        /// returned.
        /// </summary>
        private int FindRowIndexIfVisible(string propertyName)
        {
            for (int i = 0; i < this._rows.Count; i++)
            {
                if ((this._rows[i].IsVisible())
                    && this._rows[i].PropertyDescriptor.Name == propertyName)
                    return this._rows[i].Index;
            }
            return -1;
        }


        /// <summary>
        /// Matches the row's own Index, which need not equal its position in _rows; returns null
        /// when none matches.
        /// </summary>
        private McsVirtualControlsGridRow GetRowByIndex(int rowIndex)
        {
            for (int i = 0; i < this._rows.Count; i++)
                if (this._rows[i].Index == rowIndex)
                    return this._rows[i];
            return null;
        }


        /// <summary>
        /// Each row whose parent is the given row is appended to that row's child list; calling
        /// this twice for one parent adds the children twice.
        /// </summary>
        private void FindChildsForParent(McsVirtualControlsGridRow parent)
        {
            for(int i=0; i<this._rows.Count; i++)
                if (parent == this._rows[i].GetParentRow())
                    parent._childs.Add(this._rows[i]);
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Builds child lists for every row at one nesting level, so it must run after those rows
        /// and their children have been added.
        /// </summary>
        public void FindChildsForParents(int level)
        {
            for (int i = 0; i < this._rows.Count; i++)
                if (level == this._rows[i].GetNestedLevel())
                    FindChildsForParent(this._rows[i]);
        }
        


        /// <summary>
        /// Returns the descriptors of the first row whose GetControl equals the control, or null
        /// when the control is null or no row matches.
        /// </summary>
        public PropertyDescriptor[] GetProperties(Control control)
        {
            if (control == null)
                return null;

            for (int i = 0; i< this._rows.Count; i++)
                if (this._rows[i].GetControl().Equals(control))
                    return this._rows[i].GetProperties();
            return null;
        }


        /// <summary>
        /// This is the same search as GetProperties, returning the row itself.
        /// </summary>
        public McsVirtualControlsGridRow GetRow(Control control)
        {
            if (control == null)
                return null;

            for (int i = 0; i < this._rows.Count; i++)
                if (this._rows[i].GetControl().Equals(control))
                    return this._rows[i];
            return null;
        }


        /// <summary>
        /// This is the same search as GetProperties, returning the row's owner objects.
        /// </summary>
        public object[] GetPropertyOwners(Control control)
        {
            if (control == null)
                return null;

            for (int i = 0; i < this._rows.Count; i++)
                if (this._rows[i].GetControl().Equals(control))
                    return this._rows[i].GetPropertyOwners();
            return null;
        }


        /// <summary>
        /// Returns the live list, so changes made by callers affect layout and lookups.
        /// </summary>
        public IList<McsVirtualControlsGridRow> Rows
        {
            get
            {
                return _rows; ;
            }
        }


        /// <summary>
        /// Returns null without adding anything when properties is null or empty or editor is null.
        /// The new row is placed directly under the current visible content, with a header part
        /// _leftPartWidth wide and the editor taking the rest of _rowsWidth. Only level-0 rows are
        /// made visible here; nested rows are shown through SetNestedOpened.
        /// </summary>
        public McsVirtualControlsGridRow AddRow(PropertyDescriptor[] properties, 
            McPropertyEditor editor, Control.ControlCollection parentControlCollection,
            McsVirtualControlsGridRow parentRow, int nestedLevel, bool hasChilds, 
            object[] propertyOwner, Color rowColor, int rowIndex, int editorIndex,
            bool displayHeaderAsCheckBox)
        {
            if (properties == null)
                return null;          

            if (properties.Length == 0)
                return null;

            if (editor == null)
                return null;

           

            Control header = null;

            // A check-box header lets GetAllCheckedPropertiesNames and SetAllPropertiesChecked
            // reach this row.
            if (displayHeaderAsCheckBox)
                header = new CheckBox();
            else
                header = new Label() { AutoEllipsis = true, AutoSize = false };
            
            // Height is measured before the add, so the new row's own height is not counted in its
            // Y.
            int gridHeight = this.GridHeight();
            this._rows.Add(new McsVirtualControlsGridRow(this._startX, this._startY + gridHeight, this._leftPartWidth,
                   this._rowsWidth - this._leftPartWidth, editor, header, properties,
                   parentRow, nestedLevel, hasChilds, propertyOwner, rowColor, rowIndex, editorIndex));

            parentControlCollection.Add(editor.TargetControl);
            parentControlCollection.Add(header);

            McsVirtualControlsGridRow result = this._rows[this._rows.Count - 1];
            result.ParentGrid = this._parentControl as McsPropertyGrid.Base.McsPropertyGrid;
            if (nestedLevel == 0)
                result.SetVisible(true);
            return result;
        }


        /// <summary>
        /// Title height plus the height of each visible row; hidden rows take no space. Example: a
        /// 20-pixel title, visible rows of 20 and 25, and one hidden row give 65.
        /// </summary>
        public int GridHeight()
        {
            int currentHeight = this.titleHeight;
            for (int i = 0; i < _rows.Count; i++)
                if (this._rows[i].IsVisible())
                    currentHeight = currentHeight + _rows[i].GetHeight();
            return currentHeight;
        }
              
        
        /// <summary>
        /// Title controls move to y+1, and each visible row is restacked under the title in list
        /// order, keeping its X; hidden rows keep their old position.
        /// </summary>
        public void SetY(int y)
        {
            this._startY = y;
            int currentHeight = this.titleHeight;
            this._titleControl.Top = y + 1;
            this._titleCheckBox.Top = y + 1;

            for (int i = 0; i < this._rows.Count; i++)
            {
                McsVirtualControlsGridRow oneRow = this._rows[i];
                if (oneRow.IsVisible())
                {
                    oneRow.SetXY(oneRow.GetX(), y + currentHeight);
                    currentHeight = currentHeight + oneRow.GetHeight();
                }
            }
        }        


        public bool IsVisible()
        {
            return this._isVisible;
        }


        /// <summary>
        /// Checked on the title flips on every call, whatever the argument, so the painted glyph
        /// alternates. Showing makes only level-0 rows visible, while nested rows keep the
        /// visibility the hide gave them; hiding hides every row.
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            _isVisible = isVisible;
            ((this._titleControl as CheckBox)).Checked = !((this._titleControl as CheckBox)).Checked; 

            if (this._isVisible)
            {
                for (int i = 0; i < this._rows.Count; i++)
                    if (this._rows[i].GetNestedLevel() == 0)
                        this._rows[i].SetVisible(true);
            }
            else
            {
                for (int i = 0; i < this._rows.Count; i++)
                    this._rows[i].SetVisible(false);
            }
        }


        /// <summary>
        /// Finds the visible row under coordY with the same summing as FindRowIndex. If that row
        /// has children, it toggles the opened state, shows or hides its direct children, restacks
        /// the later visible rows and returns true. It returns false for a row without children or
        /// for a y below every row.
        /// </summary>
        public bool SetNestedOpened(int coordY)
        {
            int currentHeight = this.titleHeight;
            for (int i = 0; i < _rows.Count; i++)
            {
                McsVirtualControlsGridRow oneRow = _rows[i];
                if (oneRow.IsVisible())
                {
                    currentHeight = currentHeight + oneRow.GetHeight();
                    if (currentHeight + this._startY > coordY)
                    {
                        if (oneRow.HasChilds())
                        {
                            bool isVisible = true;
                            if (oneRow.IsOpened())
                            {

                                oneRow.SetOpened(false);
                                isVisible = false;
                            }
                            else
                                oneRow.SetOpened(true);

                            // Only rows after the toggled one are moved, since their Y depends on
                            // everything above; only rows whose parent is the toggled row change
                            // visibility.
                            for (int j = i + 1; j < this._rows.Count; j++)
                            {
                                McsVirtualControlsGridRow row = this._rows[j];
                                if (oneRow == row.GetParentRow())
                                    row.SetVisible(isVisible);
                                if (row.IsVisible())
                                {                                   
                                    // The Y passed here includes _startY, as in SetY.
                                    row.SetXY(row.GetX(), this._startY + currentHeight);
                                    currentHeight = currentHeight + row.GetHeight();
                                }
                            }
                            return true;
                        }
                        else
                            return false;
                    }
                }
            }
            return false;
        }
        #endregion


        /// <summary>
        /// Negative widths are rejected with false; only the stored width and the title width
        /// change here, while rows are resized by SplitRows.
        /// </summary>
        public bool SetGridWidth(int newGridWidth)
        {
            if (newGridWidth < 0)
                return false;

            this._rowsWidth = newGridWidth;

            // Visible also reads false while a parent is hidden, and then the title gets the full
            // width.
            if (this._titleCheckBox.Visible)
                this._titleControl.Width = newGridWidth - 2 - this.titleCheckBoxWidth;
            else
                this._titleControl.Width = newGridWidth - 2;
            return true;
        }


        /// <summary>
        /// Example: leftPartNewValue 120 and gridwidth 400 give each visible row a 120-pixel header
        /// part and a 280-pixel editor part. Hidden rows are not resized, and rows added later use
        /// the stored _leftPartWidth.
        /// </summary>
        public void SplitRows(int leftPartNewValue, int gridwidth)
        {
            if (this._rowsWidth != gridwidth)
                this.SetGridWidth(gridwidth);

            for (int i = 0; i < this._rows.Count; i++)
                if (this._rows[i].IsVisible())
                    this._rows[i].Split(leftPartNewValue, gridwidth - leftPartNewValue);

            this._leftPartWidth = leftPartNewValue;
        }

        #region Event Handlers
        public event MouseDownEventHandler MouseDown;

        public virtual void OnMouseDownEvent()
        {
            if (this.MouseDown != null)
                this.MouseDown(this, EventArgs.Empty);
        
        }


        /// <summary>
        /// Only presses in the left 20 pixels, where the expander box is painted, raise MouseDown.
        /// </summary>
        void title_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.X < 20)
                this.OnMouseDownEvent();
        }


        /// <summary>
        /// Paints a 14-pixel expander box at the title's top-left corner: a horizontal bar always,
        /// plus a vertical bar when Checked, so Checked shows a plus and unchecked shows a minus.
        /// </summary>
        void titleControl_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillRectangle(Brushes.White, 0, 0, 14, 14);

            if ((this._titleControl as CheckBox).Checked)
                g.DrawLine(Pens.Black, 7, 4, 7, 10);

            g.DrawLine(Pens.Black, 4, 7, 10, 7);

            g.DrawLine(Pens.Black, 1, 1, 1, 13);
            g.DrawLine(Pens.Black, 1, 1, 13, 1);
            g.DrawLine(Pens.Black, 1, 13, 13, 13);
            g.DrawLine(Pens.Black, 13, 1, 13, 13);
        }

        /// <summary>
        /// MouseDown comes before the click toggles the box, so this passes the state from before
        /// the press; the CheckedChanged handler then records the new state.
        /// </summary>
        void title_CheckBoxMouseDown(object sender, MouseEventArgs e)
        {
            this.SetEnabled(this._titleCheckBox.Checked);
        }

        #endregion


        #region Public Methods
        public string GetCategoryName()
        {
            return this._categoryName;
        }


        public bool IsEnabled()
        {
            return this._isCategoryEnabled;
        }


        /// <summary>
        /// Setting Checked also fires the CheckedChanged handler, which writes the same value to
        /// the flag again.
        /// </summary>
        public void SetEnabled(bool isEnabled)
        {
            this._isCategoryEnabled = isEnabled;
            this._titleCheckBox.Checked = isEnabled;
        }        
        #endregion

        #region Drawing Methods
        /// <summary>
        /// Делает активной строку по координате и возвращает её
        /// </summary>
        public McsVirtualControlsGridRow SetActiveRowByCoordinate(int coordY)
        {
            // FindRowIndex gives -1 below the last row, and SetActiveRow then returns null after
            // clearing the old active row.
            int row = this.FindRowIndex(coordY);
            if (this.SetActiveRow(row) != null)
                return this.GetRowByIndex(row);
            return null;
        }


        /// <summary>
        /// Делает активной строку по имени свойства и возвращает её
        /// </summary>
        public McsVirtualControlsGridRow SetActiveRowByName(string propertyName)
        {
            // A hidden row is never found by name, so it cannot become active this way.
            int row = this.FindRowIndexIfVisible(propertyName);
            if (this.SetActiveRow(row) != null)
                return this.GetRowByIndex(row);
            return null;
        }


        public McsVirtualControlsGridRow SetActiveRow(int rowIndex)
        {
            // The previous active row is cleared first, so a failed call leaves no row active.
            this.SetLastActiveFalse();

            if (rowIndex < 0)
                return null;

            McsVirtualControlsGridRow row = this.GetRowByIndex(rowIndex);
            if (row == null)
                return null;

            this._activeRowIndex = rowIndex;
            row.SetActive(true);   
            return row;
        }


        public void SetLastActiveFalse()
        {
            // When no row has the stored index, nothing is reset on a row, but the index still
            // becomes -1.
            McsVirtualControlsGridRow lastActiveRow = GetRowByIndex(_activeRowIndex);
            if(lastActiveRow != null)
                lastActiveRow.SetActive(false);
            this._activeRowIndex = -1;
        }


        /// <summary>
        /// For every row, hidden or not, reloads the standard-values list from the descriptor's
        /// type converter and reloads the editor with the current value read from the row's owners.
        /// Each row needs at least one owner, because propertyOwners[0] is read.
        /// </summary>
        public void RefreshControls()
        {
            for (int i = 0; i < _rows.Count; i++)
            {
                McsVirtualControlsGridRow row = this._rows[i];
                IList<PropertyDescriptor> properties = row.GetProperties();
                object[] propertyOwners = row.GetPropertyOwners();
                object propertyOwner = propertyOwners[0];
                McPropertyEditor editor = row.GetEditor();

                // The service provider is built around the form that contains the parent control.
                IServiceProvider sp = new McsServiceProviderClass(null, this._parentControl.FindForm());
                ITypeDescriptorContext context = new McsTypeDescriptorContext(row.PropertyDescriptor, sp, row.PropertyOwner);
                // The context carries the row's descriptor and owner, so a converter can return a
                // list that depends on the instance.
                System.Collections.ICollection collection = row.PropertyDescriptor.Converter.GetStandardValues(context);
                editor.InitializeIfComboBox(collection);

                editor.InitializeControlVariable(McsTypeConverterManager.GetValue(properties, propertyOwners, false), editor.GetTargetPropertyType());
            }
        }


        /// <summary>
        /// Showing the box narrows the title by titleCheckBoxWidth and moves it right by the same
        /// amount; hiding gives the title the full width from _startX. Both keep a 2-pixel margin.
        /// </summary>
        public bool TitleCheckBoxVisible
        {
            get
            {
                return this._titleCheckBox.Visible;
            }
            set
            {
                this._titleCheckBox.Visible = value;
                if (value)
                {
                    this._titleControl.Width = this._rowsWidth - 2 - this.titleCheckBoxWidth;
                    this._titleControl.Left = this._startX + this.titleCheckBoxWidth;
                }
                else
                {
                    this._titleControl.Width = this._rowsWidth - 2;
                    this._titleControl.Left = this._startX;
                }
            }
        }


        /// <summary>
        /// Names come from the Text of checked header check boxes, so they are the displayed
        /// captions; label headers are skipped.
        /// </summary>
        public List<string> GetAllCheckedPropertiesNames()
        {
            List<string> result = new List<string>();
            for (int i = 0; i < this._rows.Count; i++)
            {
                Control header = this._rows[i].GetHeader();
                if (header is System.Windows.Forms.CheckBox)
                {
                    CheckBox cb = (System.Windows.Forms.CheckBox)header;
                    if (cb.Checked)
                        result.Add(cb.Text);
                }
            }
            return result;
        }


        /// <summary>
        /// Uses an exact, case-sensitive match on the header text; the first match wins.
        /// </summary>
        public Control GetRowHeaderByRowName(string headerName)
        {
            for (int i = 0; i < this._rows.Count; i++)
            {
                if (this._rows[i].GetHeader().Text.Equals(headerName))
                    return this._rows[i].GetHeader();
            }
            return null;
        }


        /// <summary>
        /// Only the first descriptor of each row is compared; rows with a null list are skipped.
        /// </summary>
        public Control GetRowHeaderByPropertyName(string propertyName)
        {
            for (int i = 0; i < this._rows.Count; i++)
            {
                IList<PropertyDescriptor> properties = this._rows[i].GetProperties();
                if (properties != null && properties[0].Name.Equals(propertyName))
                    return this._rows[i].GetHeader();
            }
            return null;
        }


        /// <summary>
        /// Reads each row's own active flag rather than _activeRowIndex, and returns the first
        /// active row.
        /// </summary>
        public McsVirtualControlsGridRow GetActiveRow()
        {
            for (int i = 0; i < this._rows.Count; i++)
                if (this._rows[i].IsActive())
                    return this._rows[i];
            return null;
        }


        public void SetAllPropertiesChecked(bool checkState)
        {
            for (int i = 0; i < this._rows.Count; i++)            
                this._rows[i].SetChecked(checkState);            
        }
        #endregion

        #region Fields
        /// <summary>
        /// Layout origin, width of the header column, and total width shared by the title and the
        /// rows.
        /// </summary>
        private int _startX, _startY, _leftPartWidth, _rowsWidth;
        private List<McsVirtualControlsGridRow> _rows;
        private string _categoryName;
        /// <summary>
        /// Index of the active row as matched by GetRowByIndex, or -1 for none.
        /// </summary>
        private int _activeRowIndex;

        private Control _titleControl;
        private CheckBox _titleCheckBox;
        private bool _isVisible;
        private bool _isCategoryEnabled;

        private Control _parentControl;
        #endregion


        /// <summary>
        /// Draws the category frame: a line under the title, then the top, left, right and bottom
        /// borders down to the current GridHeight. Each visible row is then drawn with the parent
        /// grid's image list, or with null when the parent is not a McsPropertyGrid.
        /// </summary>
        public void DrawGrid(Graphics e, Pen pen, bool drawUpLefRight, Pen penMiddleLine, 
            Brush extendingZoneBackBrush, Brush activeRowBrush, Color activeRowColor)
        {
            int gridHeight = this.GridHeight();
            e.DrawLine(pen, this._startX, this._startY + titleHeight, this._startX + this._rowsWidth, this._startY + titleHeight);
            e.DrawLine(pen, this._startX, this._startY, this._startX + this._rowsWidth, this._startY);
            e.DrawLine(pen, this._startX, this._startY, this._startX, this._startY + gridHeight);
            e.DrawLine(pen, this._startX + this._rowsWidth, this._startY, this._startX + this._rowsWidth, this._startY + gridHeight);
            e.DrawLine(pen, this._startX, this._startY + gridHeight, this._startX + this._rowsWidth, this._startY + gridHeight);

            ImageList imageListItem = null;
            McsPropertyGrid.Base.McsPropertyGrid parentGrid = this._parentControl as McsPropertyGrid.Base.McsPropertyGrid;            
            if (parentGrid != null)
                imageListItem = parentGrid.ImageList;

            for (int i = 0; i < _rows.Count; i++)
            {               
                if (_rows[i].IsVisible())
                {
                    _rows[i].DrawRow(e, pen, drawUpLefRight, penMiddleLine,
                        extendingZoneBackBrush, activeRowBrush, activeRowColor, imageListItem);
                }
            }
        }
    }
}
