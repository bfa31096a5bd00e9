/*
 * Wraps one node of an IFC file with what the tree view needs: property values, parent and child
 * links, display name, icon, visibility and check state. PropertiesValues maps a grouping int from
 * GdGlobals to an index into DocRep.GroupingValues, and GetIfcNodeRepPropertyValue follows both
 * steps to get the text. The constructor uses that lookup to pick the icon and build the display
 * name, so the DocRep and property map must be stored before that code runs. Most setters keep the
 * current value or list when the new one is equal.
 */
using Pelvira.BimAccess;
using DalmeDex.IFC.GD;
using DalmeDex.IFC.TreeViewClasses;
using System.Collections.Generic;
using System.Linq;

namespace DalmeDex.IFC.IfcStructureClasses
{
	public class IfcNodeRep
	{
		private Pelvira.BimAccess.McNetIfcNode m_node = null;
		private int m_nodeIndex = -1;
		private Dictionary<int, int> m_propertiesValues = new Dictionary<int, int>();
		private int m_parentIndex = -1;
		private List<IfcNodeRep> m_children = new List<IfcNodeRep>();
		private List<IfcNodeRep> m_allChildren = new List<IfcNodeRep>();
		private bool m_isProjectNode = false;
		private CustomTypeDescriptor m_customTypeDescriptor = null;
		private DocRep m_docRep = null;
		private int m_ifcFileRepKey = -1;
		private TviRepCommon m_tviRep = null;
		private string m_name = null;
		private bool m_isGreyItalic = false;
		private System.Windows.Media.ImageSource m_imageSource = null;
		private bool m_visibility = false;
		/// <summary>
		/// Nullable, so a null state can be held besides true and false; it starts equal to the
		/// visibility flag.
		/// </summary>
		private bool? m_checkBoxState = false;
		private bool m_erased = false;

		public IfcNodeRep(DocRep docRep, Pelvira.BimAccess.McNetIfcNode node, int nodeIndex, Dictionary<int, int> propertiesValues, int ifcFileRepKey, bool visibility, CustomTypeDescriptor customTypeDescriptor)
		{
			m_docRep = docRep;
			m_node = node;
			m_nodeIndex = nodeIndex;
			m_propertiesValues = propertiesValues;
			m_ifcFileRepKey = ifcFileRepKey;
			m_visibility = visibility;
			m_checkBoxState = visibility;
			m_customTypeDescriptor = customTypeDescriptor;

			int propertyValueIndex;
			// RegularGroupingTypeIndices["ifctype"] is 5, so this reads the value index under key
			// 5. A node without that key gets no icon and is not a project node.
			if (m_propertiesValues.TryGetValue((int)GdGlobals.RegularGroupingTypeIndices["ifctype"], out propertyValueIndex))
			{
				// A node counts as the project node when its ifctype value index is 1.
				m_isProjectNode = propertyValueIndex == 1;

				if (m_docRep != null)
				{
					int propertyObjectTypeIndex = m_propertiesValues[(int)GdGlobals.RegularGroupingTypeIndices["ifctype"]];
					// GroupingValuesIfcCommonTypes turns the type's value index into an
					// IfcCommonType, which picks the image. A type it does not list falls back to
					// the None image below.
					if (m_docRep.GroupingValuesIfcCommonTypes.ContainsKey(propertyObjectTypeIndex))
					{
						Pelvira.BimAccess.IfcCommonType ifcCommonType = m_docRep.GroupingValuesIfcCommonTypes[propertyObjectTypeIndex];
						m_imageSource = Globals.IfcNodeImages[ifcCommonType];
					}
				}

				if (m_imageSource == null)
				{
					m_imageSource = Globals.IfcNodeImages[Pelvira.BimAccess.IfcCommonType.None];
				}
			}

			string name = string.Empty;
			string nodeName = m_node.Name;
			string longName = GetIfcNodeRepPropertyValue((int)GdGlobals.RegularGroupingTypeIndices["longname"]);
			string ifcType = GetIfcNodeRepPropertyValue((int)GdGlobals.RegularGroupingTypeIndices["ifctype"]);
			string ifcId = GetIfcNodeRepPropertyValue((int)GdGlobals.RegularGroupingTypeIndices["ifcid"]);

			// For example, name "W1" with long name "Outer" gives "W1 - Outer"; if only one of the
			// two is present, that one is used alone.
			if (!string.IsNullOrEmpty(nodeName) && !string.IsNullOrEmpty(longName))
			{
				name = string.Format("{0} - {1}", nodeName, longName);
			}
			else if (!string.IsNullOrEmpty(nodeName) && string.IsNullOrEmpty(longName))
			{
				name = nodeName;
			}
			else if (string.IsNullOrEmpty(nodeName) && !string.IsNullOrEmpty(longName))
			{
				name = longName;
			}
			else if (string.IsNullOrEmpty(nodeName) && string.IsNullOrEmpty(longName))
			{
				// With neither name, the IFC type and id are used. For example, type "IfcWall"
				// with id "42" gives "IfcWall (#42)", and the node is marked grey italic. If all
				// four are empty, the name stays empty but is still marked grey italic.
				if (!string.IsNullOrEmpty(ifcType) && !string.IsNullOrEmpty(ifcId))
				{
					name = string.Format("{0} (#{1})", ifcType, ifcId);
				}
				else if (!string.IsNullOrEmpty(ifcType) && string.IsNullOrEmpty(ifcId))
				{
					name = ifcType;
				}
				else if (string.IsNullOrEmpty(ifcType) && !string.IsNullOrEmpty(ifcId))
				{
					name = string.Format("#{0}", ifcId);
				}

				m_isGreyItalic = true;
			}

			m_name = name;
		}

