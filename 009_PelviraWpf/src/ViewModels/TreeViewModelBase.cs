/*
 * Base view model for trees that keeps a selected-items collection in step with each tree item's
 * IsSelected flag. SelectedItemsCollection pushes membership changes onto the items: adding
 * selects, removing deselects, replacing does both, and clearing deselects every former member.
 * While it sets a flag, it records that item and refuses re-entrant adds or removes of it. The
 * tree picks its collection once in the constructor and empties the selection whenever
 * MultiSelectionEnabled is turned off.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;

namespace Pelvira.Wpf.ViewModels
{
    public class TreeViewModelBase : ItemsSourceViewModelBase, ITreeViewModel
    {
        #region SelectedItemsCollection

        public class SelectedItemsCollection : ItemsCollection
        {
            #region fileds
            /// <summary>
            /// Holds the item whose IsSelected this collection is currently changing; it is null at
            /// all other times.
            /// </summary>
            private IItemViewModel _selectingItem;
            #endregion

            public SelectedItemsCollection(ITreeViewModel tree) : base(tree)
            {
            }

            /// <summary>
            /// Null is never added. The item being selected or unselected here is refused, so a
            /// callback from its IsSelected change cannot add it a second time.
            /// </summary>
            protected override bool CanAddItem(IItemViewModel item)
            {
                return (item != null && item != this._selectingItem);
            }

            protected override bool CanRemoveItem(IItemViewModel item)
            {
                return (item != this._selectingItem);
            }

            protected override void ClearItems()
            {
                // The copy is taken first because base.ClearItems empties the list that would
                // otherwise be walked.
                List<IItemViewModel> items = new List<IItemViewModel>(base.Items);

                base.ClearItems();

                foreach (IItemViewModel item in items)
                {
                    if (item is ITreeItemViewModel)
                        ((ITreeItemViewModel)item).IsSelected = false;
                }
            }

            protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
                // Reset and Move are not handled here, so they change no IsSelected flags. The
                // base event is raised only after the flags are synced.
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        this.SelectItems(e.NewItems);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        this.UnselectItems(e.OldItems);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        this.UnselectItems(e.OldItems);
                        this.SelectItems(e.NewItems);
                        break;
                }
                base.OnCollectionChanged(e);
            }

            #region private methods

            private void SelectItems(System.Collections.IList items)
            {
                if (items != null)
                {
                    foreach (IItemViewModel item in items)
                    {
                        ITreeItemViewModel tivm = item as ITreeItemViewModel;

                        if (tivm != null)
                        {
                            // Items that are already selected are left alone, so their setter does
                            // not run again.
                            if (tivm.IsSelected == false)
                            {
                                this._selectingItem = item;
                                tivm.IsSelected = true;
                                this._selectingItem = null;
                            }
                        }
                    }
                }
            }

            private void UnselectItems(System.Collections.IList items)
            {
                if (items != null)
                {
                    foreach (IItemViewModel item in items)
                    {
                        ITreeItemViewModel tivm = item as ITreeItemViewModel;

                        if (tivm != null)
                        {
                            if (tivm.IsSelected)
                            {
                                this._selectingItem = item;
                                tivm.IsSelected = false;
                                this._selectingItem = null;
                            }
                        }
                    }
                }
            }

            #endregion
        }

        #endregion

        #region fileds

        private bool _multiSelectionEnabled;

        private readonly IItemsCollection _selectedItems;
        #endregion

        public TreeViewModelBase()
        {
            // This virtual call runs before any derived constructor body, so an override must not
            // depend on derived fields set there. A null or read-only result falls back to the
            // default collection; an accepted one is emptied first.
            IItemsCollection selectedItems = this.CreateSelectedItemsCollection();
            if (selectedItems != null && !selectedItems.IsReadOnly)
            {
                selectedItems.Clear();
                this._selectedItems = selectedItems;
            }
            else
            {
                this._selectedItems = this.CreateDefaultSelectedItemsCollection();
            }
            
        }

        public bool MultiSelectionEnabled
        {
            get { return _multiSelectionEnabled; }
            set 
            {
                if (_multiSelectionEnabled != value)
                {
                    // Changing is raised before the field is updated and Changed after it, so
                    // listeners can see both the old value and the new one.
                    NotifyPropertyChanging("MultiSelectionEnabled");
                    _multiSelectionEnabled = value;
                    NotifyPropertyChanged("MultiSelectionEnabled");
                }
                
            }
        }

        public IItemsCollection SelectedItems
        {
            get { return this._selectedItems; }
        }

        /// <summary>
        /// Internal, so only types in this assembly can replace the default; other subclasses use
        /// CreateSelectedItemsCollection.
        /// </summary>
        internal virtual IItemsCollection CreateDefaultSelectedItemsCollection()
        {
            return new SelectedItemsCollection(this);
        }

        protected virtual IItemsCollection CreateSelectedItemsCollection()
        {
            return null;
        }

        protected override void NotifyPropertyChanged(string propertyName)
        {
            base.NotifyPropertyChanged(propertyName);
            
            // Turning multi-selection off empties the whole selection rather than trimming it to
            // one item. This runs after listeners have been told of the change.
            if (propertyName == "MultiSelectionEnabled")
            {
                if (!MultiSelectionEnabled && SelectedItems != null)
                {
                    SelectedItems.Clear();
                }
            }
        }
    }
}
