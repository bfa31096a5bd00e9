using System.Collections.Generic;
using System.ComponentModel;

using Pelvira;
using Pelvira.DatabaseServices;

namespace McConnection
{
    /// <summary>
    /// Контекст алгоритма заимствования.
    /// </summary>
    class McTakerContext
    {
        #region Данные
        /// <summary>
        /// Дескриптор свойства клиента.
        /// </summary>
        internal PropertyDescriptor m_propDescrClient;

        /// <summary>
        /// Таблица объектов с перечеем заимствуемых динамических свойств.
        /// Ключ - идентификатор объекта.
        /// Значение - заимствуемые свойства.
        /// </summary>
        internal Dictionary<McObjectId, List<McDynamicProperty>> m_mapId2TakeSourceProps = new Dictionary<McObjectId, List<McDynamicProperty>>();

        /// <summary>
        /// Таблица объектов с перечеем изменяемых динамических свойств.
        /// Ключ - идентификатор объекта.
        /// Значение - изменяемые свойства.
        /// </summary>
        internal Dictionary<McObjectId, List<McDynamicProperty>> m_mapId2VolatileProps = new Dictionary<McObjectId, List<McDynamicProperty>>();

        /// <summary>
        /// Таблица соответствия системных имен заимствуемых свойств выводимым.
        /// </summary>
        internal Dictionary<string, string> m_mapNamesSys2Dysplay = new Dictionary<string, string>();

        /// <summary>
        /// Динамические свойства с результатом заимствования.
        /// </summary>
        internal List<string> m_listResultSysNames = new List<string>();

        /// <summary>
        /// Список выводимых имен идентификаторам свойств summary.
        /// </summary>
        internal List<string> m_listDysplayNames = new List<string>();
        #endregion
    }
}
