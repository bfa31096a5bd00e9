/*
 * Mirrors a menu model as a tree node. The constructor builds a child view model for each model
 * item by its type, then listens to the model's Items collection. The add, insert and delete
 * commands change only the model: they create a configuration section and a model item, mostly
 * after a confirming dialog. The CollectionChanged handler then creates, moves or removes the
 * matching child, so Children follows Items index for index. Cleanup detaches that handler and
 * cascades to the children. Validation uses the string indexer, which IsValid calls for Uid and
 * DisplayName.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace VelveNix.ViewModels.Menus
{
    class MenuViewModel : MenuItemBaseViewModel, IDataErrorInfoExtended, IDataErrorInfo
    {
        private readonly Models.Menus.Menu _menu;
        /// <summary>
        /// Supplies the tool collection for menu item children and is passed down to submenu view
        /// models and the menu item dialog.
        /// </summary>
        private readonly Models.CustomizationFile _file;
        public MenuViewModel(Models.Menus.Menu menu, Models.CustomizationFile file, ViewModels.General.TreeItemViewModel parent) : base(menu, parent)
        {
            _menu = menu;
            _file = file;
            // Items matching none of the four model types get no child view model.
            foreach (var item in _menu.Items)
            {
                if (item is Models.Menus.MenuSeparator menuSeparator)
                {
                    Children.Add(new MenuSeparatorViewModel(menuSeparator, this));
                }
                else if (item is Models.Menus.MenuItem menuItem)
                {
                    // Menu items get the file's tool collection so each can find its matching
                    // command.
                    Children.Add(new MenuItemViewModel(menuItem, _file.ToolCollection.Tools, this));
                }
                else if (item is Models.Menus.CustomMenuItem customMenuItem)
                {
                    Children.Add(new CustomMenuItemViewModel(customMenuItem, this));
                }
                else if (item is Models.Menus.Menu subMenu)
                {
                    // Submenus recurse with the same file, so a nested menu builds its whole
                    // subtree here.
                    Children.Add(new MenuViewModel(subMenu, _file, this));
                }
            }
            // From here on, changes to the model's Items are mirrored into Children by
            // OnCollectionChanged; Cleanup removes this subscription.
            _menu.Items.CollectionChanged += OnCollectionChanged;
        }
        public override void Cleanup()
        {
            // Detaching first stops the model collection from calling into this view model after
            // it is discarded; each child then cleans up its own subtree.
            _menu.Items.CollectionChanged -= OnCollectionChanged;
            foreach (var child in Children)
            {
                child.Cleanup();
            }
            base.Cleanup();
        }
        public override string ItemName
        {
            get
            {
                // Empty display names fall back to the Uid; otherwise the label is what
                // RegexHelper.GetDisplayName derives from DisplayName.
                if (!string.IsNullOrEmpty(this.DisplayName))
                {
                    return Helpers.RegexHelper.GetDisplayName(DisplayName);
                }
                return this.Uid;
            }
        }
        public override BitmapImage ItemImage
        {
            get
            {
                return Helpers.IconHelper.Instance.GetImageFromResources("Menu");
            }
        }
        public override string Hint
        {
            get
            {
                // Only an IsMainMenu of false selects the popup hint; every other value gets the
                // main menu hint.
                if (_menu.IsMainMenu == false)
                {
                    return Properties.Resources.Hint_PopupMenu;
                }
                return Properties.Resources.Hint_MainMenu;
            }
        }
        /// <summary>
        /// Menus whose Uid is in this set are collapsed in the tree by Visibility.
        /// </summary>
        static readonly HashSet<string> UnusedMenus = new(StringComparer.OrdinalIgnoreCase)
        {
            "ContextMenu",
            "StandardPopupMenu",
            "PanPopupMenu",
            "StatusBarPopupMenu",
            "ZoomDynamicPopupMenu"
        };
        public override System.Windows.Visibility Visibility
        {
            get
            {
                // The set compares ignoring case, so a Uid of "contextmenu" is also collapsed.
                if (UnusedMenus.Contains(this.Uid))
                {
                    return System.Windows.Visibility.Collapsed;
                }
                return System.Windows.Visibility.Visible;
            }
        }
        [PropertyOrder(1)]
        [Editor(typeof(Views.CustomTextBox), typeof(TextBoxEditor))]
        public string DisplayName
        {
            get
            {
                // Unlike a menu item, there is no fallback here, so an empty name fails
                // validation.
                return _menu.DisplayName;
            }
            set
            {
                if (_menu.DisplayName != value)
                {
                    _menu.DisplayName = value;
                    RaisePropertyChanged(nameof(DisplayName));
                    RaisePropertyChanged(nameof(IsValid));
                    RaisePropertyChanged(nameof(ItemName));
                }
            }
        }
        RelayCommand _addMenuItemCommand;
        public ICommand AddMenuItemCommand
        {
            get
            {
                // Created on first read and reused afterwards; the other command properties below
                // follow the same pattern.
                if (_addMenuItemCommand == null)
                {
                    _addMenuItemCommand = new RelayCommand(AddMenuItem);
                }
                return _addMenuItemCommand;
            }
        }
        void AddMenuItem()
        {
            // The Uid is generated from the current items with the "MenuItem_" prefix; the section
            // and model item are built up front but attached to the menu only if the dialog is
            // confirmed.
            var cfg = new Cfg.CfgSection(
                Helpers.UidGenerator.GenerateUid2(_menu.Items, "MenuItem_"));
            var newItem = new Models.Menus.MenuItem(
                new List<Cfg.CfgSection> { cfg });
            // A parentless view model used only as the dialog's DataContext; the tree child for
            // the item is made later by OnCollectionChanged.
            var vm = new MenuItemViewModel(newItem, _file.ToolCollection.Tools, null);
            var dialog = new Views.Menus.CreateMenuItemDialog(_file)
            {
                DataContext = vm
            };
            var result = dialog.ShowDialog();
            // ShowDialog returns false or null on cancel, and then neither the section nor the
            // item reaches the menu.
            if (result.HasValue && result.Value)
            {
                _menu.AddSection(cfg);
                // Adding to Items raises the Add event, whose handler inserts, expands and selects
                // the new child.
                _menu.Items.Add(newItem);
            }
        }
        RelayCommand _addCustomMenuItemCommand;
        public ICommand AddCustomMenuItemCommand
        {
            get
            {
                if (_addCustomMenuItemCommand == null)
                {
                    _addCustomMenuItemCommand = new RelayCommand(AddCustomMenuItem);
                }
                return _addCustomMenuItemCommand;
            }
        }
        void AddCustomMenuItem()
        {
            // Same flow as AddMenuItem, but the custom item gets a dialog without the file and no
            // tool lookup.
            var cfg = new Cfg.CfgSection(
                Helpers.UidGenerator.GenerateUid2(_menu.Items, "MenuItem_"));
            var newItem = new Models.Menus.CustomMenuItem(
                new List<Cfg.CfgSection> { cfg });
            var vm = new CustomMenuItemViewModel(newItem, null);
            var dialog = new Views.Menus.CreateCustomMenuItemDialog
            {
                DataContext = vm
            };
            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                _menu.AddSection(cfg);
                // As with AddMenuItem, the Add event builds the tree child.
                _menu.Items.Add(newItem);
            }
        }
        RelayCommand _addMenuRefCommand;
        public ICommand AddMenuRefCommand
        {
            get
            {
                if (_addMenuRefCommand == null)
                {
                    _addMenuRefCommand = new RelayCommand(AddMenuRef);
                }
                return _addMenuRefCommand;
            }
        }
        void AddMenuRef()
        {
            // Submenus take their Uid from the "Menu_" prefix; the dialog edits a parentless
            // MenuViewModel of the new menu.
            var cfg = new Cfg.CfgSection(
                Helpers.UidGenerator.GenerateUid2(_menu.Items, "Menu_"));
            var newItem = new Models.Menus.Menu(
                new List<Cfg.CfgSection> { cfg });
            var vm = new MenuViewModel(newItem, _file, null);
            var dialog = new Views.Menus.CreateSubmenuDialog
            {
                DataContext = vm
            };
            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                _menu.AddSection(cfg);
                // Adding the menu to Items makes the handler create a full MenuViewModel for it
                // with this node as parent.
                _menu.Items.Add(newItem);
            }
        }
        RelayCommand _addSeparatorCommand;
        public ICommand AddSeparatorCommand
        {
            get
            {
                if (_addSeparatorCommand == null)
                {
                    _addSeparatorCommand = new RelayCommand(AddSeparator);
                }
                return _addSeparatorCommand;
            }
        }
        void AddSeparator()
        {
            // Separators skip the dialog and are appended at once, with a Uid from the "sep"
            // prefix.
            var cfg = new Cfg.CfgSection(
                Helpers.UidGenerator.GenerateUid2(_menu.Items, "sep"));
            var newItem = new Models.Menus.MenuSeparator(
                new List<Cfg.CfgSection> { cfg });
            _menu.AddSection(cfg);
            // The section is added before the item, the same order every add and insert command
            // uses.
            _menu.Items.Add(newItem);
        }
        RelayCommand _insertMenuItemCommand;
        public ICommand InsertMenuItemCommand
        {
            get
            {
                if (_insertMenuItemCommand == null)
                {
                    _insertMenuItemCommand = new RelayCommand(InsertMenuItem);
                }
                return _insertMenuItemCommand;
            }
        }
        void InsertMenuItem()
        {
            var cfg = new Cfg.CfgSection(
                Helpers.UidGenerator.GenerateUid2(_menu.Items, "MenuItem_"));
            var newItem = new Models.Menus.MenuItem(
                new List<Cfg.CfgSection> { cfg });
            var vm = new MenuItemViewModel(newItem, _file.ToolCollection.Tools, null);
            var dialog = new Views.Menus.CreateMenuItemDialog(_file)
            {
                DataContext = vm
            };
            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Section and item go in at the same SelectedChildIndex, placing the new entry
                // before the selected one: with the selection at index 2, the new item takes index
                // 2 and the old one moves to 3.
                _menu.Insert(this.SelectedChildIndex, cfg);
                _menu.Items.Insert(this.SelectedChildIndex, newItem);
            }
        }
        RelayCommand _insertCustomMenuItemCommand;
        public ICommand InsertCustomMenuItemCommand
        {
            get
            {
                if (_insertCustomMenuItemCommand == null)
                {
                    _insertCustomMenuItemCommand = new RelayCommand(InsertCustomMenuItem);
                }
                return _insertCustomMenuItemCommand;
            }
        }
        void InsertCustomMenuItem()
        {
            var cfg = new Cfg.CfgSection(
                Helpers.UidGenerator.GenerateUid2(_menu.Items, "MenuItem_"));
            var newItem = new Models.Menus.CustomMenuItem(
                new List<Cfg.CfgSection> { cfg });
            var vm = new CustomMenuItemViewModel(newItem, null);
            var dialog = new Views.Menus.CreateCustomMenuItemDialog
            {
                DataContext = vm
            };
            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Inserts before the selected child at the same index in both the sections and
                // Items, as InsertMenuItem does.
                _menu.Insert(this.SelectedChildIndex, cfg);
                _menu.Items.Insert(this.SelectedChildIndex, newItem);
            }
        }
        RelayCommand _insertMenuRefCommand;
        public ICommand InsertMenuRefCommand
        {
            get
            {
                if (_insertMenuRefCommand == null)
                {
                    _insertMenuRefCommand = new RelayCommand(InsertMenuRef);
                }
                return _insertMenuRefCommand;
            }
        }
        void InsertMenuRef()
        {
            var cfg = new Cfg.CfgSection(
                Helpers.UidGenerator.GenerateUid2(_menu.Items, "Menu_"));
            var newItem = new Models.Menus.Menu(
                new List<Cfg.CfgSection> { cfg });
            var vm = new MenuViewModel(newItem, _file, null);
            var dialog = new Views.Menus.CreateSubmenuDialog
            {
                DataContext = vm
            };
            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                _menu.Insert(this.SelectedChildIndex, cfg);
                _menu.Items.Insert(this.SelectedChildIndex, newItem);
            }
        }
        RelayCommand _insertSeparatorCommand;
        public ICommand InsertSeparatorCommand
        {
            get
            {
                if (_insertSeparatorCommand == null)
                {
                    _insertSeparatorCommand = new RelayCommand(InsertSeparator);
                }
                return _insertSeparatorCommand;
            }
        }
        void InsertSeparator()
        {
            var cfg = new Cfg.CfgSection(
                Helpers.UidGenerator.GenerateUid2(_menu.Items, "sep"));
            var newItem = new Models.Menus.MenuSeparator(
                new List<Cfg.CfgSection> { cfg });
            // Inserted without a dialog at the selected child's index.
            _menu.Insert(this.SelectedChildIndex, cfg);
            _menu.Items.Insert(this.SelectedChildIndex, newItem);
        }
        RelayCommand _deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new RelayCommand(DeleteItem);
                }
                return _deleteCommand;
            }
        }
        void DeleteItem()
        {
            // Does nothing without a selection; the model item is detached with RemoveFromParents
            // before RemoveAt raises the Remove event.
            if (this.SelectedChild != null)
            {
                _menu.Items[this.SelectedChildIndex].RemoveFromParents();
                // The Remove handler drops SelectedChild from Children, which matches here because
                // the removed index is the selected one.
                _menu.Items.RemoveAt(this.SelectedChildIndex);
            }
        }
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Add, Move and Remove are mirrored; Replace and any unlisted action such as Reset
            // leave Children unchanged.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first new item is handled, so each Add event is expected to carry
                    // one item.
                    if (args.NewItems[0] is Models.Menus.MenuItemBase itemBase)
                    {
                        // Inserting at the model's index keeps Children aligned with Items, which
                        // the insert and delete commands rely on through SelectedChildIndex.
                        var index = args.NewStartingIndex;
                        if (itemBase is Models.Menus.MenuSeparator separator)
                        {
                            var vm = new MenuSeparatorViewModel(separator, this);
                            Children.Insert(index, vm);
                            // Separators are selected but not expanded, unlike the other three
                            // kinds.
                            vm.IsSelected = true;
                        }
                        else if (itemBase is Models.Menus.MenuItem menuItem)
                        {
                            var vm = new MenuItemViewModel(menuItem, _file.ToolCollection.Tools, this);
                            Children.Insert(index, vm);
                            vm.IsExpanded = true;
                            vm.IsSelected = true;
                        }
                        else if (itemBase is Models.Menus.CustomMenuItem customMenuItem)
                        {
                            var vm = new CustomMenuItemViewModel(customMenuItem, this);
                            Children.Insert(index, vm);
                            vm.IsExpanded = true;
                            vm.IsSelected = true;
                        }
                        else if (itemBase is Models.Menus.Menu menu)
                        {
                            // A submenu added later gets a new MenuViewModel that builds its own
                            // children from the menu's current Items.
                            var vm = new MenuViewModel(menu, _file, this);
                            Children.Insert(index, vm);
                            vm.IsExpanded = true;
                            vm.IsSelected = true;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    // Mirrors the model move index for index.
                    Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removes the currently selected child rather than the one at
                    // OldStartingIndex, so this matches only when the removed model item is the
                    // selected one, as in DeleteItem; the removed child is then cleaned up.
                    var child = this.SelectedChild;
                    if (child != null)
                    {
                        Children.Remove(child);
                        child.Cleanup();
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // do nothing
                    break;
            }
        }
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;
                // Checks Uid and DisplayName only; a valid or unlisted column yields an empty
                // string.
                switch (columnName)
                {
                    case "Uid":
                        if (string.IsNullOrEmpty(this.Uid))
                        {
                            result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Uid);
                        }
                        else if (!Helpers.RegexHelper.ValidateUid(this.Uid))
                        {
                            result = string.Format(Properties.Resources.DataErrorInfo_Input, Properties.Resources.Property_Uid);
                        }
                        break;
                    case "DisplayName":
                        if (string.IsNullOrEmpty(this.DisplayName))
                        {
                            result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_DisplayName);
                        }
                        else if (this.DisplayName != this.DisplayName.Trim() || !Helpers.RegexHelper.ValidateDisplayName(this.DisplayName))
                        {
                            result = string.Format(Properties.Resources.DataErrorInfo_Input, Properties.Resources.Property_DisplayName);
                        }
                        break;
                    default:
                        break;
                }
                return result;
            }
        }
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }
        public bool IsValid
        {
            get
            {
                IEnumerable<string> cols = new List<string> { "Uid", "DisplayName" };
                // Valid when both Uid and DisplayName produce no message.
                return cols.All(prop => this[prop] == string.Empty);
            }
        }
        public Models.Menus.Menu GetModel()
        {
            return _menu;
        }
    }
}
