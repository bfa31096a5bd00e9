/*
 * Describes one level of a property grouping: a property index, a value index, the IfcNodeRep list
 * it holds, and nested templates for deeper levels.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalmeDex.IfcWpf.GD
{
    /// <summary>
    /// инкапсулирует шаблон группировки свойств
    /// </summary>
    public class GroupTemplate
    {
        public int PropertyIndex => m_propertyIndex;
        public int ValueIndex => m_valueIndex;
        public List<GroupTemplate> NestedGroupTemplates 
        {
            get => m_nestedGroupTemplates;
            set
            {
                // Replaced only when SequenceEqual finds a difference, using reference identity,
                // since GroupTemplate defines no Equals. A null value throws ArgumentNullException
                // unless the current list is null.
                if (
                    m_nestedGroupTemplates == null ||
                    !m_nestedGroupTemplates.SequenceEqual(value)
                   )
                {
                    m_nestedGroupTemplates = value;
                }
            }
        }
        public List<IfcNodeRep> IfcNodeReps => m_ifcNodeReps;

        private int m_propertyIndex = -1;
        private int m_valueIndex = -1;
        private List<GroupTemplate> m_nestedGroupTemplates = new List<GroupTemplate>();
        private List<IfcNodeRep> m_ifcNodeReps = new List<IfcNodeRep>();

        /// <summary>
        /// создает экземпляр GroupTemplate с заданными значениями полей
        /// </summary>
        public GroupTemplate(int propertyIndex, int valueIndex, List<IfcNodeRep> ifcNodeReps)
        {
            m_propertyIndex = propertyIndex;
            m_valueIndex = valueIndex;
            // Keeps the caller's list itself, so later changes to that list show through
            // IfcNodeReps.
            m_ifcNodeReps = ifcNodeReps;
        }
    }
}
