/*
 * Describes one level of a grouping tree: the property index and value index that define the
 * group, the IfcNodeRep objects in it, and the templates nested below it. Both indices are -1
 * until the constructor sets them.
 */
using System.Collections.Generic;
using System.Linq;
using DalmeDex.IFC.IfcStructureClasses;

namespace DalmeDex.IFC.GD
{
	public class GroupTemplate
	{
		private int m_propertyIndex = -1;
		private int m_valueIndex = -1;
		private List<GroupTemplate> m_nestedGroupTemplates = new List<GroupTemplate>();
		private List<IfcNodeRep> m_ifcNodeReps = new List<IfcNodeRep>();

		public GroupTemplate(int propertyIndex, int valueIndex, List<IfcNodeRep> ifcNodeReps)
		{
			m_propertyIndex = propertyIndex;
			m_valueIndex = valueIndex;
			// The caller's list is kept by reference, not copied.
			m_ifcNodeReps = ifcNodeReps;
		}

		public int PropertyIndex
		{
			get { return m_propertyIndex; }
		}

		public int ValueIndex
		{
			get { return m_valueIndex; }
		}

		public List<GroupTemplate> NestedGroupTemplates
		{
			get { return m_nestedGroupTemplates; }
			set
			{
				// If the new list has the same elements in the same order, the current instance is
				// kept.
				if (m_nestedGroupTemplates == null || !m_nestedGroupTemplates.SequenceEqual(value))
				{
					m_nestedGroupTemplates = value;
				}
			}
		}

		public List<IfcNodeRep> IfcNodeReps
		{
			get { return m_ifcNodeReps; }
		}
	}
}
