/*
 * Presents a color picker built on a templated ComboBox whose items come from a per-instance
 * working list, rebuilt from the allowed-entry flags, the shared standard colors, an optional
 * CustomPalette and a user palette that is static and so shared by every instance. Color is
 * coerced so it stays in the list unless user colors are allowed; an allowed new color is appended
 * to the user palette, which rebuilds the list of each instance subscribed to it. Choosing the
 * trailing custom entry opens the native color dialog and feeds its result back into Color.
 * Changing a flag, the custom palette or the user palette triggers a rebuild that reselects the
 * current color.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using static Renlelia.Gate.IMGate;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.Media;

namespace Pelvira.Wpf.Controls
{
    public class McColorComboBox : Control
    {
        /// <summary>
        /// Seven fixed entries built once in the static constructor; StandardPalette hands out
        /// copies.
        /// </summary>
        private static readonly ObservableCollection<McColorComboBoxPaletteItem> _standardPalette;
        /// <summary>
        /// Colors added at run time by any instance, kept for the life of the process, so a color
        /// picked in one box appears in every box that allows user colors.
        /// </summary>
        private static readonly ObservableCollection<McColorComboBoxPaletteItem> _userPalette;

        /// <summary>
        /// Items source of the template's ComboBox; this same instance is cleared and refilled, so
        /// the binding made in OnApplyTemplate stays valid.
        /// </summary>
        private readonly ObservableCollection<McColorComboBoxPaletteItem> _workingPalette;
        /// <summary>
        /// Null until the template is applied, or when the template has no ComboBox named
        /// ColorSelector; every use checks for this.
        /// </summary>
        private ComboBox? _colorSelector;

        static McColorComboBox()
        {
            // Color defaults to ByLayer, binds two-way by default, and passes through
            // CoerceColorProperty before ColorPropertyChanged sees it.
            ColorProperty = DependencyProperty.Register
                (
                    "Color", typeof(Color), typeof(McColorComboBox), new FrameworkPropertyMetadata
                        (
                            ColorByLayer, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            ColorPropertyChanged, CoerceColorProperty
                        )
                );

            IsColorByLineTypeAllowedProperty = DependencyProperty.Register
                (
                    "IsColorByLineTypeAllowed", typeof(bool), typeof(McColorComboBox),
                    new FrameworkPropertyMetadata(false, AllowedFlagPropertyChanged)
                );
            IsColorByLayerAllowedProperty = DependencyProperty.Register
                (
                    "IsColorByLayerAllowed", typeof(bool), typeof(McColorComboBox),
                    new FrameworkPropertyMetadata(false, AllowedFlagPropertyChanged)
                );
            IsColorByBlockAllowedProperty = DependencyProperty.Register
                (
                    "IsColorByBlockAllowed", typeof(bool), typeof(McColorComboBox),
                    new FrameworkPropertyMetadata(false, AllowedFlagPropertyChanged)
                );
            IsColorByObjectAllowedProperty = DependencyProperty.Register
                (
                    "IsColorByObjectAllowed", typeof(bool), typeof(McColorComboBox),
                    new FrameworkPropertyMetadata(false, AllowedFlagPropertyChanged)
                );
            IsColorNoneAllowedProperty = DependencyProperty.Register
                (
                    "IsColorNoneAllowed", typeof(bool), typeof(McColorComboBox),
                    new FrameworkPropertyMetadata(false, AllowedFlagPropertyChanged)
                );
            // The two palette flags default to true while the special-entry flags default to
            // false, so a fresh box lists the seven standard colors, any user colors and the
            // custom entry.
            IsStandardPaletteAllowedProperty = DependencyProperty.Register
                (
                    "IsStandardPaletteAllowed", typeof(bool), typeof(McColorComboBox),
                    new FrameworkPropertyMetadata(true, AllowedFlagPropertyChanged)
                );
            IsUserPaletteAllowedProperty = DependencyProperty.Register
                (
                    "IsUserPaletteAllowed", typeof(bool), typeof(McColorComboBox),
                    new FrameworkPropertyMetadata(true, AllowedFlagPropertyChanged)
                );

            CustomPaletteProperty =DependencyProperty.Register
                (
                    "CustomPalette", typeof(ObservableCollection<McColorComboBoxPaletteItem>), typeof(McColorComboBox),
                    new FrameworkPropertyMetadata(null, CustomPalettePropertyChanged)
                );

            DefaultStyleKeyProperty.OverrideMetadata(typeof(McColorComboBox), new FrameworkPropertyMetadata(typeof(McColorComboBox)));
            // The false flag marks these as real colors rather than description-only entries like
            // the special ones.
            _standardPalette = new ObservableCollection<McColorComboBoxPaletteItem>
            {
                new McColorComboBoxPaletteItem(StandardColors.Red,     Talveria.Properties.Resources.Color_Red,     false ),
                new McColorComboBoxPaletteItem(StandardColors.Yellow,  Talveria.Properties.Resources.Color_Yellow,  false ),
                new McColorComboBoxPaletteItem(StandardColors.Green,   Talveria.Properties.Resources.Color_Green,   false ),
                new McColorComboBoxPaletteItem(StandardColors.Cyan,    Talveria.Properties.Resources.Color_Cyan,    false ),
                new McColorComboBoxPaletteItem(StandardColors.Blue,    Talveria.Properties.Resources.Color_Blue,    false ),
                new McColorComboBoxPaletteItem(StandardColors.Magenta, Talveria.Properties.Resources.Color_Magenta, false ),
                new McColorComboBoxPaletteItem(StandardColors.White,   Talveria.Properties.Resources.Color_White,   false )
            };
            _userPalette = new ObservableCollection<McColorComboBoxPaletteItem>();
        }
        public McColorComboBox()
        {
            _workingPalette = new ObservableCollection<McColorComboBoxPaletteItem>();
            // Runs before any template exists, so it only fills the list; the selection is synced
            // later in OnApplyTemplate.
            UpdateWorkingPalette();
            Initialized += OnInitialized;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }
        public static Color ColorByLineType
        {
            get
            {
                return SpecialColors.ByLineType;
            }
        }
        public static Color ColorByLayer
        {
            get
            {
                return SpecialColors.ByLayer;
            }
        }
        public static Color ColorByBlock
        {
            get
            {
                return SpecialColors.ByBlock;
            }
        }
        public static Color ColorByObject
        {
            get
            {
                return SpecialColors.ByObject;
            }
        }
        public static Color ColorNone
        {
            get
            {
                return SpecialColors.None;
            }
        }
        /// <summary>
        /// Transparent black is the color of the trailing custom entry; selecting an entry with
        /// this color opens the color dialog instead of becoming the value.
        /// </summary>
        public static Color UserColor
        {
            get
            {
                return Color.FromArgb(0, 0, 0, 0);
            }
        }
        /// <summary>
        /// Returns a copy, so changes to the returned list do not reach the shared collection.
        /// </summary>
        public static List<McColorComboBoxPaletteItem> StandardPalette
        {
            get
            {
                return new List<McColorComboBoxPaletteItem>(_standardPalette);
            }
        }
        public static List<McColorComboBoxPaletteItem> UserPalette
        {
            get
            {
                return new List<McColorComboBoxPaletteItem>(_userPalette);
            }
        }

        public static readonly DependencyProperty ColorProperty;
        public Color Color
        {
            get
            {
                return (Color)GetValue(ColorProperty);
            }
            set
            {
                SetValue(ColorProperty, value);
            }
        }

        /// <summary>
        /// Accepts a color found in the working list, matched by color alone, or any color when
        /// user colors are allowed; otherwise it returns the current value, so the set has no
        /// effect. Example: with IsUserPaletteAllowed false and only standard colors listed,
        /// setting (10,20,30) leaves Color unchanged. Values that are not colors, or that belong to
        /// another owner, pass through untouched.
        /// </summary>
        private static object CoerceColorProperty(DependencyObject d, object baseValue)
        {
            McColorComboBox? colorBox = d as McColorComboBox;
            if (colorBox is null)
            {
                return baseValue;
            }
            if (baseValue is not Color color)
            {
                return baseValue;
            }
            McColorComboBoxPaletteItem newColor = new(color);
            int idx = colorBox._workingPalette.IndexOf(newColor);
            if (idx >= 0)
            {
                return color;
            }
            if (colorBox.IsUserPaletteAllowed)
            {
                return color;
            }
            return colorBox.Color;
        }
        /// <summary>
        /// Receives the coerced value. A color missing from the list is added to the shared user
        /// palette when that is allowed, then located again so the selector can move to it.
        /// </summary>
        private static void ColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            McColorComboBox? colorBox = d as McColorComboBox;
            if (colorBox is null)
            {
                return;
            }
            McColorComboBoxPaletteItem newColor = new((Color)e.NewValue);
            int idx = colorBox._workingPalette.IndexOf(newColor);
            if (idx < 0)
            {
                if (colorBox.IsUserPaletteAllowed)
                {
                    _userPalette.Add(newColor);
                    // A control that is not loaded may lack the OnPaletteChanged subscription,
                    // which is dropped on Unloaded, so its list is rebuilt here directly.
                    if (!colorBox.IsLoaded)
                    {
                        colorBox.UpdateWorkingPalette();
                    }
                    // The new color now sits after the earlier user colors and before the custom
                    // entry, so IndexOf finds it.
                    idx = colorBox._workingPalette.IndexOf(newColor);
                }
            }
            // Stays negative when user colors are disallowed, and the selection is then left
            // unchanged.
            if (idx >= 0)
            {
                colorBox.SetSelectedItemIndex(idx);
            }
        }

        public static readonly DependencyProperty IsColorByLineTypeAllowedProperty;
        public bool IsColorByLineTypeAllowed
        {
            get
            {
                return (bool)GetValue(IsColorByLineTypeAllowedProperty);
            }
            set
            {
                SetValue(IsColorByLineTypeAllowedProperty, value);
            }
        }

        public static readonly DependencyProperty IsColorByLayerAllowedProperty;
        public bool IsColorByLayerAllowed
        {
            get
            {
                return (bool)GetValue(IsColorByLayerAllowedProperty);
            }
            set
            {
                SetValue(IsColorByLayerAllowedProperty, value);
            }
        }

        public static readonly DependencyProperty IsColorByBlockAllowedProperty;
        public bool IsColorByBlockAllowed
        {
            get
            {
                return (bool)GetValue(IsColorByBlockAllowedProperty);
            }
            set
            {
                SetValue(IsColorByBlockAllowedProperty, value);
            }
        }

        public static readonly DependencyProperty IsColorByObjectAllowedProperty;
        public bool IsColorByObjectAllowed
        {
            get
            {
                return (bool)GetValue(IsColorByObjectAllowedProperty);
            }
            set
            {
                SetValue(IsColorByObjectAllowedProperty, value);
            }
        }

        public static readonly DependencyProperty IsColorNoneAllowedProperty;
        public bool IsColorNoneAllowed
        {
            get
            {
                return (bool)GetValue(IsColorNoneAllowedProperty);
            }
            set
            {
                SetValue(IsColorNoneAllowedProperty, value);
            }
        }

        public static readonly DependencyProperty IsStandardPaletteAllowedProperty;
        public bool IsStandardPaletteAllowed
        {
            get
            {
                return (bool)GetValue(IsStandardPaletteAllowedProperty);
            }
            set
            {
                SetValue(IsStandardPaletteAllowedProperty, value);
            }
        }

        public static readonly DependencyProperty IsUserPaletteAllowedProperty;
        public bool IsUserPaletteAllowed
        {
            get
            {
                return (bool)GetValue(IsUserPaletteAllowedProperty);
            }
            set
            {
                SetValue(IsUserPaletteAllowedProperty, value);
            }
        }

        public static readonly DependencyProperty CustomPaletteProperty;
        public ObservableCollection<McColorComboBoxPaletteItem>? CustomPalette
        {
            get
            {
                return (ObservableCollection<McColorComboBoxPaletteItem>?)GetValue(CustomPaletteProperty);
            }
            set
            {
                SetValue(CustomPaletteProperty, value);
            }
        }
        /// <summary>
        /// Moves the CollectionChanged subscription from the old collection to the new one, so
        /// edits inside the assigned collection also rebuild the list and the old collection stops
        /// calling this control.
        /// </summary>
        private static void CustomPalettePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            McColorComboBox? colorBox = d as McColorComboBox;
            if (colorBox is null)
            {
                return;
            }
            ObservableCollection<McColorComboBoxPaletteItem>? collection;

            collection = e.OldValue as ObservableCollection<McColorComboBoxPaletteItem>;
            if (collection is not null)
            {
                collection.CollectionChanged -= colorBox.OnPaletteChanged;
            }

            collection = e.NewValue as ObservableCollection<McColorComboBoxPaletteItem>;
            if (collection is not null)
            {
                collection.CollectionChanged += colorBox.OnPaletteChanged;
            }

            ((McColorComboBox)d).UpdateWorkingPalette();
        }
        /// <summary>
        /// Shared by the seven flag properties; a change to any of them rebuilds the list.
        /// </summary>
        private static void AllowedFlagPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not McColorComboBox self)
            {
                return;
            }
            self.UpdateWorkingPalette();
        }
        #region Part overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // ColorSelector is the template part name; without it the control still keeps its
            // working list but shows no selection.
            _colorSelector = GetTemplateChild("ColorSelector") as ComboBox;
            if (_colorSelector is not null)
            {
                // Binds to the list object itself, so later Clear and Add calls show up without
                // rebinding.
                _colorSelector.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Source = _workingPalette });
                _colorSelector.SelectionChanged += ColorSelector_SelectionChanged;
                // Passing -1 makes SetSelectedItemIndex look up the entry for the current Color.
                SetSelectedItemIndex(-1);
            }
        }

        #endregion
        /// <summary>
        /// The subscription is made at Initialized, dropped at Unloaded and restored at Loaded, so a
        /// control that is unloaded and then loaded again keeps reacting to the user palette.
        /// </summary>
        private void OnInitialized(object? sender, EventArgs e)
        {
            _userPalette.CollectionChanged += OnPaletteChanged;
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Removing first keeps a single subscription, since Initialized already subscribed
            // before the first Loaded and a second += would run each rebuild twice.
            _userPalette.CollectionChanged -= OnPaletteChanged;
            _userPalette.CollectionChanged += OnPaletteChanged;
            // Rebuilt only for user colors added while unloaded, as the handler would have done.
            if (IsUserPaletteAllowed && !_userPalette.All(_workingPalette.Contains))
            {
                UpdateWorkingPalette();
            }
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _userPalette.CollectionChanged -= OnPaletteChanged;
        }
        /// <summary>
        /// Pushes the picked entry into Color with SetCurrentValue, which leaves any binding on
        /// Color in place.
        /// </summary>
        private void ColorSelector_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            // Clearing the working list during a rebuild raises SelectionChanged with only removed
            // items; those events are ignored so Color is not reset.
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            McColorComboBoxPaletteItem? selectedItem = (McColorComboBoxPaletteItem)e.AddedItems[0];
            if (selectedItem.Color == UserColor)
            {
                // Opens the native dialog seeded with the current color and owned by the parent
                // window; the result goes through coercion and may join the user palette.
                Color color = Gate.ShowNativeColorDialog(this.Color, this.GetParentWindowHandle());
                SetCurrentValue(ColorProperty, color);
                // Moves the selection off the custom entry to the entry that matches the new
                // Color; if none matches, the selection stays where it is.
                SetSelectedItemIndex(-1);
                return;
            }
            // Skips writes that would not change the value, such as selection syncs after a
            // rebuild.
            if (this.Color != selectedItem.Color)
            {
                SetCurrentValue(ColorProperty, selectedItem.Color);
            }
        }
        /// <summary>
        /// A negative index means the entry matching Color should be selected; when nothing
        /// matches, the current selection is kept rather than cleared.
        /// </summary>
        private void SetSelectedItemIndex(int itemIndex)
        {
            if (_colorSelector is null)
            {
                return;
            }
            if (itemIndex < 0)
            {
                McColorComboBoxPaletteItem currentColorItem = new(this.Color);
                itemIndex = _workingPalette.IndexOf(currentColorItem);
            }
            if (itemIndex >= 0)
            {
                _colorSelector.SelectedIndex = itemIndex;
            }
        }
        /// <summary>
        /// The rebuilt list runs in this order: the enabled special entries (by line type, layer,
        /// block, object, none), the standard colors, custom colors, user colors, then the
        /// custom-dialog entry. A HashSet compared by color drops duplicates, so a repeated color
        /// keeps its first position and description. Example: with only the two palette flags on
        /// and one user color (10,20,30), the list holds the 7 standard colors, "(10,20,30)", then
        /// the custom entry, 9 items in all.
        /// </summary>
        private void UpdateWorkingPalette()
        {
            // Read before clearing so the same color can be reselected once the list is rebuilt.
            Color color = Color;
            _workingPalette.Clear();
            if (IsColorByLineTypeAllowed)
            {
                _workingPalette.Add(new McColorComboBoxPaletteItem(ColorByLineType, Talveria.Properties.Resources.Color_ByLineType, true));
            }
            if (IsColorByLayerAllowed)
            {
                _workingPalette.Add(new McColorComboBoxPaletteItem(ColorByLayer, Talveria.Properties.Resources.Color_ByLayer, true));
            }
            if (IsColorByBlockAllowed)
            {
                _workingPalette.Add(new McColorComboBoxPaletteItem(ColorByBlock, Talveria.Properties.Resources.Color_ByBlock, true));
            }
            if (IsColorByObjectAllowed)
            {
                _workingPalette.Add(new McColorComboBoxPaletteItem(ColorByObject, Talveria.Properties.Resources.Color_ByObject, true));
            }
            if (IsColorNoneAllowed)
            {
                _workingPalette.Add(new McColorComboBoxPaletteItem(ColorNone, Talveria.Properties.Resources.Color_None, true));
            }
            if (IsStandardPaletteAllowed)
            {
                foreach (var item in _standardPalette)
                {
                    _workingPalette.Add(item);
                }
            }
            // Seeded after the special and standard entries, so later sources cannot repeat any of
            // them.
            HashSet<McColorComboBoxPaletteItem> colors = new(_workingPalette);
            ObservableCollection<McColorComboBoxPaletteItem>? customPalette = this.CustomPalette;
            if (customPalette is not null)
            {
                foreach (var customColor in customPalette)
                {
                    // A custom entry with the UserColor value is skipped, since selecting it would
                    // open the color dialog.
                    if (!colors.Contains(customColor) && customColor.Color != UserColor)
                    {
                        _workingPalette.Add(customColor);
                        colors.Add(customColor);
                    }
                }
            }
            if (IsUserPaletteAllowed)
            {
                foreach (var item in _userPalette)
                {
                    if (!colors.Contains(item))
                    {
                        _workingPalette.Add(item);
                        colors.Add(item);
                    }
                }
                var userColorItem = new McColorComboBoxPaletteItem(UserColor, Talveria.Properties.Resources.Color_Custom, true);
                // Left out when a listed entry already carries UserColor, since entries compare by
                // color only.
                if (!colors.Contains(userColorItem))
                {
                    _workingPalette.Add(userColorItem);
                }
            }
            if (_colorSelector is not null)
            {
                int itemIndex = _workingPalette.IndexOf(new McColorComboBoxPaletteItem(color));
                // When the previous color is no longer listed, the first entry is selected; that
                // raises SelectionChanged, which writes the first entry's color into Color.
                if (itemIndex < 0)
                {
                    itemIndex = 0;
                }
                _colorSelector.SelectedIndex = itemIndex;
            }
        }
        /// <summary>
        /// Handles changes to both the shared user palette and the assigned CustomPalette.
        /// </summary>
        private void OnPaletteChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateWorkingPalette();
        }
    }
}
