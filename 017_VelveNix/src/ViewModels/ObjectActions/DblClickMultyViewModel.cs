/*
 * Shows in the tree the command bound to the parent object action's multiple-object double click,
 * as at most one child CommandViewModel. Intername names the bound command; the constructor and
 * AddExistingCommand find it by a case-insensitive match among the file's Command tools. Changing
 * Intername writes the value back into the parent ObjectActionViewModel's DblClickMulty. Add is
 * enabled only while there is no child, delete only while there is one, and find-in-palette
 * broadcasts the name through the MVVM Light messenger.
 */
using GalaSoft.MvvmLight.Command;
using VelveNix.Models;
using VelveNix.Models.Aliases;
using VelveNix.Models.ObjectActions;
using VelveNix.Models.Tools;
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;
using VelveNix.Views.Tools;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.ObjectActions
{
    /// <summary>
    /// Двойное нажатие мыши по нескольким объектам
    /// </summary>
    internal class DblClickMultyViewModel : TreeItemViewModel
    {
        /// <summary>
        /// Kept so later command lookups and new child view models use the same file and alias set
        /// that were passed to the constructor.
        /// </summary>
        private readonly CustomizationFile _file;
        private readonly AliasFile _aliasFile;
        /// <summary>
        /// Name of the bound command; empty or null means nothing is bound.
        /// </summary>
        private string _intername;
        private readonly RelayCommand _addExistingCommandCommand;
        private readonly RelayCommand _deleteCommandCommand;
        private readonly RelayCommand _findToolCommand;

        public DblClickMultyViewModel(string intername, TreeItemViewModel parent, CustomizationFile file, AliasFile aliasFile) : base(parent)
        {
            _intername = intername;
            _file = file;
            _aliasFile = aliasFile;
            if (!string.IsNullOrEmpty(_intername))
            {
                // If no Command tool matches, the name is kept but no child is shown, so delete
                // and find stay disabled while add stays enabled.
                var command = file.ToolCollection.Tools.OfType<Command>().FirstOrDefault(x => string.Equals(x.Intername, Intername, StringComparison.OrdinalIgnoreCase));
                if (command != null)
                {
                    Children.Add(new CommandViewModel(command, file, aliasFile, this));
                }
            }
            _addExistingCommandCommand = new RelayCommand(AddExistingCommand, CanAddCommand);
            _deleteCommandCommand = new RelayCommand(DeleteCommand, CanDeleteCommand);
            _findToolCommand = new RelayCommand(FindTool, CanFindTool);
        }

        /// <summary>
        /// The parent's display name picks one of two resource captions, so the default actions
        /// entry gets its own label.
        /// </summary>
        public override string ItemName => Parent.ItemName == Properties.Resources.DefaultActionsName ? Properties.Resources.DoubleClickMultipleObjectsDefault : Properties.Resources.DoubleClickMultipleObjects;

        public override System.Windows.Media.Imaging.BitmapImage ItemImage => Helpers.IconHelper.Instance.GetImageFromResources("DoubleClick");

        public override string Hint => string.Empty;

        [PropertyOrder(0)]
        [ReadOnly(true)]
        public string Intername
        {
            get { return _intername; }
            set
            {
                // The parent is written only on a real change, so setting the same name again
                // raises no notification and touches no model.
                if(_intername != value)
                {
                    _intername = value;
                    RaisePropertyChanged(nameof(Intername));
                    // Only an ObjectActionViewModel parent receives the value; with any other
                    // parent the change stays on this node.
                    if (Parent is ObjectActionViewModel vm)
                    {
                        vm.DblClickMulty = value;
                    }
                }
            }
        }

        #region Добавить команду

        private bool CanAddCommand()
        {
            // Keeps the node to one bound command: once a child exists, another can be added only
            // after DeleteCommand.
            return Children.Count == 0;
        }

        /// <summary>
        /// Добавить существующую команду
        /// </summary>
        public ICommand AddExistingCommandCommand => _addExistingCommandCommand;

        /// <summary>
        /// Добавить существующую команду
        /// </summary>
        private void AddExistingCommand()
        {
            var dialog = new CommandSelectorDialog(_file);
            // A cancelled dialog or an empty selection leaves the binding unchanged.
            if ((bool)dialog.ShowDialog() && !string.IsNullOrEmpty(dialog.SelectedCommandIntername))
            {
                // The dialog result is matched against Intername, and the stored value
                // below is the command's Intername.
                var command = _file.ToolCollection.Tools.OfType<Command>().FirstOrDefault(x=>string.Equals(x.Intername, dialog.SelectedCommandIntername, StringComparison.OrdinalIgnoreCase));
                if (command != null)
                {
                    // Set before the child is added, so the parent model already holds the new
                    // name when the tree changes.
                    Intername = command.Intername;
                    Children.Add(new CommandViewModel(command, _file, _aliasFile, this));
                }
            }
        }

        #endregion

        #region Удалить команду

        /// <summary>
        /// Удалить команду
        /// </summary>
        public ICommand DeleteCommandCommand => _deleteCommandCommand;

        /// <summary>
        /// Удалить команду
        /// </summary>
        private void DeleteCommand()
        {
            // Clears the view first and then the name; the Intername setter pushes the empty
            // string into the parent's DblClickMulty.
            Children.Clear();
            Intername = string.Empty;
        }

        private bool CanDeleteCommand()
        {
            return Children.Any();
        }

        #endregion

        #region Выбрать в палитре

        /// <summary>
        /// Выбрать в палитре
        /// </summary>
        public ICommand FindToolCommand => _findToolCommand;

        /// <summary>
        /// Выбрать в палитре
        /// </summary>
        private void FindTool()
        {
            // Sent with the token "FindCommand"; any receiver registered for that notification
            // decides how to locate the tool.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<string>(Intername, "FindCommand"));
        }

        private bool CanFindTool()
        {
            // Needs both a child and a name, because a name with no matching command produces no
            // child.
            return Children.Any() && !string.IsNullOrEmpty(Intername);
        }

        #endregion

        #region Свойства

        public bool IsValid => true;

        #endregion
    }
}
