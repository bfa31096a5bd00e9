/*
 * Extends the WinForms ListView with column sorting and text filtering. Once the handle exists on
 * Windows NT, a ListViewFilteredHeader is created and from then on holds the sort column, sort
 * order and filter texts. Before that, or without it, the local fields keep the sort state and
 * nothing is filtered. A column click updates the sort state and re-sorts through
 * ListViewFilterComparer. FilterUpdate moves items that miss a filter into m_hidden and back, and
 * SaveSettins and LoadSettins carry this state as a name-to-value map.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace McConnection.CustomControl
{
    /// <summary>How the texts of a column compare when the list is sorted.</summary>
    public enum LVFDataType { String = 0, Number = 1 }

    /// <summary>
    /// A details list view whose header (ListViewFilteredHeader) shows a filter bar and sort arrows:
    /// a column click sorts by it, FilterUpdate shows only the items whose texts hold the filter texts.
    /// </summary>
    public class ListViewFiltered : ListView
    {
        /// <summary>
        /// Null until the handle exists, and on platforms other than Win32NT; every member checks
        /// it before use.
        /// </summary>
        private ListViewFilteredHeader m_header;
        private bool m_bFiltered;
        private bool m_bSortOrder = true;
        private int m_idxSortColumn = -1;
        /// <summary>
        /// Items the filter removed from Items; they are kept here until FilterUpdate re-adds them
        /// or FilterClear drops them.
        /// </summary>
        private readonly List<ListViewItem> m_hidden = new List<ListViewItem>();

        public bool Shaded { get; set; }
        public Color ShadeColor { get; set; } = Color.WhiteSmoke;

        public bool Filtered
        {
            get { return m_bFiltered; }
            // Turning the filter off runs FilterUpdate, which then only restores the hidden items;
            // turning it on does not re-filter by itself.
            set { m_bFiltered = value; if (m_header != null) m_header.Filtered = value; if (!value) FilterUpdate(); }
        }

        public new bool SortOrder
        {
            get { return m_header != null ? m_header.SortOrder : m_bSortOrder; }
            set { m_bSortOrder = value; if (m_header != null) m_header.SortOrder = value; }
        }

        public int SortColumn
        {
            get { return m_header != null ? m_header.SortColumn : m_idxSortColumn; }
        }

        public LVFDataType SortType
        {
            get { return m_header != null && m_header.DataType.IsValidIndex(SortColumn) ? m_header.DataType[SortColumn] : LVFDataType.String; }
        }

        /// <summary>The list is owner-drawn: its cells are painted through OnDrawSubItem (SampleDrawSubItem).</summary>
        public ListViewFiltered() { OwnerDraw = true; }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The header is built from the state gathered so far, so sort and filter values set
            // before the handle exists carry over.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                m_header = new ListViewFilteredHeader(this, m_bFiltered, m_idxSortColumn, m_bSortOrder);
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            if (m_header != null)
                m_header.SortColumn = e.Column;
            else
            {
                // Without a header, clicking the sorted column flips the order and another column
                // starts ascending: clicks on column 2, 2, 3 give true, false, true.
                m_bSortOrder = m_idxSortColumn == e.Column ? !m_bSortOrder : true;
                m_idxSortColumn = e.Column;
            }
            ListViewItemSorter = new ListViewFilterComparer(this);
            Sort();
        }

        /// <summary>Shows again the hidden items, then hides those whose text misses a column's filter text.</summary>
        public void FilterUpdate()
        {
            BeginUpdate();
            // Restored items are appended to the end of Items, so the pass below checks every item
            // again.
            foreach (ListViewItem item in m_hidden)
                Items.Add(item);
            m_hidden.Clear();
            if (m_bFiltered && m_header != null)
            {
                // Runs backward so that RemoveAt(i) shifts only items already checked.
                for (int i = Items.Count - 1; i >= 0; i--)
                {
                    ListViewItem item = Items[i];
                    for (int col = 0; col < Columns.Count; col++)
                    {
                        string filter = m_header.FilterCollection[col];
                        // Substring match ignoring case: filter "ab" keeps "Cab" and hides "xyz";
                        // an empty filter hides nothing.
                        if (!string.IsNullOrEmpty(filter) && ItemText(item, col).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) < 0)
                        {
                            m_hidden.Add(item);
                            Items.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            EndUpdate();
        }

        /// <summary>Forgets the items the filter hid, before the list is filled anew.</summary>
        public void FilterClear() => m_hidden.Clear();

        /// <summary>Paints a cell of an owner-drawn list; shaded lists first fill every other row with ShadeColor.</summary>
        public event DrawListViewSubItemEventHandler SampleDrawSubItem;

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            // Odd rows (1, 3, ...) are filled before the handler runs, so the handler paints over
            // the shade.
            if (Shaded && e.ItemIndex % 2 == 1)
                using (var brush = new SolidBrush(ShadeColor))
                    e.Graphics.FillRectangle(brush, e.Bounds);
            if (SampleDrawSubItem != null)
                SampleDrawSubItem(this, e);
            else
                e.DrawDefault = true;
            base.OnDrawSubItem(e);
        }

        /// <summary>The filter state, sort column and order and the filter texts, by name.</summary>
        public Dictionary<string, object> SaveSettins()
        {
            var map = new Dictionary<string, object> { ["Filtered"] = Filtered ? 1 : 0, ["SortColumn"] = SortColumn, ["SortOrder"] = SortOrder ? 1 : 0 };
            // Without a header no FilterN keys are written; a null filter text is saved as an
            // empty string.
            for (int col = 0; m_header != null && col < Columns.Count; col++)
                map["Filter" + col] = m_header.FilterCollection[col] ?? string.Empty;
            return map;
        }

        /// <summary>Applies what SaveSettins gave; returns how many values were taken.</summary>
        public int LoadSettins(Dictionary<string, object> map)
        {
            int count = 0;
            foreach (KeyValuePair<string, object> kvp in map)
            {
                // Values pass through Convert.ToInt32, so both ints and numeric strings load.
                if (kvp.Key == "Filtered") Filtered = Convert.ToInt32(kvp.Value) != 0;
                else if (kvp.Key == "SortOrder") SortOrder = Convert.ToInt32(kvp.Value) != 0;
                else if (kvp.Key == "SortColumn") { if (m_header != null) m_header.SortColumn = Convert.ToInt32(kvp.Value); else m_idxSortColumn = Convert.ToInt32(kvp.Value); }
                else if (kvp.Key.StartsWith("Filter") && int.TryParse(kvp.Key.Substring(6), out int col) && m_header != null && col < Columns.Count)
                    m_header.FilterCollection[col] = kvp.Value as string;
                else continue;
                count++;
            }
            // Setting Filtered may already have filtered with the old texts; this final call
            // applies the loaded filters.
            FilterUpdate();
            return count;
        }

        public string ItemText(ListViewItem item, int column)
        {
            // A column beyond the item's subitems reads as empty, so a non-empty filter on that
            // column hides the item.
            return column >= 0 && column < item.SubItems.Count ? item.SubItems[column].Text : string.Empty;
        }

        public int CompareData(string s1, string s2, LVFDataType type, bool bIgnoreCase)
        {
            // Texts compare as numbers only when both parse in the current culture, otherwise as
            // strings: "10" against "9" is greater as Number but less as String.
            if (type == LVFDataType.Number && double.TryParse(s1, NumberStyles.Any, CultureInfo.CurrentCulture, out double d1)
                && double.TryParse(s2, NumberStyles.Any, CultureInfo.CurrentCulture, out double d2))
                return d1.CompareTo(d2);
            return string.Compare(s1, s2, bIgnoreCase, CultureInfo.CurrentCulture);
        }

        public static string ConvertToString(object value, TypeConverter converter)
        {
            return converter.ConvertToString(null, CultureInfo.CurrentCulture, value);
        }
    }
}
