/*
 * Keeps a sorted tree of toolbar view models in step with the toolbar list of a loaded
 * customization file. It also turns drag-and-drop gestures into edits of both the models and the
 * view models. Refresh binds a file, rebuilds the children and subscribes to the file's toolbar
 * collection. From then on, AddToolbar and DeleteToolbar change only the model, and
 * OnCollectionChanged mirrors those changes into Children. DragOver decides which drops are
 * allowed, and Drop repeats the same type checks to insert buttons or controls or to reorder
 * items, keeping model Items, config sections, child view models and flyout ranges in agreement. A
 * quick-launch message can select one item by uid.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GongSolutions.Wpf.DragDrop;
using VelveNix.Cfg;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.CFG.Toolbars;
using VelveNix.Models.Toolbars;
using VelveNix.Properties;
using VelveNix.ViewModels.Tools;
using VelveNix.Views;
using VelveNix.Views.Toolbars;
using VelveNix.ViewModels.General;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace VelveNix.ViewModels.Toolbars
{
    /// <summary>
    /// Root of the toolbar tree: it is built with a null parent, and each ToolbarViewModel it
    /// creates gets it as parent. Refresh must run before the commands or drop handlers are used,
    /// since they dereference _file.
    /// </summary>
    class ToolbarCollectionViewModel : TreeItemViewModel, IDropTarget
    {
        /// <summary>
        /// The file whose toolbars are shown; set only by Refresh and null until then.
        /// </summary>
        private CustomizationFile _file;
        /// <summary>
        /// Default WPF view over Children, so the UI can show a sorted order while Children itself
        /// keeps the order in which items were added.
        /// </summary>
        private readonly ICollectionView _collectionView;

        private readonly RelayCommand _addToolbarCommand;
        private readonly RelayCommand _deleteToolbarCommand;

        public ToolbarCollectionViewModel() : base(null)
        {
            _collectionView = CollectionViewSource.GetDefaultView(this.Children);
            // Sorting is applied on the view, not on Children. A ListCollectionView gets the
            // TreeItemViewModelComparer; any other view type falls back to an ascending sort on
            // ItemName.
            if (_collectionView is ListCollectionView listCollectionView)
            {
                listCollectionView.CustomSort = new TreeItemViewModelComparer();
            }
            else
            {
                _collectionView.SortDescriptions.Add(new SortDescription("ItemName", ListSortDirection.Ascending));
            }

            _addToolbarCommand = new RelayCommand(AddToolbar);
            _deleteToolbarCommand = new RelayCommand(DeleteToolbar);

            // The handler unregisters itself on its first message, so each instance handles only
            // one quick-launch message.
            Messenger.Default.Register<QuickLaunchMessage>(this, NotificationReceived);
        }

        public override void Cleanup()
        {
            // Detaches from the file's toolbar list first, so later model changes no longer reach
            // children that are being cleaned up.
            if (_file != null)
            {
                _file.ToolbarCollection.Toolbars.CollectionChanged -= OnCollectionChanged;
            }
            foreach (TreeItemViewModel item in this.Children)
            {
                item.Cleanup();
            }

            base.Cleanup();
        }

        public ICollectionView CollectionView
        {
            get { return _collectionView; }
        }

        public ToolbarViewModel SelectedItem
        {
            get
            {
                // Linear search of the children; null when no toolbar child is selected.
                return this.Children.OfType<ToolbarViewModel>()
                    .FirstOrDefault(x => x.IsSelected);
            }
        }

        public ICommand AddToolbarCommand
        {
            get { return _addToolbarCommand; }
        }

        private void AddToolbar()
        {
            // The uid is built from the Toolbar uids tracked by UidTracker with the prefix
            // Toolbar_. The same uid names both the toolbar's section and its position section.
            string uid = UidGenerator.GenerateUid3(UidTracker.Instance.UidsByType[typeof(Toolbar).Name], "Toolbar_");

            CfgSection preSequence = new CfgSection(uid);
            Toolbar toolBar = new Toolbar(new List<CfgSection>() { preSequence });

            CfgSection positionSection = new CfgSection(uid);
            ToolbarPosition position = new ToolbarPosition(new List<CfgSection>() { positionSection }, false, null);
            toolBar.ToolbarPosition = position;

            // The dialog edits the new, still detached toolbar; nothing is written to the file
            // unless the dialog returns true.
            var vm = new CreateToolbarViewModel(toolBar, _file, _file.FileNames);

            bool? result = new CreateToolbarDialog { DataContext = vm }.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Adding to the file's collection raises CollectionChanged, and
                // OnCollectionChanged then creates and selects the view model. The section goes
                // into the file picked in the dialog.
                _file.ToolbarCollection.AddToolbar(toolBar, preSequence, vm.FileSelector.SelectedFileIndex);
            }
        }

        public ICommand DeleteToolbarCommand
        {
            get { return _deleteToolbarCommand; }
        }

        private void DeleteToolbar()
        {
            // The selected child's uid is matched case-insensitively against the model toolbars.
            // DeleteToolbar on the collection raises Remove, which OnCollectionChanged turns into
            // removal and cleanup of the selected child.
            if (SelectedItem != null)
            {
                // Find underlying model toolbar.
                Toolbar toolbar = _file.ToolbarCollection.Toolbars.FirstOrDefault(x =>
                    string.Equals(x.Uid, SelectedItem.Uid, StringComparison.OrdinalIgnoreCase));

                if (toolbar != null)
                {
                    _file.ToolbarCollection.DeleteToolbar(toolbar);
                }
            }
        }

        public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only NewItems[0] is used, so each Add event is taken as carrying one
                    // toolbar. The new child is selected, so a toolbar just created by AddToolbar
                    // is shown at once.
                    var toolbarVm = new ToolbarViewModel((Toolbar)args.NewItems[0], _file, this);
                    Children.Add(toolbarVm);
                    toolbarVm.IsSelected = true;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // The child to remove is the selected one, not one read from args.OldItems.
                    // DeleteToolbar deletes the model of the selected child, so on that path the
                    // two match.
                    var tbVm = this.SelectedItem;
                    Children.Remove(tbVm);
                    tbVm.Cleanup();
                    break;
                case NotifyCollectionChangedAction.Move:
                    // The model's old and new indices are applied to Children unchanged.
                    Children.Move(args.OldStartingIndex, args.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace is ignored, and Reset has no case, so both leave Children as it is.
                    break;
            }
        }

        public void DragOver(IDropInfo dropInfo)
        {
            // Effects are set only for accepted combinations; when no branch calls SetupEffects
            // the drop is refused. Commands may go onto a toolbar or onto any toolbar item,
            // including items inside flyouts.
            if (dropInfo.Data is CommandViewModel)
            {
                if (dropInfo.TargetItem is ToolbarViewModel || dropInfo.TargetItem is ToolbarItemBaseViewModel)
                {
                    DragDropHelper.SetupEffects(dropInfo);
                }
            }
            else if (dropInfo.Data is ControlViewModel)
            {
                if (dropInfo.TargetItem is ToolbarViewModel)
                {
                    DragDropHelper.SetupEffects(dropInfo);
                }
                else if (dropInfo.TargetItem is ToolbarItemBaseViewModel
                    && !(((ToolbarItemBaseViewModel)dropInfo.TargetItem).Parent is ToolbarFlyoutViewModel))
                {
                    DragDropHelper.SetupEffects(dropInfo);
                }
            }
            else if (dropInfo.Data is ToolbarItemBaseViewModel)
            {
                // Existing items can only be reordered among siblings. Dropping an item onto
                // itself, or onto an item with another parent, gets no effect.
                ToolbarItemBaseViewModel dataItem = (ToolbarItemBaseViewModel)dropInfo.Data;
                TreeItemViewModel dataParent = dataItem.Parent;

                if (dropInfo.TargetItem is ToolbarItemBaseViewModel)
                {
                    ToolbarItemBaseViewModel targetItem = (ToolbarItemBaseViewModel)dropInfo.TargetItem;
                    TreeItemViewModel targetParent = targetItem.Parent;

                    // If both items have the same parent, they are on the same level and reordering is possible.
                    if (!ReferenceEquals(dataItem, targetItem))
                    {
                        if (ReferenceEquals(dataParent, targetParent))
                        {
                            DragDropHelper.SetupEffects(dropInfo);
                        }
                    }
                }
            }
        }

        public void Drop(IDropInfo dropInfo)
        {
            // Each branch repeats the DragOver checks and updates, in step, the toolbar's
            // sections, its Items, the child view models and, where needed, the flyout ranges.
            if (dropInfo.Data is CommandViewModel)
            {
                var vm = (CommandViewModel)dropInfo.Data;
                if (dropInfo.TargetItem is ToolbarViewModel)
                {
                    var targetVm = (ToolbarViewModel)dropInfo.TargetItem;
                    // Dropped on a toolbar itself, the new button goes at the end of both the
                    // section list and Items.
                    Toolbar targetTb = targetVm.GetModel();

                    // Create Cfg section.
                    string uid = UidGenerator.GenerateUid2<ToolbarItemBase>(targetTb.Items, "ToolbarButton_");
                    // The uid only has to be unique among this toolbar's items.
                    var sec = new CfgSection(uid);

                    // Create ToolbarButton and add to 'this.Toolbar'.
                    var btn = new ToolbarButton(new List<CfgSection> { sec })
                    { DisplayName = vm.DisplayName, Intername = vm.Intername };
                    targetTb.AddSection(sec);
                    targetTb.Items.Add(btn);

                    targetVm.Children.Add(new ToolbarButtonViewModel(btn, _file.ToolCollection.Tools, targetVm));
                }
                else if (dropInfo.TargetItem is ToolbarItemBaseViewModel)
                {
                    var targetVm = (ToolbarItemBaseViewModel)dropInfo.TargetItem;
                    TreeItemViewModel parent = targetVm.Parent;
                    if (parent is ToolbarViewModel toolbarVm)
                    {
                        Toolbar targetTb = toolbarVm.GetModel();
                        // InsertIndex turns the target's child position into its index in Items.
                        // The two differ once flyouts, each spanning several model items, come
                        // earlier.
                        int insertIndex = toolbarVm.InsertIndex(toolbarVm.Children.IndexOf(targetVm));

                        // Create Cfg section.
                        string uid = UidGenerator.GenerateUid2<ToolbarItemBase>(targetTb.Items, "ToolbarButton_");
                        var sec = new CfgSection(uid);

                        // Create ToolbarButton and add to 'Toolbar'.
                        var btn = new ToolbarButton(new List<CfgSection> { sec })
                        { DisplayName = vm.DisplayName, Intername = vm.Intername };

                        // Section and item are inserted at the same index, so the new button lands
                        // just before the target in the model, as its view model does in Children.
                        targetTb.Insert(insertIndex, sec);
                        targetTb.Items.Insert(insertIndex, btn);

                        toolbarVm.Children.Insert(
                            toolbarVm.Children.IndexOf(targetVm),
                            new ToolbarButtonViewModel(btn, _file.ToolCollection.Tools, toolbarVm));

                        // After the insert the target has moved one place on, so IndexOf(targetVm)
                        // - 1 is the new child's position; MoveFlyouts gets that position and a
                        // shift of 1.
                        toolbarVm.MoveFlyouts(toolbarVm.Children.IndexOf(targetVm) - 1, 1);
                    }
                    else if (parent is ToolbarFlyoutViewModel flyoutVm)
                    {
                        Toolbar targetTb = flyoutVm.GetModel();
                        // A flyout's items are consecutive in Items from Start, so Start plus the
                        // child position gives the target's model index; for example, Start 4 and
                        // child position 1 give 5.
                        int idx = flyoutVm.Start + flyoutVm.Children.IndexOf(targetVm);

                        // Create Cfg section.
                        string uid = UidGenerator.GenerateUid2<ToolbarItemBase>(targetTb.Items, "ToolbarButton_");
                        var sec = new CfgSection(uid);

                        // Create ToolbarButton and add to 'Toolbar'.
                        var btn = new ToolbarButton(new List<CfgSection> { sec })
                        { DisplayName = vm.DisplayName, Intername = vm.Intername };

                        targetTb.Insert(idx, sec);
                        targetTb.Items.Insert(idx, btn);

                        flyoutVm.Children.Insert(
                            flyoutVm.Children.IndexOf(targetVm),
                            new ToolbarButtonViewModel(btn, _file.ToolCollection.Tools, flyoutVm));

                        flyoutVm.UpdateItemName();
                        // The flyout has grown by one item, so End moves on by one. The parent
                        // toolbar's MoveFlyouts is then called from this flyout's position with a
                        // shift of 1.
                        flyoutVm.End++;

                        ToolbarViewModel selectedToolbarVm = (ToolbarViewModel)flyoutVm.Parent;
                        selectedToolbarVm.MoveFlyouts(selectedToolbarVm.Children.IndexOf(flyoutVm), 1);

                        // The flyoutstart marks are rebuilt over the whole range: all are removed,
                        // then 1 goes on the Start item and 0 on the End item. Example: for range
                        // 4 to 6, a button dropped before the first child lands at 4 and End
                        // becomes 7. The old first item, now at 5, loses its 1, the old last, now
                        // at 6, loses its 0, and the item at 7 gets 0. When Start equals End, only
                        // the 1 is set.
                        for (int i = flyoutVm.Start; i <= flyoutVm.End; i++)
                        {
                            var item = targetTb.Items[i];
                            foreach (var section in item.Container.Sections)
                            {
                                if (section.Properties.ContainsKey("flyoutstart"))
                                {
                                    section.Properties.Remove("flyoutstart");
                                }
                            }

                            // Needs to be set again, if the flyout start/end changes.
                            if (i == flyoutVm.Start)
                            {
                                foreach (var section in item.Container.Sections)
                                {
                                    section.Properties.Add("flyoutstart", "1", "f", section);
                                }
                            }
                            else if (i == flyoutVm.End)
                            {
                                foreach (var section in item.Container.Sections)
                                {
                                    section.Properties.Add("flyoutstart", "0", "f", section);
                                }
                            }
                        }
                    }
                }
            }
            else if (dropInfo.Data is ControlViewModel)
            {
                var vm = (ControlViewModel)dropInfo.Data;
                if (dropInfo.TargetItem is ToolbarViewModel)
                {
                    var targetVm = (ToolbarViewModel)dropInfo.TargetItem;
                    // Dropped on a toolbar itself, the control is appended at the end, as for
                    // buttons.
                    Toolbar targetTb = targetVm.GetModel();

                    // Create Cfg section.
                    string uid = UidGenerator.GenerateUid2<ToolbarItemBase>(targetTb.Items, "ToolbarControl_");
                    var sec = new CfgSection(uid);

                    // Create ToolbarControl and add to 'Toolbar'.
                    var tbControl = new ToolbarControl(new List<CfgSection> { sec })
                    {
                        // The control copies its fields from the dropped ControlViewModel, with
                        // LocalName becoming DisplayName.
                        Intername = vm.Intername,
                        ClassName = vm.ClassName,
                        WindowName = vm.WindowName,
                        DisplayName = vm.LocalName,
                        Width = vm.Width,
                        FixedWidth = vm.FixedWidth
                    };
                    targetTb.AddSection(sec);
                    targetTb.Items.Add(tbControl);

                    targetVm.Children.Add(
                        new ToolbarControlViewModel(tbControl, _file.ToolCollection.Tools, targetVm));
                }
                else if (dropInfo.TargetItem is ToolbarItemBaseViewModel)
                {
                    ToolbarItemBaseViewModel targetVm = (ToolbarItemBaseViewModel)dropInfo.TargetItem;
                    // The cast holds because DragOver refuses controls on items inside flyouts.
                    ToolbarViewModel toolbarVm = (ToolbarViewModel)targetVm.Parent;
                    Toolbar targetTb = toolbarVm.GetModel();
                    int insertIndex = toolbarVm.InsertIndex(toolbarVm.Children.IndexOf(targetVm));

                    // Create Cfg section.
                    string uid = UidGenerator.GenerateUid2<ToolbarItemBase>(targetTb.Items, "ToolbarControl_");
                    var sec = new CfgSection(uid);

                    // Create ToolbarControl and add to 'Toolbar'.
                    var tbControl = new ToolbarControl(new List<CfgSection> { sec })
                    {
                        Intername = vm.Intername,
                        ClassName = vm.ClassName,
                        WindowName = vm.WindowName,
                        DisplayName = vm.LocalName,
                        Width = vm.Width,
                        FixedWidth = vm.FixedWidth
                    };

                    // As with buttons, section and item share the model index, so the control goes
                    // just before the target.
                    targetTb.Insert(insertIndex, sec);
                    targetTb.Items.Insert(insertIndex, tbControl);

                    toolbarVm.Children.Insert(
                        toolbarVm.Children.IndexOf(targetVm),
                        new ToolbarControlViewModel(tbControl, _file.ToolCollection.Tools, toolbarVm));

                    // The same position arithmetic as for buttons: the new child sits one place
                    // before the target, and flyouts are shifted by 1.
                    toolbarVm.MoveFlyouts(toolbarVm.Children.IndexOf(targetVm) - 1, 1);
                }
            }
            else if (dropInfo.Data is ToolbarItemBaseViewModel)
            {
                var dataItem = (ToolbarItemBaseViewModel)dropInfo.Data;
                TreeItemViewModel dataParent = dataItem.Parent;

                if (dropInfo.TargetItem is ToolbarItemBaseViewModel)
                {
                    var targetItem = (ToolbarItemBaseViewModel)dropInfo.TargetItem;
                    TreeItemViewModel targetParent = targetItem.Parent;

                    // Two flyouts.
                    if (dataParent is ToolbarFlyoutViewModel targetVm && targetParent is ToolbarFlyoutViewModel
                        && ReferenceEquals(dataParent, targetParent))
                    {
                        // Both items are in the same flyout. Their model indices are looked up
                        // directly in Items, and the section is moved to match. Start and End stay
                        // as they are, because the item remains inside the range.
                        Toolbar targetTb = targetVm.GetModel();
                        int dataVmIndex = targetVm.Children.IndexOf(dataItem);
                        int targetVmIndex = targetVm.Children.IndexOf(targetItem);
                        var dataModel = dataItem.GetModel();
                        var targetModel = targetItem.GetModel();
                        int dataVmIndex2 = targetTb.Items.IndexOf(dataModel);
                        int targetVmIndex2 = targetTb.Items.IndexOf(targetModel);

                        targetTb.Items.Move(dataVmIndex2, targetVmIndex2);
                        DragDropHelper.Move(dataModel, targetModel);

                        targetVm.Children.Move(dataVmIndex, targetVmIndex);

                        // Which item is first or last in the flyout may have changed, so the marks
                        // are rebuilt as in the flyout insert.
                        for (int i = targetVm.Start; i <= targetVm.End; i++)
                        {
                            var item = targetTb.Items[i];
                            foreach (var section in item.Container.Sections)
                            {
                                if (section.Properties.ContainsKey("flyoutstart"))
                                {
                                    section.Properties.Remove("flyoutstart");
                                }
                            }

                            // Needs to be set again, if the flyout start/end changes.
                            if (i == targetVm.Start)
                            {
                                foreach (var section in item.Container.Sections)
                                {
                                    section.Properties.Add("flyoutstart", "1", "f", section);
                                }
                            }
                            else if (i == targetVm.End)
                            {
                                foreach (var section in item.Container.Sections)
                                {
                                    section.Properties.Add("flyoutstart", "0", "f", section);
                                }
                            }
                        }
                    }
                    // Two toolbars.
                    else if (dataParent is ToolbarViewModel && targetParent is ToolbarViewModel
                        && ReferenceEquals(dataParent, targetParent))
                    {
                        ToolbarViewModel targetParentVm = (ToolbarViewModel)dataParent;
                        Toolbar parent = targetParentVm.GetModel();
                        int dataVmIndex = targetParentVm.Children.IndexOf(dataItem);
                        int targetVmIndex = targetParentVm.Children.IndexOf(targetItem);
                        // Both child positions are mapped to model indices; for example, with a
                        // three-item flyout at child position 1, child position 2 maps to Items
                        // index 4.
                        int dataVmInsertIndex = targetParentVm.InsertIndex(dataVmIndex);
                        int targetVmInsertIndex = targetParentVm.InsertIndex(targetVmIndex);
                        var dataModel = parent.Items[dataVmInsertIndex];
                        var targetModel = parent.Items[targetVmInsertIndex];

                        // A flyout is several consecutive model items. Each one is moved after the
                        // other: moving back, the counter keeps them in order at the target; moving
                        // forward, the flyout's first item is taken to the target each time.
                        if (dataItem is ToolbarFlyoutViewModel)
                        {
                            ToolbarFlyoutViewModel dataFlyoutVm = (ToolbarFlyoutViewModel)dataItem;
                            int targetInd = targetVmInsertIndex;
                            // Compares model indices: a target beyond the flyout's first item
                            // means the items move to later positions.
                            bool forward = targetVmInsertIndex > dataFlyoutVm.Start;
                            // Forward example: flyout at 2 to 4, target 6; three moves of item 2
                            // to 6 leave the flyout at 4 to 6 in its old order. Backward example:
                            // flyout at 4 to 5, target 1; item 4 goes to 1, then item 5 goes to 2.
                            for (int i = dataFlyoutVm.Start; i <= dataFlyoutVm.End; i++)
                            {
                                int from = forward ? dataFlyoutVm.Start : i;
                                int to = forward ? targetVmInsertIndex : targetInd++;
                                // The section goes where the item now at 'to' is, as Items.Move does.
                                DragDropHelper.Move(parent.Items[from], parent.Items[to]);
                                parent.Items.Move(from, to);
                            }
                            // The flyout is a single child, so Children needs only one move.
                            targetParentVm.Children.Move(dataVmIndex, targetVmIndex);
                        }
                        else
                        {
                            // A single item's section is moved to its target first, then Items and
                            // Children follow with the mapped and the child indices.
                            DragDropHelper.Move(dataModel, targetModel);
                            parent.Items.Move(dataVmInsertIndex, targetVmInsertIndex);
                            targetParentVm.Children.Move(dataVmIndex, targetVmIndex);
                        }

                        // Every flyout the move passed has shifted in Items, so all ranges are
                        // taken again from the children.
                        foreach (var flyout in targetParentVm.Children.OfType<ToolbarFlyoutViewModel>())
                        {
                            // Example: a flyout whose child position maps to Items index 3 and
                            // that has 3 children gets Start 3 and End 5.
                            flyout.Start = targetParentVm.InsertIndex(targetParentVm.Children.IndexOf(flyout));
                            flyout.End = flyout.Start + flyout.Children.Count - 1;
                        }
                    }
                }
            }
        }

        private void NotificationReceived(QuickLaunchMessage message)
        {
            // Unregistering comes first, so even a message for another tab ends the subscription.
            Messenger.Default.Unregister<QuickLaunchMessage>(this, NotificationReceived);

            // Only tab index 2 with a non-empty uid is acted on; FindChild searches this tree for
            // that uid.
            if (message.TabIndex == 2 && !string.IsNullOrEmpty(message.Uid))
            {
                TreeItemViewModel item = Helpers.VisualTreeHelper.FindChild(this, message.Uid);

                if (item != null)
                {
                    item.IsSelected = true;
                    item.IsExpanded = true;
                }
                else
                {
                    MessageBox.Show(Resources.Message_ElementNotFound, Resources.MessageBox_Warning,
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        public void Refresh(CustomizationFile file)
        {
            if (_file != null)
            {
                // Detaches from the previous file first, so its changes stop reaching this tree.
                _file.ToolbarCollection.Toolbars.CollectionChanged -= OnCollectionChanged;
            }

            _file = file;

            ToolbarViewModel selectedTb;

            // Children is rebuilt in the model's order, each toolbar view model getting this
            // instance as parent.
            this.Children.Clear();
            foreach (Toolbar toolbar in _file.ToolbarCollection.Toolbars)
            {
                this.Children.Add(new ToolbarViewModel(toolbar, file, this));
            }

            // The first selection is the top-level toolbar with the lowest ItemName; nothing is
            // selected when there is no top-level toolbar.
            selectedTb = this.Children.OfType<ToolbarViewModel>().Where(x => x.IsTopLevel).OrderBy(x => x.ItemName).FirstOrDefault();

            if (selectedTb != null)
                selectedTb.IsSelected = true;

            // Subscribing only after the rebuild means model events from here on apply to the new
            // children.
            _file.ToolbarCollection.Toolbars.CollectionChanged += OnCollectionChanged;
        }
    }
}
