/*
 * Holds the per-item data kept alongside a list view item: its owning ListViewItem, image and
 * group indices, a set of sub items deduplicated by name, and an arbitrary tag. ExpandState stores
 * an expanded flag as an "expand" attribute on the tag, but only when the tag is an XmlElement.
 */
using System;
using System.Collections.Generic;

namespace Pelvira.WinForms.Controls
{
    class ItemInfo
    {
        public System.Windows.Forms.ListViewItem Parent;
        public int ImageIndex;
        public int GroupIndex;
        public HashSet<SubItem> SubItems;
        public object xTag;

        private String saExpand = "expand";

        public string _groupName;

        /// <summary>
        /// Null whenever the tag is not an XmlElement, which makes ExpandState read false and
        /// ignore writes.
        /// </summary>
        public System.Xml.XmlElement xElement => xTag as System.Xml.XmlElement;

        public bool ExpandState
        {
            get
            {
                int expandValue = 0;
                var el = xElement;
                if (el != null && el.HasAttribute(saExpand))
                {
                    expandValue = Convert.ToInt16(el.Attributes[saExpand].Value);
                }
                if (expandValue == 1) return true;
                return false;
            }
            set
            {
                var el = xElement;
                if (el != null)
                {
                    if (value)
                    {
                        el.SetAttribute(saExpand, "1");
                    }
                    else
                        el.SetAttribute(saExpand, "0");
                }
            }
        }
    }
}
