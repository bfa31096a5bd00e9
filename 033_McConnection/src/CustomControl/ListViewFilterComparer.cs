/*
 * Sorts list view rows by the text in the control's current sort column, comparing through the
 * control's CompareData with its SortType. The result's sign is flipped when SortOrder is false,
 * which sorts descending.
 */
using System.Collections;
using System.Windows.Forms;

namespace McConnection.CustomControl
{
    internal class ListViewFilterComparer : IComparer
    {
        private readonly ListViewFiltered m_ctrlListview;
        public ListViewFilterComparer(ListViewFiltered listview)
        {
            m_ctrlListview = listview;
        }
        public Int32 Compare(object? o1, object? o2)
        {
            Int32 order = 0;
            // If either item is null the order stays 0, so the two compare as equal.
            if ((o1 != null) && (o2 != null) && (m_ctrlListview != null))
            {
                string? strItem1 = m_ctrlListview.ItemText((ListViewItem)o1, m_ctrlListview.SortColumn);
                string? strItem2 = m_ctrlListview.ItemText((ListViewItem)o2, m_ctrlListview.SortColumn);
                order = m_ctrlListview.CompareData(strItem1, strItem2, m_ctrlListview.SortType, false);
            }
            return (m_ctrlListview.SortOrder ? (order) : (order * -1));
        }
    }
}
