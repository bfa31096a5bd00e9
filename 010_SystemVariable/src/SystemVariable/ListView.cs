/*
 * Shows system variables as a five-column scrolling list inside a panel, by wrapping
 * SysVarMonitor.ListView and giving it each line's controls only when asked. LoadData stores the
 * Data array and resets the per-line flags. The inner list then raises LineLoading to build a
 * line's controls once, and LineUpdateUI to fill and recolor them. Header clicks cycle or pick a
 * sort mode and report it through ViewModeChanged; holding the storage or name header for 500 ms
 * opens a menu instead. A value click lays an Editor over the cell, and its text goes out through
 * DataChanged before the next click discards it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SystemVariable
{
  /// <summary>
  /// Owns the inner list, its five headers, the four header menus and the value editor. The owner
  /// supplies data with LoadData and listens to the public events; value edits leave this class
  /// only through DataChanged.
  /// </summary>
  public class ListView : System.Windows.Forms.Panel
  {
    #region Fields

    // Parameters
    private const int countColumns = 5;

    /// <summary>
    /// Column positions; they must match the order of the five controls built in createPanelItem
    /// and the headers set in the constructor, because every lookup by column uses these numbers.
    /// </summary>
    private const int indxColStorage = 0;
    private const int indxColName = 1;
    private const int indxColValue = 2;
    private const int indxColPinned = 3;
    private const int indxColNotify = 4;

    /// <summary>
    /// Starting heights only; the constructor replaces both with the values measured in
    /// updateInitialHeaderHeight and updateInitialItemsHeight.
    /// </summary>
    private const int heightHeaderInitial = 18; // height of Header in pixels
    private const int heightItemsInitial = 21; // height of Item in pixels

    // Variables
    private Data[] arrData;
    /// <summary>
    /// Per-line flag, true once that line's controls exist. loadItems only ever grows this array,
    /// so lines built earlier keep their controls across reloads.
    /// </summary>
    private bool[] arrFlagCreateItem;
    /// <summary>
    /// Per-line flag, true once that line has been filled from arrData. loadItems recreates it all
    /// false, so every line is refilled on its next LineUpdateUI.
    /// </summary>
    private bool[] arrFlagLoadSysVar;

    /// <summary>
    /// Index of the selected line, and 0 when no valid line is selected; updateItemBackColor
    /// compares lines against it to paint the selection color.
    /// </summary>
    private int indxSelectedItem;
    private string nameSelectedItem;
    /// <summary>
    /// Line whose value cell the editor was opened over; editSysVarValueByObject reads the variable
    /// name from this line to commit the typed text.
    /// </summary>
    private int numVisibleItemToEdit;

    /// <summary>
    /// True only between the editor being shown in ItemValue_MouseClickLeft and closeEditor;
    /// closeEditor and Focus check it together with editorValue.
    /// </summary>
    private bool isEditorActivated;

    /// <summary>
    /// Current sort choice; header clicks and menu items change it and send a new ViewMode built
    /// from it with ViewModeChanged.
    /// </summary>
    private ViewMode modeView;

    /// <summary>
    /// Set by the first non-empty LoadData, so the split of width between the name and value
    /// columns happens only once for each control.
    /// </summary>
    private bool isFirstResize;

    private int widthGridLine;

    private Color colorEnabledText;
    private Color colorDisabledText;
    private Color colorGrid;

    // Components
    private SysVarMonitor.ListView listView;

    private ListViewHeader headerStorage;
    private ListViewHeader headerName;
    private ListViewHeader headerValue;
    private ListViewHeader headerPinned;
    private ListViewHeader headerNotify;
    /// <summary>
    /// The storage and name menus are opened from timers after a held press. The pinned and tracked
    /// menus are set as their headers' ContextMenuStrip, so they open through that property.
    /// </summary>
    private ContextMenuStrip cmenuHeaderStorage;
    private ContextMenuStrip cmenuHeaderName;
    private ContextMenuStrip cmenuHeaderPinned;
    private ContextMenuStrip cmenuHeaderTracked;

    /// <summary>
    /// Delay timers for the held-press menus: mouse down starts them and mouse up stops them, so
    /// only a press longer than the interval opens a menu.
    /// </summary>
    private System.Windows.Forms.Timer timerContextMenuStorage;
    private System.Windows.Forms.Timer timerContextMenuName;

    private System.Windows.Forms.ToolTip tooltipItems;

    /// <summary>
    /// Built anew for each edit and set back to null by closeEditor; null means that no editor is
    /// open.
    /// </summary>
    private Editor editorValue;

    /// <summary>
    /// Context menu of each name cell; clicks on it are passed on unchanged through
    /// ContextMenuItemClicked.
    /// </summary>
    private SysVarMonitor.ContextMenu menuMain;
    #endregion Fields 

    #region Constructors (1) 

    public ListView()
    {
      // variables
      this.arrData = new Data[] { };
      this.indxSelectedItem = 0; // first item
      this.nameSelectedItem = "";
      this.numVisibleItemToEdit = 0;
      this.arrFlagCreateItem = new bool[] { };
      this.arrFlagLoadSysVar = new bool[] { };

      this.isEditorActivated = false;

      this.modeView = new ViewMode();

      this.widthGridLine = 1;

      // All three colors start from the panel's fore color and keep it until the owner sets them
      // through the properties.
      this.colorGrid = this.ForeColor;
      this.colorEnabledText = this.ForeColor;
      this.colorDisabledText = this.ForeColor;

      this.isFirstResize = false;

      // components
      this.cmenuHeaderStorage = new System.Windows.Forms.ContextMenuStrip();
      this.timerContextMenuStorage = new System.Windows.Forms.Timer();
      this.timerContextMenuStorage.Tick += new System.EventHandler(this.timerContextMenuStorage_Tick);

      this.headerStorage = new ListViewHeader();
      this.headerStorage.DrawCornerArrow = true;
      this.headerStorage.BackgroundImageLayout = ImageLayout.Center;

      this.cmenuHeaderName = new System.Windows.Forms.ContextMenuStrip();
      this.timerContextMenuName = new System.Windows.Forms.Timer();
      this.timerContextMenuName.Tick += new System.EventHandler(this.timerContextMenuName_Tick);

      this.headerName = new ListViewHeader();
      this.headerName.DrawCornerArrow = true;
      // The name and value headers use their font made bold; updateInitialHeaderHeight measures
      // this same bold font.
      this.headerName.Font = new Font(this.headerName.Font.FontFamily, this.headerName.Font.Size, this.headerName.Font.Style | FontStyle.Bold);

      this.headerValue = new ListViewHeader();
      this.headerValue.Font = new Font(this.headerValue.Font.FontFamily, this.headerValue.Font.Size, this.headerValue.Font.Style | FontStyle.Bold);

      this.cmenuHeaderPinned = new System.Windows.Forms.ContextMenuStrip();
      this.headerPinned = new ListViewHeader();
      this.headerPinned.BackgroundImageLayout = ImageLayout.Center;
      // The pinned and tracked menus are attached here, so they need no timer, unlike the storage
      // and name menus.
      this.headerPinned.ContextMenuStrip = cmenuHeaderPinned;

      this.cmenuHeaderTracked = new System.Windows.Forms.ContextMenuStrip();
      this.headerNotify = new ListViewHeader();
      this.headerNotify.BackgroundImageLayout = ImageLayout.Center;
      this.headerNotify.ContextMenuStrip = cmenuHeaderTracked;

      this.tooltipItems = new System.Windows.Forms.ToolTip();
      // AutoPopDelay is in milliseconds, so a tooltip stays up for five seconds.
      this.tooltipItems.AutoPopDelay = 5 * 1000; // 5 sec

      // The inner list gets the column count and the storage column index and fills the whole
      // panel.
      this.listView = new SysVarMonitor.ListView(countColumns, indxColStorage);
      this.listView.HeaderHeight = heightHeaderInitial;
      this.listView.ItemsHeight = heightItemsInitial;
      this.listView.IsFitWidth = true;
      this.listView.Dock = DockStyle.Fill;
      listView.ColumnWidthChanged += new ColumnWidthChangedEventHandler(listView_ColumnWidthChanged);
      listView.ColumnWidthManualyChanged += new ColumnWidthChangedEventHandler(listView_ColumnWidthManualyChanged);
      // LineLoading and LineUpdateUI drive the lazy building and filling of lines; the item events
      // below carry the clicks on cells and headers.
      listView.LineLoading += new SysVarMonitor.ListViewLineLoadEventHandler(this.listView_LineLoading);
      listView.LineUpdateUI += new SysVarMonitor.ListViewLineLoadEventHandler(this.listView_LineUpdateUI);
      listView.MouseEnter += new EventHandler(listView_MouseEnter);
      listView.MouseWheel += listView_MouseWheel;
      listView.LineSelected += new SysVarMonitor.ListViewLineSelectedEventHandler(this.ListView_LineSelected);
      listView.ItemClick += new SysVarMonitor.ListViewItemEventHandler(this.ListView_ItemClick);
      listView.ItemMouseClick += new SysVarMonitor.ListViewItemMouseClickEventHandler(this.ListView_ItemMouseClick);
      listView.ItemMouseDown += new SysVarMonitor.ListViewItemMouseClickEventHandler(this.ListView_ItemMouseDown);
      listView.ItemMouseUp += new SysVarMonitor.ListViewItemMouseClickEventHandler(this.ListView_ItemMouseUp);

      this.Controls.Add(listView);

      // Runs after headerName has its bold font, because the header height is measured from that
      // font; both calls replace the starting heights.
      updateInitialHeaderHeight();
      updateInitialItemsHeight();

      // The icon columns (storage, pinned, notify) get 20 with the flag true and the name column
      // gets 100 with the flag false. No width is set for the value column here.
      listView.SetHeader(indxColStorage, headerStorage);
      listView.SetColumnWidth(indxColStorage, 20, true);
      listView.SetHeader(indxColName, headerName);
      listView.SetColumnWidth(indxColName, 100, false);
      listView.SetHeader(indxColValue, headerValue);
      listView.SetHeader(indxColPinned, headerPinned);
      listView.SetColumnWidth(indxColPinned, 20, true);
      listView.SetHeader(indxColNotify, headerNotify);
      listView.SetColumnWidth(indxColNotify, 20, true);

      // Restores each column's saved width in percent from the profile keys
      // ListColumnWidthPercents0 to ListColumnWidthPercents4. A missing key reads as "0", which is
      // still applied; text that fails to parse as uint, such as "-5", leaves that column
      // unchanged.
      for (int i = 0; i < listView.ColumnsCount; i++)
      {
        uint width_percents = 0;
        string str_width = SysVarMonitor.AppUtils.ReadProfileProperty("ListColumnWidthPercents" + i.ToString(), "0").ToString();
        if (uint.TryParse(str_width, out width_percents) == true)
        {
          listView.SetColumnUserWidthPercents(i, width_percents);
        }
      }

      // MenuMain_Opening finds the copy entries by their localized text, so these texts must
      // differ from one another.
      this.menuMain = new SysVarMonitor.ContextMenu();
      this.menuMain.Items.Add(SysVarMonitor.SystemVariableLocalization.MenuCopyNameAndValue);
      this.menuMain.Items.Add(SysVarMonitor.SystemVariableLocalization.MenuCopyName);
      this.menuMain.Items.Add(SysVarMonitor.SystemVariableLocalization.MenuCopyValue);
      this.menuMain.Items.Add(SysVarMonitor.SystemVariableLocalization.MenuCopyValueDescr);
      this.menuMain.Items.Add(SysVarMonitor.SystemVariableLocalization.MenuCopyShortDescr);
      this.menuMain.Items.Add(SysVarMonitor.SystemVariableLocalization.MenuCopyFullDescr);
      this.menuMain.ItemClicked += new ToolStripItemClickedEventHandler(this.MenuMain_ItemClicked);
      this.menuMain.Opening += new System.ComponentModel.CancelEventHandler(this.MenuMain_Opening);

      // events
      this.SizeChanged += new System.EventHandler(this.ListView_SizeChanged);
      this.BackColorChanged += new System.EventHandler(this.ListView_BackColorChanged);
      this.ForeColorChanged += new System.EventHandler(this.ListView_ForeColorChanged);
      this.Click += new System.EventHandler(this.ListView_Click);

      // init
      UpdateLocalization();
      UpdateColors();
    }

    #endregion Constructors 

    #region Methods

    // Private Methods
    private void MenuMain_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Enables the copy-value and copy-value-description entries only when the selected variable
      // has such text. When the selection is out of range or its Data is null, the entries keep
      // the state they had before. The other entries are never touched.
      if (0 <= this.indxSelectedItem && this.indxSelectedItem < this.arrData.Length)
      {
        Data data = this.arrData[this.indxSelectedItem];
        if (data != null)
        {
          foreach (ToolStripItem item in this.menuMain.Items)
          {
            if (item.Text == SysVarMonitor.SystemVariableLocalization.MenuCopyValue)
            {
              item.Enabled = !string.IsNullOrEmpty(data.ValueString);
            }
            else if (item.Text == SysVarMonitor.SystemVariableLocalization.MenuCopyValueDescr)
            {
              item.Enabled = !string.IsNullOrEmpty(data.GetValueDescription());
            }
          }
        }
      }
    }

    /// <summary>
    /// Passes the sender and the clicked item to the owner without acting on them here.
    /// </summary>
    private void MenuMain_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      if (this.ContextMenuItemClicked != null)
      {
        this.ContextMenuItemClicked(sender, e);
      }
    }

    /// <summary>
    /// Resizing moves the cells, so the editor is dropped without its text being committed.
    /// </summary>
    private void ListView_SizeChanged(object sender, System.EventArgs e)
    {
      closeEditor();
    }

    private void ListView_ForeColorChanged(object sender, System.EventArgs e)
    {
      updateForeColor();
    }

    private void ListView_BackColorChanged(object sender, System.EventArgs e)
    {
      updateBackColor();
    }

    /// <summary>
    /// Commits and closes the editor, then selects the line at the sender's position, using the Y
    /// of that position as the line index.
    /// </summary>
    private void ListView_Click(object sender, System.EventArgs e)
    {
      editSysVarValueByObject();
      closeEditor();

      listView.Focus();

      Point pt = listView.GetPositionOfItem((Control)sender);
      listView.SetSelectedLineIndex(pt.Y, false, true);
    }

    /// <summary>
    /// editSysVarValueByObject must run before closeEditor: closing clears editorValue and
    /// isEditorActivated, and after that there is no text left to commit. The other click handlers
    /// begin with the same pair.
    /// </summary>
    private void ListView_ItemClick(object sender, SysVarMonitor.ListViewItemEventArgs e)
    {
      editSysVarValueByObject();
      closeEditor();

      listView.Focus();

      // A click on the pinned or notify cell toggles that flag on the Data object; lines outside
      // arrData are ignored.
      if (e.Column == indxColPinned)
      {
        if (0 <= e.Line && e.Line < arrData.Length)
        {
          arrData[e.Line].IsPinned = !arrData[e.Line].IsPinned;
        }
      }
      else if (e.Column == indxColNotify)
      {
        if (0 <= e.Line && e.Line < arrData.Length)
        {
          arrData[e.Line].IsTracked = !arrData[e.Line].IsTracked;
        }
      }
    }

    private void ListView_ItemMouseClick(object sender, SysVarMonitor.ListViewItemMouseClickEventArgs e)
    {
      editSysVarValueByObject();
      closeEditor();

      listView.Focus();

      // Only left clicks act here. Line -1 is the header row, so header clicks change the sort,
      // and a click on a value cell in a real line opens the editor.
      if (e.Button == MouseButtons.Left)
      {
        if (e.Column == indxColStorage && e.Line == -1)
        {
          HeaderStorage_MouseClickLeft();
        }
        else if (e.Column == indxColValue && e.Line >= 0)
        {
          ItemValue_MouseClickLeft(e.Line);
        }
        else if (e.Column == indxColName && e.Line == -1)
        {
          HeaderName_MouseClickLeft();
        }
        else if (e.Column == indxColNotify && e.Line == -1)
        {
          HeaderNotify_MouseClickLeft();
        }
      }
    }

    private void ListView_ItemMouseDown(object sender, SysVarMonitor.ListViewItemMouseClickEventArgs e)
    {
      // A right press on a value cell commits and closes the editor; right presses on other cells
      // leave it open.
      if (e.Button == MouseButtons.Right)
      {
        if (e.Column == indxColValue)
        {
          editSysVarValueByObject();
          closeEditor();

          listView.Focus();
        }
      }

      // A press on the storage or name header restarts that header's 500 ms timer. If ItemMouseUp
      // stops the timer first, the press counts as a plain click; otherwise the tick opens that
      // header's menu.
      if (e.Column == indxColStorage && e.Line == -1)
      {
        timerContextMenuStorage.Stop();
        timerContextMenuStorage.Interval = 500; // ms
        timerContextMenuStorage.Start();
      }
      else if (e.Column == indxColName && e.Line == -1)
      {
        timerContextMenuName.Stop();
        timerContextMenuName.Interval = 500; // ms
        timerContextMenuName.Start();
      }
    }

    private void ListView_ItemMouseUp(object sender, SysVarMonitor.ListViewItemMouseClickEventArgs e)
    {
      // Releasing before the interval ends cancels the pending menu.
      if (e.Column == indxColStorage && e.Line == -1)
      {
        timerContextMenuStorage.Stop();
      }
      else if (e.Column == indxColName && e.Line == -1)
      {
        timerContextMenuName.Stop();
      }
    }

    /// <summary>
    /// Shared by the overlay Editor and every Viewer built in createPanelItem. The editor is closed
    /// first, and then the name and value go to changeSysVarValue.
    /// </summary>
    private void editorValue_EditingApproved(object sender, SystemVariable.EventArgs.EditingApproved e)
    {
      this.closeEditor();

      setSysVarNewValue(e.Name, e.Value);
    }

    private void editorValue_EditingCanceled(object sender, System.EventArgs e)
    {
      closeEditor();
    }

    /// <summary>
    /// Builds a line's five controls the first time the inner list asks for that line, and marks
    /// its content as not loaded so that LineUpdateUI fills it next.
    /// </summary>
    private void listView_LineLoading(object sender, SysVarMonitor.ListViewLineLoadEventArgs e)
    {
      if (!this.arrFlagCreateItem[e.LineIndex])
      {
        this.createPanelItem(e.LineIndex);
        this.arrFlagCreateItem[e.LineIndex] = true;
        this.arrFlagLoadSysVar[e.LineIndex] = false;
      }
    }

    /// <summary>
    /// Content is refilled only once after each loadItems, but the colors are set again on every
    /// update, because selection and tracking can change without a reload.
    /// </summary>
    private void listView_LineUpdateUI(object sender, SysVarMonitor.ListViewLineLoadEventArgs e)
    {
      if (!this.arrFlagLoadSysVar[e.LineIndex])
      {
        updateItemContent(e.LineIndex);
        this.arrFlagLoadSysVar[e.LineIndex] = true;
      }

      updateItemBackColor(e.LineIndex);
      updateItemEnabledTextColor(e.LineIndex);
      updateItemDisabledTextColor(e.LineIndex);
    }

    private void listView_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
    {
      Rectangle rect = listView.GetItemBounds(e.ColumnIndex, -1); // -1 because it is header
      // Moved to the origin, so RectangleVisible receives only the header cell's size, with no
      // offset.
      Rectangle rectNew = new Rectangle(0, 0, rect.Width, rect.Height);

      if (e.ColumnIndex == indxColStorage)
      {
        this.headerStorage.RectangleVisible = rectNew;
        this.headerStorage.Refresh();
      }
      else if (e.ColumnIndex == indxColName)
      {
        this.headerName.RectangleVisible = rectNew;
        this.headerName.Refresh();
      }
      else if (e.ColumnIndex == indxColValue)
      {
        this.headerValue.RectangleVisible = rectNew;
        this.headerValue.Refresh();
      }
      else if (e.ColumnIndex == indxColPinned)
      {
        this.headerPinned.RectangleVisible = rectNew;
        this.headerPinned.Refresh();
      }
      else if (e.ColumnIndex == indxColNotify)
      {
        this.headerNotify.RectangleVisible = rectNew;
        this.headerNotify.Refresh();
      }
    }

    /// <summary>
    /// Saves the width of every column, not only the changed one, as percentages under the same
    /// keys the constructor reads.
    /// </summary>
    private void listView_ColumnWidthManualyChanged(object sender, ColumnWidthChangedEventArgs e)
    {
      for (int i = 0; i < listView.ColumnsCount; i++)
      {
        uint width_percents = listView.GetColumnUserWidthPercents(i);
        SysVarMonitor.AppUtils.WriteProfileProperty("ListColumnWidthPercents" + i.ToString(), width_percents.ToString());
      }
    }

    private void listView_MouseWheel(object sender, MouseEventArgs e)
    {
      // Calls this class's Focus, which leaves the keyboard focus with an open editor.
      this.Focus(); // save focus

      // close any context menu, if it was opened
      this.cmenuHeaderStorage.Close();
      this.cmenuHeaderName.Close();
      this.cmenuHeaderPinned.Close();
      this.cmenuHeaderTracked.Close();
    }

    /// <summary>
    /// Raises MouseEnter on the panel as well, so handlers on the panel also see the mouse entering
    /// the inner list.
    /// </summary>
    private void listView_MouseEnter(object sender, System.EventArgs e)
    {
      OnMouseEnter(e);
    }

    private void ListView_LineSelected(object sender, SysVarMonitor.ListViewLineSelectedEventArgs e)
    {
      // SystemVariableSelected is raised before the fields below change, so a handler that reads
      // SelectedLineIndex or SelectedLineName still gets the previous selection. A line outside
      // arrData is sent as null data.
      if (this.SystemVariableSelected != null)
      {
        SystemVariable.EventArgs.SystemVariable args;
        if (0 <= e.SelectedLine && e.SelectedLine < this.arrData.Length)
        {
          args = new SystemVariable.EventArgs.SystemVariable(this.arrData[e.SelectedLine]);
        }
        else
        {
          args = new SystemVariable.EventArgs.SystemVariable(null);
        }

        this.SystemVariableSelected(this, args);
      }

      // Repaints the old line and then the new one, so only those two lines change color. A line
      // out of range resets the index to 0 and the name to empty, and only the old line is
      // repainted.
      if (0 <= e.SelectedLine && e.SelectedLine < this.arrData.Length)
      {
        this.indxSelectedItem = e.SelectedLine;
        this.nameSelectedItem = this.arrData[this.indxSelectedItem].Name;
        this.updateItemBackColor(e.OldSelectedLine);
        this.updateItemBackColor(e.SelectedLine);
      }
      else
      {
        this.indxSelectedItem = 0;
        this.nameSelectedItem = "";
        this.updateItemBackColor(e.OldSelectedLine);
      }
    }

    private void timerContextMenuStorage_Tick(object sender, System.EventArgs e)
    {
      // Stopped first so the menu opens once for each press, and nothing opens while a column
      // splitter is being dragged. The row for the current sort is selected in advance, and the
      // menu drops down from the header's lower left corner.
      this.timerContextMenuStorage.Stop();

      if (!listView.IsColumnSplitterDrag)
      {
        int indx = this.getContextMenuHeaderStorageInitSelectedItemIndex();
        if (0 <= indx)
        {
          this.cmenuHeaderStorage.Items[indx].Select();
        }
        this.cmenuHeaderStorage.Show(this.headerStorage, new System.Drawing.Point(0, this.headerStorage.Height), ToolStripDropDownDirection.BelowRight);
      }
    }

    private void timerContextMenuName_Tick(object sender, System.EventArgs e)
    {
      // Same steps as the storage timer, for the menu of name sorts.
      this.timerContextMenuName.Stop();

      if (!listView.IsColumnSplitterDrag)
      {
        int indx = this.getContextMenuHeaderNameInitSelectedItemIndex();
        if (0 <= indx)
        {
          this.cmenuHeaderName.Items[indx].Select();
        }
        this.cmenuHeaderName.Show(this.headerName, new System.Drawing.Point(0, this.headerName.Height), ToolStripDropDownDirection.BelowRight);
      }
    }

    private void cmenuHeaderPinned_PinAll_Click(object sender, System.EventArgs e)
    {
      // Every Data gets the pinned status with the flags true and false, and then the first Data
      // gets it again with false and true. The check for an empty array ensures that arrData[0]
      // exists.
      if (this.arrData != null && this.arrData.Length != 0)
      {
        for (int i = 0; i < arrData.Length; i++)
        {
          Data data = arrData[i];
          data.SetPinStatus(ViewModePin.Modes.Pinned, true, false);
        }
        this.arrData[0].SetPinStatus(ViewModePin.Modes.Pinned, false, true);
      }
    }

    private void cmenuHeaderPinned_UnPinAll_Click(object sender, System.EventArgs e)
    {
      // Same pattern as PinAll, with NotPinned.
      if (this.arrData != null && this.arrData.Length != 0)
      {
        for (int i = 0; i < arrData.Length; i++)
        {
          Data data = arrData[i];
          data.SetPinStatus(ViewModePin.Modes.NotPinned, true, false);
        }
        this.arrData[0].SetPinStatus(ViewModePin.Modes.NotPinned, false, true);
      }
    }

    private void cmenuHeaderTracked_TrackAll_Click(object sender, System.EventArgs e)
    {
      // Same pattern as PinAll, with the Tracked status.
      if (this.arrData != null && this.arrData.Length != 0)
      {
        for (int i = 0; i < arrData.Length; i++)
        {
          Data data = arrData[i];
          data.SetTrackStatus(ViewModeTrack.Modes.Tracked, true, false);
        }
        this.arrData[0].SetTrackStatus(ViewModeTrack.Modes.Tracked, false, true);
      }
    }

    private void cmenuHeaderTracked_NotTrackAll_Click(object sender, System.EventArgs e)
    {
      // Same pattern as PinAll, with NotTracked.
      if (this.arrData != null && this.arrData.Length != 0)
      {
        for (int i = 0; i < arrData.Length; i++)
        {
          Data data = arrData[i];
          data.SetTrackStatus(ViewModeTrack.Modes.NotTracked, true, false);
        }
        this.arrData[0].SetTrackStatus(ViewModeTrack.Modes.NotTracked, false, true);
      }
    }

    private void cmenuHeaderName_AtoZ_Click(object sender, System.EventArgs e)
    {
      // Only a real change raises ViewModeChanged; choosing the sort that is already active does
      // nothing.
      if (this.modeView.Sort.Value != ViewModeSort.Modes.AtoZ)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.AtoZ;
        if (this.ViewModeChanged != null)
        {
          SystemVariable.EventArgs.ViewModeChanged args = new SystemVariable.EventArgs.ViewModeChanged(new ViewMode(this.modeView));
          this.ViewModeChanged(this, args);
        }
      }
    }

    private void cmenuHeaderName_ZtoA_Click(object sender, System.EventArgs e)
    {
      if (this.modeView.Sort.Value != ViewModeSort.Modes.ZtoA)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.ZtoA;
        if (this.ViewModeChanged != null)
        {
          SystemVariable.EventArgs.ViewModeChanged args = new SystemVariable.EventArgs.ViewModeChanged(new ViewMode(this.modeView));
          this.ViewModeChanged(this, args);
        }
      }
    }

    private void cmenuHeaderName_MostPopular_Click(object sender, System.EventArgs e)
    {
      if (this.modeView.Sort.Value != ViewModeSort.Modes.MostPopular)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.MostPopular;
        if (this.ViewModeChanged != null)
        {
          SystemVariable.EventArgs.ViewModeChanged args = new SystemVariable.EventArgs.ViewModeChanged(new ViewMode(this.modeView));
          this.ViewModeChanged(this, args);
        }
      }
    }

    private void cmenuHeaderName_MostRecent_Click(object sender, System.EventArgs e)
    {
      if (this.modeView.Sort.Value != ViewModeSort.Modes.MostRecent)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.MostRecent;
        if (this.ViewModeChanged != null)
        {
          SystemVariable.EventArgs.ViewModeChanged args = new SystemVariable.EventArgs.ViewModeChanged(new ViewMode(this.modeView));
          this.ViewModeChanged(this, args);
        }
      }
    }

    /// <summary>
    /// Each storage menu item sets its own storage mode; the None item sets StorageReverse.
    /// </summary>
    private void cmenuHeaderStorage_Drawing_Click(object sender, System.EventArgs e)
    {
      if (this.modeView.Sort.Value != ViewModeSort.Modes.Storage)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.Storage;
        if (this.ViewModeChanged != null)
        {
          SystemVariable.EventArgs.ViewModeChanged args = new SystemVariable.EventArgs.ViewModeChanged(new ViewMode(this.modeView));
          this.ViewModeChanged(this, args);
        }
      }
    }

    private void cmenuHeaderStorage_Registry_Click(object sender, System.EventArgs e)
    {
      if (this.modeView.Sort.Value != ViewModeSort.Modes.StorageRegistry)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.StorageRegistry;
        if (this.ViewModeChanged != null)
        {
          SystemVariable.EventArgs.ViewModeChanged args = new SystemVariable.EventArgs.ViewModeChanged(new ViewMode(this.modeView));
          this.ViewModeChanged(this, args);
        }
      }
    }

    private void cmenuHeaderStorage_Session_Click(object sender, System.EventArgs e)
    {
      if (this.modeView.Sort.Value != ViewModeSort.Modes.StorageSession)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.StorageSession;
        if (this.ViewModeChanged != null)
        {
          SystemVariable.EventArgs.ViewModeChanged args = new SystemVariable.EventArgs.ViewModeChanged(new ViewMode(this.modeView));
          this.ViewModeChanged(this, args);
        }
      }
    }

    private void cmenuHeaderStorage_None_Click(object sender, System.EventArgs e)
    {
      if (this.modeView.Sort.Value != ViewModeSort.Modes.StorageReverse)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.StorageReverse;
        if (this.ViewModeChanged != null)
        {
          SystemVariable.EventArgs.ViewModeChanged args = new SystemVariable.EventArgs.ViewModeChanged(new ViewMode(this.modeView));
          this.ViewModeChanged(this, args);
        }
      }
    }

    /// <summary>
    /// Turns a menu item's paint call into DrawItemEventArgs with the menu's font and colors and
    /// the item's row index, and leaves the drawing to VisualStyleManager. drawarrowup is true only
    /// for the storage menu.
    /// </summary>
    private void paintContextMenuItem(object sender, System.Windows.Forms.PaintEventArgs e, System.Windows.Forms.ContextMenuStrip menu, int index, System.Windows.Forms.DrawItemState state, bool drawarrowup)
    {
      DrawItemEventArgs args = new DrawItemEventArgs(e.Graphics, menu.Font, e.ClipRectangle, index, (DrawItemState)state, menu.ForeColor, menu.BackColor);

      VisualStyleManager.DrawContextMenuItems(menu, args, drawarrowup);
    }

    /// <summary>
    /// Maps the current sort to a row of the storage menu: Storage 0, StorageRegistry 1,
    /// StorageSession 2, StorageReverse 3, and -1 for any name or tracked sort. These rows follow
    /// the order in which UpdateLocalization adds the items.
    /// </summary>
    private int getContextMenuHeaderStorageInitSelectedItemIndex()
    {
      int indx = -1;
      if (modeView.Sort.Value == ViewModeSort.Modes.Storage)
      {
        indx = 0;
      }
      else if (modeView.Sort.Value == ViewModeSort.Modes.StorageRegistry)
      {
        indx = 1;
      }
      else if (modeView.Sort.Value == ViewModeSort.Modes.StorageSession)
      {
        indx = 2;
      }
      else if (modeView.Sort.Value == ViewModeSort.Modes.StorageReverse)
      {
        indx = 3;
      }

      return indx;
    }

    /// <summary>
    /// Returns the first row the menu currently shows as selected, or -1 if there is none.
    /// </summary>
    private int getContextMenuHeaderStorageSelectedItemindex()
    {
      int indx = -1;
      for (int i = 0; i < this.cmenuHeaderStorage.Items.Count; i++)
      {
        if (this.cmenuHeaderStorage.Items[i].Selected)
        {
          indx = i;
          break;
        }
      }

      return indx;
    }

    /// <summary>
    /// While no row is selected, the row of the current sort is drawn highlighted, and painting any
    /// other row selects the current sort's row. Example: with the sort StorageSession and nothing
    /// selected, painting row 0 selects row 2 and draws row 0 with state 0. Once a row is selected,
    /// every row paints with state 0.
    /// </summary>
    private void paintContextMenuHeaderStorageItem(object sender, PaintEventArgs e, int index)
    {
      int selected_indx = this.getContextMenuHeaderStorageSelectedItemindex();

      DrawItemState state = 0;
      if (selected_indx < 0)
      {
        int init_indx = this.getContextMenuHeaderStorageInitSelectedItemIndex();
        if (index == init_indx)
        {
          state |= DrawItemState.Selected;
        }
        else
        {
          if (0 <= init_indx)
          {
            this.cmenuHeaderStorage.Items[init_indx].Select();
          }
        }
      }

      this.paintContextMenuItem(sender, e, this.cmenuHeaderStorage, index, state, true);
    }

    /// <summary>
    /// Each row handler passes a fixed row number, which must match the item's position in the
    /// menu.
    /// </summary>
    private void cmenuHeaderStorage_Drawing_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      this.paintContextMenuHeaderStorageItem(sender, e, 0);
    }

    private void cmenuHeaderStorage_Registry_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      this.paintContextMenuHeaderStorageItem(sender, e, 1);
    }

    private void cmenuHeaderStorage_Session_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      this.paintContextMenuHeaderStorageItem(sender, e, 2);
    }

    private void cmenuHeaderStorage_None_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      this.paintContextMenuHeaderStorageItem(sender, e, 3);
    }

    /// <summary>
    /// Rows of the name menu: AtoZ 0, ZtoA 1, MostPopular 2, MostRecent 3, and -1 for any other
    /// sort.
    /// </summary>
    private int getContextMenuHeaderNameInitSelectedItemIndex()
    {
      int indx = -1;
      if (this.modeView.Sort.Value == ViewModeSort.Modes.AtoZ)
      {
        indx = 0;
      }
      else if (this.modeView.Sort.Value == ViewModeSort.Modes.ZtoA)
      {
        indx = 1;
      }
      else if (this.modeView.Sort.Value == ViewModeSort.Modes.MostPopular)
      {
        indx = 2;
      }
      else if (this.modeView.Sort.Value == ViewModeSort.Modes.MostRecent)
      {
        indx = 3;
      }

      return indx;
    }

    private int getContextMenuHeaderNameSelectedItemindex()
    {
      int indx = -1;
      for (int i = 0; i < this.cmenuHeaderName.Items.Count; i++)
      {
        if (this.cmenuHeaderName.Items[i].Selected)
        {
          indx = i;
          break;
        }
      }

      return indx;
    }

    /// <summary>
    /// Same highlight rule as the storage menu, but drawn without the up arrow.
    /// </summary>
    private void paintContextMenuHeaderNameItem(object sender, PaintEventArgs e, int index)
    {
      int selected_indx = this.getContextMenuHeaderNameSelectedItemindex();

      DrawItemState state = 0;
      if (selected_indx < 0)
      {
        int init_indx = this.getContextMenuHeaderNameInitSelectedItemIndex();
        if (index == init_indx)
        {
          state |= DrawItemState.Selected;
        }
        else
        {
          if (0 <= init_indx)
          {
            this.cmenuHeaderName.Items[init_indx].Select();
          }
        }
      }

      this.paintContextMenuItem(sender, e, this.cmenuHeaderName, index, state, false);
    }

    private void cmenuHeaderName_AtoZ_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      this.paintContextMenuHeaderNameItem(sender, e, 0);
    }

    private void cmenuHeaderName_ZtoA_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      this.paintContextMenuHeaderNameItem(sender, e, 1);
    }

    private void cmenuHeaderName_MostPopular_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      this.paintContextMenuHeaderNameItem(sender, e, 2);
    }

    private void cmenuHeaderName_MostRecent_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      this.paintContextMenuHeaderNameItem(sender, e, 3);
    }

    /// <summary>
    /// Pinned and tracked rows always paint with state 0, so these menus never draw a highlight for
    /// the current choice; the index picks row 0 or row 1.
    /// </summary>
    private void cmenuHeaderPinned_PinAll_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      DrawItemState state = 0;

      DrawItemEventArgs args = new DrawItemEventArgs(e.Graphics, this.cmenuHeaderPinned.Font, e.ClipRectangle, 0, (DrawItemState)state, this.cmenuHeaderPinned.ForeColor, this.cmenuHeaderPinned.BackColor);

      VisualStyleManager.DrawContextMenuItems(this.cmenuHeaderPinned, args, false);
    }

    private void cmenuHeaderPinned_UnPinAll_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      DrawItemState state = 0;

      DrawItemEventArgs args = new DrawItemEventArgs(e.Graphics, this.cmenuHeaderPinned.Font, e.ClipRectangle, 1, (DrawItemState)state, this.cmenuHeaderPinned.ForeColor, this.cmenuHeaderPinned.BackColor);

      VisualStyleManager.DrawContextMenuItems(this.cmenuHeaderPinned, args, false);
    }

    private void cmenuHeaderTracked_TrackAll_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      DrawItemState state = 0;

      DrawItemEventArgs args = new DrawItemEventArgs(e.Graphics, this.cmenuHeaderTracked.Font, e.ClipRectangle, 0, (DrawItemState)state, this.cmenuHeaderTracked.ForeColor, this.cmenuHeaderTracked.BackColor);

      VisualStyleManager.DrawContextMenuItems(this.cmenuHeaderTracked, args, false);
    }

    private void cmenuHeaderTracked_NotTrackAll_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      DrawItemState state = 0;

      DrawItemEventArgs args = new DrawItemEventArgs(e.Graphics, this.cmenuHeaderTracked.Font, e.ClipRectangle, 1, (DrawItemState)state, this.cmenuHeaderTracked.ForeColor, this.cmenuHeaderTracked.BackColor);

      VisualStyleManager.DrawContextMenuItems(this.cmenuHeaderTracked, args, false);
    }

    // Public Methods
    public void UpdateLocalization()
    {
      // Sets header texts and tooltips again. RemoveAll also drops the tooltips of the line cells,
      // and LoadData then reloads every line, so updateItemContent puts those tooltips back.
      headerName.Text = SysVarMonitor.SystemVariableLocalization.ListViewHeader_SystemVariable;
      headerValue.Text = SysVarMonitor.SystemVariableLocalization.ListViewHeader_CurrentValue;

      tooltipItems.RemoveAll();
      tooltipItems.SetToolTip(headerStorage, SysVarMonitor.SystemVariableLocalization.ListView_Header_Storage_Tip);
      tooltipItems.SetToolTip(headerName, SysVarMonitor.SystemVariableLocalization.ListView_Header_SystemVariable_Tip);
      tooltipItems.SetToolTip(headerValue, SysVarMonitor.SystemVariableLocalization.ListView_Header_CurrentValue_Tip);
      tooltipItems.SetToolTip(headerPinned, SysVarMonitor.SystemVariableLocalization.ListView_Header_Pinned_Tip);
      tooltipItems.SetToolTip(headerNotify, SysVarMonitor.SystemVariableLocalization.ListView_Header_Tracked_Tip);

      this.LoadData(this.arrData);

      Size sizeImage = new Size(16, 16);

      // The menus are cleared and rebuilt in the current language. The order of the Add calls
      // fixes the row numbers used by the paint handlers and by the methods that pick the initial
      // selection.
      cmenuHeaderStorage.Items.Clear();
      // Storage rows get their click handler through Add; the other menus attach Click after
      // adding each item.
      cmenuHeaderStorage.Items.Add(SysVarMonitor.SystemVariableLocalization.Storage_Drawing, ListViewImages.StorageDatabase(sizeImage), this.cmenuHeaderStorage_Drawing_Click);
      cmenuHeaderStorage.Items[0].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderStorage_Drawing_Paint);
      cmenuHeaderStorage.Items.Add(SysVarMonitor.SystemVariableLocalization.Storage_Registry, ListViewImages.StorageRegister(sizeImage), this.cmenuHeaderStorage_Registry_Click);
      cmenuHeaderStorage.Items[1].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderStorage_Registry_Paint);
      cmenuHeaderStorage.Items.Add(SysVarMonitor.SystemVariableLocalization.Storage_Session, ListViewImages.StorageSession(sizeImage), this.cmenuHeaderStorage_Session_Click);
      cmenuHeaderStorage.Items[2].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderStorage_Session_Paint);
      cmenuHeaderStorage.Items.Add(SysVarMonitor.SystemVariableLocalization.Storage_None, ListViewImages.StorageNone(sizeImage), this.cmenuHeaderStorage_None_Click);
      cmenuHeaderStorage.Items[3].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderStorage_None_Paint);

      cmenuHeaderName.Items.Clear();
      cmenuHeaderName.Items.Add(SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_FromAtoZ);
      cmenuHeaderName.Items[0].Click += new System.EventHandler(cmenuHeaderName_AtoZ_Click);
      cmenuHeaderName.Items[0].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderName_AtoZ_Paint);
      cmenuHeaderName.Items.Add(SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_FromZtoA);
      cmenuHeaderName.Items[1].Click += new System.EventHandler(cmenuHeaderName_ZtoA_Click);
      cmenuHeaderName.Items[1].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderName_ZtoA_Paint);
      cmenuHeaderName.Items.Add(SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_MostPopular);
      cmenuHeaderName.Items[2].Click += new System.EventHandler(cmenuHeaderName_MostPopular_Click);
      cmenuHeaderName.Items[2].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderName_MostPopular_Paint);
      cmenuHeaderName.Items.Add(SysVarMonitor.SystemVariableLocalization.ViewMode_Sort_MostRecent);
      cmenuHeaderName.Items[3].Click += new System.EventHandler(cmenuHeaderName_MostRecent_Click);
      cmenuHeaderName.Items[3].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderName_MostRecent_Paint);

      cmenuHeaderPinned.Items.Clear();
      cmenuHeaderPinned.Items.Add(SysVarMonitor.SystemVariableLocalization.PinAll);
      cmenuHeaderPinned.Items[0].Click += new System.EventHandler(cmenuHeaderPinned_PinAll_Click);
      cmenuHeaderPinned.Items[0].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderPinned_PinAll_Paint);
      cmenuHeaderPinned.Items.Add(SysVarMonitor.SystemVariableLocalization.UnPinAll);
      cmenuHeaderPinned.Items[1].Click += new System.EventHandler(cmenuHeaderPinned_UnPinAll_Click);
      cmenuHeaderPinned.Items[1].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderPinned_UnPinAll_Paint);

      cmenuHeaderTracked.Items.Clear();
      cmenuHeaderTracked.Items.Add(SysVarMonitor.SystemVariableLocalization.TrackAll);
      cmenuHeaderTracked.Items[0].Click += new System.EventHandler(cmenuHeaderTracked_TrackAll_Click);
      cmenuHeaderTracked.Items[0].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderTracked_TrackAll_Paint);
      cmenuHeaderTracked.Items.Add(SysVarMonitor.SystemVariableLocalization.NotTrackAll);
      cmenuHeaderTracked.Items[1].Click += new System.EventHandler(cmenuHeaderTracked_NotTrackAll_Click);
      cmenuHeaderTracked.Items[1].Paint += new System.Windows.Forms.PaintEventHandler(cmenuHeaderTracked_NotTrackAll_Paint);
    }

    public void UpdateColors()
    {
      // Fetches every 16x16 icon again from ListViewImages, then applies the colors, reloads the
      // lines and passes on the grid color. Storage rows 0 to 3 must already exist.
      Size sizeImage = new Size(16, 16);

      headerStorage.BackgroundImage = ListViewImages.StorageDefault(sizeImage);
      headerPinned.BackgroundImage = ListViewImages.PinnedEnabled(sizeImage);
      headerNotify.BackgroundImage = ListViewImages.NotifyEnabled(sizeImage);

      cmenuHeaderStorage.Items[0].Image = ListViewImages.StorageDatabase(sizeImage);
      cmenuHeaderStorage.Items[1].Image = ListViewImages.StorageRegister(sizeImage);
      cmenuHeaderStorage.Items[2].Image = ListViewImages.StorageSession(sizeImage);
      cmenuHeaderStorage.Items[3].Image = ListViewImages.StorageNone(sizeImage);

      updateForeColor();
      updateBackColor();

      listView.ReloadItems();

      OnGridColorChanged();
    }

    /// <summary>
    /// Passing null empties the data and reloads the lines, so rows already shown are cleared
    /// until the next non-null load.
    /// </summary>
    public void LoadData(Data[] sysvars)
    { // variables
      // Any open editor is dropped without committing its text, because the lines under it are
      // about to change.
      closeEditor();

      // check
      if (sysvars == null)
      {
        arrData = new Data[] { };
        this.loadItems();
        return;
      }

      // assign
      this.arrData = sysvars;

      if (this.arrData.Length != 0 && !this.isFirstResize)
      {
        int sum = listView.GetColumnWidth(indxColName);
        sum += listView.GetColumnWidth(indxColValue);
        listView.SetColumnWidth(indxColName, sum / 2, false);

        isFirstResize = true;

        // set selected line
        this.SelectedLineIndex = 0;
      }

      // create content
      this.loadItems();
    }

    /// <summary>
    /// Replaces one entry in place at the index Handler.GetDataIndex finds, and reloads every line;
    /// a negative index changes nothing.
    /// </summary>
    public void LoadData(Data sysvar)
    { // variables
      closeEditor();

      int indx = Handler.GetDataIndex(sysvar, arrData);
      if (0 <= indx)
      {
        this.arrData.SetValue(sysvar, indx);
        loadItems();
      }
    }

    // Properties

    public Color EnabledTextColor
    {
      set
      {
        // Setting either text color reloads the items, so LineUpdateUI applies the new color to
        // every line.
        this.colorEnabledText = value;
        this.listView.ReloadItems();
      }
      get
      {
        return this.colorEnabledText;
      }
    }
    public Color DisabledTextColor
    {
      set
      {
        this.colorDisabledText = value;
        this.listView.ReloadItems();
      }
      get
      {
        return this.colorDisabledText;
      }
    }
    public Color GridColor
    {
      set
      {
        // OnGridColorChanged passes the grid color to the column lines and to the header
        // background.
        this.colorGrid = value;
        this.OnGridColorChanged();
      }
      get
      {
        return this.colorGrid;
      }
    }
    public int GridLineWidth
    {
      set
      {
        // Stores the width and redraws the items.
        this.widthGridLine = value;
        this.OnGridLineWidthChanged();
      }
      get
      {
        return this.widthGridLine;
      }
    }

    public int SelectedLineIndex
    {
      set
      {
        // Keeps the index the inner list returns, which may differ from value. The name is updated
        // only when that index is in range; otherwise the old name stays.
        this.indxSelectedItem = listView.SetSelectedLineIndex(value, false, true);
        if (0 <= this.indxSelectedItem && this.indxSelectedItem < arrData.Length)
        {
          this.nameSelectedItem = arrData[this.indxSelectedItem].Name;
        }
      }
      get
      {
        return this.indxSelectedItem;
      }
    }
    public string SelectedLineName
    {
      set
      {
        // Looks up the index by name and then sets it through SelectedLineIndex.
        int indx = Utility.GetIndexByName(arrData, value);
        SelectedLineIndex = indx;
      }
      get
      {
        return this.nameSelectedItem;
      }
    }

    // Events (4) 
    public event SystemVariable.EventHandlers.ValueChanged DataChanged;
    public event SystemVariable.EventHandlers.ViewModeChanged ViewModeChanged;
    public event SystemVariable.EventHandlers.SystemVariableSelected SystemVariableSelected;
    public event ToolStripItemClickedEventHandler ContextMenuItemClicked;

    // Definitions
    public new void Focus()
    {
      // Focus moves to the inner list only when no editor exists, so an open editor keeps the
      // keyboard focus.
      if (this.editorValue == null && !isEditorActivated)
      {
        listView.Focus();
      }
    }

    public void updateInitialHeaderHeight()
    {
      // Measures a bold label in the header font and adds 4: a preferred height of 15 gives a
      // header of 19. The height is set only when it differs.
      int cur_height = (new Label() { Text = "Header", Font = new Font(this.headerName.Font.FontFamily, this.headerName.Font.Size, this.headerName.Font.Style | FontStyle.Bold), AutoSize = true }).PreferredHeight + 4;
      if (cur_height != this.listView.HeaderHeight)
      {
        this.listView.HeaderHeight = cur_height;
      }
    }

    public void updateInitialItemsHeight()
    {
      // Same measurement for the lines, taken from a NameView that holds sample text.
      int cur_height = (new NameView("Name")).PreferredHeight + 4;
      if (this.listView.ItemsHeight != cur_height)
      {
        this.listView.ItemsHeight = cur_height;
      }
    }

    // event definitions
    private void OnGridColorChanged()
    {
      // The grid color sets both the column lines and the header background, and then the items
      // are redrawn.
      listView.ColumnGridColor = this.colorGrid;

      listView.SetHeaderBackColor(this.colorGrid);

      this.redrawItems();
    }

    private void OnGridLineWidthChanged()
    {
      this.redrawItems();
    }

    // methods
    private void redrawItems()
    {
      listView.Update();
    }
    private void loadItems()
    {
      // reallocate space
      if (this.arrData.Length > this.arrFlagCreateItem.Length)
      {
        // The creation flags grow and keep their old values: going from 3 to 5 lines copies the
        // first 3 and adds 2 false. When the data shrinks the array stays longer, so lines that
        // were built keep their controls.
        bool[] arr = new bool[this.arrData.Length];
        this.arrFlagCreateItem.CopyTo(arr, 0);
        this.arrFlagCreateItem = arr;
      }
      // The content flags are always reset, so every line is filled again.
      this.arrFlagLoadSysVar = new bool[this.arrData.Length];

      // The line count is set before the reload, so the inner list has exactly arrData.Length
      // lines.
      listView.LinesCount = arrData.Length;

      // update items
      listView.ReloadItems();
    }
    private void updateItemContent(int indx)
    { // variables
      string tooltip;
      // Each column's cell is fetched separately, and a column is skipped when GetItem returns
      // null.
      Control control = listView.GetItem(indxColStorage, indx);
      if (control != null)
      {
        Size size = new Size(16, 16);
        Control item = control;
        string tooltip_text = SysVarMonitor.SystemVariableLocalization.Storage_Is;

        // ForSessionInRegistry shares the registry icon and text, and PseudoInDrawing shares the
        // drawing ones; any other storage shows the none icon.
        switch (arrData[indx].Storage)
        {
          case SysVarMngr.Variable.StorageType.Drawing:
            item.BackgroundImage = ListViewImages.StorageDatabase(size);
            tooltip_text += SysVarMonitor.SystemVariableLocalization.Storage_Drawing;
            break;

          case SysVarMngr.Variable.StorageType.Registry:
            item.BackgroundImage = ListViewImages.StorageRegister(size);
            tooltip_text += SysVarMonitor.SystemVariableLocalization.Storage_Registry;
            break;

          case SysVarMngr.Variable.StorageType.ForSession:
            item.BackgroundImage = ListViewImages.StorageSession(size);
            tooltip_text += SysVarMonitor.SystemVariableLocalization.Storage_Session;
            break;

          case SysVarMngr.Variable.StorageType.ForSessionInRegistry:
            item.BackgroundImage = ListViewImages.StorageRegister(size);
            tooltip_text += SysVarMonitor.SystemVariableLocalization.Storage_Registry;
            break;

          case SysVarMngr.Variable.StorageType.PseudoInDrawing:
            item.BackgroundImage = ListViewImages.StorageDatabase(size);
            tooltip_text += SysVarMonitor.SystemVariableLocalization.Storage_Drawing;
            break;

          default:
            item.BackgroundImage = ListViewImages.StorageNone(size);
            tooltip_text += SysVarMonitor.SystemVariableLocalization.Storage_None;
            break;
        }

        // tooltip
        this.tooltipItems.SetToolTip(item, tooltip_text);
      }
      control = listView.GetItem(indxColName, indx);
      if (control != null)
      {
        control.Text = this.arrData[indx].Name;

        // update tooltip
        tooltip = this.arrData[indx].Name;
        // The name tooltip gets an extra read-only line when the variable cannot be written.
        if (this.arrData[indx].IsReadOnly)
        {
          tooltip += "\n(" + SysVarMonitor.SystemVariableLocalization.SysVar_Status_ReadOnly + ")";
        }

        this.tooltipItems.SetToolTip(control, tooltip);
      }

      control = listView.GetItem(indxColValue, indx);
      if (control != null)
      {
        // The value cell is cast to Viewer, as built in createPanelItem. Its color is the enabled
        // color for a default writable value, NotDefaultTextColor for a changed writable value and
        // the disabled color for a read-only one.
        Viewer item = (Viewer)control;
        item.LoadData(arrData[indx]);
        if (!arrData[indx].IsReadOnly)
        {
          if (arrData[indx].IsDefault)
          {
            item.ForeColor = this.colorEnabledText;
          }
          else
          {
            item.ForeColor = VisualStyleManager.NotDefaultTextColor;
          }
        }
        else
        {
          item.ForeColor = this.colorDisabledText;
        }

        // update tooltip
        tooltip = this.arrData[indx].Name + SysVarMonitor.SystemVariableLocalization._current_value_ + "\n";
        string tooltip_text = item.Text;
        // Bit-mask and zero-suppression values are split onto separate lines at each separator: "A
        // | B: C" becomes "A | \nB: \nC".
        if (arrData[indx].CheckTypeFlag(SysVarMngr.Variable.TypeFlagsInfo.BitMask) || arrData[indx].SecondaryType == SysVarMngr.Variable.SecondaryTypeInfo.ZeroSuppression)
        {
          tooltip_text = tooltip_text.Replace(" | ", " | \n");
          tooltip_text = tooltip_text.Replace(": ", ": \n");
        }
        tooltip += tooltip_text;
        if (this.arrData[indx].IsReadOnly)
        {
          tooltip += "\n(" + SysVarMonitor.SystemVariableLocalization.SysVar_Status_ReadOnly + ")";
        }

        // The tooltip is set on the viewer's current control and on each of its direct children,
        // because a ToolTip is bound to each control separately.
        this.tooltipItems.SetToolTip(item.CurrentControl, tooltip);

        foreach (Control c in item.CurrentControl.Controls)
        {
          this.tooltipItems.SetToolTip(c, tooltip);
        }
      }

      control = listView.GetItem(indxColPinned, indx);
      if (control != null)
      {
        Size size = new Size(16, 16);
        Control item = control;
        // A pinned variable shows the pin icon; otherwise the cell has no image.
        if (arrData[indx].IsPinned)
        {
          item.BackgroundImage = ListViewImages.PinnedEnabled(size);
        }
        else
        {
          item.BackgroundImage = null;
        }
      }

      control = listView.GetItem(indxColNotify, indx);
      if (control != null)
      {
        Size size = new Size(16, 16);
        Control item = control;
        // Active tracking has priority over plain tracking, and an untracked variable shows no
        // image.
        if (this.arrData[indx].IsTrackedActive)
        {
          item.BackgroundImage = ListViewImages.NotifyActive(size);
        }
        else if (this.arrData[indx].IsTracked)
        {
          item.BackgroundImage = ListViewImages.NotifyEnabled(size);
        }
        else
        {
          item.BackgroundImage = null;
        }
      }
    }
    private void createPanelItem(int indx)
    {
      // Builds the five cells in column order: storage icon, name, value viewer, pinned icon and
      // notify icon. Only the name cell carries menuMain, and the viewer reports edits through
      // editorValue_EditingApproved.
      Control control0 = new Control();
      control0.BackgroundImageLayout = ImageLayout.Center;

      NameView control1 = new NameView();
      control1.ContextMenuStrip = this.menuMain;

      Viewer control2 = new Viewer();
      control2.EditingApproved += new SystemVariable.EventHandlers.EditingApproved(this.editorValue_EditingApproved);

      Control control3 = new Control();
      control3.BackgroundImageLayout = ImageLayout.Center;

      Control control4 = new Control();
      control4.BackgroundImageLayout = ImageLayout.Center;

      Control[] controls = new Control[] { control0, control1, control2, control3, control4 };
      // Replaces an existing line, or appends a new one when indx is past the current count.
      // Either way the line starts with the panel's back color.
      if (indx < this.listView.LinesCount)
      {
        listView.SetLine(indx, controls);
      }
      else
      {
        listView.AddLine(controls);
      }

      listView.SetLineBackColor(indx, this.BackColor);
    }

    private void closeEditor()
    {
      // Acts only when an editor exists and is active. The editor is hidden, removed from Controls
      // and released, so the next value click builds a new one.
      if (this.editorValue != null && this.isEditorActivated)
      {
        this.isEditorActivated = false;
        this.editorValue.Visible = false;

        // remove controls
        Controls.Remove(editorValue);

        // remove object
        this.editorValue = null;
      }
    }

    private void setSysVarNewValue(string key, string value)
    {
      this.changeSysVarValue(key, value);
    }

    private void editSysVarValueByObject()
    {
      // Commits the open editor's text for the line in numVisibleItemToEdit. The name is read from
      // that line's name cell, the Data is found by that name, and the text is turned into a value
      // with Utility.GetValueByDescription. With no active editor the method returns without
      // sending anything.
      string valueSelect = "";
      if (this.numVisibleItemToEdit < listView.LinesCount)
      {
        string keyEdit = listView.GetItem(indxColName, this.numVisibleItemToEdit).Text;
        Data data = Handler.GetData(keyEdit, this.arrData);
        if (data != null)
        {
          if (this.isEditorActivated)
          {
            Editor editor = (Editor)this.editorValue;
            valueSelect = editor.Text;
            valueSelect = Utility.GetValueByDescription(data, valueSelect);
          }
          else
          {
            return;
          }

          this.setSysVarNewValue(keyEdit, valueSelect);
        }
      }
    }

    private string changeSysVarValue(string key, string value)
    {
      // Returns an empty string when there is nothing to report. A value equal to the current
      // ValueString raises nothing. Otherwise DataChanged is raised and the subscriber reports
      // through isChanged; with no subscriber nothing happens and no message is set.
      string str = "";
      Data data = Handler.GetData(key, this.arrData);
      if (data == null)
      {
        str = "Wrong name";
      }
      else if (data.ValueString != value)
      {
        if (this.DataChanged != null)
        {
          SystemVariable.EventArgs.ValueChanged args = new SystemVariable.EventArgs.ValueChanged(key, value);
          this.DataChanged(this, args);

          if (!args.isChanged)
          {
            str = "System Variable was not changed";
          }
        }
      }

      return str;
    }

    private void updateForeColor()
    {
      // Copies the panel's fore color to the list, the headers and the header menus; the menu of
      // the name cells takes VisualStyleManager's color instead.
      listView.ForeColor = this.ForeColor;

      listView.SetHeaderForeColor(this.ForeColor);

      this.cmenuHeaderStorage.ForeColor = this.ForeColor;
      this.cmenuHeaderName.ForeColor = this.ForeColor;
      this.cmenuHeaderPinned.ForeColor = this.ForeColor;
      this.cmenuHeaderTracked.ForeColor = this.ForeColor;

      this.menuMain.ForeColor = VisualStyleManager.MainEnabledTextColor;
    }

    private void updateBackColor()
    {
      // The back color goes to the list, its items, the header grid lines and all five menus.
      listView.BackColor = this.BackColor;
      this.listView.HeaderGridColor = this.BackColor; // headers

      listView.SetItemsBackColor(this.BackColor);

      this.cmenuHeaderStorage.BackColor = this.BackColor;
      this.cmenuHeaderName.BackColor = this.BackColor;
      this.cmenuHeaderPinned.BackColor = this.BackColor;
      this.cmenuHeaderTracked.BackColor = this.BackColor;

      this.menuMain.BackColor = this.BackColor;
    }
    private void updateItemsBackColor()
    {
      listView.ReloadItems();
    }
    private void updateItemBackColor(int indx)
    {
      Color color;
      // Priority is the selected line first, then active tracking, then the panel's back color.
      // For example, a line that is both selected and actively tracked gets the selection color.
      if (indx == this.indxSelectedItem)
      {
        color = VisualStyleManager.ItemLineSelectionColor;
      }
      else if (0 <= indx && indx < arrData.Length && arrData[indx].IsTrackedActive)
      {
        color = VisualStyleManager.ItemTrackedActiveBackColor;
      }
      else
      {
        color = this.BackColor;
      }

      listView.SetLineBackColor(indx, color);
    }
    private void updateItemEnabledTextColor(int indx)
    {
      // The name cell always uses the enabled color. A writable value uses it only when it is the
      // default, and NotDefaultTextColor otherwise; read-only values are left to
      // updateItemDisabledTextColor.
      listView.SetItemForeColor(indxColName, indx, this.colorEnabledText);
      if (!arrData[indx].IsReadOnly)
      {
        if (arrData[indx].IsDefault)
        {
          listView.SetItemForeColor(indxColValue, indx, this.colorEnabledText);
        }
        else
        {
          listView.SetItemForeColor(indxColValue, indx, VisualStyleManager.NotDefaultTextColor);
        }
      }
    }
    private void updateItemDisabledTextColor(int indx)
    {
      // Only read-only values change here, and LineUpdateUI calls this after the enabled-color
      // step.
      if (arrData[indx].IsReadOnly)
      {
        listView.SetItemForeColor(indxColValue, indx, this.colorDisabledText);
      }
    }

    private void HeaderStorage_MouseClickLeft()
    {
      // do nothing while this context menu is shown
      if (this.cmenuHeaderStorage.Visible)
      {
        return;
      }

      // change the state
      if (this.modeView.Sort.Value == ViewModeSort.Modes.Storage)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.StorageRegistry;
      }
      else if (this.modeView.Sort.Value == ViewModeSort.Modes.StorageRegistry)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.StorageSession;
      }
      else if (this.modeView.Sort.Value == ViewModeSort.Modes.StorageSession)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.StorageReverse;
      }
      else
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.Storage;
      }

      // Every click that gets this far raises ViewModeChanged, because the cycle always changes
      // the mode.
      if (this.ViewModeChanged != null)
      {
        SystemVariable.EventArgs.ViewModeChanged args = new SystemVariable.EventArgs.ViewModeChanged(new ViewMode(this.modeView));
        this.ViewModeChanged(this, args);
      }
    }

    private void HeaderName_MouseClickLeft()
    {
      // do nothing while this context menu is shown
      if (this.cmenuHeaderName.Visible)
      {
        return;
      }

      // change the state
      if (this.modeView.Sort.Value == ViewModeSort.Modes.AtoZ)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.ZtoA;
      }
      else if (this.modeView.Sort.Value == ViewModeSort.Modes.ZtoA)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.MostPopular;
      }
      else if (this.modeView.Sort.Value == ViewModeSort.Modes.MostPopular)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.MostRecent;
      }
      else
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.AtoZ;
      }

      if (this.ViewModeChanged != null)
      {
        SystemVariable.EventArgs.ViewModeChanged args = new SystemVariable.EventArgs.ViewModeChanged(new ViewMode(this.modeView));
        this.ViewModeChanged(this, args);
      }
    }

    private void HeaderNotify_MouseClickLeft()
    {
      // change the state
      if (this.modeView.Sort.Value != ViewModeSort.Modes.TrackedFirst)
      {
        this.modeView.Sort.Value = ViewModeSort.Modes.TrackedFirst;

        if (this.ViewModeChanged != null)
        {
          SystemVariable.EventArgs.ViewModeChanged args = new SystemVariable.EventArgs.ViewModeChanged(new ViewMode(this.modeView));
          this.ViewModeChanged(this, args);
        }
      }
    }

    private void ItemValue_MouseClickLeft(int index)
    {
      // check the state
      if (index >= listView.LinesCount)
      {
        return;
      }

      // show editor
      this.numVisibleItemToEdit = index;
      // The Data is looked up by the name shown on that line, not by index; a read-only or unknown
      // variable opens no editor.
      string key = listView.GetItem(indxColName, index).Text;
      Data data = Handler.GetData(key, this.arrData);
      if (data != null && !data.IsReadOnly)
      {
        // close it, if it was opened
        this.isEditorActivated = false;

        this.editorValue = new Editor(data);
        // The editor covers the value cell, uses the enabled text color and the panel's back
        // color, and is added to this panel and brought in front of the inner list.
        this.editorValue.Bounds = this.listView.GetItemBounds(indxColValue, index);
        this.editorValue.ForeColor = this.colorEnabledText;
        this.editorValue.BackColor = this.BackColor;
        this.editorValue.EditingApproved += new SystemVariable.EventHandlers.EditingApproved(this.editorValue_EditingApproved);
        this.editorValue.EditingCanceled += new SystemVariable.EventHandlers.EditingCanceled(this.editorValue_EditingCanceled);

        Controls.Add(editorValue);
        this.editorValue.Visible = true;
        this.editorValue.BringToFront();
        this.editorValue.Focus();

        this.isEditorActivated = true;
      }
    }
    #endregion Methods 
  }
}
