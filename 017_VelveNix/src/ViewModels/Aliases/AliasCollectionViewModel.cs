/*
 * Keeps a sorted list of rows, one per alias in an AliasFile, and turns add, delete and drop
 * actions into changes on that file. Refresh must run first: it sets the alias file and the
 * customization file, rebuilds the rows and subscribes to the file's Aliases collection. From then
 * on, that collection's Add and Remove events update the rows. Adding goes through a dialog and
 * changes only the model; the row appears through OnCollectionChanged. Quick-launch messages for
 * this tab select an alias by command name.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GongSolutions.Wpf.DragDrop;
using VelveNix.Cfg;
using VelveNix.Comparers;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Aliases;
using VelveNix.Properties;
using VelveNix.ViewModels.Tools;
using VelveNix.Views.Aliases;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace VelveNix.ViewModels.Aliases;

internal class AliasCollectionViewModel : ViewModelBase, IDropTarget
{
    #region Fields

    /// <summary>
    /// Set by Refresh; add, delete, drop and the collection handler all assume it is set.
    /// </summary>
    private AliasFile _aliasFile;

    /// <summary>
    /// Passed on to every row and dialog, which use it to look up commands.
    /// </summary>
    private CustomizationFile _file;

    private readonly ObservableCollection<AliasViewModel> _items;

    private readonly ICollectionView _collectionView;

    private AliasViewModel _selectedItem;

    private readonly RelayCommand _addAliasCommand;

    private readonly RelayCommand _editAliasCommand;

    private readonly RelayCommand _deleteAliasCommand;

    #endregion

    #region Constructor and destructor

    public AliasCollectionViewModel()
    {
        _items = new ObservableCollection<AliasViewModel>();

        _collectionView = CollectionViewSource.GetDefaultView(_items);

        // Sorts the same way as the accelerator list, and only when the default view is a
        // ListCollectionView.
        if (CollectionView is ListCollectionView collectionView)
            collectionView.CustomSort = new AliasComparer("LocalName", ListSortDirection.Ascending);

        _addAliasCommand = new RelayCommand(AddAlias);

        _editAliasCommand = new RelayCommand(EditAlias, () => SelectedItem != null);

        _deleteAliasCommand = new RelayCommand(DeleteAlias, () => SelectedItem != null);

        Messenger.Default.Register<QuickLaunchMessage>(this, NotificationReceived);
    }

    #endregion

    #region Methods

    public override void Cleanup()
    {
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

    public AliasViewModel SelectedItem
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

    #region AddAliasCommand

    public ICommand AddAliasCommand
    {
        get
        {
            return _addAliasCommand;
        }
    }

    private void AddAlias()
    {
        // The dialog edits this empty alias through its row view model; the alias is added to the
        // file only on OK.
        Alias alias = new(new CfgProperty("", "", "s"));

        AliasViewModel vm = new(alias, _aliasFile, _file);

        CreateAliasDialog aliasDialog = new(_file)
        {
            DataContext = vm
        };

        var resAlias = aliasDialog.ShowDialog();

        if (resAlias.HasValue && resAlias.Value)
        {
            // No row is added here; OnCollectionChanged inserts it when the file's collection
            // reports the new alias.
            _aliasFile.AddAlias(alias);
        }
    }

    #endregion

    #region EditAliasCommand

    public ICommand EditAliasCommand
    {
        get
        {
            return _editAliasCommand;
        }
    }

    private void EditAlias()
    { }

    #endregion

    #region DeleteAliasCommand

    public ICommand DeleteAliasCommand
    {
        get
        {
            return _deleteAliasCommand;
        }
    }

    private void DeleteAlias()
    {
        if (MessageBox.Show(Resources.Message_DeleteAlias, Resources.MessageBox_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
            // Removes by the selected row's name; the row then leaves through the Remove case of
            // OnCollectionChanged.
            _aliasFile.RemoveAlias(SelectedItem.Name);
        }
    }

    #endregion

    #region Events

    public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                if (args.NewItems[0] is Alias alias)
                {
                    AliasViewModel vm = new(alias, _aliasFile, _file);

                    // Inserted at the index the model reports, which keeps _items in the model's
                    // order; the view sorts it for display.
                    _items.Insert(args.NewStartingIndex, vm);

                    SelectedItem = vm;
                }
                break;

            case NotifyCollectionChangedAction.Remove:
                // The removed alias is not looked up: the selected row is taken to be the one
                // removed, which holds when DeleteAlias removed the selected alias.
                _items.Remove(SelectedItem);
                break;
        }
    }

    #endregion

    #region MVVM Light Message

    private void NotificationReceived(QuickLaunchMessage message)
    {
        // Only messages with tab index 8 and a non-empty Uid are handled; the Uid is compared with
        // each alias's command name, ignoring case.
        if (message.TabIndex == 8 && !string.IsNullOrEmpty(message.Uid))
        {
            AliasViewModel item = _items.FirstOrDefault(x => string.Equals(x.Intername, message.Uid, StringComparison.OrdinalIgnoreCase));

            if (item != null)
            {
                SelectedItem = item;

                CollectionView.MoveCurrentTo(SelectedItem);
            }
            else
            {
                MessageBox.Show(Resources.Message_ElementNotFound, Resources.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }

    #endregion

    #region Drag 'n' Drop

    public void DragOver(IDropInfo dropInfo)
    {
        if (dropInfo.Data is CommandViewModel
            && dropInfo.TargetItem is AliasViewModel)
        {
            DragDropHelper.SetupEffects(dropInfo);
        }
    }

    public void Drop(IDropInfo dropInfo)
    {
        if (dropInfo.Data is CommandViewModel)
        {
            CommandViewModel tool = dropInfo.Data as CommandViewModel;

            if (dropInfo.TargetItem is AliasViewModel)
            {
                // Same flow as AddAlias, except the new alias is bound to the dropped command's
                // Intername.
                Models.Aliases.Alias alias = new(new CfgProperty("", "", "s"))
                {
                    Intername = tool.Intername
                };

                AliasViewModel vm = new(alias, _aliasFile, _file);

                CreateAliasDialog aliasDialog = new(_file)
                {
                    DataContext = vm
                };

                var resAlias = aliasDialog.ShowDialog();

                if (resAlias.HasValue && resAlias.Value)
                {
                    _aliasFile.AddAlias(alias);
                }
            }
        }
    }

    #endregion

    #region Refresh

    /// <summary>
    /// Detaches from the previous alias file before switching, so its later events no longer reach
    /// this list.
    /// </summary>
    public void Refresh(AliasFile aliasFile, CustomizationFile file)
    {
        if (_aliasFile != null)
        {
            _aliasFile.Aliases.CollectionChanged -= OnCollectionChanged;
        }

        _aliasFile = aliasFile;

        _file = file;

        _items.Clear();

        foreach (var item in _aliasFile.Aliases)
            _items.Add(new AliasViewModel(item, _aliasFile, _file));

        _aliasFile.Aliases.CollectionChanged += OnCollectionChanged;
    }

    #endregion
}
