/*
 * Routes menu-command calls that come from a whole tree or a single item to per-item hooks.
 * CanExecute and Execute take a TreeViewModel, using its selected items, or a TreeItemViewModel or
 * null. Both store the tree in Tree and call the list or single-item variant. The list check
 * applies the single-item check to every item. Subclasses override SupportedByItem to choose item
 * kinds, and CanExecuteForItem and ExecuteForItem for extra checks and the action.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    using System.Collections.Generic;
    using System.Linq;
    using Pelvira.Wpf.ViewModels.Commands;

    /// <summary>
    /// Базовый класс для всех команд контекстного меню.
    /// </summary>
    public abstract class MenuCommandBase : MenuCommand
    {
        protected TreeViewModel Tree { get; set; }
        /// <summary>
        /// False by default, so any read-only item in a selection blocks the list path; commands
        /// that work on read-only items set it to true.
        /// </summary>
        protected bool CanExecuteIfItemIsReadonly { get; set; }

        protected MenuCommandBase()
        {
            CanExecuteIfItemIsReadonly = false;
        }

        /// <summary>
        /// Метод, вызываемый чтобы оценить можно ли запустить команду.
        /// </summary>
        /// <param name="parameter">Передаваемые параметры.</param>
        /// <returns>Возвращает признак успешности запуска команды.</returns>
        public override bool CanExecute(object parameter)
        {
            if (parameter is TreeViewModel)
            {
                // Tree is updated even by CanExecute, so it reflects the last tree or item
                // queried.
                Tree = (TreeViewModel)parameter;
                var items = new List<TreeItemViewModel>(Tree.SelectedItems.OfType<TreeItemViewModel>());
                return CanExecuteForItems(items);
            }
            if (parameter == null || parameter is TreeItemViewModel)
            {
                TreeItemViewModel item = (TreeItemViewModel)parameter;
                if (item != null)
                    Tree = item.Tree as TreeViewModel;
                // A null item reaches CanExecuteForItem, which by default returns false.
                return CanExecuteForItem(item);
            }
            return false;
        }

        /// <summary>
        /// Метод, вызываемый при попытке выполнить команду.
        /// </summary>
        /// <param name="parameter">Передаваемые параметры.</param>
        public override void Execute(object parameter)
        {
            if (parameter is TreeViewModel)
            {
                Tree = (TreeViewModel)parameter;
                var items = new List<TreeItemViewModel>(Tree.SelectedItems.OfType<TreeItemViewModel>());
                if (CanExecuteForItems(items))
                {
                    ExecuteForItems(items);
                }
            }
            else if (parameter == null || parameter is TreeItemViewModel)
            {
                TreeItemViewModel item = (TreeItemViewModel)parameter;
                if (item != null)
                    Tree = item.Tree as TreeViewModel;
                if (CanExecuteForItem(item))
                {
                    ExecuteForItem(item);
                }
            }
        }

        public virtual bool SupportedByItem(TreeItemViewModel item)
        {
            return false;
        }

        protected virtual bool CanExecuteForItem(TreeItemViewModel item)
        {
            if (item == null)
                return false;
            return SupportedByItem(item);
        }

        /// <summary>
        /// Every item must pass, and a null or empty list returns true. For example, one editable
        /// and one read-only item fail while CanExecuteIfItemIsReadonly is false.
        /// </summary>
        protected virtual bool CanExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            if (items != null)
                foreach (var item in items)
                {
                    // Read-only status is checked only here; the single-item path relies on
                    // CanExecuteForItem alone.
                    if (((CanExecuteIfItemIsReadonly == false) && item.IsReadOnly) || !CanExecuteForItem(item))
                    {
                        return false;
                    }
                }
            return true;
        }

        protected virtual void ExecuteForItem(TreeItemViewModel item)
        {
            // Do nothing
        }

        /// <summary>
        /// Runs ExecuteForItem for each item in enumeration order without checking again; a null
        /// list does nothing.
        /// </summary>
        protected virtual void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
        {
            if (items != null)
                foreach (TreeItemViewModel item in items)
                {
                    ExecuteForItem(item);
                }
        }
    }
}
