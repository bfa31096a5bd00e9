/*
 * Tree node for the multiple-object right button action. It binds at most one context menu, shown
 * as a child MenuViewModel, and stores that menu's Uid in Intername. A menu can be created through
 * CreateSubmenuDialog, picked through SelectPopupMenuDialog, or unbound. Each of these paths
 * writes the Uid into the parent's RbMulty itself, because the Intername setter here does not, so
 * the parent must be an ObjectActionViewModel. Both add commands share CanAddMenu, so they are
 * enabled only while no menu is bound.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System;
using System.ComponentModel;
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Menus;
using VelveNix.Models;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.Linq;
using VelveNix.Models.Menus;
using VelveNix.Views.Menus;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using VelveNix.Helpers;
using VelveNix.Models.ObjectActions;

namespace VelveNix.ViewModels.ObjectActions
{
    internal class RbMultyViewModel : TreeItemViewModel
    {
        /// <summary>
        /// Uid of the bound context menu; empty or null means none is bound.
        /// </summary>
        private string _intername;
        private readonly CustomizationFile _file;
        private readonly RelayCommand _addNewMenuCommand;
        private readonly RelayCommand _addExistingMenuCommand;
        private readonly RelayCommand _deleteMenuCommand;

        public RbMultyViewModel(string intername, CustomizationFile file, TreeItemViewModel parent) : base(parent)
        {
            _intername = intername;
            _file = file;
            if (!string.IsNullOrEmpty(_intername))
            {
                // Menus are matched by Uid ignoring case; an unknown Uid leaves the node without a
                // child but keeps the stored value.
                var menu = file.ContextMenuCollection.Menus.FirstOrDefault(x => string.Equals(x.Uid, Intername, StringComparison.OrdinalIgnoreCase));
                if (menu != null)
                {
                    Children.Add(new MenuViewModel(menu, file, this));
                }
            }
            _addNewMenuCommand = new RelayCommand(AddNewMenu, CanAddMenu);
            _addExistingMenuCommand = new RelayCommand(AddExistingMenu, CanAddMenu);
            _deleteMenuCommand = new RelayCommand(DeleteMenu, CanDeleteMenu);
        }

        #region Визуальные

        /// <summary>
        /// The caption depends on whether the parent is the default actions entry.
        /// </summary>
        public override string ItemName => Parent.ItemName == Properties.Resources.DefaultActionsName ? Properties.Resources.RightButtonMultipleObjectsDefault : Properties.Resources.RightButtonMultipleObjects;

        public override BitmapImage ItemImage => IconHelper.Instance.GetImageFromResources("ShortcutMenu");

        public override string Hint => string.Empty;

        #endregion

        [PropertyOrder(0)]
        [ReadOnly(true)]
        public string Intername
        {
            get { return _intername; }
            set
            {
                // Updates only this node; the caller has to set the parent's RbMulty separately.
                if (_intername != value)
                {
                    _intername = value;
                    RaisePropertyChanged(nameof(Intername));
                }
            }
        }

        #region Добавить меню

        /// <summary>
        /// Создать новое меню
        /// </summary>
        public ICommand AddNewMenuCommand => _addNewMenuCommand;

        private void AddNewMenu()
        {
            // A fresh uid with the prefix "ContextMenu_" is generated from the existing menus, and
            // its section backs the new menu before the dialog edits it.
            var section = new Cfg.CfgSection(UidGenerator.GenerateUid2<Menu>(_file.ContextMenuCollection.Menus, "ContextMenu_"));
            var newMenu = new Menu(new List<Cfg.CfgSection> { section });
            // While the dialog edits the menu, this view model has no parent; the tree gets its
            // own MenuViewModel after confirmation.
            var menuViewVm = new MenuViewModel(newMenu, _file, null);
            var dialog = new CreateSubmenuDialog { DataContext = menuViewVm };
            if ((bool)dialog.ShowDialog())
            {
                // The menu enters the file's collection only after confirmation; a cancelled
                // dialog leaves the file unchanged.
                _file.ContextMenuCollection.AddMenu(newMenu, section);
                ((ObjectActionViewModel)Parent).RbMulty = newMenu.Uid;
                Intername = newMenu.Uid;
                Children.Add(new MenuViewModel(newMenu, _file, this));
            }
        }

        private bool CanAddMenu()
        {
            // Shared by both add commands, so neither a new menu nor an existing one can be bound
            // while a child is present.
            return Children.Count == 0;
        }

        /// <summary>
        /// Выбрать существующее меню
        /// </summary>
        public ICommand AddExistingMenuCommand => _addExistingMenuCommand;

        /// <summary>
        /// Добавить существующее меню
        /// </summary>
        private void AddExistingMenu()
        {
            var dialog = new SelectPopupMenuDialog(_file);
            // A cancelled dialog or an empty selection changes nothing.
            if ((bool)dialog.ShowDialog() && !string.IsNullOrEmpty(dialog.SelectedMenuUid))
            {
                var menu = _file.ContextMenuCollection.Menus.FirstOrDefault(x=>string.Equals(x.Uid, dialog.SelectedMenuUid, StringComparison.OrdinalIgnoreCase));
                if (menu != null)
                {
                    ((ObjectActionViewModel)Parent).RbMulty = menu.Uid;
                    Intername = menu.Uid;
                    Children.Add(new MenuViewModel(menu, _file, this));
                }
            }
        }

        #endregion

        #region Удалить меню

        /// <summary>
        /// Удалить меню
        /// </summary>
        public ICommand DeleteMenuCommand => _deleteMenuCommand;

        /// <summary>
        /// Удалить меню
        /// </summary>
        private void DeleteMenu()
        {
            // No call here touches the file's context menu collection; only the shown child, the
            // parent's RbMulty and the stored Uid are cleared.
            Children.Clear();
            ((ObjectActionViewModel)Parent).RbMulty = string.Empty;
            Intername = string.Empty;
        }

        private bool CanDeleteMenu()
        {
            // Delete is enabled whenever a menu child is shown, even if its Uid was set some other
            // way.
            return Children.Any();
        }

        #endregion

        #region Свойства

        public bool IsValid => true;

        #endregion

    }
}
