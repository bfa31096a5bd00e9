using System;
using System.Runtime.CompilerServices;

namespace Pelvira.Parser {
  /// <summary>
  /// Аргументы событий
  /// </summary>
  public class ParserCalcCustomFunctionEventArgs : EventArgs {
    private string m_functionName;
    private ExValueCollection m_args;
    private McObjectId m_idObj;
    private bool m_bCalculatable;
    private ExValue m_result;

    /// <summary>
    /// Конструктор для вычисляемой переменной объекта
    /// </summary>
    public ParserCalcCustomFunctionEventArgs(string FunctionName, ExValueCollection Args, McObjectId IdObj) {
      // Calculatable starts false and Result stays null until a handler fills them in.
      m_functionName = FunctionName;
      m_args = Args;
      m_idObj = IdObj;
      m_bCalculatable = false;
    }

    /// <summary>
    /// Имя вычисляемой переменной объекта или вычисляемой функции объекта
    /// </summary>
    public string FunctionName {
      get { return m_functionName; }
    }

    /// <summary>
    /// Аргументы вычисляемой функции (только при FunctionQualifier = String.Empty)
    /// </summary>
    public ExValueCollection Args {
      get { return m_args; }
    }

    /// <summary>
    /// ID объекта-владельца переменной или функции
    /// </summary>
    public McObjectId ObjectID {
      get { return m_idObj; }
    }

    /// <summary>
    /// Устанавливается в true обработчиком события если расчет по запросу прошел успешно
    /// </summary>
    public bool Calculatable {
      get { return m_bCalculatable; }
      // A handler sets this to true to report that it computed Result; otherwise the result is
      // treated as not calculated.
      set { m_bCalculatable = value; }
    }

    /// <summary>
    /// Результат расчета по запросу
    /// </summary>
    public ExValue Result {
      get { return m_result; }
      set { m_result = value; }
    }
  }
}
