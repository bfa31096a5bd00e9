/*
 * Sorts list view items. Items with equal names put tree root items, as
 * GeneralOperations.isTreeRootItem reports them, first and then order by their text. Items with
 * different names are ordered by group header and then by name, with every string comparison done
 * by Util.CompareStrDigit.
 */
using System.Collections;
using System.Collections.Generic;

namespace Pelvira.WinForms.Controls
{
    /// <summary>
    /// Plain holder of a flag and a list of string values; it has no behaviour of its own.
    /// </summary>
    class OptionalValueInfo
    {
        public bool MainItem;
        public List<string> values = new List<string>();
    }

    class ListViewItemComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            System.Windows.Forms.ListViewItem it_x = (System.Windows.Forms.ListViewItem)x;
            System.Windows.Forms.ListViewItem it_y = (System.Windows.Forms.ListViewItem)y;

            if (it_x.Name == it_y.Name)
            {
                //если совпадают имена пробуем сравнить по зон списка!!
                if (McsDbFilterCtr.GeneralOperations.isTreeRootItem(it_x) && !McsDbFilterCtr.GeneralOperations.isTreeRootItem(it_y))
                {
                    return -1;
                }

                if (!McsDbFilterCtr.GeneralOperations.isTreeRootItem(it_x) && McsDbFilterCtr.GeneralOperations.isTreeRootItem(it_y))
                {
                    return 1;
                }

                if (!McsDbFilterCtr.GeneralOperations.isTreeRootItem(it_x) && !McsDbFilterCtr.GeneralOperations.isTreeRootItem(it_y))
                {
                    return Util.CompareStrDigit(it_x.Text, it_y.Text);
                }

                if (McsDbFilterCtr.GeneralOperations.isTreeRootItem(it_x) && McsDbFilterCtr.GeneralOperations.isTreeRootItem(it_y))
                    return Util.CompareStrDigit(it_x.Text, it_y.Text);
                return 0;
            }

            //вообще порядок наш, мы здесь будет сначала сравнивать по группам
            if (it_x.Group != null && it_y.Group != null && it_x.Group.Header != it_y.Group.Header)
            {
                int zz = Util.CompareStrDigit(it_x.Group.Header, it_y.Group.Header);
                if (zz != 0)
                    return zz;
            }

            ///она должна всегда проверить на цифры
            return Util.CompareStrDigit(it_x.Name, it_y.Name);
        }
    }
}
