/*
 * Wraps the quick access toolbar element with an Items list built from its children. The add,
 * insert and remove methods change the XML and Items together, so positions in both keep matching.
 */
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonQuickAccessToolbar : RibbonItem
    {
        private readonly XElement _element;
        private readonly ObservableCollection<RibbonItem> _items;

        public RibbonQuickAccessToolbar(XElement element)
        {
            _element = element;
            _items = new ObservableCollection<RibbonItem>();

            // Separators, split buttons, command buttons, controls and gallery controls become
            // items in document order; other children, such as Name, are skipped.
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
            }
        }

        public ObservableCollection<RibbonItem> Items => _items;

        public string Name
        {
            get
            {
                return _element.Element("Name") != null ? _element.Element("Name").Value : string.Empty;
            }
            set
            {
                _element.SetElementValue("Name", value);
                _element.Element("Name").SetAttributeValue("xlate", true);
            }
        }

        public void AddButton(RibbonCommandButton button)
        {
            _element.Add(button.Element);
            Items.Add(button);
        }

        /// <summary>
        /// index must name an existing item, because the new button's element is placed before that
        /// item's element: with items A, B and index 1 the order becomes A, new, B. An index equal
        /// to Items.Count throws, so appending goes through AddButton.
        /// </summary>
        public void InsertButton(int index, RibbonCommandButton button)
        {
            Items[index].Element.AddBeforeSelf(button.Element);
            Items.Insert(index, button);
        }

        /// <summary>
        /// Removes the element first, then the wrapper at the same index; an index out of range
        /// throws before either one changes.
        /// </summary>
        public void RemoveItemAtIndex(int index)
        {
            Items[index].Element.Remove();
            Items.RemoveAt(index);
        }
    }
}
