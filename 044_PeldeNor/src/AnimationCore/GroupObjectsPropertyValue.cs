using Pelvira.DatabaseServices.StandardObjects;
using System.Collections.Generic;

namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Holds a group handle, a property and the set of objects whose values for that property
    /// match.
    /// </summary>
    public class GroupObjectsPropertyValue
    {
        public long Handle => m_Handle;
        public PropertyID PropertyID => m_PropertyID;
        public HashSet<long> ObjectHandlesHashset => m_ObjectHandlesHashset;
        // Хэндл группы в которую входят объекты, имеющие одинаковые значения свойств
        private long m_Handle = AnimationApp.AnimationUtils.NonInitializedHandle;
        // Свойства объектов
        private PropertyID m_PropertyID = new PropertyID();
        // Хэш-сет хэндлов объектов, у которых совпадают значения свойств
        private HashSet<long> m_ObjectHandlesHashset = new HashSet<long>();

    }
}
