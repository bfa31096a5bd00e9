/*
 * Keeps the ribbon tree's child nodes in step with one ribbon row's model, in which each item is
 * held twice: in the Items collection and in the row's XML element. The constructor builds a child
 * view model for each existing item. Later edits change the model, not Children. The add, insert
 * and delete commands change the element and Items together. OnCollectionChanged then creates,
 * moves or removes the matching child view model. A shared selection flag, set before an edit,
 * makes that handler select and expand the new child once, then clears it.
 */
using GalaSoft.MvvmLight.Command;
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.Views.Ribbon;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelveNix.ViewModels.Ribbon;

class RibbonRowViewModel : RibbonItemViewModel
{
   private readonly RibbonRow _row;
   private readonly CustomizationFile _file;
   private readonly RibbonCommandsFile _commandsFile;
   /// <summary>
   /// One-shot request, read and cleared in OnCollectionChanged: when set, the next added child is
   /// expanded and selected. A Move clears it without selecting anything.
   /// </summary>
   private bool _shouldChangeSelection;
   private readonly RelayCommand _addButtonCommand;
   private readonly RelayCommand _insertButtonCommand;
   private readonly RelayCommand _addSplitButtonCommand;
   private readonly RelayCommand _insertSplitButtonCommand;
   private readonly RelayCommand _addSeparatorCommand;
   private readonly RelayCommand _insertSeparatorCommand;
   private readonly RelayCommand _addRowPanelCommand;
   private readonly RelayCommand _insertRowPanelCommand;
   private readonly RelayCommand _deleteItemCommand;

   public RibbonRowViewModel(RibbonRow row, _TreeItemViewModel parent, CustomizationFile file, RibbonCommandsFile commandsFile) : base(row, parent)
   {
      _row = row;
      _file = file;
      _commandsFile = commandsFile;
      // Picks a child view model by the item's runtime type. An item that matches none of the six
      // types gets no node in the tree.
      foreach (RibbonItem item in _row.Items)
      {
         if (item is RibbonSeparator)
         {
            Children.Add(new RibbonSeparatorViewModel(item as RibbonSeparator, this));
         }
         else if (item is RibbonCommandButton)
         {
            Children.Add(new RibbonCommandButtonViewModel(item as RibbonCommandButton, this, _file, _commandsFile));
         }
         else if (item is RibbonControl)
         {
            Children.Add(new RibbonControlViewModel(item as RibbonControl, this));
         }
         else if (item is RibbonGalleryControl)
         {
            Children.Add(new RibbonGalleryControlViewModel(item as RibbonGalleryControl, this));
         }
         else if (item is RibbonSplitButton)
         {
            Children.Add(new RibbonSplitButtonViewModel(item as RibbonSplitButton, this, _file, _commandsFile));
         }
         else if (item is RibbonRowPanel)
         {
            Children.Add(new RibbonRowPanelViewModel(item as RibbonRowPanel, this, _file, _commandsFile));
         }
      }
      // Any later change to Items reaches the tree only through this handler. Cleanup detaches it
      // again.
      _row.Items.CollectionChanged += OnCollectionChanged;
      _addButtonCommand = new RelayCommand(AddButton);
      _insertButtonCommand = new RelayCommand(InsertButton);
      _addSplitButtonCommand = new RelayCommand(AddSplitButton);
      _insertSplitButtonCommand = new RelayCommand(InsertSplitButton);
      _addSeparatorCommand = new RelayCommand(AddSeparator);
      _insertSeparatorCommand = new RelayCommand(InsertSeparator);
      // Both row-panel commands share one guard, so a row inside a row panel can neither add nor
      // insert another panel.
      _addRowPanelCommand = new RelayCommand(AddRowPanel, CanAddRowPanel);
      _insertRowPanelCommand = new RelayCommand(InsertRowPanel, CanAddRowPanel);
      _deleteItemCommand = new RelayCommand(DeleteItem);
   }

   public override void Cleanup()
   {
      // Detached first: otherwise the row model's event would keep calling into this view model,
      // and keep it alive, after it leaves the tree.
      _row.Items.CollectionChanged -= OnCollectionChanged;
      foreach (_TreeItemViewModel child in Children)
      {
         child.Cleanup();
      }
      base.Cleanup();
   }

   public override string ItemName => Resources.TreeItem_RibbonRow;

   public override string Hint => Resources.Hint_RibbonRow;

   #region Commands

   #region Add Button

   public ICommand AddButtonCommand => _addButtonCommand;