		public Pelvira.BimAccess.McNetIfcNode Node
		{
			get { return m_node; }
		}

		public int NodeIndex
		{
			get { return m_nodeIndex; }
		}

		public Dictionary<int, int> PropertiesValues
		{
			get { return m_propertiesValues; }
			set
			{
				if (m_propertiesValues == null || !m_propertiesValues.SequenceEqual(value))
				{
					m_propertiesValues = value;
				}
			}
		}

		public int ParentIndex
		{
			get { return m_parentIndex; }
			set
			{
				// -1 means no parent, and any value below -1 is ignored.
				if (value >= -1 && m_parentIndex != value)
				{
					m_parentIndex = value;
				}
			}
		}

		public List<IfcNodeRep> Children
		{
			get { return m_children; }
			set
			{
				// An equal list keeps the existing instance, so later edits to the passed list are
				// not seen here; AllChildren behaves the same way.
				if (!m_children.SequenceEqual(value))
				{
					m_children = value;
				}
			}
		}

		public List<IfcNodeRep> AllChildren
		{
			get { return m_allChildren; }
			set
			{
				if (!m_allChildren.SequenceEqual(value))
				{
					m_allChildren = value;
				}
			}
		}

		public bool IsProjectNode
		{
			get { return m_isProjectNode; }
		}

		public CustomTypeDescriptor CustomTypeDescriptor
		{
			get { return m_customTypeDescriptor; }
			set { m_customTypeDescriptor = value; }
		}

		public DocRep DocRep
		{
			get { return m_docRep; }
		}

		public int IfcFileRepKey
		{
			get { return m_ifcFileRepKey; }
		}

		public TviRepCommon TviRep
		{
			get { return m_tviRep; }
			set
			{
				if (m_tviRep == null || !m_tviRep.Equals(value))
				{
					m_tviRep = value;
				}
			}
		}

		public string Name
		{
			get { return m_name; }
			set
			{
				if (m_name == null || m_name != value)
				{
					m_name = value;
				}
			}
		}

		public bool IsGreyItalic
		{
			get { return m_isGreyItalic; }
		}

		public System.Windows.Media.ImageSource ImageSource
		{
			get { return m_imageSource; }
		}

		public bool Visibility
		{
			get { return m_visibility; }
			set { m_visibility = value; }
		}

		public bool? CheckBoxState
		{
			get { return m_checkBoxState; }
			set
			{
				if (m_checkBoxState != value)
				{
					m_checkBoxState = value;
				}
			}
		}

		public bool Erased
		{
			get { return m_erased; }
			set
			{
				if (m_erased != value)
				{
					m_erased = value;
				}
			}
		}

		/// <summary>
		/// Two-step lookup: first the node's value index for the property, then the string stored
		/// under that index in DocRep.GroupingValues. Returns an empty string when the DocRep is
		/// missing or either step finds nothing.
		/// </summary>
		public string GetIfcNodeRepPropertyValue(int propertyIndex)
		{
			string result = string.Empty;
			if (m_docRep != null && PropertiesValues.ContainsKey(propertyIndex))
			{
				int valueIndex = PropertiesValues[propertyIndex];
				if (m_docRep.GroupingValues.ContainsKey(propertyIndex) && m_docRep.GroupingValues[propertyIndex].ContainsKey(valueIndex))
				{
					result = m_docRep.GroupingValues[propertyIndex][valueIndex];
				}
			}

			return result;
		}
	}
}
