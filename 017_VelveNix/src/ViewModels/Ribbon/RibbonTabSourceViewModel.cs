/*
 * Presents a ribbon tab as a tree node whose children are panel view models, one for each panel
 * reference in the tab that resolves, by case-insensitive Uid, to a panel source in the ribbon's
 * content file. The add, insert and delete commands open dialogs and then call RibbonConfiguration
 * methods that change the tab's panel references. OnCollectionChanged turns those changes into
 * inserted, removed or moved children. The commands set _shouldChangeSelection before changing the
 * model, so the Add handler that follows expands and selects the new child. The node also exposes
 * Uid, Name and Text for a property grid, with empty-value validation through the error indexer
 * and IsValid.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.Views.Ribbon;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Ribbon
{
    internal class RibbonTabSourceViewModel : _TreeItemViewModel, IDataErrorInfoExtended
    {
        private readonly RibbonTabSource _tabSource;
        private readonly CustomizationFile _file;
        private readonly RibbonConfiguration _ribbon;
        /// <summary>
        /// One-shot flag: set by the add and insert commands or by ShouldChangeSelection, and
        /// cleared by the next Add or Move event in OnCollectionChanged.
        /// </summary>
        private bool _shouldChangeSelection;

        private readonly RelayCommand _addNewPanelCommand;
        private readonly RelayCommand _addExistingPanelCommand;
        private readonly RelayCommand _insertNewPanelCommand;
        private readonly RelayCommand _insertExistingPanelCommand;
        private readonly RelayCommand _deleteItemCommand;

        public RibbonTabSourceViewModel(RibbonTabSource tabSource, _TreeItemViewModel parent, CustomizationFile file,
            RibbonConfiguration ribbon) : base(tabSource, parent)
        {
            _tabSource = tabSource;
            _file = file;
            _ribbon = ribbon;

            foreach (var reference in _tabSource.Panels)
            {
                // References with no matching panel source get no child, so child positions can be
                // lower than reference positions; ReferenceIndex and the Add handler translate
                // between the two.
                var panelSource = _ribbon.ContentFile.PanelSourceCollection.FirstOrDefault(x =>
                    string.Equals(x.Uid, reference.PanelId, StringComparison.OrdinalIgnoreCase));
                if (panelSource != null)
                {
                    Children.Add(new RibbonPanelSourceViewModel(panelSource, this, _file, _ribbon.CommandsFile));
                }
            }

            // Removed again in Cleanup, so a cleaned-up node stops reacting to the tab's panel
            // list.
            _tabSource.Panels.CollectionChanged += OnCollectionChanged;

            _addNewPanelCommand = new RelayCommand(AddNewPanel, false);
            _insertNewPanelCommand = new RelayCommand(InsertNewPanel, false);

            _addExistingPanelCommand = new RelayCommand(AddExistingPanel, false);
            _insertExistingPanelCommand = new RelayCommand(InsertExistingPanel, false);

            _deleteItemCommand = new RelayCommand(DeleteItem, false);
        }

        /// <summary>
        /// Unsubscribes before cleaning children, so a change raised during cleanup cannot add
        /// children to a node being torn down.
        /// </summary>
        public override void Cleanup()
        {
            _tabSource.Panels.CollectionChanged -= OnCollectionChanged;

            foreach (var child in Children)
            {
                child.Cleanup();
            }

            base.Cleanup();
        }

        /// <summary>
        /// For Name "Home" and Text "Start" this gives "Home (Start)", which is why the Name and
        /// Text setters also notify ItemName.
        /// </summary>
        public override string ItemName => $"{Name} ({Text})";

        public override System.Windows.Media.Imaging.BitmapImage ItemImage =>
            IconHelper.Instance.GetImageFromResources("RibbonTab");

        public override string Hint => Resources.Hint_RibbonTabSource;

        [PropertyOrder(0)]
        [ReadOnly(true)]
        public string Uid
        {
            get => _tabSource.Uid;

            set
            {
                if (_tabSource.Uid != value)
                {
                    _tabSource.Uid = value;

                    RaisePropertyChanged();
                    // IsValid depends on Uid, Name and Text, so every one of their setters also
                    // notifies IsValid.
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        [PropertyOrder(1)]
        public string Name
        {
            get => _tabSource.Name;

            set
            {
                if (_tabSource.Name != value)
                {
                    _tabSource.Name = value;

                    RaisePropertyChanged();
                    RaisePropertyChanged(nameof(ItemName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        [PropertyOrder(2)]
        public string Text
        {
            get => _tabSource.Text;

            set
            {
                if (_tabSource.Text != value)
                {
                    _tabSource.Text = value;

                    RaisePropertyChanged();
                    RaisePropertyChanged(nameof(ItemName));
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        [PropertyOrder(3)]
        [ReadOnly(true)]
        public string KeyTip => _tabSource.KeyTip;

        /// <summary>
        /// A tab counts as a context tab exactly when its parent is a tab selector collection.
        /// </summary>
        public bool IsContextTab => Parent is RibbonTabSelectorCollectionViewModel;

        public ICommand AddNewPanelCommand => _addNewPanelCommand;
        private void AddNewPanel()
        {
            // The view model built here only backs the dialog; it is not added to Children, and
            // the child that appears later is created by the Add handler.
            var panelSource = RibbonPanelSource.MakePanelSource();
            var viewModel = new RibbonPanelSourceViewModel(panelSource, this, _file, _ribbon.CommandsFile);

            var dialog = new CreateRibbonPanelSourceDialog { DataContext = viewModel };

            var dialogResult = dialog.ShowDialog();

            // ShowDialog returns bool?; only true continues, so cancelling or closing the dialog
            // leaves the ribbon unchanged and the new panel source is dropped.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // Set before the ribbon calls, so an Add event they raise on Panels finds it and
                // selects the new child.
                _shouldChangeSelection = true;

                // The Uid comes from the Text entered in the dialog, e.g. Text "Tools" gives
                // "ID_PanelTools", so it can only be set after the dialog closes.
                panelSource.Uid = "ID_Panel" + panelSource.Text;
                _ribbon.CreatePanelSource(panelSource);
                _ribbon.AddPanelSourceToTabSource(panelSource, _tabSource);
            }
        }

        public ICommand AddExistingPanelCommand => _addExistingPanelCommand;
        private void AddExistingPanel()
        {
            var dialog = new RibbonPanelSelectorDialog(_file, _ribbon);

            var dialogResult = dialog.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
                // The dialog returns only a Uid, which is resolved case-insensitively; if nothing
                // matches, the flag stays unset and nothing is added.
                var panelSource = _ribbon.ContentFile.PanelSourceCollection.FirstOrDefault(x =>
                    string.Equals(x.Uid, dialog.SelectedPanelUid, StringComparison.OrdinalIgnoreCase));

                if (panelSource != null)
                {
                    _shouldChangeSelection = true;

                    _ribbon.AddPanelSourceToTabSource(panelSource, _tabSource);
                }
            }
        }

        public ICommand InsertNewPanelCommand => _insertNewPanelCommand;
        private void InsertNewPanel()
        {
            var panelSource = RibbonPanelSource.MakePanelSource();
            var viewModel = new RibbonPanelSourceViewModel(panelSource, this, _file, _ribbon.CommandsFile);

            var dialog = new CreateRibbonPanelSourceDialog { DataContext = viewModel };

            var dialogResult = dialog.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
                _shouldChangeSelection = true;

                panelSource.Uid = "ID_Panel" + panelSource.Text;

                _ribbon.CreatePanelSource(panelSource);
                // Inserts before the reference of the selected child; references that resolve to
                // no panel have no child.
                _ribbon.InsertPanelSourceIntoTabSource(ReferenceIndex(SelectedChildIndex), panelSource, _tabSource);
            }
        }

        public ICommand InsertExistingPanelCommand => _insertExistingPanelCommand;
        private void InsertExistingPanel()
        {
            var dialog = new RibbonPanelSelectorDialog(_file, _ribbon);

            var dialogResult = dialog.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
                var panelSource = _ribbon.ContentFile.PanelSourceCollection.FirstOrDefault(x =>
                    string.Equals(x.Uid, dialog.SelectedPanelUid, StringComparison.OrdinalIgnoreCase));

                if (panelSource != null)
                {
                    _shouldChangeSelection = true;

                    // The index passed is a reference index, translated from the selected child's
                    // position as in InsertNewPanel.
                    _ribbon.InsertPanelSourceIntoTabSource(ReferenceIndex(SelectedChildIndex), panelSource, _tabSource);
                }
            }
        }

        public ICommand DeleteItemCommand => _deleteItemCommand;
        private void DeleteItem()
        {
            // Nothing is removed unless the user confirms with Yes.
            var result = MessageBox.Show(Resources.Message_Delete, Resources.MessageBox_Confirm, MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                // The reference is removed by the selected child's Uid; the matching child is then
                // dropped and cleaned up in the Remove handler.
                _ribbon.RemovePanelSourceFromTabSource(SelectedChild.Uid, _tabSource);
            }
        }

        /// <summary>
        /// Applies the same case-insensitive Uid match as the constructor, so child positions and
        /// this predicate agree on which references count.
        /// </summary>
        private bool HasPanelSource(RibbonPanelSourceReference reference) =>
            _ribbon.ContentFile.PanelSourceCollection.Any(x => string.Equals(x.Uid, reference.PanelId, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// For Panels [r0 ok, r1 unresolved, r2 ok] the children are for r0 and r2; child index 1
        /// selects r2 among the resolving references, and IndexOf returns 2.
        /// </summary>
        private int ReferenceIndex(int childIndex) =>
            _tabSource.Panels.IndexOf(_tabSource.Panels.Where(HasPanelSource).ElementAt(childIndex));

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                // Only NewItems[0] is turned into a child, so each Add event is expected to carry
                // a single reference.
                case NotifyCollectionChangedAction.Add when args.NewItems[0] is RibbonPanelSourceReference reference:
                    {
                        // With Panels [r0 ok, r1 unresolved, new] and NewStartingIndex 2, Take(2)
                        // counts one resolving reference, so the new child goes to position 1.
                        var position = _tabSource.Panels.Take(args.NewStartingIndex).Count(HasPanelSource);
                        var panelSource = _ribbon.ContentFile.PanelSourceCollection.FirstOrDefault(x =>
                            string.Equals(x.Uid, reference.PanelId, StringComparison.OrdinalIgnoreCase));

                        // An unresolved reference gets no child, the same rule as in the
                        // constructor.
                        if (panelSource == null)
                            break;

                        var viewModel = new RibbonPanelSourceViewModel(panelSource, this, _file, _ribbon.CommandsFile);

                        // The child index counts only the earlier references that resolved to a
                        // panel source, so unresolved references do not shift it.
                        Children.Insert(position, viewModel);

                        // Expands and selects only the child produced by a command's own change,
                        // then clears the flag so later adds keep the current selection.
                        if (_shouldChangeSelection)
                        {
                            viewModel.IsExpanded = true;
                            viewModel.IsSelected = true;

                            _shouldChangeSelection = false;
                        }

                        break;
                    }

                case NotifyCollectionChangedAction.Remove when args.OldItems[0] is RibbonPanelSourceReference reference:
                    {
                        // The child is found by case-insensitive Uid; if several children show the
                        // same panel, the first one is removed.
                        var viewModel = Children.OfType<RibbonPanelSourceViewModel>().FirstOrDefault(x =>
                            string.Equals(x.Uid, reference.PanelId, StringComparison.OrdinalIgnoreCase));

                        if (viewModel != null)
                        {
                            Children.Remove(viewModel);

                            // The child is removed from the tree first and then released through
                            // its own Cleanup.
                            viewModel.Cleanup();
                        }

                        break;
                    }

                case NotifyCollectionChangedAction.Move:
                    {
                        // Reference indices are used directly as child indices, and the two match
                        // when every reference resolves to a panel.
                        Children.Move(args.OldStartingIndex, args.NewStartingIndex);

                        // A move clears a pending flag without changing the selection.
                        if (_shouldChangeSelection)
                        {
                            _shouldChangeSelection = false;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Returns a localized "empty" message for an empty Uid, Name or Text; every other column
        /// and every filled value gives an empty string, which means no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                var result = string.Empty;

                switch (columnName)
                {
                    case nameof(Uid) when string.IsNullOrEmpty(Uid):
                        result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Uid);
                        break;

                    case nameof(Name) when string.IsNullOrEmpty(Name):
                        result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Name);
                        break;

                    case nameof(Text) when string.IsNullOrEmpty(Text):
                        result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Text);
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// No object-level error is reported; validation happens only per property through the
        /// indexer.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// True only when the indexer returns no message for Uid, Name or Text, e.g. an empty Text
        /// makes it false.
        /// </summary>
        public bool IsValid => new HashSet<string>() { nameof(Uid), nameof(Name), nameof(Text) }.All(prop => string.IsNullOrEmpty(this[prop]));

        /// <summary>
        /// Lets outside code arm the one-shot flag, so that the next added panel reference is
        /// expanded and selected.
        /// </summary>
        public bool ShouldChangeSelection
        {
            get => _shouldChangeSelection;
            set => _shouldChangeSelection = value;
        }
    }
}
