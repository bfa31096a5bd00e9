/*
 * Shows projects as owner-drawn cards, each with a bold drive-letter title, the organization, the
 * customer and a capsule bar of used against total space, and keeps its own selection instead of
 * the native ListView one. Each ProjectView in _items is paired by index with a placeholder
 * ListViewItem, so the ListView sizes and hit-tests rows while OnDrawItem reads the data from
 * _items. A click toggles the hovered row in _selectedItems. Every change to the selection or the
 * item set runs UpdateDisabledItems, which rebuilds _disabledItems from mounted drives and the
 * drive items manager and then repaints. Selection changes also raise OnItemSelectionChanged.
 */
using lanneren.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace lanneren.Drive
{
    public class CustomListViewForProjects : ListView
    {
        /// <summary>
        /// Raised after a click or SetItemSelected changes the custom selection; SelectItemWithGuid
        /// and SelectPreviousProject do not raise it.
        /// </summary>
        public event EventHandler OnItemSelectionChanged;

        #region Fields

        /// <summary>
        /// One third of the notification corner radius, truncated by integer division; every inset,
        /// gap and the row height are built from it, e.g. a radius of 12 gives 4.
        /// </summary>
        private readonly int _margin;
        /// <summary>
        /// Project data in the same order as the placeholder entries in Items; a row index refers
        /// to the same project in both lists only while Add, AddRange and Clear are what change
        /// them.
        /// </summary>
        private List<ProjectView> _items;
        private string _previousProjectGuid;
        /// <summary>
        /// Index of the row under the mouse pointer, or -1 when there is none; clicks toggle this
        /// row rather than a row hit-tested at the click point.
        /// </summary>
        private int _focusedItem;
        /// <summary>
        /// Indices of rows selected by click or SetItemSelected, created lazily and null until
        /// then; it drives border colour, disabling and SelectedItemsCount, independently of the
        /// native ListView selection.
        /// </summary>
        private List<int> _selectedItems;
        /// <summary>
        /// Rebuilt from scratch by UpdateDisabledItems; disabled rows draw grey text and ignore
        /// clicks.
        /// </summary>
        private List<int> _disabledItems;
        private int _lineThickness;
        private Color _backColor;
        private Color _accentColor;
        private Color _accentAlmost;
        private Color _accentFull;

        #endregion

        #region Properties

        /// <summary>
        /// Counts the custom selection, so it is 0 while the list is still null.
        /// </summary>
        public int SelectedItemsCount => (_selectedItems?.Count ?? 0);

        /// <summary>
        /// Returns the live list, not a copy, and null before any selection; it hides
        /// ListView.SelectedItems, so code holding a plain ListView reference still sees the native
        /// selection.
        /// </summary>
        public List<int> SelectedItems => _selectedItems;

        [DefaultValue(4)]
        [Description("Толщина линии")]
        public int LineThickness
        {
            get => _lineThickness;
            // This setter and the colour setters below repaint only when the value actually
            // changes.
            set
            {
                if (_lineThickness != value)
                {
                    _lineThickness = value;
                    Invalidate();
                }
            }
        }

        [Description("Цвет фона и текста")]
        public Color BackgroundColor
        {
            get => _backColor;
            set
            {
                if (_backColor != value)
                {
                    _backColor = value;
                    Invalidate();
                }
            }
        }

        [Description("Цвет акцента")]
        public Color AccentColor
        {
            get => _accentColor;
            set
            {
                if (_accentColor != value)
                {
                    _accentColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Fill colour for the space bar once the fill covers 67% of the track; AccentFull takes
        /// over at 85% and when Value equals MaxValue.
        /// </summary>
        [Description("Цвет акцента (осталось менее 20% места)")]
        public Color AccentAlmost
        {
            get => _accentAlmost;
            set
            {
                if (_accentAlmost != value)
                {
                    _accentAlmost = value;
                    Invalidate();
                }
            }
        }

        [Description("Цвет акцента (осталось менее 10% места)")]
        public Color AccentFull
        {
            get => _accentFull;
            set
            {
                if (_accentFull != value)
                {
                    _accentFull = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Live list; adding to it directly skips the placeholder in Items, so rows and data would
        /// no longer line up.
        /// </summary>
        public List<ProjectView> MyItems => _items;

        #endregion

        #region Constructor(s)

        public CustomListViewForProjects()
        {
            _margin = Animation.GetNotificationCornerRadius() / 3;
            _items = new List<ProjectView>();
            DoubleBuffered = true;
            OwnerDraw = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            FullRowSelect = true;
            HeaderStyle = ColumnHeaderStyle.None;
            MultiSelect = true;
            View = View.SmallIcon;
            Columns.Add("Проекты");
            // In SmallIcon view the image list height sets the row height: two margins at each
            // end, four text lines and three gaps, i.e. 8·margin + 4·FontHeight, so margin 4 with
            // FontHeight 15 gives 92 pixels.
            SmallImageList = new ImageList() { ImageSize = new Size(1,
                _margin + _margin + FontHeight + _margin + FontHeight + _margin + FontHeight + _margin + FontHeight + _margin + _margin) };
            _focusedItem = -1;
        }

        #endregion

        /// <summary>
        /// Appends the project and a matching placeholder row so indices stay aligned. With
        /// invalidate false the caller must run UpdateDisabledItems and Invalidate itself, as
        /// AddRange does. It also turns ResizeRedraw off, and Clear turns it back on.
        /// </summary>
        public void Add(ProjectView item, bool invalidate = true)
        {
            SetStyle(ControlStyles.ResizeRedraw, false);
            _items.Add(item);
            Items.Add("dummy");
            if (invalidate)
            {
                UpdateDisabledItems();
                Invalidate();
            }
        }

        /// <summary>
        /// Defers the disabled-state scan and the repaint to a single pass after all items are
        /// added.
        /// </summary>
        public void AddRange(IEnumerable<ProjectView> items)
        {
            foreach (var item in items)
                Add(item, false);
            UpdateDisabledItems();
            Invalidate();
        }

        /// <summary>
        /// First throws InvalidOperationException when no project has the guid; on success only
        /// that one row is repainted.
        /// </summary>
        public void SetFreeSpaceAndTotalSize(string projectGuid, long maxValue, long value)
        {
            var item = _items.Where(e => e.Guid == projectGuid).First();
            item.MaxValue = maxValue;
            item.Value = value;
            var index = _items.IndexOf(item);
            RedrawItems(index, index, false);
        }

        /// <summary>
        /// Returns -1 when no project matches; with duplicate guids the first match wins.
        /// </summary>
        public int GetItemIndexByGuid(string guid)
        {
            var index = -1;
            var itemWithSameGuid = _items.FirstOrDefault(p => p.Guid == guid);
            if (itemWithSameGuid != null)
                index = _items.IndexOf(itemWithSameGuid);

            return index;
        }

        /// <summary>
        /// Marks the native ListViewItem as selected, not _selectedItems, so borders, disabling and
        /// OnItemSelectionChanged are unaffected; returns the index or -1.
        /// </summary>
        public int SelectItemWithGuid(string guid)
        {
            var index = GetItemIndexByGuid(guid);
            if (index >= 0)
                Items[index].Selected = true;

            return index;
        }

        /// <summary>
        /// Resets both parallel lists, the hover index and both index lists; the index lists keep
        /// their instances, so a list obtained earlier from SelectedItems is emptied too.
        /// </summary>
        public void Clear()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            _items.Clear();
            Items.Clear();
            _focusedItem = -1;
            _selectedItems?.Clear();
            _disabledItems?.Clear();
            Invalidate();
        }

        #region Private Methods

        /// <summary>
        /// Recomputes which rows cannot be toggled. A row whose drive letter is mounted is disabled
        /// when the drive items manager has no entry for that letter, when that entry's server
        /// differs from DefaultSettings.ServerUrl, or when another selected row already uses the
        /// letter. An unmounted letter is disabled only by the last rule. Example: two private
        /// projects without drive letters both map to P; once one is selected the other becomes
        /// disabled, and deselecting frees it.
        /// </summary>
        private void UpdateDisabledItems()
        {
            // Only the first character of each drive name is compared, so drives match by letter
            // alone and the char comparison is case-sensitive.
            var drives = DriveInfo.GetDrives().Select(d => d.Name[0]);
            // Empty when nothing was ever selected; otherwise it yields the letter of every
            // selected row, including the row being checked, which is why the checks below also
            // test _selectedItems.Contains(i).
            var selected = Array.Empty<char>() as IEnumerable<char>;
            if (_selectedItems != null)
                selected = _selectedItems.Select(i => GetDriveLetter(i)[0]);

            // Cleared before the scan so rows freed by a deselection lose their disabled state.
            _disabledItems?.Clear();

            var driveItems = Program.ServiceProvider.GetService<DriveItemsManager>().DriveItems;
            var disks = driveItems.Select(d => d.DriveLetter[0]);
            for (var i = 0; i < _items.Count; i++)
            {
                var driveChar = GetDriveLetter(i)[0];
                if (drives.Contains(driveChar))
                {
                    if (disks.Contains(driveChar))
                    {
                        if (selected.Contains(driveChar))
                        {
                            if (!(_selectedItems?.Contains(i) ?? false))
                                AddDisabledItem(i);
                        }

                        // First cannot fail here because disks contained the letter; if several
                        // entries share the letter, only the first is checked.
                        if (driveItems.First(d => d.DriveLetter[0] == driveChar).Server != DefaultSettings.ServerUrl)
                            AddDisabledItem(i);
                    }
                    else AddDisabledItem(i);
                }
                else if (selected.Contains(driveChar))
                {
                    if (!(_selectedItems?.Contains(i) ?? false))
                        AddDisabledItem(i);
                }
            }
        }

        /// <summary>
        /// Creates the list on first use and ignores duplicates, since a row can match more than
        /// one rule.
        /// </summary>
        private void AddDisabledItem(int idx)
        {
            if (_disabledItems == null)
                _disabledItems = new List<int>();
            if (!_disabledItems.Contains(idx))
                _disabledItems.Add(idx);
        }

        /// <summary>
        /// Falls back to P for private projects and N for other projects without a drive letter, so
        /// such projects compete for those letters in UpdateDisabledItems.
        /// </summary>
        private string GetDriveLetter(int idx)
        {
            var drive = _items[idx].DriveLetter;
            if (string.IsNullOrEmpty(drive))
                drive = (_items[idx].IsPrivate ? "P" : "N");
            return drive;
        }

        #endregion

        /// <summary>
        /// Does nothing when no previous guid is stored; otherwise it behaves like
        /// SelectItemWithGuid, including doing nothing when the guid is no longer in the list.
        /// </summary>
        public void SelectPreviousProject()
        {
            if (string.IsNullOrEmpty(_previousProjectGuid))
                return;
            SelectItemWithGuid(_previousProjectGuid);
        }

        #region Drawing Methods

        /// <summary>
        /// Sizes the single column to the usable width and subtracts the vertical scroll bar width
        /// when the rows are taller than the height left above a horizontal scroll bar; e.g. 5 rows
        /// of 92 pixels exceed a 400-pixel control, so the bar width is removed.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            var lvWidth = Size.Width - Margin.Left - Margin.Right;
            if (Items.Count * SmallImageList.ImageSize.Height >
                Size.Height - SystemInformation.HorizontalScrollBarHeight)
                lvWidth -= SystemInformation.VerticalScrollBarWidth;
            Columns[0].Width = lvWidth;
            Invalidate();
            base.OnSizeChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // With no items, centred bold text in the border colour is painted in place of the
            // list.
            if (Items.Count == 0)
            {
                var g = e.Graphics;
                g.SmoothingMode = SmoothingMode.HighQuality;
                var rect = new Rectangle(new Point(), Size);
                var str = "Нет доступных проектов";
                using (var f = new Font(Font, FontStyle.Bold))
                {
                    var textSize = TextRenderer.MeasureText(str, f);
                    using (var borderBrush = new SolidBrush(Colors.Border))
                    {
                        g.DrawString(str, f, borderBrush,
                            rect.X + (rect.Width - textSize.Width) / 2,
                            rect.Y + (rect.Height - textSize.Height) / 2);
                    }
                }
            }
            else
            {
                base.OnPaint(e);
            }
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            if (DesignMode)
            {
                base.OnDrawItem(e);
                return;
            }

            // True when the row is in the custom selection; the native ListView selection has no
            // effect on drawing.
            var btnId = _selectedItems?.Contains(e.ItemIndex) ?? false;
            var g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            var bounds = e.Bounds;

            using (var backBrush = new SolidBrush(BackColor))
            {
                g.FillRectangle(backBrush, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
            var projectItem = _items[e.ItemIndex];

            using (var path = new GraphicsPath())
            {
                // The rounded card is built from four arcs sized by the corner radius. With a
                // radius of 3·margin the card sits margin inside the row on the left and right and
                // margin/2 inside it at the top and bottom. Radius 12 and margin 4 on a 200×92 row
                // at x=0 give a card from x=4 to x=195 and from y=2 to y=89.
                path.AddArc(bounds.X + _margin, bounds.Y + _margin / 2,
                    Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 180, 90);
                path.AddArc(bounds.X + bounds.Width - 1 - _margin - _margin - _margin - _margin, bounds.Y + _margin / 2,
                   Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 270, 90);
                path.AddArc(bounds.X + bounds.Width - 1 - _margin - _margin - _margin - _margin, bounds.Y + bounds.Height - 1 - _margin - _margin - _margin - _margin / 2,
                    Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 0, 90);
                path.AddArc(bounds.X + _margin, bounds.Y + bounds.Height - 1 - _margin - _margin - _margin - _margin / 2,
                    Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 90, 90);
                path.CloseFigure();

                // Set color of border depending on private flag and selection
                var borderColor = btnId ?
                    (!projectItem.IsPrivate ? Colors.ButtonNormal : Colors.Success) : Colors.Border;
                // The pen is 2 wide for a selected row, or for the hovered row when that row is
                // not disabled; every other row gets 1.
                using (var borderPen = new Pen(borderColor,
                    !btnId && ((_disabledItems?.Contains(_focusedItem) ?? false) ||
                         _focusedItem != e.ItemIndex) ? 1 : 2))
                {
                    g.DrawPath(borderPen, path);
                }
            }

            var itemIsDisable = _disabledItems?.Contains(e.ItemIndex) ?? false;
            // Queried for each drawn row; when the user is not authorized on the default server,
            // every title gets the offline suffix.
            var isOffline = !Program.ServiceProvider.GetService<AuthorizationService>().IsUserAuthorized(
                DefaultSettings.ServerUrl);
            using (var font = new Font(Font, FontStyle.Bold))
            using (var format = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
            using (var textBrush = new SolidBrush(ForeColor))
            using (var grayBrush = new SolidBrush(Colors.Border))
            {
                // The text area starts 2·margin in from the row's left and top, and the width and
                // height lose 4·margin, so it ends 2·margin short of the right and bottom edges.
                var pVal = new Rectangle(bounds.X + _margin + _margin, bounds.Y + _margin + _margin,
                    bounds.Width - _margin - _margin - _margin - _margin - 1, bounds.Height - _margin - _margin - _margin - _margin - 1);
                // Icon space is reserved at the right end of the title line. An archived project
                // shows only the archive icon, even when it is also private.
                if (projectItem.IsArchived || projectItem.IsPrivate)
                    pVal.Width -= GetIconSize();
                // Produces e.g. (P:) followed by the description for a private project with no
                // drive letter; both branches give the same text when a letter is set.
                var descriptionText = string.IsNullOrEmpty(projectItem.DriveLetter) ?
                    "(" + GetDriveLetter(e.ItemIndex) + ":) " + projectItem.Description :
                    "(" + projectItem.DriveLetter + ":) " + projectItem.Description;
                if (isOffline)
                    descriptionText += " (офлайн)";

                // Disabled rows draw the title and organization in grey; the customer line is grey
                // for every row.
                g.DrawString(descriptionText, font, itemIsDisable ? grayBrush : textBrush, pVal, format);

                if (projectItem.IsArchived)
                {
                    var vmVal = new Rectangle(pVal.X + pVal.Width, pVal.Y, GetIconSize(), GetIconSize());
                    // The first matching band wins, so a scale of 1.05 picks the 16-pixel image
                    // and one of 1.51 or more the 28-pixel one; the bands match GetIconSize.
                    if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                        g.DrawImage(Properties.Resources.archive16, vmVal, new Rectangle(0, 0, vmVal.Width, vmVal.Height), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                        g.DrawImage(Properties.Resources.archive20, vmVal, new Rectangle(0, 0, vmVal.Width, vmVal.Height), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                        g.DrawImage(Properties.Resources.archive24, vmVal, new Rectangle(0, 0, vmVal.Width, vmVal.Height), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.5)
                        g.DrawImage(Properties.Resources.archive28, vmVal, new Rectangle(0, 0, vmVal.Width, vmVal.Height), GraphicsUnit.Pixel);
                    // Gives back the reserved width plus one margin, so the organization and
                    // customer lines can run under the icon column.
                    pVal.Width += GetIconSize() + _margin;
                }
                else if (projectItem.IsPrivate)
                {
                    var vmVal = new Rectangle(pVal.X + pVal.Width, pVal.Y, GetIconSize(), GetIconSize());
                    if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                        g.DrawImage(Properties.Resources.private16, vmVal, new Rectangle(0, 0, vmVal.Width, vmVal.Height), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                        g.DrawImage(Properties.Resources.private20, vmVal, new Rectangle(0, 0, vmVal.Width, vmVal.Height), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                        g.DrawImage(Properties.Resources.private24, vmVal, new Rectangle(0, 0, vmVal.Width, vmVal.Height), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.5)
                        g.DrawImage(Properties.Resources.private28, vmVal, new Rectangle(0, 0, vmVal.Width, vmVal.Height), GraphicsUnit.Pixel);
                    pVal.Width += GetIconSize() + _margin;
                }

                // Each following line moves down by one font height plus one margin.
                pVal.Y += FontHeight + _margin;
                g.DrawString(projectItem.Organization, Font, itemIsDisable ? grayBrush : textBrush, pVal, format);
                pVal.Y += FontHeight + _margin;
                g.DrawString(projectItem.Customer, Font, grayBrush, pVal, format);

                // The bar occupies the fourth text line, centred in it by (FontHeight −
                // thickness)/2, and starts 2.5·margin in from the left with a width of W −
                // 5·margin − 1.
                var lineVal = new RectangleF(bounds.X + _margin + _margin + _margin / 2, pVal.Y + FontHeight + _margin + (FontHeight - _lineThickness) / 2,
                    bounds.Width - _margin - _margin - _margin - _margin - _margin - 1, _lineThickness);
                var diskValue = projectItem.Value;
                var diskMax = projectItem.MaxValue;
                using (var backgroundBrush = new SolidBrush(BackgroundColor))
                using (var accentBrush = new SolidBrush(projectItem.IsPrivate ? Colors.Success : AccentColor))
                using (var path = new GraphicsPath())
                {
                    // Two half-circles with a diameter of LineThickness, joined by straight edges,
                    // form a capsule track.
                    path.AddArc(lineVal.X, lineVal.Y, _lineThickness, _lineThickness, 90, 180);
                    path.AddArc(lineVal.X + lineVal.Width - _lineThickness, lineVal.Y, _lineThickness, _lineThickness, 270, 180);
                    // Nothing is drawn when Value exceeds MaxValue.
                    if (diskValue < diskMax)
                    {
                        g.FillPath(backgroundBrush, path);
                        var fullW = lineVal.Width;
                        // The fill length is proportional to Value/MaxValue; e.g. 70 of 100 on a
                        // 200-pixel track gives 140.
                        var currW = fullW * 1.0F * diskValue / diskMax;
                        if (currW > 0)
                        {
                            // Never shorter than one thickness, so a tiny non-zero value still
                            // draws a full round dot.
                            currW = Math.Max(currW, _lineThickness);
                            using (var accentPath = new GraphicsPath())
                            {
                                accentPath.AddArc(lineVal.X, lineVal.Y, _lineThickness, _lineThickness, 90, 180);
                                accentPath.AddArc(lineVal.X + currW - _lineThickness, lineVal.Y,
                                        _lineThickness, _lineThickness, 270, 180);
                                // Colour bands by fill share after that clamp: 85% and up uses
                                // AccentFull, 67% up to 85% AccentAlmost, and below that the
                                // accent (Success for private projects). 140 of 200 is 70%, so
                                // AccentAlmost is used.
                                if (((100.0F * currW / fullW) >= 85.0F))
                                {
                                    using (var accentAlmostBrush = new SolidBrush(_accentFull))
                                    {
                                        g.FillPath(accentAlmostBrush, accentPath);
                                    }
                                }
                                else if (((100.0F * currW / fullW) >= 67.0F))
                                {
                                    using (var accentAlmostBrush = new SolidBrush(_accentAlmost))
                                    {
                                        g.FillPath(accentAlmostBrush, accentPath);
                                    }
                                }
                                else
                                {
                                    g.FillPath(accentBrush, accentPath);
                                }
                            }
                        }
                    }
                    else if (diskValue == diskMax)
                    {
                        // A full disk, including 0 of 0, paints the whole track in AccentFull.
                        using (var accentAlmostBrush = new SolidBrush(_accentFull))
                        {
                            g.FillPath(accentAlmostBrush, path);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tracks the hovered row and repaints only the row that lost and the row that gained the
        /// hover border; the base handler runs only while the pointer is over an item.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            var focusedItem = GetItemAt(e.Location.X, e.Location.Y);
            if (focusedItem == null)
            {
                if (_focusedItem >= 0)
                {
                    var currIdx = _focusedItem;
                    _focusedItem = -1;
                    RedrawItems(currIdx, currIdx, false);
                }
            }
            else
            {
                var index = Items.IndexOf(focusedItem);
                if (_focusedItem != index)
                {
                    var currIdx = _focusedItem;
                    _focusedItem = index;
                    if (currIdx >= 0)
                        RedrawItems(currIdx, currIdx, false);
                    RedrawItems(_focusedItem, _focusedItem, false);
                }
                base.OnMouseMove(e);
            }
        }

        /// <summary>
        /// Clears the hover so the last hovered row drops its thick border.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            var prevFocusedItem = _focusedItem;
            _focusedItem = -1;
            if (prevFocusedItem != _focusedItem)
                RedrawItems(prevFocusedItem, prevFocusedItem, false);

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Toggles the hovered row rather than hit-testing the click point, unless nothing is
        /// hovered or the row is disabled. After a toggle the disabled set is rebuilt, since
        /// selecting a row can disable others that share its drive letter, and the whole control
        /// repaints.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (_selectedItems == null)
                _selectedItems = new List<int>();
            if ((_focusedItem >= 0) && !(_disabledItems?.Contains(_focusedItem) ?? false))
            {
                if (_selectedItems.Contains(_focusedItem))
                    _selectedItems.Remove(_focusedItem);
                else
                    _selectedItems.Add(_focusedItem);
                UpdateDisabledItems();
                Invalidate();
                OnItemSelectionChanged?.Invoke(this, EventArgs.Empty);
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Maps the display scale to an icon side: below 1.1 gives 16, below 1.26 gives 20, below
        /// 1.51 gives 24, 1.51 and above gives 28. Zero or negative throws.
        /// </summary>
        private int GetIconSize()
        {
            if (DisplayHelper.ScaleFactor > 0 && DisplayHelper.ScaleFactor < 1.1)
                return 16;
            else if (DisplayHelper.ScaleFactor > 1 && DisplayHelper.ScaleFactor < 1.26)
                return 20;
            else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                return 24;
            else if (DisplayHelper.ScaleFactor > 1.5)
                return 28;
            else
                throw new Exception("Unknown screen scale");
        }

        #endregion

        /// <summary>
        /// Programmatic counterpart of a click with an explicit state. Adding an index that is
        /// already selected or removing an absent one changes nothing, yet the disabled set is
        /// still rebuilt and OnItemSelectionChanged still fires. The index is not checked against
        /// the item count or the disabled set.
        /// </summary>
        public void SetItemSelected(int idx, bool selected)
        {
            if (_selectedItems == null)
                _selectedItems = new List<int>();
            if (selected)
            {
                if (!_selectedItems.Contains(idx))
                    _selectedItems.Add(idx);
            }
            else
            {
                if (_selectedItems.Contains(idx))
                    _selectedItems.Remove(idx);
            }
            UpdateDisabledItems();
            Invalidate();
            OnItemSelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
