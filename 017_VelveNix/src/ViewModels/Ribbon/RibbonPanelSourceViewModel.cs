/*
 * Shows one ribbon panel as a tree node whose children mirror the panel's Items, and edits that
 * list through commands. Each command changes the panel's XML element and its Items together, in
 * the same order, and leaves Children alone. OnCollectionChanged, subscribed in the constructor
 * and removed in Cleanup, turns each reported add, remove or move into the matching child view
 * model change. The _shouldChangeSelection flag is set before an edit so the handler can select
 * the node it creates. After rows change, AdjustPanelBreakPosition removes any panel break and may
 * place a new one based on row count and large buttons.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.ViewModels.General;
using VelveNix.Views.Ribbon;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Ribbon;

/// <summary>
/// Also validates Uid, Name and Text for the property grid; IsValid is false while any of them is
/// empty.
/// </summary>
internal class RibbonPanelSourceViewModel : _TreeItemViewModel, IDataErrorInfoExtended
{
    #region Fields

    private readonly RibbonPanelSource _panelSource;
    private readonly CustomizationFile _file;
    private readonly RibbonCommandsFile _commandsFile;

    /// <summary>
    /// Set just before a command changes Items so that OnCollectionChanged expands and selects the
    /// row or launcher node it creates. The handler clears it after selecting, and a Move also
    /// clears it; adding a panel break neither selects nor clears it.
    /// </summary>
    private bool _shouldChangeSelection;

    #region Commands

    private readonly RelayCommand _addRowCommand;
    private readonly RelayCommand _insertRowCommand;
    private readonly RelayCommand _addDialogBoxLauncherCommand;
    private readonly RelayCommand _addPanelBreakCommand;
    private readonly RelayCommand _insertPanelBreakCommand;
    private readonly RelayCommand _deleteItemCommand;

    #endregion

    #endregion

    #region CTOR

    public RibbonPanelSourceViewModel(RibbonPanelSource panelSource, _TreeItemViewModel parent, CustomizationFile file,
        RibbonCommandsFile commandsFile)
        : base(panelSource, parent)
    {
        _panelSource = panelSource;
        _file = file;
        _commandsFile = commandsFile;

        foreach (RibbonItem child in _panelSource.Items)
        {
            switch (child)
            {
                case RibbonDialogBoxLauncher dialogBoxLauncher:
                    Children.Add(new RibbonDialogBoxLauncherViewModel(dialogBoxLauncher, this));
                    break;
                case RibbonRow ribbonRow:
                    Children.Add(new RibbonRowViewModel(ribbonRow, this, _file, _commandsFile));
                    break;
                case RibbonPanelBreak panelBreak:
                    Children.Add(new RibbonPanelBreakViewModel(panelBreak, this));
                    break;
            }
        }

        // Subscribed after the initial children exist, so later model changes update Children one
        // item at a time; Cleanup must remove it.
        _panelSource.Items.CollectionChanged += OnCollectionChanged;

        // InsertRow shares CanAddRow and InsertPanelBreak shares CanAddPanelBreak; DeleteItem has
        // no CanExecute check.
        _addRowCommand = new RelayCommand(AddRow, CanAddRow);
        _insertRowCommand = new RelayCommand(InsertRow, CanAddRow);
        _addDialogBoxLauncherCommand = new RelayCommand(AddDialogBoxLauncher, CanAddDialogBoxLauncher);
        _addPanelBreakCommand = new RelayCommand(AddPanelBreak, CanAddPanelBreak);
        _insertPanelBreakCommand = new RelayCommand(InsertPanelBreak, CanAddPanelBreak);
        _deleteItemCommand = new RelayCommand(DeleteItem);
    }

    #endregion

    #region _TreeItemViewModel

    public override void Cleanup()
    {
        // Unsubscribing first stops a panel that outlives this node from calling into it; children
        // are cleaned before the base cleanup.
        _panelSource.Items.CollectionChanged -= OnCollectionChanged;

        foreach (_TreeItemViewModel child in Children) child.Cleanup();

        base.Cleanup();
    }

    #endregion

    #region Properties

    /// <summary>
    /// With Name P1 and Text Home this gives P1 (Home); the Name and Text setters raise ItemName so
    /// the label follows edits.
    /// </summary>
    public override string ItemName => $"{Name} ({Text})";

    public override System.Windows.Media.Imaging.BitmapImage ItemImage =>
        IconHelper.Instance.GetImageFromResources("RibbonPanel");

    public override string Hint => Properties.Resources.Hint_RibbonPanelSource;

    #region Xml properties

    [PropertyOrder(0)]
    [ReadOnly(true)]
    public override string Uid
    {
        get => _panelSource.Uid;
        // Each setter writes straight into the model and also raises IsValid, because the indexer
        // checks the same value for emptiness.
        set
        {
            if (_panelSource.Uid != value)
            {
                _panelSource.Uid = value;
                RaisePropertyChanged(nameof(Uid));
                RaisePropertyChanged(nameof(IsValid));
            }
        }
    }

    [PropertyOrder(1)]
    public string Name
    {
        get => _panelSource.Name;
        set
        {
            if (_panelSource.Name != value)
            {
                _panelSource.Name = value;
                RaisePropertyChanged(nameof(Name));
                RaisePropertyChanged(nameof(ItemName));
                RaisePropertyChanged(nameof(IsValid));
            }
        }
    }

    [PropertyOrder(2)]
    public string Text
    {
        get => _panelSource.Text;
        set
        {
            if (_panelSource.Text != value)
            {
                _panelSource.Text = value;
                RaisePropertyChanged(nameof(Text));
                RaisePropertyChanged(nameof(ItemName));
                RaisePropertyChanged(nameof(IsValid));
            }
        }
    }

    [PropertyOrder(3)]
    [ReadOnly(true)]
    public string KeyTip => _panelSource.KeyTip;

    #endregion

    #endregion

    #region Commands

    #region AddRowCommand

    public System.Windows.Input.ICommand AddRowCommand => _addRowCommand;

    private void AddRow()
    {
        _shouldChangeSelection = true;

        var row = RibbonRow.MakeRow();

        // The element is appended before Items changes, so element order already matches Items
        // order when the handler runs.
        _panelSource.Element.Add(row.Element);
        _panelSource.Items.Add(row);
        
        // A new row can change where the break belongs, so placement is redone after it.
        AdjustPanelBreakPosition();
    }

    /// <summary>
    /// At most ten rows: nine rows leave it enabled, ten disable it. Breaks and launchers are not
    /// counted.
    /// </summary>
    private bool CanAddRow() => _panelSource.Items.OfType<RibbonRow>().Count() < 10;

    #endregion

    #region InsertRowCommand

    public System.Windows.Input.ICommand InsertRowCommand => _insertRowCommand;

    private void InsertRow()
    {
        _shouldChangeSelection = true;

        var row = RibbonRow.MakeRow();

        // The element goes before the selected item's element and Items.Insert uses the same
        // index, so the row lands directly above the selected item in both.
        _panelSource.Items[SelectedChildIndex].Element.AddBeforeSelf(row.Element);
        _panelSource.Items.Insert(SelectedChildIndex, row);
        
        AdjustPanelBreakPosition();
    }

    #endregion

    #region AddDialogBoxLauncherCommand

    public System.Windows.Input.ICommand AddDialogBoxLauncherCommand => _addDialogBoxLauncherCommand;

    private void AddDialogBoxLauncher()
    {
        // The view model made here only backs the dialog; if the launcher is added, the handler
        // builds the tree node anew.
        var model = new RibbonDialogBoxLauncher { CommandType = "Macro" };

        var vm = new RibbonDialogBoxLauncherViewModel(model, this);

        var window = new CreateRibbonDialogBoxLauncher(_file)
        {
            DataContext = vm
        };

        var result = window.ShowDialog();
        if (result.HasValue && result.Value)
        {
            _shouldChangeSelection = true;

            // The launcher always goes first, which is where the handler puts its node whatever
            // index is reported.
            if (Children.Count > 0)
            {
                _panelSource.Items[0].Element.AddBeforeSelf(model.Element);
                _panelSource.Items.Insert(0, model);
            }
            else
            {
                _panelSource.Element.Add(model.Element);
                _panelSource.Items.Add(model);
            }
        }
    }

    /// <summary>
    /// At most one launcher; AdjustPanelBreakPosition counts launchers as items placed before the
    /// rows.
    /// </summary>
    private bool CanAddDialogBoxLauncher() => !_panelSource.Items.OfType<RibbonDialogBoxLauncher>().Any();

    #endregion

    #region AddPanelBreakCommand

    public System.Windows.Input.ICommand AddPanelBreakCommand => _addPanelBreakCommand;

    private void AddPanelBreak()
    {
        _shouldChangeSelection = true;

        var panelBreak = RibbonPanelBreak.MakePanelBreak();

        // Appended after all items with no placement pass, so this break stays put until the next
        // row change or deletion.
        _panelSource.Element.Add(panelBreak.Element);
        _panelSource.Items.Add(panelBreak);
    }

    private bool CanAddPanelBreak() => !_panelSource.Items.OfType<RibbonPanelBreak>().Any();

    #endregion

    #region InsertPanelBreakCommand

    public System.Windows.Input.ICommand InsertPanelBreakCommand => _insertPanelBreakCommand;

    private void InsertPanelBreak()
    {
        _shouldChangeSelection = true;

        var panelBreak = RibbonPanelBreak.MakePanelBreak();

        _panelSource.Items[SelectedChildIndex].Element.AddBeforeSelf(panelBreak.Element);
        _panelSource.Items.Insert(SelectedChildIndex, panelBreak);
    }

    #endregion

    #region DeleteItemCommand

    public System.Windows.Input.ICommand DeleteItemCommand => _deleteItemCommand;

    private void DeleteItem()
    {
        var mBResult = System.Windows.MessageBox.Show(Properties.Resources.Message_Delete,
            Properties.Resources.MessageBox_Confirm,
            System.Windows.MessageBoxButton.YesNo,
            System.Windows.MessageBoxImage.Question);
        if (mBResult == System.Windows.MessageBoxResult.Yes)
        {
            // The element is detached while the item is still at the selected index; RemoveAt then
            // raises Remove, whose handler drops and cleans up the node.
            _panelSource.Items[SelectedChildIndex].Element.Remove();
            _panelSource.Items.RemoveAt(SelectedChildIndex);

            // Runs after any deletion, including of the break itself, so a deleted break is put
            // back if the rows still call for one.
            AdjustPanelBreakPosition();
        }
    }

    #endregion

    #endregion

    #region Private Methods

    /// <summary>
    /// Only the first item of each event is read, which fits the single-item Add, Insert and
    /// RemoveAt edits in this class.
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
                    case RibbonRow ribbonRow:
                    {
                        var vm = new RibbonRowViewModel(ribbonRow, this, _file, _commandsFile);
                        // The node goes at the model's index so Children stays aligned with Items;
                        // commands use SelectedChildIndex to index Items, which is only correct
                        // while they line up.
                        Children.Insert(addedIndex, vm);
                        if (_shouldChangeSelection)
                        {
                            vm.IsExpanded = true;
                            vm.IsSelected = true;

                            _shouldChangeSelection = false;
                        }

                        break;
                    }
                    case RibbonDialogBoxLauncher dialogBoxLauncher:
                    {
                        var vm = new RibbonDialogBoxLauncherViewModel(dialogBoxLauncher, this);
                        Children.Insert(0, vm);
                        if (_shouldChangeSelection)
                        {
                            vm.IsExpanded = true;
                            vm.IsSelected = true;

                            _shouldChangeSelection = false;
                        }

                        break;
                    }
                    case RibbonPanelBreak panelBreak:
                    {
                        var vm = new RibbonPanelBreakViewModel(panelBreak, this);
                        // Break nodes are never selected, so a row added just before keeps the
                        // selection.
                        Children.Insert(addedIndex, vm);

                        break;
                    }
                }

                break;

            case NotifyCollectionChangedAction.Remove:
                var old = args.OldItems[0];

                // Matched by model reference, not index; if no node wraps the removed model,
                // nothing changes.
                var removedItem = Children.FirstOrDefault(x => x.GetModel() == old);
                if (removedItem != null)
                {
                    Children.Remove(removedItem);
                    removedItem.Cleanup();
                }

                break;

            case NotifyCollectionChangedAction.Move:
                Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                if (_shouldChangeSelection) _shouldChangeSelection = false;
                break;
        }
    }

    #endregion

    #region IDataErrorInfoExtended

    #region Properties

    #region IDataErrorInfo

    /// <summary>
    /// Returns an empty string when the property is filled or is not Uid, Name or Text; messages
    /// fill the shared empty-value template with the property's display name.
    /// </summary>
    public string this[string columnName]
    {
        get
        {
            var result = string.Empty;
            switch (columnName)
            {
                case nameof(Uid):
                    if (string.IsNullOrEmpty(Uid))
                        result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Uid);
                    break;
                case nameof(Name):
                    if (string.IsNullOrEmpty(Name))
                        result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Name);
                    break;
                case nameof(Text):
                    if (string.IsNullOrEmpty(Text))
                        result = string.Format(Properties.Resources.DataErrorInfo_Empty, Properties.Resources.Property_Text);
                    break;
            }

            return result;
        }
    }

    public string Error => string.Empty;

    #endregion

    #region IDataErrorInfoExtended

    public bool IsValid => !(from prop in new HashSet<string> { nameof(Uid), nameof(Name), nameof(Text) }
        let error = this[prop]
        where !string.IsNullOrEmpty(error)
        select prop).Any();

    #endregion

    #endregion

    #endregion

    public bool ShouldChangeSelection
    {
        get => _shouldChangeSelection;
        set => _shouldChangeSelection = value;
    }

    /// <summary>
    /// The first branch removes breaks one per recursive call until none remain; then at most one
    /// break is placed. The index math assumes any launcher sits before all rows, which is where
    /// launchers are inserted.
    /// </summary>
    public void AdjustPanelBreakPosition()
    {
        if (_panelSource.Items.OfType<RibbonPanelBreak>().Any())
        {
            var panelBreak = _panelSource.Items.OfType<RibbonPanelBreak>().First();
            var index = _panelSource.Items.IndexOf(panelBreak);
            
            _panelSource.Items.RemoveAt(index);
            panelBreak.Element.Remove();
            
            AdjustPanelBreakPosition();

            return;
        }

        // Two or more rows with a large button in the first: the break goes after the first row.
        // With one launcher the index is 1 + 1 = 2, the slot after launcher and first row.
        if (_panelSource.Items.OfType<RibbonRow>().Count() > 1 && _panelSource.Items.OfType<RibbonRow>().First().ContainsLargeButton())
        {
            // The handler does not select break nodes, so the flag stays set until a later row or
            // launcher addition or a move.
            _shouldChangeSelection = true;
            
            var panelBreak = RibbonPanelBreak.MakePanelBreak();
            var index = _panelSource.Items.OfType<RibbonDialogBoxLauncher>().Count() + 1;
            
            _panelSource.Items[index].Element.AddBeforeSelf(panelBreak.Element);
            _panelSource.Items.Insert(index, panelBreak);
            
            return;
        }

        // Otherwise, more than three rows: after the third row if none of the first three has a
        // large button, else after the first (reached when row two or three has one). Five rows,
        // no large buttons, one launcher give 3 + 1 = 4, before the fourth row.
        if (_panelSource.Items.OfType<RibbonRow>().Count() > 3)
        {
            var index = (_panelSource.Items.OfType<RibbonRow>().Take(3).All(x => !x.ContainsLargeButton())
                ? 3
                : 1) + _panelSource.Items.OfType<RibbonDialogBoxLauncher>().Count();
            
            _shouldChangeSelection = true;
            
            var panelBreak = RibbonPanelBreak.MakePanelBreak();
            
            _panelSource.Items[index].Element.AddBeforeSelf(panelBreak.Element);
            _panelSource.Items.Insert(index, panelBreak);
        }
    }
}
