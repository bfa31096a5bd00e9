/*
 * Supplies WPF attached properties and shared style keys that let a tree-list view's templates be
 * customised from outside the control. Each property pairs a registered DependencyProperty with
 * static Get/Set accessors, so markup or code can put a value on any element and templates can
 * read it back through bindings. The six resource keys are created lazily through one factory
 * method, so every key is scoped to the assembly that holds McOneUIService. Nothing here keeps
 * per-element state: each value lives on the element it was set on, and elements with no value
 * read the registered default.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Pelvira.Wpf.McOneUI;

namespace Pelvira.Wpf.Controls
{
    public static class McTreeListViewAssist
    {
        /// <summary>
        /// Backing fields for the lazily built keys; each stays null until its property is first
        /// read and is then reused for later reads.
        /// </summary>
        private static ResourceKey m_ColumnHeaderGripperBaseStyleKey;
        private static ResourceKey m_ColumnHeaderGripperStyleKey;
        private static ResourceKey m_ColumnHeaderBaseStyleKey;
        private static ResourceKey m_ColumnHeaderStyleKey;
        private static ResourceKey m_TreeViewItemBaseStyleKey;
        private static ResourceKey m_ExpandCollapseToggleButtonStyleKey;

        #region ResourceKeys
        /// <summary>
        /// Key a style can be registered under and looked up by. The null-coalescing assignment
        /// builds the key on the first read only; later reads return the cached instance.
        /// </summary>
        public static ResourceKey ColumnHeaderGripperBaseStyleKey
        {
            // A freshly built ComponentResourceKey with the same type and id would still match in
            // a lookup, because that key type compares by type and resource id; the cache only
            // avoids building a new object on each read.
            get { return m_ColumnHeaderGripperBaseStyleKey ?? (m_ColumnHeaderGripperBaseStyleKey = CreateResourceKey(@"McTreeListView_ColumnHeaderGripperBaseStyle")); }
        }

        public static ResourceKey ColumnHeaderGripperStyleKey
        {
            get { return m_ColumnHeaderGripperStyleKey ?? (m_ColumnHeaderGripperStyleKey = CreateResourceKey(@"McTreeListView_ColumnHeaderGripperStyle")); }
        }

        public static ResourceKey ColumnHeaderBaseStyleKey
        {
            get { return m_ColumnHeaderBaseStyleKey ?? (m_ColumnHeaderBaseStyleKey = CreateResourceKey(@"McTreeListView_ColumnHeaderBaseStyle")); }
        }

        public static ResourceKey ColumnHeaderStyleKey
        {
            get { return m_ColumnHeaderStyleKey ?? (m_ColumnHeaderStyleKey = CreateResourceKey(@"McTreeListView_ColumnHeaderStyle")); }
        }

        public static ResourceKey TreeViewItemBaseStyleKey
        {
            get { return m_TreeViewItemBaseStyleKey ?? (m_TreeViewItemBaseStyleKey = CreateResourceKey(@"McTreeListView_TreeViewItemBaseStyle")); }
        }

        public static ResourceKey ExpandCollapseToggleButtonStyleKey
        {
            get { return m_ExpandCollapseToggleButtonStyleKey ?? (m_ExpandCollapseToggleButtonStyleKey = CreateResourceKey(@"McTreeListView_ExpandCollapseToggleButtonStyleKey")); }
        }
        #endregion

        #region HeaderBorderBrush

        /// <summary>
        /// Brush for the column header border. AffectsRender makes a changed value invalidate
        /// rendering of the element it is set on; when nothing is set, reads return the system
        /// active-border brush.
        /// </summary>
        public static readonly DependencyProperty HeaderBorderBrushProperty =
            DependencyProperty.RegisterAttached("HeaderBorderBrush",
                                                typeof(Brush),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(SystemColors.ActiveBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The setter takes a Color and wraps it in a new SolidColorBrush on every call, while the
        /// getter returns the stored Brush, so code can read back any brush type but can only set a
        /// solid one through this method. A null element throws before anything is stored.
        /// </summary>
        public static void SetHeaderBorderBrush(DependencyObject element, Color value)
        {
            element.SetValue(HeaderBorderBrushProperty, new SolidColorBrush(value));
        }

        /// <summary>
        /// GetValue returns the registered default when the element has no local, styled or
        /// inherited value, so the cast sees a Brush unless a null was stored some other way.
        /// </summary>
        public static Brush GetHeaderBorderBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(HeaderBorderBrushProperty);
        }
        #endregion

        #region HeaderBorderThickness

        /// <summary>
        /// Header border width. The default Thickness(0, 0, 0, 1) is left, top, right, bottom, so
        /// only a one-unit bottom line shows. No AffectsRender flag is set, so any redraw comes
        /// from whatever binds to the value.
        /// </summary>
        public static readonly DependencyProperty HeaderBorderThicknessProperty =
            DependencyProperty.RegisterAttached("HeaderBorderThickness",
                                                typeof(Thickness),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 1)));

        public static void SetHeaderBorderThickness(DependencyObject element, Thickness value)
        {
            element.SetValue(HeaderBorderThicknessProperty, value);
        }

        public static Thickness GetHeaderBorderThickness(DependencyObject element)
        {
            // Thickness is a value type that always has a default, so unboxing here cannot meet a
            // null.
            return (Thickness)element.GetValue(HeaderBorderThicknessProperty);
        }
        #endregion

        #region HeaderBackgroundBrush

        /// <summary>
        /// Header background brush, defaulting to the system light control brush and flagged to
        /// invalidate rendering when it changes.
        /// </summary>
        public static readonly DependencyProperty HeaderBackgroundBrushProperty =
            DependencyProperty.RegisterAttached("HeaderBackgroundBrush",
                                                typeof(Brush),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(SystemColors.ControlLightBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Same Color-to-SolidColorBrush wrapping as the border brush setter: one new brush per
        /// call, stored as a Brush.
        /// </summary>
        public static void SetHeaderBackgroundBrush(DependencyObject element, Color value)
        {
            element.SetValue(HeaderBackgroundBrushProperty, new SolidColorBrush(value));
        }

        public static Brush GetHeaderBackgroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(HeaderBackgroundBrushProperty);
        }
        #endregion

        #region SelectedItemBackground

        /// <summary>
        /// Background used for a selected item. It registers the system highlight brush as its
        /// default and flags render invalidation on change.
        /// </summary>
        public static readonly DependencyProperty SelectedItemBackgroundProperty =
            DependencyProperty.RegisterAttached("SelectedItemBackground",
                                                typeof(Brush),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(SystemColors.HighlightBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Unlike the header brushes, this setter stores the Brush it is given as is, so gradient,
        /// image or null values all pass straight through.
        /// </summary>
        public static void SetSelectedItemBackground(DependencyObject element, Brush value)
        {
            element.SetValue(SelectedItemBackgroundProperty, value);
        }

        public static Brush GetSelectedItemBackground(DependencyObject element)
        {
            return (Brush)element.GetValue(SelectedItemBackgroundProperty);
        }
        #endregion

        #region SelectedItemForeground

        /// <summary>
        /// Text brush for a selected item. It defaults to the system highlight-text brush, which
        /// pairs with the highlight default of the selected background.
        /// </summary>
        public static readonly DependencyProperty SelectedItemForegroundProperty =
            DependencyProperty.RegisterAttached("SelectedItemForeground",
                                                typeof(Brush),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(SystemColors.HighlightTextBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetSelectedItemForeground(DependencyObject element, Brush value)
        {
            element.SetValue(SelectedItemForegroundProperty, value);
        }

        public static Brush GetSelectedItemForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(SelectedItemForegroundProperty);
        }
        #endregion

        #region SelectedItemInactiveBackground

        /// <summary>
        /// Background for a selected item when selection is shown as inactive. It defaults to the
        /// inactive caption brush.
        /// </summary>
        public static readonly DependencyProperty SelectedItemInactiveBackgroundProperty =
            DependencyProperty.RegisterAttached("SelectedItemInactiveBackground",
                                                typeof(Brush),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(SystemColors.InactiveCaptionBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetSelectedItemInactiveBackground(DependencyObject element, Brush value)
        {
            element.SetValue(SelectedItemInactiveBackgroundProperty, value);
        }

        public static Brush GetSelectedItemInactiveBackground(DependencyObject element)
        {
            return (Brush)element.GetValue(SelectedItemInactiveBackgroundProperty);
        }
        #endregion

        #region SelectedItemInactiveForeground

        /// <summary>
        /// Text brush matching the inactive selected background. It defaults to the inactive
        /// caption text brush.
        /// </summary>
        public static readonly DependencyProperty SelectedItemInactiveForegroundProperty =
            DependencyProperty.RegisterAttached("SelectedItemInactiveForeground",
                                                typeof(Brush),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(SystemColors.InactiveCaptionTextBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetSelectedItemInactiveForeground(DependencyObject element, Brush value)
        {
            element.SetValue(SelectedItemInactiveForegroundProperty, value);
        }

        public static Brush GetSelectedItemInactiveForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(SelectedItemInactiveForegroundProperty);
        }
        #endregion

        #region DisabledBackgroundBrush

        /// <summary>
        /// Background for the disabled state. Its default is the same system brush as the header
        /// background default, so without a value set a disabled area and the header look alike.
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty =
            DependencyProperty.RegisterAttached("DisabledBackgroundBrush",
                                                typeof(Brush),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(SystemColors.ControlLightBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetDisabledBackgroundBrush(DependencyObject element, Brush value)
        {
            element.SetValue(DisabledBackgroundBrushProperty, value);
        }

        public static Brush GetDisabledBackgroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledBackgroundBrushProperty);
        }
        #endregion

        #region DisabledForgroundBrush

        /// <summary>
        /// Text brush for the disabled state. It defaults to the system gray-text brush.
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundBrushProperty =
            DependencyProperty.RegisterAttached("DisabledForegroundBrush",
                                                typeof(Brush),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(SystemColors.GrayTextBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetDisabledForegroundBrush(DependencyObject element, Brush value)
        {
            element.SetValue(DisabledForegroundBrushProperty, value);
        }

        public static Brush GetDisabledForegroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledForegroundBrushProperty);
        }
        #endregion

        #region ColumnHeader_MouseOver_Foreground

        /// <summary>
        /// Header text brush for the mouse-over state. It defaults to the ordinary control text
        /// brush, so hovering changes no text colour until a value is set.
        /// </summary>
        public static readonly DependencyProperty ColumnHeader_MouseOver_ForegroundProperty =
            DependencyProperty.RegisterAttached("ColumnHeader_MouseOver_Foreground",
                                                typeof(Brush),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(SystemColors.ControlTextBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetColumnHeader_MouseOver_Foreground(DependencyObject element, Brush value)
        {
            element.SetValue(ColumnHeader_MouseOver_ForegroundProperty, value);
        }

        public static Brush GetColumnHeader_MouseOver_Foreground(DependencyObject element)
        {
            return (Brush)element.GetValue(ColumnHeader_MouseOver_ForegroundProperty);
        }
        #endregion

        #region TreeViewItemHeaderMinHeight

        /// <summary>
        /// Minimum header height for a tree item. The default must be the double literal 0.0: WPF
        /// rejects a registration whose default type does not match the property type, so an int 0
        /// would throw when the class is first initialised.
        /// </summary>
        public static readonly DependencyProperty TreeViewItemHeaderMinHeightProperty =
            DependencyProperty.RegisterAttached("TreeViewItemHeaderMinHeight",
                                                typeof(double),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Accepts any double; nothing here checks for negative, NaN or infinite values, so
        /// whatever consumes the value decides how they behave.
        /// </summary>
        public static void SetTreeViewItemHeaderMinHeight(DependencyObject element, double value)
        {
            element.SetValue(TreeViewItemHeaderMinHeightProperty, value);
        }

        public static double GetTreeViewItemHeaderMinHeight(DependencyObject element)
        {
            return (double)element.GetValue(TreeViewItemHeaderMinHeightProperty);
        }
        #endregion

        #region TreeViewItemHeader_KeyboardDirectionalNavigation

        /// <summary>
        /// Arrow-key navigation mode for a tree item header. Continue lets focus move through the
        /// header on to its neighbours instead of confining, cycling or skipping it.
        /// </summary>
        public static readonly DependencyProperty TreeViewItemHeader_KeyboardDirectionalNavigationProperty =
            DependencyProperty.RegisterAttached("TreeViewItemHeader_KeyboardDirectionalNavigation",
                                                typeof(KeyboardNavigationMode),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(KeyboardNavigationMode.Continue));

        /// <summary>
        /// Stored as given; the KeyboardNavigationMode values are not applied to the header by
        /// anything here, only held for templates or code to bind or read.
        /// </summary>
        public static void SetTreeViewItemHeader_KeyboardDirectionalNavigation(DependencyObject element, KeyboardNavigationMode value)
        {
            element.SetValue(TreeViewItemHeader_KeyboardDirectionalNavigationProperty, value);
        }

        public static KeyboardNavigationMode GetTreeViewItemHeader_KeyboardDirectionalNavigation(DependencyObject element)
        {
            return (KeyboardNavigationMode)element.GetValue(TreeViewItemHeader_KeyboardDirectionalNavigationProperty);
        }
        #endregion

        #region TreeViewItemHeader_KeyboardTabNavigation

        /// <summary>
        /// Tab-key navigation mode for a tree item header, also defaulting to Continue so Tab
        /// passes through in normal order.
        /// </summary>
        public static readonly DependencyProperty TreeViewItemHeader_KeyboardTabNavigationProperty =
            DependencyProperty.RegisterAttached("TreeViewItemHeader_KeyboardTabNavigation",
                                                typeof(KeyboardNavigationMode),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(KeyboardNavigationMode.Continue));

        public static void SetTreeViewItemHeader_KeyboardTabNavigation(DependencyObject element, KeyboardNavigationMode value)
        {
            element.SetValue(TreeViewItemHeader_KeyboardTabNavigationProperty, value);
        }

        public static KeyboardNavigationMode GetTreeViewItemHeader_KeyboardTabNavigation(DependencyObject element)
        {
            return (KeyboardNavigationMode)element.GetValue(TreeViewItemHeader_KeyboardTabNavigationProperty);
        }
        #endregion

        #region TreeViewItemHeader_KeyboardControlTabNavigation

        /// <summary>
        /// Ctrl+Tab navigation mode for a tree item header, defaulting to Continue like the other
        /// two navigation properties.
        /// </summary>
        public static readonly DependencyProperty TreeViewItemHeader_KeyboardControlTabNavigationProperty =
            DependencyProperty.RegisterAttached("TreeViewItemHeader_KeyboardControlTabNavigation",
                                                typeof(KeyboardNavigationMode),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(KeyboardNavigationMode.Continue));

        public static void SetTreeViewItemHeader_KeyboardControlTabNavigation(DependencyObject element, KeyboardNavigationMode value)
        {
            element.SetValue(TreeViewItemHeader_KeyboardControlTabNavigationProperty, value);
        }

        public static KeyboardNavigationMode GetTreeViewItemHeader_KeyboardControlTabNavigation(DependencyObject element)
        {
            return (KeyboardNavigationMode)element.GetValue(TreeViewItemHeader_KeyboardControlTabNavigationProperty);
        }
        #endregion

        #region TreeViewItem_IgnoreStandardSelection

        /// <summary>
        /// Boolean flag stored per element and false by default. Nothing here reads it, so its
        /// effect comes entirely from the code or templates that query it.
        /// </summary>
        public static readonly DependencyProperty TreeViewItem_IgnoreStandardSelectionProperty =
            DependencyProperty.RegisterAttached("TreeViewItem_IgnoreStandardSelection",
                                                typeof(bool),
                                                typeof(McTreeListViewAssist),
                                                new FrameworkPropertyMetadata(false));

        public static void SetTreeViewItem_IgnoreStandardSelection(DependencyObject element, bool value)
        {
            element.SetValue(TreeViewItem_IgnoreStandardSelectionProperty, value);
        }

        /// <summary>
        /// Unboxing to bool is sound because a value-type property always yields either its default
        /// or a stored bool.
        /// </summary>
        public static bool GetTreeViewItem_IgnoreStandardSelection(DependencyObject element)
        {
            return (bool)element.GetValue(TreeViewItem_IgnoreStandardSelectionProperty);
        }
        #endregion

        /// <summary>
        /// Factory for every key above. Tying each key to typeof(McOneUIService) with a string id
        /// means lookups match only resources declared with that same type and id pair, so renaming
        /// an id here requires renaming the matching resource key.
        /// </summary>
        private static ResourceKey CreateResourceKey(string resourceId)
        {
            return new ComponentResourceKey(typeof(McOneUIService), resourceId);
        }
    }
}
