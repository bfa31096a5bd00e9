/*
 * Shows a ribbon configuration's quick access toolbar as the root of a tree whose children mirror
 * the toolbar's Items. Refresh must run before editing: it stores the file and ribbon, re-queries
 * the commands, rebuilds Children and moves the CollectionChanged subscription to the new toolbar.
 * The add, insert and delete commands change only the toolbar model; OnCollectionChanged then
 * creates, removes or moves child nodes, expanding and selecting each added one. Children is
 * exposed through its default collection view.
 */
using GalaSoft.MvvmLight.Command;
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.ViewModels.General;
using VelveNix.Views.Ribbon;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace VelveNix.ViewModels.Ribbon;

internal class RibbonQuickAccessToolbarViewModel : _TreeRootViewModel
{
    #region Fields

    #region Auto properties

    /// <summary>
    /// Taken once for Children; Refresh clears and refills that same collection, so this view stays
    /// valid across refreshes.
    /// </summary>
    private readonly ICollectionView _collectionView;

    #endregion

    #region Other fields

    /// <summary>
    /// Both stay null until Refresh is called. Until then, GetModel would dereference null; the
    /// commands stay disabled.
    /// </summary>
    private CustomizationFile _file;
    private RibbonConfiguration _ribbon;

    #endregion

    #region Commands

    private readonly RelayCommand _addButtonCommand;
    private readonly RelayCommand _insertButtonCommand;
    private readonly RelayCommand _deleteItemCommand;

    #endregion

    #endregion

    #region CTOR

    public RibbonQuickAccessToolbarViewModel()
    {
        _collectionView = CollectionViewSource.GetDefaultView(Children);
        _addButtonCommand = new RelayCommand(AddButton, CanEditToolbar);
        _insertButtonCommand = new RelayCommand(InsertButton, CanEditToolbar);
        _deleteItemCommand = new RelayCommand(DeleteItem, CanEditToolbar);
    }

    /// <summary>
    /// Enabled only when a ribbon is set whose content file has a toolbar and which has a commands
    /// file; before Refresh, or after one with an incomplete ribbon, all three commands are
    /// disabled.
    /// </summary>
    private bool CanEditToolbar() =>
        _ribbon is { ContentFile.QuickAccessToolbarRoot.RibbonQuickAccessToolbar: not null, CommandsFile: not null };

    #endregion

    #region Properties

    public ICollectionView CollectionView => _collectionView;

    #endregion

    #region Commands

    #region AddButtonCommand

    public System.Windows.Input.ICommand AddButtonCommand => _addButtonCommand;

    private void AddButton()
    {
        // New buttons are small without text. The view model here only backs the dialog; Children
        // is not touched, since nodes are made in OnCollectionChanged from changes the toolbar's
        // Items report.
        var button = RibbonCommandButton.MakeCommandButton();
        button.ButtonStyle = RibbonButtonStyle.SmallWithoutText;

        var vm = new RibbonCommandButtonViewModel(button, this, _file, _ribbon.CommandsFile);

        var window = new CreateRibbonCommandButtonDialog(_file)
        {
            DataContext = vm
        };

        var result = window.ShowDialog();
        // Only an explicit true from ShowDialog keeps the button; cancel or close drops it.
        if (result.HasValue && result.Value)
        {
            _ribbon.ContentFile.QuickAccessToolbarRoot.RibbonQuickAccessToolbar.AddButton(button);
        }
    }

    #endregion

    #region InsertButtonCommand

    public System.Windows.Input.ICommand InsertButtonCommand => _insertButtonCommand;

    private void InsertButton()
    {
        var button = RibbonCommandButton.MakeCommandButton();
        button.ButtonStyle = RibbonButtonStyle.SmallWithoutText;

        var vm = new RibbonCommandButtonViewModel(button, this, _file, _ribbon.CommandsFile);

        var window = new CreateRibbonCommandButtonDialog(_file)
        {
            DataContext = vm
        };

        var result = window.ShowDialog();
        if (result.HasValue && result.Value)
        {
            // The selected child's index is passed to the toolbar model, which relies on Children
            // lining up with the toolbar's Items.
            _ribbon.ContentFile.QuickAccessToolbarRoot.RibbonQuickAccessToolbar.InsertButton(SelectedChildIndex,
                button);
        }
    }

    #endregion

    #region DeleteItemCommand

    public System.Windows.Input.ICommand DeleteItemCommand => _deleteItemCommand;

