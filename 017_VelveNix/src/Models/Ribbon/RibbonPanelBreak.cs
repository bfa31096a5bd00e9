/*
 * Wraps a RibbonPanelBreak element and exposes only its Id attribute.
 */
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonPanelBreak : RibbonItem
    {
        private readonly XElement _element;

        public RibbonPanelBreak(XElement element)
        {
            _element = element;
        }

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

        /// <summary>
        /// Creates a detached element with Id set to "RibbonPanelBreak"; it joins a document only
        /// when a caller adds its Element.
        /// </summary>
        public static RibbonPanelBreak MakePanelBreak()
        {
            return new RibbonPanelBreak(new XElement("RibbonPanelBreak")) { Id = "RibbonPanelBreak" };
        }

        internal override XElement Element => _element;
    }
}
