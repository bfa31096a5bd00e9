/*
 * Wraps a row element whose Items list is built once from its children, including nested row
 * panels, and reports whether the row holds a large button.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonRow : RibbonItem
    {
        private readonly XElement _element;
        private readonly ObservableCollection<RibbonItem> _items;

        public RibbonRow(XElement element)
        {
            _element = element;
            _items = new ObservableCollection<RibbonItem>();

            // Six child element names are recognized; any other child stays in the XML and out of
            // Items.
            foreach (var child in _element.Elements())
            {
                if (child.Name == "RibbonSeparator")
                {
                    Items.Add(new RibbonSeparator(child));
                }
                else if (child.Name == "RibbonSplitButton")
                {
                    Items.Add(new RibbonSplitButton(child));
                }
                else if (child.Name == "RibbonCommandButton")
                {
                    Items.Add(new RibbonCommandButton(child));
                }
                else if (child.Name == "RibbonControl")
                {
                    Items.Add(new RibbonControl(child));
                }
                else if (child.Name == "RibbonGalleryControl")
                {
                    Items.Add(new RibbonGalleryControl(child));
                }
                else if (child.Name == "RibbonRowPanel")
                {
                    Items.Add(new RibbonRowPanel(child));
                }
            }
        }

        public ObservableCollection<RibbonItem> Items => _items;

        /// <summary>
        /// Returns a row on a new, detached RibbonRow element with no items.
        /// </summary>
        public static RibbonRow MakeRow()
        {
            return new RibbonRow(new XElement("RibbonRow"));
        }

        internal override XElement Element => _element;

        /// <summary>
        /// The first command button, split button, or row panel containing a row decides the
        /// result: its IsLarge, or the answer of that panel's first row, is returned without
        /// looking further. With items [separator, small command button, large split button] the
        /// result is false. An empty row, or one holding only separators and controls, also gives
        /// false.
        /// </summary>
        public bool ContainsLargeButton()
        {
            foreach (var item in Items)
            {
                if (item is RibbonCommandButton)
                {
                    return ((RibbonCommandButton)item).IsLarge;
                }

                if (item is RibbonSplitButton)
                {
                    return ((RibbonSplitButton)item).IsLarge;
                }

                if (item is RibbonRowPanel)
                {
                    foreach (var row in ((RibbonRowPanel)item).Items.OfType<RibbonRow>())
                    {
                        return row.ContainsLargeButton();
                    }
                }
            }

            return false;
        }
    }
}
