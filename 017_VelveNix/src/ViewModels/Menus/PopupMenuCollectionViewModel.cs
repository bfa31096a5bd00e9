/*
 * Maintains the tree of context menus for a CustomizationFile and keeps it in step with the model.
 * Refresh binds a file, builds one MenuViewModel child per menu, and subscribes to the file's menu
 * collection. The add and delete commands and the drag-and-drop handlers change only the model.
 * OnCollectionChanged then mirrors added, removed and moved menus into Children, while the
 * collection view shows them sorted. Refresh must run before the commands or drops are used,
 * because they dereference _file with the null-forgiving operator. A QuickLaunchMessage selects a
 * node by uid once.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GongSolutions.Wpf.DragDrop;
using VelveNix.Cfg;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Menus;
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;
using VelveNix.Views.Menus;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using MenuItem = VelveNix.Models.Menus.MenuItem;

namespace VelveNix.ViewModels.Menus;

/// <summary>
/// Acts as the root node, since it is built with a null parent, and serves as the drop target for
/// the menu tree.
/// </summary>
internal class PopupMenuCollectionViewModel : TreeItemViewModel, IDropTarget
{
    private CustomizationFile? _file;
    private readonly ICollectionView _collectionView;
    private RelayCommand? _addMenuCommand;
    private RelayCommand? _deleteCommand;

    /// <summary>
    /// A ListCollectionView is sorted with TreeItemViewModelComparer; any other view falls back to
    /// sorting by ItemName.
    /// </summary>
    public PopupMenuCollectionViewModel() : base(null)
    {
        _collectionView = CollectionViewSource.GetDefaultView(Children);

        if (_collectionView is ListCollectionView lcv)
        {
            lcv.CustomSort = new TreeItemViewModelComparer();
        }
        else
        {
            _collectionView.SortDescriptions.Add(new SortDescription("ItemName", ListSortDirection.Ascending));
        }

        _addMenuCommand = new RelayCommand(AddMenu);
        _deleteCommand = new RelayCommand(DeleteMenu);

        Messenger.Default.Register<QuickLaunchMessage>(this, NotificationReceived);
    }

    /// <summary>
    /// Detaching the handler stops the file's menu collection from calling into, and holding a
    /// reference to, this cleaned-up instance.
    /// </summary>
    public override void Cleanup()
    {
        if (_file is not null)
        {
            _file.ContextMenuCollection.Menus.CollectionChanged -= OnCollectionChanged;
        }

        base.Cleanup();
    }

    public ICollectionView CollectionView => _collectionView;

    /// <summary>
    /// Returns null when no child is selected or the selected child is not a MenuViewModel.
    /// </summary>
    public MenuViewModel? SelectedItem => Children.FirstOrDefault(x => x.IsSelected) as MenuViewModel;

    public ICommand AddMenuCommand => _addMenuCommand ??= new RelayCommand(AddMenu);

    private void AddMenu()
    {
        // The new section's uid comes from GenerateUid3 over the uids tracked for Menu, with the
        // prefix "ContextMenu_".
        CfgSection section = new(UidGenerator.GenerateUid3(UidTracker.Instance.UidsByType[nameof(Menu)], "ContextMenu_"));
        Menu item = new(new System.Collections.Generic.List<CfgSection>() { section });
        CreateMenuViewModel vm = new(item, _file!, _file!.FileNames);
        bool? result = new CreateMenuDialog() { DataContext = vm }.ShowDialog();

        // The model changes only when the dialog returns true. The menu goes into the file chosen
        // in the dialog's FileSelector.
        if (result == true)
        {
            _file.ContextMenuCollection.AddMenu(item, section, vm.FileSelector.SelectedFileIndex);
        }
    }

    public ICommand DeleteCommand => _deleteCommand ??= new RelayCommand(DeleteMenu);

    private void DeleteMenu()
    {
        if (SelectedItem is not null)
        {
            // The menu is found by uid, ignoring case. If nothing matches, nothing is deleted.
            Menu? item = _file!.ContextMenuCollection.Menus
                .FirstOrDefault(x => string.Equals(x.Uid, SelectedItem.Uid, StringComparison.OrdinalIgnoreCase));
            if (item is not null)
            {
                _file.ContextMenuCollection.DeleteMenu(item);
            }
        }
    }

    public void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                // Only the first new item is used. It is inserted at the model's index, so
                // Children keeps the model's order and the collection view handles sorting.
                if (args.NewItems![0] is Menu menu)
                {
                    int index = _file!.ContextMenuCollection.Menus.IndexOf(menu);
                    MenuViewModel vm = new(menu, _file, this);
                    Children.Insert(index, vm);
                    vm.IsExpanded = true;
                    vm.IsSelected = true;
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                // The child to drop is taken from the current selection rather than from the
                // event's old items. This relies on the removed menu being the selected one, as it
                // is when DeleteMenu starts the removal. Replace and Reset actions are ignored.
                MenuViewModel toRemove = SelectedItem!;
                Children.Remove(toRemove);
                toRemove.Cleanup();
                break;
            case NotifyCollectionChangedAction.Move:
                Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                break;
        }
    }

    #region DragDrop

    /// <summary>
    /// Dropping is allowed only when effects are set here, and only onto a MenuItemBaseViewModel.
    /// Commands may be dropped anywhere. A menu may move only among siblings that are not top-level
    /// menus of this collection. Other items may move only within their own parent.
    /// </summary>
    public void DragOver(IDropInfo dropInfo)
    {
        if (dropInfo.TargetItem is MenuItemBaseViewModel target)
        {
            TreeItemViewModel source = (TreeItemViewModel)dropInfo.Data;
            TreeItemViewModel sourceParent = source.Parent!;
            TreeItemViewModel? targetParent = target.Parent;

            if (dropInfo.Data is CommandViewModel)
            {
                DragDropHelper.SetupEffects(dropInfo);
            }
            else if (dropInfo.Data is MenuViewModel)
            {
                if (sourceParent == targetParent && targetParent != this)
                {
                    DragDropHelper.SetupEffects(dropInfo);
                }
            }
            else if (dropInfo.Data is MenuItemBaseViewModel && sourceParent == targetParent)
            {
                DragDropHelper.SetupEffects(dropInfo);
            }
        }
    }

    public void Drop(IDropInfo dropInfo)
    {
        // A dropped command becomes a new MenuItem that copies its Intername and DisplayName. Its
        // uid comes from GenerateUid2 over the parent's items, with the prefix "MenuItem_". The
        // section is added to the menu model before the item.
        if (dropInfo.Data is CommandViewModel source)
        {
            // MenuViewModel is tested before MenuItemBaseViewModel, so a target that matches both
            // takes this branch and the item is appended at the end of that menu.
            if (dropInfo.TargetItem is MenuViewModel parent)
            {
                Menu parentItem = parent.GetModel();
                CfgSection section = new(UidGenerator.GenerateUid2(parentItem.Items, "MenuItem_"));
                MenuItem item = new(new System.Collections.Generic.List<CfgSection>() { section }) { Intername = source.Intername, DisplayName = source.DisplayName };
                parentItem.AddSection(section);
                parentItem.Items.Add(item);
            }
            else if (dropInfo.TargetItem is MenuItemBaseViewModel target)
            {
                MenuItemBase targetItem = target.GetModel();
                Menu parentItem = ((MenuViewModel)target.Parent!).GetModel();
                int targetIndex = parentItem.Items.IndexOf(targetItem);
                CfgSection section = new(UidGenerator.GenerateUid2(parentItem.Items, "MenuItem_"));
                MenuItem item = new(new System.Collections.Generic.List<CfgSection>() { section }) { Intername = source.Intername, DisplayName = source.DisplayName };
                // Inserting at the target's index places the new item just before the target.
                parentItem.Insert(targetIndex, section);
                parentItem.Items.Insert(targetIndex, item);
            }
        }
        else if (dropInfo.Data is MenuViewModel source2)
        {
            Menu sourceItem = source2.GetModel();
            if (dropInfo.TargetItem is MenuViewModel target)
            {
                if (source2.Parent == target.Parent)
                {
                    Menu targetItem = target.GetModel();
                    Menu parentItem = ((MenuViewModel)source2.Parent!).GetModel();
                    // Both indexes are read before DragDropHelper.Move runs. Items.Move then
                    // removes at the source index and inserts at the target index, so [A,B,C] with
                    // Move(0,2) becomes [B,C,A].
                    int sourceIndex = parentItem.Items.IndexOf(sourceItem);
                    int targetIndex = parentItem.Items.IndexOf(targetItem);
                    DragDropHelper.Move(sourceItem, targetItem);
                    parentItem.Items.Move(sourceIndex, targetIndex);
                }
            }
            else if (dropInfo.TargetItem is MenuItemBaseViewModel target2)
            {
                MenuItemBase targetItem = target2.GetModel();
                Menu parentItem = ((MenuViewModel)target2.Parent!).GetModel();
                int targetItemIndex = parentItem.Items.IndexOf(targetItem);
                // The move happens only when the dragged menu's parent is the target's own menu;
                // otherwise the drop does nothing.
                if (source2.Parent is MenuViewModel parent && parent.GetModel() == parentItem)
                {
                    int sourceItemIndex = parent.GetModel().Items.IndexOf(sourceItem);
                    DragDropHelper.Move(sourceItem, targetItem);
                    parent.GetModel().Items.Move(sourceItemIndex, targetItemIndex);
                }
            }
        }
        else if (dropInfo.Data is MenuItemBaseViewModel source3)
        {
            MenuItemBase sourceItem = source3.GetModel();
            Menu parentItem = ((MenuViewModel)source3.Parent!).GetModel();
            int sourceItemIndex = parentItem.Items.IndexOf(sourceItem);

            if (dropInfo.TargetItem is MenuViewModel target)
            {
                Menu targetItem = target.GetModel();
                int targetItemIndex = ((MenuViewModel)target.Parent!).GetModel().Items.IndexOf(targetItem);
                DragDropHelper.Move(sourceItem, targetItem);
                // The target index comes from the target's parent while the move uses the source's
                // parent. DragOver allows this drop only when both have the same parent, so the
                // index is valid in this list.
                parentItem.Items.Move(sourceItemIndex, targetItemIndex);
            }
            else if (dropInfo.TargetItem is MenuItemBaseViewModel target2)
            {
                MenuItemBase targetItem = target2.GetModel();
                int targetItemIndex = ((MenuViewModel)target2.Parent!).GetModel().Items.IndexOf(targetItem);
                DragDropHelper.Move(sourceItem, targetItem);
                parentItem.Items.Move(sourceItemIndex, targetItemIndex);
            }
        }
    }

    #endregion

    private void NotificationReceived(QuickLaunchMessage message)
    {
        // Unregistering first makes this handler run once, whatever the message holds.
        Messenger.Default.Unregister<QuickLaunchMessage>(this, NotificationReceived);

        // Only a message whose TabIndex is 4 and that carries a uid is acted on.
        if (message.TabIndex != 4 || string.IsNullOrEmpty(message.Uid))
        {
            return;
        }

        TreeItemViewModel? node = VisualTreeHelper.FindChild(this, message.Uid);
        if (node is not null)
        {
            node.IsSelected = true;
            node.IsExpanded = true;
        }
        else
        {
            MessageBox.Show(Properties.Resources.Message_ElementNotFound, Properties.Resources.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    /// <summary>
    /// The handler is removed from any previous file before rebinding, so calling Refresh again
    /// never subscribes twice. It is attached only after the children are rebuilt. The first child
    /// by ItemName is selected, and an empty file selects nothing.
    /// </summary>
    public void Refresh(CustomizationFile file)
    {
        if (_file is not null)
        {
            _file.ContextMenuCollection.Menus.CollectionChanged -= OnCollectionChanged;
        }
        _file = file;

        Children.Clear();
        foreach (Menu item in _file.ContextMenuCollection.Menus)
        {
            Children.Add(new MenuViewModel(item, _file, this));
        }

        TreeItemViewModel? toSelect = Children.OrderBy(x => x.ItemName).FirstOrDefault();
        if (toSelect is not null)
        {
            toSelect.IsSelected = true;
        }

        _file.ContextMenuCollection.Menus.CollectionChanged += OnCollectionChanged;
    }
}
