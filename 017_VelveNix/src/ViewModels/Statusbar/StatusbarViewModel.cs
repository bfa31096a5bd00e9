/*
 * Presents the status bar entries of a customization file as a tree of child view models, and
 * edits them through commands, drag and drop, and a quick-launch message. Refresh binds a file: it
 * rebuilds Children in the same order as the file's Statusbar.Items and subscribes to that
 * collection's change events. The commands and Drop change only the model: they register a new
 * CfgSection and then add, insert, move or remove the entry in Items. OnCollectionChanged then
 * mirrors each change into Children by index. That index parity between Items and Children is the
 * shared state, and Delete and Drop turn child indices directly into Items indices.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GongSolutions.Wpf.DragDrop;
using VelveNix.Cfg;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Statusbar;
using VelveNix.Models.Tools;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;
using VelveNix.Views.Statusbar;

namespace VelveNix.ViewModels.Statusbar
{
    /// <summary>
    /// Root of the status bar tree; it also acts as the drop target for tools and for entries
    /// dragged within the list.
    /// </summary>
    class StatusbarViewModel : TreeItemViewModel, IDropTarget
    {
        /// <summary>
        /// Set only by Refresh and null until then; every command and handler except Cleanup
        /// dereferences it without a check, so Refresh must run before any of them.
        /// </summary>
        private CustomizationFile _file;
        private readonly RelayCommand _addItemCommand;
        private readonly RelayCommand _addControlCommand;
        private readonly RelayCommand _addPropertyCommand;
        private readonly RelayCommand _addSeparatorCommand;
        private readonly RelayCommand _insertItemCommand;
        private readonly RelayCommand _insertControlCommand;
        private readonly RelayCommand _insertPropertyCommand;
        private readonly RelayCommand _insertSeparatorCommand;
        private readonly RelayCommand _deleteCommand;

        /// <summary>
        /// A null parent makes this view model the root of its tree.
        /// </summary>
        public StatusbarViewModel()
            : base(null)
        {
            _addItemCommand = new RelayCommand(AddItem);
            _addControlCommand = new RelayCommand(AddControl);
            _addPropertyCommand = new RelayCommand(AddProperty);
            _addSeparatorCommand = new RelayCommand(AddSeparator);
            _insertItemCommand = new RelayCommand(InsertItem);
            _insertControlCommand = new RelayCommand(InsertControl);
            _insertPropertyCommand = new RelayCommand(InsertProperty);
            _insertSeparatorCommand = new RelayCommand(InsertSeparator);
            _deleteCommand = new RelayCommand(Delete);
            // NotificationReceived unregisters itself on entry, so this subscription handles only
            // the first QuickLaunchMessage.
            Messenger.Default.Register<QuickLaunchMessage>(this, NotificationReceived);
        }

        /// <summary>
        /// Detaches from the bound Items collection so later changes no longer reach this instance;
        /// the null check covers the case where Refresh never ran.
        /// </summary>
        public override void Cleanup()
        {
            if (_file != null)
            {
                _file.Statusbar.Items.CollectionChanged -= OnCollectionChanged;
            }
            base.Cleanup();
        }

        public StatusbarItemBaseViewModel SelectedItem
        {
            // Returns null when no child is selected, or when the selected child is not a
            // StatusbarItemBaseViewModel.
            get { return Children.FirstOrDefault(x => x.IsSelected) as StatusbarItemBaseViewModel; }
        }

        #region Add tools

        public ICommand AddItemCommand
        {
            get { return _addItemCommand; }
        }

        /// <summary>
        /// Builds the new entry and its section before the dialog, so the dialog edits the real
        /// model object. The uid comes from the existing Items with the given prefix. Nothing is
        /// added to Children here; only Refresh and the Add branch of OnCollectionChanged create
        /// child view models.
        /// </summary>
        private void AddItem()
        {
            var section = new CfgSection(UidGenerator.GenerateUid2<StatusbarItemBase>(_file.Statusbar.Items, "StatusbarItem_"));
            var item = new StatusbarItem(new List<CfgSection> { section });
            var newStatusbarItemViewModel = new CreateStatusbarItemViewModel(item, _file.FileNames);

            var dialog = new CreateStatusbarItemDialog(_file)
            {
                DataContext = newStatusbarItemViewModel
            };

            bool? dialogResult = dialog.ShowDialog();
            // ShowDialog returns null or false when the dialog is not confirmed; the item and its
            // section are then dropped and the file is left untouched.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // Places the entry under the file the user picked in the dialog's file selector,
                // not next to a selected entry.
                _file.Statusbar.Add(item, section, newStatusbarItemViewModel.FileSelector.SelectedFileIndex);
            }
        }

        public ICommand AddControlCommand
        {
            get { return _addControlCommand; }
        }

        private void AddControl()
        {
            var section = new CfgSection(UidGenerator.GenerateUid2<StatusbarItemBase>(_file.Statusbar.Items, "StatusbarControl_"));
            var control = new StatusbarControl(new List<CfgSection> { section });
            var newStatusbarControlViewModel = new CreateStatusbarControlViewModel(control, _file.FileNames);

            var dialog = new CreateStatusbarControlDialog(_file)
            {
                DataContext = newStatusbarControlViewModel
            };

            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // Copies ClassName and WindowName from the tool Control whose Intername matches
                // the entered one, ignoring case; for example "MyCtrl" matches a tool named
                // "MYCTRL". With no match, the values set in the dialog stay.
                var ctrl = _file.ToolCollection.Tools.OfType<Control>().FirstOrDefault(x => string.Equals(x.Intername, control.Intername, StringComparison.OrdinalIgnoreCase));
                if (ctrl != null)
                {
                    control.ClassName = ctrl.ClassName;
                    control.WindowName = ctrl.WindowName;
                }

                _file.Statusbar.Add(control, section, newStatusbarControlViewModel.FileSelector.SelectedFileIndex);
            }
        }

        public ICommand AddPropertyCommand
        {
            get { return _addPropertyCommand; }
        }

        private void AddProperty()
        {
            var section = new CfgSection(UidGenerator.GenerateUid2<StatusbarItemBase>(_file.Statusbar.Items, "StatusbarProperty_"));
            var prop = new StatusbarProperty(new List<CfgSection> { section });
            var newStatusbarPropertyViewModel = new CreateStatusbarPropertyViewModel(prop, _file.FileNames);

            // Unlike the item and control dialogs, this dialog is built without the file.
            var dialog = new CreateStatusbarPropertyDialog
            {
                DataContext = newStatusbarPropertyViewModel
            };

            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                _file.Statusbar.Add(prop, section, newStatusbarPropertyViewModel.FileSelector.SelectedFileIndex);
            }
        }

        public ICommand AddSeparatorCommand
        {
            get { return _addSeparatorCommand; }
        }

        private void AddSeparator()
        {
            var section = new CfgSection(UidGenerator.GenerateUid2<StatusbarItemBase>(_file.Statusbar.Items, "sep"));
            var separator = new StatusbarSeparator(new List<CfgSection> { section });
            // The section is registered through the last existing entry; with no entry yet it goes
            // under the Statusbar section of the file the add dialogs preselect. Registering
            // before adding keeps the file's sections ahead of the Add event.
            if (!_file.Statusbar.Items.Any())
            {
                _file.Statusbar.Add(separator, section, new FileSelectorViewModel(_file.FileNames).SelectedFileIndex);
                return;
            }
            _file.Statusbar.Items.Last().AddToParent(section);
            _file.Statusbar.Items.Add(separator);
        }

        #endregion

        #region Insert tools

        public ICommand InsertItemCommand
        {
            get { return _insertItemCommand; }
        }

        /// <summary>
        /// Unlike AddItem, the dialog gets an editing view model with no parent and no file choice.
        /// The new entry goes at the selected child's position, under the parent section of the
        /// first entry.
        /// </summary>
        private void InsertItem()
        {
            var section = new CfgSection(UidGenerator.GenerateUid2<StatusbarItemBase>(_file.Statusbar.Items, "StatusbarItem_"));
            var item = new StatusbarItem(new List<CfgSection> { section });
            var newStatusbarItemViewModel = new StatusbarItemViewModel(item, _file.ToolCollection.Tools, null);

            var dialog = new CreateStatusbarItemDialog(_file)
            {
                DataContext = newStatusbarItemViewModel
            };

            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // Enumerable.First throws on an empty sequence, so this path needs at least one
                // existing entry. As in AddSeparator, the section is registered before the Items
                // change so the file's sections are ready when the Add event runs.
                _file.Statusbar.Items.First().InsertIntoParent(SelectedChildIndex, section);
                // The same SelectedChildIndex is used for the section and the entry, which keeps
                // the sections in step with the Items order.
                _file.Statusbar.Items.Insert(SelectedChildIndex, item);
            }
        }

        public ICommand InsertControlCommand
        {
            get { return _insertControlCommand; }
        }

        private void InsertControl()
        {
            var section = new CfgSection(UidGenerator.GenerateUid2<StatusbarItemBase>(_file.Statusbar.Items, "StatusbarControl_"));
            var control = new StatusbarControl(new List<CfgSection> { section });
            // The parent is null because this view model only backs the dialog; the tree child is
            // created later by the Add handler.
            var newStatusbarControlViewModel = new StatusbarControlViewModel(control, null);

            var dialog = new CreateStatusbarControlDialog(_file)
            {
                DataContext = newStatusbarControlViewModel
            };

            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // Same case-insensitive lookup as in AddControl, filling ClassName and WindowName
                // from the matching tool Control.
                var ctrl = _file.ToolCollection.Tools.OfType<Control>().FirstOrDefault(x => string.Equals(x.Intername, control.Intername, StringComparison.OrdinalIgnoreCase));
                if (ctrl != null)
                {
                    control.ClassName = ctrl.ClassName;
                    control.WindowName = ctrl.WindowName;
                }

                _file.Statusbar.Items.First().InsertIntoParent(SelectedChildIndex, section);
                _file.Statusbar.Items.Insert(SelectedChildIndex, control);
            }
        }

        public ICommand InsertPropertyCommand
        {
            get { return _insertPropertyCommand; }
        }

        private void InsertProperty()
        {
            var section = new CfgSection(UidGenerator.GenerateUid2<StatusbarItemBase>(_file.Statusbar.Items, "StatusbarProperty_"));
            var prop = new StatusbarProperty(new List<CfgSection> { section });
            var newStatusbarPropertyViewModel = new StatusbarPropertyViewModel(prop, null);

            var dialog = new CreateStatusbarPropertyDialog
            {
                DataContext = newStatusbarPropertyViewModel
            };

            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                _file.Statusbar.Items.First().InsertIntoParent(SelectedChildIndex, section);
                _file.Statusbar.Items.Insert(SelectedChildIndex, prop);
            }
        }

        public ICommand InsertSeparatorCommand
        {
            get { return _insertSeparatorCommand; }
        }

        /// <summary>
        /// Needs no dialog: it inserts a separator immediately at the selected position, with the
        /// same sections-first order and the same need for an existing first entry as the other
        /// insert commands.
        /// </summary>
        private void InsertSeparator()
        {
            var section = new CfgSection(UidGenerator.GenerateUid2<StatusbarItemBase>(_file.Statusbar.Items, "sep"));
            var separator = new StatusbarSeparator(new List<CfgSection> { section });
            _file.Statusbar.Items.First().InsertIntoParent(SelectedChildIndex, section);
            _file.Statusbar.Items.Insert(SelectedChildIndex, separator);
        }

        #endregion

        public ICommand DeleteCommand
        {
            get { return _deleteCommand; }
        }

        /// <summary>
        /// Looks up the model through SelectedChildIndex, which is valid only while Children
        /// mirrors Items index for index. The child view model is removed afterwards by the Remove
        /// branch of OnCollectionChanged.
        /// </summary>
        private void Delete()
        {
            if (SelectedChild != null)
            {
                StatusbarItemBase toDelete = _file.Statusbar.Items[SelectedChildIndex];
                _file.Statusbar.Remove(toDelete);
            }
        }

        /// <summary>
        /// Only Add, Remove and Move are handled. Other actions, such as Replace or Reset, leave
        /// Children as it is until the next Refresh.
        /// </summary>
        public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    AddItem(args);
                    break;
                case NotifyCollectionChangedAction.Remove:

                    RemoveItem(args);
                    break;
                case NotifyCollectionChangedAction.Move:

                    MoveItems(args);
                    break;
            }
        }

        /// <summary>
        /// Handles only the first entry of NewItems and inserts it at NewStartingIndex, so a
        /// child's index equals its model's index in Items. The new child is selected, so added or
        /// inserted entries become the selection. An entry of any other type gets no child view
        /// model.
        /// </summary>
        private void AddItem(NotifyCollectionChangedEventArgs args)
        {
            var item = (StatusbarItemBase)args.NewItems[0];
            int insertIndex = args.NewStartingIndex;

            if (item is StatusbarSeparator)
            {
                var newItemVm = new StatusbarSeparatorViewModel((StatusbarSeparator)item, this);
                Children.Insert(insertIndex, newItemVm);
                newItemVm.IsSelected = true;
            }
            else if (item is StatusbarItem)
            {
                // Status bar items also receive the file's tool list.
                var newItemVm = new StatusbarItemViewModel((StatusbarItem)item, _file.ToolCollection.Tools, this);
                Children.Insert(insertIndex, newItemVm);
                newItemVm.IsSelected = true;
            }
            else if (item is StatusbarProperty)
            {
                var newItemVm = new StatusbarPropertyViewModel((StatusbarProperty)item, this);
                Children.Insert(insertIndex, newItemVm);
                newItemVm.IsSelected = true;
            }
            else if (item is StatusbarControl)
            {
                var newItemVm = new StatusbarControlViewModel((StatusbarControl)item, this);
                Children.Insert(insertIndex, newItemVm);
                newItemVm.IsSelected = true;
            }
        }

        /// <summary>
        /// Ignores the event data and removes whatever child is selected. This matches Items only
        /// when the removal came from Delete, which removes the selected entry.
        /// </summary>
        private void RemoveItem(NotifyCollectionChangedEventArgs args)
        {
            Children.Remove(SelectedChild);
        }

        /// <summary>
        /// Applies the same old and new indices to Children; for example Items.Move(4, 1) becomes
        /// Children.Move(4, 1), which keeps the two lists aligned.
        /// </summary>
        private void MoveItems(NotifyCollectionChangedEventArgs args)
        {
            int oldIndex = args.OldStartingIndex;
            int newIndex = args.NewStartingIndex;
            Children.Move(oldIndex, newIndex);
        }

        /// <summary>
        /// Accepts commands, controls and existing status bar entries, and only when the pointer is
        /// over a status bar entry. In every other case no effects are set up, so the drop is not
        /// offered.
        /// </summary>
        public void DragOver(IDropInfo dropInfo)
        {
            if (dropInfo.Data is CommandViewModel)
            {
                if (dropInfo.TargetItem is StatusbarItemBaseViewModel)
                {
                    DragDropHelper.SetupEffects(dropInfo);
                }
            }
            else if (dropInfo.Data is ControlViewModel)
            {
                if (dropInfo.TargetItem is StatusbarItemBaseViewModel)
                {
                    DragDropHelper.SetupEffects(dropInfo);
                }
            }
            else if (dropInfo.Data is StatusbarItemBaseViewModel)
            {
                if (dropInfo.TargetItem is StatusbarItemBaseViewModel)
                {
                    DragDropHelper.SetupEffects(dropInfo);
                }
            }
        }

        /// <summary>
        /// Turns a dropped command or control into a new model entry at the drop's InsertIndex, or
        /// reorders an existing entry. All three paths change only Items and leave Children to
        /// OnCollectionChanged.
        /// </summary>
        public void Drop(IDropInfo dropInfo)
        {
            var currentModel = dropInfo.Data;

            if (currentModel is CommandViewModel)
            {
                var vm = (CommandViewModel)currentModel;
                if (dropInfo.TargetItem is StatusbarItemBaseViewModel)
                {
                    var section = new CfgSection(UidGenerator.GenerateUid2<StatusbarItemBase>(_file.Statusbar.Items, "StatusbarItem_"));
                    var sections = new List<CfgSection> { section };
                    // A dropped command becomes a StatusbarItem that keeps the command's Intername
                    // and DisplayName.
                    var item = new StatusbarItem(sections) { Intername = vm.Intername, DisplayName = vm.DisplayName };

                    int index = dropInfo.InsertIndex;
                    // As with the insert commands, the section is registered through the first
                    // entry's parent, before the Items insert, at the same index.
                    _file.Statusbar.Items.First().InsertIntoParent(index, section);
                    _file.Statusbar.Items.Insert(index, item);
                }
            }
            else if (currentModel is ControlViewModel)
            {
                var vm = (ControlViewModel)currentModel;
                if (dropInfo.TargetItem is StatusbarItemBaseViewModel)
                {
                    var section = new CfgSection(UidGenerator.GenerateUid2<StatusbarItemBase>(_file.Statusbar.Items, "StatusbarControl_"));
                    var sections = new List<CfgSection> { section };
                    // A control's DisplayName is taken from its Intername; ClassName and
                    // WindowName are copied directly, so no tool lookup is needed here.
                    var item = new StatusbarControl(sections) { Intername = vm.Intername, DisplayName = vm.Intername, ClassName = vm.ClassName, WindowName = vm.WindowName };

                    int index = dropInfo.InsertIndex;
                    _file.Statusbar.Items.First().InsertIntoParent(index, section);
                    _file.Statusbar.Items.Insert(index, item);
                }
            }
            else if (currentModel is StatusbarItemBaseViewModel)
            {
                var currentStatusbarItemVm = (StatusbarItemBaseViewModel)currentModel;
                var currentStatusbarItemModel = currentStatusbarItemVm.GetModel();

                if (dropInfo.TargetItem is StatusbarItemBaseViewModel)
                {
                    var targetStatusbarItemVm = (StatusbarItemBaseViewModel)dropInfo.TargetItem;
                    var targetStatusbarItemModel = targetStatusbarItemVm.GetModel();

                    // Both indices are read from Children and then used on Items, which depends on
                    // the two lists being aligned.
                    int currentIndex = Children.IndexOf(currentStatusbarItemVm);
                    int targetIndex = Children.IndexOf(targetStatusbarItemVm);

                    // The models' sections are moved before Items.Move raises the Move event,
                    // which MoveItems then mirrors into Children.
                    DragDropHelper.Move(currentStatusbarItemModel, targetStatusbarItemModel);
                    _file.Statusbar.Items.Move(currentIndex, targetIndex);
                }
            }
        }

        private void NotificationReceived(QuickLaunchMessage message)
        {
            // Unregistering comes first, so even an ignored message ends the subscription and
            // later quick-launch messages are not received.
            Messenger.Default.Unregister<QuickLaunchMessage>(this, NotificationReceived);

            // A message is acted on only when TabIndex is 3 and a uid is present.
            if (message.TabIndex != 3 || string.IsNullOrEmpty(message.Uid))
            {
                return;
            }

            // Searches this tree for a child with the message's uid; a hit is selected and
            // expanded, and a miss shows a warning box.
            var item = VisualTreeHelper.FindChild(this, message.Uid);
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

        /// <summary>
        /// Binds a new file. It unsubscribes from the previous Items, rebuilds Children in Items
        /// order with the same type dispatch as the Add handler, and subscribes only after the
        /// rebuild. Entries of any other type are skipped, which would break the index parity that
        /// Delete and Drop rely on.
        /// </summary>
        public void Refresh(CustomizationFile file)
        {
            if (_file != null)
            {
                _file.Statusbar.Items.CollectionChanged -= OnCollectionChanged;
            }

            _file = file;
            Children.Clear();
            foreach (var item in file.Statusbar.Items)
            {
                if (item is StatusbarSeparator)
                {
                    Children.Add(new StatusbarSeparatorViewModel((StatusbarSeparator)item, this));
                    continue;
                }
                if (item is StatusbarItem)
                {
                    Children.Add(new StatusbarItemViewModel((StatusbarItem)item, _file.ToolCollection.Tools, this));
                    continue;
                }
                if (item is StatusbarProperty)
                {
                    Children.Add(new StatusbarPropertyViewModel((StatusbarProperty)item, this));
                    continue;
                }
                if (item is StatusbarControl)
                {
                    Children.Add(new StatusbarControlViewModel((StatusbarControl)item, this));
                }
            }
            // Subscribing last means the rebuild itself never triggers OnCollectionChanged, and a
            // second Refresh with the same file does not attach the handler twice.
            _file.Statusbar.Items.CollectionChanged += OnCollectionChanged;
        }
    }
}
