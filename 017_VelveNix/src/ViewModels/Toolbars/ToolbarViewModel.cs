/*
 * Presents one toolbar from a customization file as a tree node and property-grid object, and
 * keeps its child view models in step with the toolbar's flat item list. The constructor groups
 * items into flyouts, separators, buttons and controls. The add, insert and delete commands then
 * change the toolbar sections, the `Items` list and `Children` together. Because a flyout child
 * stands for several consecutive items, `InsertIndex` and `SynchronizationIndex` convert between
 * child positions and item positions. `MoveFlyouts` shifts the stored item ranges of later flyouts
 * after each edit.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GongSolutions.Wpf.DragDrop;
using VelveNix.Cfg;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.Models.Tools;
using VelveNix.Models.Toolbars;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using VelveNix.Views;
using VelveNix.Views.Toolbars;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace VelveNix.ViewModels.Toolbars
{
    /// <summary>
    /// Wraps a `Toolbar` model. Each child is either a single item (button, control, separator) or
    /// a `ToolbarFlyoutViewModel` that covers the items from its `Start` to its `End` inclusive.
    /// Position mapping assumes a flyout's `Children.Count` equals the number of items it spans.
    /// </summary>
    internal class ToolbarViewModel : SectionElementViewModel, IDataErrorInfoExtended
    {
        #region Fields

        private readonly Toolbar _toolbar;
        /// <summary>
        /// Supplies the tool collection that button and control view models and the creation
        /// dialogs draw from.
        /// </summary>
        private readonly CustomizationFile _file;

        #region CMD Fields

        /// <summary>
        /// Each command field stays null until its property getter first runs. The getter then
        /// builds the `RelayCommand` once and reuses it.
        /// </summary>
        private RelayCommand _addButtonCommand;
        private RelayCommand _addControlCommand;
        private RelayCommand _addFlyoutCommand;
        private RelayCommand _addSeparatorCommand;
        private RelayCommand _insertButtonCommand;
        private RelayCommand _insertControlCommand;
        private RelayCommand _insertFlyoutCommand;
        private RelayCommand _insertSeparatorCommand;
        private RelayCommand _deleteCommand;

        #endregion

        #endregion

        #region Constructor

        public ToolbarViewModel(Toolbar toolbar, CustomizationFile file,
            TreeItemViewModel parent) : base(toolbar, parent)
        {
            _toolbar = toolbar;
            _file = file;

            // Holds the item index of the open flyout's starting button. The value -1 means no
            // flyout is open.
            var flyoutStart = -1;
            for (var i = 0; i < _toolbar.Items.Count; i++)
            {
                var item = _toolbar.Items[i];
                // Only items with a `flyoutstart` property take part in grouping. A value of "1"
                // opens a flyout and "0" closes it. For example, items [A, S(1), B, E(0), C] give
                // children A, flyout(1..3), C, and B becomes part of the flyout rather than a
                // direct child.
                if (item.Container.Sections.Any(x => x.Properties.ContainsKey("flyoutstart")))
                {
                    if (item.Container.Sections.Any(x => x.Properties["flyoutstart"] == "1"))
                    {
                        flyoutStart = i;
                        continue;
                    }

                    // A closing marker with no open flyout falls through and is handled as an
                    // ordinary item below.
                    if (flyoutStart >= 0 &&
                        item.Container.Sections.Any(x => x.Properties["flyoutstart"] == "0"))
                    {
                        Children.Add(new ToolbarFlyoutViewModel(toolbar, flyoutStart, i, file, this));
                        flyoutStart = -1;
                        continue;
                    }
                }

                // Items inside an open flyout are skipped here, because the flyout view model
                // covers them.
                if (flyoutStart == -1)
                {
                    if (item is ToolbarSeparator separator)
                    {
                        Children.Add(new ToolbarSeparatorViewModel(separator, this));
                        continue;
                    }

                    if (item is ToolbarButton button)
                    {
                        Children.Add(new ToolbarButtonViewModel(button, _file.ToolCollection.Tools, this));
                        continue;
                    }

                    if (item is ToolbarControl control)
                    {
                        Children.Add(new ToolbarControlViewModel(control, _file.ToolCollection.Tools, this));
                    }
                }
            }

            // A flyout that is opened but never closed runs to the last item. With 5 items and a
            // start at 2, it spans 2..4.
            if (flyoutStart >= 0)
            {
                Children.Add(new ToolbarFlyoutViewModel(toolbar, flyoutStart, _toolbar.Items.Count - 1, file, this));
            }

            // Subscribes to item changes, which `Cleanup` undoes.
            _toolbar.Items.CollectionChanged += OnCollectionChanged;
        }

        #endregion

        /// <summary>
        /// Detaches from the model collection and cleans up the flyout children before the base
        /// cleanup. This stops the toolbar's list from keeping this view model alive.
        /// </summary>
        public override void Cleanup()
        {
            _toolbar.Items.CollectionChanged -= OnCollectionChanged;

            foreach (var flyout in Children.OfType<ToolbarFlyoutViewModel>())
            {
                flyout.Cleanup();
            }

            base.Cleanup();
        }

        #region Properties

        /// <summary>
        /// Recomputed from `DisplayName`, which is why the `DisplayName` setter raises a change for
        /// `ItemName`.
        /// </summary>
        public override string ItemName => RegexHelper.GetDisplayName(DisplayName);

        public override System.Windows.Media.Imaging.BitmapImage ItemImage =>
            IconHelper.Instance.GetImageFromResources("Toolbar");

        public override string Hint => Resources.Hint_Toolbar;

        public override Visibility Visibility => Visibility.Visible;

        #region Main

        /// <summary>
        /// Shown read-only in the grid. Its setter still raises `IsValid`, to match the other
        /// validated property.
        /// </summary>
        [PropertyOrder(1)]
        [ReadOnly(true)]
        public string Intername
        {
            get => _toolbar.Intername;
            set
            {
                if (_toolbar.Intername != value)
                {
                    _toolbar.Intername = value;
                    RaisePropertyChanged(nameof(Intername));
                    // `IsValid` is derived, so it is raised by hand whenever a value it may depend
                    // on changes.
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        [PropertyOrder(2)]
        [Editor(typeof(CustomTextBox), typeof(TextBoxEditor))]
        public string DisplayName
        {
            get => _toolbar.DisplayName;
            set
            {
                if (_toolbar.DisplayName != value)
                {
                    _toolbar.DisplayName = value;
                    RaisePropertyChanged(nameof(DisplayName));
                    RaisePropertyChanged(nameof(IsValid));
                    RaisePropertyChanged(nameof(ItemName));
                }
            }
        }

        [PropertyOrder(3)]
        public Toolbar.Position Position
        {
            // With no `ToolbarPosition` the getter reports `Float`. The setter below then ignores
            // any change, so the value cannot be stored.
            get => _toolbar.ToolbarPosition?.DockPosition ?? Toolbar.Position.Float;
            set
            {
                if (_toolbar.ToolbarPosition != null && _toolbar.ToolbarPosition.DockPosition != value)
                {
                    _toolbar.ToolbarPosition.DockPosition = value;
                    RaisePropertyChanged(nameof(Position));
                }
            }
        }

        /// <summary>
        /// Exposes the position enum as an integer for index-based selectors. For example, index 0
        /// maps to the enum member whose value is 0.
        /// </summary>
        public int SelectedPositionIndex
        {
            get => (int) Position;
            set => Position = (Toolbar.Position) value;
        }

        [PropertyOrder(4)]
        public bool IsVisible
        {
            // Reports hidden when no position data exists. Like the other position properties, a
            // set without position data is dropped.
            get => _toolbar.ToolbarPosition != null && _toolbar.ToolbarPosition.IsVisible;
            set
            {
                if (_toolbar.ToolbarPosition != null && _toolbar.ToolbarPosition.IsVisible != value)
                {
                    _toolbar.ToolbarPosition.IsVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        /// <summary>
        /// The range attribute keeps the grid editor at zero or above. The getter falls back to 0
        /// when no position data exists.
        /// </summary>
        [PropertyOrder(5)]
        [DefaultValue(0)]
        [Xceed.Wpf.Toolkit.PropertyGrid.Implementation.Attributes.Range(0, int.MaxValue)]
        public int Row
        {
            get => _toolbar.ToolbarPosition?.Row ?? 0;
            set
            {
                if (_toolbar.ToolbarPosition != null && _toolbar.ToolbarPosition.Row != value)
                {
                    _toolbar.ToolbarPosition.Row = value;
                    RaisePropertyChanged(nameof(Row));
                }
            }
        }

        [PropertyOrder(6)]
        [DefaultValue(0)]
        [Xceed.Wpf.Toolkit.PropertyGrid.Implementation.Attributes.Range(0, int.MaxValue)]
        public int Pos
        {
            get => _toolbar.ToolbarPosition?.Pos ?? 0;
            set
            {
                if (_toolbar.ToolbarPosition != null && _toolbar.ToolbarPosition.Pos != value)
                {
                    _toolbar.ToolbarPosition.Pos = value;
                    RaisePropertyChanged(nameof(Pos));
                }
            }
        }

        [PropertyOrder(7)]
        public bool ShowTextLabels
        {
            get => _toolbar.ShowTextLabels;
            set
            {
                if (_toolbar.ShowTextLabels != value)
                {
                    _toolbar.ShowTextLabels = value;
                    RaisePropertyChanged(nameof(ShowTextLabels));
                }
            }
        }

        #endregion

        /// <summary>
        /// Passes the model's top-level flag through unchanged.
        /// </summary>
        public bool IsTopLevel => _toolbar.IsTopLevel;

        #region CMD Props

        public ICommand AddButtonCommand
        {
            get {
                return _addButtonCommand ?? (_addButtonCommand = new RelayCommand(AddButton));
            }
        }

        /// <summary>
        /// Appends a new button after showing a creation dialog. The dialog edits a view model with
        /// a null parent, so nothing reaches the tree before confirmation.
        /// </summary>
        void AddButton()
        {
            // The UID is generated against the current items with the given prefix.
            var config = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "ToolbarButton_"));
            var button = new ToolbarButton(new List<CfgSection>() { config });
            var viewModel = new ToolbarButtonViewModel(button, _file.ToolCollection.Tools, null);
            var dialog = new CreateToolbarButtonDialog(_file) { DataContext = viewModel };
            var result = dialog.ShowDialog();
            // `ShowDialog` returns a nullable bool, and only an explicit true commits. On cancel
            // the section and button are discarded and the toolbar is left untouched.
            if (result.HasValue && result.Value)
            {
                // Registers the section with the toolbar, appends the item and adds a fresh child
                // view model that has this node as its parent. The dialog's view model is not
                // reused.
                _toolbar.AddSection(config);
                _toolbar.Items.Add(button);
                Children.Add(new ToolbarButtonViewModel(button, _file.ToolCollection.Tools, this));
            }
        }

        public ICommand AddControlCommand
        {
            get {
                return _addControlCommand ?? (_addControlCommand = new RelayCommand(AddControl));
            }
        }

        /// <summary>
        /// Same flow as `AddButton`, with a control lookup added after confirmation.
        /// </summary>
        void AddControl()
        {
            var config = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "ToolbarControl_"));
            var control = new ToolbarControl(new List<CfgSection>() { config });
            var viewModel = new ToolbarControlViewModel(control, _file.ToolCollection.Tools, null);
            var dialog = new CreateToolbarControlDialog(_file) { DataContext = viewModel };
            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Matches the chosen intername against the file's tools without regard to case.
                // Class name, window name, width and fixed width are copied from the matching
                // control. If no control matches, the new control keeps its own values.
                var selectedControl = _file.ToolCollection.Tools.OfType<Control>()
                    .FirstOrDefault(x => string.Equals(x.Intername, control.Intername,
                        StringComparison.OrdinalIgnoreCase));
                if (selectedControl != null)
                {
                    control.ClassName = selectedControl.ClassName;
                    control.WindowName = selectedControl.WindowName;
                    control.Width = selectedControl.Width;
                    control.FixedWidth = selectedControl.FixedWidth;
                }

                _toolbar.AddSection(config);
                _toolbar.Items.Add(control);
                Children.Add(new ToolbarControlViewModel(control, _file.ToolCollection.Tools, this));
            }
        }

        public ICommand AddFlyoutCommand
        {
            get {
                return _addFlyoutCommand ?? (_addFlyoutCommand = new RelayCommand(AddFlyout));
            }
        }

        /// <summary>
        /// Appends a flyout as two buttons: a main button marked as the flyout start and an
        /// additional button marked as the end. The flyout child covers both.
        /// </summary>
        void AddFlyout()
        {
            var viewModel = new CreateToolbarFlyoutViewModel();
            var dialog = new CreateToolbarFlyoutDialog(_file) { DataContext = viewModel };
            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Read before any item is added, so it is the index the main button will receive.
                // For example, with 4 items the flyout spans 4..5.
                var start = _toolbar.Items.Count;
                var config = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "ToolbarButton_"));
                config.Properties.Add("intername", viewModel.MainIntername, "s", config);
                config.Properties.Add("flyoutstart", "1", "f", config);
                var button = new ToolbarButton(new List<CfgSection>() { config });
                _toolbar.AddSection(config);
                _toolbar.Items.Add(button);
                // The second UID is generated after the first button is already in `Items`, so the
                // generator sees it.
                var config2 = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "ToolbarButton_"));
                config2.Properties.Add("intername", viewModel.AdditionalIntername, "s", config2);
                config2.Properties.Add("flyoutstart", "0", "f", config2);
                var button2 = new ToolbarButton(new List<CfgSection>() { config2 });
                _toolbar.AddSection(config2);
                _toolbar.Items.Add(button2);
                var flyout = new ToolbarFlyoutViewModel(_toolbar, start, start + 1, _file, this);
                Children.Add(flyout);
            }
        }

        public ICommand AddSeparatorCommand
        {
            get {
                return _addSeparatorCommand ?? (_addSeparatorCommand = new RelayCommand(AddSeparator));
            }
        }

        /// <summary>
        /// Adds a separator straight away, with no dialog.
        /// </summary>
        void AddSeparator()
        {
            var config = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "sep"));
            var separator = new ToolbarSeparator(new List<CfgSection>() { config });
            _toolbar.AddSection(config);
            _toolbar.Items.Add(separator);
            Children.Add(new ToolbarSeparatorViewModel(separator, this));
        }

        public ICommand InsertButtonCommand
        {
            get {
                return _insertButtonCommand ?? (_insertButtonCommand = new RelayCommand(InsertButton));
            }
        }

        /// <summary>
        /// Inserts a button before the selected child. `InsertIndex` turns the child position into
        /// an item position so the model and the tree stay aligned.
        /// </summary>
        void InsertButton()
        {
            var config = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "ToolbarButton_"));
            var button = new ToolbarButton(new List<CfgSection>() { config });
            var viewModel = new ToolbarButtonViewModel(button, _file.ToolCollection.Tools, this);
            var dialog = new CreateToolbarButtonDialog(_file) { DataContext = viewModel };
            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // For example, with children [button, flyout of 3 items, separator] and the
                // separator selected (child index 2), the item index is 1 + 3 = 4.
                var insert = InsertIndex(SelectedChildIndex);
                _toolbar.Insert(insert, config);
                _toolbar.Items.Insert(insert, button);
                Children.Insert(SelectedChildIndex,
                    new ToolbarButtonViewModel(button, _file.ToolCollection.Tools, this));
                // The loop in `MoveFlyouts` starts at index + 1, so every flyout at or after child
                // position `SelectedChildIndex` moves one item to the right.
                MoveFlyouts(SelectedChildIndex - 1, 1);
            }
        }

        public ICommand InsertControlCommand
        {
            get {
                return _insertControlCommand ?? (_insertControlCommand = new RelayCommand(InsertControl));
            }
        }

        /// <summary>
        /// Same as `InsertButton`, plus copying control settings from the matching tool in the
        /// file's collection.
        /// </summary>
        void InsertControl()
        {
            var config = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "ToolbarControl_"));
            var control = new ToolbarControl(new List<CfgSection>() { config });
            var viewModel = new ToolbarControlViewModel(control, _file.ToolCollection.Tools, null);
            var dialog = new CreateToolbarControlDialog(_file) { DataContext = viewModel };
            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                var selectedControl = _file.ToolCollection.Tools.OfType<Control>()
                    .FirstOrDefault(x => string.Equals(x.Intername, control.Intername,
                        StringComparison.OrdinalIgnoreCase));
                if (selectedControl != null)
                {
                    control.ClassName = selectedControl.ClassName;
                    control.WindowName = selectedControl.WindowName;
                    control.Width = selectedControl.Width;
                    control.FixedWidth = selectedControl.FixedWidth;
                }

                var insert = InsertIndex(SelectedChildIndex);
                _toolbar.Insert(insert, config);
                _toolbar.Items.Insert(insert, control);
                Children.Insert(SelectedChildIndex,
                    new ToolbarControlViewModel(control, _file.ToolCollection.Tools, this));
                MoveFlyouts(SelectedChildIndex - 1, 1);
            }
        }

        public ICommand InsertFlyoutCommand
        {
            get {
                return _insertFlyoutCommand ?? (_insertFlyoutCommand = new RelayCommand(InsertFlyout));
            }
        }

        /// <summary>
        /// Inserts a start/end button pair at the selected position. The flyout child covers
        /// `insert` and `insert + 1`.
        /// </summary>
        void InsertFlyout()
        {
            var viewModel = new CreateToolbarFlyoutViewModel();
            var dialog = new CreateToolbarFlyoutDialog(_file) { DataContext = viewModel };
            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                var insert = InsertIndex(SelectedChildIndex);
                var config = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "ToolbarButton_"));
                config.Properties.Add("intername", viewModel.MainIntername, "s", config);
                config.Properties.Add("flyoutstart", "1", "f", config);
                var button = new ToolbarButton(new List<CfgSection>() { config });
                _toolbar.Insert(insert, config);
                _toolbar.Items.Insert(insert, button);
                var config2 = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "ToolbarButton_"));
                config2.Properties.Add("intername", viewModel.AdditionalIntername, "s", config2);
                config2.Properties.Add("flyoutstart", "0", "f", config2);
                var button2 = new ToolbarButton(new List<CfgSection>() { config2 });
                // The end button goes directly after the start button, so the pair stays next to
                // each other in `Items`.
                _toolbar.Insert(insert + 1, config2);
                _toolbar.Items.Insert(insert + 1, button2);
                var flyout = new ToolbarFlyoutViewModel(_toolbar, insert, insert + 1, _file, this);
                Children.Insert(SelectedChildIndex, flyout);
                // The step is 2 because two items were inserted.
                MoveFlyouts(SelectedChildIndex - 1, 2);
            }
        }

        public ICommand InsertSeparatorCommand
        {
            get {
                return _insertSeparatorCommand ?? (_insertSeparatorCommand = new RelayCommand(InsertSeparator));
            }
        }

        /// <summary>
        /// Inserts a separator with no dialog, using the same position mapping and flyout shift as
        /// the other insert commands.
        /// </summary>
        void InsertSeparator()
        {
            var config = new CfgSection(UidGenerator.GenerateUid2(_toolbar.Items, "sep"));
            var separator = new ToolbarSeparator(new List<CfgSection>() { config });
            var insert = InsertIndex(SelectedChildIndex);
            _toolbar.Insert(insert, config);
            _toolbar.Items.Insert(insert, separator);
            Children.Insert(SelectedChildIndex, new ToolbarSeparatorViewModel(separator, this));
            MoveFlyouts(SelectedChildIndex - 1, 1);
        }

        public ICommand DeleteCommand
        {
            get {
                return _deleteCommand ?? (_deleteCommand = new RelayCommand(Delete));
            }
        }

        /// <summary>
        /// Removes the selected child together with every toolbar item it stands for. Later flyouts
        /// then shift left by the number of removed items. Nothing happens when no child is
        /// selected.
        /// </summary>
        void Delete()
        {
            if (SelectedChild != null)
            {
                if (SelectedChild is ToolbarFlyoutViewModel flyout)
                {
                    // Walks from `End` down to `Start`, so each `RemoveAt` leaves the lower
                    // indices still to be removed unchanged.
                    for (var i = flyout.End; i >= flyout.Start; i--)
                    {
                        // Detaches the item from its parents before it leaves the list.
                        _toolbar.Items[i].RemoveFromParents();
                        _toolbar.Items.RemoveAt(i);
                    }

                    // The selected index is read before `Children.Remove`, so it still refers to
                    // the removed child's position.
                    var index = SelectedChildIndex;
                    Children.Remove(flyout);
                    // The shift uses the flyout's child count and relies on it matching the span
                    // `End - Start + 1`.
                    MoveFlyouts(index - 1, -flyout.Children.Count);
                 }
                else
                {
                    // A non-flyout child stands for exactly one item, located through the same
                    // mapping the insert commands use.
                    var removeIndex = InsertIndex(SelectedChildIndex);
                    var item = _toolbar.Items[removeIndex];
                    item.RemoveFromParents();
                    _toolbar.Items.Remove(item);
                    var index = SelectedChildIndex;
                    Children.Remove(SelectedChild);
                    MoveFlyouts(index - 1, -1);
                }
            }
        }

        #endregion

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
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

        #region IDataErrorInfo Members

        /// <summary>
        /// Error text for data binding validation. An empty string means the value is valid. Only
        /// `Uid` and `DisplayName` are checked; other names return empty.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                var result = string.Empty;
                switch (columnName)
                {
                    // The `when` guards are tested in order, so an empty `Uid` reports the
                    // empty-value message and never reaches the format check.
                    case nameof(Uid) when string.IsNullOrEmpty(Uid):
                        result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_Uid);
                        break;
                    case nameof(Uid) when !RegexHelper.ValidateUid(Uid):
                        result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_Uid);
                        break;
                    case nameof(DisplayName):
                        if (string.IsNullOrEmpty(DisplayName))
                        {
                            result = string.Format(Resources.DataErrorInfo_Empty, Resources.Property_DisplayName);
                        }
                        else if (DisplayName != DisplayName.Trim() ||
                                 !RegexHelper.ValidateDisplayName(DisplayName))
                        {
                            result = string.Format(Resources.DataErrorInfo_Input, Resources.Property_DisplayName);
                        }

                        break;
                }

                return result;
            }
        }

        public string Error => string.Empty;

        /// <summary>
        /// Valid only when both checked properties return an empty error string.
        /// </summary>
        public bool IsValid => new List<string>() { "Uid", "DisplayName" }.All(prop => this[prop] == string.Empty);

        #endregion

        #endregion

        /// <summary>
        /// Returns the wrapped model itself.
        /// </summary>
        public Toolbar GetModel()
        {
            return _toolbar;
        }

        /// <summary>
        /// Converts a child position to an item position. It counts one item per plain child and
        /// `Children.Count` items per flyout for every child before `target`. For example, children
        /// [btn, flyout(3), sep] with target 3 give 1 + 3 + 1 = 5. A target of 0 gives 0.
        /// </summary>
        public int InsertIndex(int target)
        {
            var result = 0;
            for (var i = 0; i < target; i++)
            {
                if (Children[i] is ToolbarFlyoutViewModel)
                {
                    result += Children[i].Children.Count;
                }
                else
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Converts an item index back to a child position by keeping a running item count. When
        /// the count reaches `index` after child i, the result is i + 1. For example, with [btn,
        /// flyout(3), sep] and index 4, the count goes 1, then 4, so the result is 2. If no running
        /// count equals `index`, including index 0, the index is returned unchanged.
        /// </summary>
        public int SynchronizationIndex(int index)
        {
            var count = 0;
            for (var i = 0; i < index && i < Children.Count; i++)
            {
                if (Children[i] is ToolbarFlyoutViewModel)
                {
                    count += Children[i].Children.Count;
                }
                else
                {
                    count++;
                }

                if (count == index)
                {
                    return i + 1;
                }
            }
            return index;
        }

        /// <summary>
        /// Adds `step` to `Start` and `End` of each flyout child after position `index`. A negative
        /// step shifts flyouts left after a delete. Children at or before `index` are not touched.
        /// </summary>
        public void MoveFlyouts(int index, int step)
        {
            for (var i = index + 1; i < Children.Count; i++)
            {
                if (Children[i] is ToolbarFlyoutViewModel flyout)
                {
                    flyout.Start += step;
                    flyout.End += step;
                }
            }
        }
    }
}
