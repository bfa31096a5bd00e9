/*
 * Holds the object types and the conditions of one filter as observable collections. Both are
 * get-only and created empty.
 */
using System.Collections.ObjectModel;

namespace DalmeDex.CheckIM
{
    public class Filter
    {
        public ObservableCollection<FilterObjectType> ObjectTypes => m_objectTypes;

        /// <summary>
        /// Under the ShouldSerialize naming pattern, returning false keeps ObjectTypes out of
        /// serialized output while FilterConditions is still written.
        /// </summary>
        public bool ShouldSerializeObjectTypes()
        {
            return false;
        }

        public ObservableCollection<FilterCondition> FilterConditions => m_filterConditions;


        private ObservableCollection<FilterObjectType> m_objectTypes = new ObservableCollection<FilterObjectType>();
        private ObservableCollection<FilterCondition> m_filterConditions = new ObservableCollection<FilterCondition>();
    }
}
