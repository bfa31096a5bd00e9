using Pelvira.Runtime;
using System;
using System.Collections.Generic;

namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Параметры описывающие событие, возникающее при активации индикации УСЛОВНЫХ ВЫРАЖЕНИЙ элементов УСЛОВНЫХ РАЗМЕРОВ и необходимости проверки корректности введенного УСЛОВНОГО ВЫРАЖЕНИЯ элемента УСЛОВНЫХ РАЗМЕРОВ.
    /// </summary>
    public class McExpressionEditorExpressionValidatingEventArgs : System.EventArgs
    {
        /// <summary>
        /// Stored as passed, including null.
        /// </summary>
        private string m_expression;
        private Dictionary<string, McObjectId> m_attachedObjects;
        private string m_message;

        /// <summary>
		/// Конструктор объекта.
        /// </summary>
        /// <param name="expression">Условное выражение, для которого необходимо проверить корректность.</param>
        /// <param name="attachedObjects">Объекты, связанные с условным выражением.</param>
        public McExpressionEditorExpressionValidatingEventArgs(string expression, Dictionary<string, McObjectId> attachedObjects)
        {
            m_expression = expression;
            // A null argument becomes an empty dictionary, so AttachedObjects is never null. A
            // non-null dictionary from the caller is kept by reference.
            m_attachedObjects = (attachedObjects != null) ? attachedObjects : new Dictionary<string, McObjectId>();
            // Starts null; only assigning Message changes it.
            m_message = null;
        }
        /// <summary>
        /// Условное выражение, для которого необходимо проверить корректность.
        /// </summary>
        public string Expression { get { return m_expression; } }
        /// <summary>
        /// Объекты, связанные с условным выражением.
        /// </summary>
        public Dictionary<string, McObjectId> AttachedObjects { get { return m_attachedObjects; } }
        /// <summary>
        /// Сообщение об ошибке.
        /// </summary>
        public string Message { get { return m_message; } set { m_message = value; } }
    }
}
