/*
 * Gives property access to the UID, Rule and Tabs attributes of a tab selector element, each read
 * as a raw string with no parsing. A missing attribute reads as an empty string, and setters write
 * straight into the wrapped element.
 */
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonTabSelector : RibbonItem
    {
        private readonly XElement _element;

        public RibbonTabSelector(XElement element)
        {
            _element = element;
        }

        public string Uid
        {
            get {
                // The attribute name is the upper-case "UID", so an attribute spelled "Uid" in the
                // file is not seen here.
                if (_element.Attribute("UID") != null)
                {
                    return _element.Attribute("UID").Value;
                }

                return string.Empty;
            }
            set { _element.SetAttributeValue("UID", value); }
        }

        public string Rule
        {
            get {
                if (_element.Attribute("Rule") != null)
                {
                    return _element.Attribute("Rule").Value;
                }

                return string.Empty;
            }
            set { _element.SetAttributeValue("Rule", value); }
        }

        public string Tabs
        {
            get {
                if (_element.Attribute("Tabs") != null)
                {
                    return _element.Attribute("Tabs").Value;
                }

                return string.Empty;
            }
            set { _element.SetAttributeValue("Tabs", value); }
        }

        internal override XElement Element
        {
            get { return _element; }
        }
    }
}
