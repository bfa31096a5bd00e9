/*
 * Treats an ordered list of CfgSection copies as one logical section, where the first copy
 * supplies the name and later copies override earlier ones. Each getter reads from the last copy
 * holding the key, and each setter writes into that copy or, for a new key, into the last copy.
 * The structural methods move sections under the copies' parents or children, treating the
 * children of all copies as one concatenated list for indexing.
 */
using VelveNix.Cfg;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelveNix.Models
{
    class SectionContainer
    {
        private readonly List<CfgSection> _sections;

        public SectionContainer(List<CfgSection> sections)
        {
            _sections = sections;
        }

        public List<CfgSection> Sections
        {
            get { return _sections; }
        }

        public string GetName()
        {
            // first section is the main section
            // all other are only copies as there
            // can be multiple copies of a file
            return _sections.First().Name;
        }

        /// <summary>
        /// Returns an empty string when no copy has the key; e.g. copies [A{x=1}, B{x=2}] give "2",
        /// and [A{}, B{}] give empty.
        /// </summary>
        public string GetString(string key)
        {
            // the last section contains the resolved value
            CfgSection section = _sections.LastOrDefault(x => x.Properties.ContainsKey(key));
            if (section == null)
            {
                return string.Empty;
            }

            return section.Properties[key];
        }

        public void SetString(string key, string value)
        {
            // the last section contains the resolved value
            CfgSection section = _sections.LastOrDefault(x => x.Properties.ContainsKey(key));
            if (section == null)
            {
                // if it doesn't exist, add it at the last section
                section = _sections.LastOrDefault();
            }

            // Only reached with an empty section list, in which case the write is silently
            // dropped.
            if (section == null) return;

            if (section.Properties.ContainsKey(key))
            {
                section.Properties[key] = value;
            }
            else if (!string.IsNullOrEmpty(value))
            {
                // The type tags passed here and in SetInt and SetBool differ per setter and are
                // stored with the new property.
                section.Properties.Add(key, value, "s", section);
            }
        }

        public int GetInt(string key)
        {
            // the last section contains the resolved value
            CfgSection section = _sections.LastOrDefault(x => x.Properties.ContainsKey(key));
            if (section == null)
            {
                return 0;
            }

            // int.Parse throws FormatException for a non-numeric stored value; only a missing key
            // yields 0.
            return int.Parse(section.Properties[key]);
        }

        public void SetInt(string key, int value)
        {
            // the last section contains the resolved value
            CfgSection section = _sections.LastOrDefault(x => x.Properties.ContainsKey(key));
            if (section == null)
            {
                // if it doesn't exist, add it at the last section
                section = _sections.LastOrDefault();
            }

            if (section == null) return;

            if (section.Properties.ContainsKey(key))
            {
                section.Properties[key] = value.ToString();
            }
            else
            {
                section.Properties.Add(key, value.ToString(), "i", section);
            }
        }

        public bool GetBool(string key)
        {
            // the last section contains the resolved value
            CfgSection section = _sections.LastOrDefault(x => x.Properties.ContainsKey(key));
            // Only the exact text "1" counts as true; "0", "true" or a missing key all give false.
            return section != null && section.Properties.ContainsKey(key) && section.Properties[key] == "1";
        }

        public void SetBool(string key, bool value)
        {
            // the last section contains the resolved value
            CfgSection section = _sections.LastOrDefault(x => x.Properties.ContainsKey(key));
            if (section == null)
            {
                // if it doesn't exist, add it to the last section
                section = _sections.LastOrDefault();
            }

            if (section == null) return;

            string boolValue = value ? "1" : "0";

            if (section.Properties.ContainsKey(key))
            {
                section.Properties[key] = boolValue;
            }
            else
            {
                section.Properties.Add(key, boolValue, "f", section);
            }
        }

        public void RemoveFromParents()
        {
            foreach (var section in _sections)
            {
                // Each copy must have a non-null Parent here.
                section.Parent.Children.Remove(section);
                section.Parent = null;
            }
        }

        public void AddToParent(CfgSection section)
        {
            // The new sibling always goes under the first copy's parent, whatever the other
            // copies' parents are.
            CfgSection parent = _sections.First().Parent;
            parent.Children.Add(section);
            section.Parent = parent;
        }

        public void Add(CfgSection section)
        {
            // Picks the last copy that already has children, else the last copy; e.g. copies A(0),
            // B(2), C(0) add to B.
            CfgSection c = _sections.LastOrDefault(x => x.Children.Any()) ?? _sections.Last();
            c.Children.Add(section);
            section.Parent = c;
        }

        public void InsertIntoParent(int index, CfgSection section)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            // Same walk as Insert but over each copy's parent's children, so copies sharing one
            // parent count its children once per copy.
            int intIndex = index;
            foreach (var item in Sections)
            {
                if (intIndex < item.Parent.Children.Count)
                {
                    item.Parent.Children.Insert(intIndex, section);
                    section.Parent = item.Parent;
                    return;
                }

                intIndex -= item.Parent.Children.Count;
            }

            throw new ArgumentOutOfRangeException(nameof(index));
        }

        public void Insert(int index, CfgSection section)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            // Index counts across all copies' children in order; e.g. copies with 3 and 2 children
            // map index 4 to position 1 of the second copy. An index equal to the total, here 5,
            // falls through and throws, so this cannot append.
            int intIndex = index;
            foreach (var item in Sections)
            {
                if (intIndex < item.Children.Count)
                {
                    item.Children.Insert(intIndex, section);
                    section.Parent = item;
                    return;
                }

                intIndex -= item.Children.Count;
            }

            throw new ArgumentOutOfRangeException(nameof(index));
        }

        public CfgSection FirstSection()
        {
            return _sections.FirstOrDefault();
        }

        public void InsertSection(int index, CfgSection section)
        {
            // Changes the copy order itself, so it can change which copy gives the name and which
            // one wins when reading.
            _sections.Insert(index, section);
        }
    }
}
