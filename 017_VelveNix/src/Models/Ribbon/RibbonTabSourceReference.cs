/*
 * Exposes a tab reference element's TabId, Show and IsActive attributes, writing each change
 * directly into the wrapped element. The two flags are read by exact text comparison rather than
 * by bool parsing.
 */
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonTabSourceReference
    {
        private readonly XElement _element;

        public RibbonTabSourceReference(XElement element)
        {
            _element = element;
        }

        public string TabId
        {
            get {
                if (_element.Attribute("TabId") != null)
                {
                    return _element.Attribute("TabId").Value;
                }

                return string.Empty;
            }
            set { _element.SetAttributeValue("TabId", value); }
        }

        public bool Show
        {
            // Only the exact lower-case text "true" counts, so "True" or "1" reads as false, while
            // the setter writes "true" or "false".
            get { return _element.Attribute("Show") != null && _element.Attribute("Show").Value == "true"; }
            set { _element.SetAttributeValue("Show", value); }
        }

        public bool IsActive
        {
            get
            {
                return _element.Attribute("IsActive") != null && _element.Attribute("IsActive").Value == "true";
            }
            set { _element.SetAttributeValue("IsActive", value); }
        }

        public XElement Element { get { return _element; } }
    }
}
