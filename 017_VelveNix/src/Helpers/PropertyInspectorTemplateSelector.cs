/*
 * Picks the property-inspector template for a tree item by testing the item's view-model type
 * against a fixed chain of checks, grouped by editor area, and returning the matching template
 * property. The template properties are plain settable slots filled by whoever creates the
 * selector, and any left unset yields null for the items they cover. Some choices also read a
 * value from the item, such as whether a command is virtual or a ribbon button sits in the
 * quick-access panel.
 */
using System.Windows;
using System.Windows.Controls;

using VelveNix.ViewModels;
using VelveNix.ViewModels.General;
using VelveNix.ViewModels.Aliases;
using VelveNix.ViewModels.Tools;
using VelveNix.ViewModels.Menus;
using VelveNix.ViewModels.Toolbars;
using VelveNix.ViewModels.Statusbar;
using VelveNix.ViewModels.ObjectActions;
using VelveNix.ViewModels.Accelerators;
using VelveNix.ViewModels.Ribbon;
using VelveNix.Properties;

namespace VelveNix.Helpers
{
    class PropertyInspectorTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// One template per kind of item; the selector only returns these references and never
        /// builds templates itself.
        /// </summary>
        public DataTemplate RealCommandTemplate { get; set; }
        public DataTemplate VirtualCommandTemplate { get; set; }
        public DataTemplate ControlTemplate { get; set; }
        public DataTemplate SeparatorTemplate { get; set; }
        public DataTemplate MenuTemplate { get; set; }
        public DataTemplate MenuItemTemplate { get; set; }
        public DataTemplate CustomMenuItemTemplate { get; set; }
        public DataTemplate MenuRefTemplate { get; set; }
        public DataTemplate ToolbarTemplate { get; set; }
        public DataTemplate ToolbarButtonTemplate { get; set; }
        public DataTemplate ToolbarControlTemplate { get; set; }
        public DataTemplate ToolbarFlyoutTemplate { get; set; }
        public DataTemplate StatusbarItemTemplate { get; set; }
        public DataTemplate StatusbarControlTemplate { get; set; }
        public DataTemplate StatusbarPropertyTemplate { get; set; }
        public DataTemplate AcceleratorCollectionTemplate { get; set; }
        public DataTemplate AcceleratorTemplate { get; set; }
        public DataTemplate AliasesTemplate { get; set; }
        public DataTemplate ObjectActionTemplate { get; set; }
        public DataTemplate DefaultObjectActionTemplate { get; set; }
        public DataTemplate RbTemplate { get; set; }
        public DataTemplate DblClickTemplate { get; set; }
        public DataTemplate ButtonGroupTemplate { get; set; }
        public DataTemplate ButtonItemTemlate { get; set; }
        public DataTemplate RibbonTabSourceTemplate { get; set; }
        public DataTemplate RibbonPanelSourceReferenceTemplate { get; set; }
        public DataTemplate RibbonPanelSourceTemplate { get; set; }
        public DataTemplate RibbonRowTemplate { get; set; }
        public DataTemplate RibbonRowPanelTemplate { get; set; }
        public DataTemplate RibbonCommandButtonTemplate { get; set; }
        public DataTemplate RibbonQuickAccessCommandButtonTemplate { get; set; }
        public DataTemplate RibbonControlTemplate { get; set; }
        public DataTemplate RibbonGalleryControlTemplate { get; set; }
        public DataTemplate RibbonSplitButtonTemplate { get; set; }
        public DataTemplate RibbonSeparatorTemplate { get; set; }
        public DataTemplate RibbonPanelBreakTemplate { get; set; }
        public DataTemplate RibbonDialogBoxLauncherTemplate { get; set; }
        public DataTemplate RibbonTabSelectorTemplate { get; set; }

        /// <summary>
        /// The first matching branch wins, so a type that derives from another type tested here
        /// must be tested before it, or it would get the base type's template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Accelerators
            if (item is _TreeRootViewModel) return AcceleratorCollectionTemplate;
            else if (item is CommandViewModel) return ((CommandViewModel)item).IsVirtual ? VirtualCommandTemplate : RealCommandTemplate;
            else if (item is ControlViewModel) return ControlTemplate;
            // Menus
            else if (item is MenuSeparatorViewModel) return SeparatorTemplate;
            else if (item is MenuViewModel) return MenuTemplate;
            else if (item is MenuItemViewModel) return MenuItemTemplate;
            else if (item is CustomMenuItemViewModel) return CustomMenuItemTemplate;
            // Toolbars
            else if (item is ToolbarSeparatorViewModel) return SeparatorTemplate;
            else if (item is ToolbarViewModel) return ToolbarTemplate;
            else if (item is ToolbarButtonViewModel) return ToolbarButtonTemplate;
            else if (item is ToolbarControlViewModel) return ToolbarControlTemplate;
            else if (item is ToolbarFlyoutViewModel) return ToolbarFlyoutTemplate;
            // Statusbar
            else if (item is StatusbarSeparatorViewModel) return SeparatorTemplate;
            else if (item is StatusbarItemViewModel) return StatusbarItemTemplate;
            else if (item is StatusbarPropertyViewModel) return StatusbarPropertyTemplate;
            else if (item is StatusbarControlViewModel) return StatusbarControlTemplate;
            // Accelerators
            else if (item is AcceleratorViewModel) return AcceleratorTemplate;
            // Aliases
            else if (item is AliasViewModel) return AliasesTemplate;
            // ObjectAction
            else if (item is ObjectActionViewModel) return ((ObjectActionViewModel)item).ItemName == Resources.DefaultActionsName ? DefaultObjectActionTemplate : ObjectActionTemplate;
            else if (item is RbSingleViewModel || item is RbMultyViewModel) return RbTemplate;
            else if (item is DblClickSingleViewModel || item is DblClickMultyViewModel) return DblClickTemplate;
            // Ribbon
            else if (item is RibbonTabSourceViewModel) return RibbonTabSourceTemplate;
            else if (item is RibbonPanelSourceViewModel) return RibbonPanelSourceTemplate;
            else if (item is RibbonRowViewModel) return RibbonRowTemplate;
            else if (item is RibbonRowPanelViewModel) return RibbonRowPanelTemplate;
            else if (item is RibbonCommandButtonViewModel && ((RibbonCommandButtonViewModel)item).IsQuickAccessPanel)
                return RibbonQuickAccessCommandButtonTemplate;
            else if (item is RibbonCommandButtonViewModel) return RibbonCommandButtonTemplate;
            else if (item is RibbonControlViewModel) return RibbonControlTemplate;
            else if (item is RibbonGalleryControlViewModel) return RibbonGalleryControlTemplate;
            else if (item is RibbonSplitButtonViewModel) return RibbonSplitButtonTemplate;
            else if (item is RibbonSeparatorViewModel) return RibbonSeparatorTemplate;
            else if (item is RibbonPanelBreakViewModel) return RibbonPanelBreakTemplate;
            else if (item is RibbonDialogBoxLauncherViewModel) return RibbonDialogBoxLauncherTemplate;
            else return base.SelectTemplate(item, container);
        }
    }
}
