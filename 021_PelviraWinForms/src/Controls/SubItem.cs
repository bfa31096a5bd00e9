/*
 * Identifies a sub item by name alone: Equals and GetHashCode both use name, so a HashSet keeps
 * one entry per name and xElement plays no part.
 */
using System;

namespace Pelvira.WinForms.Controls
{
    class SubItem
    {
        public String name;
        public object xElement;
        public override bool Equals(object obj)
        {
                var ex = obj as SubItem;
                return ex != null && ex.name == this.name;
        }

        public override int GetHashCode()
        {
            return this.name.GetHashCode();
        }
    }
}
