using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

namespace Pelvira.Text.Rtf
{
    /// <summary>
    /// Содержит данные для события <see cref="RtfParser.CharacterOccured"/>.
    /// </summary>
    public class RtfCharacterOccuredEventArgs: EventArgs
    {
        private readonly int _index;
        private readonly char _character;

        #region Event arguments
        /// <summary>
        /// Создает экземпляр класса <see cref="RtfCharacterOccuredEventArgs"/>.
        /// </summary>
        /// <param name="character">Новый символ.</param>
        /// <param name="index">Порядковый номер нового символа.</param>
        public RtfCharacterOccuredEventArgs(char character, int index)
        {
            _character = character;
            _index = index;
        }

        /// <summary>
        /// Возвращает порядковый номер нового символа.
        /// </summary>
        public int Index { get => _index; }
        /// <summary>
        /// Возвращает новый символ.
        /// </summary>
        public char Character { get => _character; }
        #endregion
    }

    /// <summary>
    /// Содержит данные для события <see cref="RtfParser.ControlWordOccurred"/>.
    /// </summary>
    public class RtfControlWordOccurredEventArgs : EventArgs
    {
        private string _controlWord;
        private RtfControlWordMetadata _controlWordMetadata;
        private bool _hasParameter;
        private int _parameter;

        #region Event arguments
        /// <summary>
        /// Создает экземпляр класса <see cref="RtfControlWordOccurredEventArgs"/>.
        /// </summary>
        /// <param name="controlWord">Управляющее слово.</param>
        public RtfControlWordOccurredEventArgs(string controlWord, RtfControlWordMetadata controlWordMetadata)
        {
            _controlWord = controlWord;
            _controlWordMetadata = controlWordMetadata;
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="RtfControlWordOccurredEventArgs"/>.
        /// </summary>
        /// <param name="controlWord">Управляющее слово.</param>
        /// <param name="parameter">Параметр управляющего слова.</param>
        public RtfControlWordOccurredEventArgs(string controlWord, int parameter, RtfControlWordMetadata controlWordMetadata): this(controlWord, controlWordMetadata)
        {
            _hasParameter = true;
            _parameter = parameter;
        }

        /// <summary>
        /// Возвращает управляющее слово.
        /// </summary>
        public string ControlWord { get => _controlWord; }
        /// <summary>
        /// Возвращает метаданные управляющего слова.
        /// </summary>
        public RtfControlWordMetadata ControlWordMetadata { get => _controlWordMetadata; }
        /// <summary>
        /// Возвращает значение, указывающее, определен ли параметр управляющего слова.
        /// </summary>
        public bool HasParameter { get => _hasParameter; }
        /// <summary>
        /// Возвращает параметр управляющего слова.
        /// </summary>
        public int Parameter { get => _parameter; }
        #endregion
    }

    /// <summary>
    /// Состояние RTF-парсера.
    /// </summary>
    internal struct RtfParserState
    {
        public int UnicodeReplacerLength;
        public Encoding Encoding;
        public int FontKey;
        /// <summary>
        /// Nested groups inherit this flag through the pushed state copy, so a skipped group skips
        /// everything nested inside it.
        /// </summary>
        public bool SkipGroup;

        public static readonly RtfParserState Default = new RtfParserState() 
        { 
            UnicodeReplacerLength = 1,
            Encoding = Encoding.Default
        };
    }
    
    /// <summary>
    /// Представляет сборку инструментов для разбора RTF-строк (используемых 
    /// в текстовых таблицах PelviRa).
    /// </summary>
    /// <remarks>
    /// <para>
    /// Экземпляр класса <b>RtfParser</b> последовательно анализирует переданный 
    /// ему текст и обнаруживает в нем RTF-управляющие слова, определенные в
    /// спецификации к RTF (с учетом особенностей формата позиционного текста в PelviRa). 
    /// </para>
    /// <para>
    /// После запуска парсера с помощью функции <see cref="Start"/> для каждой
    /// позиции RTF-строки запустится одно из событий:
    /// <list type="bullet">
    /// <item><description><see cref="CharacterOccured"/> - если обнаружен отображаемый символ (буква/цифра/знак препинания);</description></item>
    /// <item><description><see cref="ControlWordOccurred"/> - если обнаружено управляющее слово или группа управляющих слов;</description></item>
    /// </list>
    /// </para>
    /// </remarks>
    public class RtfParser: IDisposable
    {
        #region Constants
        /// <summary>
        /// Представляет сигнатуру RTF-формата.
        /// </summary>
        private const string RtfSignature = "{\\rtf";

        /// <summary>
        /// Представляет размер буфера для операций ввода/вывода.
        /// </summary>
        private const int TempBufferSize = 256;
        #endregion
       
        #region Static members
        /// <summary>
        /// Представляет индекс набора символов и соответствующей ему кодовой страницы.
        /// </summary>
        private static Dictionary<int, int> CharsetToCodepageMap;
        private static RtfControlWordsTable DefaultControlWordsTable;
        #endregion

        #region Member variables
        private RtfParserState _state = RtfParserState.Default;
        private Stack<RtfParserState> _previousStates = new Stack<RtfParserState>();
        private RtfControlWordsTable _controlWordsTable;
        
        private TextReader _source;        
        private bool _formatVerified;
        private int _rtfSignaturePosition;
        
        private char _c;
        private TokenType _tokenType;

