/*
 * Wraps the QATRoot element and builds the toolbar wrapper from its QuickAccessToolbar child,
 * which must exist because the toolbar constructor reads its children.
 */
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonQATRoot : RibbonItem
    {
        private readonly XElement _element;
        private readonly RibbonQuickAccessToolbar _quickAccessToolbar;

        public RibbonQATRoot(XElement element)
        {
            _element = element;
            _quickAccessToolbar = new RibbonQuickAccessToolbar(_element.Element("QuickAccessToolbar"));
        }

        public RibbonQuickAccessToolbar RibbonQuickAccessToolbar => _quickAccessToolbar;
    }
}
