/*
 * Keeps a tree of MenuViewModel children in step with a customization file's main menu collection
 * and lets the user edit it through commands and drag-and-drop. Refresh must be called first: it
 * binds the file, rebuilds the children and subscribes to the model's Menus collection. The add,
 * insert and delete commands change only the model, and the tree follows through
 * OnCollectionChanged. Drop works directly on configuration sections and model item lists. A
 * QuickLaunch message can select a node by Uid once after construction.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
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
using VelveNix.Views;
using VelveNix.Views.Menus;

namespace VelveNix.ViewModels.Menus
{
    internal class MainMenuCollectionViewModel : TreeItemViewModel, IDropTarget
    {
        #region Fields

        /// <summary>
        /// Null until Refresh runs; the commands dereference it, so they must not run before a file
        /// is bound.
        /// </summary>
        private CustomizationFile _file;
        private readonly RelayCommand _addMenuCommand;
        private readonly RelayCommand _insertMenuCommand;
        private readonly RelayCommand _deleteCommand;

        #endregion // Fields
        
        #region Constructors

        /// <summary>
        /// The root node has no parent. The QuickLaunch registration made here is removed again by
        /// the first message received.
        /// </summary>
        public MainMenuCollectionViewModel() : base(null)
        {
            _addMenuCommand = new RelayCommand(AddMenu);
            _insertMenuCommand = new RelayCommand(InsertMenu);
            _deleteCommand = new RelayCommand(DeleteMenu);

            Messenger.Default.Register<QuickLaunchMessage>(this, NotificationReceived);
        }

        #endregion // Constructors

        /// <summary>
        /// Detaches from the model collection so it stops updating this tree, then cleans up every
        /// child before the base cleanup.
        /// </summary>
        public override void Cleanup()
        {
            if (_file != null)
            {
                _file.MainMenuCollection.Menus.CollectionChanged -= OnCollectionChanged;
            }

            foreach (var child in Children)
            {
                child.Cleanup();
            }
            
            base.Cleanup();
        }

        #region Public Properties

        /// <summary>
        /// Null when no child is selected or when the selected child is not a MenuViewModel.
        /// </summary>
        public MenuViewModel SelectedItem => Children.FirstOrDefault(x => x.IsSelected) as MenuViewModel;

        #endregion // Public Properties

        #region Menu Commands

        public ICommand AddMenuCommand => _addMenuCommand;

        private void AddMenu()
        {
            // The new Uid is generated from the Uids tracked for the Menu type, with the prefix
            // MainMenu_.
            var cfgSection =
                new CfgSection(UidGenerator.GenerateUid3(
                    UidTracker.Instance.UidsByType[typeof(Menu).Name], "MainMenu_"));
            var menu = new Menu(new()
            {
                cfgSection
            });

            // The dialog edits the menu in place; nothing reaches the file unless it returns true.
            var createVm = new CreateMenuViewModel(menu, _file, _file.FileNames);

            var window = new CreateMenuDialog
            {
                DataContext = createVm
            };

            if (window.ShowDialog() == true)
            {
                // Adding to the model raises CollectionChanged, so OnCollectionChanged creates,
                // expands and selects the new tree node, not this method.
                _file.MainMenuCollection.AddMenu(menu, cfgSection, createVm.FileSelector.SelectedFileIndex);
            }
        }

        public ICommand InsertMenuCommand => _insertMenuCommand;

        private void InsertMenu()
        {
            var cfgSection =
                new CfgSection(UidGenerator.GenerateUid3(
                    UidTracker.Instance.UidsByType[typeof(Menu).Name], "MainMenu_"));
            var menu = new Menu(new()
            {
                cfgSection
            });

            // The view model gets no parent because it serves only as the dialog's data context;
            // the tree node is created later from the collection event.
            var menuVm = new MenuViewModel(menu, _file, null);

            var createSubmenuWindow = new CreateSubmenuDialog
            {
                DataContext = menuVm
            };

            if (createSubmenuWindow.ShowDialog() == true)
            {
                // The menu goes to the selected position. At index 0 there is no previous menu, so
                // null is passed. Otherwise the model of the child just above is passed: with the
                // third child selected (index 2), that is the second child's model.
                if (SelectedChildIndex == 0)
                {
                    _file.MainMenuCollection.InsertMenu(menu, SelectedChildIndex, cfgSection, null);
                }
                else
                {
                    var prev = (MenuViewModel)Children[SelectedChildIndex - 1];
                    _file.MainMenuCollection.InsertMenu(menu, SelectedChildIndex, cfgSection, prev.GetModel());
                }
            }
        }

        public ICommand DeleteCommand => _deleteCommand;

        private void DeleteMenu()
        {
            if (SelectedItem != null)
            {
                // The model is looked up in the file by Uid, case-insensitively, rather than taken
                // from the view model.
                var model = _file.MainMenuCollection.Menus.FirstOrDefault(x =>
                    string.Equals(x.Uid, SelectedItem.Uid, System.StringComparison.OrdinalIgnoreCase));

                if (model != null)
                {
                    _file.MainMenuCollection.DeleteMenu(model);
                }
            }
        }

        #endregion // Menu Commands

        #region INotifyCollectionChanged

        public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                // The new view model is inserted at the model's own index so the tree order
                // matches the collection; only the first new item of the event is handled.
                case NotifyCollectionChangedAction.Add:
                {
                    if (args.NewItems[0] is Menu model)
                    {
                        var index = _file.MainMenuCollection.Menus.IndexOf(model);
                        var vm = new MenuViewModel(model, _file, this);
                        Children.Insert(index, vm);

                        vm.IsExpanded = true;
                        vm.IsSelected = true;
                    }

                    break;
                }
                // The removed child is taken to be the selected one rather than read from the
                // event arguments, so this relies on a removal arriving while the removed menu is
                // selected, as DeleteMenu arranges.
                case NotifyCollectionChangedAction.Remove:
                {
                    var vm = SelectedItem;
                    Children.Remove(vm);
                    vm.Cleanup();
                    break;
                }
                // Moves are mirrored index for index, which keeps Children aligned with Menus
                // after a reorder at the top level.
                case NotifyCollectionChangedAction.Move:
                    Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                    break;
            }
        }

        #endregion // INotifyCollectionChanged

        #region IDropTarget

        /// <summary>
        /// A drop is enabled only through DragDropHelper.SetupEffects, and only over a menu or menu
        /// item. Commands may be dropped on any such target, while menus and items may only move
        /// among siblings with the same parent.
        /// </summary>
        public void DragOver(IDropInfo dropInfo)
        {
            if (dropInfo.TargetItem is MenuItemBaseViewModel)
            {
                var source = (TreeItemViewModel)dropInfo.Data;
                var target = (MenuItemBaseViewModel)dropInfo.TargetItem;

                var sourceParent = source.Parent;
                var targetParent = target.Parent;

                if (dropInfo.Data is CommandViewModel)
                {
                    DragDropHelper.SetupEffects(dropInfo);
                }
                else if (dropInfo.Data is MenuViewModel)
                {
                    if (sourceParent == targetParent)
                    {
                        DragDropHelper.SetupEffects(dropInfo);
                    }
                }
                else if (dropInfo.Data is MenuItemBaseViewModel)
                {
                    if (sourceParent == targetParent)
                    {
                        DragDropHelper.SetupEffects(dropInfo);
                    }
                }
            }
        }

        public void Drop(IDropInfo dropInfo)
        {
            // A dropped command becomes a new MenuItem that copies its Intername and DisplayName
            // and gets a fresh MenuItem_ Uid generated from the target menu's items.
            if (dropInfo.Data is CommandViewModel)
            {
                var source = (CommandViewModel)dropInfo.Data;

                if (dropInfo.TargetItem is MenuViewModel)
                {
                    var target = ((MenuViewModel)dropInfo.TargetItem).GetModel();

                    var cfg = new CfgSection(UidGenerator.GenerateUid2(target.Items, "MenuItem_"));
                    var cfgSections = new List<CfgSection>();
                    cfgSections.Add(cfg);
                    var item = new Models.Menus.MenuItem(cfgSections)
                    {
                        Intername = source.Intername,
                        DisplayName = source.DisplayName
                    };

                    target.AddSection(cfg);
                    target.Items.Add(item);
                }
                else if (dropInfo.TargetItem is MenuItemBaseViewModel)
                {
                    var target = (MenuItemBaseViewModel)dropInfo.TargetItem;
                    var item = target.GetModel();
                    var parent = ((MenuViewModel)target.Parent).GetModel();
                    
                    var index = parent.Items.IndexOf(item);

                    var cfg = new CfgSection(UidGenerator.GenerateUid2(parent.Items, "MenuItem_"));
                    var cfgSections = new List<CfgSection>();
                    cfgSections.Add(cfg);
                    var newItem = new Models.Menus.MenuItem(cfgSections)
                    {
                        Intername = source.Intername,
                        DisplayName = source.DisplayName
                    };

                    // Dropping on an item inserts the new one at that item's index, so it lands
                    // just before it, in the sections and in the item list alike.
                    parent.Insert(index, cfg);
                    parent.Items.Insert(index, newItem);
                }
            }
            else if (dropInfo.Data is MenuViewModel)
            {
                var from = (MenuViewModel)dropInfo.Data;
                var menu = from.GetModel();

                if (dropInfo.TargetItem is MenuViewModel)
                {
                    var to = (MenuViewModel)dropInfo.TargetItem;
                    var model = to.GetModel();

                    // Two top-level menus are reordered by moving the first configuration section
                    // under their shared parent section and then moving the entry in Menus, which
                    // in turn moves the tree child. With sections A, B, C, dragging A onto C
                    // removes A and inserts it at index 2, giving B, C, A, and Move(0, 2) gives
                    // the same order in Menus.
                    if (from.Parent == this && to.Parent == this)
                    {
                        var sectionOfMenu = menu.Container.Sections.First();
                        var sectionOfModel = model.Container.Sections.First();

                        var parentMenu = sectionOfMenu.Parent;
                        var parentModel = sectionOfModel.Parent;

                        // Test for first-level items
                        if (parentMenu == parentModel)
                        {
                            var sourceIndex = parentMenu.Children.IndexOf(sectionOfMenu);
                            var targetIndex = parentModel.Children.IndexOf(sectionOfModel);

                            parentModel.Children.Remove(sectionOfMenu);
                            parentModel.Children.Insert(targetIndex, sectionOfMenu);

                            _file.MainMenuCollection.Menus.Move(sourceIndex, targetIndex);
                        }
                    }
                    else if (from.Parent is MenuViewModel && to.Parent is MenuViewModel)
                    {
                        var fromParent = (MenuViewModel)from.Parent;
                        var toParent = (MenuViewModel)to.Parent;

                        // Submenus are reordered only inside the same parent menu:
                        // DragDropHelper.Move updates the sections first, then the item list is
                        // moved to the target's index.
                        if (fromParent == toParent)
                        {
                            var items = fromParent.GetModel().Items;

                            var sourceIndex = items.IndexOf(menu);
                            var targetIndex = items.IndexOf(model);

                            DragDropHelper.Move(menu, model);

                            items.Move(sourceIndex, targetIndex);
                        }
                    }
                }
                else if (dropInfo.TargetItem is MenuItemViewModel)
                {
                    var to = (MenuItemViewModel)dropInfo.TargetItem;
                    var model = to.GetModel();
                    var parent = ((MenuViewModel)to.Parent).GetModel();

                    var targetIndex = parent.Items.IndexOf(model);

                    if (from.Parent is MenuViewModel)
                    {
                        var fromParent = ((MenuViewModel)from.Parent).GetModel();
                        // A submenu dropped on a plain item moves only when both belong to the
                        // same parent menu.
                        if (fromParent == parent)
                        {
                            var sourceIndex = fromParent.Items.IndexOf(menu);

                            DragDropHelper.Move(menu, model);

                            fromParent.Items.Move(sourceIndex, targetIndex);
                        }
                    }
                }
            }
            else if (dropInfo.Data is MenuItemBaseViewModel)
            {
                // Items are moved within their own parent's Items, using the target's index in its
                // parent. DragOver allows this only when both share a parent, so both indices
                // refer to the same list.
                var from = (MenuItemBaseViewModel)dropInfo.Data;
                var menu = from.GetModel();
                var parent = ((MenuViewModel)from.Parent).GetModel();

                var sourceIndex = parent.Items.IndexOf(menu);

                if (dropInfo.TargetItem is MenuViewModel)
                {
                    var to = (MenuViewModel)dropInfo.TargetItem;
                    var model = to.GetModel();
                    var toParent = ((MenuViewModel)to.Parent).GetModel();
                    var targetIndex = toParent.Items.IndexOf(model);

                    DragDropHelper.Move(menu, model);

                    parent.Items.Move(sourceIndex, targetIndex);
                }
                else if (dropInfo.TargetItem is MenuItemBaseViewModel)
                {
                    var to = (MenuItemBaseViewModel)dropInfo.TargetItem;
                    var model = to.GetModel();
                    var toParent = ((MenuViewModel)to.Parent).GetModel();   
                    var targetIndex = toParent.Items.IndexOf(model);

                    DragDropHelper.Move(menu, model);

                    parent.Items.Move(sourceIndex, targetIndex);
                }
            }
        }

        #endregion // IDropTarget

        /// <summary>
        /// Unregisters at once, so only the first QuickLaunch message after construction is
        /// handled. It acts only for tab index 1 with a non-empty Uid, selecting and expanding the
        /// matching node or warning when none is found.
        /// </summary>
        private void NotificationReceived(QuickLaunchMessage message)
        {
            Messenger.Default.Unregister<QuickLaunchMessage>(this, NotificationReceived);

            if (message.TabIndex == 1 && !string.IsNullOrEmpty(message.Uid))
            {
                var vm = VisualTreeHelper.FindChild(this, message.Uid);
                if (vm != null)
                {
                    vm.IsSelected = true;
                    vm.IsExpanded = true;
                }
                else
                {
                    MessageBox.Show(Resources.Message_ElementNotFound, Resources.MessageBox_Warning, MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Switches to another file. Unsubscribing from the old collection first stops it updating
        /// this tree. The children are then rebuilt in collection order and the first is selected,
        /// and only then is the new collection subscribed so later model changes flow into the
        /// tree.
        /// </summary>
        public void Refresh(CustomizationFile file)
        {
            if (_file != null)
            {
                _file.MainMenuCollection.Menus.CollectionChanged -= OnCollectionChanged;
            }

            _file = file;

            Children.Clear();

            foreach (var menu in _file.MainMenuCollection.Menus)
            {
                Children.Add(new MenuViewModel(menu, _file, this));
            }

            if (Children.Any())
            {
                Children.First().IsSelected = true;
            }

            _file.MainMenuCollection.Menus.CollectionChanged += OnCollectionChanged;
        }
    }

    /// <summary>
    /// Holds the main menu tree and the tool collection shown together on the main menu tab; both
    /// are assigned from outside.
    /// </summary>
    internal class MainMenuTabViewModel : TabViewModel
    {
        public MainMenuCollectionViewModel MenuCollectionVm { get; set; }
        public ToolCollectionViewModel ToolCollectionVm { get; set; }

        public MainMenuTabViewModel()
        {
        }
    }
}
