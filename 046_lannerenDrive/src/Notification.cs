using System;

namespace lanneren.Drive
{
    /// <summary>
    /// Содержит информацию для системного уведомления.
    /// </summary>
    public class Notification
    {
        /// <summary>
        /// Идентификатор уведомления.
        /// </summary>
        public int Id { get; private set; }
        /// <summary>
        /// Тип уведомления.
        /// </summary>
        public NotificationType Type { get; private set; }
        /// <summary>
        /// Уровень лога.
        /// </summary>
        public NotificationLogLevel LogLevel { get; private set; }
        /// <summary>
        /// Сервер.
        /// </summary>
        public string Server { get; private set; }
        /// <summary>
        /// Заголовок уведомления.
        /// </summary>
        public string Header { get; private set; }
        /// <summary>
        /// Сообщение.
        /// </summary>
        public string Message { get; private set; }
        /// <summary>
        /// Дата и время отправки уведомления.
        /// </summary>
        public DateTime DateTime { get; private set; }
        /// <summary>
        /// Внутренний объект. Как правило это файл или папка.
        /// </summary>
        public object InternalObject { get; private set; }
        /// <summary>
        /// Идентификатор проекта.
        /// </summary>
        public string ProjectGuid { get; private set; }
        /// <summary>
        /// Признак "Прочитано".
        /// </summary>
        public bool Read { get; set; }
        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="id">Идентификатор уведомления.</param>
        /// <param name="type">Тип уведомления.</param>
        /// <param name="logLevel">Уровень лога.</param>
        /// <param name="header">Заголовок уведомления.</param>
        /// <param name="message">Сообщение.</param>
        /// <param name="server">Сервер.</param>
        /// <param name="projectGuid">Идентификатор проекта.</param>
        /// <param name="internalObject">Внутренний объект. Как правило это файл или папка.</param>
        public Notification(int id, NotificationType type, NotificationLogLevel logLevel, string header, string message, string server, string projectGuid, object internalObject = null) =>
          (Id, DateTime, Type, LogLevel, Header, Message, InternalObject, Server, ProjectGuid) = (id, DateTime.Now, type, logLevel, header, message, internalObject, server, projectGuid);


    }
}
