/*
 * Keeps a section's properties in a list keyed by name without regard to case, and every lookup
 * scans the list from the start. Adding a name that is already present updates that entry's type
 * and value in place instead of appending. The first entry's name and any ParentSection stay as
 * they were.
 */
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;

namespace VelveNix.Cfg
{
    [DataContract]
    public class PropertyCollection : IEnumerable<CfgProperty>
    {
        [DataMember]
        private readonly List<CfgProperty> _properties;

        public PropertyCollection()
        {
            _properties = new List<CfgProperty>();
        }

        [DataMember]
        public List<CfgProperty> Properties
        {
            get { return _properties; }
        }

        [IgnoreDataMember]
        public string this[string key]
        {
            get
            {
                // Reading a missing key returns an empty string rather than throwing, so it can't
                // be told apart from a stored empty value.
                if (ContainsKey(key))
                    return Properties
                        .First(x => string.Equals(x.Name, key, StringComparison.OrdinalIgnoreCase))
                        .Value;
                return string.Empty;
            }
            // Writing a missing key does nothing, so entries must be created with Add.
            set
            {
                if (ContainsKey(key))
                    Properties
                        .First(x => string.Equals(x.Name, key, StringComparison.OrdinalIgnoreCase))
                        .Value = value;
            }
        }

        public IEnumerator<CfgProperty> GetEnumerator()
        {
            return Properties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Example: Add("Port", "80", "int", s) then Add("PORT", "81", "int", s) leaves one entry
        /// named Port with value 81. The section argument is applied only to new entries.
        /// </summary>
        public void Add(string key, string value, string type, CfgSection section)
        {
            if (ContainsKey(key))
            {
                var holder = Properties
                    .First(x => string.Equals(x.Name, key, StringComparison.OrdinalIgnoreCase));
                holder.Type = type;
                holder.Value = value;
            }
            else
            {
                Properties.Add(new CfgProperty(key, value, type)
                {
                    ParentSection = section
                });
            }
        }

        /// <summary>
        /// Unlike the other overload, this keeps whatever ParentSection the given property already
        /// has. When the name exists, the passed object itself is not stored.
        /// </summary>
        public void Add(CfgProperty property)
        {
            if (ContainsKey(property.Name))
            {
                var holder = Properties
                    .First(x => string.Equals(x.Name, property.Name, StringComparison.OrdinalIgnoreCase));
                holder.Type = property.Type;
                holder.Value = property.Value;
            }
            else
            {
                Properties.Add(property);
            }
        }

        /// <summary>
        /// Removes only the first matching entry and ignores a missing key.
        /// </summary>
        public void Remove(string key)
        {
            if (ContainsKey(key))
            {
                var holder = Properties
                    .First(x => string.Equals(x.Name!, key, StringComparison.OrdinalIgnoreCase));

                Properties.Remove(holder);
            }
        }

        public bool ContainsKey(string key)
        {
            return Properties
                .Any(x => string.Equals(x.Name, key, StringComparison.OrdinalIgnoreCase));
        }

        public int Count
        {
            get { return Properties.Count; }
        }
    }
}