   private void AddButton()
   {
      RibbonCommandButton commandButton = RibbonCommandButton.MakeCommandButton();
      // This view model exists only as the dialog's DataContext for editing the new button. The
      // tree node is built separately in OnCollectionChanged.
      RibbonCommandButtonViewModel commandButtonViewModel = new(commandButton, this, _file, _commandsFile);
      CreateRibbonCommandButtonDialog dialog = new(_file) { DataContext = commandButtonViewModel };
      bool? retVal = dialog.ShowDialog();
      // Only a true result commits. Cancel or a closed dialog (false or null) leaves the new
      // button unattached, so the row is untouched.
      if (retVal != null && retVal.Value)
      {
         // Set before Items.Add, because the CollectionChanged handler runs inside Add and reads
         // the flag there.
         _shouldChangeSelection = true;
         // The XML element and Items must both change, or the saved file and the tree would
         // disagree. The element goes first, since the Items change is what triggers the
         // view-model update.
         _row.Element.Add(commandButton.Element);
         _row.Items.Add(commandButton);
      }
   }

   #endregion

   #region Insert Button

   public ICommand InsertButtonCommand => _insertButtonCommand;

   private void InsertButton()
   {
      RibbonCommandButton commandButton = RibbonCommandButton.MakeCommandButton();
      RibbonCommandButtonViewModel commandButtonViewModel = new(commandButton, null, null, _commandsFile);
      CreateRibbonCommandButtonDialog dialog = new(_file) { DataContext = commandButtonViewModel };
      bool? retVal = dialog.ShowDialog();
      if (retVal != null && retVal.Value)
      {
         _shouldChangeSelection = true;
         // Places the new item before the selected child. The element is placed via the selected
         // item's element before Items.Insert runs, because the insert shifts the selected item to
         // SelectedChildIndex + 1. For example, with item 2 selected, the button becomes item 2
         // and the old one moves to 3.
         _row.Items[SelectedChildIndex].Element.AddBeforeSelf(commandButton.Element);
         _row.Items.Insert(SelectedChildIndex, commandButton);
      }
   }

   #endregion

   #region Add SplitButton

   public ICommand AddSplitButtonCommand => _addSplitButtonCommand;

   private void AddSplitButton()
   {
      RibbonSplitButton splitButton = RibbonSplitButton.MakeSplitButton();
      RibbonCommandButton commandButton = RibbonCommandButton.MakeCommandButton();
      // A new split button starts with one command button, already present in both its element and
      // its Items. The dialog edits that pair before the split button is attached to the row.
      splitButton.Element.Add(commandButton.Element);
      splitButton.Items.Add(commandButton);
      RibbonSplitButtonViewModel viewModel = new(splitButton, null, _file, _commandsFile);
      CreateRibbonSplitButtonDialog dialog = new(_file) { DataContext = viewModel };
      bool? retVal = dialog.ShowDialog();
      if (retVal != null && retVal.Value)
      {
         _shouldChangeSelection = true;
         _row.Element.Add(splitButton.Element);
         _row.Items.Add(splitButton);
      }
   }

   #endregion

   #region Insert SplitButton

   public ICommand InsertSplitButtonCommand => _insertSplitButtonCommand;

   private void InsertSplitButton()
   {
      RibbonSplitButton splitButton = RibbonSplitButton.MakeSplitButton();
      RibbonCommandButton commandButton = RibbonCommandButton.MakeCommandButton();
      splitButton.Element.Add(commandButton.Element);
      splitButton.Items.Add(commandButton);
      RibbonSplitButtonViewModel viewModel = new(splitButton, null, _file, _commandsFile);
      CreateRibbonSplitButtonDialog dialog = new(_file) { DataContext = viewModel };
      bool? retVal = dialog.ShowDialog();
      if (retVal != null && retVal.Value)
      {
         _shouldChangeSelection = true;
         _row.Items[SelectedChildIndex].Element.AddBeforeSelf(splitButton.Element);
         _row.Items.Insert(SelectedChildIndex, splitButton);
      }
   }

   #endregion

   #region Add Separator

   public ICommand AddSeparatorCommand => _addSeparatorCommand;

   private void AddSeparator()
   {
      // Separators need no dialog, so they are attached and selected straight away.
      _shouldChangeSelection = true;
      RibbonSeparator separator = RibbonSeparator.MakeSeparator();
      _row.Element.Add(separator.Element);
      _row.Items.Add(separator);
   }

   #endregion

   #region Insert Separator

   public ICommand InsertSeparatorCommand => _insertSeparatorCommand;

   private void InsertSeparator()
   {
      _shouldChangeSelection = true;
      RibbonSeparator separator = RibbonSeparator.MakeSeparator();
      _row.Items[SelectedChildIndex].Element.AddBeforeSelf(separator.Element);
      _row.Items.Insert(SelectedChildIndex, separator);
   }

   #endregion

   #region Add RowPanel

   public ICommand AddRowPanelCommand => _addRowPanelCommand;

