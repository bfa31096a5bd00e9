using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Custom control for a menu item
    /// </summary>
    public class McMenuItem : MenuItem
    {
        /// <summary>
        /// Points the default style key at McMenuItem, so the theme style keyed by this type is
        /// used instead of the MenuItem style.
        /// </summary>
        static McMenuItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(McMenuItem),
                new FrameworkPropertyMetadata(typeof(McMenuItem)));
        }

        #region MenuScrollViewerStyleKey

        //--------------------------------------------------------------
        //
        //  MenuScrollViewerStyleKey
        //
        //--------------------------------------------------------------

        /// <summary>
        ///     Key used to locate the menu wrapper's scroll viewer style
        ///     in this theme's resources.
        /// </summary>
        public static ResourceKey MenuScrollViewerStyleKey
        {
            get
            {
                // Each key is created on first use and cached. ComponentResourceKey compares by
                // type and name, so a key created twice still matches the same theme resource.
                return _menuScrollViewerStyleKey ??
                       (_menuScrollViewerStyleKey =
                           new ComponentResourceKey(
                               typeof(McMenuItem),
                               "MenuScrollViewerStyle"));
            }
        }

        #endregion

        #region MenuScrollViewerButtonStyleKey

        //--------------------------------------------------------------
        //
        //  MenuScrollViewerButtonStyleKey
        //
        //--------------------------------------------------------------

        /// <summary>
        ///     Key used to locate the menu wrapper's scroll viewer button style
        ///     in this theme's resources.
        /// </summary>
        public static ResourceKey MenuScrollViewerButtonStyleKey
        {
            get
            {
                return _menuScrollViewerButtonStyleKey ??
                       (_menuScrollViewerButtonStyleKey =
                           new ComponentResourceKey(
                               typeof(McMenuItem),
                               "MenuScrollViewerButtonStyle"));
            }
        }

        #endregion

        #region SeparatorStyleKey

        //--------------------------------------------------------------
        //
        //  SeparatorStyleKey
        //
        //--------------------------------------------------------------

        /// <summary>
        ///     Key used to locate the menu item's separator style
        ///     in this theme's resources.
        /// </summary>
        public static ResourceKey SeparatorStyleKey
        {
            get
            {
                // Used by PrepareContainerForItemOverride to style separators among the items.
                return _separatorStyleKey ??
                       (_separatorStyleKey =
                           new ComponentResourceKey(
                               typeof(McMenuItem),
                               "SeparatorStyle"));
            }
        }

        #endregion

        #region SubmenuHeaderTemplateKey

        //--------------------------------------------------------------
        //
        //  SubmenuHeaderTemplateKey
        //
        //--------------------------------------------------------------

        /// <summary>
        ///     Key used to locate the header template for sub-menu items
        ///     in this theme's resources.
        /// </summary>
        public static ResourceKey SubmenuHeaderTemplateKey
        {
            get
            {
                return _submenuHeaderTemplateKey ??
                       (_submenuHeaderTemplateKey =
                           new ComponentResourceKey(
                               typeof(McMenuItem),
                               "SubmenuHeaderTemplate"));
            }
        }

        #endregion

        #region SubmenuItemTemplateKey

        //--------------------------------------------------------------
        //
        //  SubmenuItemTemplateKey
        //
        //--------------------------------------------------------------

        /// <summary>
        ///     Key used to locate the item template for sub-menu items
        ///     in this theme's resources.
        /// </summary>
        public static ResourceKey SubmenuItemTemplateKey
        {
            get
            {
                return _submenuItemTemplateKey ??
                       (_submenuItemTemplateKey =
                           new ComponentResourceKey(
                               typeof(McMenuItem),
                               "SubmenuItemTemplate"));
            }
        }

        #endregion

        #region TopLevelHeaderTemplateKey

        //--------------------------------------------------------------
        //
        //  TopLevelHeaderTemplateKey
        //
        //--------------------------------------------------------------

        /// <summary>
        ///     Key used to locate the header template for top-level items
        ///     in this theme's resources.
        /// </summary>
        public static ResourceKey TopLevelHeaderTemplateKey
        {
            get
            {
                return _topLevelHeaderTemplateKey ??
                       (_topLevelHeaderTemplateKey =
                           new ComponentResourceKey(
                               typeof(McMenuItem),
                               "TopLevelHeaderTemplate"));
            }
        }

        #endregion

        #region TopLevelItemTemplateKey

        //--------------------------------------------------------------
        //
        //  TopLevelItemTemplateKey
        //
        //--------------------------------------------------------------

        /// <summary>
        ///     Key used to locate the item template for top-level items
        ///     in this theme's resources.
        /// </summary>
        public static ResourceKey TopLevelItemTemplateKey
        {
            get
            {
                return _topLevelItemTemplateKey ??
                       (_topLevelItemTemplateKey =
                           new ComponentResourceKey(
                               typeof(McMenuItem),
                               "TopLevelItemTemplate"));
            }
        }

        #endregion

        #region PopupBorderStyleKey

        //--------------------------------------------------------------
        //
        //  PopupBorderStyleKey
        //
        //--------------------------------------------------------------

        /// <summary>
        ///     Key used to locate the popup border style
        ///     in this theme's resources.
        /// </summary>
        public static ResourceKey PopupBorderStyleKey
        {
            get
            {
                return _popupBorderStyleKey ??
                       (_popupBorderStyleKey =
                           new ComponentResourceKey(
                               typeof(McMenuItem),
                               "PopupBorderStyle"));
            }
        }

        #endregion

        #region CheckTemplateKey

        //--------------------------------------------------------------
        //
        //  CheckTemplateKey
        //
        //--------------------------------------------------------------

        /// <summary>
        ///     Key used to locate the check template style
        ///     in this theme's resources.
        /// </summary>
        public static ResourceKey CheckTemplateKey
        {
            get
            {
                // Used by McMenuItemCheckTemplateSelector when the item is null.
                return _checkTemplateKey ??
                       (_checkTemplateKey =
                           new ComponentResourceKey(
                               typeof(McMenuItem),
                               "CheckTemplate"));
            }
        }

        #endregion

        #region IconTemplateKey

        //--------------------------------------------------------------
        //
        //  IconTemplateKey
        //
        //--------------------------------------------------------------

        /// <summary>
        ///     Key used to locate the icon template style
        ///     in this theme's resources.
        /// </summary>
        public static ResourceKey IconTemplateKey
        {
            get
            {
                // Used by McMenuItemIconTemplateSelector when the item is an ImageSource.
                return _iconTemplateKey ??
                       (_iconTemplateKey =
                           new ComponentResourceKey(
                               typeof(McMenuItem),
                               "IconTemplate"));
            }
        }

        #endregion

        #region Check

        /// <summary>
        /// Identifies the <see cref="Check"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CheckProperty =
            DependencyProperty.Register(
            "Check",
            typeof(object),
            typeof(McMenuItem));

        /// <summary>
        /// Gets or sets the check.
        /// </summary>
        public object Check
        {
            get { return GetValue(CheckProperty); }
            set { SetValue(CheckProperty, value); }
        }

        #endregion

        #region Check Template

        /// <summary>
        /// Identifies the <see cref="CheckTemplate"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CheckTemplateProperty =
            DependencyProperty.Register(
            "CheckTemplate",
            typeof(DataTemplate),
            typeof(McMenuItem));

        /// <summary>
        /// Gets or sets the template used to display check.
        /// </summary>
        public DataTemplate CheckTemplate
        {
            get { return (DataTemplate)GetValue(CheckTemplateProperty); }
            set { SetValue(CheckTemplateProperty, value); }
        }

        #endregion

        #region Check Template Selector

        /// <summary>
        /// Identifies the <see cref="CheckTemplateSelector"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CheckTemplateSelectorProperty =
            DependencyProperty.Register(
            "CheckTemplateSelector",
            typeof(DataTemplateSelector),
            typeof(McMenuItem),
            new FrameworkPropertyMetadata(new McMenuItemCheckTemplateSelector()));

        /// <summary>
        /// Gets or sets the custom logic for choosing a check template.
        /// </summary>
        public DataTemplateSelector CheckTemplateSelector
        {
            // The default is one McMenuItemCheckTemplateSelector created with the metadata and
            // shared by every McMenuItem that sets none; the selector holds no state.
            get { return (DataTemplateSelector)GetValue(CheckTemplateSelectorProperty); }
            set { SetValue(CheckTemplateSelectorProperty, value); }
        }

        #endregion

        #region Icon Template

        /// <summary>
        /// Identifies the <see cref="IconTemplate"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IconTemplateProperty =
            DependencyProperty.Register(
            "IconTemplate",
            typeof(DataTemplate),
            typeof(McMenuItem));

        /// <summary>
        /// Gets or sets the template used to display icon.
        /// </summary>
        public DataTemplate IconTemplate
        {
            get { return (DataTemplate)GetValue(IconTemplateProperty); }
            set { SetValue(IconTemplateProperty, value); }
        }

        #endregion

        #region Icon Template Selector

        /// <summary>
        /// Identifies the <see cref="IconTemplateSelector"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IconTemplateSelectorProperty =
            DependencyProperty.Register(
            "IconTemplateSelector",
            typeof(DataTemplateSelector),
            typeof(McMenuItem),
            new FrameworkPropertyMetadata(new McMenuItemIconTemplateSelector()));

        /// <summary>
        /// Gets or sets the custom logic for choosing an icon template.
        /// </summary>
        public DataTemplateSelector IconTemplateSelector
        {
            // The default McMenuItemIconTemplateSelector is likewise a single stateless instance
            // shared by all items.
            get { return (DataTemplateSelector)GetValue(IconTemplateSelectorProperty); }
            set { SetValue(IconTemplateSelectorProperty, value); }
        }

        #endregion

        #region Popup Border Style

        /// <summary>
        /// Identifies the <see cref="PopupBorderStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PopupBorderStyleProperty =
            DependencyProperty.Register(
            "PopupBorderStyle",
            typeof(Style),
            typeof(McMenuItem));

        /// <summary>
        /// Gets or sets the style used to display for submenu border.
        /// </summary>
        public Style PopupBorderStyle
        {
            get { return (Style)GetValue(PopupBorderStyleProperty); }
            set { SetValue(PopupBorderStyleProperty, value); }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Creates <see cref="McMenuItem"/> when overridden in a derived class.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Containers generated for items are McMenuItems, so nested submenus get the same
            // style, templates and selectors.
            return new McMenuItem();
        }

        /// <summary>
        /// Prepares the specified element to display the specified item.
        /// </summary>
        /// <param name="element">Element used to display the specified item.</param>
        /// <param name="item">Specified item.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // Separators are styled here and not passed to the base, so ItemContainerStyle and the
            // item templates are not applied to them.
            var separator = element as Separator;

            if (separator != null)
            {
                // TryFindResource returns null when no style is found; the separator then keeps
                // its own style.
                var style = separator.TryFindResource(SeparatorStyleKey) as Style;

                if (style != null)
                {
                    separator.Style = style;
                }
            }
            else
            {
                // All other containers get the standard preparation.
                base.PrepareContainerForItemOverride(element, item);
            }
        }

        #endregion

        //
        //  Theme stuff.
        //

        private static ResourceKey _menuScrollViewerStyleKey;
        /// <summary>
        /// Caches for the key getters above; filled on first use and never reset.
        /// </summary>
        private static ResourceKey _menuScrollViewerButtonStyleKey;
        private static ResourceKey _separatorStyleKey;
        private static ResourceKey _submenuHeaderTemplateKey;
        private static ResourceKey _submenuItemTemplateKey;
        private static ResourceKey _topLevelHeaderTemplateKey;
        private static ResourceKey _topLevelItemTemplateKey;
        private static ResourceKey _popupBorderStyleKey;
        private static ResourceKey _checkTemplateKey;
        private static ResourceKey _iconTemplateKey;
    }
}
