/*
 * Presents a ribbon split button as a tree node whose children are command-button and separator
 * view models built from the model's item list, and exposes its settings and validation to the
 * editor. The children are built once in the constructor and then kept in step by a handler on the
 * item list's change notifications. The add, insert and delete commands change only the model: the
 * underlying element and the item list are updated together. The resulting notification then
 * creates or removes the child node. A one-shot flag set before such a change makes the handler
 * select the node it creates. Cleanup must be called to detach the handler from the model.
 */
using GalaSoft.MvvmLight.Command;
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.Views.Ribbon;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Ribbon;

/// <summary>
/// Tree node for one split button; it also reports per-property errors to the editor through the
/// indexer.
/// </summary>
internal class RibbonSplitButtonViewModel : RibbonItemViewModel, IDataErrorInfoExtended
{
    public RibbonSplitButtonViewModel(RibbonSplitButton splitButton, _TreeItemViewModel parent, CustomizationFile file, RibbonCommandsFile commandsFile) : base(splitButton, parent)
    {
        _splitButton = splitButton;
        _file = file;
        _commandsFile = commandsFile;

        // Children are built in the same order as the model's items, and only command buttons and
        // separators get a node.
        foreach (RibbonItem item in _splitButton.Items)
        {
            if (item is RibbonCommandButton)
                Children.Add(new RibbonCommandButtonViewModel(item as RibbonCommandButton, this, _file, _commandsFile));
            else if (item is RibbonSeparator)
                Children.Add(new RibbonSeparatorViewModel(item as RibbonSeparator, this));
        }

        // From here on the handler keeps Children in step with the item list; Cleanup removes this
        // subscription again.
        _splitButton.Items.CollectionChanged += OnCollectionChanged;

        _addButtonCommand = new(AddButton);
        _insertButtonCommand = new(InsertButton);
        _addSeparatorCommand = new(AddSeparator);
        _insertSeparatorCommand = new(InsertSeparator);
        // Delete is enabled only while more than one child remains, so the last child of a split
        // button cannot be deleted.
        _deleteItemCommand = new(DeleteItem, CanDeleteItem);
    }

    /// <summary>
    /// Detaches the item-list handler before the base cleanup, so later changes to the model no
    /// longer reach this view model.
    /// </summary>
    public override void Cleanup()
    {
        _splitButton.Items.CollectionChanged -= OnCollectionChanged;
        base.Cleanup();
    }

    public override string ItemName => Text;

    /// <summary>
    /// The split button shows the image of its first command-button child; separators are skipped,
    /// and the result is null when there is no command button.
    /// </summary>
    public override BitmapImage ItemImage => Children.OfType<RibbonCommandButtonViewModel>().Select(x => x.ItemImage).FirstOrDefault();

    public override string Hint => Resources.Hint_RibbonSplitButton;

    [PropertyOrder(0), ReadOnly(true)]
    public string Id => _splitButton.Id;

