/*
 * Exposes a RibbonSeparator XML element's Id and SeparatorStyle attributes as properties that read
 * from and write to that element. A missing Id reads as an empty string, and a missing or
 * unparsable style reads as Line. MakeSeparator builds a new element with both attributes written
 * out.
 */
using System;
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonSeparator : RibbonItem
    {
        private readonly XElement _element;

        public RibbonSeparator(XElement element)
        {
            _element = element;
        }

        public string Id
        {
            get {
                if (_element.Attribute("Id") != null)
                {
                    return _element.Attribute("Id").Value;
                }

                return string.Empty;
            }
            // SetAttributeValue with null removes the attribute, after which the getter returns an
            // empty string.
            set { _element.SetAttributeValue("Id", value); }
        }

        public RibbonSeparatorStyle SeparatorStyle
        {
            get
            {
                if (_element.Attribute("SeparatorStyle") != null)
                {
                    // The parse is case-sensitive; unrecognised text falls back to Line, the same
                    // result as a missing attribute.
                    if (
                        Enum.TryParse(_element.Attribute("SeparatorStyle").Value,
                            out RibbonSeparatorStyle separatorStyle))
                    {
                        return separatorStyle;
                    }

                    return RibbonSeparatorStyle.Line;
                }

                return RibbonSeparatorStyle.Line;
            }
            set { _element.SetAttributeValue("SeparatorStyle", value); }
        }

        public static RibbonSeparator MakeSeparator()
        {
            return new RibbonSeparator(new XElement("RibbonSeparator"))
            {
                Id = "RibbonSeparator", SeparatorStyle = RibbonSeparatorStyle.Line
            };
        }

        internal override XElement Element
        {
            get { return _element; }
        }
    }
}
