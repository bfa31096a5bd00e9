/*
 * Keeps a named, ordered list of strings and turns it into RTF-style group text and back through
 * the Pelvira.Text.RTF types. ToString(true) writes that group text, and Parse reads the same
 * layout back into a new instance.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Text;

namespace Renlelia.Types
{
    public sealed class SortSet
    {
        private List<string> items;
        private string name;

        /// <summary>
        /// Returns the list itself, so changes made by callers change this set.
        /// </summary>
        public List<string> Items
        {
            get { return items; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public SortSet()
        {
            items = new List<string>();
            name = "Unnamed";
        }
        public SortSet(string name)
        {
            items = new List<string>();
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
        public string ToString(bool stringify)
        {
            if (!stringify)
                return name;
            else
            {
                StringBuilder sb = new StringBuilder();
                // With name "A" and two items, the result has the form {\sortset A{…}{…}}, one
                // braced group per item, in list order.
                sb.Append(@"{\sortset ");
                sb.Append(name);
                for (int i = 0; i < items.Count; i++)
                {
                    sb.Append("{");
                    sb.Append(new Pelvira.Text.RTF.Plain(items[i]).ToString(true));
                    sb.Append("}");
                }
                sb.Append("}");
                return sb.ToString();
            }
        }

        public static SortSet Parse(string sset)
        {
            Pelvira.Text.RTF.Node tmp = Pelvira.Text.RTF.Node.Parse(sset, 0, false, false);

            // Only the first fragment is checked, and it must be the sortset tag, or
            // ArgumentException is thrown.
            if (!(tmp.Fragments[0] is Pelvira.Text.RTF.Tag) || (tmp.Fragments[0] as Pelvira.Text.RTF.Tag).Name != "sortset")
                throw new ArgumentException("sset is not valid sort set.");

            SortSet result = new SortSet();

            // Each Plain fragment overwrites the name, so the last one wins, and the name stays
            // "Unnamed" if there is none. Each nested Node adds its PlainText as an item.
            for (int i = 0; i < tmp.Fragments.Count; i++)
            {
                if (tmp.Fragments[i] is Pelvira.Text.RTF.Plain)
                    result.name = (tmp.Fragments[i] as Pelvira.Text.RTF.Plain).Text;
                else if(tmp.Fragments[i] is Pelvira.Text.RTF.Node)
                    result.items.Add((tmp.Fragments[i] as Pelvira.Text.RTF.Node).PlainText);
            }
            return result;
        }
    }
}
