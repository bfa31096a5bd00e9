/*
 * Wraps a panel source element and builds its Items list once from the direct children, keeping
 * their document order. The attribute properties and Name read and write the XML directly. Items
 * is not updated by later changes to the element's children.
 */
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonPanelSource : RibbonItem
    {
        private readonly XElement _element;
        private readonly ObservableCollection<RibbonItem> _items;

        public RibbonPanelSource(XElement element)
        {
            _element = element;
            _items = new ObservableCollection<RibbonItem>();

            // Only DialogBoxLauncher, RibbonRow and RibbonPanelBreak children become items;
            // children with other names, such as Name, stay in the XML but are left out of Items.
            foreach (var child in _element.Elements())
            {
                if (child.Name == "DialogBoxLauncher")
                {
                    Items.Add(new RibbonDialogBoxLauncher(child));
                }
                else if (child.Name == "RibbonRow")
                {
                    Items.Add(new RibbonRow(child));
                }
                else if (child.Name == "RibbonPanelBreak")
                {
                    Items.Add(new RibbonPanelBreak(child));
                }
            }
        }

        public ObservableCollection<RibbonItem> Items => _items;

        public string Uid
        {
            get
            {
                return _element.Attribute("UID") != null ? _element.Attribute("UID").Value : string.Empty;
            }
            set
            {
                _element.SetAttributeValue("UID", value);
            }
        }

        public string Text
        {
            get
            {
                return _element.Attribute("Text") != null ? _element.Attribute("Text").Value : string.Empty;
            }
            set
            {
                _element.SetAttributeValue("Text", value);
            }
        }

        /// <summary>
        /// Reads false when the attribute is absent or is not "true" or "false" in any letter case;
        /// the setter writes "true" or "false".
        /// </summary>
        public bool HiddenInEditor
        {
            get
            {
                if (_element.Attribute("HiddenInEditor") != null)
                {
                    bool result;

                    var success = bool.TryParse(_element.Attribute("HiddenInEditor").Value, out result);

                    return !success ? false : result;
                }

                return false;
            }
            set
            {
                _element.SetAttributeValue("HiddenInEditor", value);
            }
        }

        public string KeyTip
        {
            get
            {
                return _element.Attribute("KeyTip") != null ? _element.Attribute("KeyTip").Value : string.Empty;
            }
            set
            {
                _element.SetAttributeValue("KeyTip", value);
            }
        }

        /// <summary>
        /// Name is a child element, not an attribute, and an absent one reads as an empty string.
        /// The setter creates or updates the element and marks it with xlate="true".
        /// </summary>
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

        /// <summary>
        /// Returns a panel on a new, detached RibbonPanelSource element with no UID and no
        /// children, so Items starts empty.
        /// </summary>
        public static RibbonPanelSource MakePanelSource()
        {
            return new RibbonPanelSource(new XElement("RibbonPanelSource"));
        }

        internal override XElement Element => _element;
    }
}
