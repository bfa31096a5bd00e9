/*
 * Wraps the element that a tab uses to point at a panel source by its UID and to pick that panel's
 * resize style.
 */
using System;
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonPanelSourceReference : RibbonItem
    {
        private readonly XElement _element;

        public RibbonPanelSourceReference(XElement element)
        {
            _element = element;
        }

        public string PanelId
        {
            get
            {
                return _element.Attribute("PanelId") != null ? _element.Attribute("PanelId").Value : string.Empty;
            }
            set
            {
                _element.SetAttributeValue("PanelId", value);
            }
        }

        /// <summary>
        /// Enum.TryParse matches the stored name exactly, or a number; an absent or unknown value
        /// gives RibbonPanelResizeStyle.Default. The setter stores the enum name, which the getter
        /// parses back.
        /// </summary>
        public RibbonPanelResizeStyle ResizeStyle
        {
            get
            {
                if (_element.Attribute("ResizeStyle") != null)
                {
                    RibbonPanelResizeStyle result;

                    var success = Enum.TryParse(_element.Attribute("ResizeStyle").Value, out result);

                    return !success ? RibbonPanelResizeStyle.Default : result;
                }

                return RibbonPanelResizeStyle.Default;
            }
            set
            {
                _element.SetAttributeValue("ResizeStyle", value);
            }
        }

        /// <summary>
        /// Every new reference gets an explicit ResizeStyle attribute set to Default.
        /// </summary>
        public static RibbonPanelSourceReference MakePanelSourceReference()
        {
            return new RibbonPanelSourceReference(new XElement("RibbonPanelSourceReference")) { ResizeStyle = RibbonPanelResizeStyle.Default };
        }

        internal override XElement Element => _element;
    }
}
