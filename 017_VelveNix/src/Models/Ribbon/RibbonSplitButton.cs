/*
 * Models a split button as a view over its XML element: string and enum attributes are read with
 * fallbacks and written back at once through SetAttributeValue. The constructor walks the
 * element's direct children once and wraps each RibbonCommandButton or RibbonSeparator into Items,
 * in document order, ignoring any other child. IsLarge is derived from ButtonStyle on every read,
 * so changing ButtonStyle also changes IsLarge. MakeSplitButton supplies a new element with Id and
 * the three style attributes already set.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonSplitButton : RibbonItem
    {
        private readonly XElement _element;
        private readonly ObservableCollection<RibbonItem> _items;

        public RibbonSplitButton(XElement element)
        {
            _element = element;

            _items = new ObservableCollection<RibbonItem>();

            foreach (var x in _element.Elements())
            {
                // Names are compared by their full string form, so a child in an XML namespace
                // renders as "{namespace}name", matches neither case and is dropped.
                switch (x.Name.ToString())
                {
                    case "RibbonCommandButton":
                        Items.Add(new RibbonCommandButton(x));
                        break;
                    case "RibbonSeparator":
                        Items.Add(new RibbonSeparator(x));
                        break;
                }
            }
        }

        public ObservableCollection<RibbonItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Id, Text and KeyTip share one pattern: a missing attribute reads as an empty string, and
        /// assigning null deletes the attribute.
        /// </summary>
        public string Id
        {
            get {
                if (_element.Attribute("Id") != null)
                {
                    return _element.Attribute("Id").Value;
                }

                return string.Empty;
            }
            set { _element.SetAttributeValue("Id", value); }
        }

        public string Text
        {
            get {
                if (_element.Attribute("Text") != null)
                {
                    return _element.Attribute("Text").Value;
                }

                return string.Empty;
            }
            set { _element.SetAttributeValue("Text", value); }
        }

        public string KeyTip
        {
            get {
                if (_element.Attribute("KeyTip") != null)
                {
                    return _element.Attribute("KeyTip").Value;
                }

                return string.Empty;
            }
            set { _element.SetAttributeValue("KeyTip", value); }
        }

        public RibbonSplitButtonBehavior Behavior
        {
            get
            {
                if (_element.Attribute("Behavior") != null)
                {
                    // Text that names no member, including a member name written in different
                    // case, falls back to SplitFollow, as a missing attribute does.
                    if (
                        Enum.TryParse(_element.Attribute("Behavior").Value,
                            out RibbonSplitButtonBehavior behavior))
                    {
                        return behavior;
                    }

                    return RibbonSplitButtonBehavior.SplitFollow;
                }

                return RibbonSplitButtonBehavior.SplitFollow;
            }
            set { _element.SetAttributeValue("Behavior", value); }
        }

        public RibbonSplitButtonListStyle ListStyle
        {
            get
            {
                if (_element.Attribute("ListStyle") != null)
                {
                    // Follows the same fallback rule as Behavior, with IconText as the result for
                    // missing or unparsable text.
                    if (
                        Enum.TryParse(_element.Attribute("ListStyle").Value,
                            out RibbonSplitButtonListStyle listStyle))
                    {
                        return listStyle;
                    }

                    return RibbonSplitButtonListStyle.IconText;
                }

                return RibbonSplitButtonListStyle.IconText;
            }
            set { _element.SetAttributeValue("ListStyle", value); }
        }

        public RibbonButtonStyle ButtonStyle
        {
            get
            {
                if (_element.Attribute("ButtonStyle") != null)
                {
                    // Missing or unparsable text reads as SmallWithText, so IsLarge is false for
                    // such an element.
                    if (
                        Enum.TryParse(_element.Attribute("ButtonStyle").Value,
                            out RibbonButtonStyle buttonStyle))
                    {
                        return buttonStyle;
                    }

                    return RibbonButtonStyle.SmallWithText;
                }

                return RibbonButtonStyle.SmallWithText;
            }
            set { _element.SetAttributeValue("ButtonStyle", value); }
        }

        public bool Grouping
        {
            get
            {
                if (_element.Attribute("Grouping") != null)
                {
                    // bool.TryParse accepts "true" or "false" in any case; any other text is
                    // treated like a missing attribute and gives false.
                    if (
                        bool.TryParse(_element.Attribute("Grouping").Value,
                            out bool grouping))
                    {
                        return grouping;
                    }

                    return false;
                }

                return false;
            }
            set { _element.SetAttributeValue("Grouping", value); }
        }

        public static RibbonSplitButton MakeSplitButton()
        {
            // Grouping is left unset, so the new element reads Grouping as false through its
            // fallback.
            return new RibbonSplitButton(new XElement("RibbonSplitButton"))
            {
                Id = "RibbonSplitButton",
                Behavior = RibbonSplitButtonBehavior.SplitFollow,
                ButtonStyle = RibbonButtonStyle.SmallWithText,
                ListStyle = RibbonSplitButtonListStyle.IconText
            };
        }

        internal override XElement Element
        {
            get { return _element; }
        }

        public bool IsLarge
        {
            get
            {
                // Each comparison re-reads and re-parses the attribute; only the three large
                // styles return true, and every other value, including the SmallWithText fallback,
                // returns false.
                return this.ButtonStyle == RibbonButtonStyle.LargeWithoutText ||
                       this.ButtonStyle == RibbonButtonStyle.LargeWithText ||
                       this.ButtonStyle == RibbonButtonStyle.LargeWithHorizontalText;
            }
        }
    }
}
