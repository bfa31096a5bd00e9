/*
 * Exposes a ribbon command button as typed properties read and written directly on one XML
 * element, so every change lands in that element's tree at once and Element hands the same element
 * to callers. Missing attributes read as empty strings or fixed defaults instead of failing, and
 * MakeCommandButton builds a fresh element with an id and the small style.
 */
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    class RibbonCommandButton : RibbonItem
    {
        /// <summary>
        /// Backing element; no state is cached, each getter queries it anew.
        /// </summary>
        private readonly XElement _element;

        public RibbonCommandButton(XElement element)
        {
            _element = element;
        }

        /// <summary>
        /// Reads the Id attribute, empty when absent; setting null removes the attribute, as
        /// SetAttributeValue does in LINQ to XML.
        /// </summary>
        public string Id
        {
            get
            {
                if (_element.Attribute("Id") != null)
                {
                    return _element.Attribute("Id").Value;
                }

                return string.Empty;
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
                if (_element.Attribute("Text") != null)
                {
                    return _element.Attribute("Text").Value;
                }

                return string.Empty;
            }
            set
            {
                _element.SetAttributeValue("Text", value);
            }
        }

        /// <summary>
        /// Falls back to SmallWithText both when the attribute is missing and when its text does
        /// not parse, e.g. a misspelled style name.
        /// </summary>
        public RibbonButtonStyle ButtonStyle
        {
            get
            {
                if (_element.Attribute("ButtonStyle") != null)
                {
                    if (!RibbonButtonStyle.TryParse(_element.Attribute("ButtonStyle").Value, out RibbonButtonStyle style))
                    {
                        return RibbonButtonStyle.SmallWithText;
                    }

                    return style;
                }

                return RibbonButtonStyle.SmallWithText;
            }
            set
            {
                // Stored as the value's ToString text, which is what the getter parses back.
                _element.SetAttributeValue("ButtonStyle", value);
            }
        }

        /// <summary>
        /// Maps to the attribute spelled MenuMacroID in the XML, not MenuMacroId.
        /// </summary>
        public string MenuMacroId
        {
            get
            {
                if (_element.Attribute("MenuMacroID") != null)
                {
                    return _element.Attribute("MenuMacroID").Value;
                }
                return string.Empty;
            }
            set
            {
                _element.SetAttributeValue("MenuMacroID", value);
            }
        }

        public string KeyTip
        {
            get
            {
                if (_element.Attribute("KeyTip") != null)
                {
                    return _element.Attribute("KeyTip").Value;
                }
                return string.Empty;
            }
            set
            {
                _element.SetAttributeValue("KeyTip", value);
            }
        }

        /// <summary>
        /// Unlike the other texts this is a child element, not an attribute.
        /// </summary>
        public string TooltipTitle
        {
            get
            {
                if (_element.Element("TooltipTitle") != null)
                {
                    return _element.Element("TooltipTitle").Value;
                }
                return string.Empty;
            }
            set
            {
                _element.SetElementValue("TooltipTitle", value);
                // Marks the child element with xlate set to true after writing it; SetElementValue
                // creates the element when it is missing, so this lookup finds it for a non-null
                // value.
                _element.Element("TooltipTitle").SetAttributeValue("xlate", true);
            }
        }

        /// <summary>
        /// id for the uid (active or inactive) this command references
        /// if the command exists, resolved >= 0
        /// if the command exists in the active uid list, resolved > 0
        /// if the command exists but is unloaded, resolved == 0
        /// if the command does not exist, resolved == -1
        /// </summary>
        public int Resolved
        {
            get
            {
                // A missing or non-numeric attribute reads as 0, so a value set to -1, which
                // removes the attribute, reads back as 0.
                if (_element.Attribute("resolved") != null)
                {
                    if (!int.TryParse(_element.Attribute("resolved").Value, out int resolved))
                    {
                        return 0;
                    }

                    return resolved;
                }
                return 0;
            }
            set
            {
                // -1 is stored by removing the attribute instead of writing it.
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
        /// Creates a new command button
        /// </summary>
        public static RibbonCommandButton MakeCommandButton()
        {
            return new RibbonCommandButton(new XElement("RibbonCommandButton"))
            {
                Id = "RibbonCommandButton",
                ButtonStyle = RibbonButtonStyle.SmallWithText
            };
        }

        internal override XElement Element
        {
            get { return _element; }
        }

        /// <summary>
        /// Whether or not this is a large button
        /// </summary>
        public bool IsLarge
        {
            // True only for the three Large styles; every other style, including the SmallWithText
            // fallback, counts as small.
            get
            {
                return ButtonStyle == RibbonButtonStyle.LargeWithText ||
                       ButtonStyle == RibbonButtonStyle.LargeWithHorizontalText ||
                       ButtonStyle == RibbonButtonStyle.LargeWithoutText;
            }
        }
    }
}
