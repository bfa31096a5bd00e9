/*
 * Keeps a sorted list of rows for the accelerators of the loaded customization file, one row per
 * comma-separated shortcut, so an accelerator holding "Ctrl+K,Ctrl+L" yields two rows. Refresh
 * must run before any command: it sets the file, rebuilds the rows and subscribes to the model's
 * accelerator collection, whose Add and Remove events then add or drop rows here. Adding, editing,
 * deleting and dropping a command open dialogs and change the model. Appending a shortcut to an
 * existing accelerator changes no collection, so that row is added directly. Messenger messages
 * select a row for quick launch, or add and remove rows on request from elsewhere.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GongSolutions.Wpf.DragDrop;
using VelveNix.Cfg;
using VelveNix.Comparers;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Accelerators;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Tools;
using VelveNix.Views.Accelerators;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace VelveNix.ViewModels.Accelerators;

/// <summary>
/// Also acts as a drop target for command view models dropped onto an accelerator row; see DragOver
/// and Drop.
/// </summary>
internal class AcceleratorCollectionViewModel : TreeItemViewModel, IDropTarget
{
    #region Fields

    /// <summary>
    /// Set by Refresh and null until then; Cleanup checks for null, while the commands and handlers
    /// assume it is set.
    /// </summary>
    private CustomizationFile _file;

    /// <summary>
    /// Row source; one entry per shortcut, so one Accelerator may back several rows.
    /// </summary>
    private readonly ObservableCollection<AcceleratorViewModel> _items;

    /// <summary>
    /// Default WPF view over _items; the list binds to it and it applies the sort below.
    /// </summary>
    private readonly ICollectionView _collectionView;

    private AcceleratorViewModel _selectedItem;

    private readonly RelayCommand _addAcceleratorCommand;

    private readonly RelayCommand _editAcceleratorCommand;

    private readonly RelayCommand _deleteAcceleratorCommand;

    #endregion

    #region Constructor and destructor

    public AcceleratorCollectionViewModel() : base(null)
    {
        _items = new ObservableCollection<AcceleratorViewModel>();

        _collectionView = CollectionViewSource.GetDefaultView(_items);

        // CustomSort exists only on ListCollectionView, which is the default view type for an
        // ObservableCollection; any other view type leaves rows in insertion order.
        if (_collectionView is ListCollectionView collectionView)
            collectionView.CustomSort = new AcceleratorComparer("LocalName", ListSortDirection.Ascending);

        _addAcceleratorCommand = new RelayCommand(AddAccelerator);

        // Edit and delete are enabled only while a row is selected.
        _editAcceleratorCommand = new RelayCommand(EditAccelerator, () => SelectedItem != null);

        _deleteAcceleratorCommand = new RelayCommand(DeleteAccelerator, () => SelectedItem != null);

        Messenger.Default.Register<QuickLaunchMessage>(this, NotificationReceived);

        // The "AddShortcut" and "RemoveShortcut" tokens limit these two registrations to messages
        // sent with the same token.
        Messenger.Default.Register<Tuple<Accelerator, string>>(this, "AddShortcut", NotificationAddShortcutReceived);

        Messenger.Default.Register<string>(this, "RemoveShortcut", NotificationRemoveShortcutReceived);
    }

    #endregion

    #region Methods

    public override void Cleanup()
    {
        if (_file != null)
        {
            // Detaches from the model so a discarded view model no longer receives its add and
            // remove events.
            _file.AcceleratorCollection.Accelerators.CollectionChanged -= OnCollectionChanged;
        }

        base.Cleanup();
    }

    #endregion

    #region View MODEL properties

    public ICollectionView CollectionView
    {
        get
        {
            return _collectionView;
        }
    }

    public AcceleratorViewModel SelectedItem
    {
        get
        {
            return _selectedItem;
        }
        set
        {
            if (_selectedItem != value)
            {
                _selectedItem = value;

                RaisePropertyChanged(nameof(SelectedItem));
            }
        }
    }

    #endregion

    #region AddAcceleratorCommand

    public ICommand AddAcceleratorCommand
    {
        get
        {
            return _addAcceleratorCommand;
        }
    }

    private void AddAccelerator()
    {
        // Blank property for the new accelerator; the dialog fills in command and shortcut through
        // the view model.
        CfgProperty cfg = new("", "", "s");
        Accelerator accelerator = new(new List<CfgProperty> { cfg });

        // The dialog offers the file's FileNames, and its selected index later picks which file
        // receives the accelerator.
        CreateAcceleratorViewModel vm = new(accelerator, _file, this, _file.FileNames);

        CreateAcceleratorDialog acceleratorDialog = new(_file)
        {
            DataContext = vm
        };

        var res = acceleratorDialog.ShowDialog();

        if (res.HasValue && res.Value)
        {
            int fileIndex = vm.FileSelector.SelectedFileIndex;

            // Looks for an accelerator for the same command in the chosen file, because one
            // Accelerator can carry several shortcuts.
            Accelerator existingAccelerator = _file.AcceleratorCollection.ExistingAccelerator(vm.Intername, fileIndex);

            if (existingAccelerator == null)
            {
                // No row is added here, unlike the else branch; rows for new accelerators come
                // from the Add case of OnCollectionChanged.
                _file.AcceleratorCollection.AddAccelerator(accelerator, cfg, fileIndex);
            }
            else
            {
                // Appends to the comma-separated list, so "Ctrl+K" becomes "Ctrl+K,Ctrl+L"; no
                // collection changes, so the row for the new shortcut is added by hand below.
                existingAccelerator.Shortcut += "," + vm.Shortcut;

                AcceleratorViewModel acceleratorVm = new(existingAccelerator, vm.Shortcut, _file, this);

                _items.Add(acceleratorVm);
            }
        }
    }

    #endregion

    #region EditAcceleratorCommand

    public ICommand EditAcceleratorCommand
    {
        get
        {
            return _editAcceleratorCommand;
        }
    }

    private void EditAccelerator()
    {
        // Works on a copy built from the selected row's command and shortcut, so cancelling leaves
        // the row unchanged; on OK only the shortcut is copied back.
        CfgProperty cfg = new(SelectedItem.Intername, SelectedItem.Shortcut, "s");
        Accelerator accelerator = new(new List<CfgProperty> { cfg });

        AcceleratorViewModel vm = new(accelerator, "", _file, this);

        CreateAcceleratorDialog acceleratorDialog = new(_file)
        {
            DataContext = vm
        };

        var res = acceleratorDialog.ShowDialog();

        if (res.HasValue && res.Value)
        {
            SelectedItem.Shortcut = accelerator.Shortcut;
        }
    }

    #endregion

    #region DeleteAcceleratorCommand

    public ICommand DeleteAcceleratorCommand
    {
        get
        {
            return _deleteAcceleratorCommand;
        }
    }

    private void DeleteAccelerator()
    {
        if (MessageBox.Show(Resources.Message_DeleteShortcut, Resources.MessageBox_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
            // Matches the command name and checks that the row's shortcut appears in the split
            // shortcut list; both comparisons ignore case.
            Accelerator accelerator = _file.AcceleratorCollection.Accelerators.FirstOrDefault(x => x.Intername.Equals(SelectedItem.Intername, StringComparison.OrdinalIgnoreCase)
                                                                                                   && x.Shortcut.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(SelectedItem.Shortcut,
                                                                                                                                                                             StringComparer.OrdinalIgnoreCase));
            if (accelerator != null)
            {
                // With several shortcuts only this one is cut out, e.g. "Ctrl+K,Ctrl+L" minus
                // "Ctrl+L" leaves "Ctrl+K"; the model's collection is unchanged, so the row is
                // removed here.
                if (accelerator.Shortcut.Contains(','))
                {
                    var shortcuts = accelerator.Shortcut.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

                    shortcuts.Remove(SelectedItem.Shortcut);

                    accelerator.Shortcut = string.Join(",", shortcuts);

                    _items.Remove(SelectedItem);
                }
                else
                {
                    // Last shortcut: the whole accelerator is deleted, and its row is removed
                    // through the Remove case of OnCollectionChanged.
                    _file.AcceleratorCollection.DeleteAccelerator(accelerator);
                }
            }
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Mirrors the model's accelerator collection into rows; only Add and Remove are handled, and
    /// only the first item of each event is read.
    /// </summary>
    public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                if (args.NewItems[0] is Accelerator newAccelerator)
                {
                    AcceleratorViewModel vm = new(newAccelerator, newAccelerator.Shortcut, _file, this);

                    // A new accelerator is added with its stored Shortcut as the shortcut for its
                    // row.
                    _items.Add(vm);

                    // Selecting the new row makes it the current choice for Edit and Delete.
                    SelectedItem = vm;
                }
                break;

            case NotifyCollectionChangedAction.Remove:
                if (args.OldItems[0] is Accelerator acceleratorToRemove)
                {
                    // Finds the row by shortcut text, ignoring case; the first match is removed,
                    // and nothing happens if none matches.
                    AcceleratorViewModel itemToRemove = _items.FirstOrDefault(x => string.Equals(x.Shortcut, acceleratorToRemove.Shortcut, StringComparison.OrdinalIgnoreCase));

                    if (itemToRemove != null)
                    {
                        _items.Remove(itemToRemove);
                    }
                }
                break;
        }
    }

    #endregion

    #region MVVM Light Message

    private void NotificationReceived(QuickLaunchMessage message)
    {
        // Only messages with tab index 5 and a non-empty Uid are handled; the Uid is compared with
        // each row's command name, ignoring case.
        if (message.TabIndex == 5 && !string.IsNullOrEmpty(message.Uid))
        {
            AcceleratorViewModel item = _items.FirstOrDefault(x => string.Equals(x.Intername, message.Uid, StringComparison.OrdinalIgnoreCase));

            if (item != null)
            {
                SelectedItem = item;

                // Also sets the view's current item, which controls bound to the view can follow.
                CollectionView.MoveCurrentTo(SelectedItem);
            }
            else
            {
                MessageBox.Show(Resources.Message_ElementNotFound, Resources.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }

    private void NotificationAddShortcutReceived(Tuple<Accelerator, string> message)
    {
        // The sender supplies both the accelerator and the single shortcut for the new row; the
        // model is not changed here.
        AcceleratorViewModel vm = new(message.Item1, message.Item2, _file, this);

        _items.Add(vm);
    }

    private void NotificationRemoveShortcutReceived(string message)
    {
        RemoveItem(message);
    }

    #endregion

    #region Drag 'n' Drop

    /// <summary>
    /// Drop effects are set only when a command is dragged onto an accelerator row; in every other
    /// case they are left unset.
    /// </summary>
    public void DragOver(IDropInfo dropInfo)
    {
        if (dropInfo.Data is CommandViewModel
            && dropInfo.TargetItem is AcceleratorViewModel)
        {
            DragDropHelper.SetupEffects(dropInfo);
        }
    }

    public void Drop(IDropInfo dropInfo)
    {
        if (dropInfo.Data is CommandViewModel)
        {
            CommandViewModel tool = (CommandViewModel)dropInfo.Data;

            if (dropInfo.TargetItem is AcceleratorViewModel)
            {
                // Same flow as AddAccelerator, except the new accelerator starts with the dropped
                // command's Intername.
                CfgProperty cfg = new("", "", "s");
                Accelerator accelerator = new(new List<CfgProperty> { cfg })
                {
                    Intername = tool.Intername
                };

                // Unlike AddAccelerator, the file list here comes from the accelerator collection;
                // the existing accelerator is looked up by command in the chosen file.
                List<string> fileNames = _file.AcceleratorCollection.Files;

                CreateAcceleratorViewModel vm = new(accelerator, _file, this, fileNames);

                CreateAcceleratorDialog acceleratorDialog = new(_file)
                {
                    DataContext = vm
                };

                var res = acceleratorDialog.ShowDialog();

                if (res.HasValue && res.Value)
                {
                    // If the command already has an accelerator in the chosen file, the shortcut
                    // is appended to it as in AddAccelerator; otherwise a new accelerator is
                    // added.
                    Accelerator existingAccelerator = _file.AcceleratorCollection.ExistingAccelerator(vm.Intername, vm.FileSelector.SelectedFileIndex);

                    if (existingAccelerator == null)
                    {
                        _file.AcceleratorCollection.AddAccelerator(accelerator, cfg, vm.FileSelector.SelectedFileIndex);
                    }
                    else
                    {
                        existingAccelerator.Shortcut += "," + vm.Shortcut;

                        AcceleratorViewModel acceleratorVm = new(existingAccelerator, vm.Shortcut, _file, this);

                        _items.Add(acceleratorVm);
                    }
                }
            }
        }
    }

    #endregion

    #region Refresh

    /// <summary>
    /// Unsubscribes from the previous file before switching, so its later changes no longer reach
    /// this list.
    /// </summary>
    public void Refresh(CustomizationFile file)
    {
        if (_file != null)
        {
            _file.AcceleratorCollection.Accelerators.CollectionChanged -= OnCollectionChanged;
        }

        _file = file;

        _items.Clear();

        foreach (var item in _file.AcceleratorCollection.Accelerators)
        {
            // Empty entries are dropped, so "Ctrl+K,,Ctrl+L" gives two rows and an empty Shortcut
            // gives none.
            string[] shortcuts = item.Shortcut.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var shortcut in shortcuts)
            {
                _items.Add(new AcceleratorViewModel(item, shortcut, _file, this));
            }
        }
        // Subscribed after the rows are rebuilt, so only later model changes reach
        // OnCollectionChanged.
        _file.AcceleratorCollection.Accelerators.CollectionChanged += OnCollectionChanged;
    }

    #endregion

    /// <summary>
    /// Removes the first row whose shortcut matches, ignoring case; an unknown shortcut does
    /// nothing. This method also handles the "RemoveShortcut" message.
    /// </summary>
    public void RemoveItem(string shortcut)
    {
        AcceleratorViewModel acceleratorToRemove = _items.FirstOrDefault(x => x.Shortcut.Equals(shortcut, StringComparison.OrdinalIgnoreCase));

        if (acceleratorToRemove != null)
        {
            _items.Remove(acceleratorToRemove);
        }
    }
}
