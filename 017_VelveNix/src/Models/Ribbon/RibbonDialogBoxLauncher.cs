/*
 * Wraps a DialogBoxLauncher element, mapping its command, key tip and resolved attributes to
 * properties that edit the XML in place.
 */
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonDialogBoxLauncher : RibbonItem
    {
        private readonly XElement _element;

        /// <summary>
        /// Builds a launcher on a new, detached DialogBoxLauncher element that has no attributes
        /// until they are set.
        /// </summary>
        public RibbonDialogBoxLauncher() : this(new XElement("DialogBoxLauncher"))
        {

        }

        public RibbonDialogBoxLauncher(XElement element)
        {
            _element = element;
        }

        /// <summary>
        /// Reads and writes the attribute spelled CommandID; an absent attribute reads as an empty
        /// string.
        /// </summary>
        public string CommandId
        {
            get
            {
                return _element.Attribute("CommandID") != null ? _element.Attribute("CommandID").Value : string.Empty;
            }
            set
            {
                _element.SetAttributeValue("CommandID", value);
            }
        }

        public string CommandType
        {
            get
            {
                return _element.Attribute("CommandType") != null ? _element.Attribute("CommandType").Value : string.Empty;
            }
            set
            {
                _element.SetAttributeValue("CommandType", value);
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
        /// The resolved attribute reads as 0 when it is absent or not an integer. Setting -1
        /// removes the attribute, after which the getter returns 0; any other value, 0 included, is
        /// written as its number.
        /// </summary>
        public int Resolved
        {
            get
            {
                if (_element.Attribute("resolved") != null)
                {
                    int result;

                    var success = int.TryParse(_element.Attribute("resolved").Value, out result);

                    return !success ? 0 : result;
                }

                return 0;
            }
            set
            {
                if (value == -1)
                    
                    _element.SetAttributeValue("resolved", null);
                
                else
                    
                    _element.SetAttributeValue("resolved", value);
            }
        } 

        internal override XElement Element => _element;
    }
}
