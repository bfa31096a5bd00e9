using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;

namespace Pelvira.Text.Rtf
{
    /// <summary>
    /// Фильтр RTF.
    /// </summary>
    public sealed class RtfFilter : IDisposable
    {
        private RtfFeatures _features;
        private RtfFormat _format;
        /// <summary>
        /// Исходный RTF-поток.
        /// </summary>
        private TextReader _source;
        private RtfFractionTextSize? _fractionTextSize;
        public RtfReader _rtfReader;
        public RtfWriter _rtfWriter;
        private bool _containsControlText;
        private RtfWriterContent _content;
        private string _rtfText;
        private string _unicodeText;
        /// <summary>
        /// This is set between the start and end of a CxFtEditOutput reference and gates both text
        /// and paragraph output.
        /// </summary>
        private bool _ignoreTextFragments;
        /// <summary>
        /// By default overline and strikethrough are swapped while reading.
        /// </summary>
        private RtfReaderFlags _flags = RtfReaderFlags.SwapOverlineAndStrikethrough;
        private int _defaultFontSize = RtfTextFormat.Default.FontSize;

        #region Constructor
        /// <summary>
        /// Создает экземпляр класса <see cref="RtfFilter"/>.
        /// </summary>
        public RtfFilter()
        {
            _rtfText = string.Empty;
            _unicodeText = string.Empty;
        }
        #endregion // Constructor

        #region Public properties

        /// <summary>
        /// Возвращает или задает функции фильтрации.
        /// </summary>
        public RtfFeatures Features { get => _features; set => _features = value; }

        /// <summary>
        /// Возвращает или задает флаги фильтрации.
        /// </summary>
        public RtfReaderFlags Flags { get => _flags; set => _flags = value; }

        /// <summary>
        /// Возвращает или задает формат выходного потока.
        /// </summary>
        public RtfFormat Format { get => _format; set => _format = value; }

        /// <summary>
        /// Возвращает или задает устройство для чтения исходного потока данных.
        /// </summary>
        public TextReader Source { get => _source; set => _source = value; }
        /// <summary>
        /// Возвращает или задает размер шрифта по умолчанию.
        /// </summary>
        public int DefaultFontSize { get => _defaultFontSize; set => _defaultFontSize = value; }
        /// <summary>
        /// Возвращает или задает значение указывающее на то как будут определяться разделы 
        /// выделенного текста.
        /// </summary>
        public RtfFractionTextSize? FractionTextSize
        {
            get { return _fractionTextSize; }
            set { _fractionTextSize = value; }
        }

        /// <summary>
        /// Возвращает или задает объект, связанный с данным экземпляром <see cref="RtfFilter"/>.
        /// </summary>
        public Object Tag { get; set; }

        /// <summary>
        /// Обработчик события, вызываемый перед сохранением внедренного объекта в контент получателя.
        /// </summary>
        public RtfEmbeddedReferenceCopyCallback EmbeddedReferenceCopyCallback { get; set; }

        /// <summary>
        /// Обработчик события, вызываемый перед обновлением внедренного объекта (не сохраненного в файл-контейнере).
        /// </summary>
        public RtfEmbeddedReferenceUpdateCallback EmbeddedReferenceUpdateCallback { get; set; }

        /// <summary>
        /// Возвращает значение, указывающее, содержит ли выходной RTF управляющую информацию.
        /// </summary>
        public bool ContainsControlText { get => _containsControlText; }

        /// <summary>
        /// Возвращает содержимое выходного потока.
        /// </summary>
        public RtfWriterContent Content { get => _content; }

        /// <summary>
        /// Возвращает текст в формате RTF (в случае использования RtfFeatures.KeepEmbeddedObjects, управляющий код определяется функциями
        /// <see cref="RtfFilter.EmbeddedReferenceCopyCallback"/> и <see cref="RtfFilter.EmbeddedReferenceUpdateCallback"/>).
        /// </summary>
        public string RtfText { get => _rtfText; }

