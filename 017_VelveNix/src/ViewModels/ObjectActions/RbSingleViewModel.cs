/*
 * Represents the right-button single-object slot of an object action as a tree node that refers to
 * a context menu by Uid. The constructor resolves the stored Uid in the file's context menu
 * collection and shows that menu as the child when found. The commands keep the parent
 * ObjectActionViewModel's RbSingle value, Intername and Children in step. Adding is enabled only
 * while no child exists, and deleting only while one does.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using VelveNix.Cfg;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Menus;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.Views.Menus;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.ObjectActions
{
    internal class RbSingleViewModel : TreeItemViewModel
    {
        #region Fields

        private string _intername;
        private readonly CustomizationFile _file;
        private readonly RelayCommand _addNewMenuCommand;
        private readonly RelayCommand _addExistingMenuCommand;
        private readonly RelayCommand _deleteMenuCommand;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// A null or empty intername leaves the node without children. A Uid with no
        /// case-insensitive match in ContextMenuCollection does the same, while Intername still
        /// holds it.
        /// </summary>
        public RbSingleViewModel(string intername, CustomizationFile file, TreeItemViewModel parent) : base(parent)
        {
            _intername = intername;
            _file = file;

            if (!string.IsNullOrEmpty(_intername))
            {
                var menu = _file.ContextMenuCollection.Menus.FirstOrDefault(x => string.Equals(x.Uid, Intername, System.StringComparison.OrdinalIgnoreCase));
                if (menu != null)
                {
                    Children.Add(new Menus.MenuViewModel(menu, _file, this));
                }
            }
            
            _addNewMenuCommand = new RelayCommand(AddNewMenu, CanAddMenu);
            _addExistingMenuCommand = new RelayCommand(AddExistingMenu, CanAddMenu);
            _deleteMenuCommand = new RelayCommand(DeleteMenu, CanDeleteMenu);
        }

        #endregion // Constructors

        #region TreeItemViewModel

        /// <summary>
        /// The label depends on the parent: the default-actions parent gets the default wording,
        /// and any other parent gets the plain one.
        /// </summary>
        public override string ItemName => Parent.ItemName == Resources.DefaultActionsName ? Resources.RightButtonSingleObjectDefault : Resources.RightButtonSingleObject;

        public override System.Windows.Media.Imaging.BitmapImage ItemImage =>
            IconHelper.Instance.GetImageFromResources("ShortcutMenu");

        public override string Hint => string.Empty;

        #endregion // TreeItemViewModel

        #region Public Properties

        /// <summary>
        /// Read-only for the property grid; the commands still change it in code.
        /// </summary>
        [PropertyOrder(0)]
        [ReadOnly(true)]
        public string Intername
        {
            get => _intername;
            set
            {
                if (_intername != value)
                {
                    _intername = value;
                    RaisePropertyChanged("Intername");
                }
            }
        }

        #endregion // Public Properties

        #region Menu Commands

        public ICommand AddNewMenuCommand => _addNewMenuCommand;

        private void AddNewMenu()
        {
            // The Uid is generated from the existing context menus with the prefix ContextMenu_.
            // The menu view model has no parent while it serves the dialog; the tree child is
            // created with this node as parent once the dialog is confirmed.
            var cfgSection = new CfgSection(UidGenerator.GenerateUid2(_file.ContextMenuCollection.Menus,
                "ContextMenu_"));
            var menu = new Menu(new()
            {
                cfgSection
            });

            var menuVm = new Menus.MenuViewModel(menu, _file, null);

            var createSubmenuWindow = new CreateSubmenuDialog
            {
                DataContext = menuVm
            };

            if (createSubmenuWindow.ShowDialog() == true)
            {
                // The menu is added to the file's collection, and its Uid is written to the parent
                // action and to Intername before it is shown as a child.
                _file.ContextMenuCollection.AddMenu(menu, cfgSection);
                ((ObjectActionViewModel)Parent).RbSingle = menu.Uid;
                Intername = menu.Uid;
                Children.Add(new Menus.MenuViewModel(menu, _file, this));
            }
        }

        private bool CanAddMenu()
        {
            return Children.Count == 0;
        }

        public ICommand AddExistingMenuCommand => _addExistingMenuCommand;

        private void AddExistingMenu()
        {
            // An existing menu is attached only if the dialog returns true, a Uid was chosen, and
            // that Uid still names a context menu.
            var dialog = new SelectPopupMenuDialog(_file);
            if (dialog.ShowDialog() == true && !string.IsNullOrEmpty(dialog.SelectedMenuUid))
            {
                var menu =
                    _file.ContextMenuCollection.Menus.FirstOrDefault(x =>
                        string.Equals(x.Uid, dialog.SelectedMenuUid, System.StringComparison.OrdinalIgnoreCase));
                if (menu != null)
                {
                    ((ObjectActionViewModel)Parent).RbSingle = menu.Uid;
                    Intername = menu.Uid;
                    Children.Add(new Menus.MenuViewModel(menu, _file, this));
                }
            }
        }

        public ICommand DeleteMenuCommand => _deleteMenuCommand;

        /// <summary>
        /// Only the reference is dropped; the menu itself stays in ContextMenuCollection.
        /// </summary>
        private void DeleteMenu()
        {
            Children.Clear();
            ((ObjectActionViewModel)Parent).RbSingle = string.Empty;
            Intername = string.Empty;
        }

        private bool CanDeleteMenu()
        {
            return Children.Any();
        }

        #endregion // Menu Commands
        
        #region Validation

        /// <summary>
        /// This node has no checks of its own and always reports valid.
        /// </summary>
        public bool IsValid => true;

        #endregion // Validation
    }
}
