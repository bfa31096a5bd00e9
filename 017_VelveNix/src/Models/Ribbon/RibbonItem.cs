/*
 * Base for the ribbon wrappers, exposing the XML element each one edits.
 */
namespace VelveNix.Models.Ribbon
{
    using System.Xml.Linq;

    internal abstract class RibbonItem : CustomizationElement
    {
        internal virtual XElement Element { get; set; }
    }
}
