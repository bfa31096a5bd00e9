/*
 * Non-generic comparer interface that also exposes a settable property name and sort direction.
 */
using System.ComponentModel;

namespace VelveNix.Comparers
{
    internal interface ICustomComparer : System.Collections.IComparer
    {
        string PropertyName { get; set; }

        ListSortDirection Direction { get; set; }
    }
}
