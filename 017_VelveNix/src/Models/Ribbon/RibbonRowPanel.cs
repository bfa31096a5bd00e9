/*
 * Wraps a RibbonRowPanel XML element so its attributes can be read and written as typed
 * properties, with every setter writing straight back into the same element. The constructor
 * builds Items once from the element's RibbonRow children and skips any other child. Getters fall
 * back to a default when an attribute is missing or fails to parse. MakeRowPanel creates a fresh,
 * childless element with explicit defaults.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonRowPanel : RibbonItem
    {
        private readonly XElement _element;
        private readonly ObservableCollection<RibbonItem> _items;

        public RibbonRowPanel(XElement element)
        {
            _element = element;

            _items = new ObservableCollection<RibbonItem>();

            // Only direct children are scanned, and only those named exactly RibbonRow become
            // items; the list is filled here once and is not rebuilt if the XML changes later.
            foreach (var x in _element.Elements())
            {
                if (x.Name == "RibbonRow")
                {
                    Items.Add(new RibbonRow(x));
                }
            }
        }

        public ObservableCollection<RibbonItem> Items
        {
            get { return _items; }
        }

        public RibbonRowPanelResizeStyle ResizeStyle
        {
            get
            {
                if (_element.Attribute("ResizeStyle") != null)
                {
                    // Enum.TryParse without an ignore-case flag is case-sensitive, so "None"
                    // parses while "none" falls through to the None fallback below.
                    if (
                        Enum.TryParse(_element.Attribute("ResizeStyle").Value,
                            out RibbonRowPanelResizeStyle resizeStyle))
                    {
                        return resizeStyle;
                    }

                    return RibbonRowPanelResizeStyle.None;
                }

                return RibbonRowPanelResizeStyle.None;
            }
            set { _element.SetAttributeValue("ResizeStyle", value); }
        }

        public int ResizePriority
        {
            get
            {
                if (_element.Attribute("ResizePriority") != null)
                {
                    // Non-numeric text such as "high" gives 0, the same as a missing attribute,
                    // while "-2" comes back as -2.
                    if (
                        int.TryParse(_element.Attribute("ResizePriority").Value,
                            out int resizepriority))
                    {
                        return resizepriority;
                    }

                    return 0;
                }

                return 0;

            }
            set { _element.SetAttributeValue("ResizePriority", value); }
        }

        public bool TopJustify
        {
            get
            {
                if (_element.Attribute("TopJustify") != null)
                {
                    // bool.TryParse ignores case, so "True" and "true" both read as true; any
                    // other text reads as false.
                    if (
                        bool.TryParse(_element.Attribute("TopJustify").Value,
                            out bool topjustify))
                    {
                        return topjustify;
                    }

                    return false;
                }

                return false;

            }
            set { _element.SetAttributeValue("TopJustify", value); }
        }

        public static RibbonRowPanel MakeRowPanel()
        {
            // The initializer runs after the constructor, so Items stays empty, and both
            // attributes are written out explicitly rather than left to the getters' fallbacks.
            return new RibbonRowPanel(new XElement("RibbonRowPanel"))
            {
                ResizeStyle = RibbonRowPanelResizeStyle.None, TopJustify = true
            };
        }

        internal override XElement Element
        {
            get { return _element; }
        }
    }
}
