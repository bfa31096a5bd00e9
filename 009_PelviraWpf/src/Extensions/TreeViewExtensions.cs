using System.Collections.Generic;
using System.Windows.Controls;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Wpf.Extensions
{
    /// <summary>
    /// Alows process selected tree view items.
    /// </summary>
    public static class TreeViewExtensions
    {
        #region TreeViewExtensions Members
        /// <summary>
        /// Search visually selected <see cref="TreeViewItem"/> in hierarchy of the current <see cref="TreeView"/>.
        /// </summary>
        /// <param name="treeView">The tree view.</param>
        /// <returns>The found tree view item or <see langword="null"/> if nothing was found.</returns>
        public static TreeViewItem GetSelectedTreeViewItem(this TreeView treeView)
        {
            // The selected item must be a model that exposes its parent chain. If it is not, no
            // container is looked up.
            ITreeViewModelEx viewModel = treeView.SelectedItem as ITreeViewModelEx;
            if (viewModel == null)
                return null;

            // Стек видимых родителей.
            var parentsStack = new Stack<ITreeViewModelEx>();
            // After pushing from the selected item up to the root, the pops and the enumeration go
            // from the root down.
            for (ITreeViewModelEx parent = viewModel; parent != null; parent = parent.CreatingParent)
                parentsStack.Push(parent);
            var selectedItem =
                treeView.ItemContainerGenerator.ContainerFromItem(parentsStack.Pop()) as TreeViewItem;
            // Each level's container is looked up within the previous one. If a level is not yet
            // generated, for example inside a collapsed branch, the result is null.
            foreach (ITreeViewModelEx parent in parentsStack)
            {
                if (selectedItem != null)
                    selectedItem =
                        selectedItem.ItemContainerGenerator.ContainerFromItem(parent) as TreeViewItem;
            }
            return selectedItem;
        }
        #endregion
    }
}
