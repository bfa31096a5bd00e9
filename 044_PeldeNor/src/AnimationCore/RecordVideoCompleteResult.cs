namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Класс используется для сообщения о завершении записи анимации.
    /// </summary>
    public class RecordVideoCompleteResult
    {
        /// <summary>
        /// Reports how recording ended; a message is kept whether or not there was an error.
        /// </summary>
        private bool m_bError;
        private string m_strMessage = string.Empty;

        public RecordVideoCompleteResult(bool isItError, string strMessage)
        {
            this.m_bError = isItError;
            // The message is stored as given, so a null argument replaces the empty-string
            // default.
            this.m_strMessage = strMessage;
        }

        /// <summary>
        /// true - была ошибка при записи, false - анимация записана успешно
        /// </summary>
        public bool Error
        {
            get => m_bError;
        }
        /// <summary>
        /// Сообщение завершения записи (ошибка или сообщение об успешном завершении)
        /// </summary>
        public string Message
        {
            get => m_strMessage;
        }
    }
}
