namespace lanneren.Drive
{
    /// <summary>
    /// Содержит информацию для текстового сообщения.
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Источник сообщения.
        /// </summary>
        public string Source { get; private set; }
        /// <summary>
        /// Текст сообщения.
        /// </summary>
        public string Text { get; private set; }
        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="source">Источник сообщения.</param>
        /// <param name="text">Текст сообщения.</param>
        public Message(string source, string text) =>
          (Source, Text) = (source, text);
    }
}