        /// <summary>
        /// Возвращает текст в кодировке Unicode.
        /// </summary>
        public string UnicodeText { get => _unicodeText; }
        #endregion // Public properties

        #region Public static methods
        /// <summary>
        /// Фильтрует RTF с заданными параметрами фильтрации.
        /// </summary>
        /// <param name="text">Текст для фильтрации.</param>
        /// <param name="outputFormat">Формат выходного RTF.</param>
        /// <param name="features">Набор функций фильтрации.</param>
        /// <param name="flags">Набор флагов фильтрации.</param>
        public static string Filter(string text, RtfFormat outputFormat, RtfFeatures features, RtfReaderFlags flags)
        {
            // A null input returns an empty string without building a filter or a reader.
            if (text == null)
                return string.Empty;

            StringReader sr = new StringReader(text);
            RtfFilter filter = new RtfFilter();
            filter.Source = sr;
            filter.Format = outputFormat;
            filter.Features = features;
            filter.Flags = flags;
            filter.Execute();

            // A result with no control information is returned as plain Unicode text. Otherwise
            // the RTF output is returned, so the caller gets whichever form the writer produced.
            if (!filter.ContainsControlText)
                return filter.UnicodeText;

            return filter.RtfText;
        }

        /// <summary>
        /// Назначает текст, который должен фильтроваться.
        /// </summary>
        /// <param name="text">Текст для фильтрации.</param>
        public void SetSourceText(string text)
        {
            // Both null and empty input become a reader over an empty string, so Execute always
            // has a non-null source.
            Source = new StringReader(!string.IsNullOrEmpty(text) ? text : string.Empty);
        }
        #endregion // Public static methods

        #region Public methods
        /// <summary>
        /// Запускает процесс фильтрации.
        /// </summary>
        public void Execute()
        {
            // A new reader is created and subscribed on every call, so handlers are never attached
            // twice to the same reader.
            _rtfReader = new RtfReader(Source);
            _rtfReader.Features = Features;
            _rtfReader.Flags = Flags;

            _rtfReader.TextFragmentOccurred +=
               new EventHandler<RtfTextFragmentOccurredEventArgs>(RtfReader_TextFragmentOccurred);
            _rtfReader.ElementOccurred +=
              new EventHandler<RtfElementOccuredEventArgs>(RtfReader_ElementOccurred);
            _rtfReader.Stop += new EventHandler(RtfReader_ParsingFinished);

            _rtfWriter = new RtfWriter(Format);
            // The default font size must be set before OpenDocument so the opening state uses it.
            _rtfWriter.State.TextFormat.FontSize = DefaultFontSize;
            // Results are copied only when the writer opened a document. Otherwise the output
            // properties keep their earlier values, which are empty strings on the first run.
            if (_rtfWriter.OpenDocument())
            {
                // Parsing runs synchronously, and the handlers below write into _rtfWriter as
                // events arrive. The reader's Stop event calls RtfReader_ParsingFinished, which
                // closes the document, so the values read next come from a closed document.
                _rtfReader.Start();
                _containsControlText = _rtfWriter.ContainsControlText;
                _content = _rtfWriter.Content;
                _rtfText = _rtfWriter.RtfText;
                _unicodeText = _rtfWriter.UnicodeText;
            }
            // The reader and writer fields are cleared after each run, so outside Execute they are
            // null and the event handlers must not be invoked.
            _rtfReader.Dispose();
            _rtfReader = null;
            _rtfWriter = null;
        }
        #endregion // Public methods

        #region Reader_EventHandlers

        private void RtfReader_TextFragmentOccurred(object sender, RtfTextFragmentOccurredEventArgs e)
        {
            if (!_ignoreTextFragments)
            {
                // The reader's current formatting is copied into the writer before every fragment,
                // so each fragment is written with the formatting in force where it occurred.
                _rtfWriter.State.Set(_rtfReader.State, _features);
                _rtfWriter.Write(e.Text);
            }
        }

