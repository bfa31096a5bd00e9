/*
 * Holds two database object IDs that are fixed when the internal constructor runs. The entity ID
 * is public and the action body ID is visible only inside this assembly. No member assigns either
 * field afterwards, so both values stay constant for the object's lifetime.
 */
using System;
using Teigha.Runtime;


namespace Teigha.DatabaseServices
{
    public  class AssocArray
    {
        private ObjectId m_EntityId;
        private ObjectId m_ActionBodyId;

        internal ObjectId ActionBodyId
        {
            get
            {
                return m_ActionBodyId;
            }
        }

        /// <summary>
        /// Only code in this assembly can create instances, and it must supply both IDs.
        /// </summary>
        internal AssocArray(ObjectId entity, ObjectId actionBody)
        {
            m_EntityId = entity;
            m_ActionBodyId = actionBody;
        }

        public ObjectId EntityId
        {
            get
            {
                return m_EntityId;
            }
        }

        public void ReplaceItems(ItemLocator[] indices, ObjectIdCollection substEntities, VertexRef basePoint)
        {
            using (substEntities)
            {
                using (basePoint)
                {
                    throw new Teigha.Runtime.Exception(ErrorStatus.NotImplementedYet);
                }
            }
        }
    }
}