   private void AddRowPanel()
   {
      RibbonRowPanel rowPanel = RibbonRowPanel.MakeRowPanel();
      _shouldChangeSelection = true;
      _row.Element.Add(rowPanel.Element);
      _row.Items.Add(rowPanel);
   }

   /// <summary>
   /// Row panels may only be added here when this row's parent is not itself a row panel view
   /// model.
   /// </summary>
   private bool CanAddRowPanel() => Parent is not RibbonRowPanelViewModel;

   #endregion

   #region Insert RowPanel

   public ICommand InsertRowPanelCommand => _insertRowPanelCommand;

   private void InsertRowPanel()
   {
      RibbonRowPanel rowPanel = RibbonRowPanel.MakeRowPanel();
      _shouldChangeSelection = true;
      _row.Items[SelectedChildIndex].Element.AddBeforeSelf(rowPanel.Element);
      _row.Items.Insert(SelectedChildIndex, rowPanel);
   }

   #endregion

   #region RemoveTreeItem
   public ICommand DeleteItemCommand => _deleteItemCommand;

   private void DeleteItem()
   {
      if (MessageBox.Show(Resources.Message_Delete, Resources.MessageBox_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
      {
         // Removes the XML node first. RemoveAt then raises the Remove event, and the handler
         // discards the matching child.
         _row.Items[SelectedChildIndex].Element.Remove();
         _row.Items.RemoveAt(SelectedChildIndex);
      }
   }
   #endregion

   #endregion

   private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
   {
      switch (args.Action)
      {
         case NotifyCollectionChangedAction.Add:
            // Only the first new item is read. The commands here add one item per call, at the
            // index that Children mirrors.
            object addItem = args.NewItems[0];
            int addIndex = args.NewStartingIndex;
            // Only these four item types get a node when added after construction.
            if (addItem is RibbonCommandButton)
            {
               RibbonCommandButtonViewModel newCommandButtonViewModel = new((RibbonCommandButton)addItem, this, _file, _commandsFile);
               Children.Insert(addIndex, newCommandButtonViewModel);
               if (_shouldChangeSelection)
               {
                  newCommandButtonViewModel.IsExpanded = true;
                  newCommandButtonViewModel.IsSelected = true;
                  _shouldChangeSelection = false;
               }
            }
            else if (addItem is RibbonSplitButton)
            {
               RibbonSplitButtonViewModel newSplitButtonViewModel = new((RibbonSplitButton)addItem, this, _file, _commandsFile);
               Children.Insert(addIndex, newSplitButtonViewModel);
               if (_shouldChangeSelection)
               {
                  newSplitButtonViewModel.IsExpanded = true;
                  newSplitButtonViewModel.IsSelected = true;
                  _shouldChangeSelection = false;
               }
            }
            else if (addItem is RibbonSeparator)
            {
               RibbonSeparatorViewModel newSeparatorViewModel = new((RibbonSeparator)addItem, this);
               Children.Insert(addIndex, newSeparatorViewModel);
               if (_shouldChangeSelection)
               {
                  newSeparatorViewModel.IsExpanded = true;
                  newSeparatorViewModel.IsSelected = true;
                  _shouldChangeSelection = false;
               }
            }
            else if (addItem is RibbonRowPanel)
            {
               RibbonRowPanelViewModel newRowPanelViewModel = new((RibbonRowPanel)addItem, this, _file, _commandsFile);
               Children.Insert(addIndex, newRowPanelViewModel);
               if (_shouldChangeSelection)
               {
                  newRowPanelViewModel.IsExpanded = true;
                  newRowPanelViewModel.IsSelected = true;
                  _shouldChangeSelection = false;
               }
            }
            break;
         case NotifyCollectionChangedAction.Remove:
            object oldItem = args.OldItems[0];
            // Finds the child by model reference rather than by index. Nothing happens if no child
            // wraps the removed item.
            _TreeItemViewModel child = Children.FirstOrDefault(x => x.GetModel() == oldItem);
            if (child != null)
            {
               Children.Remove(child);
               // Cleaned up after leaving Children, so its own event subscriptions are released.
               child.Cleanup();
            }
            break;
         case NotifyCollectionChangedAction.Move:
            // Children mirrors the same index move as Items. No view model is created and
            // selection is left alone.
            Children.Move(args.OldStartingIndex, args.NewStartingIndex); //only moves within children collection
            if (_shouldChangeSelection)
            {
               _shouldChangeSelection = false;
            }
            break;
      }
   }

   /// <summary>
   /// Lets other code request that the next added child be selected. A Move consumes the request
   /// without selecting.
   /// </summary>
   public bool ShouldChangeSelection
   {
      get => _shouldChangeSelection;
      set => _shouldChangeSelection = value;
   }
}
