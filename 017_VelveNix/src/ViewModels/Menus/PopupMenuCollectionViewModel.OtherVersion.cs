/*
 * Presents the context menus of the loaded customization file as the children of a tree node and
 * keeps those children in step with the model collection. Refresh must run before anything else:
 * it stores the file, builds one MenuViewModel per menu and subscribes OnCollectionChanged to the
 * menus collection. From then on, that handler inserts, removes or moves children as the model
 * changes. The add and delete commands change only the model and rely on that event to update the
 * tree. Drag and drop works through IDropTarget: DragOver decides which drops get effects, and
 * Drop edits the menu models directly, adding items from dragged tools or reordering existing
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GongSolutions.Wpf.DragDrop;
using VelveNix.Cfg;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Menus;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;
using VelveNix.Views.Menus;

namespace VelveNix.ViewModels.Menus
{
    internal class PopupMenuCollectionViewModel : TreeItemViewModel, IDropTarget
    {
        /// <summary>
        /// Set only by Refresh. Every command, event handler and drop path dereferences it, so all
        /// of them need Refresh to have run first.
        /// </summary>
        private CustomizationFile _file;
        private readonly ICollectionView _collectionView;
        private RelayCommand _addMenuCommand;
        private RelayCommand _deleteCommand;


        public PopupMenuCollectionViewModel() : base(null)
        {
            // The default view over Children uses the custom comparer when it is a list view, and
            // otherwise sorts by ItemName ascending. Display order can therefore differ from the
            // model order that Children keeps.
            _collectionView = CollectionViewSource.GetDefaultView(Children);

            if (_collectionView is ListCollectionView c)
            {
                c.CustomSort = new TreeItemViewModelComparer();
            }
            else
            {
                _collectionView.SortDescriptions.Add(new SortDescription("ItemName", ListSortDirection.Ascending));
            }

            _addMenuCommand = new RelayCommand(AddMenu);
            _deleteCommand = new RelayCommand(DeleteMenu);
            // Registered once here; NotificationReceived unregisters on its first call.
            Messenger.Default.Register<QuickLaunchMessage>(this, NotificationReceived);
        }


        /// <summary>
        /// Detaches from the current file's menus collection so its change events no longer reach
        /// this instance.
        /// </summary>
        public override void Cleanup()
        {
            if (_file != null)
            {
                _file.ContextMenuCollection.Menus.CollectionChanged -= OnCollectionChanged;
            }

            base.Cleanup();
        }


        public ICollectionView CollectionView => _collectionView;


        /// <summary>
        /// The first selected child, or null when no child is selected or the selected one is not a
        /// MenuViewModel.
        /// </summary>
        public MenuViewModel SelectedItem => Children.FirstOrDefault(x => x.IsSelected) as MenuViewModel;


        public ICommand AddMenuCommand => _addMenuCommand ?? (_addMenuCommand = new RelayCommand(AddMenu));

        private void AddMenu()
        {
            // A new uid is generated from the uids already tracked for menus, with a
            // "ContextMenu_" prefix, and becomes the single section of the new menu model.
            CfgSection section = new CfgSection(UidGenerator.GenerateUid3(UidTracker.Instance.UidsByType[nameof(Menu)], "ContextMenu_"));
            Menu model = new Menu(new List<CfgSection> { section });
            CreateMenuViewModel viewModel = new CreateMenuViewModel(model, _file, _file.FileNames);
            CreateMenuDialog dialog = new CreateMenuDialog { DataContext = viewModel };

            // Only a confirmed dialog adds the menu, into the file chosen in the dialog.
            // Cancelling leaves the model untouched.
            if (dialog.ShowDialog() == true)
            {
                _file.ContextMenuCollection.AddMenu(model, section, viewModel.FileSelector.SelectedFileIndex);
            }
        }


        public ICommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new RelayCommand(DeleteMenu));

        private void DeleteMenu()
        {
            if (SelectedItem != null)
            {
                // The model is matched to the selected view model by uid, ignoring case. Nothing
                // happens when no child is selected or when no menu has that uid.
                Menu item = _file.ContextMenuCollection.Menus.FirstOrDefault(x =>
                    string.Equals(x.Uid, SelectedItem.Uid, StringComparison.OrdinalIgnoreCase));

                if (item != null)
                {
                    _file.ContextMenuCollection.DeleteMenu(item);
                }
            }
        }


        /// <summary>
        /// Mirrors changes in the file's menus collection onto Children, keeping each child at the
        /// same index as its model. Other actions, such as Reset, are ignored.
        /// </summary>
        public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    // Only the first new item is handled. Its position is taken from the model
                    // collection, so the view model is inserted at the matching index and then
                    // expanded and selected.
                    if (args.NewItems[0] is Menu model)
                    {
                        int index = _file.ContextMenuCollection.Menus.IndexOf(model);
                        MenuViewModel viewModel = new MenuViewModel(model, _file, this);

                        Children.Insert(index, viewModel);
                        viewModel.IsExpanded = true;
                        viewModel.IsSelected = true;
                    }
                    break;
                }
                case NotifyCollectionChangedAction.Remove:
                {
                    // The removed child is taken to be the currently selected one, which is the
                    // child whose model DeleteMenu looks up. It is removed and then cleaned up.
                    MenuViewModel viewModel = SelectedItem;

                    Children.Remove(viewModel);
                    viewModel.Cleanup();
                    break;
                }
                case NotifyCollectionChangedAction.Move:
                    // Uses the event's indices directly, which is correct only while Children and
                    // the menus collection are in the same order.
                    Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                    break;
            }
        }


        public void DragOver(IDropInfo dropInfo)
        {
            // Effects are set only when the target is a menu item view model; for any other target
            // they are left unset.
            if (dropInfo.TargetItem is MenuItemBaseViewModel)
            {
                TreeItemViewModel source = (TreeItemViewModel)dropInfo.Data;
                MenuItemBaseViewModel target = (MenuItemBaseViewModel)dropInfo.TargetItem;
                TreeItemViewModel sourceParent = source.Parent;
                TreeItemViewModel targetParent = target.Parent;

                // A dragged tool may go onto any menu item.
                if (dropInfo.Data is CommandViewModel)
                {
                    DragDropHelper.SetupEffects(dropInfo);
                }
                else if (dropInfo.Data is MenuViewModel)
                {
                    // A menu may move only among its siblings below the top level, since a target
                    // whose parent is this collection is refused.
                    if (sourceParent == targetParent && targetParent != this)
                    {
                        DragDropHelper.SetupEffects(dropInfo);
                    }
                }
                else if (dropInfo.Data is MenuItemBaseViewModel)
                {
                    // Any other menu item may move only within its own parent.
                    if (sourceParent == targetParent)
                    {
                        DragDropHelper.SetupEffects(dropInfo);
                    }
                }
            }
        }


        public void Drop(IDropInfo dropInfo)
        {
            if (dropInfo.Data is CommandViewModel tool)
            {
                if (dropInfo.TargetItem is MenuViewModel menuViewModel)
                {
                    Menu parentModel = menuViewModel.GetModel();
                    // The new item's uid is generated against the parent's existing items with a
                    // "MenuItem_" prefix. When the tool is dropped on a menu, the section and the
                    // item are appended at the end.
                    CfgSection section = new CfgSection(UidGenerator.GenerateUid2(parentModel.Items, "MenuItem_"));
                    MenuItem model = new MenuItem(new List<CfgSection> { section })
                    {
                        Intername = tool.Intername,
                        DisplayName = tool.DisplayName
                    };

                    parentModel.AddSection(section);
                    parentModel.Items.Add(model);
                }
                else if (dropInfo.TargetItem is MenuItemBaseViewModel itemViewModel)
                {
                    MenuItemBase model = itemViewModel.GetModel();
                    Menu parentModel = ((MenuViewModel)itemViewModel.Parent).GetModel();
                    int itemIndex = parentModel.Items.IndexOf(model);
                    CfgSection section = new CfgSection(UidGenerator.GenerateUid2(parentModel.Items, "MenuItem_"));
                    MenuItem newModel = new MenuItem(new List<CfgSection> { section })
                    {
                        Intername = tool.Intername,
                        DisplayName = tool.DisplayName
                    };

                    // Both the section and the new item go in at the target's index, so the tool
                    // lands just before the item it was dropped on.
                    parentModel.Insert(itemIndex, section);
                    parentModel.Items.Insert(itemIndex, newModel);
                }
            }
            else
            {
                switch (dropInfo.Data)
                {
                    case MenuViewModel sourceViewModel:
                    {
                        Menu sourceModel = sourceViewModel.GetModel();

                        if (dropInfo.TargetItem is MenuViewModel targetViewModel)
                        {
                            Menu targetModel = targetViewModel.GetModel();

                            if (ReferenceEquals(sourceViewModel.Parent, targetViewModel.Parent))
                            {
                                // The cast needs the parent to be a MenuViewModel, which DragOver
                                // ensures by refusing targets whose parent is this collection.
                                Menu parentModel = ((MenuViewModel)sourceViewModel.Parent).GetModel();
                                // Indices are captured before DragDropHelper.Move runs and are
                                // then used on the parent's Items. For example, source 3 and
                                // target 1 give Move(3, 1), which puts the source at position 1
                                // and shifts the old items at 1 and 2 down by one.
                                int sourceIndex = parentModel.Items.IndexOf(sourceModel);
                                int targetIndex = parentModel.Items.IndexOf(targetModel);

                                DragDropHelper.Move(sourceModel, targetModel);
                                parentModel.Items.Move(sourceIndex, targetIndex);
                            }
                        }
                        else if (dropInfo.TargetItem is MenuItemBaseViewModel targetItemViewModel)
                        {
                            MenuItemBase targetModel = targetItemViewModel.GetModel();
                            Menu targetParentModel = ((MenuViewModel)targetItemViewModel.Parent).GetModel();
                            int targetIndex = targetParentModel.Items.IndexOf(targetModel);

                            // A top-level menu's parent is not a MenuViewModel, so no move happens
                            // for it. A submenu moves only when it is dropped within its own
                            // parent menu.
                            if (sourceViewModel.Parent is MenuViewModel sourceParentViewModel)
                            {
                                Menu sourceParentModel = sourceParentViewModel.GetModel();

                                if (ReferenceEquals(sourceParentModel, targetParentModel))
                                {
                                    int sourceIndex = sourceParentModel.Items.IndexOf(sourceModel);

                                    DragDropHelper.Move(sourceModel, targetModel);
                                    sourceParentModel.Items.Move(sourceIndex, targetIndex);
                                }
                            }
                        }
                        break;
                    }
                    case MenuItemBaseViewModel sourceViewModel:
                    {
                        MenuItemBase sourceModel = sourceViewModel.GetModel();
                        Menu sourceParentModel = ((MenuViewModel)sourceViewModel.Parent).GetModel();
                        int sourceIndex = sourceParentModel.Items.IndexOf(sourceModel);

                        if (dropInfo.TargetItem is MenuViewModel targetViewModel)
                        {
                            Menu targetModel = targetViewModel.GetModel();
                            // The target index comes from the target's parent, but the move is
                            // applied to the source parent's items. This matches only when both
                            // share a parent, which DragOver requires.
                            int targetIndex = ((MenuViewModel)targetViewModel.Parent).GetModel().Items.IndexOf(targetModel);

                            DragDropHelper.Move(sourceModel, targetModel);
                            sourceParentModel.Items.Move(sourceIndex, targetIndex);
                        }
                        else if (dropInfo.TargetItem is MenuItemBaseViewModel targetItemViewModel)
                        {
                            MenuItemBase targetModel = targetItemViewModel.GetModel();
                            int targetIndex = ((MenuViewModel)targetItemViewModel.Parent).GetModel().Items.IndexOf(targetModel);

                            DragDropHelper.Move(sourceModel, targetModel);
                            sourceParentModel.Items.Move(sourceIndex, targetIndex);
                        }
                        break;
                    }
                }
            }
        }


        private void NotificationReceived(QuickLaunchMessage message)
        {
            // Unregistering before the checks means only the first message received is handled,
            // even when that message is ignored below.
            Messenger.Default.Unregister<QuickLaunchMessage>(this, NotificationReceived);

            // A message for any tab index other than 4, or one without a uid, is ignored.
            if (message.TabIndex != 4 || string.IsNullOrEmpty(message.Uid))
            {
                return;
            }

            // A matching child is selected and expanded; when no child has that uid, a warning box
            // is shown.
            TreeItemViewModel item = VisualTreeHelper.FindChild(this, message.Uid);
            if (item != null)
            {
                item.IsSelected = true;
                item.IsExpanded = true;
            }
            else
            {
                MessageBox.Show(Resources.Message_ElementNotFound, Resources.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }


        public void Refresh(CustomizationFile file)
        {
            // Detaching from the previous file first keeps its menu changes from reaching the new
            // children.
            if (_file != null)
            {
                _file.ContextMenuCollection.Menus.CollectionChanged -= OnCollectionChanged;
            }

            _file = file;

            Children.Clear();
            foreach (Menu menu in _file.ContextMenuCollection.Menus)
            {
                Children.Add(new MenuViewModel(menu, _file, this));
            }
            // The child with the alphabetically first ItemName is selected, not the first in model
            // order; a file with no menus selects nothing.
            TreeItemViewModel itemVM = Children.OrderBy(x => x.ItemName).FirstOrDefault();

            if (itemVM != null)
            {
                itemVM.IsSelected = true;
            }

            // Subscribing last means later model changes are applied on top of a complete child
            // list.
            _file.ContextMenuCollection.Menus.CollectionChanged += OnCollectionChanged;
        }
    }
}
