/*
 * A context menu that creates McMenuItem containers and styles separators from a resource key,
 * exposing McMenuItem's scroll viewer, scroll button and popup border keys so menus and context
 * menus can share the same styles.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls
{
    public class McContextMenu : ContextMenu
    {
        static McContextMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(McContextMenu), new FrameworkPropertyMetadata(typeof(McContextMenu)));
        }
        public McContextMenu() : base() { }
        public static ResourceKey MenuScrollViewerStyleKey
        {
            get
            {
                return McMenuItem.MenuScrollViewerStyleKey;
            }
        }
        public static ResourceKey MenuScrollViewerButtonStyleKey
        {
            get
            {
                return McMenuItem.MenuScrollViewerButtonStyleKey;
            }
        }
        public static ResourceKey MenuBorderStyleKey
        {
            get
            {
                return McMenuItem.PopupBorderStyleKey;
            }
        }
        /// <summary>
        /// Each item that is not already its own container is wrapped in an McMenuItem.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new McMenuItem();
        }
        /// <summary>
        /// A Separator item acts as its own container; it gets the McMenuItem separator style when
        /// that resource resolves and skips base preparation, while other containers go through the
        /// base method.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            if (element is Separator separator)
            {
                if (separator.TryFindResource(McMenuItem.SeparatorStyleKey) is Style style)
                {
                    separator.Style = style;
                }
            }
            else
            {
                base.PrepareContainerForItemOverride(element, item);
            }
        }
    }
}
