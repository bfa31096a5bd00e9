namespace Pelvira.Text.Rtf
{
  /// <summary>
  /// Представляет состояние читателя.
  /// </summary>
  public struct RtfReaderState
  {
    /// <summary>
    /// Текущее форматирование.
    /// </summary>
    public RtfTextFormat TextFormat;
    /// <summary>
    /// Состояние читателя по умолчанию.
    /// </summary>
    public static readonly RtfReaderState Default = new RtfReaderState() { TextFormat = RtfTextFormat.Default };
  }
}
