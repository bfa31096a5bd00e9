/*
 * Presents a contiguous run of a toolbar's items as one flyout and edits it. Start and End are
 * inclusive indices into the model toolbar's Items list, and Children holds one view model per
 * button or separator in that run. Each edit first updates the toolbar's config sections and its
 * Items list at the same index. It then adjusts End, reports the change in item count to the
 * parent ToolbarViewModel through MoveFlyouts, and finally updates Children. A "flyoutstart"
 * property marks the run's ends: "1" on the first item and "0" on the last, and the edits move
 * these markers to keep them there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight.Command;
using VelveNix.Cfg;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Toolbars;
using VelveNix.Models.Tools;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.Views.Toolbars;

namespace VelveNix.ViewModels.Toolbars
{
    internal class ToolbarFlyoutViewModel : ToolbarItemBaseViewModel
    {
        private readonly Toolbar _toolbar;
        private readonly CustomizationFile _file;
        /// <summary>
        /// The file's tool list, handed to the button view models created in the constructor and in
        /// AddButton.
        /// </summary>
        private readonly ObservableCollection<ToolBase> _tools;
        private readonly RelayCommand _addButtonCommand;
        private readonly RelayCommand _addControlCommand;
        private readonly RelayCommand _addFlyoutCommand;
        private readonly RelayCommand _addSeparatorCommand;
        private readonly RelayCommand _insertButtonCommand;
        private readonly RelayCommand _insertControlCommand;
        private readonly RelayCommand _insertFlyoutCommand;
        private readonly RelayCommand _insertSeparatorCommand;
        private readonly RelayCommand _deleteCommand;

        /// <summary>
        /// start and end are inclusive positions in toolbar.Items and must lie within that list.
        /// </summary>
        public ToolbarFlyoutViewModel(Toolbar toolbar, int start, int end, CustomizationFile file, TreeItemViewModel parent)
            : base(null, parent)
        {
            _toolbar = toolbar;
            Start = start;
            End = end;
            _file = file;
            _tools = _file.ToolCollection.Tools;

            // Inclusive bounds, so start 2 and end 4 visit items 2, 3 and 4; items of any other
            // kind in the range get no child.
            for (int i = start; i <= end; i++)
            {
                ToolbarItemBase item = _toolbar.Items[i];
                if (item is ToolbarButton btn)
                {
                    Children.Add(new ToolbarButtonViewModel(btn, _tools, this));
                }
                else if (item is ToolbarSeparator sep)
                {
                    Children.Add(new ToolbarSeparatorViewModel(sep, this));
                }
            }

            _toolbar.Items.CollectionChanged += OnCollectionChanged;

            _addButtonCommand = new RelayCommand(AddButton);
            _addControlCommand = new RelayCommand(AddControl, () => false);
            _addFlyoutCommand = new RelayCommand(AddFlyout, () => false);
            _addSeparatorCommand = new RelayCommand(AddSeparator);
            _insertButtonCommand = new RelayCommand(InsertButton);
            _insertControlCommand = new RelayCommand(InsertControl, () => false);
            _insertFlyoutCommand = new RelayCommand(InsertFlyout, () => false);
            // A separator can only go after the first child, so the "1" start marker on the first
            // item never has to move here.
            _insertSeparatorCommand = new RelayCommand(InsertSeparator, () => SelectedChildIndex > 0);
            _deleteCommand = new RelayCommand(Delete);
        }

        public override void Cleanup()
        {
            // Unsubscribing stops the toolbar's Items list from keeping this view model alive
            // through the handler.
            _toolbar.Items.CollectionChanged -= OnCollectionChanged;
            base.Cleanup();
        }

        /// <summary>
        /// The flyout is named after its first child, so the header changes whenever the first
        /// child changes.
        /// </summary>
        public override string ItemName => Children.Any()
            ? Children.First().ItemName
            : RegexHelper.GetDisplayName(DisplayName);

        public override BitmapImage ItemImage => IconHelper.Instance.GetImageFromResources(nameof(Toolbar));

        public override string Hint => Resources.Hint_ToolbarFlyout;

        public int Start { get; set; }
        public int End { get; set; }

        public ICommand AddButtonCommand => _addButtonCommand;

        private void AddButton()
        {
            // Marked "0" so that the new button becomes the flyout's last item once it is
            // appended.
            CfgSection sec = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "ToolbarButton_"));
            sec.Properties.Add("flyoutstart", "0", "f", sec);
            ToolbarButton button = new ToolbarButton(new List<CfgSection> { sec });

            ToolbarButtonViewModel buttonVm = new ToolbarButtonViewModel(button, _tools, this);
            CreateToolbarButtonDialog dlg =
                new CreateToolbarButtonDialog(_file)
                {
                    DataContext = buttonVm
                };
            // Nothing touches the model until the dialog returns true; on cancel, sec and button
            // are dropped and the toolbar stays unchanged.
            bool? res = dlg.ShowDialog();
            if (res is true)
            {
                // The current last item gives up its end marker to the new button.
                foreach (CfgSection cfgSec in _toolbar.Items[End].Container.Sections)
                {
                    if (cfgSec.Properties.ContainsKey("flyoutstart"))
                    {
                        cfgSec.Properties.Remove("flyoutstart");
                    }
                }

                End++;
                // Children.Count has not grown yet, so with Start 4 and three children the index
                // is 7, just past the old End of 6.
                int index = Start + Children.Count;
                // The section and the item are inserted at the same index so the two lists stay
                // aligned.
                _toolbar.Insert(index, sec);
                _toolbar.Items.Insert(index, button);

                // Throws InvalidCastException if the parent is not a ToolbarViewModel.
                ToolbarViewModel toolbarVm = (ToolbarViewModel)Parent;
                int flyoutIndex = toolbarVm.Children.IndexOf(this);
                // Passes this flyout's position in the parent and the +1 change in item count.
                toolbarVm.MoveFlyouts(flyoutIndex, 1);

                // Appended at the end because the new item is the flyout's last.
                Children.Add(new ToolbarButtonViewModel(button, _tools, this));
            }
        }

        public ICommand AddControlCommand => _addControlCommand;

        private void AddControl()
        {
        }

        public ICommand AddFlyoutCommand => _addFlyoutCommand;

        private void AddFlyout()
        {
        }

        public ICommand AddSeparatorCommand => _addSeparatorCommand;

        /// <summary>
        /// Unlike AddButton, there is no dialog, so the separator is added at once.
        /// </summary>
        private void AddSeparator()
        {
            CfgSection sec = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "sep"));
            sec.Properties.Add("flyoutstart", "0", "f", sec);
            ToolbarSeparator sep = new ToolbarSeparator(new List<CfgSection> { sec });

            foreach (CfgSection cfgSec in _toolbar.Items[End].Container.Sections)
            {
                if (cfgSec.Properties.ContainsKey("flyoutstart"))
                {
                    cfgSec.Properties.Remove("flyoutstart");
                }
            }

            End++;
            int index = Start + Children.Count;
            _toolbar.Insert(index, sec);
            _toolbar.Items.Insert(index, sep);

            ToolbarViewModel toolbarVm = (ToolbarViewModel)Parent;
            int flyoutIndex = toolbarVm.Children.IndexOf(this);
            toolbarVm.MoveFlyouts(flyoutIndex, 1);

            Children.Add(new ToolbarSeparatorViewModel(sep, this));
        }

        public ICommand InsertButtonCommand => _insertButtonCommand;

        private void InsertButton()
        {
            CfgSection sec = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "ToolbarButton_"));
            ToolbarButton button = new ToolbarButton(new List<CfgSection> { sec });

            ToolbarButtonViewModel buttonVm = new ToolbarButtonViewModel(button, _file.ToolCollection.Tools, this);
            CreateToolbarButtonDialog dlg =
                new CreateToolbarButtonDialog(_file)
                {
                    DataContext = buttonVm
                };
            bool? res = dlg.ShowDialog();
            if (res is true)
            {
                // With Start 4 and the second child selected, the index is 5 and the new button
                // goes before that child.
                int index = Start + SelectedChildIndex;

                // Inserting before the first child makes the new button the first item, so it
                // takes the "1" marker from the old first item.
                if (SelectedChildIndex == 0)
                {
                    sec.Properties.Add("flyoutstart", "1", "f", sec);

                    foreach (CfgSection cfgSec in _toolbar.Items[index].Container.Sections)
                    {
                        if (cfgSec.Properties.ContainsKey("flyoutstart"))
                        {
                            cfgSec.Properties.Remove("flyoutstart");
                        }
                    }
                }

                _toolbar.Insert(index, sec);
                _toolbar.Items.Insert(index, button);

                End++;

                ToolbarViewModel toolbarVm = (ToolbarViewModel)Parent;
                int flyoutIndex = toolbarVm.Children.IndexOf(this);
                toolbarVm.MoveFlyouts(flyoutIndex, 1);

                // Inserted at the selected position, which pushes the selected child one place
                // down.
                Children.Insert(
                    SelectedChildIndex,
                    new ToolbarButtonViewModel(button, _file.ToolCollection.Tools, this));

                // The first child may now be different, so the flyout's name is refreshed.
                RaisePropertyChanged(nameof(ItemName));
            }
        }

        public ICommand InsertControlCommand => _insertControlCommand;

        private void InsertControl()
        {
        }

        public ICommand InsertFlyoutCommand => _insertFlyoutCommand;

        private void InsertFlyout()
        {
        }

        public ICommand InsertSeparatorCommand => _insertSeparatorCommand;

        private void InsertSeparator()
        {
            CfgSection sec = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "sep"));
            ToolbarSeparator separator = new ToolbarSeparator(new List<CfgSection> { sec });

            // No marker handling is needed because the command is disabled when the first child is
            // selected.
            int index = Start + SelectedChildIndex;
            _toolbar.Insert(index, sec);

            _toolbar.Items.Insert(index, separator);

            End++;

            ToolbarViewModel toolbarVm = (ToolbarViewModel)Parent;
            int flyoutIndex = toolbarVm.Children.IndexOf(this);
            toolbarVm.MoveFlyouts(flyoutIndex, 1);

            Children.Insert(SelectedChildIndex, new ToolbarSeparatorViewModel(separator, this));
        }

        public ICommand DeleteCommand => _deleteCommand;

        private void Delete()
        {
            if (SelectedChild == null)
            {
                return;
            }

            // Computed before removal, while SelectedChildIndex still points at the item being
            // deleted.
            int index = Start + SelectedChildIndex;
            ToolbarItemBase item = _toolbar.Items[index];

            if (Children.Count > 1)
            {
                // With Start 4 and three children, deleting index 4 gives item 5 the "1" marker,
                // and deleting index 6 gives item 5 the "0" marker.
                if (ReferenceEquals(SelectedChild, Children.First()))
                {
                    foreach (CfgSection cfgSec in _toolbar.Items[index + 1].Container.Sections)
                    {
                        cfgSec.Properties.Add("flyoutstart", "1", "f", cfgSec);
                    }
                }
                else if (ReferenceEquals(SelectedChild, Children.Last()))
                {
                    foreach (CfgSection cfgSec in _toolbar.Items[index - 1].Container.Sections)
                    {
                        cfgSec.Properties.Add("flyoutstart", "0", "f", cfgSec);
                    }
                }
            }

            // The item's sections are detached from the config before the item leaves the Items
            // list.
            item.RemoveFromParents();
            _toolbar.Items.Remove(item);
            Children.RemoveAt(SelectedChildIndex);

            End--;

            ToolbarViewModel toolbarVm = (ToolbarViewModel)Parent;
            int flyoutIndex = toolbarVm.Children.IndexOf(this);
            // A shift of -1 reports the single removed item.
            toolbarVm.MoveFlyouts(flyoutIndex, -1);

            RaisePropertyChanged(nameof(ItemName));
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        /// <summary>
        /// Returns the whole toolbar rather than one item, hiding the base GetModel that would
        /// return null here.
        /// </summary>
        public Toolbar GetModel() => _toolbar;

        public void UpdateItemName()
        {
            // Lets outside code refresh the header, for example after the first child is renamed.
            RaisePropertyChanged(nameof(ItemName));
        }
    }
}
