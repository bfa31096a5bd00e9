using Pelvira.Runtime;
using System;
using System.Collections.Generic;

namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Параметры описывающие событие, возникающее при активации индикации УСЛОВНЫХ ВЫРАЖЕНИЙ элементов УСЛОВНЫХ РАЗМЕРОВ и изменения объекта, указанного в ссылке на базовый объекта в УСЛОВНОМ ВЫРАЖЕНИИ элемента УСЛОВНЫХ РАЗМЕРОВ.
    /// </summary>
    public class McExpressionEditorPropertiesSelectingEventArgs : System.EventArgs
    {
        /// <summary>
        /// Fixed at construction because ObjectId has no setter.
        /// </summary>
        private McObjectId m_objectId;
        /// <summary>
        /// Starts null and is filled only through the Properties setter, so a reader gets null when
        /// no handler supplied values.
        /// </summary>
        private Dictionary<string, Object> m_properties;
        /// <summary>
        /// Конструктор объекта.
        /// </summary>
        /// <param name="objectId">Идентификатор объекта, указанного в ссылке на базовый объект.</param>
		public McExpressionEditorPropertiesSelectingEventArgs(McObjectId objectId)
        { m_objectId = objectId; m_properties=null; }
        /// <summary>
        /// Идентификатор объекта, указанного в ссылке на базовый объект.
        /// </summary>
        public McObjectId ObjectId { get { return m_objectId; } }
        /// <summary>
        /// Словарь-массив свойств (название, значение).
        /// </summary>
        public Dictionary<string, Object> Properties { get { return m_properties; } set { m_properties=value; } }
    }
}
