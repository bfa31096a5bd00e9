/*
 * Pairs a global id string with an integer id as an immutable value whose equality and hash code
 * both use the two fields, so it can serve as a key in hashed collections.
 */
using System.Collections.Generic;

namespace DalmeDex.CheckIM { 
    public class IfcIdSet
    {
        private string m_globalId;
        private int m_ifcId;

        public string GlobalId { get { return m_globalId; } }
        public int IfcId { get { return m_ifcId; } }

        public IfcIdSet(string globalId, int ifcId)
        {
            m_globalId = globalId;
            m_ifcId = ifcId;
        }

        /// <summary>
        /// Equal only to another IfcIdSet with the same GlobalId, compared ordinally, and the same
        /// IfcId; null or any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool equal = false;
            if (obj is IfcIdSet)
            {
                var idSet = (IfcIdSet)obj;
                equal = m_globalId == idSet.m_globalId && m_ifcId == idSet.m_ifcId;
            }

            return equal;
        }

        /// <summary>
        /// Combines the same two fields that Equals compares, so equal pairs always get equal
        /// hashes; a null GlobalId contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1302249955;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(m_globalId);
            return hashCode * -1521134295 + m_ifcId.GetHashCode();
        }
    }
}
