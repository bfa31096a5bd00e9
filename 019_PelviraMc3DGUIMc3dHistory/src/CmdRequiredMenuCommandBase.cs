namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  using System.Collections.Generic;
  using System.Linq;
  using Pelvira.Mc3D;

  /// <summary>
  /// Команда, которая требует для своей работы выполнения контекстной функции. 
  /// </summary>
  public abstract class CmdRequiredMenuCommandBase : MenuCommandBase
  {
    #region Command Object Implementation.

    /// <summary>
    /// Static, so one queue is shared by every subclass instance. Execute(object) fills it and
    /// Execute() empties it.
    /// </summary>
    private static readonly List<TreeItemViewModel> TreeItems = new List<TreeItemViewModel>();

    // Подразумевается, что контекстную функцию будем выполнять только через контекстное меню. Потому метод Execute используется как CanExecute.
    public void Execute()
    {
      // Runs the queued items, then always clears the queue, even if it was empty.
      if (TreeItems.Count > 0)
      {
        ExecuteForItems(TreeItems);
      }
      TreeItems.Clear();
    }

    /// <summary>
    /// Queues items instead of running them and hands this command to History3dService. A single
    /// item, null included, is queued only if CanExecuteForItem accepts it. The command is passed on
    /// even when nothing was queued.
    /// </summary>
    public override void Execute(object parameter)
    {
      if (parameter is TreeViewModel)
      {
        Tree = (TreeViewModel)parameter;
        var items = new List<TreeItemViewModel>(Tree.SelectedItems.OfType<TreeItemViewModel>());
        if (CanExecuteForItems(items))
        {
          TreeItems.AddRange(items);
        }
      }
      else if (parameter == null || parameter is TreeItemViewModel)
      {
        var item = (TreeItemViewModel)parameter;
        if (item != null)
        {
          Tree = item.Tree as TreeViewModel;
        }
        if (CanExecuteForItem(item))
        {
          TreeItems.Add(item);
        }
      }
      else
      {
        return;
      }
      History3dService.ExecuteCommand(this);
    }

    #endregion
  }
}
