using System.Collections;

namespace Pelvira.Wpf.Controls.TreeDataGrid
{
    /// <summary>The source of a TreeDataGrid: the children of an item (of the root when null).</summary>
    public interface ITreeModel
    {
        IEnumerable GetChildren(object parent);
    }
}
