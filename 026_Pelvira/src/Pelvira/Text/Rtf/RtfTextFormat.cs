namespace Pelvira.Text.Rtf
{
  /// <summary>
  /// Представляет форматирование текста стандарта RTF.
  /// </summary>
  public struct RtfTextFormat
  {
    /// <summary>
    /// Смещение по Y текста.
    /// </summary>
    public RtfBaselineAlignment BaselineAlignment;
    /// <summary>
    /// Размер шрифта (половина значения размера в пунктах).
    /// Управляющий RTF параметр \fs.
    /// </summary>
    public int FontSize;
    /// <summary>
    /// Текстовые украшения.
    /// </summary>
    public RtfTextDecorations TextDecorations;
    /// <summary>
    /// Невидимый текст.
    /// </summary>
    public bool TextHidden;
    /// <summary>
    /// Цвет фона.
    /// </summary>
    public RtfColor BackgroundColor;
    /// <summary>
    /// Цвет символов.
    /// </summary>
    public RtfColor ForegroundColor;
    /// <summary>
    /// Предоставляет значения форматирования по умолчанию.
    /// </summary>
    public static readonly RtfTextFormat Default = new RtfTextFormat { FontSize = 17, ForegroundColor = RtfColor.Default, BackgroundColor = RtfColor.Default };
  }
}
