using System;

namespace Pelvira.Text.Rtf
{
    /// <summary>
    /// Класс с информацией об управляющих словах RTF
    /// </summary>
    internal class RtfReaderControlWordMetadata : RtfControlWordMetadata
    {
        /// <summary>
        /// Each control word type is paired with the routine that handles it when the reader meets
        /// that word.
        /// </summary>
        private readonly Action<RtfControlWordOccurredEventArgs> _controlWordProcessor;

        /// <summary>
        /// Создает экземпляр класса RtfReaderControlWordMetadata
        /// </summary>
        /// <param name="controlWordProcessor">Обработчик управляющего слова</param>
        public RtfReaderControlWordMetadata(RtfControlWordType controlWordType, Action<RtfControlWordOccurredEventArgs> controlWordProcessor)
            : base(controlWordType)
        {
            // The handler is stored as given. Whether it may be null is left to whoever builds the
            // metadata.
            _controlWordProcessor = controlWordProcessor;
        }

        /// <summary>
        /// Обработчик управляющего слова
        /// </summary>
        public Action<RtfControlWordOccurredEventArgs> ControlWordProcessor
        {
            get 
            { 
                return _controlWordProcessor; 
            }
        }
    }
}
