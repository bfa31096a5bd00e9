/*
 * Subclasses the header window of a ListViewFiltered so it can show a Win32 filter bar, draw sort
 * arrows and track the hover and press state of per-column buttons. The constructor attaches to
 * the list view's header child, builds five collections that read and write column properties
 * through header messages, then applies the filter setting. WndProc lets default handling run
 * first, then updates button flags from the cursor position and repaints the header when any flag
 * changed. SortColumn and SortOrder go through ChangeSort, which rewrites the format bits of the
 * columns, and Filtered goes through ChangeFiltered.
 */
using McConnection.Windows;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
#pragma warning disable CA5392

namespace McConnection.CustomControl
{
    public class ListViewFilteredHeader : NativeWindow
    {
        private readonly ListViewFiltered m_ctrlListView;
        private bool m_bHeaderFiltered;
        /// <summary>
        /// With -1, ChangeSort matches no column and so only clears arrows that are already shown.
        /// </summary>
        private int m_idxHeaderSortColumn = -1;
        private bool m_bHeaderSortOrder = true;
        /// <summary>
        /// Scratch item shared by ChangeFiltered and ChangeSort. Only the mask is reset before each
        /// message, so other fields keep their values from the previous call.
        /// </summary>
        private HDITEM m_hditem;
        /// <summary>
        /// WndProc looks buttons up by keys 0 to Count-1 and skips a missing key. A key at or above
        /// Count is therefore never visited.
        /// </summary>
        private readonly Dictionary<Int32, LVFColumnButton> m_buttons = [];
        internal Dictionary<Int32, LVFColumnButton> Buttons
        { get { return m_buttons; } }
        // Properties
        public readonly ColumnAlignmentCollection Alignment;
        public readonly ColumnDataTypeCollection DataType;
        public readonly ColumnFilterCollection FilterCollection;
        public readonly ColumnNamesCollection ColumnNames;
        public readonly ColumnRectInfoCollection RectInfo;
        // Natives
        [DllImport("user32.dll")]
        internal static extern IntPtr GetDlgItem(IntPtr hDlg, Int32 nControlID);
        [DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hWnd, W32_GWL flag);
        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hWnd, W32_GWL flag, Int32 dwNewLong);
        [DllImport("user32.dll")]
        internal static extern Int32 SendMessage(IntPtr hWnd, W32_HDM msg, Int32 wParam, Int32 lParam);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern Int32 SendMessage(IntPtr hWnd, W32_HDM msg, Int32 wParam, ref HDITEM hditem);
        [DllImport("user32.dll")]
        internal static extern Int32 SendMessage(IntPtr hWnd, W32_HDM msg, Int32 wParam, ref RECT rect);
        [DllImport("user32.dll")]
        internal static extern Int32 ScreenToClient(IntPtr hWnd, ref POINT pt);
        [DllImport("user32.dll")]
        internal static extern Int32 InvalidateRect(IntPtr hWnd, IntPtr rect, Int32 Erase);
        [DllImport("user32.dll")]
        internal static extern Int32 UpdateWindow(IntPtr hWnd);
        // Constructors
        public ListViewFilteredHeader(ListViewFiltered listview, bool bFiltered, Int32 idxColumn, bool bOrder)
        {
            m_ctrlListView = listview;
            m_bHeaderSortOrder = bOrder;
            m_idxHeaderSortColumn = idxColumn;
            // Get Header Object
            AssignHandle(GetDlgItem(m_ctrlListView.Handle, 0));
            // The collections are created before Filtered is set. Filtered calls ChangeFiltered
            // only when the value differs from the default false, so passing false leaves the
            // style and filters untouched. Sort arrows are not drawn here; they appear once
            // SortColumn or SortOrder is assigned.
            DataType = new ColumnDataTypeCollection(this);
            FilterCollection = new ColumnFilterCollection(this);
            ColumnNames = new ColumnNamesCollection(this);
            RectInfo = new ColumnRectInfoCollection(this);
            Alignment = new ColumnAlignmentCollection(this);
            // Filtered Header
            Filtered = bFiltered;
        }
        // Window

