using System;

namespace Pelvira.Parser
{
  #region [Events parser]
  /// <summary>
  /// Класс аргументов события - ошибка синтаксиса при вычислении анализируемого выражения
  /// </summary>
  public class ParserSyntaxErrorEventArgs : EventArgs
  {
    private string m_errorMessage;
    private int m_iPosition;

    /// <summary>
    /// Конструктор аргументов события - ошибка синтаксиса при вычислении анализируемого выражения
    /// </summary>
    /// <param name="errorMessage">Текст ошибки синтаксиса</param>
    /// <param name="position">Позиция, в которой произошла ошибка (0 - для первого символа строки)</param>
    public ParserSyntaxErrorEventArgs(string errorMessage, int position)
    {
      m_errorMessage = errorMessage;
      // Stored as given; McParserCalculator shifts it by its prefix before constructing these
      // arguments.
      m_iPosition = position;
    }

    /// <summary>
    /// Текст сообщения в ошибке синтаксиса
    /// </summary>
    public string ErrorMessage
    {
      get { return m_errorMessage; }
    }

    /// <summary>
    /// Позиция, в которой произошла ошибка синтаксиса
    /// </summary>
    public int Position
    {
      get { return m_iPosition; }
    }
  }
  #endregion
}
