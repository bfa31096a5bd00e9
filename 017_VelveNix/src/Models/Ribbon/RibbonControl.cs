/*
 * Exposes a control element's attributes as properties that read and write the XElement directly,
 * so every set lands in the document at once.
 */
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonControl : RibbonItem
    {
        private readonly XElement _element;

        public RibbonControl(XElement element)
        {
            _element = element;
        }

        /// <summary>
        /// A missing Id attribute reads as an empty string; setting null removes the attribute.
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
        /// Missing or non-numeric values read as 0, so "120" gives 120 while "abc" or no attribute
        /// both give 0; a stored 0 can't be told apart from an absent one.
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
        /// Parsed the same way as MinWidth, with 0 for missing or unreadable text.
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
        /// Read-only override returning the wrapped element, which callers use to move this control
        /// in the tree or remove it.
        /// </summary>
        internal override XElement Element => _element;
    }
}
