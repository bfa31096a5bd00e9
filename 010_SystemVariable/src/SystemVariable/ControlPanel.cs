/*
 * Hosts a system-variable browser: a toolbar, a list, a draggable two-pixel separator and a
 * collapsible description box, stacked top to bottom over a backing control. LoadData keeps the
 * full variable set in arrData. loadListView derives the shown rows, arrDataListView, with pinned
 * rows first and each group ordered and filtered by the toolbar search, and hands them to the
 * list. The list's selected line index then picks the row used for description display and
 * clipboard copies. Layout runs through updateSize and setHSplitterTop, which clamp the separator
 * between list and description, and the toolbar buttons exchange values with CSV files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SystemVariable.EventHandlers;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Rectangle = System.Drawing.Rectangle;
using SystemVariableLocalization = SysVarMonitor.SystemVariableLocalization;

namespace SystemVariable
{
    public class ControlPanel : Panel
    {
        #region Private fields

        /// <summary>
        /// Gap in pixels kept at the left, right and bottom edges and below the list; doubled, it
        /// is also the smallest splitter offset setHSplitterTop allows.
        /// </summary>
        private readonly int widthMargin = 2;
        /// <summary>
        /// False until onFirstResize has placed the splitter at its initial three-quarter position;
        /// after that, resizes shift the splitter by half the height change instead of resetting
        /// it.
        /// </summary>
        private bool isFirstResize;
        /// <summary>
        /// True between a mouse press on the separator and either its release or the cursor leaving
        /// it; only then does mouse movement move the splitter.
        /// </summary>
        private bool isHSplitterDrag;
        /// <summary>
        /// Every variable given to LoadData, in the order supplied, whether or not it passes the
        /// search.
        /// </summary>
        private Data[] arrData;
        /// <summary>
        /// The rows currently shown, in display order, so listView.SelectedLineIndex indexes into
        /// it directly; it is assigned only by loadListView.
        /// </summary>
        private Data[] arrDataListView;
        /// <summary>
        /// Sort mode applied to the list; the view-mode handlers copy new modes into this same
        /// instance rather than replacing it.
        /// </summary>
        private ViewMode modeView;

        /// <summary>
        /// Backing control sized to the whole client area; WndProc brings it to the front during
        /// window moves and OnPaint sends it back behind the other children.
        /// </summary>
        private Control panelBack;
        private ToolStrip toolStrip;
        private ListView listView;
        private Control ctrlSeparator;
        private SysVarMonitor.CollapsibleTextBox ctbDescription;
        private SysVarMonitor.ContextMenu ctbDescriptionContextMenu;

        /// <summary>
        /// Static, so shared by every ControlPanel: set while ctbDescription_CollapsedChanged
        /// repositions the splitter, which makes a nested call to that handler do nothing.
        /// </summary>
        private static bool mtxSplitterMove;
        /// <summary>
        /// Static re-entry flag for WndProc: while one message is being handled, nested messages
        /// skip the backing-control step and go straight to the base.
        /// </summary>
        private static bool mtxWndProc;

        /// <summary>
        /// Win32 message identifiers for a window position about to change, a position that has
        /// changed, and a request to paint the non-client frame; WndProc reacts to these three.
        /// </summary>
        private const int WM_WINDOWPOSCHANGING = 0x0046;
        private const int WM_WINDOWPOSCHANGED = 0x0047;
        private const int WM_NCPAINT = 0x0085;

        #endregion // Private fields

        #region Constructor

        /// <summary>
        /// Builds and wires the child controls with layout suspended, so their positions, margins
        /// and event hookups are applied in one layout pass when it resumes.
        /// </summary>
        public ControlPanel()
        {
            SuspendLayout();

            #region Panel

            this.isFirstResize = false;
            this.isHSplitterDrag = false;

            // Starts with an empty set, so loadListView and the load-button loops never meet a
            // null arrData.
            this.arrData = new Data[0];
            this.modeView = new ViewMode();

            this.panelBack = new Control();

            // toolStrip
            toolStrip = new ToolStrip();
            toolStrip.Left = widthMargin;
            toolStrip.MouseWheel += new MouseEventHandler(toolStrip_MouseWheel);
            toolStrip.SearchChanged += new SearchChanged(toolStrip_SearchChanged);
            toolStrip.LoadButtonClicked += new EventHandler(toolStrip_LoadButtonClicked);
            toolStrip.SaveButtonClicked += new EventHandler(toolStrip_SaveButtonClicked);
            toolStrip.HelpButtonClicked += new EventHandler(toolStrip_HelpButtonClicked);
            toolStrip.SettingsButtonClicked += new EventHandler(toolStrip_SettingsButtonClicked);

            // listView
            listView = new ListView();
            listView.Visible = false;
            // The list sits directly under the toolbar; every splitter offset is measured from
            // this top.
            listView.Top = toolStrip.Bottom;
            listView.Left = widthMargin;
            listView.DataChanged += new ValueChanged(listView_DataChanged);
            listView.ViewModeChanged += new ViewModeChanged(listView_ViewModeChanged);
            listView.SystemVariableSelected += new SystemVariableSelected(listView_SystemVariableSelected);
            listView.MouseEnter += new EventHandler(listView_MouseEnter);
            listView.ContextMenuItemClicked += new ToolStripItemClickedEventHandler(ListViewMainContextMenu_ItemClicked);

            // ctrlSeparator
            ctrlSeparator = new Control();
            ctrlSeparator.Visible = false;
            ctrlSeparator.Left = widthMargin;
            ctrlSeparator.Height = 2;
            ctrlSeparator.BackColor = VisualStyleManager.PanelsSeparatorColor;
            ctrlSeparator.MouseEnter += new EventHandler(ctrlSeparator_MouseEnter);
            ctrlSeparator.MouseLeave += new EventHandler(ctrlSeparator_MouseLeave);
            ctrlSeparator.MouseMove += new MouseEventHandler(ctrlSeparator_MouseMove);
            ctrlSeparator.MouseDown += new MouseEventHandler(ctrlSeparator_MouseDown);
            ctrlSeparator.MouseUp += new MouseEventHandler(ctrlSeparator_MouseUp);

            // ctbDescriptionContextMenu
            ctbDescriptionContextMenu = new SysVarMonitor.ContextMenu();
            // Menu items are later identified by their text, so these localized strings must match
            // the ones compared in the Opening and ItemClicked handlers.
            ctbDescriptionContextMenu.Items.Add(SystemVariableLocalization.MenuCopyName);
            ctbDescriptionContextMenu.Items.Add(SystemVariableLocalization.MenuCopyValue);
            ctbDescriptionContextMenu.Items.Add(SystemVariableLocalization.MenuCopyValueDescr);
            ctbDescriptionContextMenu.Items.Add(SystemVariableLocalization.MenuCopyShortDescr);
            ctbDescriptionContextMenu.Items.Add(SystemVariableLocalization.MenuCopyFullDescr);
            ctbDescriptionContextMenu.Items.Add(SystemVariableLocalization.MenuCopySelection);
            ctbDescriptionContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(ctbDescriptionContextMenu_ItemClicked);
            ctbDescriptionContextMenu.Opening += new System.ComponentModel.CancelEventHandler(CtbDescriptionContextMenu_Opening);

            // ctbDescription
            ctbDescription = new SysVarMonitor.CollapsibleTextBox();
            ctbDescription.Visible = false;
            ctbDescription.Left = widthMargin;
            ctbDescription.CollapsedChanged += new EventHandler(ctbDescription_CollapsedChanged);
            ctbDescription.MouseEnter += new EventHandler(ctbDescription_MouseEnter);
            ctbDescription.ContextMenuStrip = ctbDescriptionContextMenu;

            // Goes through the new Enabled property: base Enabled starts true, so this hides the
            // list, separator and description until a caller enables the panel.
            Enabled = false;
            SizeChanged += new EventHandler(ControlPanel_SizeChanged);
            ForeColorChanged += new EventHandler(ControlPanel_ForeColorChanged);
            BackColorChanged += new EventHandler(ControlPanel_BackColorChanged);

            Controls.Add(panelBack);
            Controls.Add(toolStrip);
            Controls.Add(listView);
            Controls.Add(ctrlSeparator);
            Controls.Add(ctbDescription);

            // Added first and sent to the back so the toolbar, list and description paint over it.
            panelBack.SendToBack();

            // Sizes only the toolbar and backing control now; the list and description are skipped
            // because the panel was just disabled.
            updateSize();

            ResumeLayout(true);

            Update();

            #endregion

        }

        #endregion // Constructor

        #region Events

        #region Custom events

        /// <summary>
        /// Raised with the list's sender and arguments whenever the list reports a changed value.
        /// </summary>
        public event ValueChanged DataChanged;

        #endregion // Custom events

        #region Panel events

        /// <summary>
        /// Before the description menu opens, greys out Copy Value and Copy Value Description when
        /// the selected variable has no such text, and Copy Selection when nothing is selected in
        /// the box. Nothing changes when the selected index is outside the shown rows, and other
        /// items keep their state.
        /// </summary>
        private void CtbDescriptionContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (listView.SelectedLineIndex >= 0 &&
                listView.SelectedLineIndex < arrDataListView.Length)
            {
                Data data = arrDataListView[listView.SelectedLineIndex];

                foreach (System.Windows.Forms.ToolStripItem item in ctbDescriptionContextMenu.Items)
                {
                    if (data != null)
                    {
                        if (item.Text == SystemVariableLocalization.MenuCopyValue)
                        {
                            item.Enabled = !string.IsNullOrEmpty(data.ValueString);
                        }
                        else if (item.Text == SystemVariableLocalization.MenuCopyValueDescr)
                        {
                            item.Enabled = !string.IsNullOrEmpty(data.GetValueDescription());
                        }
                    }
                    if (item.Text == SystemVariableLocalization.MenuCopySelection)
                    {
                        item.Enabled = !string.IsNullOrEmpty(ctbDescription.SelectedText);
                    }
                }


            }
        }

        /// <summary>
        /// Hovering gives the list keyboard focus, except while the search box is being edited, so
        /// typing there is not interrupted.
        /// </summary>
        private void listView_MouseEnter(object sender, System.EventArgs e)
        {
            if (!toolStrip.IsSearchInEdit)
            {
                listView.Focus();
            }
        }

        private void ControlPanel_SizeChanged(object sender, System.EventArgs e)
        {
            updateSize();
        }

        private void ControlPanel_ForeColorChanged(object sender, System.EventArgs e)
        {
            toolStrip.ForeColor = ForeColor;
            listView.ForeColor = ForeColor;
            ctbDescription.ForeColor = ForeColor;
            // The description's menu takes the fixed enabled-text color rather than the panel's
            // ForeColor.
            ctbDescriptionContextMenu.ForeColor = VisualStyleManager.MainEnabledTextColor;
        }

        private void ControlPanel_BackColorChanged(object sender, System.EventArgs e)
        {
            panelBack.BackColor = BackColor;
            toolStrip.BackColor = BackColor;
            listView.BackColor = BackColor;
            ctbDescription.BackColor = BackColor;
            ctbDescriptionContextMenu.BackColor = BackColor;
        }

        #endregion // Panel events 

        #region ToolStrip events

        /// <summary>
        /// Wheel events arrive at the toolbar; the point is converted from toolbar coordinates
        /// through screen coordinates into this panel's client coordinates, which child Bounds use,
        /// and the child under the cursor gets focus.
        /// </summary>
        private void toolStrip_MouseWheel(object sender, MouseEventArgs e)
        {
            Point screenPoint = ((Control)sender).PointToScreen(e.Location);
            Point localClientPoint = PointToClient(screenPoint);

            if (listView.Bounds.Contains(localClientPoint))
            {
                listView.Focus();
            }
            else if (ctbDescription.Bounds.Contains(localClientPoint))
            {
                ctbDescription.Focus();
            }
        }

        /// <summary>
        /// Copies the new mode into modeView instead of keeping the event's object, then rebuilds
        /// the rows with the new ordering.
        /// </summary>
        private void toolStrip_ViewModeChanged(object sender, EventArgs.ViewModeChanged e)
        {
            if (modeView != e.ViewMode)
            {
                e.ViewMode.CopyTo(modeView);
                loadListView();
            }
        }

        /// <summary>
        /// A new search rebuilds the rows and moves the selection to the first one, since the
        /// previous index may now point at a different or missing row.
        /// </summary>
        private void toolStrip_SearchChanged(object sender, SystemVariable.EventArgs.SearchChanged e)
        {
            loadListView();
            listView.SelectedLineIndex = 0;
        }

        /// <summary>
        /// Reads name/value pairs from a chosen CSV file and applies them to the loaded variables.
        /// If any non-null variable's name is missing from the file, an options dialog asks whether
        /// to go on and whether to pin the variables that get values; cancelling leaves everything
        /// unchanged. When every name is present, no dialog appears and nothing is pinned.
        /// </summary>
        private void toolStrip_LoadButtonClicked(object sender, System.EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "CSV files (*.csv)|*.csv";
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                var sysvarsFile = SysVarFileManager.GetSysVarsFromFile(openFileDialog.FileName);

                bool verifyOk = true;

                // Stops at the first variable whose name the file lacks; one gap is enough to ask.
                foreach (var data in arrData)
                {
                    if (data != null)
                    {
                        if (sysvarsFile.ContainsKey(data.Name) == false)
                        {
                            verifyOk = false;
                            break;
                        }
                    }
                }

                bool cancel = false;
                bool isPinned = false;

                if (verifyOk == false)
                {
                    var dlg = new SysVarMonitor.OpenFileChecksDialog();
                    var location = new Rectangle((ClientSize.Width - dlg.Width) / 2, (ClientSize.Height - dlg.Height) / 4, dlg.Width, dlg.Height);
                    dlg.Text = SystemVariableLocalization.OpenFileOptions;
                    dlg.CheckBoxPinText = SystemVariableLocalization.OpenFileOptionsItem_PinVariables;
                    dlg.ButtonCancelText = SystemVariableLocalization.ButtonCancel;
                    dlg.ButtonOkText = SystemVariableLocalization.ButtonOk;

                    var dlgResult = dlg.ShowDialog();
                    if (dlgResult == DialogResult.OK)
                    {
                        if (dlg.IsCheckBoxPinChecked == true)
                        {
                            isPinned = true;
                        }
                    }
                    else
                    {
                        cancel = true;
                    }
                }

                if (!cancel)
                {
                    // Only variables whose names appear in the file are set; the others keep their
                    // values. Example: with variables A and B and a file holding only A, the
                    // dialog opens, and after OK A gets the file value while B is untouched.
                    foreach (var data in arrData)
                    {
                        if (data != null)
                        {
                            string stringValueFromFile= "";
                            if (sysvarsFile.TryGetValue(data.Name, out stringValueFromFile))
                            {
                                string errorString = data.SetValue(stringValueFromFile);

                                if (isPinned == true)
                                {
                                    // Pins only the variables that received a value from the file.
                                    data.SetPinStatus(ViewModePin.Modes.Pinned, true, false);
                                }
                            }
                            
                        }
                    }

                    // Rebuilds the rows so new values and pins show, with pinned variables moved
                    // to the top.
                    loadListView();
                }
            }
        }

        /// <summary>
        /// Asks whether to save all rows or pinned ones only, then asks for a CSV path, and writes
        /// the chosen rows. The source is arrDataListView, the rows now shown, so a search filter
        /// in effect limits what is written.
        /// </summary>
        private void toolStrip_SaveButtonClicked(object sender, System.EventArgs e)
        {
            var dlg = new SysVarMonitor.SaveFileChecksDialog();
            var location = new Rectangle((ClientSize.Width - dlg.Width) / 2, (ClientSize.Height - dlg.Height) / 4, dlg.Width, dlg.Height);
            dlg.Text = SystemVariableLocalization.SaveFileOptions;
            dlg.ItemsGroup1Text = SystemVariableLocalization.SaveFileOptionsGroup1Label;
            dlg.CheckBoxAllText = SystemVariableLocalization.SaveFileOptionsItem_AllVariables;
            dlg.CheckBoxPinnedText = SystemVariableLocalization.SaveFileOptionsItem_PinnedOnly;
            dlg.ButtonCancelText = SystemVariableLocalization.ButtonCancel;
            dlg.ButtonOkText = SystemVariableLocalization.ButtonOk;

            var dlgResult = dlg.ShowDialog();
            if (dlgResult == DialogResult.OK)
            {
                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "CSV files (*.csv)|*.csv";
                saveFileDialog.RestoreDirectory = true;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    Data[] arrSaveData = null;
                    if (dlg.IsCheckBoxPinnedChecked == true)
                    {
                        ViewMode viewModePinned = new ViewMode(ViewModePin.Modes.Pinned);
                        arrSaveData = ViewModes.GetDataByPinMode(arrDataListView, viewModePinned);
                    }
                    else
                    {
                        arrSaveData = arrDataListView;
                    }

                    // Only a non-empty returned string is shown, as an error message.
                    var errorString = SysVarFileManager.SetSysVarsToFile(saveFileDialog.FileName, arrSaveData);
                    if (!string.IsNullOrEmpty(errorString))
                    {
                        MessageBox.Show(this, errorString, SystemVariableLocalization.SaveFileOptions, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void toolStrip_SettingsButtonClicked(object sender, System.EventArgs e)
        {

        }

        private void toolStrip_HelpButtonClicked(object sender, System.EventArgs e)
        {
            // Opens the host application's help at this monitor's topic.
            HostMgd.Native.Utils.Ev_TopicHelp("IDH_SysVarMonitor");
        }

        #endregion // ToolStrip events

        #region ListView events

        /// <summary>
        /// Forwards the list's value-change event to this panel's own subscribers, keeping the list
        /// as sender; with no subscribers nothing happens.
        /// </summary>
        private void listView_DataChanged(object sender, SystemVariable.EventArgs.ValueChanged e)
        {
            if (DataChanged != null)
            {
                DataChanged(sender, e);
            }
        }

        /// <summary>
        /// Same handling as toolStrip_ViewModeChanged: only when the event's mode differs is it
        /// copied into modeView and the rows rebuilt.
        /// </summary>
        private void listView_ViewModeChanged(object sender, EventArgs.ViewModeChanged e)
        {
            if (modeView != e.ViewMode)
            {
                e.ViewMode.CopyTo(modeView);
                loadListView();
            }
        }

        /// <summary>
        /// Shows the full description of the selected variable, or clears the box when the
        /// selection carries no variable.
        /// </summary>
        private void listView_SystemVariableSelected(object sender, SystemVariable.EventArgs.SystemVariable e)
        {
            if (e.Data != null)
            {
                ctbDescription.Text = e.Data.Description;

            }
            else
            {
                ctbDescription.Text = "";
            }

        }

        #endregion // ListView events

        #region ctbDescription events

        /// <summary>
        /// When the description box collapses or expands, its height has changed, and the splitter
        /// is moved so the box keeps its new height at the bottom. Example: client height 400, list
        /// top 25, separator 2, box height 30 and margin 2 give an offset of 341, which
        /// setHSplitterTop still clamps.
        /// </summary>
        private void ctbDescription_CollapsedChanged(object sender, System.EventArgs e)
        {
            if (!mtxSplitterMove)
            {
                mtxSplitterMove = true;
                setHSplitterTop(ClientSize.Height - listView.Top - ctrlSeparator.Height - ctbDescription.Height - widthMargin);
                mtxSplitterMove = false;
            }
        }

        /// <summary>
        /// Hovering moves focus to the list unless the search box or the description itself is
        /// being edited.
        /// </summary>
        private void ctbDescription_MouseEnter(object sender, System.EventArgs e)
        {
            if (!toolStrip.IsSearchInEdit && !ctbDescription.IsInEdit)
            {
                listView.Focus();
            }
        }

        #endregion // ctbDescription events

        #region ctrlSeparator events

        private void ctrlSeparator_MouseEnter(object sender, System.EventArgs e)
        {
            Cursor = SysVarMonitor.Cursors.HSplitDouble;
        }

        /// <summary>
        /// Leaving the separator also ends a drag, so the splitter stops following the mouse once
        /// the cursor slips off the two-pixel strip.
        /// </summary>
        private void ctrlSeparator_MouseLeave(object sender, System.EventArgs e)
        {
            isHSplitterDrag = false;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// During a drag, converts the cursor to panel client coordinates and uses its Y, less the
        /// list top, as the new splitter offset; Update repaints at once so the split follows the
        /// mouse.
        /// </summary>
        private void ctrlSeparator_MouseMove(object sender, MouseEventArgs e)
        {
            if (isHSplitterDrag)
            {
                Point screenPoint = ((Control)sender).PointToScreen(e.Location);
                Point localClientPoint = PointToClient(screenPoint);
                setHSplitterTop(localClientPoint.Y - listView.Top);
                Update();
            }
        }

        private void ctrlSeparator_MouseDown(object sender, MouseEventArgs e)
        {
            isHSplitterDrag = true;
        }

        private void ctrlSeparator_MouseUp(object sender, MouseEventArgs e)
        {
            isHSplitterDrag = false;
        }

        #endregion // ctrlSeparator events

        #region ListViewMainContextMenu events

        /// <summary>
        /// Copies a field of the selected shown variable to the clipboard, choosing by the clicked
        /// item's localized text. Name and value are joined by a tab, so a name with value 1 copies
        /// the name, a tab and 1. A variable with no value copies its name alone, and one with no
        /// name copies nothing. Every branch skips empty text, since Clipboard.SetText rejects null
        /// or empty strings.
        /// </summary>
        private void ListViewMainContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (listView.SelectedLineIndex >= 0 &&
                listView.SelectedLineIndex < arrDataListView.Length)
            {
                Data data = arrDataListView[listView.SelectedLineIndex];

                if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopyNameAndValue)
                {
                    string copyText = data.Name;
                    if (!string.IsNullOrEmpty(copyText))
                    {
                        if (!string.IsNullOrEmpty(data.ValueString))
                        {
                            copyText += "\t" + data.ValueString;
                        }
                        Clipboard.SetText(copyText);
                    }
                }
                else if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopyName)
                {
                    string copyText = data.Name;
                    if (!string.IsNullOrEmpty(copyText))
                    {
                        Clipboard.SetText(copyText);
                    }
                }
                else if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopyValue)
                {
                    string copyText = data.ValueString;
                    if (!string.IsNullOrEmpty(copyText))
                    {
                        Clipboard.SetText(copyText);
                    }
                }
                else if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopyValueDescr)
                {
                    string copyText = data.GetValueDescription();
                    if (!string.IsNullOrEmpty(copyText))
                    {
                        Clipboard.SetText(copyText);
                    }
                }
                else if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopyShortDescr)
                {
                    string copyText = data.ShortDescription;
                    if (!string.IsNullOrEmpty(copyText))
                    {
                        Clipboard.SetText(copyText);
                    }
                }
                else if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopyFullDescr)
                {
                    string copyText = data.Description;
                    if (!string.IsNullOrEmpty(copyText))
                    {
                        Clipboard.SetText(copyText);
                    }
                }
            }
        }

        /// <summary>
        /// Gives the same copies as the list menu, without the combined name-and-value item, plus
        /// Copy Selection, which copies the text selected in the description box.
        /// </summary>
        private void ctbDescriptionContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (listView.SelectedLineIndex >= 0 &&
                listView.SelectedLineIndex < arrDataListView.Length)
            {
                Data data = arrDataListView[listView.SelectedLineIndex];

                if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopySelection)
                {
                    if (!string.IsNullOrEmpty(ctbDescription.SelectedText))
                    {
                        string copyText = ctbDescription.SelectedText;
                        if (!string.IsNullOrEmpty(copyText))
                        {
                            Clipboard.SetText(copyText);
                        }
                    }
                }
                else if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopyName)
                {
                    string copyText = data.Name;
                    if (!string.IsNullOrEmpty(copyText))
                    {
                        Clipboard.SetText(copyText);
                    }
                }
                else if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopyValue)
                {
                    string copyText = data.ValueString;
                    if (!string.IsNullOrEmpty(copyText))
                    {
                        Clipboard.SetText(copyText);
                    }
                }
                else if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopyValueDescr)
                {
                    string copyText = data.GetValueDescription();
                    if (!string.IsNullOrEmpty(copyText))
                    {
                        Clipboard.SetText(copyText);
                    }
                }
                else if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopyShortDescr)
                {
                    string copyText = data.ShortDescription;
                    if (!string.IsNullOrEmpty(copyText))
                    {
                        Clipboard.SetText(copyText);
                    }
                }
                else if (e.ClickedItem.Text == SystemVariableLocalization.MenuCopyFullDescr)
                {
                    string copyText = data.Description;
                    if (!string.IsNullOrEmpty(copyText))
                    {
                        Clipboard.SetText(copyText);
                    }
                }
            }
        }


        #endregion // ListViewMainContextMenu events

        #endregion // Events

        #region Public methods

        /// <summary>
        /// Pushes the panel's colors into each child and has them redraw; the collapse and expand
        /// buttons get freshly built 16 by 16 images.
        /// </summary>
        public void UpdateColors()
        {
            toolStrip.ForeColor = ForeColor;
            toolStrip.BackColor = BackColor;
            toolStrip.UpdateColors();
            toolStrip.Update();

            listView.ForeColor = ForeColor;
            listView.BackColor = BackColor;
            listView.UpdateColors();
            listView.Update();

            ctbDescription.ForeColor = ForeColor;
            ctbDescription.BackColor = BackColor;

            var sizeExpandButton = new Size(16, 16);
            ctbDescription.CollapseButtonImage = ListViewImages.Collapse(sizeExpandButton);
            ctbDescription.ExpandButtonImage = ListViewImages.Expand(sizeExpandButton);

            ctbDescription.Update();

            Update();
        }

        /// <summary>
        /// Reloads text in the toolbar and list, and sets the description header to a bold variant
        /// of the box's own font.
        /// </summary>
        public void UpdateLocalization()
        {
            toolStrip.UpdateLocalization();

            listView.UpdateLocalization();

            ctbDescription.HeaderText = SystemVariableLocalization.Description;
            ctbDescription.HeaderFont = new System.Drawing.Font(ctbDescription.Font.FontFamily, ctbDescription.Font.Size, ctbDescription.Font.Style | System.Drawing.FontStyle.Bold);

        }

        /// <summary>
        /// Copies the given array into a new one, so later changes to the caller's array do not
        /// alter the set, though the Data objects themselves are shared; null gives an empty set.
        /// The splitter is placed at its initial spot only the first time a non-empty set arrives.
        /// </summary>
        public void LoadData(Data[] svdata)
        {
            SuspendLayout();

            if (svdata != null)
            {
                arrData = new Data[svdata.Length];
                svdata.CopyTo(arrData, 0);
            }
            else
            {
                arrData = new Data[0];
            }

            loadListView();

            if (arrData != null && arrData.Length != 0)
            {
                onFirstResize();
            }

            ResumeLayout(true);
        }

        /// <summary>
        /// Replaces the variable at the index Handler.GetDataIndex reports for it, or appends it
        /// when that index is negative, growing the set by one, and then rebuilds the rows; null is
        /// ignored.
        /// </summary>
        public void LoadData(Data sysvar)
        {
            if (sysvar != null)
            {
                int newDataIndex = Handler.GetDataIndex(sysvar, arrData);

                if (newDataIndex >= 0)
                {
                    arrData.SetValue(sysvar, newDataIndex);
                }
                else
                {
                    Data[] newData = new Data[arrData.Length + 1];
                    arrData.CopyTo(newData, 0);
                    newData.SetValue(sysvar, arrData.Length);
                    arrData = newData;
                }
                loadListView();
            }
        }

        #endregion // Public methods

        #region Public properties

        public System.Drawing.Color EnabledTextColor
        {
            get { return listView.EnabledTextColor; }
            // Setting the color also updates the color ListViewImages uses, along with the toolbar
            // and list.
            set
            {
                ListViewImages.ForeColor = value;
                toolStrip.EnabledTextColor = value;
                listView.EnabledTextColor = value;
            }
        }

        public System.Drawing.Color DisabledTextColor
        {
            get { return listView.DisabledTextColor; }
            set
            {
                toolStrip.DisabledTextColor = value;
                listView.DisabledTextColor = value;
            }
        }

        public System.Drawing.Color GridColor
        {
            get { return listView.GridColor; }
            // The grid color also serves as the description box's edge color.
            set
            {
                listView.GridColor = value;
                ctbDescription.EdgesColor = value;
            }
        }

        public int GridLineWidth
        {
            get { return listView.GridLineWidth; }
            set
            {
                listView.GridLineWidth = value;
            }
        }

        /// <summary>
        /// Hides the base property to show or hide the list, separator and description together
        /// with the enabled state. When enabling, the children are made visible and base Enabled is
        /// set before updateSize, because updateSize lays them out only while Enabled is true.
        /// Setting the current value does nothing.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                if (base.Enabled != value)
                {
                    if (value == true)
                    {
                        listView.Visible = true;
                        ctrlSeparator.Visible = true;
                        ctbDescription.Visible = true;
                        base.Enabled = value;
                        updateSize();
                    }
                    else
                    {
                        ctrlSeparator.Visible = false;
                        ctbDescription.Visible = false;
                        listView.Visible = false;
                        base.Enabled = value;
                    }
                }
            }
        }

        #endregion // Public properties

        #region Private methods

        /// <summary>
        /// Rebuilds the shown rows from arrData in three groups: pinned variables sorted by
        /// modeView; then the unpinned ones ViewModes picks by activated-follow mode, in the order
        /// it returns them; then the remaining unpinned ones, sorted. Both halves are filtered by
        /// the trimmed search text, and pinned rows always come first.
        /// </summary>
        private void loadListView()
        {
            var viewModePinnedData = new ViewMode(ViewModePin.Modes.Pinned);

            Data[] arrPinnedData = ViewModes.GetDataByPinMode(arrData, viewModePinnedData);

            // Enumerable.Except yields distinct elements, so a variable that appears twice among
            // the unpinned ones is shown once.
            Data[] arrNotPinnedData = arrData.Except(arrPinnedData).ToArray();

            //sort pinned data
            arrPinnedData = ViewModes.GetDataBySortMode(arrPinnedData, modeView);



            //ViewModeActivatedFollow satisfying variables from arrNotPinnedData

            Data[] arrNotPinnedActivatedFollowData = ViewModes.GetDataByActivatedFollowMode(arrNotPinnedData);

            Data[] arrNotPinnedNotActivatedFollowData = arrNotPinnedData.Except(arrNotPinnedActivatedFollowData).ToArray();

            //sort the remainder
            arrNotPinnedNotActivatedFollowData = ViewModes.GetDataBySortMode(arrNotPinnedNotActivatedFollowData, modeView);

            arrNotPinnedData = arrNotPinnedActivatedFollowData.Concat(arrNotPinnedNotActivatedFollowData).ToArray();



            arrPinnedData = Utility.Search(arrPinnedData, toolStrip.SearchText.Trim(), Utility.SearchParam.SearchTextBoth);
            arrNotPinnedData = Utility.Search(arrNotPinnedData, toolStrip.SearchText.Trim(), Utility.SearchParam.SearchTextBoth);


            arrDataListView = arrPinnedData.Concat(arrNotPinnedData).ToArray();
            listView.LoadData(arrDataListView);

            // Assigning the selected name back to itself runs the list's setter against the newly
            // loaded rows.
            listView.SelectedLineName = listView.SelectedLineName;
        }

        /// <summary>
        /// Lays out the children for the current client size, with widths equal to the client width
        /// less a margin on each side, so 300 gives 296. Until onFirstResize runs, each resize
        /// resets the splitter to its initial spot.
        /// </summary>
        private void updateSize()
        {
            int newWidth = ClientSize.Width - widthMargin * 2;

            toolStrip.Width = newWidth;

            if (Enabled)
            {
                listView.Width = newWidth;
                ctrlSeparator.Width = newWidth;
                ctbDescription.Width = newWidth;

                if (!isFirstResize)
                {
                    setHSplitterInitTop();
                }
                else
                {
                    // The backing control still has the previous client height, so this is the
                    // height change; the splitter moves by half of it, rounded away from zero.
                    // Growing by 101 moves it 51, and the description gets the rest, so the
                    // backing control must be resized last.
                    int delta = ClientSize.Height - panelBack.Height;
                    delta -= delta / 2;
                    setHSplitterTop(getHSplitterTop() + delta);
                }
            }

            // A backing control larger than the client area is sent to the back before it shrinks.
            if (panelBack.Size.Width > ClientSize.Width ||
                panelBack.Size.Height > ClientSize.Height)
            {
                panelBack.SendToBack();
            }

            panelBack.Size = ClientSize;
        }

        /// <summary>
        /// Initial split: three quarters of the height below the toolbar goes to the list, with
        /// integer division first, so 375 gives 93 times 3, which is 279.
        /// </summary>
        private void setHSplitterInitTop()
        {
            setHSplitterTop((ClientSize.Height - listView.Top) / 4 * 3);
        }

        /// <summary>
        /// Splitter offset measured from the list's top, the same measure setHSplitterTop takes.
        /// </summary>
        private int getHSplitterTop()
        {
            return ctrlSeparator.Top - listView.Top;
        }

        /// <summary>
        /// Places the separator at the given offset from the list top, clamped between twice the
        /// margin and the largest offset that still leaves the description its minimum height plus
        /// the separator and the bottom margin. Example: client height 400, list top 25 and minimum
        /// height 50 give a maximum of 321; the list is then 319 high, the separator sits at 346,
        /// and the description starts at 348 with height 50.
        /// </summary>
        private void setHSplitterTop(int top)
        {
            if (top < widthMargin * 2)
            {
                top = widthMargin * 2;
            }

            int maxTop = ClientSize.Height - listView.Top - (ctbDescription.MinimumHeight + ctrlSeparator.Height + widthMargin);
            if (top > maxTop)
            {
                top = maxTop;
            }

            listView.Height = top - widthMargin;
            ctrlSeparator.Top = top + listView.Top;
            ctbDescription.Top = ctrlSeparator.Bottom;
            ctbDescription.Height = ClientSize.Height - ctbDescription.Top - widthMargin;
        }

        /// <summary>
        /// Places the splitter at its initial spot once; later calls do nothing.
        /// </summary>
        private void onFirstResize()
        {
            if (!isFirstResize)
            {
                setHSplitterInitTop();
                isFirstResize = true;
            }
        }

        #endregion // Private methods

        #region Overridden methods

        /// <summary>
        /// For window-position and frame-paint messages, brings the backing control to the front
        /// and repaints it before normal processing; the static flag keeps nested messages from
        /// repeating this.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (!mtxWndProc)
            {
                mtxWndProc = true;

                if (m.Msg == WM_WINDOWPOSCHANGING ||
                    m.Msg == WM_WINDOWPOSCHANGED ||
                    m.Msg == WM_NCPAINT)
                {
                    panelBack.BringToFront();
                    panelBack.Refresh();
                }

                base.WndProc(ref m);
                mtxWndProc = false;
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Sends the backing control behind the others again, paints the panel, then refreshes the
        /// toolbar, list and description on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            panelBack.SendToBack();
            base.OnPaint(e);
            toolStrip.Refresh();
            listView.Refresh();
            ctbDescription.Refresh();
        }

        #endregion // Overridden methods
    }
}