    private void DeleteItem()
    {
        var mBResult = MessageBox.Show(Properties.Resources.Message_Delete, Properties.Resources.MessageBox_Confirm,
            MessageBoxButton.YesNo,
            MessageBoxImage.Question);
        if (mBResult == MessageBoxResult.Yes)
        {
            // Removes by the selected index, with the same reliance on Children matching the
            // toolbar's Items.
            _ribbon.ContentFile.QuickAccessToolbarRoot.RibbonQuickAccessToolbar.RemoveItemAtIndex(SelectedChildIndex);
        }
    }

    #endregion

    #endregion

    #region Private Methods

    /// <summary>
    /// Unlike the panel handler, every added node is expanded and selected here; only the first
    /// item of each event is read.
    /// </summary>
    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                var item = args.NewItems[0];
                var addedIndex = args.NewStartingIndex;

                switch (item)
                {
                    case RibbonCommandButton button:
                    {
                        var vm = new RibbonCommandButtonViewModel(button, this, _file, _ribbon.CommandsFile);
                        Children.Insert(addedIndex, vm);
                        vm.IsExpanded = true;
                        vm.IsSelected = true;

                        break;
                    }
                    case RibbonSplitButton splitButton:
                    {
                        var vm = new RibbonSplitButtonViewModel(splitButton, this, _file, _ribbon.CommandsFile);
                        Children.Insert(addedIndex, vm);
                        vm.IsExpanded = true;
                        vm.IsSelected = true;

                        break;
                    }
                    case RibbonSeparator separator:
                    {
                        var vm = new RibbonSeparatorViewModel(separator, this);
                        Children.Insert(addedIndex, vm);
                        vm.IsExpanded = true;
                        vm.IsSelected = true;

                        break;
                    }
                    case RibbonControl control:
                    {
                        var vm = new RibbonControlViewModel(control, this);
                        Children.Insert(addedIndex, vm);
                        vm.IsExpanded = true;
                        vm.IsSelected = true;

                        break;
                    }
                }

                break;

            case NotifyCollectionChangedAction.Remove:
                var old = args.OldItems[0];

                // Matched by model reference; the node is cleaned up after it leaves the tree.
                var removedItem = Children.FirstOrDefault(x => x.GetModel() == old);
                if (removedItem != null)
                {
                    Children.Remove(removedItem);
                    removedItem.Cleanup();
                }

                break;

            case NotifyCollectionChangedAction.Move:
                Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                break;
        }
    }

    #endregion

    public void Refresh(CustomizationFile file, RibbonConfiguration ribbon)
    {
        // The old handler is removed before the fields are overwritten, since afterwards the old
        // toolbar could no longer be reached.
        if (_ribbon?.ContentFile != null)
            _ribbon.ContentFile.QuickAccessToolbarRoot.RibbonQuickAccessToolbar.Items.CollectionChanged -=
                OnCollectionChanged;

        _file = file;
        _ribbon = ribbon;
        // CanEditToolbar reads the new fields, so the commands are re-queried here for the UI to
        // enable or disable them.
        _addButtonCommand.RaiseCanExecuteChanged();
        _insertButtonCommand.RaiseCanExecuteChanged();
        _deleteItemCommand.RaiseCanExecuteChanged();

        // Cleared before the check, so an incomplete ribbon leaves an empty tree rather than stale
        // nodes.
        Children.Clear();

        // Needs both a toolbar and a commands file, the same test as CanEditToolbar; otherwise it
        // returns with no subscription.
        if (_ribbon is not { ContentFile: { QuickAccessToolbarRoot.RibbonQuickAccessToolbar: { } quickAccessToolbar } }
            || _ribbon.CommandsFile == null)
            return;

        foreach (var item in quickAccessToolbar.Items)
        {
            switch (item)
            {
                case RibbonSeparator separator:
                    Children.Add(new RibbonSeparatorViewModel(separator, this));
                    break;
                case RibbonCommandButton button:
                    Children.Add(new RibbonCommandButtonViewModel(button, this, _file, _ribbon.CommandsFile));
                    break;
                case RibbonSplitButton splitButton:
                    Children.Add(new RibbonSplitButtonViewModel(splitButton, this, _file, _ribbon.CommandsFile));
                    break;
                case RibbonControl control:
                    Children.Add(new RibbonControlViewModel(control, this));
                    break;
                case RibbonGalleryControl galleryControl:
                    Children.Add(new RibbonGalleryControlViewModel(galleryControl, this));
                    break;
            }
        }

        // Subscribed only after building and only on the current toolbar; the removal at the top
        // keeps each Refresh from leaving a handler on an earlier one.
        _ribbon.ContentFile.QuickAccessToolbarRoot.RibbonQuickAccessToolbar.Items.CollectionChanged +=
            OnCollectionChanged;
    }

    public RibbonQuickAccessToolbar GetModel() => _ribbon.ContentFile.QuickAccessToolbarRoot.RibbonQuickAccessToolbar;
}