        private void RtfReader_ElementOccurred(object sender, RtfElementOccuredEventArgs e)
        {
            switch (e.ElementType)
            {
                case RtfElementType.Embedding:
                    {
                        if (e.ElementEnd)
                        {
                            RtfEmbedding emb = (RtfEmbedding)e.Data;
                            // Обработка внедренного объекта.
                            if ((_flags & RtfReaderFlags.EmbeddingAsIs) != 0 ||
                              ((_flags & RtfReaderFlags.CxFtEditOutput) != 0 && emb is RtfEmbeddedReference))
                            {
                                // The update callback runs only for references, and it runs before
                                // the object is written so that it can change what gets written.
                                if (EmbeddedReferenceUpdateCallback != null && emb is RtfEmbeddedReference)
                                {
                                    EmbeddedReferenceUpdateCallback.Invoke(this, (RtfEmbeddedReference)emb);
                                }

                                // This clears the suppression set when a CxFtEditOutput reference
                                // started, so text after the object is written again.
                                _ignoreTextFragments = false;
                                _rtfWriter.State.Set(_rtfReader.State, _features);
                                _rtfWriter.WriteEmbedding(emb);
                            }
                            else
                            {
                                _rtfWriter.CloseEmbedding();
                            }
                        }
                        else
                        {
                            // Начало внедренного объекта.
                            _rtfWriter.State.Set(_rtfReader.State, _features);
                            RtfEmbedding emb = (RtfEmbedding)e.Data;
                            // Under CxFtEditOutput a reference is not opened. Its inner text and
                            // paragraphs are suppressed until the end event, where the whole
                            // object is written at once.
                            if ((_flags & RtfReaderFlags.CxFtEditOutput) != 0 && emb is RtfEmbeddedReference)
                            {
                                _ignoreTextFragments = true;
                                break;
                            }

                            // A copy callback returning false leaves the embedding unopened. Its
                            // inner content is still passed on as ordinary text.
                            if (emb is RtfEmbeddedReference && EmbeddedReferenceCopyCallback != null
                              && !EmbeddedReferenceCopyCallback.Invoke(this, (RtfEmbeddedReference)emb))
                            {
                                break;
                            }

                            _rtfWriter.BeginEmbedding(e.Data as RtfEmbedding);
                        }
                    }
                    break;
                case RtfElementType.Paragraph:
                    {
                        // Paragraph boundaries inside a suppressed reference are dropped together
                        // with its text.
                        if (!_ignoreTextFragments)
                        {
                            if (e.ElementEnd)
                            {
                                _rtfWriter.CloseCurrentParagraph();
                            }
                            else
                            {
                                _rtfWriter.BeginNewParagraph();
                            }
                        }
                    }
                    break;
            }
        }

        private void RtfReader_ParsingFinished(object sender, EventArgs e)
        {
            // An explicitly set FractionTextSize takes precedence. Otherwise the reader's value is
            // used for this run only, so each Execute reads it from its own source.
            if (FractionTextSize.HasValue)
            {
                _rtfWriter.FractionTextSize = FractionTextSize.Value;
            }
            else
            {
                _rtfWriter.FractionTextSize = _rtfReader.FractionTextSize;
            }

            // The document is closed only after the fraction size is set, so the closing output
            // reflects it.
            _rtfWriter.CloseDocument();
        }
        #endregion // Reader_EventHandlers

        #region IDisposable Members
        private bool _disposed;

        /// <summary>
        /// Освобождает все ресурсы, используемые данным объектом.
        /// </summary>
        public void Dispose()
        {
            // Only the source reader is released, and repeated calls do nothing after the first.
            if (!_disposed)
            {
                if (_source != null)
                    _source.Dispose();
                _disposed = true;
            }
            GC.SuppressFinalize(this);
        }

        #endregion      
    }
}
