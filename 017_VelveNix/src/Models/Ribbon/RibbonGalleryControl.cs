/*
 * Wraps a gallery control element, where each property reads or writes one attribute of the
 * XElement. Edits therefore show up in the document straight away.
 */
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonGalleryControl : RibbonItem
    {
        private readonly XElement _element;

        public RibbonGalleryControl(XElement element)
        {
            _element = element;
        }

        /// <summary>
        /// In the string properties, absent attributes read as empty strings and assigning null
        /// removes the attribute.
        /// </summary>
        public string Id
        {
            get
            {
                return _element.Attribute("Id") != null ? _element.Attribute("Id").Value : string.Empty;
            }
            set
            {
                _element.SetAttributeValue("Id", value);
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
        /// Reads 0 when the attribute is missing or doesn't parse as an int; for example, "200"
        /// gives 200 and "wide" gives 0.
        /// </summary>
        public int MinWidth
        {
            get
            {
                if (_element.Attribute("MinWidth") != null)
                {
                    int result;

                    var success = int.TryParse(_element.Attribute("MinWidth").Value, out result);

                    return !success ? 0 : result;
                }

                return 0;
            }
            set
            {
                _element.SetAttributeValue("MinWidth", value);
            }
        }

        /// <summary>
        /// Same parsing rule as MinWidth.
        /// </summary>
        public int MaxWidth
        {
            get
            {
                if (_element.Attribute("MaxWidth") != null)
                {
                    int result;

                    var success = int.TryParse(_element.Attribute("MaxWidth").Value, out result);

                    return !success ? 0 : result;
                }

                return 0;
            }
            set
            {
                _element.SetAttributeValue("MaxWidth", value);
            }
        }

        /// <summary>
        /// DisplayMode is kept as free text; no check limits which values are written.
        /// </summary>
        public string DisplayMode
        {
            get
            {
                return _element.Attribute("DisplayMode") != null ? _element.Attribute("DisplayMode").Value : string.Empty;
            }
            set
            {
                _element.SetAttributeValue("DisplayMode", value);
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
        /// Read-only override returning the wrapped element for callers that move or remove it.
        /// </summary>
        internal override XElement Element => _element;
    }
}
