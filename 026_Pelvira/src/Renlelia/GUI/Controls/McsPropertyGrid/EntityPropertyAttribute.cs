using System;

namespace Renlelia.GUI.Controls.McsPropertyGrid
{
    /// <summary>
    /// Атрибут для определения типа данных, хранящийся в свойстве объекта
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class EntityPropertyAttribute : Attribute//Subset of the entity properties that contains different info about entity
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor and never changed.
        /// </summary>
        private EntityProperties m_PropType;

        #endregion

        #region Constructor

        /// <param name="propType">Тип данных, хранящийся в свойстве</param>
        public EntityPropertyAttribute(EntityProperties propType)
        {
            m_PropType = propType;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Возвращает тип данных, хранящийся в свойстве
        /// </summary>
        /// <returns>Тип данных</returns>
        public virtual EntityProperties GetEntityPropertyType()
        {
            return m_PropType;
        }

        #endregion
    }
}
