/*
 * Base for history-tree menu commands that take either a whole tree or a single item (or null) as
 * the command parameter. With a tree, the selected items are copied and checked as a batch, where
 * one read-only or rejected item rejects the whole set. With a single item, CanExecuteForItem
 * decides; by default it refuses null and otherwise defers to SupportedByItem, which is false
 * unless overridden. Execute repeats the same check before running, and both paths store the tree
 * in Tree for subclasses.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  using System.Collections.Generic;
  using System.Linq;
  using Pelvira.Mc3D;
  using Pelvira.Wpf.ViewModels.Commands;

  /// <summary>
  /// Базовый класс для команд при работе с деревом.
  /// </summary>
  public abstract class MenuCommandBase : MenuCommand
  {
    /// <summary>
    /// When false (the default), any read-only item in a batch makes CanExecuteForItems fail before
    /// the per-item check runs.
    /// </summary>
    protected bool CanExecuteIfItemIsReadonly { get; set; }
    protected TreeViewModel Tree { get; set; }

    protected MenuCommandBase() : base()
    {
      CanExecuteIfItemIsReadonly = false;
    }

    #region Command object implementation.

    // MenuCommandBase must not derive directly from ICommand. This will never work – CanExecute and Execute are not virtual.
    public override bool CanExecute(object parameter)
    {
      if (parameter is TreeViewModel)
      {
        Tree = (TreeViewModel)parameter;
        var items = new List<TreeItemViewModel>(Tree.SelectedItems.OfType<TreeItemViewModel>());
        return CanExecuteForItems(items);
      }

      if (parameter == null || parameter is TreeItemViewModel)
      {
        var item = (TreeItemViewModel)parameter;
        if (item != null)
        {
          Tree = item.Tree as TreeViewModel;
        }
        return CanExecuteForItem(item);
      }

      // A parameter of any other type makes the command unavailable.
      return false;
    }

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
        return;
      }

      if (parameter == null || parameter is TreeItemViewModel)
      {
        var item = (TreeItemViewModel)parameter;
        if (item != null)
        {
          Tree = item.Tree as TreeViewModel;
        }
        if (CanExecuteForItem(item))
        {
          ExecuteForItem(item);
        }
      }
    }

    #endregion

    /// <summary>
    /// Поддерживает ли команда обработку элемента определенного типа.
    /// </summary>
    /// <param name="item">Проверяемый элемент дерева.</param>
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
    /// An empty or null sequence passes, so a tree with no selection counts as executable; the
    /// default ExecuteForItems then does nothing.
    /// </summary>
    protected virtual bool CanExecuteForItems(IEnumerable<TreeItemViewModel> items)
    {
      if (items != null)
      {
        foreach (var item in items)
        {
          if (!CanExecuteIfItemIsReadonly && item.IsReadOnly)
            return false;

          if (!CanExecuteForItem(item))
            return false;
        }
      }
      return true;
    }

    protected virtual void ExecuteForItem(TreeItemViewModel item)
    {
    }

    protected virtual void ExecuteForItems(IEnumerable<TreeItemViewModel> items)
    {
      if (items != null)
      {
        foreach (var item in items)
          ExecuteForItem(item);
      }
    }
  }
}
