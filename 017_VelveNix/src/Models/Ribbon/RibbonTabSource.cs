/*
 * Wraps a RibbonTabSource XML element, turning its RibbonPanelSourceReference children into the
 * Panels list at construction and exposing its attributes as string properties. Name differs from
 * the others: it lives in a child element rather than an attribute, and writing it also tags that
 * child with an xlate flag. MakeTabSource returns a wrapper around an empty element with no
 * attributes or panels.
 */
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonTabSource : RibbonItem
    {
        private readonly XElement _element;
        private readonly ObservableCollection<RibbonPanelSourceReference> _panels;

        public RibbonTabSource(XElement element)
        {
            _element = element;

            _panels = new ObservableCollection<RibbonPanelSourceReference>();

            // Only direct children named RibbonPanelSourceReference are collected, in document
            // order; the Name child and anything else are skipped.
            foreach (var x in _element.Elements())
            {
                if (x.Name == "RibbonPanelSourceReference")
                {
                    Panels.Add(new RibbonPanelSourceReference(x));
                }
            }
        }

        public ObservableCollection<RibbonPanelSourceReference> Panels
        {
            get { return _panels; }
        }

        public string Uid
        {
            get {
                if (_element.Attribute("UID") != null)
                {
                    return _element.Attribute("UID").Value;
                }

                return string.Empty;
            }
            set { _element.SetAttributeValue("UID", value); }
        }

        public string Name
        {
            get {
                // Value concatenates all text inside the Name element, so any nested markup is
                // flattened into one string.
                if (_element.Element("Name") != null)
                {
                    return _element.Element("Name").Value;
                }

                return string.Empty;
            }
            set {
                // For a non-null value, SetElementValue creates the Name child if it is absent or
                // replaces its content, so the lookup on the next line finds that child and marks
                // it with xlate="true".
                _element.SetElementValue("Name", value);
                _element.Element("Name").SetAttributeValue("xlate", true);
            }
        }

        public string Text
        {
            get {
                if (_element.Attribute("Text") != null)
                {
                    return _element.Attribute("Text").Value;
                }

                return string.Empty;
            }
            set { _element.SetAttributeValue("Text", value); }
        }

        public string KeyTip
        {
            get {
                if (_element.Attribute("KeyTip") != null)
                {
                    return _element.Attribute("KeyTip").Value;
                }

                return string.Empty;
            }
            set { _element.SetAttributeValue("KeyTip", value); }
        }

        public static RibbonTabSource MakeTabSource()
        {
            // No attributes are written, so every string property reads as empty until it is set.
            return new RibbonTabSource(new XElement("RibbonTabSource"));
        }

        internal override XElement Element
        {
            get { return _element; }
        }
    }
}
