using System;

namespace Pelvira.Text.Rtf
{
    /// <summary>
    /// Аргументы события TextFragmentOccuried
    /// </summary>
    public class RtfTextFragmentOccurredEventArgs : EventArgs
    {
        private readonly string _text;

        /// <summary>
        /// The text is stored exactly as passed, so a null or empty fragment reaches subscribers
        /// unchanged.
        /// </summary>
        public RtfTextFragmentOccurredEventArgs(string text)
        {
            _text = text;
        }

        /// <summary>
        /// Текст, обнаруженный в составе документа
        /// </summary>
        public string Text
        {
            get 
            {
                return _text;
            }
        }
    }
}
