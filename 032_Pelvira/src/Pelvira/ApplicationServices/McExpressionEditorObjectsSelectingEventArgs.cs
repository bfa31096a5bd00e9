using Pelvira.Runtime;
using System;
using System.Collections.Generic;

namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Параметры описывающие событие, возникающее при активации индикации УСЛОВНЫХ ВЫРАЖЕНИЙ элементов УСЛОВНЫХ РАЗМЕРОВ и изменения одной или нескольких ссылок на базовые объекты в УСЛОВНОМ ВЫРАЖЕНИИ элемента УСЛОВНЫХ РАЗМЕРОВ.
    /// </summary>
    public class McExpressionEditorObjectsSelectingEventArgs : System.EventArgs
    {
        /// <summary>
        /// Null both here and in the constructor. It stays null until a handler assigns ObjectIds,
        /// so readers must check for null.
        /// </summary>
        private IEnumerable<McObjectId> m_objectIds = null;
		/// <summary>
		/// Конструктор объекта.
		/// </summary>
		public McExpressionEditorObjectsSelectingEventArgs()
		{ m_objectIds = null; }
        /// <summary>
        /// Объекты, отобранные пользователем.
        /// </summary>
        public IEnumerable<McObjectId> ObjectIds { get { return m_objectIds; } set { m_objectIds = value; } }
    }
}
