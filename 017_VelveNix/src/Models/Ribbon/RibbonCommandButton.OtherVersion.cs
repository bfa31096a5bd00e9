/*
 * Wraps one ribbon command button XElement, reading and writing its attributes and child elements
 * directly, so every change goes straight into the underlying XML.
 */
using System;
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonCommandButton : RibbonItem
    {
        private readonly XElement _element;

        public RibbonCommandButton(XElement element)
        {
            _element = element;
        }

        public string Id
        {
            // An attribute that is missing reads as an empty string. Assigning null through
            // SetAttributeValue removes the attribute.
            get => _element.Attribute("Id") != null ? _element.Attribute("Id").Value : string.Empty;
            set => _element.SetAttributeValue("Id", value);
        }

        public string Text
        {
            get => _element.Attribute("Text") != null ? _element.Attribute("Text").Value : string.Empty;
            set => _element.SetAttributeValue("Text", value);
        }

        public RibbonButtonStyle ButtonStyle
        {
            // Falls back to SmallWithText both when the attribute is missing and when
            // Enum.TryParse cannot read its text, for example "Huge".
            get => _element.Attribute("ButtonStyle") != null ? Enum.TryParse(_element.Attribute("ButtonStyle").Value, out RibbonButtonStyle buttonStyle) ? buttonStyle : RibbonButtonStyle.SmallWithText : RibbonButtonStyle.SmallWithText;
            set => _element.SetAttributeValue("ButtonStyle", value);
        }

        public string MenuMacroId
        {
            get => _element.Attribute("MenuMacroID") != null ? _element.Attribute("MenuMacroID").Value : string.Empty;
            set => _element.SetAttributeValue("MenuMacroID", value);
        }

        public string KeyTip
        {
            get => _element.Attribute("KeyTip") != null ? _element.Attribute("KeyTip").Value : string.Empty;
            set => _element.SetAttributeValue("KeyTip", value);
        }

        public string TooltipTitle
        {
            get => _element.Element("TooltipTitle") != null ? _element.Element("TooltipTitle").Value : string.Empty;
            set
            {
                _element.SetElementValue("TooltipTitle", value);
                // The title child element is also marked with xlate="true" each time it is
                // written. SetAttributeValue turns the bool into the text "true".
                _element.Element("TooltipTitle").SetAttributeValue("xlate", true);
            }
        }

        public int Resolved
        {
            // Reads 0 when the attribute is missing or not an integer.
            get => _element.Attribute("resolved") != null ? int.TryParse(_element.Attribute("resolved").Value, out var resolved) ? resolved : 0 : 0;
            set
            {
                // -1 removes the attribute, so a later read returns 0 rather than -1.
                if (value == -1)
                {
                    _element.SetAttributeValue("resolved", null);
                }
                else
                {
                    _element.SetAttributeValue("resolved", value);
                }
            }
        }

        /// <summary>
        /// Creates a standalone element with a default Id and the small style. It is not attached
        /// to any document.
        /// </summary>
        public static RibbonCommandButton MakeCommandButton()
        {
            return new RibbonCommandButton(new XElement("RibbonCommandButton"))
            {
                Id = "RibbonCommandButton",
                ButtonStyle = RibbonButtonStyle.SmallWithText,
            };
        }

        internal override XElement Element => _element;
        /// <summary>
        /// True for the three Large styles only. Every other value, including the fallback, counts
        /// as small.
        /// </summary>
        public bool IsLarge => ButtonStyle == RibbonButtonStyle.LargeWithText || ButtonStyle == RibbonButtonStyle.LargeWithHorizontalText || ButtonStyle == RibbonButtonStyle.LargeWithoutText;
    }
}
