/*
 * Owner-drawn notification list built on a details-view ListView, with two display modes that
 * share one backing list. In list mode the native control holds only "dummy" placeholder rows, one
 * per entry of _items at the same index, and OnDrawItem paints each row from _items and its per-Id
 * ItemData. In detail mode the placeholders are cleared, UserPaint is turned on, and OnPaint draws
 * the one open notification over the whole control. Mouse handlers track hover and press, per row
 * in ItemData or in the class's own fields in detail mode, and on release dispatch to actions that
 * open files, links and agreements, send MediatR commands, resolve conflicts, run the extensions
 * setup or raise DownloadUpdateClick. Several actions run on the thread pool and afterwards remove
 * the matching toast from history or the entry through NotificationService; callers fill the list
 * with Add, AddRange and Insert and empty it with Remove or Clear.
 */
using MediatR;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using lanneren.Drive.CacheProvider;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using lanneren.Drive.Logging;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Drawing.Drawing2D;
using lanneren.Drive.Properties;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace lanneren.Drive
{
    /// <summary>
    /// Keeps three parallel structures in step: _items holds notifications in display order,
    /// _itemData holds per-Id layout and button state, and the base Items collection holds
    /// placeholders. Any index taken from Items, _focusedItem or _selectedItem is used directly as
    /// an index into _items, so code that changes one list must keep the others aligned, or drawing
    /// and hit testing will use the wrong notification.
    /// </summary>
    public class CustomListViewForNotifications : ListView
    {
        /// <summary>
        /// A third of the notification corner radius by integer division: radius 12 gives 4, radius
        /// 10 gives 3. Nearly every gap, inset and button size below is a multiple of it. Because
        /// about three margins make one radius, row borders can place their right and bottom arcs
        /// four margins in from the edge.
        /// </summary>
        readonly int _margin;

        /// <summary>
        /// Notifications in display order. Unlike the native Items collection, this list is kept
        /// intact while a notification is open in detail mode.
        /// </summary>
        List<Notification> _items;
        /// <summary>
        /// Per-notification layout and button state keyed by Notification.Id, so an entry stays
        /// valid when positions in _items shift after Insert or Remove.
        /// </summary>
        Dictionary<int, ItemData> _itemData;
        /// <summary>
        /// Index of the row under the pointer in list mode, or -1 for none; OnDrawItem draws that
        /// row's border 2 px wide instead of 1.
        /// </summary>
        int _focusedItem;
        /// <summary>
        /// Index into _items of the notification open in detail mode, or -1; Insert shifts it so
        /// that it keeps pointing at the same entry.
        /// </summary>
        int _selectedItem;
        /// <summary>
        /// True while one notification is shown full size; OnPaint then does all drawing, and the
        /// mouse handlers use the detail-mode fields below instead of ItemData.
        /// </summary>
        bool _isSingleNotificationMode;

        /// <summary>
        /// Detail mode: true while the pointer is over no active button of the open notification; a
        /// left release in that state returns to the list.
        /// </summary>
        bool _isMouseOverBackButton;
        /// <summary>
        /// Detail-mode hover and press flags for the two side-by-side buttons and the single link.
        /// OnMouseDown copies each hover flag into its press flag, OnPaint picks colours from both,
        /// and OnMouseUp acts on the press flags.
        /// </summary>
        bool _isMouseOverLeftButton;
        bool _isMouseOverRightButton;
        bool _isMouseOverSingleButton;
        bool _isLeftButtonPressed;
        bool _isRightButtonPressed;
        bool _isSingleButtonPressed;
        /// <summary>
        /// When set, buttons are painted grey and the confirm, reject, save, cancel and download
        /// actions are ignored in both modes. The view, link and install actions are not gated by
        /// it.
        /// </summary>
        bool _isButtonsDisabled;
        /// <summary>
        /// Label colour used on filled buttons while buttons are disabled, drawn over the grey
        /// Border fill.
        /// </summary>
        readonly Color _disabledButtonForeColor = Color.FromArgb(45, 46, 47);

        /// <summary>
        /// Detail-mode layout and hit rectangles. OnPaint fills them only while one of them is
        /// empty, so they keep the size the control had at the first detail paint; OnMouseMove
        /// tests the pointer against them.
        /// </summary>
        Rectangle _leftButtonRect = Rectangle.Empty;
        Rectangle _rightButtonRect = Rectangle.Empty;
        Rectangle _singleButtonRect = Rectangle.Empty;

        /// <summary>
        /// Notification open in detail mode. OnMouseUp reads its Id to find the ItemData, and
        /// BackToNotificationsList uses it to locate and scroll to the same entry after _items may
        /// have changed.
        /// </summary>
        Notification _selectedNotification;

        /// <summary>
        /// Raised when the update link is released while buttons are enabled, in either mode; in
        /// detail mode the view stays open afterwards.
        /// </summary>
        public event Action DownloadUpdateClick;

        /// <summary>
        /// Sets up a single-column, header-less details view in owner-draw mode with user painting
        /// on, so an empty list paints its message through OnPaint from the start.
        /// </summary>
        public CustomListViewForNotifications()
        {
            // Computed once; the field is readonly, so every layout in this instance uses the
            // radius at construction time.
            _margin = Animation.GetNotificationCornerRadius() / 3;

            _items = new List<Notification>();
            _itemData = new Dictionary<int, ItemData>();

            // The control repaints whole rows with many GDI+ calls per hover change, which double
            // buffering draws off-screen before showing.
            DoubleBuffered = true;

            // OwnerDraw routes native row painting to OnDrawItem; UserPaint on top of it makes the
            // control call OnPaint instead, and the mode switches below toggle it.
            OwnerDraw = true;
            SetStyle(ControlStyles.UserPaint, true);
            FullRowSelect = true;
            HeaderStyle = ColumnHeaderStyle.None;
            MultiSelect = false;
            // Details view needs at least one column for rows to appear; OnSizeChanged keeps this
            // column as wide as the control.
            View = View.Details;
            Columns.Add("Уведомления");

            // In Details view a ListView sizes every row to the small image height, so a 1-px-wide
            // image list only sets row height: six margins plus four font heights. With margin 4
            // and FontHeight 15 every row is 24 + 60 = 84 px tall.
            SmallImageList = new ImageList
            {
                ImageSize = new Size(1, _margin + _margin + FontHeight + _margin + FontHeight + _margin + FontHeight + FontHeight + _margin + _margin)
            };

            // -1 marks that no row is hovered yet.
            _focusedItem = -1;
        }

        /// <summary>
        /// Keeps the only column as wide as the visible area so owner-drawn rows fill it and no
        /// horizontal scrollbar appears.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Uses the control's Margin property, not _margin. Example: width 320, Margin 3 and 3,
            // ten rows of 84 px against a height of 500: 840 is more than 500 minus the horizontal
            // scrollbar height, so the vertical scrollbar width, say 17, is also taken off, giving
            // 314 − 17 = 297.
            int w = Size.Width - (Margin.Left + Margin.Right);
            if (Items.Count * SmallImageList.ImageSize.Height > Size.Height - SystemInformation.HorizontalScrollBarHeight)
                w -= SystemInformation.VerticalScrollBarWidth;

            Columns[0].Width = w;
            // Repaints at once because every row's right-aligned time and border depend on the
            // column width.
            Invalidate();

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Empties all three lists and leaves detail mode, clearing every detail-mode flag. Unlike
        /// Remove it does not touch the tray icon, and it leaves _focusedItem and
        /// _isButtonsDisabled as they are.
        /// </summary>
        public void Clear()
        {
            _isSingleNotificationMode = false;

            _isMouseOverBackButton = false;
            _isMouseOverLeftButton = false;
            _isMouseOverRightButton = false;
            _isMouseOverSingleButton = false;
            _isLeftButtonPressed = false;
            _isRightButtonPressed = false;
            _isSingleButtonPressed = false;

            _selectedItem = -1;
            _selectedNotification = null;

            // User painting goes back on so OnPaint shows the empty-list message.
            SetStyle(ControlStyles.UserPaint, true);

            _items.Clear();
            _itemData.Clear();

            Items.Clear();
            Invalidate();
        }

        public void Add(Notification notification, bool invalidate = true)
        {
            // Turns user painting off so the native list view paints and OnDrawItem draws each
            // row. Add appends at the end whatever the notification's Type, unlike Insert.
            SetStyle(ControlStyles.UserPaint, false);
            _items.Add(notification);

            // Base height is the header line and message line with three margins around them; with
            // margin 4 and FontHeight 15 that is 12 + 30 = 42.
            int h = FontHeight;
            int itemHeight = _margin + h + _margin + h + _margin;

            IconType icon;
            // Maps log level to the default icon; any other level throws a plain Exception.
            switch (notification.LogLevel)
            {
                case NotificationLogLevel.Info: icon = IconType.Information; break;
                case NotificationLogLevel.Warning: icon = IconType.Warning; break;
                case NotificationLogLevel.Error: icon = IconType.Error; break;
                default: throw new Exception();
            }

            bool hasButtons = false;
            // Header text decides the kind. These four endings or fragments add a link or button
            // line, one font height and a margin (42 → 61 in the example). The "запрос
            // разблокировки" ending adds one more line for the two-button row (→ 76) and switches
            // the icon to Question, which is the only way a row gets that icon. Header tests run
            // before the Conflict test, so a matching header wins even when InternalObject is a
            // Conflict.
            if (notification.Header.EndsWith("запрос разблокировки") ||
                notification.Header.EndsWith("файл изменен") ||
                notification.Header.Contains(": назначена ссылка") ||
                notification.Header.Contains(": назначено согласование"))
            {
                itemHeight += h + _margin;
                hasButtons = true;

                if (notification.Header.EndsWith("запрос разблокировки"))
                {
                    icon = IconType.Question;
                    itemHeight += h;
                }
            }
            else if (notification.InternalObject is Conflict)
            {
                // Conflict rows get the two-button row: one line, a margin and another line, 42 →
                // 76 in the example, matching the Question case.
                itemHeight += h + _margin + h;
                hasButtons = true;
            }
            else if (notification.Header == "Доступно обновление")
            {
                // Exact header match only; the Update icon selects the download link in drawing
                // and click handling.
                icon = IconType.Update;
                itemHeight += h + _margin;
                hasButtons = true;
            }
            else if (notification.Header.StartsWith("Необходимо установить расширения Проводника"))
            {
                // Prefix match; the Extensions icon selects the install link.
                icon = IconType.Extensions;
                itemHeight += h + _margin;
                hasButtons = true;
            }

            // ItemHeight is stored for reference; the actual row height comes from the image list
            // set in the constructor, equal for every row.
            var itemData = new ItemData { ItemHeight = itemHeight, Icon = icon, HasButtons = hasButtons };

            // Dictionary.Add throws ArgumentException when this Id is already present, so Add
            // needs unique Ids; Insert checks first instead.
            _itemData.Add(notification.Id, itemData);
            // The placeholder text is never shown; OnDrawItem draws each row by its index into
            // _items.
            Items.Add("dummy");

            if (invalidate)
                Invalidate();
        }

        /// <summary>
        /// Puts action-requiring notifications at the top and informational ones right after them,
        /// and works in both modes: while a notification is open it only updates _items and
        /// _itemData and leaves the native list empty.
        /// </summary>
        public void Insert(Notification notification, bool invalidate = true)
        {
            // Keeps user painting on while a notification is open, so the detail view is not
            // replaced by native row drawing.
            SetStyle(ControlStyles.UserPaint, _isSingleNotificationMode);

            // Example: with _items = [R, R, I], where R requires action, a new informational entry
            // gets index 2 and a new requiring-action entry index 0; any other Type also goes to
            // index 0. The count is used as a position, so it relies on requiring-action entries
            // being grouped at the front.
            int index = 0;
            if (notification.Type == NotificationType.Informational)
                index = _items.Count(n => n.Type == NotificationType.RequiringAction);
            _items.Insert(index, notification);
            // The open entry moves down by one when the insert lands at or before it.
            if (_isSingleNotificationMode && index <= _selectedItem)
                _selectedItem++;

            // Row metrics and icon are worked out exactly as in Add; a change to one must be
            // mirrored in the other, and in OnDrawItem, OnMouseMove and OnMouseUp.
            int h = FontHeight;
            int itemHeight = _margin + h + _margin + h + _margin;

            IconType icon;
            switch (notification.LogLevel)
            {
                case NotificationLogLevel.Info: icon = IconType.Information; break;
                case NotificationLogLevel.Warning: icon = IconType.Warning; break;
                case NotificationLogLevel.Error: icon = IconType.Error; break;
                default: throw new Exception();
            }

            bool hasButtons = false;
            if (notification.Header.EndsWith("запрос разблокировки") ||
                notification.Header.EndsWith("файл изменен") ||
                notification.Header.Contains(": назначена ссылка") ||
                notification.Header.Contains(": назначено согласование"))
            {
                itemHeight += h + _margin;
                hasButtons = true;

                if (notification.Header.EndsWith("запрос разблокировки"))
                {
                    icon = IconType.Question;
                    itemHeight += h;
                }
            }
            else if (notification.InternalObject is Conflict)
            {
                itemHeight += h + _margin + h;
                hasButtons = true;
            }
            else if (notification.Header == "Доступно обновление")
            {
                icon = IconType.Update;
                itemHeight += h + _margin;
                hasButtons = true;
            }
            else if (notification.Header.StartsWith("Необходимо установить расширения Проводника"))
            {
                icon = IconType.Extensions;
                itemHeight += h + _margin;
                hasButtons = true;
            }

            // An Id that is already known keeps its first row data.
            if (!_itemData.ContainsKey(notification.Id))
            {
                var itemData = new ItemData { ItemHeight = itemHeight, Icon = icon, HasButtons = hasButtons };

                _itemData.Add(notification.Id, itemData);
            }

            // Placeholders are interchangeable, so appending one at the end is enough even when
            // the entry went to the top. In detail mode none is added; BackToNotificationsList
            // rebuilds them from _items later.
            if (!_isSingleNotificationMode)
                Items.Add("dummy");

            // In detail mode the open view does not change, so no repaint is requested.
            if (!_isSingleNotificationMode && invalidate)
                Invalidate();
        }

        /// <summary>
        /// Adds each notification without repainting and repaints once at the end.
        /// </summary>
        public void AddRange(IEnumerable<Notification> notifications)
        {
            // A duplicate Id throws from Add, leaving the earlier notifications of the sequence
            // added.
            foreach (var n in notifications)
                Add(n, false);
            Invalidate();
        }

        /// <summary>
        /// Removes the entry whose Id matches, so a different instance with the same Id also
        /// removes it; an unknown Id returns with nothing changed. Any removal closes the detail
        /// view, whichever notification was open, and clears every detail-mode hover and press
        /// flag.
        /// </summary>
        public void Remove(Notification notification)
        {
            var notify = _items.FirstOrDefault(n => n.Id == notification.Id);
            if (notify == null)
                return;

            // The position of the found instance is also its placeholder index in list mode.
            var itemIndex = _items.IndexOf(notify);
            if (itemIndex < 0)
                return;

            _isSingleNotificationMode = false;

            _isMouseOverBackButton = false;
            _isMouseOverLeftButton = false;
            _isMouseOverRightButton = false;
            _isMouseOverSingleButton = false;
            _isLeftButtonPressed = false;
            _isRightButtonPressed = false;
            _isSingleButtonPressed = false;

            _selectedItem = -1;
            _selectedNotification = null;

            // _itemData is cleaned up by Id as well, so a later Add with the same Id succeeds.
            _items.RemoveAt(itemIndex);
            if (_itemData.ContainsKey(notification.Id))
                _itemData.Remove(notification.Id);
            // In detail mode Items is empty, so nothing is removed here and the loop below refills
            // it.
            if (itemIndex < Items.Count) Items.RemoveAt(itemIndex);
            // Leaving the detail view, the placeholders are rebuilt from _items.
            while (Items.Count < _items.Count)
                Items.Add("dummy");

            // User painting only for the empty-list message; otherwise native drawing with
            // OnDrawItem.
            SetStyle(ControlStyles.UserPaint, Items.Count == 0);
            Invalidate();

            // Removing the last unread or action-requiring entry can return the tray icon to its
            // default.
            UpdateNotifyIcon();
        }

        /// <summary>
        /// Affects painting and the gated actions only; hover and press tracking keep running while
        /// disabled.
        /// </summary>
        public void DisableButtons()
        {
            _isButtonsDisabled = true;
            Invalidate();
        }

        /// <summary>
        /// Repaints so buttons regain their state colours.
        /// </summary>
        public void EnableButtons()
        {
            _isButtonsDisabled = false;
            Invalidate();
        }

        /// <summary>
        /// Only ever resets the tray icon to its default and does nothing while any notification is
        /// unread or requires action. With an empty list both checks fail and the default is set.
        /// </summary>
        public void UpdateNotifyIcon()
        {
            if (_items.Any(n => !n.Read) || _items.Any(n => n.Type == NotificationType.RequiringAction))
                return;
            Program.SetNotifyIconDefault();
        }

        /// <summary>
        /// Runs only while UserPaint is on: in detail mode it draws the open notification over the
        /// whole control, with no items it draws a centred message, and otherwise it defers to the
        /// base class.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_isSingleNotificationMode)
            {
                var g = e.Graphics;
                g.SmoothingMode = SmoothingMode.HighQuality;

                var drawArea = new Rectangle(new Point(), Size);
                // _selectedItem must be a valid index here; Insert shifts it and Remove leaves
                // detail mode, so it keeps pointing at the open entry.
                var notification = _items[_selectedItem];
                var data = _itemData[notification.Id];

                // Rounded outline inset by one margin: a corner-radius-sized arc at each corner,
                // clockwise from top-left, joined by CloseFigure into one closed shape.
                using (var path = new GraphicsPath())
                {
                    path.AddArc(drawArea.X + _margin, drawArea.Y + _margin, Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 180, 90);
                    path.AddArc(drawArea.X + drawArea.Width - 1 - _margin - Animation.GetNotificationCornerRadius(), drawArea.Y + _margin, Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 270, 90);
                    path.AddArc(drawArea.X + drawArea.Width - 1 - _margin - Animation.GetNotificationCornerRadius(), drawArea.Y + drawArea.Height - 1 - _margin - Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 0, 90);
                    path.AddArc(drawArea.X + _margin, drawArea.Y + drawArea.Height - 1 - _margin - Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 90, 90);
                    path.CloseFigure();

                    // 2 px pen in Error or Warning colour by icon, or the plain border colour for
                    // other icons and whenever buttons are disabled.
                    using (var backgroundPen = new Pen
                    (
                        _isButtonsDisabled ? Colors.Border :
                        data.Icon == IconType.Error ? Colors.Error :
                        data.Icon == IconType.Warning ? Colors.Warning :
                        Colors.Border, 2
                    ))
                        g.DrawPath(backgroundPen, path);
                }

                // Debug notifications get a faint hatch inside the border, starting 2 px past the
                // margin so it stays within the 2 px outline.
                if (notification.Type == NotificationType.ForDebugging)
                {
                    using (var hatchBrush = new HatchBrush(HatchStyle.Percent05, Colors.BorderDisabled, BackColor))
                        g.FillRectangle(hatchBrush, drawArea.X + _margin + 2, drawArea.Y + _margin + 2, drawArea.Width - _margin - _margin - 4, drawArea.Height - _margin - _margin - 4);
                }

                using (var bold = new Font(Font, FontStyle.Bold))
                {
                    // Button rectangles are laid out from the first detail paint's size. Example
                    // with width 300, height 200, margin 4 and a bold text height of 15: left X =
                    // 8, width 150 − 8 − 2 = 140, Y = 199 − 24 − 15 = 160, height 16 + 15 = 31.
                    // The right button starts at 8 + 140 + 4 = 152 and ends at 292, two margins
                    // from the right edge.
                    if (_leftButtonRect.IsEmpty || _rightButtonRect.IsEmpty)
                    {
                        string actionText = "ПОДТВЕРДИТЬ";
                        var textSize = TextRenderer.MeasureText(actionText, bold);
                        _leftButtonRect = new Rectangle
                        (
                            drawArea.X + _margin + _margin,
                            (drawArea.Y + drawArea.Height - 1) - _margin - _margin - textSize.Height - _margin - _margin - _margin - _margin,
                            drawArea.Width / 2 - _margin - _margin - _margin / 2,
                            _margin + _margin + textSize.Height + _margin + _margin
                        );
                        _rightButtonRect = new Rectangle
                        (
                            _leftButtonRect.X + _leftButtonRect.Width + _margin,
                            _leftButtonRect.Y,
                            _leftButtonRect.Width,
                            _leftButtonRect.Height
                        );

                        // The single link rectangle starts at the left button's X, is centred
                        // vertically in the button band and is as wide as "Установить" in bold;
                        // all single-link kinds share it for drawing and hit testing.
                        actionText = "Установить";
                        textSize = TextRenderer.MeasureText(actionText, bold);
                        _singleButtonRect = new Rectangle
                        (
                            _leftButtonRect.X,
                            _leftButtonRect.Y + ((_leftButtonRect.Height - textSize.Height) / 2),
                            textSize.Width,
                            textSize.Height
                        );
                    }

                    // Agreement and link notifications show their title in quotes after the
                    // header, and their own Message in place of the notification's.
                    var header = notification.Header;
                    var agreementObj = notification.InternalObject as AgreementCreatedNotification;
                    var linkObj = notification.InternalObject as LinkCreatedNotification;
                    if (agreementObj != null)
                        header += $" \"{agreementObj.Title}\"";
                    else if (linkObj != null)
                        header += $" \"{linkObj.Title}\"";

                    // Measures the wrapped header height at four margins narrower than the area;
                    // that height places the message one margin below.
                    var size = g.MeasureString(header, bold, drawArea.Width - _margin - _margin - _margin - _margin);

                    var headerRect = new RectangleF
                    (
                        drawArea.X + _margin + _margin,
                        drawArea.Y + _margin + _margin,
                        drawArea.Width - _margin - _margin - _margin - _margin - 1,
                        size.Height
                    );

                    // TextBoxControl with WordBreak wraps the header like a multi-line text box
                    // within the measured rectangle.
                    TextRenderer.DrawText(g, header, bold, new Rectangle((int)headerRect.X, (int)headerRect.Y, (int)headerRect.Width, (int)headerRect.Height), ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);

                    var text = notification.Message;
                    if (agreementObj != null)
                        text = agreementObj.Message;
                    else if (linkObj != null)
                        text = linkObj.Message;

                    size = g.MeasureString(text, Font, drawArea.Width - _margin - _margin - _margin - _margin);

                    // With buttons, the message ends one margin above the button row; without, it
                    // takes the remaining height less five margins.
                    var textRect = new RectangleF(headerRect.X, headerRect.Y + headerRect.Height + _margin, headerRect.Width,
                        data.HasButtons ?
                            _leftButtonRect.Y - _margin - (headerRect.Y + headerRect.Height + _margin) :
                            drawArea.Height - headerRect.Height - _margin - _margin - _margin - _margin - _margin
                    );

                    TextRenderer.DrawText(g, text, Font, new Rectangle((int)textRect.X, (int)textRect.Y, (int)textRect.Width, (int)textRect.Height), ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);

                    // Each kind below repeats the header and object tests from Add, so adding a
                    // kind means changing Add, Insert, OnDrawItem, OnMouseMove, OnMouseUp and this
                    // branch together.
                    if (data.HasButtons)
                    {
                        // Confirm is a filled rounded button whose fill is chosen by priority:
                        // disabled, then pressed, then hovered, then normal.
                        if (data.Icon == IconType.Question)
                        {
                            // Button corners use the button radius, not the notification radius;
                            // the four arcs run clockwise from top-left.
                            using (var leftPath = new GraphicsPath())
                            {
                                leftPath.AddArc(_leftButtonRect.X, _leftButtonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 180, 90);
                                leftPath.AddArc(_leftButtonRect.X + _leftButtonRect.Width - Animation.GetButtonCornerRadius(), _leftButtonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 270, 90);
                                leftPath.AddArc(_leftButtonRect.X + _leftButtonRect.Width - Animation.GetButtonCornerRadius(), _leftButtonRect.Y + _leftButtonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 0, 90);
                                leftPath.AddArc(_leftButtonRect.X, _leftButtonRect.Y + _leftButtonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 90, 90);
                                leftPath.CloseFigure();

                                using (var backgroundBrush = new SolidBrush(_isButtonsDisabled ? Colors.Border : _isLeftButtonPressed ? Colors.ButtonPressed : _isMouseOverLeftButton ? Colors.ButtonFocused : Colors.ButtonNormal))
                                    g.FillPath(backgroundBrush, leftPath);
                            }

                            // The label is centred by subtracting its measured size from the
                            // button size and halving; every button label uses this formula.
                            string actionText = "ПОДТВЕРДИТЬ";
                            var textSize = TextRenderer.MeasureText(actionText, bold);
                            using (var foreBrush = new SolidBrush(_isButtonsDisabled ? _disabledButtonForeColor : Color.White))
                                g.DrawString(actionText, bold, foreBrush, _leftButtonRect.X + ((_leftButtonRect.Width - textSize.Width) / 2), _leftButtonRect.Y + ((_leftButtonRect.Height - textSize.Height) / 2));

                            // Reject is outlined: filled only while pressed, with a 2 px border on
                            // hover or press and 1 px otherwise, and no emphasis while disabled.
                            using (var rightPath = new GraphicsPath())
                            {
                                rightPath.AddArc(_rightButtonRect.X, _rightButtonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 180, 90);
                                rightPath.AddArc(_rightButtonRect.X + _rightButtonRect.Width - Animation.GetButtonCornerRadius(), _rightButtonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 270, 90);
                                rightPath.AddArc(_rightButtonRect.X + _rightButtonRect.Width - Animation.GetButtonCornerRadius(), _rightButtonRect.Y + _rightButtonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 0, 90);
                                rightPath.AddArc(_rightButtonRect.X, _rightButtonRect.Y + _rightButtonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 90, 90);
                                rightPath.CloseFigure();

                                if (!_isButtonsDisabled && _isRightButtonPressed)
                                    using (var backgroundBrush = new SolidBrush(Colors.ButtonBackground))
                                        g.FillPath(backgroundBrush, rightPath);

                                using (var border = new Pen(_isButtonsDisabled ? Colors.Border : _isRightButtonPressed ? Colors.ButtonPressed : _isMouseOverRightButton ? Colors.ButtonFocused : Colors.ButtonNormal, !_isButtonsDisabled && (_isRightButtonPressed || _isMouseOverRightButton) ? 2 : 1))
                                    g.DrawPath(border, rightPath);
                            }

                            // The reject label takes the same state colour as its border.
                            actionText = "ОТКЛОНИТЬ";
                            textSize = TextRenderer.MeasureText(actionText, bold);
                            using (var foreBrush = new SolidBrush(_isButtonsDisabled ? Colors.Border : _isRightButtonPressed ? Colors.ButtonPressed : _isMouseOverRightButton ? Colors.ButtonFocused : Colors.ButtonNormal))
                                g.DrawString(actionText, bold, foreBrush, _rightButtonRect.X + ((_rightButtonRect.Width - textSize.Width) / 2), _rightButtonRect.Y + ((_rightButtonRect.Height - textSize.Height) / 2));
                        }
                        else if (data.Icon == IconType.Information && notification.Header.Contains(": назначена ссылка"))
                        {
                            // Expired links show grey text in place of the link; OnMouseMove does
                            // not test the link rectangle for them, so a click anywhere returns to
                            // the list.
                            var linkNotification = notification.InternalObject as LinkCreatedNotification;
                            if (linkNotification != null)
                            {
                                if (linkNotification.IsExpired)
                                {
                                    var message = "Срок действия истек";
                                    using (var foreBrush = new SolidBrush(Colors.Border))
                                        g.DrawString(message, Font, foreBrush, _singleButtonRect.X, _singleButtonRect.Y);
                                }
                                else
                                {
                                    // Underlined bold text acts as the link; its colour follows
                                    // press and hover but not the disabled state.
                                    string actionText = "Просмотр";
                                    using (var bold2 = new Font(bold, FontStyle.Underline))
                                        using (var foreBrush = new SolidBrush(_isSingleButtonPressed ? Colors.ButtonPressed : _isMouseOverSingleButton ? Colors.ButtonFocused : Colors.ButtonNormal))
                                            g.DrawString(actionText, bold2, foreBrush, _singleButtonRect);
                                }
                            }
                        }
                        else if (data.Icon == IconType.Information && (notification.Header.EndsWith("файл изменен") || notification.Header.Contains(": назначено согласование")))
                        {
                            // File-changed and agreement notifications show the same underlined
                            // link; neither is greyed when buttons are disabled.
                            string actionText = "Просмотр";
                            using (var bold2 = new Font(bold, FontStyle.Underline))
                            {
                                var textSize = TextRenderer.MeasureText(actionText, bold2);
                                using (var foreBrush = new SolidBrush(_isSingleButtonPressed ? Colors.ButtonPressed : _isMouseOverSingleButton ? Colors.ButtonFocused : Colors.ButtonNormal))
                                    g.DrawString(actionText, bold2, foreBrush, _singleButtonRect);
                            }
                        }
                        else if (notification.InternalObject is Conflict conflict)
                        {
                            // Conflict buttons repeat the confirm and reject layout in warning
                            // colours: save is filled, cancel is outlined.
                            using (var leftPath = new GraphicsPath())
                            {
                                leftPath.AddArc(_leftButtonRect.X, _leftButtonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 180, 90);
                                leftPath.AddArc(_leftButtonRect.X + _leftButtonRect.Width - Animation.GetButtonCornerRadius(), _leftButtonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 270, 90);
                                leftPath.AddArc(_leftButtonRect.X + _leftButtonRect.Width - Animation.GetButtonCornerRadius(), _leftButtonRect.Y + _leftButtonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 0, 90);
                                leftPath.AddArc(_leftButtonRect.X, _leftButtonRect.Y + _leftButtonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 90, 90);
                                leftPath.CloseFigure();

                                using (var backgroundBrush = new SolidBrush(_isButtonsDisabled ? Colors.Border : _isLeftButtonPressed ? Colors.WarningPressed : _isMouseOverLeftButton ? Colors.WarningFocused : Colors.Warning))
                                    g.FillPath(backgroundBrush, leftPath);
                            }

                            string actionText = "СОХРАНИТЬ";
                            var textSize = TextRenderer.MeasureText(actionText, bold);
                            using (var foreBrush = new SolidBrush(_isButtonsDisabled ? Colors.Border : Color.White))
                                g.DrawString(actionText, bold, Brushes.White, _leftButtonRect.X + ((_leftButtonRect.Width - textSize.Width) / 2), _leftButtonRect.Y + ((_leftButtonRect.Height - textSize.Height) / 2));

                            // Cancel mirrors the reject button, filled with the warning background
                            // only while pressed.
                            using (var rightPath = new GraphicsPath())
                            {
                                rightPath.AddArc(_rightButtonRect.X, _rightButtonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 180, 90);
                                rightPath.AddArc(_rightButtonRect.X + _rightButtonRect.Width - Animation.GetButtonCornerRadius(), _rightButtonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 270, 90);
                                rightPath.AddArc(_rightButtonRect.X + _rightButtonRect.Width - Animation.GetButtonCornerRadius(), _rightButtonRect.Y + _rightButtonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 0, 90);
                                rightPath.AddArc(_rightButtonRect.X, _rightButtonRect.Y + _rightButtonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 90, 90);
                                rightPath.CloseFigure();

                                if (!_isButtonsDisabled && _isRightButtonPressed)
                                    using (var backgroundBrush = new SolidBrush(Colors.WarningBackground))
                                        g.FillPath(backgroundBrush, rightPath);

                                using (var border = new Pen(_isButtonsDisabled ? Colors.Border : _isRightButtonPressed ? Colors.WarningPressed : _isMouseOverRightButton ? Colors.WarningFocused : Colors.Warning, !_isButtonsDisabled && (_isRightButtonPressed || _isMouseOverRightButton) ? 2 : 1))
                                    g.DrawPath(border, rightPath);
                            }

                            actionText = "ОТМЕНИТЬ";
                            textSize = TextRenderer.MeasureText(actionText, bold);
                            using (var foreBrush = new SolidBrush(_isButtonsDisabled ? Colors.Border : _isRightButtonPressed ? Colors.WarningPressed : _isMouseOverRightButton ? Colors.WarningFocused : Colors.Warning))
                                g.DrawString(actionText, bold, foreBrush, _rightButtonRect.X + ((_rightButtonRect.Width - textSize.Width) / 2), _rightButtonRect.Y + ((_rightButtonRect.Height - textSize.Height) / 2));
                        }
                        else if (data.Icon == IconType.Update)
                        {
                            // Among the single links only the download link uses success colours
                            // and turns grey while buttons are disabled.
                            string actionText = "Загрузить";
                            using (var bold2 = new Font(bold, FontStyle.Underline))
                            {
                                var textSize = TextRenderer.MeasureText(actionText, bold2);
                                using (var foreBrush = new SolidBrush(_isButtonsDisabled ? Colors.Border : _isSingleButtonPressed ? Colors.SuccessPressed : _isMouseOverSingleButton ? Colors.SuccessFocused : Colors.Success))
                                    g.DrawString(actionText, bold2, foreBrush, _singleButtonRect);
                            }
                        }
                        else if (data.Icon == IconType.Extensions)
                        {
                            // Install link drawn like the view links, with no disabled colour.
                            string actionText = "Установить";
                            using (var bold2 = new Font(bold, FontStyle.Underline))
                            {
                                var textSize = TextRenderer.MeasureText(actionText, bold2);
                                using (var foreBrush = new SolidBrush(_isSingleButtonPressed ? Colors.ButtonPressed : _isMouseOverSingleButton ? Colors.ButtonFocused : Colors.ButtonNormal))
                                    g.DrawString(actionText, bold2, foreBrush, _singleButtonRect);
                            }
                        }
                    }
                }
            }
            else if (Items.Count == 0)
            {
                // Empty list: the message is centred in grey by subtracting half its measured size
                // from the middle of the control.
                var g = e.Graphics;
                g.SmoothingMode = SmoothingMode.HighQuality;

                var drawArea = new Rectangle(new Point(), Size);
                var text = "Список уведомлений пуст";

                using (var bold = new Font(Font, FontStyle.Bold))
                {
                    var textSize = TextRenderer.MeasureText(text, bold);
                    using (var foreBrush = new SolidBrush(Colors.Border))
                        g.DrawString(text, bold, foreBrush, drawArea.X + ((drawArea.Width - textSize.Width) / 2), drawArea.Y + ((drawArea.Height - textSize.Height) / 2));
                }
            }
            else
            {
                // Reached only when user painting is on in list mode with rows present.
                base.OnPaint(e);
            }
        }

        /// <summary>
        /// Draws one list row from _items at e.ItemIndex: background, optional debug hatch, rounded
        /// border, icon, unread dot, time, header, message and the kind's buttons. The geometry
        /// here must match the hit rectangles OnMouseMove builds on its own, or hover and clicks
        /// land in the wrong places.
        /// </summary>
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            // In the designer there are no notifications to index, so the default drawing is used.
            if (DesignMode)
            {
                base.OnDrawItem(e);
                return;
            }

            var notification = _items[e.ItemIndex];
            var data = _itemData[notification.Id];

            var g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;

            var drawArea = e.Bounds;

            // Clears the row to the back colour before anything is drawn over it.
            using (var backgroundBrush = new SolidBrush(BackColor))
                g.FillRectangle(backgroundBrush, drawArea.X, drawArea.Y, drawArea.Width - 1, drawArea.Height - 1);

            // Debug rows get a faint hatch inset one margin from the row edges.
            if (notification.Type == NotificationType.ForDebugging)
            {
                using (var hatchBrush = new HatchBrush(HatchStyle.Percent05, Colors.BorderDisabled, this.BackColor))
                    g.FillRectangle(hatchBrush, drawArea.X + _margin, drawArea.Y + _margin, drawArea.Width - _margin - _margin - 1, drawArea.Height - _margin - _margin - 1);
            }

            // Because _margin is about a third of the radius, the right arcs placed four margins
            // in end about one margin from the edge. Example: radius 12, margin 4, row 300×84 at
            // 0,0: top arcs start at y 2, right arcs span x 283–295, and bottom arcs span y 69–81,
            // half a margin above the bottom.
            using (var path = new GraphicsPath())
            {
                path.AddArc(drawArea.X + _margin, drawArea.Y + _margin / 2, Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 180, 90);
                path.AddArc(drawArea.X + drawArea.Width - 1 - _margin - _margin - _margin - _margin, drawArea.Y + _margin / 2, Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 270, 90);
                path.AddArc(drawArea.X + drawArea.Width - 1 - _margin - _margin - _margin - _margin, drawArea.Y + drawArea.Height - 1 - _margin - _margin - _margin - _margin / 2, Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 0, 90);
                path.AddArc(drawArea.X + _margin, drawArea.Y + drawArea.Height - 1 - _margin - _margin - _margin - _margin / 2, Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 90, 90);
                path.CloseFigure();

                // The hovered row gets a 2 px border; the colour follows the icon only, not the
                // disabled state.
                using (var backgroundPen = new Pen
                (
                    data.Icon == IconType.Error ? Colors.Error :
                    data.Icon == IconType.Warning ? Colors.Warning :
                    Colors.Border, _focusedItem == e.ItemIndex ? 2 : 1
                ))
                    g.DrawPath(backgroundPen, path);
            }

            // Icon square one font height wide, two margins in from the row corner; header and
            // message start one margin to its right.
            var iconRect = new Rectangle(drawArea.X + _margin + _margin, drawArea.Y + _margin + _margin, FontHeight, FontHeight);

            // Each kind picks a bitmap by display scale. The ranges overlap at their edges and the
            // first match wins, so 1.0 draws the 16 px image and 1.25 the 20 px one; a scale of
            // zero or below, or of 1.76 and up, matches no branch and no icon is drawn. The chosen
            // bitmap is scaled into iconRect.
            switch (data.Icon)
            {
                case IconType.Information:
                    if (DisplayHelper.ScaleFactor > 0F && DisplayHelper.ScaleFactor < 1.1)
                        g.DrawImage(Resources.information16, iconRect, new Rectangle(0, 0, 16, 16), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.0 && DisplayHelper.ScaleFactor < 1.26)
                        g.DrawImage(Resources.information20, iconRect, new Rectangle(0, 0, 20, 20), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                        g.DrawImage(Resources.information24, iconRect, new Rectangle(0, 0, 24, 24), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                        g.DrawImage(Resources.information28, iconRect, new Rectangle(0, 0, 28, 28), GraphicsUnit.Pixel);
                    break;
                case IconType.Question:
                    if (DisplayHelper.ScaleFactor > 0F && DisplayHelper.ScaleFactor < 1.1)
                        g.DrawImage(Resources.question16, iconRect, new Rectangle(0, 0, 16, 16), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.0 && DisplayHelper.ScaleFactor < 1.26)
                        g.DrawImage(Resources.question20, iconRect, new Rectangle(0, 0, 20, 20), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                        g.DrawImage(Resources.question24, iconRect, new Rectangle(0, 0, 24, 24), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                        g.DrawImage(Resources.question28, iconRect, new Rectangle(0, 0, 28, 28), GraphicsUnit.Pixel);
                    break;
                case IconType.Warning:
                    if (DisplayHelper.ScaleFactor > 0F && DisplayHelper.ScaleFactor < 1.1)
                        g.DrawImage(Resources.warning16, iconRect, new Rectangle(0, 0, 16, 16), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.0 && DisplayHelper.ScaleFactor < 1.26)
                        g.DrawImage(Resources.warning20, iconRect, new Rectangle(0, 0, 20, 20), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                        g.DrawImage(Resources.warning24, iconRect, new Rectangle(0, 0, 24, 24), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                        g.DrawImage(Resources.warning28, iconRect, new Rectangle(0, 0, 28, 28), GraphicsUnit.Pixel);
                    break;
                case IconType.Error:
                    if (DisplayHelper.ScaleFactor > 0F && DisplayHelper.ScaleFactor < 1.1)
                        g.DrawImage(Resources.error16, iconRect, new Rectangle(0, 0, 16, 16), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.0 && DisplayHelper.ScaleFactor < 1.26)
                        g.DrawImage(Resources.error20, iconRect, new Rectangle(0, 0, 20, 20), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                        g.DrawImage(Resources.error24, iconRect, new Rectangle(0, 0, 24, 24), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                        g.DrawImage(Resources.error28, iconRect, new Rectangle(0, 0, 28, 28), GraphicsUnit.Pixel);
                    break;
                case IconType.Update:
                    if (DisplayHelper.ScaleFactor > 0F && DisplayHelper.ScaleFactor < 1.1)
                        g.DrawImage(Resources.updateAvailable16, iconRect, new Rectangle(0, 0, 16, 16), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.0 && DisplayHelper.ScaleFactor < 1.26)
                        g.DrawImage(Resources.updateAvailable20, iconRect, new Rectangle(0, 0, 20, 20), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                        g.DrawImage(Resources.updateAvailable24, iconRect, new Rectangle(0, 0, 24, 24), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                        g.DrawImage(Resources.updateAvailable28, iconRect, new Rectangle(0, 0, 28, 28), GraphicsUnit.Pixel);
                    break;
                case IconType.Extensions:
                    if (DisplayHelper.ScaleFactor > 0F && DisplayHelper.ScaleFactor < 1.1)
                        g.DrawImage(Resources.extensions16, iconRect, new Rectangle(0, 0, 16, 16), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.0 && DisplayHelper.ScaleFactor < 1.26)
                        g.DrawImage(Resources.extensions20, iconRect, new Rectangle(0, 0, 20, 20), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.25 && DisplayHelper.ScaleFactor < 1.51)
                        g.DrawImage(Resources.extensions24, iconRect, new Rectangle(0, 0, 24, 24), GraphicsUnit.Pixel);
                    else if (DisplayHelper.ScaleFactor > 1.5 && DisplayHelper.ScaleFactor < 1.76)
                        g.DrawImage(Resources.extensions28, iconRect, new Rectangle(0, 0, 28, 28), GraphicsUnit.Pixel);
                    break;
            }

            // Unread entries get a dot below the icon, half the icon's width across.
            if (!notification.Read)
            {
                // Example: FontHeight 16, margin 4: diameter is 4, so the ellipse starts 4 px
                // right of the icon and 4 + 16 + 4 = 24 px below its top, 8×8 in size.
                float diameter = iconRect.Width / 4.0F;
                var ellipse = new RectangleF
                (
                    iconRect.X + diameter,
                    iconRect.Y + _margin + iconRect.Height + diameter,
                    iconRect.Width - diameter - diameter,
                    iconRect.Height - diameter - diameter
                );
                // Grows the dot to 9×9 and shifts it up-left by one pixel.
                ellipse.X -= 1;
                ellipse.Y -= 1;
                ellipse.Width += 1;
                ellipse.Height += 1;

                // Colour by log level first, then green for update rows, otherwise the normal
                // button colour.
                var color = notification.LogLevel == NotificationLogLevel.Error ? Colors.Error : notification.LogLevel == NotificationLogLevel.Warning ? Colors.Warning : data.Icon == IconType.Update ? Colors.Success : Colors.ButtonNormal;
                using (var circleBrush = new SolidBrush(color))
                    g.FillEllipse(circleBrush, ellipse);
            }

            using (var foreBrush = new SolidBrush(ForeColor))
            {
                Rectangle rect;
                using (var foreBrush2 = new SolidBrush(Color.FromKnownColor(KnownColor.GrayText)))
                {
                    // Time in 24-hour HH:mm, drawn in the system grey text colour.
                    var text = notification.DateTime.ToString("HH:mm");
                    var size = TextRenderer.MeasureText(text, Font);

                    // Right-aligned one margin inside the border; its width is reused below to
                    // shorten the header line.
                    rect = new Rectangle(drawArea.X + drawArea.Width - 1 - _margin - size.Width - _margin, drawArea.Y + _margin + _margin, size.Width, FontHeight);
                    g.DrawString(text, Font, foreBrush2, rect);
                }

                using (var bold = new Font(Font, FontStyle.Bold))
                {
                    // Header width is the row minus the icon, the time and the margins around
                    // them.
                    rect = new Rectangle(iconRect.X + iconRect.Width + _margin, iconRect.Y, drawArea.Width - _margin - _margin - FontHeight - _margin - rect.Width - _margin - _margin - _margin, FontHeight);
                    // EndEllipsis keeps the header on one line, cutting long text with an
                    // ellipsis.
                    TextRenderer.DrawText(g, notification.Header, bold, rect, ForeColor, TextFormatFlags.EndEllipsis);

                    // Message height depends on what follows it: one line above a two-button row,
                    // two lines above a single link, and three lines plus a margin without
                    // buttons.
                    if (data.HasButtons)
                    {
                        if (data.Icon == IconType.Question || notification.InternalObject is Conflict)
                            rect = new Rectangle(rect.X, rect.Y + rect.Height + _margin, drawArea.Width - _margin - _margin - FontHeight - _margin - _margin - _margin, FontHeight);
                        else if ((data.Icon == IconType.Information && (notification.Header.EndsWith("файл изменен") || notification.Header.Contains(": назначена ссылка") || notification.Header.Contains(": назначено согласование"))) || data.Icon == IconType.Update || data.Icon == IconType.Extensions)
                            rect = new Rectangle(rect.X, rect.Y + rect.Height + _margin, drawArea.Width - _margin - _margin - FontHeight - _margin - _margin - _margin, FontHeight + FontHeight);
                    }
                    else
                    {
                        // Rows without buttons get the whole lower area for wrapped text.
                        rect = new Rectangle(rect.X, rect.Y + rect.Height + _margin, drawArea.Width - _margin - _margin - FontHeight - _margin - _margin - _margin, FontHeight + _margin + FontHeight + FontHeight);
                    }

                    // Question rows cut their one-line message with an ellipsis; all others wrap
                    // within their rectangle.
                    if (data.HasButtons && data.Icon == IconType.Question)
                        TextRenderer.DrawText(g, notification.Message, Font, rect, ForeColor, TextFormatFlags.EndEllipsis);
                    else
                        TextRenderer.DrawText(g, notification.Message, Font, rect, ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl);

                    if (data.HasButtons)
                    {
                        if (data.Icon == IconType.Question)
                        {
                            // Two buttons split the message width with one margin between.
                            // Example: message width 265, margin 4: each is (265 − 4) / 2 = 130
                            // wide, the second starting 134 to the right; both are two font
                            // heights tall.
                            int buttonWidth = (rect.Width - _margin) / 2;

                            var buttonRect = new Rectangle(rect.X, rect.Y + rect.Height + _margin, buttonWidth, FontHeight + FontHeight);
                            using (var path = new GraphicsPath())
                            {
                                path.AddArc(buttonRect.X, buttonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 180, 90);
                                path.AddArc(buttonRect.X + buttonRect.Width - Animation.GetButtonCornerRadius(), buttonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 270, 90);
                                path.AddArc(buttonRect.X + buttonRect.Width - Animation.GetButtonCornerRadius(), buttonRect.Y + buttonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 0, 90);
                                path.AddArc(buttonRect.X, buttonRect.Y + buttonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 90, 90);

                                // Button state comes from this row's ItemData, written by
                                // OnMouseMove and OnMouseDown; disabled overrides it.
                                using (var backgroundBrush = new SolidBrush(_isButtonsDisabled ? Colors.Border : data.Button1Pressed ? Colors.ButtonPressed : data.Button1Focused ? Colors.ButtonFocused : Colors.ButtonNormal))
                                    g.FillPath(backgroundBrush, path);
                            }

                            string buttonText = "ПОДТВЕРДИТЬ";
                            var size = TextRenderer.MeasureText(buttonText, Font);
                            using (var foreBrush2 = new SolidBrush(_isButtonsDisabled ? _disabledButtonForeColor : Color.White))
                                g.DrawString(buttonText, bold, foreBrush2, buttonRect.X + (buttonRect.Width / 2) - (size.Width / 2), buttonRect.Y + (buttonRect.Height / 2) - (size.Height / 2));

                            // The second button sits one margin after the first with the same
                            // width and height.
                            buttonRect = new Rectangle(buttonRect.X + buttonWidth + _margin, buttonRect.Y, buttonWidth, FontHeight + FontHeight);
                            using (var path = new GraphicsPath())
                            {
                                path.AddArc(buttonRect.X, buttonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 180, 90);
                                path.AddArc(buttonRect.X + buttonRect.Width - Animation.GetButtonCornerRadius(), buttonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 270, 90);
                                path.AddArc(buttonRect.X + buttonRect.Width - Animation.GetButtonCornerRadius(), buttonRect.Y + buttonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 0, 90);
                                path.AddArc(buttonRect.X, buttonRect.Y + buttonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 90, 90);
                                path.CloseFigure();

                                // Reject is filled only while pressed and enabled; its border is 2
                                // px on hover or press.
                                if (!_isButtonsDisabled && data.Button2Pressed)
                                    using (var backgroundBrush = new SolidBrush(Colors.ButtonBackground))
                                        g.FillPath(backgroundBrush, path);

                                using (var border = new Pen(_isButtonsDisabled ? Colors.Border : data.Button2Pressed ? Colors.ButtonPressed : data.Button2Focused ? Colors.ButtonFocused : Colors.ButtonNormal, !_isButtonsDisabled && (data.Button2Pressed || data.Button2Focused) ? 2 : 1))
                                    g.DrawPath(border, path);
                            }

                            buttonText = "ОТКЛОНИТЬ";
                            size = TextRenderer.MeasureText(buttonText, Font);
                            using (var foreBrush2 = new SolidBrush(_isButtonsDisabled ? Colors.Border : data.Button2Pressed ? Colors.ButtonPressed : data.Button2Focused ? Colors.ButtonFocused : Colors.ButtonNormal))
                                g.DrawString(buttonText, bold, foreBrush2, buttonRect.X + (buttonRect.Width / 2) - (size.Width / 2), buttonRect.Y + (buttonRect.Height / 2) - (size.Height / 2));
                        }
                        else if (data.Icon == IconType.Information && notification.Header.Contains(": назначена ссылка"))
                        {
                            var linkNotification = notification.InternalObject as LinkCreatedNotification;
                            if (linkNotification != null)
                            {
                                // The link line starts one margin below the two-line message and
                                // spans the message width for drawing.
                                int buttonWidth = rect.Width;
                                var buttonRect = new Rectangle(rect.X, rect.Y + rect.Height + _margin, buttonWidth, FontHeight);

                                // An expired link shows grey text instead, and OnMouseMove does
                                // not make it hoverable.
                                if (linkNotification.IsExpired)
                                {
                                    var message = "Срок действия истек";
                                    using (var foreBrush2 = new SolidBrush(Colors.Border))
                                        g.DrawString(message, Font, foreBrush2, buttonRect);
                                }
                                else
                                {
                                    var buttonText = "Просмотр";
                                    using (var bold2 = new Font(Font, FontStyle.Bold | FontStyle.Underline))
                                    {
                                        var size = TextRenderer.MeasureText(buttonText, bold2);
                                        using (var foreBrush2 = new SolidBrush(data.Button1Pressed ? Colors.ButtonPressed : data.Button1Focused ? Colors.ButtonFocused : Colors.ButtonNormal))
                                            g.DrawString(buttonText, bold2, foreBrush2, buttonRect);
                                    }
                                }
                            }
                        }
                        else if (data.Icon == IconType.Information && (notification.Header.EndsWith("файл изменен") || notification.Header.Contains(": назначено согласование")))
                        {
                            // File-changed and agreement rows draw the same view link, sharing
                            // Button1 state.
                            int buttonWidth = rect.Width;
                            var buttonRect = new Rectangle(rect.X, rect.Y + rect.Height + _margin, buttonWidth, FontHeight);

                            var buttonText = "Просмотр";
                            using (var bold2 = new Font(Font, FontStyle.Bold | FontStyle.Underline))
                            {
                                var size = TextRenderer.MeasureText(buttonText, bold2);
                                using (var foreBrush2 = new SolidBrush(data.Button1Pressed ? Colors.ButtonPressed : data.Button1Focused ? Colors.ButtonFocused : Colors.ButtonNormal))
                                    g.DrawString(buttonText, bold2, foreBrush2, buttonRect);
                            }
                        }
                        else if (notification.InternalObject is Conflict conflict)
                        {
                            // Conflict rows lay out two buttons like question rows, in warning
                            // colours: save filled, cancel outlined.
                            int buttonWidth = (rect.Width - _margin) / 2;

                            var buttonRect = new Rectangle(rect.X, rect.Y + rect.Height + _margin, buttonWidth, FontHeight + FontHeight);
                            using (var path = new GraphicsPath())
                            {
                                path.AddArc(buttonRect.X, buttonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 180, 90);
                                path.AddArc(buttonRect.X + buttonRect.Width - Animation.GetButtonCornerRadius(), buttonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 270, 90);
                                path.AddArc(buttonRect.X + buttonRect.Width - Animation.GetButtonCornerRadius(), buttonRect.Y + buttonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 0, 90);
                                path.AddArc(buttonRect.X, buttonRect.Y + buttonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 90, 90);

                                // Save fill: disabled, then pressed, then hovered, then normal
                                // warning colour.
                                using (var backgroundBrush = new SolidBrush(_isButtonsDisabled ? Colors.Border : data.Button1Pressed ? Colors.WarningPressed : data.Button1Focused ? Colors.WarningFocused : Colors.Warning))
                                    g.FillPath(backgroundBrush, path);
                            }

                            string buttonText = "СОХРАНИТЬ";
                            var size = TextRenderer.MeasureText(buttonText, Font);
                            using (var foreBrush2 = new SolidBrush(_isButtonsDisabled ? _disabledButtonForeColor : Color.White))
                                g.DrawString(buttonText, bold, foreBrush2, buttonRect.X + (buttonRect.Width / 2) - (size.Width / 2), buttonRect.Y + (buttonRect.Height / 2) - (size.Height / 2));

                            buttonRect = new Rectangle(buttonRect.X + buttonWidth + _margin, buttonRect.Y, buttonWidth, FontHeight + FontHeight);
                            using (var path = new GraphicsPath())
                            {
                                path.AddArc(buttonRect.X, buttonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 180, 90);
                                path.AddArc(buttonRect.X + buttonRect.Width - Animation.GetButtonCornerRadius(), buttonRect.Y, Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 270, 90);
                                path.AddArc(buttonRect.X + buttonRect.Width - Animation.GetButtonCornerRadius(), buttonRect.Y + buttonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 0, 90);
                                path.AddArc(buttonRect.X, buttonRect.Y + buttonRect.Height - Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), Animation.GetButtonCornerRadius(), 90, 90);
                                path.CloseFigure();

                                if (!_isButtonsDisabled && data.Button2Pressed)
                                    using (var backgroundBrush = new SolidBrush(Colors.WarningBackground))
                                        g.FillPath(backgroundBrush, path);

                                using (var border = new Pen(_isButtonsDisabled ? Colors.Border : data.Button2Pressed ? Colors.WarningPressed : data.Button2Focused ? Colors.WarningFocused : Colors.Warning, !_isButtonsDisabled && (data.Button2Pressed || data.Button2Focused) ? 2 : 1))
                                    g.DrawPath(border, path);
                            }

                            buttonText = "ОТМЕНИТЬ";
                            size = TextRenderer.MeasureText(buttonText, Font);
                            using (var foreBrush2 = new SolidBrush(_isButtonsDisabled ? Colors.Border : data.Button2Pressed ? Colors.WarningPressed : data.Button2Focused ? Colors.WarningFocused : Colors.Warning))
                                g.DrawString(buttonText, bold, foreBrush2, buttonRect.X + (buttonRect.Width / 2) - (size.Width / 2), buttonRect.Y + (buttonRect.Height / 2) - (size.Height / 2));
                        }
                        else if (data.Icon == IconType.Update)
                        {
                            // The download link takes success colours and greys out while
                            // disabled.
                            int buttonWidth = rect.Width;
                            var buttonRect = new Rectangle(rect.X, rect.Y + rect.Height + _margin, buttonWidth, FontHeight);

                            var buttonText = "Загрузить";
                            using (var bold2 = new Font(Font, FontStyle.Bold | FontStyle.Underline))
                            {
                                var size = TextRenderer.MeasureText(buttonText, bold2);
                                using (var foreBrush2 = new SolidBrush(_isButtonsDisabled ? Colors.Border : data.Button1Pressed ? Colors.SuccessPressed : data.Button1Focused ? Colors.SuccessFocused : Colors.Success))
                                    g.DrawString(buttonText, bold2, foreBrush2, buttonRect);
                            }
                        }
                        else if (data.Icon == IconType.Extensions)
                        {
                            // The install link uses normal button colours and ignores the disabled
                            // state.
                            int buttonWidth = rect.Width;
                            var buttonRect = new Rectangle(rect.X, rect.Y + rect.Height + _margin, buttonWidth, FontHeight);

                            var buttonText = "Установить";
                            using (var bold2 = new Font(Font, FontStyle.Bold | FontStyle.Underline))
                            {
                                var size = TextRenderer.MeasureText(buttonText, bold2);
                                using (var foreBrush2 = new SolidBrush(data.Button1Pressed ? Colors.ButtonPressed : data.Button1Focused ? Colors.ButtonFocused : Colors.ButtonNormal))
                                    g.DrawString(buttonText, bold2, foreBrush2, buttonRect);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tracks which button the pointer is over and sets the cursor, repainting only when a
        /// hover state changes. In list mode it also moves row focus and marks a hovered
        /// notification read.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_isSingleNotificationMode)
            {
                // Assumed over the background until a button test below says otherwise; kinds with
                // no active button leave it true, so any click returns to the list.
                _isMouseOverBackButton = true;

                var notification = _items[_selectedItem];
                var data = _itemData[notification.Id];
                // Without buttons the cursor is set back to the arrow and the handler returns
                // early.
                if (!data.HasButtons)
                {
                    Cursor.Current = Cursors.Default;
                    return;
                }

                // Two-button kinds test both rectangles set up by OnPaint.
                if (data.Icon == IconType.Question || notification.InternalObject is Conflict)
                {
                    bool isMouseOverLeftButton = _isMouseOverLeftButton;
                    _isMouseOverLeftButton = _leftButtonRect.Contains(e.Location);
                    bool isMouseOverRightButton = _isMouseOverRightButton;
                    _isMouseOverRightButton = _rightButtonRect.Contains(e.Location);
                    // Over neither button counts as the background, so a release there closes the
                    // detail view.
                    _isMouseOverBackButton = !_isMouseOverLeftButton && !_isMouseOverRightButton;
                    // Repaints only when a hover flag actually changed, not on every move.
                    if (isMouseOverLeftButton != _isMouseOverLeftButton || isMouseOverRightButton != _isMouseOverRightButton)
                        Invalidate();
                }
                else if ((data.Icon == IconType.Information && (notification.Header.EndsWith("файл изменен") ||
                    (notification.Header.Contains(": назначена ссылка") && notification.InternalObject is LinkCreatedNotification linkNotification && !linkNotification.IsExpired) ||
                    notification.Header.Contains(": назначено согласование"))) || data.Icon == IconType.Update || data.Icon == IconType.Extensions)
                {
                    // Link hover applies to file-changed, agreement, update, extensions and
                    // unexpired link notifications; an expired link leaves the back flag true.
                    bool isMouseOverSingleButton = _isMouseOverSingleButton;
                    _isMouseOverSingleButton = _singleButtonRect.Contains(e.Location);
                    _isMouseOverBackButton = !_isMouseOverSingleButton;

                    // The hand cursor appears over the link unless it is the download link while
                    // buttons are disabled.
                    if (_isMouseOverSingleButton && (data.Icon != IconType.Update || !_isButtonsDisabled))
                        Cursor.Current = Cursors.Hand;
                    if (isMouseOverSingleButton != _isMouseOverSingleButton)
                        Invalidate();
                }
            }
            else
            {
                // List mode: finds the placeholder row under the pointer.
                var item = GetItemAt(e.Location.X, e.Location.Y);
                if (item == null)
                {
                    // Leaving all rows clears focus and redraws the old row only if it still
                    // exists, since Remove may have shortened the list.
                    if (_focusedItem >= 0)
                    {
                        int oldFocusedItem = _focusedItem;
                        _focusedItem = -1;
                        if (oldFocusedItem < Items.Count)
                            RedrawItems(oldFocusedItem, oldFocusedItem, false);
                    }

                    // Resets the cursor only when it differs, avoiding a cursor change on every
                    // move.
                    if (Cursor.Current != Cursors.Default)
                        Cursor.Current = Cursors.Default;
                    return;
                }

                // The placeholder index equals the position in _items.
                int itemIndex = Items.IndexOf(item);
                var notification = _items[itemIndex];
                var data = _itemData[notification.Id];
                // On entering a new row, the old row is redrawn without focus and the new one with
                // it.
                if (_focusedItem != itemIndex)
                {
                    int oldFocusedItem = _focusedItem;
                    _focusedItem = itemIndex;
                    if (oldFocusedItem >= 0)
                        RedrawItems(oldFocusedItem, oldFocusedItem, false);
                    // Hovering is what marks an entry read; the tray icon may then return to
                    // default.
                    if (!notification.Read)
                    {
                        notification.Read = true;
                        UpdateNotifyIcon();
                    }

                    RedrawItems(_focusedItem, _focusedItem, false);
                }

                // Rows without buttons keep the arrow cursor and need no hit testing.
                if (!data.HasButtons)
                {
                    if (Cursor.Current != Cursors.Default)
                        Cursor.Current = Cursors.Default;
                    return;
                }

                var itemRect = GetItemRect(itemIndex);
                // Rebuilds the two button rectangles from the row rectangle with the same
                // arithmetic as OnDrawItem. Example: margin 4, FontHeight 15, row 300 wide at 0,0:
                // X = 8 + 15 + 4 = 27, Y = 8 + 15 + 4 + 15 + 4 = 46, width (300 − 8 − 15 − 16) / 2
                // = 130, height 30; the second rectangle is the first moved right by 134.
                if (data.Icon == IconType.Question || notification.InternalObject is Conflict)
                {
                    // Previous states are kept to decide whether a redraw is needed.
                    bool focused1 = data.Button1Focused;
                    bool focused2 = data.Button2Focused;
                    data.Button1Focused = false;
                    data.Button2Focused = false;

                    var button1Rect = new Rectangle(itemRect.X + _margin + _margin + FontHeight + _margin, itemRect.Y + _margin + _margin + FontHeight + _margin + FontHeight + _margin, (itemRect.Width - _margin - _margin - FontHeight - _margin - _margin - _margin - _margin) / 2, FontHeight + FontHeight);
                    data.Button1Focused = button1Rect.Contains(e.Location);

                    // Offsets the same rectangle by its width plus one margin to test the second
                    // button.
                    button1Rect.Offset(_margin + button1Rect.Width, 0);
                    data.Button2Focused = button1Rect.Contains(e.Location);

                    // Redraws just this row, and only when either button's hover changed.
                    if (focused1 != data.Button1Focused || focused2 != data.Button2Focused)
                        RedrawItems(itemIndex, itemIndex, false);
                }
                else if ((data.Icon == IconType.Information && (notification.Header.EndsWith("файл изменен") ||
                    (notification.Header.Contains(": назначена ссылка") && notification.InternalObject is LinkCreatedNotification linkNotification && !linkNotification.IsExpired) ||
                    notification.Header.Contains(": назначено согласование"))) || data.Icon == IconType.Update || data.Icon == IconType.Extensions)
                {
                    // Single-link kinds test one rectangle below the two-line message.
                    bool focused = data.Button1Focused;
                    data.Button1Focused = false;

                    Rectangle button1Rect;
                    using (var bold = new Font(Font, FontStyle.Bold | FontStyle.Underline))
                    {
                        // Y skips the header, one margin, the two-line message and a margin; the
                        // width is that of "Установить" in bold underline for every single-link
                        // kind.
                        button1Rect = new Rectangle(itemRect.X + _margin + _margin + FontHeight + _margin, itemRect.Y + _margin + _margin + FontHeight + _margin + FontHeight + FontHeight + _margin, TextRenderer.MeasureText("Установить", bold).Width, FontHeight);
                    }

                    data.Button1Focused = button1Rect.Contains(e.Location);
                    // Sets the hand cursor unless this is the download link while disabled.
                    if (data.Button1Focused && Cursor.Current != Cursors.Hand)
                        if (data.Icon != IconType.Update || !_isButtonsDisabled)
                            Cursor.Current = Cursors.Hand;

                    if (focused != data.Button1Focused)
                        RedrawItems(itemIndex, itemIndex, false);
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Only the left mouse button counts; other buttons return before the base handler. A press
        /// records which button is under the pointer, taken from the hover flags, so OnMouseUp can
        /// tell a button click from a click on the row.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            if (_isSingleNotificationMode)
            {
                // Detail mode reads the open entry; without buttons there is nothing to press.
                var notification = _items[_selectedItem];
                var data = _itemData[notification.Id];
                if (!data.HasButtons)
                    return;

                // Each press flag becomes the current hover flag, so pressing outside every button
                // clears all three.
                bool isLeftButtonPressed = _isLeftButtonPressed;
                _isLeftButtonPressed = _isMouseOverLeftButton;
                bool isRigthButtonPressed = _isRightButtonPressed;
                _isRightButtonPressed = _isMouseOverRightButton;
                bool isSingleButtonPressed = _isSingleButtonPressed;
                _isSingleButtonPressed = _isMouseOverSingleButton;

                // Repaints only if any press flag changed.
                if (isLeftButtonPressed != _isLeftButtonPressed || isRigthButtonPressed != _isRightButtonPressed || isSingleButtonPressed != _isSingleButtonPressed)
                    Invalidate();
            }
            else
            {
                // List mode: a press outside every row changes nothing.
                var item = GetItemAt(e.Location.X, e.Location.Y);
                if (item == null)
                    return;

                var itemIndex = Items.IndexOf(item);
                var notification = _items[itemIndex];
                var data = _itemData[notification.Id];
                // Rows without buttons keep no press state; OnMouseUp still opens them.
                if (!data.HasButtons)
                    return;

                // Old values decide whether the row needs redrawing.
                bool button1Pressed = data.Button1Pressed;
                bool button2Pressed = data.Button2Pressed;
                data.Button1Pressed = false;
                data.Button2Pressed = false;
                // Pressed follows focused, so only a button under the pointer becomes pressed.
                data.Button1Pressed = data.Button1Focused;
                data.Button2Pressed = data.Button2Focused;

                if (button1Pressed != data.Button1Pressed || button2Pressed != data.Button2Pressed)
                    RedrawItems(itemIndex, itemIndex, false);
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Carries out the action chosen at press time. In detail mode a release over the
        /// background closes the view; in list mode a release on a row outside its buttons opens
        /// that row in detail mode.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Only the left mouse button counts; other buttons return before the base handler.
            if (e.Button != MouseButtons.Left)
                return;

            if (_isSingleNotificationMode)
            {
                // The back flag is checked first, so a release outside every button never triggers
                // an action.
                if (_isMouseOverBackButton)
                {
                    BackToNotificationsList();
                    return;
                }

                // Dispatch repeats the header and object tests of the drawing code. Only the view,
                // link, agreement and install actions return to the list afterwards; confirm,
                // reject, save, cancel and download leave the detail view open.
                var data = _itemData[_selectedNotification.Id];
                if (data.HasButtons)
                {
                    if (data.Icon == IconType.Question)
                    {
                        if (!_isButtonsDisabled && _isLeftButtonPressed)
                        {
                            // Nothing happens unless the attached object is a CancelEditRequest.
                            var cancelEditRequest = _selectedNotification.InternalObject as CancelEditRequest;
                            if (cancelEditRequest != null)
                                ПодтвердитьКлоневаниеПравРедакторов(_selectedNotification, cancelEditRequest);
                        }
                        else if (!_isButtonsDisabled && _isRightButtonPressed)
                        {
                            var cancelEditRequest = _selectedNotification.InternalObject as CancelEditRequest;
                            if (cancelEditRequest != null)
                                ОтклонитьКлоневаниеПравРедакторов(_selectedNotification, cancelEditRequest);
                        }
                    }
                    else if (data.Icon == IconType.Information && _selectedNotification.Header.EndsWith("файл изменен"))
                    {
                        // View actions ignore the disabled state.
                        if (_isSingleButtonPressed)
                        {
                            var fileChangedNotification = _selectedNotification.InternalObject as FileChangedNotification;
                            if (fileChangedNotification != null)
                                ShowFile(fileChangedNotification);
                            // Returns to the list even when the attached object is not a
                            // FileChangedNotification.
                            BackToNotificationsList();
                        }
                    }
                    else if (data.Icon == IconType.Information && _selectedNotification.Header.Contains(": назначена ссылка"))
                    {
                        if (_isSingleButtonPressed)
                        {
                            var linkNotification = _selectedNotification.InternalObject as LinkCreatedNotification;
                            if (linkNotification != null)
                            {
                                // Expired links still close the detail view but open nothing.
                                if (!linkNotification.IsExpired)
                                    ShowLink(linkNotification);
                            }
                            BackToNotificationsList();
                        }
                    }
                    else if (data.Icon == IconType.Information && _selectedNotification.Header.Contains(": назначено согласование"))
                    {
                        if (_isSingleButtonPressed)
                        {
                            var agreementNotification = _selectedNotification.InternalObject as AgreementCreatedNotification;
                            if (agreementNotification != null)
                                ShowAgreement(agreementNotification);
                            BackToNotificationsList();
                        }
                    }
                    else if (_selectedNotification.InternalObject is Conflict conflict)
                    {
                        // Save wins over cancel when both press flags are set, as the left check
                        // comes first.
                        if (!_isButtonsDisabled && _isLeftButtonPressed)
                            СохранитьМоиИзменения(conflict, _selectedNotification);
                        else if (!_isButtonsDisabled && _isRightButtonPressed)
                            ОтменитьМоиИзменения(conflict, _selectedNotification);
                    }
                    else if (data.Icon == IconType.Update)
                    {
                        // Download only while enabled; the view stays open.
                        if (!_isButtonsDisabled && _isSingleButtonPressed)
                        {
                            DownloadUpdateClick?.Invoke();
                        }
                    }
                    else if (data.Icon == IconType.Extensions)
                    {
                        // Install starts the setup in the background and returns to the list at
                        // once.
                        if (_isSingleButtonPressed)
                        {
                            УстановитьРасширенияПроводника(_selectedNotification.Id);
                            BackToNotificationsList();
                        }
                    }
                }
            }
            else
            {
                // List mode: the release is handled on the row under the pointer, which may differ
                // from the one pressed.
                var item = GetItemAt(e.Location.X, e.Location.Y);
                if (item != null)
                {
                    var itemIndex = Items.IndexOf(item);
                    var notification = _items[itemIndex];
                    var data = _itemData[notification.Id];
                    // Rows without buttons open in detail mode on any release.
                    if (data.HasButtons)
                    {
                        // Question rows: a pressed button runs its action; a release outside both
                        // buttons opens the row.
                        if (data.Icon == IconType.Question)
                        {
                            if (!_isButtonsDisabled && data.Button1Pressed)
                            {
                                var cancelEditRequest = notification.InternalObject as CancelEditRequest;
                                if (cancelEditRequest != null)
                                    ПодтвердитьКлоневаниеПравРедакторов(notification, cancelEditRequest);
                            }
                            else if (!_isButtonsDisabled && data.Button2Pressed)
                            {
                                var cancelEditRequest = notification.InternalObject as CancelEditRequest;
                                if (cancelEditRequest != null)
                                    ОтклонитьКлоневаниеПравРедакторов(notification, cancelEditRequest);
                            }
                            else if (!data.Button1Focused && !data.Button2Focused)
                            {
                                // Returns early, so the press reset, the repaint and the base
                                // handler below are skipped; the switch to detail mode has already
                                // requested a repaint.
                                НекнопочныйКликПолеУведомления(itemIndex, notification);
                                return;
                            }
                        }
                        else if (data.Icon == IconType.Information && notification.Header.EndsWith("файл изменен"))
                        {
                            // A pressed view link opens the file; a release beside the link opens
                            // the row in detail mode.
                            if (data.Button1Pressed)
                            {
                                var fileChangedNotification = notification.InternalObject as FileChangedNotification;
                                if (fileChangedNotification != null)
                                    ShowFile(fileChangedNotification);
                            }
                            else if (!data.Button1Focused)
                            {
                                НекнопочныйКликПолеУведомления(itemIndex, notification);
                                return;
                            }
                        }
                        else if (data.Icon == IconType.Information && notification.Header.Contains(": назначена ссылка"))
                        {
                            if (data.Button1Pressed)
                            {
                                var linkNotification = notification.InternalObject as LinkCreatedNotification;
                                if (linkNotification != null)
                                {
                                    if (!linkNotification.IsExpired)
                                        ShowLink(linkNotification);
                                }
                            }
                            else if (!data.Button1Focused)
                            {
                                НекнопочныйКликПолеУведомления(itemIndex, notification);
                                return;
                            }
                        }
                        else if (data.Icon == IconType.Information && notification.Header.Contains(": назначено согласование"))
                        {
                            if (data.Button1Pressed)
                            {
                                var agreementNotification = notification.InternalObject as AgreementCreatedNotification;
                                if (agreementNotification != null)
                                    ShowAgreement(agreementNotification);
                            }
                            else if (!data.Button1Focused)
                            {
                                НекнопочныйКликПолеУведомления(itemIndex, notification);
                                return;
                            }
                        }
                        else if (notification.InternalObject is Conflict conflict)
                        {
                            // Unlike the view kinds, conflict, update and extensions rows fall
                            // through to the reset below after opening the detail view.
                            if (!_isButtonsDisabled && data.Button1Pressed)
                                СохранитьМоиИзменения(conflict, notification);
                            else if (!_isButtonsDisabled && data.Button2Pressed)
                                ОтменитьМоиИзменения(conflict, notification);
                            else if (!data.Button1Focused && !data.Button2Focused)
                                НекнопочныйКликПолеУведомления(itemIndex, notification);
                        }
                        else if (data.Icon == IconType.Update)
                        {
                            // Download only while enabled; a release beside the link opens the
                            // row.
                            if (!_isButtonsDisabled && data.Button1Pressed)
                            {
                                DownloadUpdateClick?.Invoke();
                            }
                            else if (!data.Button1Focused)
                            {
                                НекнопочныйКликПолеУведомления(itemIndex, notification);
                            }
                        }
                        else if (data.Icon == IconType.Extensions)
                        {
                            if (data.Button1Pressed)
                            {
                                УстановитьРасширенияПроводника(notification.Id);
                            }
                            else if (!data.Button1Focused)
                            {
                                НекнопочныйКликПолеУведомления(itemIndex, notification);
                            }
                        }
                    }
                    else
                    {
                        // Rows without buttons open in detail mode.
                        НекнопочныйКликПолеУведомления(itemIndex, notification);
                    }
                }

                // Clears press state on every row, keeping hover flags so the row under the
                // pointer still shows as focused.
                foreach (var d in _itemData.Values)
                    d.ResetButtons();

                // One full repaint covers every row whose press state was just cleared.
                Invalidate();
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Drops row focus and every detail-mode hover flag, repainting the whole control once if
        /// any changed. Press flags and per-row hover state in ItemData are left as they are.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            bool invalidate = false;

            // Compares old and new focus so an already unfocused control does not repaint.
            int focusedItem = _focusedItem;
            _focusedItem = -1;
            invalidate |= focusedItem != _focusedItem;

            bool isMouseOverBackButton = _isMouseOverBackButton;
            _isMouseOverBackButton = false;
            bool isMouseOverLeftButton = _isMouseOverLeftButton;
            _isMouseOverLeftButton = false;
            bool isMouseOverRightButton = _isMouseOverRightButton;
            _isMouseOverRightButton = false;
            bool isMouseOverSingleButton = _isMouseOverSingleButton;
            _isMouseOverSingleButton = false;
            // Any hover flag that was set counts as a change.
            invalidate |= isMouseOverBackButton != _isMouseOverBackButton || isMouseOverLeftButton != _isMouseOverLeftButton || isMouseOverRightButton != _isMouseOverRightButton || isMouseOverSingleButton != _isMouseOverSingleButton;

            if (invalidate)
                Invalidate();

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Switches to detail mode for the clicked entry, but only while the list view has a
        /// selected item; with nothing selected the click does nothing. Clearing the placeholders
        /// hides the rows and turning UserPaint on hands all drawing to OnPaint, while _items and
        /// _itemData stay intact.
        /// </summary>
        void НекнопочныйКликПолеУведомления(int idx, Notification n)
        {
            // Already in detail mode, a second switch is ignored.
            if (_isSingleNotificationMode)
                return;

            _isSingleNotificationMode = SelectedIndices.Count > 0;
            if (_isSingleNotificationMode)
            {
                _selectedItem = idx;
                _selectedNotification = n;
                // Rows are removed from the native list only; Insert and Remove keep _items in
                // step meanwhile.
                Items.Clear();
                SetStyle(ControlStyles.UserPaint, _isSingleNotificationMode);
                Invalidate();
            }
        }

        /// <summary>
        /// Leaves detail mode: deselects, rebuilds one placeholder per entry in _items, and scrolls
        /// back to the entry that was open if it still exists. _selectedNotification must be read
        /// before it is cleared at the end.
        /// </summary>
        void BackToNotificationsList()
        {
            // Clears the native selection so the next row click starts from no selection.
            if (SelectedItems.Count > 0)
                SelectedItems[0].Selected = false;

            // Rebuilt from _items, which may have gained entries while the detail view was open.
            Items.Clear();
            for (int i = 0; i < _items.Count; i++)
                Items.Add("dummy");

            var notifyByRemoved = _items.FirstOrDefault(i => i.Id == _selectedNotification.Id); // Случай, когда пришло уведомление, удаляющее _selectedNotification.
            if (notifyByRemoved != null)
            {
                var index = _items.IndexOf(notifyByRemoved);
                // Items was just rebuilt from _items, so the same index is valid in both.
                Items[index].EnsureVisible();
            }

            // Every detail-mode flag is cleared so nothing carries over to the next detail view.
            _isSingleNotificationMode = false;

            _isMouseOverBackButton = false;
            _isMouseOverLeftButton = false;
            _isMouseOverRightButton = false;
            _isMouseOverSingleButton = false;
            _isLeftButtonPressed = false;
            _isRightButtonPressed = false;
            _isSingleButtonPressed = false;
            _selectedItem = -1;
            _selectedNotification = null;
            // UserPaint follows the now false mode flag, handing drawing back to the native list
            // and OnDrawItem.
            SetStyle(ControlStyles.UserPaint, _isSingleNotificationMode);
            Invalidate();
        }

        /// <summary>
        /// Sends the approve command through MediatR with the notification's server and project.
        /// Only a true result goes on to remove the toast tagged with the request's FileGuid and,
        /// if buttons are not disabled at that moment, the notification itself.
        /// </summary>
        void ПодтвердитьКлоневаниеПравРедакторов(Notification notification, CancelEditRequest request)
        {
            // Services are resolved from the application-wide provider on each call.
            var mediator = IServiceProviderExtension.GetService<IMediator>(Program.ServiceProvider);
            var task = mediator.Send(new CancelEditRequestApproveCommand(notification.Server, notification.ProjectGuid, request));
            task.ConfigureAwait(false);
            // The continuation is not posted back to the UI thread here; it touches only services
            // and the toast history.
            task.ContinueWith(task =>
            {
                if (!task.Result)
                    return;

                // Toasts are removed by tag, here the request's FileGuid.
                ToastNotificationManagerCompat.History.Remove(request.FileGuid);

                if (!_isButtonsDisabled)
                    IServiceProviderExtension.GetService<NotificationService>(Program.ServiceProvider).Remove(notification.Id);
            });
        }

        /// <summary>
        /// Same flow as the approve path, with the reject command, which takes no project.
        /// </summary>
        void ОтклонитьКлоневаниеПравРедакторов(Notification notification, CancelEditRequest request)
        {
            var mediator = IServiceProviderExtension.GetService<IMediator>(Program.ServiceProvider);
            var task = mediator.Send(new CancelEditRequestRejectCommand(notification.Server, request));
            task.ConfigureAwait(false);
            task.ContinueWith(task =>
            {
                if (!task.Result)
                    return;

                ToastNotificationManagerCompat.History.Remove(request.FileGuid);

                if (!_isButtonsDisabled)
                    IServiceProviderExtension.GetService<NotificationService>(Program.ServiceProvider).Remove(notification.Id);
            });
        }

        /// <summary>
        /// Opens the file by virtual path on the thread pool, logs any failure, and removes the
        /// toast tagged with the notification's Guid whether or not opening worked. Internal and
        /// static, it needs no list instance.
        /// </summary>
        internal static void ShowFile(FileChangedNotification notification)
        {
            var task = Task.Run(() =>
            {
                var fileManager = IServiceProviderExtension.GetService<FileManager>(Program.ServiceProvider);
                fileManager.OpenFile(notification.VirtualPath);
            });
            task.ConfigureAwait(false);
            // Runs after the open finishes or fails; the failure is only logged, not shown.
            task.ContinueWith(task =>
            {
                if (task.Exception != null)
                {
                    var logger = IServiceProviderExtension.GetService<LoggerFactory>(Program.ServiceProvider).Create(nameof(CustomListViewForNotifications));
                    logger.Error(task.Exception, "Не удалось показать файл");
                }

                ToastNotificationManagerCompat.History.Remove(notification.Guid);
            });
        }

        /// <summary>
        /// If the path exists in the current folder it starts "explorer" with it, otherwise
        /// FileManager opens and selects it. Failures are logged, and the toast is removed in both
        /// cases.
        /// </summary>
        internal static void ShowLink(LinkCreatedNotification notification)
        {
            // The path is read on the calling thread before the work moves to the pool.
            var linkPath = notification.VirtualPath;
            var task = Task.Run(() =>
            {
                var driveItemManager = IServiceProviderExtension.GetService<DriveItemsManager>(Program.ServiceProvider);
                var fileManager = IServiceProviderExtension.GetService<FileManager>(Program.ServiceProvider);
                if (driveItemManager.IsObjectExistsInCurrentFolder(linkPath))
                    fileManager.StartProcess("explorer", linkPath);
                else
                    fileManager.OpenAndSelect(linkPath);
            });
            task.ConfigureAwait(false);
            task.ContinueWith(task =>
            {
                if (task.Exception != null)
                {
                    var logger = IServiceProviderExtension.GetService<LoggerFactory>(Program.ServiceProvider).Create(nameof(CustomListViewForNotifications));
                    logger.Error(task.Exception, "Не удалось показать ссылку");
                }

                ToastNotificationManagerCompat.History.Remove(notification.Guid);
            });
        }

        /// <summary>
        /// Same steps as ShowLink, including its log message, for an agreement's virtual path.
        /// </summary>
        internal static void ShowAgreement(AgreementCreatedNotification notification)
        {
            var linkPath = notification.VirtualPath;
            var task = Task.Run(() =>
            {
                var driveItemManager = IServiceProviderExtension.GetService<DriveItemsManager>(Program.ServiceProvider);
                var fileManager = IServiceProviderExtension.GetService<FileManager>(Program.ServiceProvider);
                if (driveItemManager.IsObjectExistsInCurrentFolder(linkPath))
                    fileManager.StartProcess("explorer", linkPath);
                else
                    fileManager.OpenAndSelect(linkPath);
            });
            task.ConfigureAwait(false);
            task.ContinueWith(task =>
            {
                if (task.Exception != null)
                {
                    var logger = IServiceProviderExtension.GetService<LoggerFactory>(Program.ServiceProvider).Create(nameof(CustomListViewForNotifications));
                    logger.Error(task.Exception, "Не удалось показать ссылку");
                }

                ToastNotificationManagerCompat.History.Remove(notification.Guid);
            });
        }

        /// <summary>
        /// Runs the conflict's Solve task. On failure it goes back to the UI thread, logs and shows
        /// a warning box, and the notification stays; on success the notification is removed.
        /// </summary>
        void СохранитьМоиИзменения(Conflict conflict, Notification n)
        {
            var task = conflict.Solve();
            task.ConfigureAwait(false);
            task.ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    // The message box must be shown on the UI thread, so the failure branch is
                    // marshalled there.
                    this.InvokeIfRequired(() =>
                    {
                        var s = "Не удалось разрешить конфликт с файлом " + conflict.VirtualPath;

                        var mainForm = FindForm() as MainForm;
                        if (mainForm != null)
                        {
                            // Blocks the main form's fade-out while the modal message is shown and
                            // releases it afterwards; logging happens only when the main form is
                            // found.
                            mainForm.IsBlockFadeOut = true;

                            var logger = IServiceProviderExtension.GetService<LoggerFactory>(Program.ServiceProvider).Create(nameof(CustomListViewForNotifications));
                            logger.Error(task.Exception, s);
                        }

                        InteractionHelper.ShowExclamation(s, "Внимание");

                        if (mainForm != null)
                            mainForm.IsBlockFadeOut = false;
                    });
                }
                else
                {
                    // Success removes the entry through NotificationService, not from this list
                    // directly.
                    IServiceProviderExtension.GetService<NotificationService>(Program.ServiceProvider).Remove(n.Id);
                }
            });
        }

        /// <summary>
        /// Discards synchronously on the calling thread, then removes the notification; any
        /// exception from Discard propagates to the caller, here the mouse handler.
        /// </summary>
        internal static void ОтменитьМоиИзменения(Conflict conflict, Notification n)
        {
            conflict.Discard();

            IServiceProviderExtension.GetService<NotificationService>(Program.ServiceProvider).Remove(n.Id);
        }

        /// <summary>
        /// Runs the extensions setup on the thread pool. A Win32Exception whose message says the
        /// user cancelled, checked in Russian and English, is ignored; any other failure posts a
        /// new warning notification, and success removes the prompting notification by Id.
        /// </summary>
        internal static void УстановитьРасширенияПроводника(int notificationId)
        {
            var task = Task.Run(() =>
            {
                ExtensionsHelper.RunExtensionsSetup();
            });
            task.ConfigureAwait(false);
            task.ContinueWith(t =>
            {
                if (t.IsFaulted || t.Exception != null)
                {
                    // Unwraps the AggregateException to the setup's own exception when there is
                    // one.
                    var ex = t.Exception.InnerException ?? t.Exception;
                    if (ex is System.ComponentModel.Win32Exception && (ex.Message.Contains("Операция была отменена пользователем") || ex.Message.Contains("The operation was canceled by the user")))
                        return;

                    // The failure is reported as a new informational warning rather than by
                    // changing the original prompt, which stays in the list.
                    IServiceProviderExtension.GetService<NotificationService>(Program.ServiceProvider).Put
                        (
                            NotificationType.Informational,
                            NotificationLogLevel.Warning,
                            DefaultSettings.ServerUrl,
                            "Внимание",
                            "Не удалось установить/обновить расширения Проводника",
                            null,
                            null,
                            true
                        );
                }
                else
                    IServiceProviderExtension.GetService<NotificationService>(Program.ServiceProvider).Remove(notificationId);
            });
        }

        /// <summary>
        /// Besides choosing the bitmap, drawing and click dispatch branch on it: Question rows get
        /// the confirm and reject pair, Update and Extensions a single link, and Information rows
        /// use header text to decide.
        /// </summary>
        enum IconType
        {
            Information,
            Question,
            Warning,
            Error,
            Update,
            Extensions
        }

        /// <summary>
        /// Per-notification list-mode state. Button1 is the left or only button and Button2 the
        /// right one; Focused flags are written by OnMouseMove, Pressed flags by OnMouseDown, and
        /// ResetButtons clears the Pressed flags after each release.
        /// </summary>
        class ItemData
        {
            /// <summary>
            /// Computed in Add and Insert from margins and font height; rows are painted at the
            /// fixed height set by the image list.
            /// </summary>
            public int ItemHeight { get; set; }
            public IconType Icon { get; set; }
            public bool HasButtons { get; set; }
            public bool Button1Focused { get; set; }
            public bool Button2Focused { get; set; }
            public bool Button1Pressed { get; set; }
            public bool Button2Pressed { get; set; }

            /// <summary>
            /// Leaves Focused flags alone, so hover survives a click.
            /// </summary>
            public void ResetButtons()
            {
                Button1Pressed = false;
                Button2Pressed = false;
            }
        }

    }

}
