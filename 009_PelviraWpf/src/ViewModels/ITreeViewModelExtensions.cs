/*
 * Extension methods that collapse or expand a whole tree. A null tree is a no-op. Each top-level
 * item that is an ITreeItemViewModel is handed to the matching ITreeItemViewModelExtensions
 * method, and other items are skipped.
 */
namespace Pelvira.Wpf.ViewModels
{
    public static class ITreeViewModelExtensions
    {
        public static void CollapseAll(this ITreeViewModel tree)
        {
            if (tree == null)
                return;

            foreach (IItemViewModel item in tree.Items)
            {
                if (item is ITreeItemViewModel)
                    ITreeItemViewModelExtensions.CollapseAll(((ITreeItemViewModel)item));
            }
        }

        public static void ExpandAll(this ITreeViewModel tree)
        {
            if (tree == null)
                return;

            foreach (IItemViewModel item in tree.Items)
            {
                if (item is ITreeItemViewModel)
                    ITreeItemViewModelExtensions.ExpandAll(((ITreeItemViewModel)item));
            }
        }
    }
}
