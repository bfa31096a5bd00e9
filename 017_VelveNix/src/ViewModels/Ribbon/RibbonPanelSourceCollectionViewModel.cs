using GalaSoft.MvvmLight.Command;
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Ribbon;
using VelveNix.Views.Ribbon;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace VelveNix.ViewModels.Ribbon
{
    /// <summary>
    /// Represents the ViewModel <see cref="RibbonPanelSourceCollectionViewModel"/> consisting of all ribbon panel sources.
    /// </summary>
    internal class RibbonPanelSourceCollectionViewModel : _TreeRootViewModel
    {
        #region Private fields

        private readonly ICollectionView _collectionView;
        private CustomizationFile _file;
        private RibbonConfiguration _ribbon;
        private readonly RelayCommand _addPanelCommand;
        private bool _shouldChangeSelection;
        private readonly RelayCommand _deleteItemCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of the <see cref="RibbonPanelSourceCollectionViewModel"/>
        /// </summary>
        public RibbonPanelSourceCollectionViewModel()
        {
            // Sort by item name.
            _collectionView = CollectionViewSource.GetDefaultView(Children);
            // Children is observed through this sorted view, so the index used in
            // OnCollectionChanged is the model index, not the order shown.
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(_TreeItemViewModel.ItemName), ListSortDirection.Ascending));

            _addPanelCommand = new RelayCommand(AddPanel);

            _deleteItemCommand = new RelayCommand(DeleteItem);
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Release resources.
        /// </summary>
        public override void Cleanup()
        {
            if (_ribbon != null && _ribbon.ContentFile != null)
            {
                // Unsubscribing matters because the model collection would otherwise keep this
                // view model alive and keep updating it.
                _ribbon.ContentFile.PanelSourceCollection.CollectionChanged -= OnCollectionChanged;
            }

            foreach (var childItem in Children)
            {
                childItem.Cleanup();
            }

            base.Cleanup();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the tree item's visibility.
        /// </summary>
        public override Visibility Visibility => Visibility.Visible;

        /// <summary>
        /// Gets the hint of the item.
        /// </summary>
        public override string Hint => Resources.Hint_RibbonPanelSourceCollection;

        /// <summary>
        /// Gets the CollectionView of the <see cref="RibbonPanelSourceCollectionViewModel"/>.
        /// </summary>
        public ICollectionView CollectionView => _collectionView;

        /// <summary>
        /// Gets the <see cref="RibbonConfiguration"/>.
        /// </summary>
        public RibbonConfiguration Ribbon => _ribbon;

        /// <summary>
        /// Gets the AddPanelCommand.
        /// </summary>
        public ICommand AddPanelCommand => _addPanelCommand;

        /// <summary>
        /// Gets the DeleteItemCommand.
        /// </summary>
        public ICommand DeleteItemCommand => _deleteItemCommand;

        #endregion

        #region Public methods

        /// <summary>
        /// Refreshes viewmodel with the source data of the model.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="ribbon"></param>
        public void Refresh(CustomizationFile file, RibbonConfiguration ribbon)
        {
            // remove subscription from old collection
            if (_ribbon != null && _ribbon.ContentFile != null)
            {
                // The handler is removed before _ribbon is replaced; after that, the old
                // collection can no longer be reached to unsubscribe from.
                _ribbon.ContentFile.PanelSourceCollection.CollectionChanged -= OnCollectionChanged;
            }

            _file = file;
            _ribbon = ribbon;

            // The old children are cleared without calling their Cleanup, unlike on a Remove.
            Children.Clear();

            if (_ribbon == null || _ribbon.ContentFile == null || _ribbon.CommandsFile == null)
            {
                // With no content or commands file the tree is left empty and nothing is
                // subscribed, so later changes are not shown.
                return;
            }

            foreach (var panelSource in _ribbon.ContentFile.PanelSourceCollection)
            {
                // Children are added in model order so that their indexes match those of
                // PanelSourceCollection for Insert and Move.
                Children.Add(new RibbonPanelSourceViewModel(panelSource, this, _file, _ribbon.CommandsFile));
            }

            // subscribe to updates of the collection
            _ribbon.ContentFile.PanelSourceCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionChanged);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds a new panel.
        /// </summary>
        private void AddPanel()
        {
            // Create dialog 

            RibbonPanelSource panelSource = RibbonPanelSource.MakePanelSource();
            // This needs Refresh to have run with a valid ribbon first, because _ribbon is
            // dereferenced here.
            var childVm = new RibbonPanelSourceViewModel(panelSource, this, _file, _ribbon.CommandsFile);

            var dlg = new CreateRibbonPanelSourceDialog
            {
                DataContext = childVm
            };

            bool? dialogResult = dlg.ShowDialog();
            // A cancelled or closed dialog leaves the new panel source out of the model.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // This must be set before CreatePanelSource, because the Add notification that
                // reads it is raised during that call.
                _shouldChangeSelection = true;
                _ribbon.CreatePanelSource(panelSource);
            }
        }

        /// <summary>
        /// Delete the currently selected item from the ribbon.
        /// </summary>
        private void DeleteItem()
        {
            // This needs a selected child; with none, SelectedChild.Uid throws.
            _ribbon.RemovePanelSource(SelectedChild.Uid);
        }

        /// <summary>
        /// Gets called when items of the source collection changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first new item is handled, so adding several at once shows just one
                    // of them.
                    if (args.NewItems[0] is not RibbonPanelSource ribbonPanelSource) return;
                    // The model index is used, and it stays valid only while Children mirrors
                    // PanelSourceCollection one to one.
                    int index = _ribbon.ContentFile.PanelSourceCollection.IndexOf(ribbonPanelSource);
                    var childVm = new RibbonPanelSourceViewModel(ribbonPanelSource, this, _file, _ribbon.CommandsFile);
                    Children.Insert(index, childVm);
                    if (_shouldChangeSelection)
                    {
                        childVm.IsSelected = true;
                        // The flag is reset so that items added later from elsewhere do not take
                        // the selection.
                        _shouldChangeSelection = false;
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    object oldItem = args.OldItems[0];
                    // The child is found by reference to the model rather than by index.
                    var child = Children.FirstOrDefault(x => x.GetModel() == oldItem);
                    if (child == null) return;
                    Children.Remove(child);
                    // Cleanup runs after removal so the child releases its own subscriptions.
                    child.Cleanup();
                    break;

                case NotifyCollectionChangedAction.Move:
                    // Move relies on Children having the same order as the model collection;
                    // Replace and Reset are not handled.
                    Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                    break;
            }
        }

        #endregion
    }
}
