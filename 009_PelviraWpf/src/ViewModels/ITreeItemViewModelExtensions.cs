namespace Pelvira.Wpf.ViewModels
{
  /// <summary>
  /// Методы расширения интерфейса ITreeItemViewModel.
  /// </summary>
  public static class ITreeItemViewModelExtensions
  {
    /// <summary>
    /// Сворачивает элемент и его непосредственные дочерние элементы.
    /// </summary>
    /// <param name="treeItem">Элемент дерева.</param>
    public static void CollapseAll(this ITreeItemViewModel treeItem)
    {
      if (treeItem == null)
        return;

      treeItem.IsExpanded = false;

      // Only one level down; deeper descendants keep their state. Items must not be null here.
      foreach (IItemViewModel item in treeItem.Items)
      {
        if (item is ITreeItemViewModel)
          ((ITreeItemViewModel)item).IsExpanded = false;
      }
    }
    /// <summary>
    /// Разворачивает элемент и его непосредственные дочерние элементы.
    /// </summary>
    /// <param name="treeItem">Элемент дерева.</param>
    public static void ExpandAll(this ITreeItemViewModel treeItem)
    {
      if (treeItem == null)
        return;

      treeItem.IsExpanded = true;

      // Only the direct children are expanded; grandchildren keep their state. Items must not be
      // null.
      foreach (IItemViewModel item in treeItem.Items)
      {
        if (item is ITreeItemViewModel)
          ((ITreeItemViewModel)item).IsExpanded = true;
      }
    }
  }
}
