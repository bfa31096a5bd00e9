using System.ComponentModel;

namespace VelveNix.Comparers
{
    /// <summary>
    /// Sort settings: the property to sort on and the sort direction.
    /// </summary>
    internal interface ICustomComparer
    {
        string PropertyName { get; set; }

        ListSortDirection Direction { get; set; }
    }
}