        /// <summary>
        /// The level is -1 before the first '{' and 0 inside the document's root group. Closing
        /// back to -1 ends the document.
        /// </summary>
        private int _iGroupLevel = -1;

        /// <summary>
        /// When this is false, the current character is processed again in the new token state
        /// instead of a new one being read.
        /// </summary>
        private bool _readNextChar = true;
        /// <summary>
        /// This is set by \* and turns the next control word into a group skip only if no table
        /// recognises that word.
        /// </summary>
        private bool _maySkipGroup;
        private bool _ignoreAnyText;
        private bool _ignoreHiddenText;

        private bool _hexDataOccurred;
        private int _hexData;
        /// <summary>
        /// This counts the hex digits still expected after \'; it starts at 2.
        /// </summary>
        private int _nNibbles;

        /// <summary>
        /// This holds the byte count announced by the last \bin parameter. Read and Skip reduce it,
        /// and they never go past it.
        /// </summary>
        private int _nBytesToSkip;
        private int _nCharsToSkip;
        
        private int _characterIndex = -1;
        private bool _suspended;
        private RtfParserStopReason _stopReason;
        private StringBuilder _controlWordNameBuffer = new StringBuilder(32);
        private StringBuilder _controlWordParameterBuffer = new StringBuilder(16);

        private bool _parsingFontTable;
        private int _iFontTableGroupLevel;
        private bool _fontTableSkipped;

        /// <summary>
        /// Представляет индекс таблиц шрифтов в документе RTF.
        /// </summary>
        private Dictionary<int, Encoding> _fontTable = new Dictionary<int, Encoding>();

        private Encoding _defaultEncoding = Encoding.Default;
        #endregion

        #region Events

        /// <summary>
        /// Событие, создаваемое парсером при обнаружении символа.
        /// </summary>
        /// <remarks>
        /// Реализация алгоритма обработки события <see cref="CharacterOccured"/> обычно зависит от результата, 
        /// сохраненного обработчиком события <see cref="ControlWordOccured"/> во внутреннем состоянии парсера.
        /// </remarks>
        public event EventHandler<RtfCharacterOccuredEventArgs> CharacterOccured;

        /// <summary>
        /// Вызывает событие <see cref="CharacterOccured"/>.
        /// </summary>
        /// <param name="args">Аргументы события.</param>
        private void RaiseCharacterOccuredEvent(RtfCharacterOccuredEventArgs args)
        {
            if (CharacterOccured != null)
                CharacterOccured(this, args);
        }

        /// <summary>
        /// Обрабатывает событие <see cref="CharacterOccured"/>. 
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        /// <remarks>
        /// Для остановки работы парсера из обработчика события, необходимо вызвать функцию <see cref="RtfParser.Suspend"/>.
        /// </remarks>
        protected virtual void OnCharacterOccured(RtfCharacterOccuredEventArgs e)
        {
        }

        /// <summary>
        /// Событие, создаваемое парсером при обнаружении RTF-управляющего слова.
        /// </summary>
        /// <remarks>
        /// Реализация алгоритма обработки события <see cref="ControlWordOccured"/> обычно сводится к вызову метода 
        /// внутреннего состояния парсера, ответственного за обработку управляющих слов для изменения его состояния. 
        /// </remarks>
        public event EventHandler<RtfControlWordOccurredEventArgs> ControlWordOccurred;

        /// <summary>
        /// Вызывает событие <see cref="ControlWordOccurred"/>.
        /// </summary>
        /// <param name="args">Аргументы события.</param>
        ///
        private void RaiseControlWordOccurredEvent(RtfControlWordOccurredEventArgs args)
        {
            if (ControlWordOccurred != null)
                ControlWordOccurred(this, args);
        }

        /// <summary>
        /// Обрабатывает событие <see cref="ControlWordOccurred"/>. 
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        ///
        /// <remarks>
        /// Для остановки работы парсера из обработчика события, необходимо вызвать <see cref="RtfParser.Suspend"/>.
        /// </remarks>
        protected virtual void OnControlWordOccurred(RtfControlWordOccurredEventArgs e)
        {
        }

        /// <summary>
        /// Событие, возникающее при переходе нового уровня группы.
        /// </summary>
        public event EventHandler EnterGroup;

        private void RaiseEnterGroupEvent()
        {
            if (EnterGroup != null)
                EnterGroup(this, EventArgs.Empty);
        }

        /// <summary>
        /// Обрабатывает событие <see cref="EnterGroup"/>.
        /// </summary>
        ///
        /// <remarks>
        /// Для остановки работы парсера из обработчика события, необходимо вызвать <see cref="RtfParser.Suspend"/>.
        /// </remarks>
        protected virtual void OnEnterGroup()
        {
        }

        /// <summary>
        /// Событие, возникающее при выходе из группы.
        /// </summary>
        /// <seealso cref="OnExitGroup"/>
        public event EventHandler ExitGroup;

        private void RaiseExitGroupEvent()
        {
            if (ExitGroup != null)
                ExitGroup(this, EventArgs.Empty);
        }

        /// <summary>
        /// Обрабатывает событие <see cref="ExitGroup"/>.
        /// </summary>
        ///
        /// <remarks>
        /// Для остановки работы парсера из обработчика события, необходимо вызвать <see cref="RtfParser.Suspend"/>.
        /// </remarks>
        protected virtual void OnExitGroup()
        {
        }

