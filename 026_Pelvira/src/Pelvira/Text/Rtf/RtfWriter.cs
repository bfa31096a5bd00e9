/*
 * Builds RTF output, plus a plain Unicode copy of the non-service text, on a single-use writer
 * that moves from Initial to Opened to Closed; content methods act only while Opened.
 * CloseDocument then puts the header (font table, optional \mcfts, color table) in front, closes
 * any open groups and adds the outer brace. While an embedding is open, output goes to a separate
 * buffer, and CloseEmbedding splices it back in the layout chosen by Format: hidden tag markup for
 * CxEdit or nested destination groups for TT. WriteEmbedding runs this itself, parsing the
 * embedding value with an RtfReader whose events call back into Write and the paragraph methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Pelvira.Text.Rtf
{
  /// <summary>
  /// Формирует обработанный текст, включая встроенные вложения,
  /// в выбранном формате.
  /// </summary>
  public class RtfWriter
  {
    /// <summary>
    /// Chosen once in the constructor; it decides how BeginEmbedding and CloseEmbedding lay out
    /// embeddings, and any other value makes them write nothing and return false or true without
    /// output.
    /// </summary>
    private readonly RtfFormat _format;
    /// <summary>
    /// Written into the header as \mcfts plus its integer value by CloseDocument, and only when it
    /// differs from Default.
    /// </summary>
    private RtfFractionTextSize _fractionTextSize;
    private readonly RtfWriterState _state;
    /// <summary>
    /// Backing list shared with _colorTable; GetColorIndex appends to it while writing, and
    /// CloseDocument reads the table only at the end, so colors added late still reach the header.
    /// </summary>
    private readonly List<RtfColor> _colors;
    private readonly RtfColorTable _colorTable;

    /// <summary>
    /// Depth of groups opened by BeginGroup and not yet closed; CloseGroup refuses to go below
    /// zero.
    /// </summary>
    private int _iGroupLevel;
    /// <summary>
    /// True when the last thing written was a control word with no delimiter after it, such as \par
    /// or \tab, so that the next ASCII character must be preceded by a space to keep the reader
    /// from taking it as part of the word.
    /// </summary>
    private bool _lastTextIsControlText;
    /// <summary>
    /// Set by any group, control word or embedding markup; RtfUtils.Concat uses it to return
    /// RtfText when set and UnicodeText otherwise.
    /// </summary>
    private bool _containsControlText;
    private readonly StringBuilder _rtfTextBuffer;
    private readonly StringBuilder _unicodeTextBuffer;
    /// <summary>
    /// Starts false, so the first BeginNewParagraph adds no line break to the Unicode text.
    /// </summary>
    private bool _paragraphClosed;
    /// <summary>
    /// Non-null only while an embedding is open; it redirects CurrentBuffer, and BeginEmbedding
    /// refuses a second one until CloseEmbedding clears it.
    /// </summary>
    private RtfEmbedding _embedding;
    private readonly StringBuilder _embeddingValueBuffer;
    private RtfWriterDocumentState _documentState;
    private RtfWriterContent _content;

    /// <summary>
    /// Per-reader data attached through RtfReader.Tag in WriteEmbedding; the flag defers a
    /// paragraph close so that the embedding's final paragraph mark is not written.
    /// </summary>
    private class EmbeddingReaderData
    {
      public bool NeedCloseCurrentParagraph;
    }

    /// <summary>
    /// Создает новый форматировщик, записывающий вывод 
    /// в выбранном формате.
    /// </summary>
    /// <param name="format">Формат вывода.</param>
    public RtfWriter(RtfFormat format)
    {
      // The state object gets a reference back to this writer, so it must be built after the
      // format is stored.
      _format = format;
      _state = new RtfWriterState(this);
      _rtfTextBuffer = new StringBuilder();
      _unicodeTextBuffer = new StringBuilder();
      _colors = new List<RtfColor>();
      _colorTable = new RtfColorTable(_colors);
      _embeddingValueBuffer = new StringBuilder();
    }

    /// <summary>
    /// Формат вывода.
    /// </summary>
    public RtfFormat Format { get { return _format; } }
    /// <summary>
    /// Указывает, обрабатывать ли вхождения последовательностей символов,
    /// начинающихся с символа '/', как указание масштаба текста.
    /// </summary>
    public RtfFractionTextSize FractionTextSize
    {
      get { return _fractionTextSize; }
      set
      {
        // Ignored once the document is closed, because the header that uses the value has already
        // been written.
        if (DocumentState != RtfWriterDocumentState.Closed)
          _fractionTextSize = value;
      }
    }
    /// <summary>
    /// Состояние документа форматировщика.
    /// </summary>
    public RtfWriterDocumentState DocumentState { get { return _documentState; } }
    /// <summary>
    /// Таблица цветов текущего документа.
    /// </summary>
    public RtfColorTable ColorTable { get { return _colorTable; } }
    /// <summary>
    /// Уровень вложенности группы.
    /// </summary>
    public int GroupLevel { get { return _iGroupLevel; } }
    /// <summary>
    /// Состояние форматировщика.
    /// </summary>
    public RtfWriterState State { get { return _state; } }
    /// <summary>
    /// Указывает, содержит ли вывод управляющие последовательности.
    /// </summary>
    public bool ContainsControlText { get { return _containsControlText; } }
    /// <summary>
    /// Виды вложенного содержимого.
    /// </summary>
    public RtfWriterContent Content { get { return _content; } }
    /// <summary>
    /// Обработанный текст формата RTF.
    /// </summary>
    public string RtfText { get { return _rtfTextBuffer.ToString(); } }
    /// <summary>
    /// Юникодная версия обработанного текста.
    /// </summary>
    public string UnicodeText { get { return _unicodeTextBuffer.ToString(); } }
    /// <summary>
    /// Every write goes through this, so anything written between BeginEmbedding and CloseEmbedding
    /// collects in the embedding buffer instead of the document.
    /// </summary>
    private StringBuilder CurrentBuffer { get { return _embedding != null ? _embeddingValueBuffer : _rtfTextBuffer; } }

    /// <summary>
    /// Начинает новую группу локализации обрабатываемого текста.
    /// </summary>
    /// <returns>Уровень вложенности новой группы.</returns>
    public int BeginGroup()
    {
      // Passing null writes only the opening brace, because WriteControlWord skips an empty name.
      return BeginGroup(null);
    }

    /// <summary>
    /// Начинает новую группу локализации обрабатываемого текста.
    /// </summary>
    /// <param name="destination">Назначение новой группы.</param>
    /// <returns>Уровень вложенности новой группы.</returns>
    public int BeginGroup(string destination)
    {
      return BeginGroup(destination, false);
    }

    /// <summary>
    /// Начинает новую группу локализации обрабатываемого текста.
    /// </summary>
    /// <param name="destination">Назначение новой группы.</param>
    /// <param name="canBeIgnored">Указывает, может ли читатель проигнорировать новую группу
    /// в случае, если не знает назначения.</param>
    /// <returns>Уровень вложенности новой группы.</returns>
    public int BeginGroup(string destination, bool canBeIgnored)
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return -1;

      // Fix runs before the brace, so pending formatting is emitted outside the new group;
      // SaveCurrent runs after, so CloseGroup's RestorePrevious comes back to this point.
      _state.Fix();

      // The \* prefix marks the destination as one a reader may skip if it does not know it, for
      // example "{\*\mcaddress".
      if (canBeIgnored)
        CurrentBuffer.Append(@"{\*");
      else
        CurrentBuffer.Append('{');

      _lastTextIsControlText = false;
      _containsControlText = true;

      WriteControlWord(destination);
      _state.SaveCurrent();

      // Returns the new depth, e.g. 1 for the first group opened at depth 0.
      return ++_iGroupLevel;
    }

    /// <summary>
    /// Закрывает текущую группу.
    /// </summary>
    /// <returns>Закроет ли метод какую-либо группу (если результат равен -1) или
    /// закрывает какую группу.</returns>
    public int CloseGroup()
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return -1;

      // Returns the depth after closing, so depth 2 gives 1, then 0, then -1 once nothing is open;
      // the loop in CloseDocument stops on that -1, not on 0.
      if (GroupLevel > 0)
      {
        CurrentBuffer.Append('}');

        _lastTextIsControlText = false;
        _containsControlText = true;
        _state.RestorePrevious();

        return --_iGroupLevel;
      }

      return -1;
    }

    /// <summary>
    /// Открывает документ для записи обработанного текста.
    /// </summary>
    /// <returns>Откроет ли метод документ.</returns>
    public bool OpenDocument()
    {
      // Only a writer in its initial state can be opened, so a closed writer cannot be reopened.
      if (DocumentState != RtfWriterDocumentState.Initial)
        return false;

      SetDocumentState(RtfWriterDocumentState.Opened);
      return true;
    }

    /// <summary>
    /// Закрывает документ и подготавливает вывод.
    /// </summary>
    /// <returns>Закроет ли метод документ.</returns>
    public bool CloseDocument()
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return false;

      // An open embedding is flushed first, so its buffered value reaches _rtfTextBuffer before
      // the header is added and the groups are closed.
      if (_embedding != null)
        CloseEmbedding();

      // The header is built only at the end because the color table and FractionTextSize can
      // change until then.
      StringBuilder prefix = new StringBuilder();
      prefix.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil\fcharset0 CS Standard;}}");

      if (FractionTextSize != RtfFractionTextSize.Default)
        prefix.Append(@"\mcfts" + ((int)FractionTextSize).ToString());

      prefix.Append("\r\n");

      if (ColorTable.Count > 0)
      {
        prefix.Append(ColorTable.ToRtf());
        prefix.Append("\r\n");
      }

      // With the header inserted at position 0, the final '}' below closes the brace opened by
      // {\rtf1, after the still-open groups have been closed.
      _rtfTextBuffer.Insert(0, prefix.ToString());

      while (CloseGroup() != -1) ;

      _rtfTextBuffer.Append('}');

      SetDocumentState(RtfWriterDocumentState.Closed);
      return true;
    }

    /// <summary>
    /// Начинает новую строку.
    /// </summary>
    public void NewLine()
    {
      // The raw CR LF only lays out the RTF source, since RTF readers ignore it as text; it is not
      // added to the Unicode text.
      if (DocumentState != RtfWriterDocumentState.Opened)
        return;

      CurrentBuffer.Append("\r\n");
    }

    /// <summary>
    /// Пишет участок текста.
    /// </summary>
    /// <param name="text">Участок текста.</param>
    public void Write(string text)
    {
      Write(text, false);
    }

    /// <summary>
    /// Пишет участок текста.
    /// </summary>
    /// <param name="text">Участок текста.</param>
    /// <param name="service">Указывает, является ли служебным данный участок текста.</param>
    public void Write(string text, bool service)
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return;

      // Null or empty text is ignored, and then Fix is not called either.
      if (!string.IsNullOrEmpty(text))
      {
        _state.Fix();
        WriteText(text, service);
        _lastTextIsControlText = false;
      }
    }

    /// <summary>
    /// Пишет объект, используя его строковое представление.
    /// </summary>
    /// <param name="obj">Объект.</param>
    public void Write(object obj)
    {
      Write(obj, false);
    }

    /// <summary>
    /// Пишет объект, используя его строковое представление.
    /// </summary>
    /// <param name="obj">Объект.</param>
    /// <param name="service">Указывает, является ли служебным данный объект.</param>
    public void Write(object obj, bool service)
    {
      if (obj != null)
      {
        // A Guid is written in upper-case default format, e.g. 0A1B...-... with hyphens and no
        // braces.
        if (obj is Guid)
          Write(((Guid)obj).ToString().ToUpper(), service);
        else
          Write(obj.ToString(), service);
      }
    }

    /// <summary>
    /// Пишет управляющее слово без параметров.
    /// </summary>
    /// <param name="controlWordName">Имя управляющего слова.</param>
    public void WriteControlWord(string controlWordName)
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return;

      if (!string.IsNullOrEmpty(controlWordName))
      {
        StringBuilder buffer = CurrentBuffer;
        buffer.Append('\\');
        buffer.Append(controlWordName);
        // A name ending in a space, such as "b ", already carries its delimiter; "b" alone makes
        // the next ASCII character get a space, so Write("x") gives "\b x".
        _lastTextIsControlText = controlWordName[controlWordName.Length - 1] != ' ';
        _containsControlText = true;
      }
    }

    /// <summary>
    /// Пишет управляющее слово со знаковым параметром.
    /// </summary>
    /// <param name="controlWordName">Имя управляющего слова.</param>
    /// <param name="parameter">Параметр.</param>
    public void WriteControlWord(string controlWordName, short parameter)
    {
      WriteControlWord(controlWordName, (int)parameter);
    }

    /// <summary>
    /// Пишет управляющее слово с целочисленным параметром.
    /// </summary>
    /// <param name="controlWordName">Имя управляющего слова.</param>
    /// <param name="parameter">Параметр.</param>
    public void WriteControlWord(string controlWordName, int parameter)
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return;

      if (!string.IsNullOrEmpty(controlWordName))
      {
        // The integer is appended right after the name, so a negative value gives e.g. "\fs-4",
        // and "\fs" with 24 gives "\fs24".
        var buffer = CurrentBuffer;
        buffer.Append('\\');
        buffer.Append(controlWordName);
        buffer.Append(parameter);
        _lastTextIsControlText = controlWordName[controlWordName.Length - 1] != ' ';

        if (parameter != State.TextFormat._defaults.FontSize)
          _containsControlText = true;
      }
    }
    /// <summary>
    /// Добавляет вложенное содержимое в коллекцию видов вложенного содержимого форматировщика.
    /// </summary>
    /// <param name="content">Добавляемое вложенное содержимое.</param>
    /// <returns>Возвращает новое значение видов вложенного содержимого форматировщика.</returns>
    public RtfWriterContent AddContent(RtfWriterContent content)
    {
      // Flags are OR-combined, so adding the same kind twice leaves the value unchanged.
      return _content |= content;
    }
    /// <summary>
    /// The state object is told only when the value really changes.
    /// </summary>
    private void SetDocumentState(RtfWriterDocumentState documentState)
    {
      if (_documentState != documentState)
      {
        _documentState = documentState;
        State.SetDocumentState(documentState);
      }
    }

    private void WriteText(string text, bool service)
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return;

      if (string.IsNullOrEmpty(text))
        return;

      // Service text, such as attribute values and destination contents, goes into the RTF output
      // but is kept out of the Unicode text.
      if (!service)
        _unicodeTextBuffer.Append(text);

      var buffer = CurrentBuffer;
      bool skipNewLine = false;

      for (int i = 0, length = text.Length; i < length; i++)
      {
        char ch = text[i];

        // A CR LF pair gives a single \par: the '\n' right after '\r' is skipped, so "a\r\nb"
        // becomes "a\par b", while a lone CR or LF each gives its own \par.
        if (skipNewLine)
        {
          skipNewLine = false;

          if (ch == '\n')
            continue;
        }

        switch (ch)
        {
          // The backslash is written here and the character itself falls through to the ASCII
          // branch; clearing the flag first keeps a delimiter space from landing between the
          // backslash and the brace, e.g. after \par, "{" becomes "\{" and not "\ {".
          case '\\':
          case '{':
          case '}':
            buffer.Append('\\');
            _lastTextIsControlText = false;
            break;
          case '\t':
            buffer.Append("\\tab");
            _lastTextIsControlText = true;
            continue;
          case '\r':
            buffer.Append("\\par");
            _lastTextIsControlText = true;
            skipNewLine = true;
            continue;
          case '\n':
            buffer.Append("\\par");
            _lastTextIsControlText = true;
            continue;
          // The non-breaking space becomes the control symbol \~, which needs no delimiter, so the
          // flag is cleared.
          case '\u00A0':
            buffer.Append("\\~");
            _lastTextIsControlText = false;
            continue;
          // ' - символ 145, "умная кавычка" (одниночная)
          // • - символ 149, точка для списка
          case '\u0091':
          case '•':
            buffer.Append("\\bullet");
            _lastTextIsControlText = true;
            continue;
        }

        // Printable ASCII is copied as is, with a space first only if a control word came just
        // before it.
        if (ch >= ' ' && ch <= (char)127)
        {
          if (_lastTextIsControlText)
            buffer.Append(' ');

          buffer.Append(ch);
          _lastTextIsControlText = false;
        }
        else
        {
          buffer.Append(@"\u");
          buffer.Append(((short)ch).ToString(CultureInfo.InvariantCulture));
          buffer.Append('?');
          _lastTextIsControlText = false;
        }
      }
    }

    /// <summary>
    /// Index 0 is kept for RtfColor.Default: on an empty list, asking for red first adds Default
    /// and then red and returns 1; an equal color already present returns its existing index, so
    /// duplicates are never added.
    /// </summary>
    internal int GetColorIndex(RtfColor color)
    {
      if (_colors.Count == 0)
        _colors.Add(RtfColor.Default);

      int index = _colors.IndexOf(color);

      if (index == -1)
      {
        _colors.Add(color);
        index = _colors.Count - 1;
      }

      return index;
    }

    /// <summary>
    /// A paragraph end only sets the flag the first time and is closed later, when more text or a
    /// new paragraph follows. For paragraphs "A" and "B", the end of A becomes \par when B starts,
    /// while the end of B stays pending and is never written.
    /// </summary>
    private void EmbeddingReader_ElementOccurred(object sender, RtfElementOccuredEventArgs e)
    {
      RtfReader reader = (RtfReader)sender;
      EmbeddingReaderData data = (EmbeddingReaderData)reader.Tag;

      if (e.ElementType == RtfElementType.Paragraph)
      {
        if (e.ElementEnd)
        {
          if (data.NeedCloseCurrentParagraph)
            CloseCurrentParagraph();
          else
            data.NeedCloseCurrentParagraph = true;
        }
        else
        {
          if (data.NeedCloseCurrentParagraph)
          {
            CloseCurrentParagraph();
            data.NeedCloseCurrentParagraph = false;
          }

          BeginNewParagraph();
        }
      }
    }

    private void EmbeddingReader_TextFragmentOccurred(object sender, RtfTextFragmentOccurredEventArgs e)
    {
      RtfReader reader = (RtfReader)sender;
      EmbeddingReaderData data = (EmbeddingReaderData)reader.Tag;

      // A pending paragraph end from the embedding value is written only now that more text
      // follows it.
      if (data.NeedCloseCurrentParagraph)
      {
        CloseCurrentParagraph();
        data.NeedCloseCurrentParagraph = false;
      }

      // Each fragment takes the formatting the embedding reader reports before it is written into
      // the open embedding's buffer.
      _state.Set(reader.State, reader.Features);
      Write(e.Text);
    }

    /// <summary>
    /// Записывает заданный встроенный элемент.
    /// </summary>
    /// <param name="embedding">Встроенный элемент.</param>
    /// <returns>Запишет ли метод заданный встроенный элемент.</returns>
    public bool WriteEmbedding(RtfEmbedding embedding)
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return false;

      // Only one embedding can be open at a time; a null embedding is refused too.
      if ((_embedding != null) || (embedding == null))
        return false;

      try
      {
        // The current state is fixed and saved before the embedding; the finally block restores it
        // even when BeginEmbedding fails, so formatting from the value cannot leak into the text
        // after it.
        _state.Fix();
        _state.SaveCurrent();
        _state.Purge();

        if (!BeginEmbedding(embedding))
          return false;

        // The value is parsed with all features and no flags, and the handlers find their
        // EmbeddingReaderData through Tag, so Tag must be set before Start.
        RtfReader embeddingReader = RtfReader.ForString(embedding.Value);
        embeddingReader.Features = RtfFeatures.All;
        embeddingReader.Flags = RtfReaderFlags.None;
        embeddingReader.Tag = new EmbeddingReaderData();
        embeddingReader.TextFragmentOccurred += EmbeddingReader_TextFragmentOccurred;
        embeddingReader.ElementOccurred += EmbeddingReader_ElementOccurred;
        embeddingReader.Start();
        // The reset to defaults and the Fix run while the embedding is still open, so any output
        // they produce lands in the embedding buffer before CloseEmbedding splices it in.
        _state.Set(_state.Defaults, RtfFeatures.All);
        _state.Fix();

        return CloseEmbedding();
      }
      finally
      {
        _state.RestorePrevious();
      }
    }

    /// <summary>
    /// Начинает запись вложенного элемента.
    /// </summary>
    /// <param name="embedding">Вложенный элемент.</param>
    /// <returns>Запишет ли метод вложенный элемент.</returns>
    public bool BeginEmbedding(RtfEmbedding embedding)
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return false;

      if ((_embedding != null) || (embedding == null))
        return false;

      // CxEdit writes only a service space to the main buffer here; all the markup is written by
      // CloseEmbedding. Setting the flag makes the first ASCII character of the value get a
      // leading space.
      if (Format == RtfFormat.CxEdit)
      {
        Write(" ", true);
        _embedding = embedding;
        _lastTextIsControlText = true;
      }
      else if (Format == RtfFormat.TT)
      {
        // For TT, "{\mcembed" and the type word go to the main buffer, and _embedding is set only
        // after them, so that "{\mcval" and the value text go to the embedding buffer.
        BeginGroup("mcembed");

        switch (embedding.Type)
        {
          case RtfEmbeddingType.Hyperlink: WriteControlWord("mchref"); break;
          case RtfEmbeddingType.Object: WriteControlWord("mcobj"); break;
          case RtfEmbeddingType.Reference: WriteControlWord("mcref"); break;
          case RtfEmbeddingType.SpecPositionReference: WriteControlWord("mcspcref"); break;
        }

        _embedding = embedding;
        BeginGroup("mcval");
      }

      return true;
    }

    /// <summary>
    /// Завершает запись открытого вложенного элемента.
    /// </summary>
    /// <returns>Закроет ли метод открытый вложенный элемент.</returns>
    public bool CloseEmbedding()
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return false;

      if (_embedding == null)
        return false;

      RtfEmbedding embedding = _embedding;
      RtfEmbeddingType embeddingType = _embedding.Type;

      if (Format == RtfFormat.CxEdit)
      {
        // _embedding is cleared first, so the attribute values written below go to the main buffer
        // instead of the embedding buffer.
        _embedding = null;
        string tag = null;
        List<KeyValuePair<string, object>> attributes = null;

        if (embeddingType == RtfEmbeddingType.Hyperlink)
        {
          tag = "a";

          // A hyperlink becomes <a href="...">; a null address gives an empty href.
          string address = ((RtfEmbeddedHyperlink)embedding).Address ?? string.Empty;
          attributes = new List<KeyValuePair<string, object>>
          {
            new KeyValuePair<string, object>("href", address)
          };
        }
        else if (embeddingType == RtfEmbeddingType.Object)
        {
          tag = "obj";

          RtfEmbeddedObject embeddedObject = (RtfEmbeddedObject)embedding;
          attributes = new List<KeyValuePair<string, object>>();

          Guid clsid = embeddedObject.ClassId;

          // A class attribute is added only for a non-empty ClassId, in braced upper-case form;
          // the braces are then escaped by Write as \{ and \}.
          if (clsid != Guid.Empty)
          {
            string strValue = clsid.ToString("B").ToUpper();
            attributes.Add(new KeyValuePair<string, object>("class", strValue));
          }

          string stream = embeddedObject.EncodedStream ?? string.Empty;
          attributes.Add(new KeyValuePair<string, object>("stream", stream));

          if (embeddedObject.StyleOverridden)
            attributes.Add(new KeyValuePair<string, object>("style", "-1"));

          // An inscribed object gets zoom="-1" in place of any vert attribute; Bottom adds no vert
          // attribute.
          if (embeddedObject.Inscribed)
            attributes.Add(new KeyValuePair<string, object>("zoom", "-1"));
          else
          {
            if (embeddedObject.VerticalAlignment == VerticalAlignment.Top)
              attributes.Add(new KeyValuePair<string, object>("vert", "top"));
            else if (embeddedObject.VerticalAlignment == VerticalAlignment.Center)
              attributes.Add(new KeyValuePair<string, object>("vert", "center"));
          }
        }
        else if (embeddingType == RtfEmbeddingType.Reference)
        {
          tag = "ref";

          RtfEmbeddedReference reference = (RtfEmbeddedReference)embedding;
          attributes = new List<KeyValuePair<string, object>>
          {
            new KeyValuePair<string, object>("id", reference.Id)
          };
        }
        else if (embeddingType == RtfEmbeddingType.SpecPositionReference)
        {
          // RtfEmbeddedSpecPositionReference written as is
          _rtfTextBuffer.Append(_embeddingValueBuffer.ToString());
          // A spec position reference keeps its buffered value as is, with no tag, and returns
          // before AddContent runs.
          _embeddingValueBuffer.Remove(0, _embeddingValueBuffer.Length);
          return true;
        }
        else if (embeddingType == RtfEmbeddingType.ReferenceTemplate)
        {
          tag = "ref";

          RtfEmbeddedReferenceTemplate reference = (RtfEmbeddedReferenceTemplate)embedding;
          attributes = new List<KeyValuePair<string, object>>
          {
            new KeyValuePair<string, object>("type", reference.PropertyType),
            new KeyValuePair<string, object>("name", reference.PropertyName),
            new KeyValuePair<string, object>("formula", reference.Formula)
          };

          // ClassId takes precedence over NodeId, and the one chosen is moved to the front, e.g.
          // class="{...}" type=... name=... formula=...
          if (reference.ClassId != Guid.Empty)
            attributes.Insert(0, new KeyValuePair<string, object>("class", reference.ClassId.ToString("B").ToUpper()));
          else if (reference.NodeId != Guid.Empty)
            attributes.Insert(0, new KeyValuePair<string, object>("node", reference.NodeId.ToString("B").ToUpper()));
        }
        else
        {
          // An unknown type's buffered RTF is written as is and reported as not written, without
          // adding embedding content.
          _rtfTextBuffer.Append(_embeddingValueBuffer.ToString());
          _embeddingValueBuffer.Remove(0, _embeddingValueBuffer.Length);
          return false;
        }

        // The tag markup sits between \v and \v0, so it is hidden text around the visible value;
        // the result looks like \v\embo\impr <a href="x">\v0\embo0 value \v\embo
        // </a>\v0\embo0\impr0 followed by two spaces.
        _rtfTextBuffer.Append(@"\v\embo\impr ");
        _rtfTextBuffer.Append("<" + tag);
        // Clearing the flag keeps Write from adding a space between the opening quote and an
        // attribute value.
        _lastTextIsControlText = false;

        foreach (var attr in attributes)
        {
          _rtfTextBuffer.Append(" " + attr.Key + "=\"");
          Write(attr.Value, true);
          _rtfTextBuffer.Append('"');
        }

        _rtfTextBuffer.Append(@">\v0\embo0");
        _rtfTextBuffer.Append(_embeddingValueBuffer.ToString());
        _embeddingValueBuffer.Remove(0, _embeddingValueBuffer.Length);
        _rtfTextBuffer.Append(@"\v\embo ");
        _rtfTextBuffer.Append("</" + tag + ">");
        _rtfTextBuffer.Append(@"\v0\embo0\impr0  ");
        _lastTextIsControlText = false;
        _containsControlText = true;
      }
      else if (Format == RtfFormat.TT)
      {
        // This first CloseGroup runs while _embedding is still set, so the '}' ending \mcval goes
        // into the embedding buffer. The attribute groups are then written to the main buffer, the
        // value is appended after them, and the final CloseGroup ends \mcembed, giving e.g.
        // {\mcembed\mchref{\*\mcaddress x}{\mcval ...}}.
        CloseGroup();
        _embedding = null;

        if (embeddingType == RtfEmbeddingType.Hyperlink)
        {
          string address = ((RtfEmbeddedHyperlink)embedding).Address;

          if (!string.IsNullOrEmpty(address))
          {
            BeginGroup("mcaddress", true);
            Write(address, true);
            CloseGroup();
          }
        }
        else if (embeddingType == RtfEmbeddingType.Object)
        {
          RtfEmbeddedObject embeddedObject = (RtfEmbeddedObject)embedding;

          Guid clsid = embeddedObject.ClassId;

          if (clsid != Guid.Empty)
          {
            BeginGroup("mcclass", true);
            Write(clsid, true);
            CloseGroup();
          }

          string encodedStream = embeddedObject.EncodedStream;

          if (!string.IsNullOrEmpty(encodedStream))
          {
            BeginGroup("mcstream", true);
            Write(encodedStream, true);
            CloseGroup();
          }

          if (embeddedObject.StyleOverridden)
          {
            BeginGroup("mcstyle", true);
            Write("-1", true);
            CloseGroup();
          }

          VerticalAlignment verticalAlignment = embeddedObject.VerticalAlignment;

          // Bottom writes no \mcvert group; Top and Center write their names.
          if (verticalAlignment != VerticalAlignment.Bottom)
          {
            BeginGroup("mcvert", true);

            if (verticalAlignment == VerticalAlignment.Top)
              Write("top", true);
            else if (verticalAlignment == VerticalAlignment.Center)
              Write("center", true);

            CloseGroup();
          }

          if (embeddedObject.Inscribed)
          {
            BeginGroup("mczoom", true);
            Write("-1", true);
            CloseGroup();
          }
        }
        else if (embeddingType == RtfEmbeddingType.Reference)
        {
          RtfEmbeddedReference reference = (RtfEmbeddedReference)embedding;

          BeginGroup("mcid", true);
          Write((object)reference.Id, true);
          CloseGroup();
        }
        else if (embeddingType == RtfEmbeddingType.SpecPositionReference)
        {
          RtfEmbeddedSpecPositionReference reference = (RtfEmbeddedSpecPositionReference)embedding;

          BeginGroup("mcobj", true);
          Write((object)reference.SpecLeaderId, true);
          CloseGroup();

          BeginGroup("mcspec", true);
          Write((object)reference.SpecObjectId, true);
          CloseGroup();

          BeginGroup("mcrecord", true);
          Write((object)reference.RecordId, true);
          CloseGroup();

          BeginGroup("mcpos", true);
          Write(reference.Position, true);
          CloseGroup();

          if (!string.IsNullOrEmpty(reference.Zone))
          {
            BeginGroup("mczone", true);
            Write(reference.Zone, true);
            CloseGroup();
          }
        }
        else
        {
          // An unknown type keeps its buffered value, closes \mcembed and returns false without
          // AddContent.
          _rtfTextBuffer.Append(_embeddingValueBuffer.ToString());
          _embeddingValueBuffer.Remove(0, _embeddingValueBuffer.Length);
          CloseGroup();
          return false;
        }

        _rtfTextBuffer.Append(_embeddingValueBuffer.ToString());
        _embeddingValueBuffer.Remove(0, _embeddingValueBuffer.Length);
        CloseGroup();
      }
      else
        return false;

      // Only embeddings written in full are recorded in Content.
      AddContent(RtfWriterContent.Embeddings);

      return true;
    }

    /// <summary>
    /// Начинает новый абзац текста.
    /// </summary>
    public void BeginNewParagraph()
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return;

      // The Unicode line break is added when the next paragraph begins, not when the last one
      // closes, so the Unicode text never ends with a break from a closed last paragraph.
      if (_paragraphClosed)
      {
        _unicodeTextBuffer.Append("\r\n");
        _paragraphClosed = false;
      }
    }

    /// <summary>
    /// Завершает текущий абзац текста.
    /// </summary>
    public void CloseCurrentParagraph()
    {
      if (DocumentState != RtfWriterDocumentState.Opened)
        return;

      // Repeated closes write only one \par until BeginNewParagraph clears the flag; the CR LF
      // after \par already ends the word, so no space is needed before the next text.
      if (!_paragraphClosed)
      {
        CurrentBuffer.Append("\\par\r\n");
        _lastTextIsControlText = false;
        _paragraphClosed = true;
      }
    }
  }
}