    [PropertyOrder(1)]
    public string Text
    {
        get => _splitButton.Text;
        set
        {
            if (_splitButton.Text != value)
            {
                _splitButton.Text = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(ItemName));
                // A changed text also changes the tree label and the validation result, so both
                // are raised as well.
                RaisePropertyChanged(nameof(IsValid));
            }
        }
    }

    [PropertyOrder(2)]
    public RibbonButtonStyle ButtonStyle
    {
        get => _splitButton.ButtonStyle;
        set
        {
            if (_splitButton.ButtonStyle != value)
            {
                _splitButton.ButtonStyle = value;
                RaisePropertyChanged();
                // Walks up the parents to the nearest panel source and asks it to recompute its
                // break position, since the button style affects that layout; if no panel source
                // is an ancestor, nothing is adjusted.
                _TreeItemViewModel parent = Parent;
                while (parent != null)
                {
                    if (parent is RibbonPanelSourceViewModel panelSource)
                    {
                        panelSource.AdjustPanelBreakPosition();
                        break;
                    }

                    parent = parent.Parent;
                }
            }
        }
    }

    /// <summary>
    /// Integer view of the style enum, for example for a list's selected index; it is cast
    /// directly, so index 1 maps to the enum value 1.
    /// </summary>
    public int SelectedButtonStyleIndex
    {
        get => (int)ButtonStyle;
        set => ButtonStyle = (RibbonButtonStyle)value;
    }

    [PropertyOrder(3)]
    public RibbonSplitButtonListStyle ListStyle
    {
        get => _splitButton.ListStyle;
        set
        {
            if (_splitButton.ListStyle != value)
            {
                _splitButton.ListStyle = value;
                RaisePropertyChanged();
            }
        }
    }

    [PropertyOrder(4)]
    public RibbonSplitButtonBehavior Behavior
    {
        get => _splitButton.Behavior;
        set
        {
            if (_splitButton.Behavior != value)
            {
                _splitButton.Behavior = value;
                RaisePropertyChanged();
            }
        }
    }

    public int SelectedBehaviorIndex
    {
        get => (int)Behavior;
        set => Behavior = (RibbonSplitButtonBehavior)value;
    }

    [PropertyOrder(5)]
    public bool Grouping
    {
        get => _splitButton.Grouping;
        set
        {
            if (_splitButton.Grouping != value)
            {
                _splitButton.Grouping = value;
                RaisePropertyChanged();
            }
        }
    }

    [PropertyOrder(6), ReadOnly(true)]
    public string KeyTip => _splitButton.KeyTip;

    /// <summary>
    /// Reads and writes the macro id of the first command-button child, skipping separators; with
    /// no command button the getter gives null and the setter does nothing.
    /// </summary>
    public string FirstButtonMacroId
    {
        get => Children.OfType<RibbonCommandButtonViewModel>().Select(x => x.MenuMacroId).FirstOrDefault();
        set
        {
            RibbonCommandButtonViewModel firstButton = Children.OfType<RibbonCommandButtonViewModel>().FirstOrDefault();
            if (firstButton is not null && firstButton.MenuMacroId != value)
            {
                firstButton.MenuMacroId = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsValid));
            }
        }
    }

    public ICommand AddButtonCommand => _addButtonCommand;

    /// <summary>
    /// The new button's view model has no parent and no customization file, and serves only as the
    /// dialog's data context; the model is changed only when the dialog returns true.
    /// </summary>
    private void AddButton()
    {
        RibbonCommandButton commandButton = RibbonCommandButton.MakeCommandButton();
        RibbonCommandButtonViewModel commandButtonViewModel = new(commandButton, null, null, _commandsFile);
        bool? result = new CreateRibbonCommandButtonDialog(_file) { DataContext = commandButtonViewModel }.ShowDialog();
        if (result.HasValue && result.Value)
        {
            // Set before the list changes, so that the Add notification selects the new node.
            _shouldChangeSelection = true;
            // The element is appended first and then the item, so the element tree and the item
            // list end up in the same order.
            _splitButton.Element.Add(commandButton.Element);
            _splitButton.Items.Add(commandButton);
        }
    }

    public ICommand InsertButtonCommand => _insertButtonCommand;

    /// <summary>
    /// Like AddButton, but the new button goes before the selected child, so SelectedChildIndex
    /// must point at an existing item.
    /// </summary>
    private void InsertButton()
    {
        RibbonCommandButton commandButton = RibbonCommandButton.MakeCommandButton();
        RibbonCommandButtonViewModel commandButtonViewModel = new(commandButton, null, null, _commandsFile);
        bool? result = new CreateRibbonCommandButtonDialog(_file) { DataContext = commandButtonViewModel }.ShowDialog();
        if (result.HasValue && result.Value)
        {
            _shouldChangeSelection = true;
            _splitButton.Items[SelectedChildIndex].Element.AddBeforeSelf(commandButton.Element);
            // Both the element and the item go to the selected index, which moves the selected
            // item down one; for example with index 2 selected, the new button becomes item 2 and
            // the old one item 3.
            _splitButton.Items.Insert(SelectedChildIndex, commandButton);
        }
    }

    public ICommand AddSeparatorCommand => _addSeparatorCommand;

    /// <summary>
    /// Separators need no dialog, so the model is changed at once; the new separator is appended
    /// and selected.
    /// </summary>
    private void AddSeparator()
    {
        _shouldChangeSelection = true;
        RibbonSeparator separator = RibbonSeparator.MakeSeparator();
        _splitButton.Element.Add(separator.Element);
        _splitButton.Items.Add(separator);
    }

    public ICommand InsertSeparatorCommand => _insertSeparatorCommand;

    private void InsertSeparator()
    {
        _shouldChangeSelection = true;
        RibbonSeparator separator = RibbonSeparator.MakeSeparator();
        _splitButton.Items[SelectedChildIndex].Element.AddBeforeSelf(separator.Element);
        _splitButton.Items.Insert(SelectedChildIndex, separator);
    }

    public ICommand DeleteItemCommand => _deleteItemCommand;

    private bool CanDeleteItem() => Children.Count > 1;

    /// <summary>
    /// After a Yes confirmation, the element and then the item at the selected index are removed;
    /// the child node goes away through the Remove notification.
    /// </summary>
    private void DeleteItem()
    {
        MessageBoxResult result = MessageBox.Show(Resources.Message_Delete, Resources.MessageBox_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question);
        if (result == MessageBoxResult.Yes)
        {
            _splitButton.Items[SelectedChildIndex].Element.Remove();
            _splitButton.Items.RemoveAt(SelectedChildIndex);
        }
    }

    /// <summary>
    /// Mirrors one change of the item list into Children; only the first entry of NewItems or
    /// OldItems is read, so each notification is handled as a one-item change.
    /// </summary>
    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                RibbonItem item = args.NewItems[0] as RibbonItem;
                // The node goes to the same index as the model item, so Children keep the item
                // list's order.
                int index = args.NewStartingIndex;
                if (item is RibbonCommandButton)
                {
                    RibbonCommandButtonViewModel button = new(item as RibbonCommandButton, this, _file, _commandsFile);
                    Children.Insert(index, button);
                    if (_shouldChangeSelection)
                    {
                        button.IsSelected = true;
                        // The flag is cleared once it is used, so only the first node added after
                        // a command gets selected.
                        _shouldChangeSelection = false;
                    }
                }
                else if (item is RibbonSeparator)
                {
                    RibbonSeparatorViewModel separator = new(item as RibbonSeparator, this);
                    Children.Insert(index, separator);
                    if (_shouldChangeSelection)
                    {
                        separator.IsSelected = true;
                        _shouldChangeSelection = false;
                    }
                }

                // The added item may now be the first command button, so the split button's image
                // is raised again.
                RaisePropertyChanged(nameof(ItemImage));
                break;
            case NotifyCollectionChangedAction.Remove:
                object oldItem = args.OldItems[0];
                // The node to remove is found by its model object, not by index.
                _TreeItemViewModel oldViewModel = Children.FirstOrDefault(x => x.GetModel() == oldItem);
                if (oldViewModel is not null)
                    _ = Children.Remove(oldViewModel);
                RaisePropertyChanged(nameof(ItemImage));
                break;
            case NotifyCollectionChangedAction.Move:
                Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                // A move clears a pending selection flag without selecting anything.
                if (_shouldChangeSelection)
                {
                    _shouldChangeSelection = false;
                }

                RaisePropertyChanged(nameof(ItemImage));
                break;
            case NotifyCollectionChangedAction.Replace:
            default:
                break;
        }
    }

    /// <summary>
    /// Validation per property: an empty string means valid, and only Text and FirstButtonMacroId
    /// are checked; the macro id also counts as empty when there is no command button.
    /// </summary>
    public string this[string columnName]
    {
        get
        {
            string result = string.Empty;

            switch (columnName)
            {
                case nameof(Text):
                    if (string.IsNullOrEmpty(Text))
                    {
                        result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Text);
                    }
                    break;
                case nameof(FirstButtonMacroId):
                    if (string.IsNullOrEmpty(FirstButtonMacroId))
                    {
                        result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_MenuMacroId);
                    }
                    break;
                default: break;
            }

            return result;
        }
    }

    /// <summary>
    /// There is no error for the object as a whole; all messages come from the indexer.
    /// </summary>
    public string Error => string.Empty;

    /// <summary>
    /// True only when neither checked property has an error; the Text and FirstButtonMacroId
    /// setters raise this property so bindings re-read it.
    /// </summary>
    public bool IsValid
    {
        get
        {
            HashSet<string> properties = new()
            {
                nameof(Text),
                nameof(FirstButtonMacroId),
            };

            return properties.All(prop => string.IsNullOrEmpty(this[prop]));
        }
    }

    /// <summary>
    /// Lets other code request that the next node added to Children be selected.
    /// </summary>
    public bool ShouldChangeSelection
    {
        get => _shouldChangeSelection;
        set => _shouldChangeSelection = value;
    }

    private readonly RibbonSplitButton _splitButton;
    private readonly CustomizationFile _file;
    private readonly RibbonCommandsFile _commandsFile;
    /// <summary>
    /// One-shot request to select the next node created by OnCollectionChanged.
    /// </summary>
    private bool _shouldChangeSelection;
    private readonly RelayCommand _addButtonCommand;
    private readonly RelayCommand _insertButtonCommand;
    private readonly RelayCommand _addSeparatorCommand;
    private readonly RelayCommand _insertSeparatorCommand;
    private readonly RelayCommand _deleteItemCommand;
}