        /// <summary>
        /// Событие, создаваемое парсером при остановке.
        /// </summary>
        /// <remarks>
        /// Для определения причины остановки парсера используется свойство <see cref="StopReason"/>.
        /// </remarks>
        public event EventHandler Stop;

        private void RaiseStopEvent()
        {
            if (Stop != null)
                Stop(this, EventArgs.Empty);
        }

        /// <summary>
        /// Обрабатывает событие <see cref="Stop"/>. 
        /// </summary>
        protected virtual void OnStop()
        {
        }
        #endregion // Events
        
        #region Constructors and Destructor

        /// <summary>
        /// The static constructor builds the charset-to-codepage map and the built-in control word
        /// table. A charset missing from the map leaves that font's encoding unchanged.
        /// </summary>
        static RtfParser()
        {
            CharsetToCodepageMap = new Dictionary<int, int>
            {
                { 0, 1252 },
                { 1, 0 },
                { 2, 42 },
                { 77, 10000 },
                { 78, 10001 },
                { 79, 10003 },
                { 80, 10008 },
                { 81, 10002 },
                { 83, 10005 },
                { 84, 10004 },
                { 85, 10006 },
                { 86, 10081 },
                { 87, 10021 },
                { 88, 10029 },
                { 89, 10007 },
                { 128, 932 },
                { 129, 949 },
                { 130, 1361 },
                { 134, 936 },
                { 136, 950 },
                { 161, 1253 },
                { 162, 1254 },
                { 163, 1258 },
                { 177, 1255 },
                { 178, 1256 },
                { 186, 1257 },
                { 204, 1251 },
                { 222, 874 },
                { 238, 1250 },
                { 254, 437 },
                { 255, 850 }
            };

            // Symbol entries expand into replacement text: "\_" becomes a hyphen, and \line, \par
            // and \sect each become CR LF. Destination entries cause the rest of their group to be
            // skipped, and \bin and \v have dedicated handling.
            DefaultControlWordsTable = new RtfControlWordsTable
            {
                { "{", new RtfSymbolMetadata("{") },
                { "}", new RtfSymbolMetadata("}") },
                { "\\", new RtfSymbolMetadata("\\") },
                { "~", new RtfSymbolMetadata("\u00A0") },
                { "-", new RtfSymbolMetadata("-") },
                { "_", new RtfSymbolMetadata("-") },
                { "bullet", new RtfSymbolMetadata("•") },
                { "emdash", new RtfSymbolMetadata("—") },
                { "endash", new RtfSymbolMetadata("–") },
                { "emspace", new RtfSymbolMetadata("\u2003") },
                { "enspace", new RtfSymbolMetadata("\u2002") },
                { "qmspace", new RtfSymbolMetadata(" ") },
                { "lquote", new RtfSymbolMetadata("‘") },
                { "rquote", new RtfSymbolMetadata("’") },
                { "ldblquote", new RtfSymbolMetadata("“") },
                { "rdblquote", new RtfSymbolMetadata("”") },
                { "line", new RtfSymbolMetadata("\r\n") },
                { "par", new RtfSymbolMetadata("\r\n") },
                { "sect", new RtfSymbolMetadata("\r\n") },
                { "tab", new RtfSymbolMetadata("\t") },
                { "bin", RtfControlWordType.Value },
                { "v", RtfControlWordType.Toggle },
                { "author", RtfControlWordType.Destination },
                { "buptim", RtfControlWordType.Destination },
                { "colortbl", RtfControlWordType.Destination },
                { "comment", RtfControlWordType.Destination },
                { "creatim", RtfControlWordType.Destination },
                { "doccomm", RtfControlWordType.Destination },
                { "fonttbl", RtfControlWordType.Destination },
                { "footer", RtfControlWordType.Destination },
                { "footerf", RtfControlWordType.Destination },
                { "footerl", RtfControlWordType.Destination },
                { "footerr", RtfControlWordType.Destination },
                { "ftncn", RtfControlWordType.Destination },
                { "ftnsep", RtfControlWordType.Destination },
                { "ftnsepc", RtfControlWordType.Destination },
                { "header", RtfControlWordType.Destination },
                { "headerf", RtfControlWordType.Destination },
                { "headerl", RtfControlWordType.Destination },
                { "headerr", RtfControlWordType.Destination },
                { "keywords", RtfControlWordType.Destination },
                { "operator", RtfControlWordType.Destination },
                { "pict", RtfControlWordType.Destination },
                { "printim", RtfControlWordType.Destination },
                { "revtim", RtfControlWordType.Destination },
                { "rxe", RtfControlWordType.Destination },
                { "stylesheet", RtfControlWordType.Destination },
                { "subject", RtfControlWordType.Destination },
                { "tc", RtfControlWordType.Destination },
                { "title", RtfControlWordType.Destination },
                { "txe", RtfControlWordType.Destination },
                { "xe", RtfControlWordType.Destination }
            };
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="RtfParser"/> для работы со строкой.
        /// </summary>
        /// <param name="text">Текст, который будет анализироваться.</param>
        public static RtfParser ForString(string text)
        {
            try
            {
                // A null text makes StringReader throw, so this factory returns null instead of a
                // parser.
                return new RtfParser(new StringReader(text));
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="RtfParser"/> для работы с внешним файлом.
        /// </summary>
        /// <param name="path">Путь к файлу.</param>
        public static RtfParser ForFile(string path)
        {
            try
            {
                // A missing or unreadable file gives null rather than an exception.
                return new RtfParser(new StreamReader(path));
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RtfParser"/>.
        /// </summary>
        /// <param name="source">Источник входного потока.</param>
        public RtfParser(TextReader source)
        {
            _source = source;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Возвращает количество байтов двоичных данных, следующих в потоке RTF.
        /// </summary>
        public int BytesToRead
        {
            get { return _nBytesToSkip; }
        }

        /// <summary>
        /// Возвращает или задает таблицу RTF-управляющих слов, которые могут быть обработаны.
        /// </summary>
        public RtfControlWordsTable ControlWordsTable
        {
            get { return _controlWordsTable; }
            set { _controlWordsTable = value; }
        }

        /// <summary>
        /// Возвращает текущий уровень вложенности группы.
        /// </summary>
        public int GroupLevel
        {
            get { return _iGroupLevel; }
        }

        /// <summary>
        /// Возвращает значение, указывающее, что парсер перешел в состояние ожидания.
        /// </summary>
        public bool IsSuspended
        {
            get { return _suspended; }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее что необходимо пропускать текст.
        /// </summary>
        public bool MustIgnoreText
        {
            get { return _ignoreAnyText; }
            set { _ignoreAnyText = value; }
        }

        /// <summary>
        /// Возвращает причину остановки парсера.
        /// </summary>
        public RtfParserStopReason StopReason
        {
            get { return _stopReason; }
        }

        /// <summary>
        /// Возвращает источник входного потока.
        /// </summary>
        public TextReader Source
        {
            get { return _source; }
        }

        /// <summary>
        /// Возвращает или задает объект определяемый пользователем, связанный с данным экземпляром <see cref="RtfParser"/>.
        /// </summary>
        public Object Tag { get; set; }
        #endregion Public properties

        #region IDisposable Members
        private bool _disposed;

        /// <summary>
        /// Unknown or unsupported code pages fall back to Encoding.Default instead of throwing.
        /// </summary>
        private static Encoding GetEncoding(int codePage)
        {
            try
            {
                return Encoding.GetEncoding(codePage);
            }
            catch
            {
                return Encoding.Default;
            }
        }

        /// <summary>
        /// Освобождает все ресурсы, используемые данным объектом.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion      
 
        #region Public methods

        /// <summary>
        /// Пытается читать из двоичного входного потока RTF.
        /// </summary>
        /// <param name="bytes">В результате выполнения, байтовый массив, содержащий прочитанные данные.</param>
        /// <param name="startIndex">Индекс начала чтения.</param>
        /// <param name="count">Количество байт которое нужно прочитать.</param>
        /// <returns>Количество прочитанных байт.</returns>
        /// <remarks>
        /// Необходимо перехватывать исключения во время выполнения операции, т.к. работа парсера
        /// не проверяет возможность чтения байтов.
        /// </remarks>
        public int Read(byte[] bytes, int startIndex, int count)
        {
            // Invalid ranges return 0. A range ending exactly at the array end is allowed, for
            // example start 6 and count 4 in 10 bytes.
            if (bytes == null || count <= 0 || startIndex >= bytes.Length || startIndex + count > bytes.Length)
                return 0;
            if (_nBytesToSkip == 0)
                return 0;
            // The read is capped at the remaining \bin count, so the parser never reads past the
            // binary block into the RTF that follows it.
            if (count > _nBytesToSkip)
                count = _nBytesToSkip;

            int totalRead = 0;

            try
            {
                char[] tempBuffer = new char[TempBufferSize];
                int nRead = 0;
                while (count > 0 && (nRead = _source.Read(tempBuffer, 0, Math.Min(TempBufferSize, count))) > 0)
                {
                    for (int i = 0, j = startIndex; i < nRead; ++i, ++j)
                        bytes[j] = (byte)tempBuffer[i];
                    totalRead += nRead;
                    count -= nRead;
                    startIndex += nRead;
                    _nBytesToSkip -= nRead;
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.WriteLine(exc.Message, exc.GetType().FullName);
            }

            return totalRead;
        }

        /// <summary>
        /// Пытается читать из символьного входного потока RTF.
        /// </summary>
        /// <param name="chars">В результате выполнения, символьный массив, содержащий прочитанные данные.</param>
        /// <param name="startIndex">Индекс начала чтения.</param>
        /// <param name="count">Количество символов которое нужно прочитать.</param>
        /// <returns>Количество прочитанных символов.</returns>
        /// <remarks>
        /// Необходимо перехватывать исключения во время выполнения операции, т.к. работа парсера
        /// не проверяет возможность чтения символов.
        /// </remarks>
        public int Read(char[] chars, int startIndex, int count)
        {

            // This overload uses the same range rules and the same cap as the byte overload, but
            // copies characters unchanged in a single Read call.
            if (chars == null || count <= 0 || startIndex >= chars.Length || startIndex + count > chars.Length)
                return 0;
            if (_nBytesToSkip == 0)
                return 0;
            if (count > _nBytesToSkip)
                count = _nBytesToSkip;

            int totalRead = 0;

            try
            {
                totalRead = _source.Read(chars, startIndex, count);
                _nBytesToSkip -= totalRead;
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.WriteLine(exc.Message, exc.GetType().FullName);
            }

            return totalRead;
        }

        /// <summary>
        /// Пытается пропустить в потоке RTF заданное количество байт.
        /// </summary>
        /// <param name="nBytes">Количество байт которое нужно пропустить.</param>
        /// <returns>Количество пропущенных байт.</returns>
        public int Skip(int nBytes)
        {
            // Skipping is limited to the bytes still owed to the current \bin block. Without a
            // pending block, it does nothing.
            if (nBytes <= 0 || _nBytesToSkip <= 0)
                return 0;
            if (nBytes > _nBytesToSkip)
                nBytes = _nBytesToSkip;

            int totalSkipped = 0;

            try
            {
                char[] tempBuffer = new char[TempBufferSize];
                int nSkipped = 0;
                while (nBytes > 0 && (nSkipped = _source.Read(tempBuffer, 0, Math.Min(TempBufferSize, nBytes))) > 0)
                {
                    totalSkipped += nSkipped;
                    nBytes -= nSkipped;
                    _nBytesToSkip -= nSkipped;
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.WriteLine(exc.Message, exc.GetType().FullName);
            }

            return totalSkipped;
        }

        /// <summary>
        /// Пропускает разбор остатка группы, в которой обнаружена эта функция.
        /// </summary>
        public void SkipGroup()
        {
            // This takes effect from the next character and lasts until the current group's
            // closing brace restores the saved state.
            _state.SkipGroup = true;
        }

        /// <summary>
        /// Запускает парсер.
        /// </summary>
        /// <returns>True если разбор успешен, в противном случае - False.</returns>
        /// <remarks>
        /// Если разбор строки не удался, для уточнения причины необходимо проверить свойство <see cref="StopReason"/>.
        /// </remarks>
        public bool Start()
        {
            // A parser can be restarted only after Suspend. Once it has stopped for any other
            // reason, or has no source, Start returns false.
            if (_source == null || (_stopReason != RtfParserStopReason.None && _stopReason != RtfParserStopReason.Suspended))
                return false;

            bool success = true;
            byte[] ansiByte = new byte[1];
            _stopReason = RtfParserStopReason.None;
            _suspended = false;

            while (!_suspended)
            {
                if (_readNextChar)
                {
                    bool endOfStreamReached = false;
                    try
                    {
                        int iTemp = _source.Read();
                        if (iTemp != -1)
                            _c = (char)iTemp;
                        else
                            endOfStreamReached = true;
                    }
                    catch
                    {
                        endOfStreamReached = true;
                    }
                    if (endOfStreamReached)
                    {
                        // If the stream ends partway through the signature, the part already
                        // matched is emitted as plain text. For example, the input "{\r" produces
                        // the three characters "{\r".
                        if (!_formatVerified && _rtfSignaturePosition > 0)
                        {
                            ProcessText(RtfParser.RtfSignature.Substring(0, _rtfSignaturePosition));
                        }
                        _stopReason = RtfParserStopReason.EndOfStream;
                        break;
                    }
                }
                else
                    _readNextChar = true;

                if (!_formatVerified)
                {
                    // The signature is checked one character at a time, while the same characters
                    // also flow through the tokenizer below. The '{' opens the root group, and
                    // "\rtf1" is dispatched as a control word.
                    if (_c != RtfParser.RtfSignature[_rtfSignaturePosition])
                    {
                        //  Проверка на Unicode строки
                        if (_rtfSignaturePosition == 2 && _c == 'u')
                        {
                            // Продолжить проверку Unicode строки
                        }
                        else
                        {
                            // Не RTF
                            ProcessText(RtfParser.RtfSignature.Substring(0, _rtfSignaturePosition));
                            ProcessCharacter(_c);
                            ReadAllSourceText();
                            _stopReason = RtfParserStopReason.NotRtf;
                            success = false;
                            break;
                        }
                    }

                    if (_rtfSignaturePosition != 2 || _c != 'u')
                        ++_rtfSignaturePosition;

                    if (_rtfSignaturePosition >= RtfParser.RtfSignature.Length)
                    {
                        _formatVerified = true;
                    }
                }

                // A control character ends a control word name, and the dispatch below then hands
                // it back as text. Outside a name, every control character except tab is dropped,
                // so raw CR and LF in the source never reach the output.
                if (_c < ' ')
                {
                    if (_tokenType == TokenType.ControlWordName)
                        _tokenType = TokenType.ControlWordParameter;
                    else
                        if (_c != '\t')
                            continue;
                }

                if (_c > 127)
                {
                    _stopReason = RtfParserStopReason.BadFormat;
                    success = false;
                    break;
                }

                switch (_tokenType)
                {
                    case TokenType.Text:
                        switch (_c)
                        {
                            case '{':
                                _nCharsToSkip = 0;
                                // The root '{' raises no EnterGroup and pushes no state. Each
                                // nested '{' saves a copy of the state, so group-local changes
                                // such as encoding or skipping revert at the matching '}'.
                                if (_iGroupLevel >= 0 && !_state.SkipGroup)
                                {
                                    OnEnterGroup();
                                    RaiseEnterGroupEvent();
                                }
                                if (_iGroupLevel >= 0)
                                    _previousStates.Push(_state);
                                ++_iGroupLevel;
                                break;

                            case '}':
                                _nCharsToSkip = 0;
                                if (_iGroupLevel >= 0)
                                {
                                    bool skipGroup = _state.SkipGroup;
                                    if (_iGroupLevel > 0)
                                    {
                                        _state = _previousStates.Pop();
                                        // ExitGroup is suppressed only when both the closing group
                                        // and its parent are skipped. This keeps it paired with
                                        // EnterGroup, which was raised before the skip was set in
                                        // the group that started skipping.
                                        if (!skipGroup || !_state.SkipGroup)
                                        {
                                            OnExitGroup();
                                            RaiseExitGroupEvent();
                                        }
                                    }
                                    --_iGroupLevel;
                                    // The font table ends once the level drops below the level at
                                    // which \fonttbl was seen.
                                    if (_parsingFontTable && _iGroupLevel < _iFontTableGroupLevel)
                                        _parsingFontTable = false;
                                    // Closing the root group ends parsing, and anything after the
                                    // final '}' is never read.
                                    if (_iGroupLevel == -1)
                                    {
                                        _stopReason = RtfParserStopReason.EndOfDocument;
                                        break;
                                    }
                                }
                                else
                                {
                                    // A '}' before any '{' is rejected as BadFormat, and the state
                                    // is reset.
                                    _state = RtfParserState.Default;
                                    _stopReason = RtfParserStopReason.BadFormat;
                                    success = false;
                                    break;
                                }
                                break;

                            case '\\':
                                _tokenType = TokenType.ControlWordName;
                                break;

                            default:
                                // The two hex digits build one byte, which is decoded with the
                                // current group's encoding. For example, "\'e9" gives 14 shifted
                                // left by 4, which is 224, plus 9, which is 233.
                                if (_hexDataOccurred)
                                {
                                    if (_c >= '0' && _c <= '9')
                                        _hexData += _c - '0';
                                    else if (_c >= 'a' && _c <= 'f')
                                        _hexData += 10 + (_c - 'a');
                                    else if (_c >= 'A' && _c <= 'F')
                                        _hexData += 10 + (_c - 'A');
                                    else
                                    {
                                        // A non-hex digit emits '?' and is then processed again as
                                        // ordinary input.
                                        ProcessCharacter('?');
                                        _hexDataOccurred = false;
                                        _readNextChar = false;
                                        break;
                                    }
                                    if (--_nNibbles == 1)
                                        _hexData = _hexData << 4;
                                    else
                                    {
                                        ansiByte[0] = (byte)_hexData;
                                        try
                                        {
                                            // A byte the encoding cannot decode is dropped
                                            // silently.
                                            ProcessCharacter(_state.Encoding.GetChars(ansiByte)[0]);
                                        }
                                        catch { }
                                        _hexDataOccurred = false;
                                    }
                                }
                                else
                                    ProcessCharacter(_c);
                                break;
                        }
                        break;

                    case TokenType.ControlWordName:
                        if ((_c >= 'a' && _c <= 'z') || (_c >= 'A' && _c <= 'Z'))
                        {
                            _controlWordNameBuffer.Append(_c);
                            _nCharsToSkip = 0;
                        }
                        else if (_controlWordNameBuffer.Length == 0)
                        {
                            switch (_c)
                            {
                                case '\'':
                                    _hexDataOccurred = true;
                                    _hexData = 0;
                                    _nNibbles = 2;
                                    break;

                                // \* marks the following word as optional. If no table knows that
                                // word, its group is skipped.
                                case '*':
                                    if (!_state.SkipGroup)
                                        _maySkipGroup = true;
                                    _nCharsToSkip = 0;
                                    break;

                                default:
                                    // Escaped braces and backslashes are emitted literally. Any
                                    // other single symbol is dispatched as a one-character control
                                    // word, for example "\~" becomes a non-breaking space.
                                    if (_c == '{' || _c == '}' || _c == '\\')
                                        ProcessCharacter(_c);
                                    else
                                    {
                                        _controlWordNameBuffer.Append(_c);
                                        DispatchControlWord();
                                        _controlWordNameBuffer.Clear();
                                    }
                                    break;
                            }

                            _tokenType = TokenType.Text;
                        }
                        else
                        {
                            // A '-' starts a negative parameter. Any other character that ends the
                            // name is processed again in parameter state, as either a digit or a
                            // delimiter.
                            if (_c == '-')
                                _controlWordParameterBuffer.Append(_c);
                            else
                                _readNextChar = false;
                            _tokenType = TokenType.ControlWordParameter;

                        }
                        break;

                    case TokenType.ControlWordParameter:
                        if (_c >= '0' && _c <= '9')
                            _controlWordParameterBuffer.Append(_c);
                        else
                        {
                            // A single space after a control word is part of the word and is
                            // consumed. Any other delimiter is processed again as text, so in "\b0
                            // x" the space is dropped while in "\par}" the brace is kept.
                            if (_c != ' ')
                                _readNextChar = false;
                            DispatchControlWord();
                            _controlWordNameBuffer.Clear();
                            _controlWordParameterBuffer.Clear();
                            _tokenType = TokenType.Text;
                        }
                        break;
                }

                if (_stopReason != RtfParserStopReason.None)
                    break;
            }
            if (_suspended && _stopReason == RtfParserStopReason.None)
                _stopReason = RtfParserStopReason.Suspended;

            // OnStop and Stop are raised on every exit, including Suspend, so a Stop handler must
            // check StopReason.
            OnStop();
            RaiseStopEvent();

            return success;
        }

        /// <summary>
        /// Переводит парсер в состояние ожидания.
        /// </summary>
        public void Suspend()
        {
            _suspended = true;
        }

        /// <summary>
        /// Освобождает неуправляемые ресурсы, используемые <see cref="RtfParser"/>, а дополнительно 
        /// освобождает управляемые ресурсы.
        /// </summary>
        /// <param name="disposing">True для освобождения управляемых и неуправляемых ресурсов; False для освобождения только неуправляемых ресурсов.</param>
        /// <remarks>
        /// Если данная функция вызывается из метода <see cref="Dispose()"/>, параметр <paramref name="disposing"/> будет равен true. 
        /// Если же функция вызывается деструктором, параметр <paramref name="disposing"/> будет равен false.
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_source != null)
                        _source.Dispose();
                }
                _disposed = true;
            }
        }
        #endregion // Public methods

        #region Private methods

        /// <summary>
        /// Определяет текущее управляющее слово.
        /// </summary>
        private void DispatchControlWord()
        {
            string controlWord = _controlWordNameBuffer.ToString();
            int? parameter = null;
            if (_controlWordParameterBuffer.Length > 0)
            {
                int temp = 0;
                // A parameter outside the int range fails to parse and is treated as absent.
                if (Int32.TryParse(_controlWordParameterBuffer.ToString(), out temp))
                    parameter = temp;
            }
            // The mandatory words run before the skip check, so encoding and font-table state is
            // updated even inside skipped groups.
            if (ProcessControlWordMandatory(controlWord, parameter))
                return;

            if (_state.SkipGroup)
                return;

            if (
              !ProcessControlWord(controlWord, parameter) &&
              !ProcessControlWordDefault(controlWord, parameter))
            {
                // Only a \*-marked word that neither table recognises turns on skipping for its
                // group.
                if (_maySkipGroup)
                {
                    _state.SkipGroup = true;
                    _maySkipGroup = false;
                }
            }
        }

        /// <summary>
        /// Обрабатывает управляющие слова исключительного назначения.
        /// </summary>
        /// <param name="controlWord">Обнаруженное управляющее слова.</param>
        /// <param name="parameter">Параметр управляющего слова (если есть).</param>
        /// <returns>True если <paramref name="controlWord"/> - несущественное управляющее слово; False - в противном случае.</returns>
        /// <remarks>
        /// Данная функция определяет внутреннее состояние разборщика. Здесь обрабатываются лишь управляющие слова, информация о которых
        /// содержится в <see cref="DefaultControlWordsTable"/> и являющиеся частью <b>PelviRa RTF</b>-формата.
        /// </remarks>
        private bool ProcessControlWordMandatory(string controlWord, int? parameter)
        {
            switch (controlWord)
            {
                case "bin":
                    if (parameter.HasValue)
                    {
                        // Inside a skipped group the binary block is consumed at once. Otherwise
                        // the count is kept so a handler can read the data, or so the default
                        // handling can skip it.
                        if (_state.SkipGroup)
                        {
                            _nBytesToSkip = parameter.Value;
                            Skip(_nBytesToSkip);
                        }
                        else
                        {
                            _nBytesToSkip = parameter.Value;
                        }
                    }
                    return false;

                case "ansicpg":
                    if (parameter.HasValue)
                    {
                        // The parameter is narrowed to 16 bits, so a negative value wraps, for
                        // example -1 becomes 65535. The encoding becomes both the default and the
                        // current one.
                        _defaultEncoding = GetEncoding((ushort)parameter.Value);
                        _state.Encoding = _defaultEncoding;
                    }
                    return false;

                case "cpg":
                    // \cpg and \fcharset count only inside the font table. They apply to the font
                    // number given by the last \f.
                    if (parameter.HasValue && _parsingFontTable)
                    {
                        _fontTable[_state.FontKey] = GetEncoding(parameter.Value);
                    }
                    return false;

                case "fcharset":
                    if (parameter.HasValue && _parsingFontTable)
                    {
                        int codePage = 0;
                        if (CharsetToCodepageMap.TryGetValue(parameter.Value, out codePage))
                        {
                            _fontTable[_state.FontKey] = GetEncoding(codePage);
                        }
                    }
                    return false;

                case "f":
                    if (parameter.HasValue)
                    {
                        _state.FontKey = parameter.Value;
                        // Outside the font table, \f switches the current encoding to that font's
                        // entry. An unknown font number falls back to the document default.
                        if (!_parsingFontTable)
                        {
                            if (!_fontTable.TryGetValue(_state.FontKey, out _state.Encoding))
                                _state.Encoding = _defaultEncoding;
                        }
                    }
                    return false;

                case "fonttbl":
                    // This returns false on purpose. The default table then marks \fonttbl as a
                    // destination, which skips the group and sets _fontTableSkipped, while \f,
                    // \cpg and \fcharset inside it are still recorded here.
                    _iFontTableGroupLevel = _iGroupLevel;
                    _parsingFontTable = true;
                    return false;

                case "plain":
                    // \plain restores the document encoding and ends hidden text.
                    _state.Encoding = _defaultEncoding;
                    _ignoreHiddenText = false;
                    return false;

                case "uc":
                    _state.UnicodeReplacerLength = (parameter.HasValue ? parameter.Value : 0);
                    return true;

                case "u":
                    if (parameter.HasValue)
                        ProcessCharacter((char)parameter.Value);
                    // The fallback count is set after the character is emitted, so the next N
                    // characters, including hex escapes, are dropped.
                    _nCharsToSkip = _state.UnicodeReplacerLength;
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Обрабатывает управляющие слова, информация о которых содержится в таблице <see cref="_controlWordsTable"/>.
        /// </summary>
        /// <param name="controlWord">Обнаруженное управляющее слова.</param>
        /// <param name="parameter">Параметр управляющего слова (если есть).</param>
        /// <returns>True если <paramref name="controlWord"/> является частью таблицы <see cref="_controlWordsTable"/>; False - в противном случае.</returns>
        private bool ProcessControlWord(string controlWord, int? parameter)
        {
            RtfControlWordMetadata metadata;
            // The caller's table is consulted before the built-in one, so it can take over any
            // built-in word.
            if (_controlWordsTable != null && _controlWordsTable.TryGetMetadata(controlWord, out metadata))
            {
                _maySkipGroup = false;
                RtfControlWordOccurredEventArgs args = null;
                // A parameter is passed on when present. A toggle without one is reported as 1,
                // meaning on.
                if (parameter != null)
                {
                    args = new RtfControlWordOccurredEventArgs(controlWord, parameter.Value, metadata);
                }
                else if (metadata.ControlWordType == RtfControlWordType.Toggle)
                {
                    args = new RtfControlWordOccurredEventArgs(controlWord, 1, metadata);
                }
                else
                {
                    args = new RtfControlWordOccurredEventArgs(controlWord, metadata);
                }
                this.OnControlWordOccurred(args);
                this.RaiseControlWordOccurredEvent(args);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Обрабатывает управляющие слова, информация о которых не содержится в таблице <see cref="_controlWordsTable"/>.
        /// Данным функция содержит стандартную обработку управляющих слов согласно спецификации RTF 1.9.1.
        /// </summary>
        /// <param name="controlWord">Обнаруженное управляющее слова.</param>
        /// <param name="parameter">Параметр управляющего слова (если есть).</param>
        /// <returns>True если <paramref name="controlWord"/> является частью <see cref="DefaultControlWordsTable"/>; False - в противном случае.</returns>
        private bool ProcessControlWordDefault(string controlWord, int? parameter)
        {
            RtfControlWordMetadata metadata;
            if (!DefaultControlWordsTable.TryGetMetadata(controlWord, out metadata))
                return false;

            _maySkipGroup = false;
            if (metadata.ControlWordType == RtfControlWordType.Symbol)
            {
                RtfSymbolMetadata symbolMetadata = metadata as RtfSymbolMetadata;
                if (symbolMetadata != null)
                {
                    string symbolReplacementText = symbolMetadata.SymbolReplacementText;
                    // Each character of the replacement goes through ProcessCharacter, so a
                    // two-character CR LF consumes two pending fallback skips.
                    for (int i = 0; i < symbolReplacementText.Length; ++i)
                        ProcessCharacter(symbolReplacementText[i]);
                }
                return true;
            }

            if (metadata.ControlWordType == RtfControlWordType.Destination)
            {
                if (controlWord == "fonttbl")
                    _fontTableSkipped = true;
                _state.SkipGroup = true;
                return true;
            }
            switch (controlWord)
            {
                case "bin":
                    // Binary data that no handler read during the ControlWordOccurred event is
                    // skipped here, so it is never parsed as RTF.
                    if (_nBytesToSkip > 0)
                        Skip(_nBytesToSkip);
                    return true;

                case "v":
                    // "\v" and "\v1" hide text, and "\v0" shows it again.
                    _ignoreHiddenText = (parameter.HasValue ? parameter.Value != 0 : true);
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Обрабатывает текстовый символ.
        /// </summary>
        /// <param name="c">Символ.</param>
        private void ProcessCharacter(char c)
        {
            // Fallback skipping is counted before any other check, so dropped fallback characters
            // use up the count even when they would be hidden anyway.
            if (_nCharsToSkip > 0)
            {
                --_nCharsToSkip;
                return;
            }
            // The text of a skipped font table, such as font names, is never reported.
            if (_parsingFontTable && _fontTableSkipped)
                return;
            if (!_state.SkipGroup && !_ignoreHiddenText && !_ignoreAnyText)
            {
                RtfCharacterOccuredEventArgs args = new RtfCharacterOccuredEventArgs(c, ++_characterIndex);
                OnCharacterOccured(args);
                RaiseCharacterOccuredEvent(args);
            }
        }

        /// <summary>
        /// Обрабатывает текост.
        /// </summary>
        /// <param name="text">Текст.</param>
        private void ProcessText(string text)
        {
            if (!String.IsNullOrEmpty(text))
            {
                foreach (char c in text)
                    ProcessCharacter(c);
            }
        }

        /// <summary>
        /// Читает все СИМВОЛЫ из входного потока и обрабатывает их.
        /// </summary>
        private void ReadAllSourceText()
        {
            try
            {
                int nextChar = 0;
                // Read errors end the loop silently, and the characters already emitted are kept.
                while ((nextChar = _source.Read()) != -1)
                    ProcessCharacter((char)nextChar);
            }
            catch (Exception)
            {
            }
        }
        #endregion // Private methods

        private enum TokenType
        {
            Text,
            ControlWordName,
            ControlWordParameter
        }
    }
}
