using System;
using System.IO;

namespace Pelvira.Text.Rtf
{
  /// <summary>
  /// Содержит вспомогательные методы для работы с RTF
  /// </summary>
  public static class RtfUtils
  {
    /// <summary>
    /// Объединяет все последовательные вхождения участков текста в RTF формате
    /// в единую последовательность, используя заданные параметры и флаги
    /// для вывода результата.
    /// </summary>
    /// <param name="texts">Объединяемые участки текста.</param>
    /// <param name="flags">Флаги читателя RTF.</param>
    /// <param name="outputFormat">Формат записи результирующей последовательности.</param>
    /// <param name="features">Необходимый набор функций читателя RTF.</param>
    /// <returns>Объединение участков текста.</returns>
    public static string Concat(string[] texts, RtfReaderFlags flags, RtfFormat outputFormat, RtfFeatures features)
    {
      // A null array yields an empty string rather than an exception.
      if (texts == null)
        return string.Empty;
      
      int count = texts.Length;

      if (count == 0)
        return string.Empty;

      // A single piece is returned unchanged, without being parsed or rewritten, so its format may
      // differ from outputFormat.
      if (count == 1)
      {
        if (string.IsNullOrEmpty(texts[0]))
          return string.Empty;

        return texts[0];
      }
      
      RtfWriter writer = new RtfWriter(outputFormat);

      if (writer.OpenDocument())
      {
        for (int index = 0; index < count; index++)
        {
          // Null or empty pieces are skipped; they contribute nothing to the merged document.
          if (string.IsNullOrEmpty(texts[index]))
            continue;

          RtfReader reader = new RtfReader(new StringReader(texts[index]));
          reader.Features = features;
          reader.Flags = flags;

          // Set while a reference embedding is open, so its inner text is dropped and only the
          // reference itself is written when it ends.
          bool bIgnoreTextFragments = false;
          reader.ElementOccurred += (s, e) =>
          {
            switch (e.ElementType)
            {
              case RtfElementType.Embedding:
                {
                  if (e.ElementEnd)
                  {
                    RtfEmbedding embedding = (RtfEmbedding)e.Data;

                    // Reference embeddings are always written whole at their end, since their text
                    // was suppressed; other embeddings were opened at their start and only need
                    // closing here.
                    if (((flags & RtfReaderFlags.EmbeddingAsIs) != 0) || embedding is RtfEmbeddedReference)
                    {
                      bIgnoreTextFragments = false;
                      writer.State.Set(reader.State, features);
                      writer.WriteEmbedding(embedding);
                    }
                    else
                      writer.CloseEmbedding();
                  }
                  else
                  {
                    writer.State.Set(reader.State, features);

                    if (((RtfEmbedding)e.Data) is RtfEmbeddedReference)
                      bIgnoreTextFragments = true;
                    else
                      writer.BeginEmbedding(e.Data as RtfEmbedding);
                  }

                  break;
                }
              case RtfElementType.Paragraph:
                {
                  if (!bIgnoreTextFragments)
                  {
                    if (e.ElementEnd)
                      writer.CloseCurrentParagraph();
                    else
                      writer.BeginNewParagraph();
                  }

                  break;
                }
              default: break;
            }
          };

          reader.TextFragmentOccurred += (s, e) =>
          {
            if (!bIgnoreTextFragments)
            {
              writer.State.Set(reader.State, features);
              writer.Write(e.Text);
            }
          };

          // The writer keeps the last value reported by any reader, so the last piece that stops
          // wins.
          reader.Stop += (s, e) => writer.FractionTextSize = reader.FractionTextSize;

          reader.Start();
        }

        if (writer.CloseDocument())
        {
          // Plain text is returned when nothing forced control words into the output, so simple
          // input stays simple.
          if (writer.ContainsControlText)
            return writer.RtfText;
          else
            return writer.UnicodeText;
        }
      }

      // Reached only if the writer could not be opened or closed; the pieces are then joined
      // verbatim, with null entries adding nothing.
      string output = string.Empty;

      for (int i = 0; i < count; i++)
        output += texts[i];

      return output;
    }

    /// <summary>
    /// Объединяет 2 строки в RTF формате в единую последовательность,
    /// используя заданные параметры и флаги для вывода результата.
    /// </summary>
    /// <param name="text1">Первая строка.</param>
    /// <param name="text2">Вторая строка.</param>
    /// <param name="flags">Флаги читателя RTF.</param>
    /// <param name="outputFormat">Формат записи результирующей последовательности.</param>
    /// <param name="features">Необходимый набор функций читателя RTF.</param>
    public static string Concat(string text1, string text2, RtfReaderFlags flags, RtfFormat outputFormat, RtfFeatures features)
    {
      return Concat(new string[] { text1, text2 }, flags, outputFormat, features);
    }
  }
}
