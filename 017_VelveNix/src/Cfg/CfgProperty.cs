using System.Runtime.Serialization;

namespace VelveNix.Cfg
{
    /// <summary>
    /// One "name=<type letter>value" line of a section (type "s" string, "i" integer ...).
    /// </summary>
    [DataContract]
    public class CfgProperty
    {
        public CfgProperty(string name, string value, string type)
        {
            Name = name;
            Value = value;
            Type = type;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string Type { get; set; }

        /// <summary>
        /// The section that holds the property; not serialized, like the parent link of a section.
        /// </summary>
        [IgnoreDataMember]
        public CfgSection ParentSection { get; set; }
    }
}
