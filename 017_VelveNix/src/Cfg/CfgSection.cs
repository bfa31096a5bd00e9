/*
 * Builds a named tree of configuration sections, each holding child sections and a
 * PropertyCollection. Only the downward links (children and properties) are data members; the
 * parent link and the file stay out of serialization. Child lookups by name ignore case and return
 * the first match. The creating lookup attaches each new child to this section, so the child finds
 * its file through the parent chain.
 */
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;

namespace VelveNix.Cfg
{
    [DataContract]
    public class CfgSection : IEnumerable<CfgSection>
    {
        /// <summary>
        /// Back reference to the owning section, kept out of the data contract so the serialized
        /// output holds only the downward tree.
        /// </summary>
        [IgnoreDataMember]
        private CfgSection _parent;
        [DataMember]
        private readonly List<CfgSection> _children;
        [DataMember]
        private readonly PropertyCollection _properties;

        [IgnoreDataMember]
        private Models.ConfigurationFile _file;

        public CfgSection(string name)
            : this(name, null)
        {
        }

        public CfgSection(string name, Models.ConfigurationFile file)
        {
            Name = name;
            _file = file;
            _children = new List<CfgSection>();
            _properties = new PropertyCollection();
        }

        [DataMember]
        public string Name { get; private set; }

        [IgnoreDataMember]
        public CfgSection Parent
        {
            get { return _parent; }
            set
            {
                if (_parent != value)
                    _parent = value;
            }
        }

        [IgnoreDataMember]
        public Models.ConfigurationFile File
        {
            // Walks up the parents until one has a file set. For example, a child made by the
            // creating indexer has no file of its own, so it reports its root's file, or null if
            // no ancestor has one.
            get
            {
                CfgSection section = this;
                while (section._file is null && section.Parent is not null)
                {
                    section = section.Parent;
                }

                return section._file;
            }
        }

        [DataMember]
        public List<CfgSection> Children
        {
            get { return _children; }
        }

        public PropertyCollection Properties
        {
            get { return _properties; }
        }

        [IgnoreDataMember]
        public CfgSection this[string key]
        {
            get
            {
                return Children
                    .FirstOrDefault(x => string.Equals(x.Name, key, StringComparison.OrdinalIgnoreCase));
            }
        }

        [IgnoreDataMember]
        public CfgSection this[string key, bool createIfNeeded]
        {
            get
            {
                var child = Children
                    .FirstOrDefault(x => string.Equals(x.Name, key, StringComparison.OrdinalIgnoreCase));

                // A missing child with createIfNeeded false gives null, and when names repeat only
                // the first match counts.
                if (child is null && createIfNeeded)
                {
                    child = new CfgSection(key)
                    {
                        Parent = this
                    };
                    Children.Add(child);
                }
                return child;
            }
        }

        /// <summary>
        /// Yields only the direct children, not deeper descendants.
        /// </summary>
        public IEnumerator<CfgSection> GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