        protected override void WndProc(ref Message msg)
        {
            // Default processing runs first, so the header has already handled the message by the
            // time the button flags change.
            base.WndProc(ref msg);
            switch (msg.Msg)
            {
                // By Mouse
                case (Int32)W32_WM.WM_MOUSEMOVE:
                    // A button's bUnderMouse flips only when the cursor crosses its rectangle.
                    // Each flip invalidates the whole header without erasing the background, and a
                    // single UpdateWindow at the end paints all the changes at once.
                    if (m_bHeaderFiltered && m_buttons.Count > 0)
                    {
                        Point pt = Position;
                        bool bRedraw = false;
                        for (Int32 i = 0; i < m_buttons.Count; i++)
                        {
                            LVFColumnButton button = null;
                            if (m_buttons.TryGetValue(i, out button))
                            {
                                bool bMouseOver = button.rcButton.Contains(pt);
                                if (bMouseOver != button.bUnderMouse)
                                {
                                    button.bUnderMouse = bMouseOver;
                                    bRedraw = true;
                                    _ = InvalidateRect(Handle, IntPtr.Zero, 0);
                                }
                            }
                        }
                        if (bRedraw)
                            _ = UpdateWindow(Handle);
                    }
                    break;
                case (Int32)W32_WM.WM_MOUSELEAVE:
                    // When the cursor leaves, hover is cleared on every button. Pressed is cleared
                    // too, unless bLockUnPress holds it.
                    if (m_bHeaderFiltered && m_buttons.Count > 0)
                    {
                        bool bRedraw2 = false;
                        for (Int32 j = 0; j < m_buttons.Count; j++)
                        {
                            LVFColumnButton button = null;
                            if (m_buttons.TryGetValue(j, out button))
                            {
                                if (button.bUnderMouse || button.bPressed)
                                {
                                    button.bUnderMouse = false;
                                    if (!button.bLockUnPress)
                                        button.bPressed = false;
                                    bRedraw2 = true;
                                    _ = InvalidateRect(Handle, IntPtr.Zero, 0);
                                }
                            }
                        }
                        if (bRedraw2)
                            _ = UpdateWindow(Handle);
                    }
                    break;
                // By User
                case (Int32)W32_WM.WM_LBUTTONDOWN:
                case (Int32)W32_WM.WM_LBUTTONUP:
                    // Down and up share one path: a button under the cursor becomes pressed, and a
                    // button elsewhere is released unless it is locked. Releasing the mouse over a
                    // pressed button changes nothing, so pressing down and then releasing inside
                    // rcButton leaves bPressed true.
                    if (m_bHeaderFiltered && m_buttons.Count > 0)
                    {
                        Point pt = Position;
                        bool bRedraw = false;
                        for (Int32 i = 0; i < m_buttons.Count; i++)
                        {
                            LVFColumnButton button = null;
                            if (m_buttons.TryGetValue(i, out button))
                            {
                                bool isMouseOver = button.rcButton.Contains(pt);
                                if (isMouseOver != button.bPressed)
                                {
                                    if (isMouseOver) button.bPressed = isMouseOver;
                                    else if (!button.bLockUnPress)
                                        button.bPressed = isMouseOver;
                                    bRedraw = true;
                                    _ = InvalidateRect(Handle, IntPtr.Zero, 0);
                                }
                            }
                        }
                        if (bRedraw) _ = UpdateWindow(Handle);
                    }
                    break;
                default:
                    break;
            }
        }
        // Methods
        private void ChangeFiltered()
        {
            // The bit is added or subtracted only when the current style disagrees with
            // m_bHeaderFiltered, so the arithmetic never carries into other style bits.
            Int32 lResult = GetWindowLong(Handle, W32_GWL.GWL_STYLE);
            if ((lResult & (Int32)W32_HDS.HDS_FILTERBAR) != 0 != m_bHeaderFiltered)
            {
                if (m_bHeaderFiltered)
                    lResult += (Int32)W32_HDS.HDS_FILTERBAR;
                else
                    lResult -= (Int32)W32_HDS.HDS_FILTERBAR;
                SetWindowLong(Handle, W32_GWL.GWL_STYLE, lResult);
                // Column 0 is widened by one pixel when the filter bar is turned on and narrowed
                // by one when it is turned off, so an on/off pair leaves its width unchanged.
                m_hditem.mask = W32_HDI.HDI_WIDTH;
                _ = SendMessage(Handle, W32_HDM.HDM_GETITEMW, 0, ref m_hditem);
                m_hditem.cxy += (m_bHeaderFiltered ? 1 : -1);
                _ = SendMessage(Handle, W32_HDM.HDM_SETITEMW, 0, ref m_hditem);
            }
            // These two calls run every time, whether the bar was turned on or off. Filter change
            // notifications wait 500 ms after the last edit, and column -1 clears the filters of
            // all columns.
            _ = SendMessage(Handle, W32_HDM.HDM_SETFILTERCHANGETIMEOUT, 0, 500);
            _ = SendMessage(Handle, W32_HDM.HDM_CLEARFILTER, -1, 0);
        }
        private void ChangeSort(Int32 idxColumn)
        {
            m_idxHeaderSortColumn = idxColumn;
            m_hditem.mask = W32_HDI.HDI_FORMAT;
            // The column count comes from the same message ColumnInfoCollection.Count uses. The
            // loop visits columns from last to first; for example, with 3 columns the indexes are
            // 2, 1, 0.
            Int32 iColumns = SendMessage(Handle, W32_HDM.HDM_FIRST, 0, 0);
            while (iColumns-- > 0)
            {
                _ = SendMessage(Handle, W32_HDM.HDM_GETITEMW, iColumns, ref m_hditem);
                if (iColumns == m_idxHeaderSortColumn)
                {
                    // The order is read from the column's current arrow: SORTUP gives false, and
                    // SORTDOWN or no arrow gives true. Repeated calls on one column therefore
                    // alternate the direction, and m_bHeaderSortOrder is overwritten from the
                    // header.
                    m_bHeaderSortOrder = (m_hditem.fmt & W32_HDF.HDF_SORTUP) == 0;
                    m_hditem.fmt &= W32_HDF.HDF_NOSORT;
                    m_hditem.fmt |= (m_bHeaderSortOrder ? W32_HDF.HDF_SORTUP : W32_HDF.HDF_SORTDOWN);
                    _ = SendMessage(Handle, W32_HDM.HDM_SETITEMW, iColumns, ref m_hditem);
                    continue;
                }
                // Other columns that show an arrow have their format masked with HDF_NOSORT.
                // Columns without an arrow are not rewritten.
                if ((m_hditem.fmt & W32_HDF.HDF_SORTED) != 0)
                {
                    m_hditem.fmt &= W32_HDF.HDF_NOSORT;
                    _ = SendMessage(Handle, W32_HDM.HDM_SETITEMW, iColumns, ref m_hditem);
                }
            }
            // The whole list view is invalidated so it repaints after the change.
            m_ctrlListView.Invalidate(m_ctrlListView.Bounds);
        }
        // Properties
        public bool Filtered
        {
            get { return m_bHeaderFiltered; }
            set
            {
                if (m_bHeaderFiltered != value)
                {
                    m_bHeaderFiltered = value;
                    ChangeFiltered();
                }
            }
        }
        /// <summary>
        /// Assigning SortColumn always runs ChangeSort, even for the current column, which flips
        /// that column's direction.
        /// </summary>
        public Int32 SortColumn
        {
            get { return m_idxHeaderSortColumn; }
            set
            {
                m_idxHeaderSortColumn = value;
                ChangeSort(m_idxHeaderSortColumn);
            }
        }
        /// <summary>
        /// SortOrder runs ChangeSort only when the value changes, and ChangeSort then takes the
        /// direction from the column's arrow.
        /// </summary>
        public bool SortOrder
        {
            get { return m_bHeaderSortOrder; }
            set
            {
                if (m_bHeaderSortOrder != value)
                {
                    m_bHeaderSortOrder = value;
                    ChangeSort(m_idxHeaderSortColumn);
                }
            }
        }
        public Point Position
        {
            get
            {
                // Cursor.Position is in screen coordinates. ScreenToClient turns it into header
                // client coordinates, the same space in which the button rectangles are tested.
                Point pt = Cursor.Position;
                POINT cursor;
                cursor.x = pt.X;
                cursor.y = pt.Y;
                _ = ScreenToClient(Handle, ref cursor);
                return new Point(cursor.x, cursor.y);
            }
        }
        /// <summary>
        /// Per-button state read by WndProc: rcButton in header client coordinates, hover, pressed,
        /// and bLockUnPress, which keeps a pressed button pressed when the mouse leaves or is
        /// pressed elsewhere.
        /// </summary>
        internal class LVFColumnButton
        {
            internal Rectangle rcButton;
            internal bool bUnderMouse;
            internal bool bPressed;
            internal bool bLockUnPress;
            internal LVFColumnButton() : this(new Rectangle())
            { }
            internal LVFColumnButton(Rectangle rc)
            {
                rcButton = rc;
                bPressed = false;
                bUnderMouse = false;
                bLockUnPress = false;
            }
        }
        /// <summary>
        /// Base for the per-column views. Every indexer access sends a header message, Count asks
        /// the header each time, and IsValidIndex accepts 0 to Count-1. For out-of-range indexes,
        /// getters return a default and setters do nothing.
        /// </summary>
        public class ColumnInfoCollection
        {
            protected readonly ListViewFilteredHeader m_ctrlHeader;
            protected HDITEM m_hdi;
            public ColumnInfoCollection(ListViewFilteredHeader header)
            { m_ctrlHeader = header; }
            public Int32 Count
            { get { return SendMessage(m_ctrlHeader.Handle, W32_HDM.HDM_FIRST, 0, 0); } }
            public bool IsValidIndex(Int32 index)
            { return (index > -1) && (index < Count); }
        }
        public class ColumnAlignmentCollection : ColumnInfoCollection
        {
            public ColumnAlignmentCollection(ListViewFilteredHeader header) : base(header)
            { }
            public HorizontalAlignment this[Int32 index]
            {
                get
                {
                    if (IsValidIndex(index))
                    {
                        m_hdi.mask = W32_HDI.HDI_FORMAT;
                        _ = SendMessage(m_ctrlHeader.Handle, W32_HDM.HDM_GETITEMW, index, ref m_hdi);
                        // Center is tested before Right, so if both bits are set the result is
                        // Center.
                        return
                            (m_hdi.fmt & W32_HDF.HDF_CENTER) != 0 ? HorizontalAlignment.Center :
                            (m_hdi.fmt & W32_HDF.HDF_RIGHT) != 0 ? HorizontalAlignment.Right :
                            HorizontalAlignment.Left;
                    }
                    return HorizontalAlignment.Left;
                }
                set
                {
                    if (IsValidIndex(index))
                    {
                        m_hdi.mask = W32_HDI.HDI_FORMAT;
                        _ = SendMessage(m_ctrlHeader.Handle, W32_HDM.HDM_GETITEMW, index, ref m_hdi);
                        // The justification bits are masked with HDF_NOJUSTIFY before one
                        // alignment flag is added. Any value other than Center or Right becomes
                        // Left.
                        m_hdi.fmt &= W32_HDF.HDF_NOJUSTIFY;
                        switch (value)
                        {
                            case HorizontalAlignment.Center:
                                m_hdi.fmt |= W32_HDF.HDF_CENTER;
                                break;
                            case HorizontalAlignment.Right:
                                m_hdi.fmt |= W32_HDF.HDF_RIGHT;
                                break;
                            default:
                                m_hdi.fmt |= W32_HDF.HDF_LEFT;
                                break;
                        }
                        _ = SendMessage(m_ctrlHeader.Handle, W32_HDM.HDM_SETITEMW, index, ref m_hdi);
                    }
                }
            }
        }
        public class ColumnDataTypeCollection : ColumnInfoCollection
        {
            public ColumnDataTypeCollection(ListViewFilteredHeader header) : base(header) {}
            public LVFDataType this[Int32 index]
            {
                get
                {
                    if (IsValidIndex(index))
                    {
                        // The data type is stored in the header item's lParam. lParam is zeroed
                        // first, so the cast reads only what the header returns. Out of range,
                        // String is returned.
                        m_hdi.mask = W32_HDI.HDI_LPARAM; m_hdi.lParam = IntPtr.Zero;
                        _ = SendMessage(m_ctrlHeader.Handle, W32_HDM.HDM_GETITEM, index, ref m_hdi);
                        return (LVFDataType)m_hdi.lParam;
                    }
                    return LVFDataType.String;
                }
                set
                {
                    if (IsValidIndex(index))
                    {
                        m_hdi.mask = W32_HDI.HDI_LPARAM; m_hdi.lParam = (IntPtr)value;
                        _ = SendMessage(m_ctrlHeader.Handle, W32_HDM.HDM_SETITEM, index, ref m_hdi);
                    }
                }
            }
        }
        public class ColumnNamesCollection : ColumnInfoCollection
        {
            public ColumnNamesCollection(ListViewFilteredHeader header) : base(header) { }
            public string this[Int32 index]
            {
                get
                {
                    if (IsValidIndex(index))
                    {
                        m_hdi.mask = W32_HDI.HDI_TEXT;
                        // Reading uses a 64-character buffer, so the text returned is limited to
                        // that size.
                        m_hdi.pszText = new string(new char[64]);
                        m_hdi.cchTextMax = m_hdi.pszText.Length;
                        _ = SendMessage(m_ctrlHeader.Handle, W32_HDM.HDM_GETITEMW, index, ref m_hdi);
                        return m_hdi.pszText;
                    }
                    return string.Empty;
                }
                set
                {
                    if (IsValidIndex(index))
                    {
                        m_hdi.mask = W32_HDI.HDI_TEXT;
                        m_hdi.pszText = value;
                        // cchTextMax is taken from the new text, so a null value fails at Length.
                        m_hdi.cchTextMax = m_hdi.pszText.Length;
                        _ = SendMessage(m_ctrlHeader.Handle, W32_HDM.HDM_SETITEMW, index, ref m_hdi);
                    }
                }
            }
        }
        public class ColumnFilterCollection : ColumnInfoCollection
        {
            private HDTEXTFILTER m_hdtextfilter;
            public ColumnFilterCollection(ListViewFilteredHeader header) : base(header)
            { }
            public string this[Int32 index]
            {
                get
                {
                    if (IsValidIndex(index))
                    {
                        // The filter is passed by pointer: the HDTEXTFILTER is copied into
                        // CoTaskMem, the header fills it, and it is copied back before the memory
                        // is freed. The buffer holds 64 characters.
                        m_hdtextfilter.pszText = new string(new char[64]);
                        m_hdtextfilter.cchTextMax = m_hdtextfilter.pszText.Length;
                        m_hdi.mask = W32_HDI.HDI_FILTER; m_hdi.type = (UInt32)W32_HDTFT.HDFT_ISSTRING; m_hdi.pvFilter = Marshal.AllocCoTaskMem(Marshal.SizeOf(m_hdtextfilter));
                        Marshal.StructureToPtr(m_hdtextfilter, m_hdi.pvFilter, false);
                        _ = SendMessage(m_ctrlHeader.Handle, W32_HDM.HDM_GETITEMW, index, ref m_hdi);
                        m_hdtextfilter = (HDTEXTFILTER)Marshal.PtrToStructure(m_hdi.pvFilter, typeof(HDTEXTFILTER)); Marshal.FreeCoTaskMem(m_hdi.pvFilter);
                        return m_hdtextfilter.pszText;
                    }
                    return string.Empty;
                }
                set
                {
                    if (IsValidIndex(index))
                    {
                        m_hdtextfilter.pszText = value;
                        // The setter copies the new text in the same way, with a fixed cchTextMax
                        // of 64, and frees the memory after the header has read it.
                        m_hdtextfilter.cchTextMax = 64;
                        m_hdi.mask = W32_HDI.HDI_FILTER; m_hdi.type = (UInt32)W32_HDTFT.HDFT_ISSTRING; m_hdi.pvFilter = Marshal.AllocCoTaskMem(Marshal.SizeOf(m_hdtextfilter));
                        Marshal.StructureToPtr(m_hdtextfilter, m_hdi.pvFilter, false);
                        _ = SendMessage(m_ctrlHeader.Handle, W32_HDM.HDM_SETITEMW, index, ref m_hdi);
                        Marshal.FreeCoTaskMem(m_hdi.pvFilter);
                    }
                }
            }
        }
        public class ColumnRectInfoCollection : ColumnInfoCollection
        {
            private RECT m_rect;
            public ColumnRectInfoCollection(ListViewFilteredHeader header) : base(header) { }
            public Rectangle this[Int32 index]
            {
                get
                {
                    if (IsValidIndex(index))
                    {
                        // HDM_GETITEMRECT returns edges in header client coordinates, converted to
                        // a Rectangle with width = right - left and height = bottom - top. For
                        // example, left 10 and right 110 give width 100. Out of range, an empty
                        // rectangle at 0,0 is returned.
                        _ = SendMessage(m_ctrlHeader.Handle, W32_HDM.HDM_GETITEMRECT, index, ref m_rect);
                        return new Rectangle(m_rect.left, m_rect.top, m_rect.right - m_rect.left, m_rect.bottom - m_rect.top);
                    }
                    return new Rectangle(0, 0, 0, 0);
                }
            }
        }
    }
}
