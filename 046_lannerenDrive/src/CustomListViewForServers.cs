/*
 * Lists servers as owner-drawn, single-select cards, each with a round avatar, an optional status
 * dot, the server name and the login. ServerView entries in _items pair by index with placeholder
 * rows in Items, which the ListView uses for layout and hit-testing while OnDrawItem reads the
 * data from _items. Selection is the native ListView one; the control itself only tracks the
 * hovered row to thicken its border.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace lanneren.Drive
{
    public class CustomListViewForServers : ListView
    {
        #region Fields

        /// <summary>
        /// One third of the notification corner radius, truncated by integer division; every inset
        /// and the row height derive from it.
        /// </summary>
        private readonly int _margin;
        private List<ServerView> _items;
        private int _focusedItem;

        #endregion

        #region Properties

        public int MyMargin => _margin;

        /// <summary>
        /// Live list; entries should be added only through Add so that Items stays aligned with it.
        /// </summary>
        public List<ServerView> MyItems => _items;

        #endregion

        #region Constructor(s)

        public CustomListViewForServers()
        {
            _margin = Animation.GetNotificationCornerRadius() / 3;
            _items = new List<ServerView>();
            DoubleBuffered = true;
            OwnerDraw = true;
            FullRowSelect = true;
            HeaderStyle = ColumnHeaderStyle.None;
            MultiSelect = false;
            View = View.SmallIcon;
            Columns.Add("Уведомления");
            // The row height is 5·margin + 2·FontHeight, enough for two text lines; margin 4 and
            // FontHeight 15 give 50 pixels.
            SmallImageList = new ImageList() { ImageSize = new Size(1,
                _margin + _margin + FontHeight + _margin + FontHeight + _margin + _margin) };
            _focusedItem = -1;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Same column sizing as the project list: the vertical scroll bar width is removed once
        /// the rows overflow the height above a horizontal scroll bar.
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

        #endregion

        /// <summary>
        /// Wraps the values in a ServerView, adds a placeholder row at the same index, then
        /// repaints the whole control.
        /// </summary>
        public void Add(string server, string login, Image avatar, bool isAuthorized, bool isOffline)
        {
            _items.Add(new ServerView(server, login, avatar, isAuthorized, isOffline));
            Items.Add("dummy");
            Invalidate();
        }


        #region Drawing Methods

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            if (DesignMode)
            {
                base.OnDrawItem(e);
                return;
            }

            // The index is taken from the item itself; a negative one means the item is not in the
            // list, and nothing is drawn.
            var itemIndex = e.Item.Index;
            if (itemIndex < 0)
                return;
            var g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            var bounds = e.Bounds;

            using (var backBrush = new SolidBrush(BackColor))
            {
                g.FillRectangle(backBrush, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }

            // Selection here is the native single selection, checked through its first selected
            // item.
            var btnId = SelectedItems.Count > 0 && SelectedItems[0].Index == itemIndex;
            using (var path = new GraphicsPath())
            {
                path.AddArc(bounds.X + _margin, bounds.Y + _margin / 2,
                    Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 180, 90);
                path.AddArc(bounds.X + bounds.Width - 1 - _margin - _margin - _margin - _margin, bounds.Y + _margin / 2,
                   Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 270, 90);
                path.AddArc(bounds.X + bounds.Width - 1 - _margin - _margin - _margin - _margin, bounds.Y + bounds.Height - 1 - _margin - _margin - _margin - _margin / 2,
                    Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 0, 90);
                path.AddArc(bounds.X + _margin, bounds.Y + bounds.Height - 1 - _margin - _margin - _margin - _margin / 2,
                    Animation.GetNotificationCornerRadius(), Animation.GetNotificationCornerRadius(), 90, 90);
                path.CloseFigure();

                // A selected row gets the ButtonNormal colour; a selected or hovered row gets a
                // 2-pixel border.
                using (var borderPen = new Pen(btnId ? Colors.ButtonNormal : Colors.Border,
                    btnId || _focusedItem == itemIndex ? 2 : 1))
                {
                    g.DrawPath(borderPen, path);
                }
            }

            // Draw server avatar picture
            var avatar = _items[itemIndex];
            // The avatar square spans both text lines and the gap between them.
            var cHeight = FontHeight + _margin + FontHeight;
            var pictureRect = new Rectangle(bounds.X + _margin + _margin, bounds.Y + _margin + _margin, cHeight, cHeight);
            // The whole source image is scaled into the square, so a non-square avatar is
            // stretched.
            g.DrawImage(avatar.Avatar, pictureRect, new Rectangle(0, 0, avatar.Avatar.Width, avatar.Avatar.Height), GraphicsUnit.Pixel);

            // Filling the square minus its inscribed ellipse with the background colour masks the
            // corners so the avatar looks round; the ellipse outline then covers the edge pixels.
            using (var region = new Region(pictureRect))
            {
                using (var path = new GraphicsPath())
                {
                    path.AddEllipse(pictureRect);
                    region.Exclude(path);
                    using (var itemBackground = new SolidBrush(BackColor))
                    {
                        g.FillRegion(itemBackground, region);
                    }
                }
            }
            using (var pen = new Pen(BackColor))
                g.DrawEllipse(pen, pictureRect);

            // Draw status ellipse if authorized
            if (avatar.IsAuthorized)
            {
                // A background-coloured disc of 2·margin + 4 with a 2·margin dot centred inside it
                // leaves a 2-pixel ring; margin 4 gives a 12-pixel disc and an 8-pixel dot, offset
                // by 2, at the avatar's bottom-right corner.
                var smallSize = _margin + _margin;
                var bigSize = smallSize + 4;
                using (var backBrush = new SolidBrush(BackColor))
                {
                    g.FillEllipse(backBrush, new Rectangle(pictureRect.X + pictureRect.Width - bigSize,
                        pictureRect.Y + pictureRect.Height - bigSize, bigSize, bigSize));
                }
                // The dot is grey when offline and ButtonNormal otherwise.
                using (var colorBrush = new SolidBrush(avatar.IsOffline ? Colors.Border : Colors.ButtonNormal))
                {
                    var dist = (bigSize - smallSize) / 2;
                    g.FillEllipse(colorBrush, new Rectangle(pictureRect.X + pictureRect.Width - smallSize - dist,
                        pictureRect.Y + pictureRect.Height - smallSize - dist, smallSize, smallSize));
                }
            }

            // Set text position
            var offset = cHeight + _margin;
            // Text starts one margin to the right of the avatar and stops 2·margin short of the
            // row's right edge; each line is one font height tall.
            var tVal = new Rectangle(bounds.X + _margin + _margin + offset, bounds.Y + _margin + _margin,
                bounds.Width - _margin - _margin - offset - _margin - _margin, FontHeight);

            using (var format = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
            using (var boldFont = new Font(Font, FontStyle.Bold))
            using (var textBrush = new SolidBrush(ForeColor))
            {
                g.DrawString(avatar.Server, boldFont, textBrush, tVal, format);
                tVal.Y += FontHeight + _margin;

                using (var grayBrush = new SolidBrush(Colors.Border))
                {
                    g.DrawString(avatar.Login, boldFont, grayBrush, tVal, format);
                }
            }
        }

        /// <summary>
        /// Same hover tracking as the project list: only the rows that lose and gain the hover are
        /// repainted.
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
        /// Clears the hover so the last hovered row loses its thick border.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            var prevFocusedItem = _focusedItem;
            _focusedItem = -1;
            if (prevFocusedItem != _focusedItem)
                RedrawItems(prevFocusedItem, prevFocusedItem, false);

            base.OnMouseLeave(e);
        }

        #endregion
    }
}
