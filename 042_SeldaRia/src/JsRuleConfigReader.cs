/*
 * Holds rule data in memory: JsRuleRoot keeps a list of JsRuleQuery objects, and each query
 * describes a check between a left and a right side. Each query carries per-side flags, sets of
 * IFC type names, id maps keyed by string, byte-array entries keyed by long, and named string
 * parameters. Collections exposed without setters are filled in place, so their instances never
 * change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SeldaRia
{
    public class JsRuleQuery
    {
        #region private fields

        private string m_sysName;
        private string m_name;

        /// <summary>
        /// These public fields are also the backing stores of the IsCheck properties, so either
        /// route changes the same value. All six start true, while the IsOtherObjectsSelected
        /// properties start false.
        /// </summary>
        public bool m_isCheckIfcObjectsLeft = true;
        public bool m_isCheckIfcObjectsRight = true;
        public bool m_isCheckFlatGeometryLeft = true;
        public bool m_isCheckFlatGeometryRight = true;
        public bool m_isCheckOtherObjectsLeft = true;
        public bool m_isCheckOtherObjectsRight = true;

        private HashSet<string> m_objectIfcTypesLeft = new HashSet<string>();
        private HashSet<string> m_objectIfcTypesRight = new HashSet<string>();

        private Dictionary<string, HashSet<int>> m_objectIdsLeft = new Dictionary<string, HashSet<int>>();
        private Dictionary<string, HashSet<int>> m_objectIdsRight = new Dictionary<string, HashSet<int>>();

        /// <summary>
        /// Each entry pairs a byte array with a list of strings under a long key. Both maps are
        /// exposed only through getters and are filled in place.
        /// </summary>
        private Dictionary<long, System.Tuple<byte[], List<string>>> m_otherObjectsLeft = new Dictionary<long, System.Tuple<byte[], List<string>>>();
        private Dictionary<long, System.Tuple<byte[], List<string>>> m_otherObjectsRight = new Dictionary<long, System.Tuple<byte[], List<string>>>();

        private Dictionary<string, double[]> m_otherObjectsCenterLines = new Dictionary<string, double[]>();

        private string m_type;
        private ObservableCollection<JsRuleQueryCheckParameter> m_parameters = new ObservableCollection<JsRuleQueryCheckParameter>();

        #endregion

        #region properties

        public string SysName
        {
            get => m_sysName;
            set
            {
                // The null check and inequality test only skip assigning an equal string. In every
                // case the field ends up equal to value, including null.
                if (m_sysName == null || m_sysName != value)
                {
                    m_sysName = value;
                }
            }
        }

        public string Name
        {
            get => m_name;
            set
            {
                if (m_name == null || m_name != value)
                {
                    m_name = value;
                }
            }
        }

        public bool IsCheckIfcObjectsLeft
        {
            get => m_isCheckIfcObjectsLeft;
            set => m_isCheckIfcObjectsLeft = value;
        }

        public bool IsCheckIfcObjectsRight
        {
            get => m_isCheckIfcObjectsRight;
            set => m_isCheckIfcObjectsRight = value;
        }

        public bool IsCheckFlatGeometryLeft
        {
            get => m_isCheckFlatGeometryLeft;
            set => m_isCheckFlatGeometryLeft = value;
        }

        public bool IsCheckFlatGeometryRight
        {
            get => m_isCheckFlatGeometryRight;
            set => m_isCheckFlatGeometryRight = value;
        }

        public bool IsCheckOtherObjectsLeft
        {
            get => m_isCheckOtherObjectsLeft;
            set => m_isCheckOtherObjectsLeft = value;
        }

        public bool IsCheckOtherObjectsRight
        {
            get => m_isCheckOtherObjectsRight;
            set => m_isCheckOtherObjectsRight = value;
        }

        public bool IsOtherObjectsSelectedLeft { get; set; }

        public bool IsOtherObjectsSelectedRight { get; set; }

        public HashSet<string> ObjectIfcTypesLeft
        {
            get => m_objectIfcTypesLeft;
            set
            {
                // SequenceEqual compares in enumeration order. A set holding the same strings in
                // the same order keeps the existing instance, so later edits to the caller's set
                // are not seen here. Because the field starts non-null, passing null throws
                // ArgumentNullException from SequenceEqual.
                if (m_objectIfcTypesLeft == null || !m_objectIfcTypesLeft.SequenceEqual(value))
                {
                    m_objectIfcTypesLeft = value;
                }
            }
        }

        public HashSet<string> ObjectIfcTypesRight
        {
            get => m_objectIfcTypesRight;
            set
            {
                if (m_objectIfcTypesRight == null || !m_objectIfcTypesRight.SequenceEqual(value))
                {
                    m_objectIfcTypesRight = value;
                }
            }
        }

        /// <summary>
        /// There is no setter, so the dictionary created with the object is the only instance, and
        /// callers edit its entries directly.
        /// </summary>
        public Dictionary<string, HashSet<int>> ObjectIdsLeft
        {
            get => m_objectIdsLeft;
        }

        public Dictionary<string, HashSet<int>> ObjectIdsRight
        {
            get => m_objectIdsRight;
        }

        public Dictionary<long, System.Tuple<byte[], List<string>>> OtherObjectsLeft
        {
            get => m_otherObjectsLeft;
        }

        public Dictionary<long, System.Tuple<byte[], List<string>>> OtherObjectsRight
        {
            get => m_otherObjectsRight;
        }

        public Dictionary<string, double[]> OtherObjectsCenterLines
        {
            get => m_otherObjectsCenterLines;
        }

        public string Type
        {
            get => m_type;
            set
            {
                // Assigns on any difference, including a change between null and a string. An
                // equal value leaves the field as it is.
                if (m_type != value)
                {
                    m_type = value;
                }
            }
        }

        /// <summary>
        /// Subscribers to CollectionChanged see parameters being added or removed, but the
        /// collection instance itself cannot be replaced.
        /// </summary>
        public ObservableCollection<JsRuleQueryCheckParameter> Parameters
        {
            get => m_parameters;
        }

        #endregion
    }

    public class JsRuleQueryCheckParameter
    {
        #region private fields

        private string m_name;
        private string m_value;
        private string m_dataType;

        #endregion

        #region properties

        /// <summary>
        /// Name and DataType are fixed by the constructor. Only Value can change, and it stays null
        /// until it is first set.
        /// </summary>
        public string Name
        {
            get => m_name;
        }

        public string Value
        {
            get => m_value;
            set
            {
                if (m_value != value)
                {
                    m_value = value;
                }
            }
        }

        public string DataType
        {
            get => m_dataType;
        }

        #endregion

        public JsRuleQueryCheckParameter(string name, string dataType)
        {
            m_name = name;
            m_dataType = dataType;
        }
    }

    public class JsRuleRoot
    {
        #region private fields

        private List<JsRuleQuery> m_rules = new List<JsRuleQuery>();

        #endregion

        #region properties

        public List<JsRuleQuery> rules
        {
            get => m_rules;
            set
            {
                // JsRuleQuery does not override Equals, so SequenceEqual compares rules by
                // reference and in order. For example, with current list [a, b], a new list [a, b]
                // leaves the current list in place, while [b, a] replaces it.
                if (m_rules == null || !m_rules.SequenceEqual(value))
                {
                    m_rules = value;
                }
            }
        }

        #endregion
    }
}
