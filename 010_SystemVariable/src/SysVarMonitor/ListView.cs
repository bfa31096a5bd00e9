/*
 * Builds a virtualized grid on a WinForms Panel: the caller supplies one Control per cell, and
 * only lines near the visible window are attached to column containers and sized, with LineLoading
 * and LineUpdateUI raised so the host can fill or refresh them. Scrolling moves an items panel
 * inside a clipping body panel, while a scroll panel behind it, holding an inner panel as tall as
 * the items, supplies the scrollbar. Scroll, wheel, resize and count changes all run one chain:
 * clamp the offset, recount visible lines, load lines, apply pending sizes, then move the items
 * panel. Column widths can be fitted, set by percentage or dragged at column edges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SysVarMonitor
{
    /// <summary>
    /// Child layout: pnlHeaders on top, pnlItemsBody below it clipping pnlItems, and pnlScrollV
    /// sent behind the body. One column control per column sits in pnlItems, each new one brought
    /// to front, and every cell control is placed inside its column control at Left = widthGrid, so
    /// the strip left of each cell shows the column control's grid-coloured background as the
    /// vertical grid line.
    /// </summary>
    public class ListView : Panel
    {
        // region Private Field 

        private int cntLines;
        /// <summary>
        /// Column count reported by the API; the ColumnsCount setter keeps the per-column lists
        /// below at this length.
        /// </summary>
        private int cntColumns;
        /// <summary>
        /// Smallest width in pixels a non-fixed column gets while fitting, and the margin kept on
        /// each side of a splitter while dragging.
        /// </summary>
        private readonly int widthColumnMin = 6;
        /// <summary>
        /// When true, updateColumnsWidth stretches or shrinks non-fixed columns so their widths
        /// plus grid lines match the body's client width.
        /// </summary>
        private bool isFitWidth;

        /// <summary>
        /// Splitter drag state: isSplitterDrag is set by a mouse-down while the split cursor is
        /// shown and cleared on mouse-up; the min and max bounds are X positions in pnlItems
        /// coordinates between which the pointer may move the right edge of the column at
        /// indxSplitterDragLeftColumn.
        /// </summary>
        private bool isSplitterDrag;
        private int leftSplitterDragMin;
        private int leftSplitterDragMax;
        private int indxSplitterDragLeftColumn;
        /// <summary>
        /// Stays null until the first hit on a column edge; mouse-down compares the current cursor
        /// with it to decide whether a drag starts.
        /// </summary>
        Cursor cursorVSplitDouble;

        /// <summary>
        /// Grid line thickness in pixels; each line takes heightItems + widthGrid vertically and
        /// each column its width + widthGrid horizontally.
        /// </summary>
        private int widthGrid;
        private int heightHeader;
        private int heightItems;
        /// <summary>
        /// Width given to cells of non-fixed columns: the larger of the body width and the items
        /// panel width at the last width rebuild.
        /// </summary>
        private int widthItems;
        /// <summary>
        /// Vertical offset of pnlItems in pnlItemsBody, zero or negative; it is computed first and
        /// copied to pnlItems.Top at the end of each refresh.
        /// </summary>
        private int topPanelItems;

        private int indxSelectedLine;
        /// <summary>
        /// Derived from topPanelItems in countFirstVisibleLineIndex: the first line at least partly
        /// shown, and the first line treated as fully shown.
        /// </summary>
        private int indxFirstVisibleLine;
        private int indxFirstVisibleFullLine;
        /// <summary>
        /// From countVisibleLinesCount: lines that fit counting a partial one, and lines that fit
        /// completely; the latter is the PageUp and PageDown step.
        /// </summary>
        private int cntVisibleLines;
        private int cntVisibleFullLines;

        /// <summary>
        /// Re-entry guard for updateItemsUI, then per-line flags for loaded (cells attached to
        /// columns), width applied and height applied; the width and height arrays are replaced
        /// with all-false arrays to force a lazy re-apply.
        /// </summary>
        private bool mtxUpdateItemsUI;
        private bool[] arrFlagLoadItems;
        private bool[] arrFlagUpdateItemsUIWidth;
        private bool[] arrFlagUpdateItemsUIHeight;

        /// <summary>
        /// colorHeaderGrid colours the header panel and vertical lines between later headers;
        /// colorColumnGrid colours column controls, the first header's vertical line and the
        /// horizontal header lines.
        /// </summary>
        private Color colorHeaderGrid;
        private Color colorColumnGrid;

        /// <summary>
        /// Filler header placed right of the body above the vertical scrollbar; updateScrollPanel
        /// sets its width to the scrollbar's width, and its RealHeight sets the header panel
        /// height.
        /// </summary>
        private ListViewColumn headerEmpty;
        /// <summary>
        /// Header containers and the header controls inside them, index-aligned with columns; both
        /// stay empty until SetHeader is first called.
        /// </summary>
        private List<ListViewColumn> lstHeaderColumns;
        private List<Control> lstHeaders;
        /// <summary>
        /// Column controls in pnlItems plus parallel per-column data: width in pixels, user width
        /// in hundredths of a percent of the body width (0 means none), and whether the width is
        /// fixed.
        /// </summary>
        private List<Control> lstColumns;
        private List<int> lstColumnsWidth;
        private List<uint> lstColumnsUserWidthPercents;
        private List<bool> lstColumnsWidthFixed;
        /// <summary>
        /// Cells stored as lstLines[line][column]; a line list or an entry may be null, and the
        /// list is only grown, so it can hold more lines than cntLines.
        /// </summary>
        private List<List<Control>> lstLines;

        /// <summary>
        /// pnlScrollV holds pnlSubScrollV only to show a scrollbar; pnlItemsBody clips pnlItems,
        /// which holds the column controls.
        /// </summary>
        private Control pnlHeaders;
        private Panel pnlScrollV;
        private Panel pnlSubScrollV;
        private Panel pnlItemsBody;
        private Panel pnlItems;

        /// <summary>
        /// Re-entry guards: while set, loadVisibleLines or loadLine return at once, so calls made
        /// from a LineLoading handler do not nest.
        /// </summary>
        private bool mtxLoadLines;
        private bool mtxLoadLine;
        // endregion

        // region Constructors

        public ListView()
        {
            cntLines = 0;
            cntColumns = 0;

            isSplitterDrag = false;
            leftSplitterDragMin = 0;
            leftSplitterDragMax = 0;
            indxSplitterDragLeftColumn = 0;
            cursorVSplitDouble = null;

            widthGrid = 1;
            heightHeader = 20;
            heightItems = 20;
            widthItems = 0;
            topPanelItems = 0;

            indxSelectedLine = 0;
            indxFirstVisibleLine = 0;
            indxFirstVisibleFullLine = 0;
            cntVisibleLines = 0;
            cntVisibleFullLines = 0;

            mtxUpdateItemsUI = false;
            arrFlagLoadItems = new bool[0];
            arrFlagUpdateItemsUIWidth = new bool[0];
            arrFlagUpdateItemsUIHeight = new bool[0];

            // Both grid colours start equal to the background colour at construction time.
            colorHeaderGrid = BackColor;
            colorColumnGrid = BackColor;

            lstHeaderColumns = new List<ListViewColumn>();
            lstHeaders = new List<Control>();
            lstColumns = new List<Control>();
            lstLines = new List<List<Control>>();
            lstColumnsWidth = new List<int>();
            lstColumnsUserWidthPercents = new List<uint>();
            lstColumnsWidthFixed = new List<bool>();

            isFitWidth = false;

            // Every child panel forwards mouse and key events to the shared handlers, so splitter
            // hit testing, dragging and arrow keys work wherever the pointer or focus is.
            pnlHeaders = new Control();
            pnlHeaders.Top = 0;
            pnlHeaders.Height = 0;
            pnlHeaders.MouseMove += ListView_MouseMove;
            pnlHeaders.MouseDown += ListView_MouseDown;
            pnlHeaders.MouseUp += ListView_MouseUp;
            pnlHeaders.MouseEnter += ListView_MouseEnter;
            pnlHeaders.KeyDown += ListView_KeyDown;
            Controls.Add(pnlHeaders);

            // pnlScrollV only supplies the scrollbar: it sits behind pnlItemsBody, and because the
            // body is set narrower than the scroll panel's client width, the scroll panel's
            // right-hand scrollbar stays uncovered.
            pnlScrollV = new Panel();
            pnlScrollV.AutoScroll = true;
            pnlScrollV.Top = pnlHeaders.Height;
            pnlScrollV.Scroll += pnlScroll_Scroll;
            pnlScrollV.MouseWheel += pnlItemsBody_MouseWheel;
            pnlScrollV.MouseMove += ListView_MouseMove;
            pnlScrollV.MouseDown += ListView_MouseDown;
            pnlScrollV.MouseUp += ListView_MouseUp;
            pnlScrollV.MouseEnter += ListView_MouseEnter;
            pnlScrollV.KeyDown += ListView_KeyDown;
            Controls.Add(pnlScrollV);
            pnlScrollV.SendToBack();

            // Later sized to the items panel height so AutoScroll gives pnlScrollV a scrollbar
            // whose range matches the content.
            pnlSubScrollV = new Panel();
            pnlSubScrollV.Width = 0;
            pnlSubScrollV.Height = 0;
            pnlScrollV.Controls.Add(pnlSubScrollV);

            pnlItemsBody = new Panel();
            pnlItemsBody.Top = pnlHeaders.Height;
            pnlItemsBody.MouseWheel += pnlItemsBody_MouseWheel;
            pnlItemsBody.MouseMove += ListView_MouseMove;
            pnlItemsBody.MouseDown += ListView_MouseDown;
            pnlItemsBody.MouseUp += ListView_MouseUp;
            pnlItemsBody.MouseEnter += ListView_MouseEnter;
            pnlItemsBody.KeyDown += ListView_KeyDown;
            Controls.Add(pnlItemsBody);
            pnlItemsBody.BringToFront();

            pnlItems = new Panel();
            pnlItems.MouseMove += ListView_MouseMove;
            pnlItems.MouseDown += ListView_MouseDown;
            pnlItems.MouseUp += ListView_MouseUp;
            pnlItems.MouseEnter += ListView_MouseEnter;
            pnlItems.KeyDown += ListView_KeyDown;
            pnlItemsBody.Controls.Add(pnlItems);

            // headerEmpty starts with a placeholder item and zero size; updateScrollPanel and
            // updateSizeWidth later size and place it.
            headerEmpty = new ListViewColumn();
            headerEmpty.Height = 0;
            headerEmpty.Width = 0;
            Control ctrlH = new Control();
            headerEmpty.AddItem(ctrlH);
            Controls.Add(headerEmpty);

            Dock = DockStyle.Fill;

            ClientSizeChanged += ListView_SizeChanged;
            MouseMove += ListView_MouseMove;
            MouseDown += ListView_MouseDown;
            MouseUp += ListView_MouseUp;
            KeyDown += ListView_KeyDown;

            // pnlItems starts at top 0, so the first offset is 0 and the first visible index and
            // counts are computed from the empty layout.
            topPanelItems = pnlItems.Top;
            countFirstVisibleLineIndex();
            countVisibleLinesCount();
        }

        /// <summary>
        /// Columns are set before lines so the column lists exist when lines are sized and loaded.
        /// </summary>
        public ListView(int columns, int lines) : this()
        {
            ColumnsCount = columns;
            LinesCount = lines;
        }

        // endregion

        // region privorcented (events)

        private void ListView_SizeChanged(object sender, System.EventArgs e)
        {
            // Not forced: height work runs only when the body height changes and width work only
            // when the width changes, with the 200-pixel rule in updateSizeWidth.
            updateSize(false);
            loadVisibleLines(false);
            updateVisibleItemsUI();
            pnlItems.Top = topPanelItems;
            Update();
        }

        private void pnlScroll_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            // AutoScrollPosition.Y is read back as zero or negative, the same sign as
            // topPanelItems, so it is passed straight to setScrollPosition.
            setScrollPosition(pnlScrollV.AutoScrollPosition.Y);

            // Work runs only when the clamped offset differs from the panel's current top;
            // pnlItems is moved last so lines entering view are loaded and sized first.
            if (pnlItems.Top != topPanelItems)
            {
                ((System.Windows.Forms.Control)sender).Focus();
                countFirstVisibleLineIndex();
                countVisibleLinesCount();
                loadVisibleLines(false);
                updateVisibleItemsUI();
                pnlItems.Top = topPanelItems;
                Update();
            }
        }

        private void pnlItemsBody_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Wheel delta is added to the current top: a positive delta raises the offset toward
            // 0, showing earlier lines; e.g. top -300 with delta 120 gives -180 before clamping.
            setScrollPosition(pnlItems.Top + e.Delta);
            if (pnlItems.Top != topPanelItems)
            {
                ((System.Windows.Forms.Control)sender).Focus();
                countFirstVisibleLineIndex();
                countVisibleLinesCount();
                loadVisibleLines(false);
                updateVisibleItemsUI();
                pnlItems.Top = topPanelItems;
                Update();
            }
            // The event is re-raised on the ListView itself with coordinates converted to its
            // client area, so ListView.MouseWheel subscribers see it whichever child received it.
            System.Drawing.Point pt = ((System.Windows.Forms.Control)sender).PointToScreen(e.Location);
            pt = PointToClient(pt);
            OnMouseWheel(new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta));
        }

        private void ListView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Ending a drag reports the column whose right edge was dragged through
            // ColumnWidthManualyChanged; mouse-ups outside a drag do nothing here.
            if (isSplitterDrag)
            {
                isSplitterDrag = false;
                if (ColumnWidthManualyChanged != null)
                {
                    System.Windows.Forms.ColumnWidthChangedEventArgs arg = new System.Windows.Forms.ColumnWidthChangedEventArgs(indxSplitterDragLeftColumn);
                    this.ColumnWidthManualyChanged(this, arg);
                }
            }
        }

        private void ListView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Focus goes to pnlItemsBody so keys reach ListView_KeyDown. A drag starts only when
            // dragVSplitter last set the split cursor; the early return leaves isSplitterDrag set
            // for the following mouse moves.
            Focus();

            if ((Cursor == cursorVSplitDouble) && (!isSplitterDrag))
            {
                isSplitterDrag = true;
                return;
            }

            isSplitterDrag = false;
        }

        private void ListView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            // The pointer is converted to pnlItems coordinates, the space in which column lefts
            // and splitter limits are computed, whichever child raised the event.
            System.Drawing.Point pt = (sender as System.Windows.Forms.Control).PointToScreen(e.Location);
            pt = pnlItems.PointToClient(pt);
            dragVSplitter(pt.X);
        }

        private void ListView_MouseEnter(object sender, System.EventArgs e)
        {
            // Forwarding makes the ListView's own MouseEnter fire when the pointer enters any
            // child.
            OnMouseEnter(e);
        }

        private void Item_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Clicks are ignored during a splitter drag. GetPositionOfItem gives (column, line),
            // line -1 for a header and (-1, -1) for an unknown control; SetSelectedLineIndex keeps
            // the earlier valid selection for -1 but still raises LineSelected.
            if (!isSplitterDrag)
            {
                System.Drawing.Point pt = GetPositionOfItem(sender as Control);
                SetSelectedLineIndex(pt.Y);
                if (ItemMouseClick != null)
                {
                    ListViewItemMouseClickEventArgs arg = new ListViewItemMouseClickEventArgs(e.Button, e.Clicks, pt.X, pt.Y);
                    ItemMouseClick(sender, arg);
                }
            }
        }

        private void Item_Click(object sender, System.EventArgs e)
        {
            if (!isSplitterDrag)
            {
                // Same lookup and selection as Item_MouseClick, but ItemClick carries no button or
                // click count.
                System.Drawing.Point pt = GetPositionOfItem(sender as Control);
                SetSelectedLineIndex(pt.Y);
                if (ItemClick != null)
                {
                    ListViewItemEventArgs arg = new ListViewItemEventArgs(pt.X, pt.Y);
                    ItemClick(sender, arg);
                }
            }
        }

        private void Item_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Mirrors ListView_MouseDown for cell and header controls, then selects the line under
            // the pointer and raises ItemMouseDown; a mouse-down that starts a drag returns before
            // selecting.
            Focus();

            if ((Cursor == cursorVSplitDouble) && (!isSplitterDrag))
            {
                isSplitterDrag = true;
                return;
            }

            isSplitterDrag = false;

            System.Drawing.Point pt = GetPositionOfItem(sender as Control);
            SetSelectedLineIndex(pt.Y);
            if (ItemMouseDown != null)
            {
                ListViewItemMouseClickEventArgs arg = new ListViewItemMouseClickEventArgs(e.Button, e.Clicks, pt.X, pt.Y);
                ItemMouseDown(sender, arg);
            }
        }

        private void Item_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A mouse-up ending a drag raises ColumnWidthManualyChanged instead of ItemMouseUp;
            // ItemMouseUp does not change the selection.
            if (isSplitterDrag)
            {
                isSplitterDrag = false;
                if (ColumnWidthManualyChanged != null)
                {
                    System.Windows.Forms.ColumnWidthChangedEventArgs arg = new System.Windows.Forms.ColumnWidthChangedEventArgs(indxSplitterDragLeftColumn);
                    this.ColumnWidthManualyChanged(this, arg);
                }
            }
            else if (this.ItemMouseUp != null)
            {
                System.Drawing.Point pt = GetPositionOfItem(sender as Control);
                ListViewItemMouseClickEventArgs arg = new ListViewItemMouseClickEventArgs(e.Button, e.Clicks, pt.X, pt.Y);
                this.ItemMouseUp(sender, arg);
            }
        }

        private void ListView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Up and Down move the selection one line, PageUp and PageDown by the count of fully
            // visible lines; other keys are ignored.
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                moveSelectedLine(true);
                return;
            }
            if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                moveSelectedLine(false);
                return;
            }
            if (e.KeyCode == System.Windows.Forms.Keys.PageUp)
            {
                moveSelectedLine(true, cntVisibleFullLines);
                return;
            }
            if (e.KeyCode == System.Windows.Forms.Keys.PageDown)
            {
                moveSelectedLine(false, cntVisibleFullLines);
                return;
            }
        }

        // endregion

        // region Public access methods

        public event ListViewLineLoadEventHandler LineLoading;
        /// <summary>
        /// LineUpdateUI is raised from updateItemsUI each time a line in the refreshed range is
        /// processed, whereas LineLoading is raised from loadLine only on a line's first load or a
        /// forced reload.
        /// </summary>
        public event ListViewLineLoadEventHandler LineUpdateUI;
        public event ListViewLineSelectedEventHandler LineSelected;
        public event System.Windows.Forms.ColumnWidthChangedEventHandler ColumnWidthChanged;
        public event System.Windows.Forms.ColumnWidthChangedEventHandler ColumnWidthManualyChanged;
        public event ListViewItemEventHandler ItemClick;
        public event ListViewItemMouseClickEventHandler ItemMouseClick;
        public event ListViewItemMouseClickEventHandler ItemMouseDown;
        public event ListViewItemMouseClickEventHandler ItemMouseUp;

        public void ReloadItems()
        {
            // Not forced, so only lines in the window not yet loaded raise LineLoading, while
            // LineUpdateUI is raised for every line in the window.
            loadVisibleLines(false);
            updateVisibleItemsUI();
        }

        /// <summary>
        /// LinesCount Prop
        /// </summary>
        public int LinesCount
        {
            get { return cntLines; }
            set
            {
                // Growing adds empty line lists and flag slots; lowering the value keeps lstLines
                // and the flag arrays and only lowers the bound loops use. The refresh and
                // repositioning below run even when the value is unchanged.
                if (cntLines != value)
                {
                    cntLines = value;
                    updateLinesCount();
                    loadVisibleLines(false);
                    // Forced resize recomputes the items panel height and scroll range from the
                    // new count, then rebuilds width state.
                    updateSizeHeight(true);
                    updateSizeWidth(true);
                }
                updateVisibleItemsUI();
                pnlItems.Top = topPanelItems;
            }
        }

        /// <summary>
        /// ColumnsCount Prop
        /// </summary>
        public int ColumnsCount
        {
            get { return cntColumns; }
            set
            {
                if (cntColumns != value)
                {
                    // Negative values leave the count unchanged, though the width pass below still
                    // runs.
                    if (value >= 0)
                    {
                        cntColumns = value;
                        // delta is the new count minus existing column controls; e.g. 3 columns
                        // set to 5 gives 2 addColumn calls, each adding a blank header when
                        // headers exist.
                        int delta = value - lstColumns.Count;
                        if (delta > 0)
                        {
                            while (delta-- > 0) { addColumn(); }
                        }
                        else
                        {
                            delta = -delta;
                            // Shrinking removes entries from the width lists and takes the
                            // removed column controls and headers out of their panels.
                            for (int i = value; i < lstColumns.Count; i++) { pnlItems.Controls.Remove(lstColumns[i]); }
                            if (lstHeaderColumns.Count > value)
                            {
                                for (int i = value; i < lstHeaderColumns.Count; i++) { pnlHeaders.Controls.Remove(lstHeaderColumns[i]); }
                                lstHeaderColumns.RemoveRange(value, lstHeaderColumns.Count - value);
                                lstHeaders.RemoveRange(value, lstHeaders.Count - value);
                            }
                            lstColumns.RemoveRange(value, delta);
                            lstColumnsWidth.RemoveRange(value, delta);
                            lstColumnsUserWidthPercents.RemoveRange(value, delta);
                            lstColumnsWidthFixed.RemoveRange(value, delta);
                        }
                    }
                    // Forced width update resizes and repositions columns and headers for the new
                    // count.
                    updateSizeWidth(true);
                }
            }
        }

        /// <summary>
        /// IsFitWidth Prop
        /// </summary>
        public bool IsFitWidth
        {
            get { return isFitWidth; }
            set
            {
                // Turning fit on adjusts non-fixed widths at once; turning it off only re-lays
                // column lefts, keeping the fitted widths.
                isFitWidth = value;
                updateColumnsWidth();
            }
        }

        public void SetHeader(int indx, System.Windows.Forms.Control ctrl)
        {
            // Indexes outside 0..ColumnsCount-1 are ignored. The first call creates a header for
            // every column, using an empty Control for all but indx, then forces a size update.
            if ((indx >= 0) && (indx < cntColumns))
            {
                int indxHeader;

                if (lstHeaderColumns.Count == 0)
                {
                    for (indxHeader = 0; indxHeader < cntColumns; indxHeader++)
                    {
                        if (indxHeader == indx)
                        {
                            addHeader(ctrl);
                        }
                        else
                        {
                            Control ctrlEmptyHeader = new Control();
                            addHeader(ctrlEmptyHeader);
                        }
                    }
                    updateSize(true);
                }
                else
                {
                    // Later calls swap the control inside the existing header container, hooking
                    // the same handlers addHeader attaches, and store it in lstHeaders.
                    ListViewColumn headerColumn = lstHeaderColumns[indx];
                    Control headerLine = lstHeaders[indx];

                    ctrl.Click += new System.EventHandler(this.Item_Click);
                    ctrl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Item_MouseClick);
                    ctrl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Item_MouseDown);
                    ctrl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Item_MouseUp);
                    ctrl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseMove);
                    ctrl.MouseEnter += new System.EventHandler(this.ListView_MouseEnter);
                    ctrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListView_KeyDown);

                    headerColumn.ReplaceItem(headerLine, ctrl);
                    lstHeaders[indx] = ctrl;
                }
            }
        }

        /// <summary>
        /// GridWidth Prop
        /// </summary>
        public int GridWidth
        {
            get { return widthGrid; }
            set
            {
                // Line positions, header heights, column lefts and cell offsets all include
                // widthGrid, so a new grid width re-runs header and column layout.
                widthGrid = value;
                updateGrids();
            }
        }

        /// <summary>
        /// HeaderGridColor Prop
        /// </summary>
        public Color HeaderGridColor
        {
            get { return colorHeaderGrid; }
            set
            {
                // updateHeaderGrids also re-applies header heights and grid widths, not just
                // colours.
                colorHeaderGrid = value;
                updateHeaderGrids();
            }
        }

        /// <summary>
        /// HeaderHeight Prop
        /// </summary>
        public int HeaderHeight
        {
            get { return heightHeader; }
            set
            {
                // Header controls, containers and headerEmpty take the new height; with no headers
                // the header panel height becomes 0.
                heightHeader = value;
                updateHeadersHeight();
            }
        }

        public void SetHeaderForeColor(Color color)
        {
            // Affects only headers that exist; before SetHeader there are none.
            foreach (Control ctrl in lstHeaders)
            {
                ctrl.ForeColor = color;
            }
        }

        public void SetHeaderForeColor(int index, Color color)
        {
            if ((index >= 0) && (index < lstHeaders.Count))
            {
                lstHeaders[index].ForeColor = color;
            }
        }

        public void SetHeaderBackColor(Color color)
        {
            foreach (Control ctrl in lstHeaders)
            {
                ctrl.BackColor = color;
            }
        }

        public void SetHeaderBackColor(int index, Color color)
        {
            if ((index >= 0) && (index < lstHeaders.Count))
            {
                lstHeaders[index].BackColor = color;
            }
        }

        /// <summary>
        /// ColumnGridColor Prop
        /// </summary>
        public Color ColumnGridColor
        {
            get { return colorColumnGrid; }
            set
            {
                colorColumnGrid = value;
                // Updates column backgrounds and the scroll panel, then the header lines that also
                // use colorColumnGrid.
                updateColumnsGridColor();
                updateHeaderGridsColor();
            }
        }

        public int GetColumnWidth(int index)
        {
            // An out-of-range index returns 0 instead of throwing.
            if ((index >= 0) && (index < cntColumns))
            {
                return lstColumnsWidth[index];
            }
            return 0;
        }

        public void SetColumnWidth(int index, int width, bool fix = false)
        {
            if ((index >= 0) && (index < cntColumns))
            {
                // A negative width is ignored entirely; otherwise the fix flag is stored even if
                // the width is unchanged. In fit mode the following pass may still resize other
                // non-fixed columns to fill the body.
                setColumnWidth(index, width, fix);
                updateColumnsWidth();
            }
        }

        public uint GetColumnUserWidthPercents(int index)
        {
            if ((index >= 0) && (index < cntColumns))
            {
                return lstColumnsUserWidthPercents[index];
            }
            return 0;
        }

        public void SetColumnUserWidthPercents(int index, uint value)
        {
            // value is in hundredths of a percent of the body client width and is applied only by
            // the fit pass to non-fixed columns; e.g. 2500 with an 800-pixel body gives
            // 2500*800/10000 = 200 pixels; 0 leaves the width alone.
            if ((index >= 0) && (index < cntColumns))
            {
                lstColumnsUserWidthPercents[index] = value;
                updateColumnsWidth();
            }
        }

        public bool IsColumnWidthFixed(int index)
        {
            if ((index >= 0) && (index < cntColumns))
            {
                return lstColumnsWidthFixed[index];
            }
            return false;
        }

        /// <summary>
        /// Applies to every stored cell control, loaded or not; null lines and cells are skipped.
        /// </summary>
        public void SetItemsForeColor(Color color)
        {
            foreach (List<Control> line in lstLines)
            {
                if (line != null)
                {
                    foreach (Control ctrl in line)
                    {
                        if (ctrl != null)
                        {
                            ctrl.ForeColor = color;
                        }
                    }
                }
            }
        }

        public void SetItemForeColor(int col, int line, Color color)
        {
            if ((line >= 0) && (line < lstLines.Count))
            {
                List<Control> lineItems = lstLines[line];
                if (lineItems != null)
                {
                    if ((col >= 0) && (col < lineItems.Count))
                    {
                        Control ctrl = lineItems[col];
                        if (ctrl != null)
                        {
                            ctrl.ForeColor = color;
                        }
                    }
                }
            }
        }

        public void SetItemsBackColor(Color color)
        {
            foreach (List<Control> line in lstLines)
            {
                if (line != null)
                {
                    foreach (Control ctrl in line)
                    {
                        if (ctrl != null)
                        {
                            ctrl.BackColor = color;
                        }
                    }
                }
            }
        }

        public void SetItemBackColor(int col, int line, Color color)
        {
            if ((line >= 0) && (line < lstLines.Count))
            {
                List<Control> lineItems = lstLines[line];
                if (lineItems != null)
                {
                    if ((col >= 0) && (col < lineItems.Count))
                    {
                        Control ctrl = lineItems[col];
                        if (ctrl != null)
                        {
                            ctrl.BackColor = color;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Colours each non-null cell in the stored line list.
        /// </summary>
        public void SetLineBackColor(int line, Color color)
        {
            if ((line >= 0) && (line < lstLines.Count))
            {
                List<Control> lineItems = lstLines[line];
                if (lineItems != null)
                {
                    foreach (Control item in lineItems)
                    {
                        if (item != null)
                        {
                            item.BackColor = color;
                        }
                    }
                }
            }
        }

        public void SetColumnBackColor(int col, Color color)
        {
            // col is checked per line, so lines with fewer than col+1 entries are skipped.
            foreach (List<Control> line in lstLines)
            {
                if ((line != null) && ((col >= 0) && (col < line.Count)))
                {
                    Control ctrl = line[col];
                    if (ctrl != null)
                    {
                        ctrl.BackColor = color;
                    }
                }
            }
        }

        /// <summary>
        /// The width lasts only until the line's width flag is next cleared by updateUIWidth;
        /// updateItemsUI then applies widthItems or the fixed column width again.
        /// </summary>
        public void SetItemWidth(int col, int line, int width)
        {
            if ((line >= 0) && (line < lstLines.Count))
            {
                List<Control> lineItems = lstLines[line];
                if (lineItems != null)
                {
                    if ((col >= 0) && (col < lineItems.Count))
                    {
                        Control ctrl = lineItems[col];
                        if (ctrl != null)
                        {
                            ctrl.Width = width;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same lifetime as SetItemWidth: overwritten for each line when its width flag is next
        /// cleared.
        /// </summary>
        public void SetColumnItemsWidth(int col, int width)
        {
            foreach (List<Control> line in lstLines)
            {
                if ((line != null) && ((col >= 0) && (col < line.Count)))
                {
                    Control item = line[col];
                    if (item != null)
                    {
                        item.Width = width;
                    }
                }
            }
        }

        public Rectangle GetItemBounds(int col, int item)
        {
            if ((col >= 0) && (col < cntColumns))
            {
                int x = getLeftOfColumn(col) + widthGrid + pnlItems.Left;
                int width = lstColumnsWidth[col];

                if ((item >= 0) && (item < cntLines))
                {
                    int y = getTopOfLine(item) + pnlHeaders.Height + pnlItems.Top;
                    int height = heightItems;

                    return new System.Drawing.Rectangle(x, y, width, height);
                }
                else if ((item == -1) && (lstHeaders.Count > 0))
                {
                    int y = widthGrid;
                    int height = heightHeader;

                    return new System.Drawing.Rectangle(x, y, width, height);
                }
            }
            return new System.Drawing.Rectangle();
        }

        public int ItemsHeight
        {
            get { return heightItems; }
            set
            {
                // Changes the line pitch: items panel height, scroll range and visible counts are
                // recomputed, then height flags are cleared so visible lines get a new Top and
                // Height.
                heightItems = value;
                updateItemsHeight();
            }
        }

        public System.Drawing.Point GetPositionOfHeader(Control ctrl)
        {
            // Returns (column, -1) for a header control and (-1, -1) otherwise; header controls
            // are not kept in lstLines.
            System.Drawing.Point pt = new System.Drawing.Point(-1, -1);
            int col = lstHeaders.IndexOf(ctrl);
            if (col >= 0)
            {
                pt = new System.Drawing.Point(col, -1);
            }
            return pt;
        }

        public System.Drawing.Point GetPositionOfItem(Control ctrl)
        {
            // Headers are checked first, then every stored line in order, including lines past
            // LinesCount; the first match wins.
            System.Drawing.Point pt = GetPositionOfHeader(ctrl);
            if (pt.X < 0)
            {
                int line;
                for (line = 0; line < lstLines.Count; line++)
                {
                    if (lstLines[line] != null)
                    {
                        int col = lstLines[line].IndexOf(ctrl);
                        if (col >= 0)
                        {
                            pt = new System.Drawing.Point(col, line);
                            break;
                        }
                    }
                }
            }
            return pt;
        }

        public System.Drawing.Point GetPositionOfItem(Control ctrl, int col)
        {
            // Searches one column only, stops at LinesCount and compares with Equals; returns (-1,
            // -1) when not found.
            System.Drawing.Point pt = new System.Drawing.Point(-1, -1);

            if ((col >= 0) && (col < cntColumns))
            {
                for (int line = 0; (line < lstLines.Count) && (line < cntLines); line++)
                {
                    if ((lstLines[line] != null) && (col < lstLines[line].Count) &&
                        (lstLines[line][col] != null) && (lstLines[line][col].Equals(ctrl)))
                    {
                        pt = new System.Drawing.Point(col, line);
                        break;
                    }
                }
            }
            return pt;
        }

        public Control GetItem(int col, int line)
        {
            // Null for out-of-range indexes, a null line or a cell never set.
            if ((col >= 0) && (col < cntColumns) &&
                (line >= 0) && (line < cntLines) && (line < lstLines.Count))
            {
                List<Control> lineItems = lstLines[line];
                if (lineItems != null)
                {
                    if (col < lineItems.Count)
                    {
                        return lineItems[col];
                    }
                }
            }
            return null;
        }

        public void SetItem(int col, int line, Control ctrl)
        {
            // A null line list is created with col+1 null slots and shorter lists are padded, so
            // the slot exists before assignment; e.g. col 2 on a null line gives three nulls.
            if ((col >= 0) && (col < cntColumns) &&
                (line >= 0) && (line < cntLines) && (line < lstLines.Count))
            {
                List<Control> lineItems = lstLines[line];
                if (lineItems == null)
                {
                    lineItems = new List<Control>();
                    lstLines[line] = lineItems;
                    int index;
                    for (index = 0; index <= col; index++)
                    {
                        lineItems.Add(null);
                    }
                }
                while (col >= lineItems.Count)
                {
                    lineItems.Add(null);
                }

                // removeItem clears every slot holding the previous control and detaches it from
                // all column controls; the forced load then places and hooks the new control even
                // if the line was loaded before.
                removeItem(lineItems[col]);
                lstLines[line][col] = ctrl;
                loadLine(line, true);
            }
        }

        public void SetLine(int line, Control[] ctrls)
        {
            // The new list always has ColumnsCount entries, padding missing controls with null and
            // dropping extras. Old controls are detached from the columns before the list is
            // swapped, then the line is force-loaded.
            if ((line >= 0) && (line < cntLines) && (ctrls != null))
            {
                if (line < lstLines.Count)
                {
                    List<Control> lineItems = new List<Control>();
                    for (int i = 0; i < cntColumns; i++)
                    {
                        Control ctrl = null;
                        if ((ctrls != null) && (i < ctrls.Length)) ctrl = ctrls[i];
                        lineItems.Add(ctrl);
                    }
                    removeLineItems(line);
                    lstLines[line] = lineItems;
                    loadLine(line, true);
                }
                else
                { AddLine(ctrls); }
            }
        }

        public void AddLine(Control[] ctrls)
        {
            // The new line's index is lstLines.Count, not LinesCount. When it is at or past
            // LinesCount, LinesCount is raised by one, and that setter grows the flag arrays and
            // resizes the panel before the line is loaded.
            int lineNumber = lstLines.Count;

            List<Control> lineItems = new List<Control>();
            for (int i = 0; i < cntColumns; i++)
            {
                Control ctrl = null;
                if ((ctrls != null) && (i < ctrls.Length) && (ctrls[i] != null)) ctrl = ctrls[i];
                lineItems.Add(ctrl);
            }
            lstLines.Add(lineItems);

            if (lineNumber >= LinesCount)
            { LinesCount++; }

            loadLine(lineNumber, false);
        }

        public bool IsColumnSplitterDrag { get { return isSplitterDrag; } }

        /// <summary>
        /// Fosu Logic
        /// </summary>
        public new void Focus()
        {
            // Hides Control.Focus with new, so calls through a Control reference still use the
            // base method; calls on ListView focus pnlItemsBody, whose KeyDown goes to
            // ListView_KeyDown.
            pnlItemsBody.Focus();
        }

        public int SetFirstVisibleLineIndex(int indx)
        {
            // Clamps, then scrolls so line indx is at the top; e.g. 50 lines, 4 fully visible,
            // indx 60 becomes 49, then 46, and the offset is -46*(20+1) = -966 with default sizes.
            // setScrollPosition clamps the offset again to the real range. Returns the clamped
            // index.
            if (indx < 0)
            {
                indx = 0;
            }
            if (indx > cntLines)
            {
                indx = cntLines - 1;
            }
            if (indx > cntLines - cntVisibleFullLines)
            {
                indx = cntLines - cntVisibleFullLines;
            }
            int posNew = System.Math.Abs(indx) * (heightItems + widthGrid);
            setTopPosition(-posNew);
            return indx;
        }

        public int SetMiddleVisibleLineIndex(int indx)
        {
            // Same steps as SetFirstVisibleLineIndex except the upper clamp leaves half a page:
            // with 50 lines and 4 fully visible the limit is 48. The offset still places line indx
            // at the top edge before setScrollPosition clamps it.
            if (indx < 0)
            {
                indx = 0;
            }
            if (indx > cntLines)
            {
                indx = cntLines - 1;
            }
            if (indx > cntLines - cntVisibleFullLines / 2)
            {
                indx = cntLines - cntVisibleFullLines / 2;
            }
            int posNew = System.Math.Abs(indx) * (heightItems + widthGrid);
            setTopPosition(-posNew);
            return indx;
        }

        /// <summary>
        /// SetSelectedLineIndex
        /// return new selected line index
        /// </summary>
        public int SetSelectedLineIndex(int indx, bool over = false, bool keepValid = true)
        {
            // With over, input is clamped to 0..LinesCount-1. Otherwise an invalid index keeps the
            // current selection if it is valid, else selects 0; keepValid false stores any value.
            // E.g. 10 lines, selection 3: indx 12 with over gives 9, without over returns 3.
            if (over)
            {
                if (indx < 0)
                {
                    indx = 0;
                }
                if (indx >= cntLines)
                {
                    indx = cntLines - 1;
                }
            }

            int indxOld = indxSelectedLine;
            if ((indx >= 0) && (indx < cntLines) || (!keepValid))
            {
                indxSelectedLine = indx;
            }
            else if ((indxSelectedLine >= 0) && (indxSelectedLine < cntLines))
            {
                indx = indxSelectedLine;
            }
            else
            {
                indxSelectedLine = 0;
                indx = 0;
            }

            // LineSelected is raised on every call with the resulting and previous index, even
            // when the selection did not change.
            if (LineSelected != null)
            {
                ListViewLineSelectedEventArgs e;
                e = new ListViewLineSelectedEventArgs(indx, indxOld);

                LineSelected(this, e);
            }

            return indx;
        }
        // endregion

        // region Private methods

        private void updateSize(bool forced)
        {
            // Height runs first: it sizes the scroll panel and its inner panel, which decides
            // whether the vertical scrollbar takes space from the pnlScrollV.ClientSize.Width that
            // the width step reads.
            updateSizeHeight(forced);
            updateSizeWidth(forced);
        }

        private void updateSizeHeight(bool forced)
        {
            // The body takes the client height below the header panel; the items panel height and
            // scroll range follow.
            int newHeight = ClientSize.Height - pnlHeaders.Height;
            if ((pnlItemsBody.Height != newHeight) || (forced))
            {
                pnlItemsBody.Height = newHeight;
                updateItemsPanelHeight();
            }
        }

        private void updateSizeWidth(bool forced)
        {
            // pnlScrollV spans the full width; the body gets its client width minus one grid line,
            // leaving the scrollbar uncovered when shown.
            pnlScrollV.Width = ClientSize.Width;
            int newWidth = pnlScrollV.ClientSize.Width - (widthGrid);
            if ((pnlItemsBody.Width != newWidth) || forced)
            {
                // Column and cell widths are rebuilt only when forced, when the body grows, or
                // when it shrinks by more than 200 pixels; smaller shrinks just clip. E.g. 800 to
                // 700 rebuilds nothing, 800 to 550 does.
                if (((newWidth > this.pnlItemsBody.Width) ||
                    (Math.Abs(newWidth - this.pnlItemsBody.Width) > 200)) ||
                    (forced))
                {
                    // widthItems never drops below the items panel width, so cells still reach the
                    // right end of the full column layout.
                    if (newWidth >= pnlItems.Width)
                    {
                        widthItems = newWidth;
                    }
                    else
                    {
                        widthItems = pnlItems.Width;
                    }

                    // Clearing width flags then updating the window applies widthItems to visible
                    // lines now; other lines get it when they come into range.
                    updateUIWidth();
                    updateVisibleItemsUI();

                    for (int i = 0; i < cntColumns; i++)
                    {
                        // Each column control is made as wide as the body; since later columns are
                        // in front, each column is covered from the next column's left edge, which
                        // bounds its visible width.
                        if (lstColumns[i].Width != newWidth)
                        {
                            lstColumns[i].Width = newWidth;

                            if (i < lstHeaderColumns.Count)
                            {
                                lstHeaderColumns[i].WidthIncreased = widthItems;
                                lstHeaderColumns[i].Width = lstColumnsWidth[i];
                            }
                        }
                    }
                }
                // The body width and headerEmpty position update even when no rebuild ran; column
                // widths are then refitted and splitter limits reset.
                pnlItemsBody.Width = newWidth;

                headerEmpty.Left = newWidth;

                updateColumnsWidth();

                resetSplitterDragLimits();
            }
        }

        private void updateScrollPanel()
        {
            // Content taller than the body: the scroll panel takes the body height and its inner
            // panel the content height, giving a scrollbar with the same range; the current offset
            // is re-applied to fit the new range.
            if (pnlItems.Height > pnlItemsBody.ClientSize.Height)
            {
                pnlScrollV.Height = pnlItemsBody.ClientSize.Height;
                pnlSubScrollV.Height = pnlItems.Height;

                setScrollPosition(topPanelItems);
                // Outer minus client width of the scroll panel is the scrollbar's width, so
                // headerEmpty fills the header area above it.
                headerEmpty.Width = pnlScrollV.Width - pnlScrollV.ClientSize.Width;
                headerEmpty.VerticalGridColor = colorHeaderGrid;
            }
            else
            {
                // Content fits: no inner height, offset reset to 0 and the scrollbar value set to
                // 0.
                pnlScrollV.Height = pnlItems.Height;
                pnlSubScrollV.Height = 0;
                topPanelItems = 0;
                pnlScrollV.VerticalScroll.Value = 0;
                headerEmpty.Width = pnlScrollV.Width - pnlScrollV.ClientSize.Width;
                headerEmpty.VerticalGridColor = colorColumnGrid;
            }
        }

        private void setScrollPosition(int pos)
        {
            // Clamps pos to [-(items height - body height), 0] and writes the positive form to
            // AutoScrollPosition, which WinForms expects as positive. E.g. items 420, body 100:
            // -500 becomes -320 and 30 becomes 0. Only topPanelItems changes; callers set
            // pnlItems.Top after loading.
            if (pnlItems.Height > pnlItemsBody.Height)
            {
                int pos1 = pos;
                if (pos1 > 0) pos1 = 0;
                int maxPos = -(pnlItems.Height - pnlItemsBody.Height);
                if (pos1 < maxPos)
                {
                    pos1 = maxPos;
                }
                topPanelItems = pos1;
            }
            else
            {
                topPanelItems = 0;
            }
            pnlScrollV.AutoScrollPosition = new System.Drawing.Point(0, -topPanelItems);
        }

        private void updateLinesCount()
        {
            // Only grows: new lines get empty lists, and Array.Resize keeps existing flags while
            // adding false ones, so added lines count as not loaded and not sized.
            if (cntLines > lstLines.Count)
            {
                while (cntLines > lstLines.Count)
                {
                    List<Control> line = new List<Control>();
                    lstLines.Add(line);
                }
            }

            if (arrFlagLoadItems.Length < cntLines)
            {
                Array.Resize(ref arrFlagLoadItems, cntLines);
            }
            if (arrFlagUpdateItemsUIWidth.Length < cntLines)
            {
                Array.Resize(ref arrFlagUpdateItemsUIWidth, cntLines);
            }
            if (arrFlagUpdateItemsUIHeight.Length < cntLines)
            {
                Array.Resize(ref arrFlagUpdateItemsUIHeight, cntLines);
            }
            updateItemsPanelHeight();
        }

        private void addHeader(System.Windows.Forms.Control ctrl)
        {
            // Builds the header for the next column index, taking its width and fixed flag from
            // that column's data when the column exists. The first header uses the column grid
            // colour for its vertical line and later ones the header grid colour, matching
            // updateHeaderGridsColor.
            ListViewColumn headerColumn = new ListViewColumn();
            headerColumn.GridWidth = widthGrid;
            headerColumn.ItemsHeight = heightHeader;

            if (lstHeaderColumns.Count == 0)
            {
                headerColumn.VerticalGridColor = colorColumnGrid;
            }
            else
            {
                headerColumn.VerticalGridColor = colorHeaderGrid;
            }
            headerColumn.HorizontalGridColor = colorColumnGrid;

            headerColumn.Left = getLeftOfColumn(lstHeaderColumns.Count);
            headerColumn.Top = 0;
            if (lstHeaderColumns.Count < cntColumns)
            {
                headerColumn.Width = lstColumnsWidth[lstHeaderColumns.Count];
                headerColumn.IsWidthFixed = lstColumnsWidthFixed[lstHeaderColumns.Count];
            }

            headerColumn.WidthIncreased = pnlHeaders.Width;

            // Header controls get the same handlers as cells, so clicks report (column, -1) and
            // headers take part in splitter hit testing.
            ctrl.Click += new System.EventHandler(this.Item_Click);
            ctrl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Item_MouseClick);
            ctrl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Item_MouseDown);
            ctrl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Item_MouseUp);
            ctrl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseMove);
            ctrl.MouseEnter += new System.EventHandler(this.ListView_MouseEnter);
            ctrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListView_KeyDown);

            headerColumn.AddItem(ctrl);
            lstHeaders.Add(ctrl);

            headerColumn.MouseMove += ListView_MouseMove;
            headerColumn.MouseDown += ListView_MouseDown;
            headerColumn.MouseUp += ListView_MouseUp;
            headerColumn.MouseEnter += ListView_MouseEnter;
            headerColumn.KeyDown += ListView_KeyDown;

            lstHeaderColumns.Add(headerColumn);
            pnlHeaders.Controls.Add(headerColumn);
            headerColumn.BringToFront();
        }

        private void addColumn()
        {
            // The column control's background is the grid colour and its Left is the sum of
            // earlier widths; its current width is recorded as the column width, with percent 0
            // and not fixed.
            Control item = new Control();
            item.BackColor = colorColumnGrid;
            item.Left = getLeftOfColumn(lstColumns.Count);
            lstColumns.Add(item);
            lstColumnsWidth.Add(item.Width);
            lstColumnsUserWidthPercents.Add(0);
            lstColumnsWidthFixed.Add(false);

            pnlItems.Controls.Add(item);
            // Bringing each new column to front puts later columns over earlier ones, which bounds
            // each column's visible width.
            item.BringToFront();

            // A header is added alongside only once SetHeader has created headers.
            if (lstHeaderColumns.Count != 0)
            {
                Control header = new Control();
                addHeader(header);
            }

            item.MouseMove += ListView_MouseMove;
            item.MouseDown += ListView_MouseDown;
            item.MouseUp += ListView_MouseUp;
            item.MouseEnter += ListView_MouseEnter;
            item.KeyDown += ListView_KeyDown;
        }

        private void updateHeadersHeight()
        {
            // With no headers the header panel collapses to 0; otherwise its height is
            // headerEmpty.RealHeight after the new item height. The body and scroll panel then
            // move below it.
            int newPanelHeight = 0;
            if (lstHeaders.Count != 0)
            {
                foreach (Control header in lstHeaders)
                {
                    header.Height = heightHeader;
                }
                foreach (ListViewColumn headerColumn in lstHeaderColumns)
                {
                    headerColumn.ItemsHeight = heightHeader;
                }

                headerEmpty.ItemsHeight = heightHeader;
                newPanelHeight = headerEmpty.RealHeight;
            }
            pnlHeaders.Height = newPanelHeight;
            pnlItemsBody.Top = pnlHeaders.Height;
            pnlScrollV.Top = pnlHeaders.Height;
        }

        private void updateItemsPanelHeight()
        {
            // Items panel height is LinesCount lines of heightItems + widthGrid; e.g. 20 lines of
            // 20 with grid 1 gives 420. Scroll range and visible counts are recomputed from it.
            int cntItemsHeigth = 0;
            if (cntLines > 0)
            {
                cntItemsHeigth = cntLines * (heightItems + widthGrid);
            }
            pnlItems.Height = cntItemsHeigth;
            updateScrollPanel();
            countFirstVisibleLineIndex();
            countVisibleLinesCount();

            // Column controls are sized by the stored line count instead, which can exceed
            // LinesCount because lstLines is never shortened.
            cntItemsHeigth = 0;
            if (lstLines.Count > 0)
            {
                cntItemsHeigth = lstLines.Count * (heightItems + widthGrid);
            }

            foreach (Control col in lstColumns)
            {
                col.Height = cntItemsHeigth;
            }
        }

        private void updateItemsHeight()
        {
            updateItemsPanelHeight();
            updateUIItemsHeight();
            updateVisibleItemsUI();
            pnlItems.Top = topPanelItems;
        }

        private void setColumnWidth(int index, int width)
        {
            // Skips fixed columns and stores the fixed flag as false for the others; used by
            // fitting and dragging.
            if (!lstColumnsWidthFixed[index])
            {
                setColumnWidth(index, width, false);
            }
        }

        private void setColumnWidth(int index, int width, bool fix)
        {
            // A negative width changes nothing. The fixed flag is stored and mirrored to the
            // header even when the width is the same; ColumnWidthChanged is raised only on an
            // actual change.
            if (width >= 0)
            {
                int width0 = lstColumnsWidth[index];
                lstColumnsWidthFixed[index] = fix;
                if (index < lstHeaderColumns.Count)
                {
                    lstHeaderColumns[index].IsWidthFixed = fix;
                }

                if (width0 != width)
                {
                    lstColumnsWidth[index] = width;
                    if (index < lstHeaderColumns.Count)
                    {
                        lstHeaderColumns[index].Width = width;
                    }
                    if (this.ColumnWidthChanged != null)
                    {
                        System.Windows.Forms.ColumnWidthChangedEventArgs arg = new System.Windows.Forms.ColumnWidthChangedEventArgs(index);
                        this.ColumnWidthChanged(this, arg);
                    }
                }
            }
        }

        private void updateColumnsWidth()
        {
            // First pass: non-fixed columns with a user percent take that share of the body, any
            // below widthColumnMin are raised to it, sumWidth totals widths plus one grid line
            // each, and lastColumnVisible ends at the last non-fixed index, or 0 if none.
            if (isFitWidth)
            {
                int lastColumnVisible = 0;
                int sumWidth = 0;
                for (int index = 0; index < cntColumns; index++)
                {
                    int width = lstColumnsWidth[index];
                    if (!lstColumnsWidthFixed[index])
                    {
                        if (lstColumnsUserWidthPercents[index] > 0)
                        {
                            setColumnWidth(index, (int)((lstColumnsUserWidthPercents[index] *
                                (uint)pnlItemsBody.ClientSize.Width) / 10000));
                            width = lstColumnsWidth[index];
                        }
                        if (width < widthColumnMin)
                        {
                            setColumnWidth(index, widthColumnMin);
                            width = lstColumnsWidth[index];
                        }
                        lastColumnVisible = index;
                    }
                    sumWidth += widthGrid + width;
                }
                // Spare space goes to the last non-fixed column: widths 100, 100, 100 with grid 1
                // sum to 303, so a 400-pixel body adds 97, making the last 197. If every column is
                // fixed, column 0 is fixed too and nothing changes.
                if (sumWidth < pnlItemsBody.ClientSize.Width)
                {
                    int delta = pnlItemsBody.ClientSize.Width - sumWidth;
                    setColumnWidth(lastColumnVisible, lstColumnsWidth[lastColumnVisible] + delta);
                }
                else
                {
                    // Excess is taken from the right, from non-fixed columns only and never below
                    // widthColumnMin; what a column cannot give is carried left. E.g. excess 120
                    // on a last column of 100: it becomes 6 and 26 carries to the previous one.
                    int delta = sumWidth - pnlItemsBody.ClientSize.Width;
                    for (int index = cntColumns - 1; (index >= 0) && (delta > 0); index--)
                    {
                        if (!lstColumnsWidthFixed[index])
                        {
                            int width = lstColumnsWidth[index];
                            if (width > widthColumnMin)
                            {
                                width -= delta;
                                delta = 0;
                                if (width < widthColumnMin)
                                {
                                    delta += widthColumnMin - width;
                                    width = widthColumnMin;
                                }
                                setColumnWidth(index, width);
                            }
                        }
                    }
                }
            }

            // Lefts are recomputed in every mode, so width changes without fitting still move
            // later columns.
            updateColumnsLeft();
        }

        private void updateColumnsLeft()
        {
            // Lays columns and headers side by side with one grid line after each; e.g. widths 100
            // and 80 with grid 1 give lefts 0 and 101 and a total of 182 for the header and items
            // panels.
            int left = 0;
            for (int index = 0; index < cntColumns; index++)
            {
                if (index < lstHeaderColumns.Count)
                {
                    lstHeaderColumns[index].Left = left;
                }

                lstColumns[index].Left = left;

                left += lstColumnsWidth[index] + widthGrid;

                Update();
            }

            pnlHeaders.Width = left;
            pnlItems.Width = left;

            Update();
        }

        private void updateGrids()
        {
            countFirstVisibleLineIndex();
            countVisibleLinesCount();
            updateHeaderGrids();
            updateColumnGrids();
        }

        private void updateHeaderGrids()
        {
            updateHeadersHeight();
            updateHeaderGridWidth();
            updateHeaderGridsColor();
        }

        private void updateHeaderGridsColor()
        {
            // The header panel takes the header grid colour; the first header's vertical line uses
            // the column grid colour, later ones the header grid colour, and all horizontal lines
            // the column grid colour.
            pnlHeaders.BackColor = colorHeaderGrid;

            int index = 0;
            foreach (ListViewColumn headerColumn in lstHeaderColumns)
            {
                if (index == 0)
                {
                    headerColumn.VerticalGridColor = colorColumnGrid;
                }
                else
                {
                    headerColumn.VerticalGridColor = colorHeaderGrid;
                }
                headerColumn.HorizontalGridColor = colorColumnGrid;
                index++;
            }

            headerEmpty.VerticalGridColor = colorHeaderGrid;
            headerEmpty.HorizontalGridColor = colorColumnGrid;
        }

        private void updateHeaderGridWidth()
        {
            foreach (ListViewColumn headerColumn in lstHeaderColumns)
            {
                headerColumn.GridWidth = widthGrid;
            }

            headerEmpty.GridWidth = widthGrid;
        }

        private void updateColumnGrids()
        {
            // Header panel height is taken from headerEmpty.RealHeight, and the body and scroll
            // panel moved below it, before widths and grid sizes are applied.
            pnlHeaders.Height = headerEmpty.RealHeight;
            pnlItemsBody.Top = pnlHeaders.Height;
            pnlScrollV.Top = pnlHeaders.Height;

            updateColumnsWidth();
            updateColumnsGridWidth();
            updateColumnsGridColor();
        }

        private void updateColumnsGridColor()
        {
            // The scroll panel also takes the column grid colour.
            pnlScrollV.BackColor = colorColumnGrid;
            foreach (Control col in lstColumns)
            {
                col.BackColor = colorColumnGrid;
            }
        }

        private void updateColumnsGridWidth()
        {
            // Recomputes heights for the new pitch, then moves every stored cell, loaded or not,
            // to one grid line inside its column.
            updateItemsPanelHeight();
            updateItemsHeight();

            foreach (List<Control> items in lstLines)
            {
                if (items != null)
                {
                    foreach (Control item in items)
                    {
                        if (item != null)
                        {
                            item.Left = widthGrid;
                        }
                    }
                }
            }
        }

        private int getTopOfLine(int index)
        {
            if (index > cntLines) index = cntLines;
            int top = 0;
            top += (heightItems + widthGrid) * index;
            return top;
        }

        private int getLeftOfColumn(int index)
        {
            // Sums width plus grid for columns before index, counting only up to ColumnsCount;
            // e.g. widths 100 and 80 with grid 1 put column 2 at 182, and index 0 gives 0.
            int left = 0;
            for (int i = 0; i < cntColumns && i < index; i++)
            {
                if (i < lstColumnsWidth.Count)
                {
                    left += lstColumnsWidth[i] + widthGrid;
                }
            }
            return left;
        }

        private void setLineItemsWidth(int line, int width)
        {
            // Cells of fixed columns get exactly the column width; others get width, normally
            // widthItems, which reaches past the column and is cut off by the column control and
            // the column in front of it.
            List<Control> items = lstLines[line];
            if (items != null)
            {
                int index = 0;
                foreach (Control item in items)
                {
                    if (index >= lstColumnsWidthFixed.Count) { break; }
                    if (item != null)
                    {
                        // The index follows the item list; entries past the columns are skipped.
                        if (lstColumnsWidthFixed[index])
                        {
                            item.Width = lstColumnsWidth[index];
                        }
                        else
                        {
                            item.Width = width;
                        }
                    }
                    index++;
                }
            }
        }

        private int getColumnInitialLeft()
        {
            // Returns the body's AutoScrollPosition, which WinForms reports as zero or negative.
            return this.pnlItemsBody.AutoScrollPosition.X;
        }

        private int getColumnInitialTop()
        {
            return this.pnlItemsBody.AutoScrollPosition.Y;
        }

        private void dragVSplitter(int posx)
        {
            // Hover: look for a column whose right edge, left plus width where its grid line
            // starts, lies within 2 pixels of posx. Fixed columns never qualify; in fit mode
            // neither does a column with no non-fixed column after it.
            if (!isSplitterDrag)
            {
                bool flagFound = false;
                indxSplitterDragLeftColumn = 0;
                // Hit testing runs only inside the current limits; when idle these come from
                // resetSplitterDragLimits, widthColumnMin up to the total width plus
                // widthColumnMin.
                if ((posx > leftSplitterDragMin) && (posx < leftSplitterDragMax))
                {
                    for (int indx = 0; indx < cntColumns; indx++)
                    {
                        bool visible = !lstColumnsWidthFixed[indx];
                        if ((visible) && (isFitWidth))
                        {
                            int next;
                            for (next = indx + 1; next < cntColumns; next++)
                            {
                                if (!lstColumnsWidthFixed[next])
                                {
                                    break;
                                }
                            }
                            if (next >= cntColumns)
                            {
                                visible = false;
                            }
                        }

                        if (visible)
                        {
                            int center = getLeftOfColumn(indx) + lstColumnsWidth[indx];
                            int left = center - 2;
                            int right = center + 2;
                            if ((posx >= left) && (posx <= right))
                            {
                                indxSplitterDragLeftColumn = indx;
                                // Limits for a found edge run from this column's left + 6 to the
                                // left of the column after next - 6; e.g. widths 100, 100, 100
                                // with grid 1, edge of column 0: 6 to 196.
                                setSplitterDragLimitColumns(indx, indx + 2);
                                flagFound = true;
                                break;
                            }
                        }
                    }
                }
                // No edge: default cursor and idle limits. Found: the split cursor, which
                // mouse-down checks to start a drag.
                if (!flagFound)
                {
                    if (Cursor != System.Windows.Forms.Cursors.Default)
                    {
                        Cursor = System.Windows.Forms.Cursors.Default;
                    }
                    resetSplitterDragLimits();
                }
                else
                {
                    cursorVSplitDouble = Cursors.VSplitDouble;
                    Cursor = cursorVSplitDouble;
                }
            }
            else
            {
                // Dragging: the new width is pointer X minus the column's left, also stored as
                // hundredths of a percent of the body so fitting keeps it, e.g. 150 in a 600-pixel
                // body gives 2500. The fit pass then rebalances, and limits are recomputed from
                // the new layout.
                if ((posx > leftSplitterDragMin) && (posx < leftSplitterDragMax))
                {
                    int width = posx - lstColumns[indxSplitterDragLeftColumn].Left;
                    lstColumnsUserWidthPercents[indxSplitterDragLeftColumn] = (uint)(width * 10000 / pnlItemsBody.ClientSize.Width);

                    setColumnWidth(indxSplitterDragLeftColumn, width);
                    updateColumnsWidth();

                    setSplitterDragLimitColumns(indxSplitterDragLeftColumn, indxSplitterDragLeftColumn + 2);
                }
            }
        }

        private void setSplitterDragLimitColumns(int min, int max)
        {
            // When max is past the last column the upper bound lies widthColumnMin beyond the
            // right end instead of before it, so the last edge can be moved outward.
            leftSplitterDragMin = getLeftOfColumn(min);
            leftSplitterDragMin += widthColumnMin;

            leftSplitterDragMax = getLeftOfColumn(max);
            if (max < cntColumns)
            {
                leftSplitterDragMax -= widthColumnMin;
            }
            else
            {
                leftSplitterDragMax += widthColumnMin;
            }
        }

        private void resetSplitterDragLimits()
        {
            setSplitterDragLimitColumns(0, cntColumns);
        }

        private void countFirstVisibleLineIndex()
        {
            indxFirstVisibleLine = Math.Abs(topPanelItems / (heightItems + widthGrid));
            indxFirstVisibleFullLine = Math.Abs(((topPanelItems - (heightItems + widthGrid) / 2) / (heightItems + widthGrid)));
        }

        private void countVisibleLinesCount()
        {
            // Uses the smaller of body and items heights. With body 100, height 20 and grid 1:
            // (100+20)/21 = 5 lines counting a partial one, and 100/21 = 4 full lines.
            int height = pnlItemsBody.Height;
            if (pnlItems.Height < height)
            {
                height = pnlItems.Height;
            }

            cntVisibleLines = (height + heightItems) / (heightItems + widthGrid);
            cntVisibleFullLines = (height) / (heightItems + widthGrid);
        }

        private void loadVisibleLines(bool forced)
        {
            if (mtxLoadLines)
            {
                return;
            }
            mtxLoadLines = true;
            int start = indxFirstVisibleLine - 4;
            int end = start + cntVisibleLines + 8;

            if (start < 0)
            {
                start = 0;
            }
            if (end > cntLines)
            {
                end = cntLines;
            }

            for (int line = start; (line < cntLines) && (line < end); line++)
            {
                loadLine(line, forced);
            }
            mtxLoadLines = false;
        }

        private void loadLineIfVisible(int lineindx, bool forced)
        {
            // Same window as loadVisibleLines, loading the line only when it falls inside.
            int start = indxFirstVisibleLine - 4;
            int end = start + cntVisibleLines + 8;

            if (start < 0)
            {
                start = 0;
            }

            if ((lineindx >= start) && (lineindx < end) && (lineindx < cntLines))
            {
                loadLine(lineindx, forced);
            }
        }

        private void loadLine(int lineindx, bool forced)
        {
            // Returns at once while another loadLine runs. A line loads when not yet flagged or
            // when forced; LineLoading is raised before lstLines is read, and with the guard set,
            // a handler calling SetItem or SetLine for this line only stores controls, which the
            // code below then places.
            if (mtxLoadLine)
            {
                return;
            }
            mtxLoadLine = true;
            if ((!arrFlagLoadItems[lineindx]) || (forced))
            {
                if (lineindx < lstLines.Count)
                {
                    if (LineLoading != null)
                    {
                        ListViewLineLoadEventArgs e;
                        e = new ListViewLineLoadEventArgs(lineindx);

                        LineLoading(this, e);
                    }

                    List<Control> items = lstLines[lineindx];
                    if (items != null)
                    {
                        for (int column = 0; column < cntColumns; column++)
                        {
                            if (column >= items.Count) { break; }
                            Control item = items[column];
                            if (item != null)
                            {
                                // Each cell sits inside its column control one grid line from the
                                // left, at the line's top, with the line height and the body's
                                // width; updateItemsUI may later set widthItems or the fixed
                                // width.
                                item.Left = widthGrid;
                                item.Top = getTopOfLine(lineindx);
                                item.Height = heightItems;
                                item.Width = pnlItemsBody.Width;

                                lstColumns[column].Controls.Add(item);
                                // Handlers are detached before being attached, so a forced
                                // reload of the same controls keeps a single set.
                                item.Click -= new System.EventHandler(this.Item_Click);
                                item.MouseClick -= new System.Windows.Forms.MouseEventHandler(this.Item_MouseClick);
                                item.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.Item_MouseDown);
                                item.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.Item_MouseUp);
                                item.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.ListView_MouseMove);
                                item.MouseEnter -= new System.EventHandler(this.ListView_MouseEnter);
                                item.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.ListView_KeyDown);
                                item.Click += new System.EventHandler(this.Item_Click);
                                item.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Item_MouseClick);
                                item.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Item_MouseDown);
                                item.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Item_MouseUp);
                                item.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseMove);
                                item.MouseEnter += new System.EventHandler(this.ListView_MouseEnter);
                                item.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListView_KeyDown);
                            }
                        }
                    }
                    // The flag is set even when the line list is null, so such a line is not
                    // retried until a forced load.
                    arrFlagLoadItems[lineindx] = true;
                }
            }
            mtxLoadLine = false;
        }

        private void updateUIWidth()
        {
            // A new all-false array marks every line as needing its width applied; updateItemsUI
            // applies it lazily to lines in range.
            arrFlagUpdateItemsUIWidth = new bool[cntLines];
        }

        private void updateUIItemsHeight()
        {
            // Same as updateUIWidth for heights and tops.
            arrFlagUpdateItemsUIHeight = new bool[cntLines];
        }

        private void updateItemsUI()
        {
            // Covers all lines rather than the window.
            updateItemsUI(0, cntLines);
        }

        private void updateVisibleItemsUI()
        {
            // Same window as loadVisibleLines; the end is not clipped here since updateItemsUI
            // stops at LinesCount.
            int start = indxFirstVisibleLine - 4;
            int end = start + cntVisibleLines + 8;

            updateItemsUI(start, end);
        }

        private void updateItemsUI(int start, int end)
        {
            // Guarded against re-entry. For each non-null line in range, LineUpdateUI is raised
            // every time, while width and height are applied only when their flags are clear;
            // height work sets each cell's Height and Top from the line index.
            if (!mtxUpdateItemsUI)
            {
                mtxUpdateItemsUI = true;
                if (start < 0)
                {
                    start = 0;
                }
                for (int line = start; (line < end) && (line < cntLines); line++)
                {
                    if (lstLines[line] != null)
                    {
                        if (LineUpdateUI != null)
                        {
                            ListViewLineLoadEventArgs e;
                            e = new ListViewLineLoadEventArgs(line);

                            LineUpdateUI(this, e);
                        }

                        if (!arrFlagUpdateItemsUIWidth[line])
                        {
                            setLineItemsWidth(line, widthItems);
                            arrFlagUpdateItemsUIWidth[line] = true;
                        }

                        if (!arrFlagUpdateItemsUIHeight[line])
                        {
                            if (line < lstLines.Count)
                            {
                                List<Control> items = lstLines[line];
                                if (items != null)
                                {
                                    foreach (Control item in items)
                                    {
                                        if (item != null)
                                        {
                                            item.Height = heightItems;
                                            item.Top = getTopOfLine(line);
                                        }
                                    }
                                }
                            }
                            arrFlagUpdateItemsUIHeight[line] = true;
                        }
                    }
                }
                // Control.Update paints pending invalidated areas of the items panel at once.
                pnlItems.Update();
                mtxUpdateItemsUI = false;
            }
        }

        private void removeItem(Control item)
        {
            // Clears every slot holding this control, in any line, and detaches it from every
            // column control.
            foreach (List<Control> itemLine in lstLines)
            {
                if (itemLine != null)
                {
                    int index = itemLine.IndexOf(item);
                    if (index >= 0)
                    {
                        itemLine[index] = null;
                    }
                }
            }

            foreach (Control pnlColumn in lstColumns)
            {
                pnlColumn.Controls.Remove(item);
            }
        }

        private void removeItem(int col, int line)
        {
            // Precondition: line and col must index lstLines and lstColumns. Clears one slot and
            // detaches its control from that column.
            List<Control> lineItems = lstLines[line];
            if (lineItems != null)
            {
                if (col < lineItems.Count)
                {
                    Control item = lineItems[col];
                    lstLines[line][col] = null;
                    lstColumns[col].Controls.Remove(item);
                }
            }

        }

        private void removeLineItems(int line)
        {
            // Detaches each control of the line from all column controls, then sets the line entry
            // to null; callers store a new list afterwards.
            List<Control> lineItems = lstLines[line];
            if (lineItems != null)
            {
                foreach (Control item in lineItems)
                {
                    foreach (Control pnlColumn in lstColumns)
                    {
                        pnlColumn.Controls.Remove(item);
                    }
                }
                lstLines[line] = null;
            }
        }

        private void setTopPosition(int top)
        {
            // Same refresh chain as the scroll handlers: clamp, recount, load the window, apply
            // pending sizes, then move pnlItems; skipped when the offset is unchanged.
            setScrollPosition(top);

            if (pnlItems.Top != topPanelItems)
            {
                countFirstVisibleLineIndex();
                countVisibleLinesCount();
                loadVisibleLines(false);
                updateVisibleItemsUI();
                pnlItems.Top = topPanelItems;
                Update();
            }
        }

        private void moveSelectedLine(bool up, int count = 1)
        {
            if (up)
            {
                SetSelectedLineIndex(indxSelectedLine - count, true, true);
            }
            else
            {
                SetSelectedLineIndex(indxSelectedLine + count, true, true);
            }
            if (indxSelectedLine < indxFirstVisibleFullLine)
            {
                SetFirstVisibleLineIndex(indxSelectedLine);
            }
            else
            if (indxSelectedLine > (indxFirstVisibleFullLine + (cntVisibleFullLines - 1)))
            {
                SetFirstVisibleLineIndex(indxSelectedLine - (cntVisibleFullLines - 1));
            }
        }
        // endregion

    }
}
