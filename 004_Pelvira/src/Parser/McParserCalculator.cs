using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Pelvira.Geometry;
using Pelvira.Parser;
using Pelvira.Bim;
using ParserProvider = Pelvira.Objects.ParserProvider;

namespace Pelvira.Parser
{
  #region [Parser]
  /// <summary>
  /// Обертка библиотеки "McParser.dll" (ParserProvider)
  /// <para>Анализатор выражений для распознавания и вычисления синтаксических конструкций на языке Pelvira-скриптов</para>
  /// </summary>
  public partial class McParser : IDisposable
  {
    /// <summary>
    /// Owned native parser; TidyUp0 deletes it and resets it to null, so repeat disposal does
    /// nothing.
    /// </summary>
    private unsafe ParserProvider* m_pParserProvider = null;

    private void TidyUp()
    {
      TidyUp0();
    }

    private unsafe void TidyUp0()
    {
      if (((void*)0) != m_pParserProvider)
      {
        NativeMethods.DeleteParserProvider(m_pParserProvider, 1u);
        m_pParserProvider = (ParserProvider*)0;
      }
    }

    internal EventHandler<ParserVariableFoundEventArgs> m_pVariableFoundDelegate;
    internal EventHandler<ParserVariableNotFoundEventArgs> m_pVariableNotFoundDelegate;
    internal EventHandler<ParserVariableAssignEventArgs> m_pVariableAssignDelegate;
    internal EventHandler<ParserSyntaxErrorEventArgs> m_pSyntaxErrorDelegate;
    internal EventHandler<ParserCalcCustomFunctionEventArgs> m_pCalcCustomFuncDelegate;

    /// <summary>
    /// Перехватчик события выборки переменной из анализируемого выражения.
    /// <para>Обработчик события, возникшего при обнаружении переменной в выражении.</para>
    /// <remarks>Оработчику необходимо передать значение выражения, или оно останется неопределенным.</remarks>
    /// </summary>
    public event EventHandler<ParserVariableFoundEventArgs> VariableFound
    {
      add
      {
        m_pVariableFoundDelegate = (EventHandler<ParserVariableFoundEventArgs>)Delegate.Combine(m_pVariableFoundDelegate, value);
        GC.KeepAlive(this);
      }
      remove
      {
        m_pVariableFoundDelegate = (EventHandler<ParserVariableFoundEventArgs>)Delegate.Remove(m_pVariableFoundDelegate, value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Перехватчик события ошибки выборки переменной из анализируемого выражения
    /// <para>Событие, которое возникает, если переменная из выражения не найдена. Обработчик может задать ее значение.</para>
    /// </summary>
    public event EventHandler<ParserVariableNotFoundEventArgs> VariableNotFound
    {
      add
      {
        m_pVariableNotFoundDelegate = (EventHandler<ParserVariableNotFoundEventArgs>)Delegate.Combine(m_pVariableNotFoundDelegate, value);
        GC.KeepAlive(this);
      }
      remove
      {
        m_pVariableNotFoundDelegate = (EventHandler<ParserVariableNotFoundEventArgs>)Delegate.Remove(m_pVariableNotFoundDelegate, value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Перехватчик события присвоения значения переменной из анализируемого выражения
    /// <para>Событие, возникающее при присваивании значения переменной в анализируемом выражении.</para>
    /// </summary>
    public event EventHandler<ParserVariableAssignEventArgs> VariableAssign
    {
      add
      {
        m_pVariableAssignDelegate = (EventHandler<ParserVariableAssignEventArgs>)Delegate.Combine(m_pVariableAssignDelegate, value);
        GC.KeepAlive(this);
      }
      remove
      {
        m_pVariableAssignDelegate = (EventHandler<ParserVariableAssignEventArgs>)Delegate.Remove(m_pVariableAssignDelegate, value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Перехватчик события ошибки синтаксического анализа выражения
    /// <para>Событие, возникающее при ошибке синтаксического анализа (проверки) анализируемого выражения.</para>
    /// </summary>
    public event EventHandler<ParserSyntaxErrorEventArgs> SyntaxError
    {
      add
      {
        m_pSyntaxErrorDelegate = (EventHandler<ParserSyntaxErrorEventArgs>)Delegate.Combine(m_pSyntaxErrorDelegate, value);
        GC.KeepAlive(this);
      }
      remove
      {
        m_pSyntaxErrorDelegate = (EventHandler<ParserSyntaxErrorEventArgs>)Delegate.Remove(m_pSyntaxErrorDelegate, value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Событие вызова внешней функции объекта
    /// </summary>
    public event EventHandler<ParserCalcCustomFunctionEventArgs> CalcCustomFunction
    {
      add
      {
        m_pCalcCustomFuncDelegate = (EventHandler<ParserCalcCustomFunctionEventArgs>)Delegate.Combine(m_pCalcCustomFuncDelegate, value);
        GC.KeepAlive(this);
      }
      remove
      {
        m_pCalcCustomFuncDelegate = (EventHandler<ParserCalcCustomFunctionEventArgs>)Delegate.Remove(m_pCalcCustomFuncDelegate, value);
        GC.KeepAlive(this);
      }
    }
    #region [string value]

    /// <summary>
    /// Получает текущее значение строковой переменной анализируемого выражения
    /// </summary>
    /// <param name="variableName">Имя переменной</param>
    /// <param name="value">Значение переменной</param>
    /// <returns>Истина, если операция выполнена, иначе ложь</returns>
    [return:MarshalAs(UnmanagedType.U1)]
    public bool GetStringVariableValue(string variableName, out string value)
    {
      // Returns false with an empty string both for a missing variable and for one holding a
      // non-string value, so callers cannot tell these apart.
      object obj = GetVariableValue(variableName);
      if (obj != null)
      {
        Type type = typeof(string);
        // Exact type match: only a real string counts.
        if (obj.GetType() == type)
        {
          value = (string)obj;
          GC.KeepAlive(this);
          return true;
        }
      }
      value = string.Empty;
      return false;
    }
    #endregion
    #region [IDisposable members] public / private / hide

    /// <summary>
    /// Освобождает объект
    /// </summary>
    // following the standard pattern
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
    {
      if (disposing)
      {
        TidyUp();
      }
      else
      {
        TidyUp0();
      }
    }
    /// <summary>
    /// Освобождает объект
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
    #endregion
  }
  #endregion [Parser]

  #region [Calculator]
  /// <summary>
  /// Калькулятор арифметических выражений на основе анализатора McParser
  /// </summary>
  public class McParserCalculator : IDisposable
  {
    /// <summary>
    /// The expression is run as an assignment to this variable, and the result is read back from
    /// it.
    /// </summary>
    private const string ResultVariableName = "expressionresult";
    /// <summary>
    /// Its length is subtracted from parser positions to map them back to the caller's expression.
    /// </summary>
    private const string ResultAssignPrefix = ResultVariableName + " = ";

    private McParser m_parser;
    private EventHandler<ParserVariableFoundEventArgs> m_pVariableFoundDelegate;
    private EventHandler<ParserVariableNotFoundEventArgs> m_pVariableNotFoundDelegate;
    private EventHandler<ParserSyntaxErrorEventArgs> m_pSyntaxErrorDelegate;
    private EventHandler<ParserCalcCustomFunctionEventArgs> m_pCalcCustomFuncDelegate;

    /// <summary>
    /// Конструктор калькулятора
    /// </summary>
    public McParserCalculator()
    {
    }

    private void TidyUp()
    {
      if (m_parser != null)
      {
        m_parser.Dispose();
        m_parser = null;
      }
      TidyUp0();
    }

    private void TidyUp0()
    {
    }

    /// <summary>
    /// Анализатор выражений, создаваемый при первом обращении
    /// </summary>
    private McParser Parser
    {
      get
      {
        // The parser is created on first use, and its events are wired once here.
        if (m_parser == null)
        {
          m_parser = new McParser();
          m_parser.VariableFound += OnParser_VariableFound;
          m_parser.VariableNotFound += OnParser_VariableNotFound;
          m_parser.SyntaxError += OnParser_SyntaxError;
          m_parser.CalcCustomFunction += OnParser_CalcCustomFunction;
        }
        GC.KeepAlive(this);
        return m_parser;
      }
    }

    /// <summary>
    /// Событие обнаружения переменной в вычисляемом выражении
    /// </summary>
    public event EventHandler<ParserVariableFoundEventArgs> VariableFound
    {
      add
      {
        m_pVariableFoundDelegate = (EventHandler<ParserVariableFoundEventArgs>)Delegate.Combine(m_pVariableFoundDelegate, value);
        GC.KeepAlive(this);
      }
      remove
      {
        m_pVariableFoundDelegate = (EventHandler<ParserVariableFoundEventArgs>)Delegate.Remove(m_pVariableFoundDelegate, value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Событие, возникающее, если переменная вычисляемого выражения не найдена
    /// </summary>
    public event EventHandler<ParserVariableNotFoundEventArgs> VariableNotFound
    {
      add
      {
        m_pVariableNotFoundDelegate = (EventHandler<ParserVariableNotFoundEventArgs>)Delegate.Combine(m_pVariableNotFoundDelegate, value);
        GC.KeepAlive(this);
      }
      remove
      {
        m_pVariableNotFoundDelegate = (EventHandler<ParserVariableNotFoundEventArgs>)Delegate.Remove(m_pVariableNotFoundDelegate, value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Событие ошибки синтаксиса вычисляемого выражения
    /// </summary>
    public event EventHandler<ParserSyntaxErrorEventArgs> SyntaxError
    {
      add
      {
        m_pSyntaxErrorDelegate = (EventHandler<ParserSyntaxErrorEventArgs>)Delegate.Combine(m_pSyntaxErrorDelegate, value);
        GC.KeepAlive(this);
      }
      remove
      {
        m_pSyntaxErrorDelegate = (EventHandler<ParserSyntaxErrorEventArgs>)Delegate.Remove(m_pSyntaxErrorDelegate, value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Событие вызова внешней функции объекта
    /// </summary>
    public event EventHandler<ParserCalcCustomFunctionEventArgs> CalcCustomFunction
    {
      add
      {
        m_pCalcCustomFuncDelegate = (EventHandler<ParserCalcCustomFunctionEventArgs>)Delegate.Combine(m_pCalcCustomFuncDelegate, value);
        GC.KeepAlive(this);
      }
      remove
      {
        m_pCalcCustomFuncDelegate = (EventHandler<ParserCalcCustomFunctionEventArgs>)Delegate.Remove(m_pCalcCustomFuncDelegate, value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Вычисляет арифметическое выражение
    /// </summary>
    /// <param name="expression">Вычисляемое выражение</param>
    /// <param name="result">Результат вычисления</param>
    /// <returns>Истина, если выражение вычислено, иначе ложь</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool Calculate(string expression, out double result)
    {
      // Result is 0.0 on every failure path, including empty input.
      result = 0.0;
      // Null or empty input is rejected before any parser is created.
      if (string.IsNullOrEmpty(expression))
      {
        GC.KeepAlive(this);
        return false;
      }
      // For "2*3" the script becomes "expressionresult = 2*3".
      string script = ResultAssignPrefix + expression;
      McParser parser = Parser;
      // pi and e are reassigned before every run, so a caller's earlier SetVariableValue for these
      // names is overwritten.
      parser.SetVariableValue("pi", Math.PI);
      parser.SetVariableValue("e", Math.E);
      // Both steps must succeed; a result that is not a real number also returns false.
      if (parser.ExecuteScript(script) && parser.GetRealVariableValue(ResultVariableName, out result))
      {
        GC.KeepAlive(this);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Получает текущее значение переменной
    /// </summary>
    /// <param name="variableName">Имя переменной</param>
    /// <returns>Значение переменной</returns>
    public object GetVariableValue(string variableName)
    {
      object value = Parser.GetVariableValue(variableName);
      GC.KeepAlive(this);
      return value;
    }

    /// <summary>
    /// Получает текущее значение переменной-точки
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetPointVariableValue(string variableName, out Point3d value)
    {
      bool found = Parser.GetPointVariableValue(variableName, out value);
      GC.KeepAlive(this);
      return found;
    }

    /// <summary>
    /// Получает текущее значение числовой переменной
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetRealVariableValue(string variableName, out double value)
    {
      bool found = Parser.GetRealVariableValue(variableName, out value);
      GC.KeepAlive(this);
      return found;
    }

    /// <summary>
    /// Получает текущее значение строковой переменной
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetStringVariableValue(string variableName, out string value)
    {
      bool found = Parser.GetStringVariableValue(variableName, out value);
      GC.KeepAlive(this);
      return found;
    }

    /// <summary>
    /// Получает текущее значение переменной-вектора
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetVectorVariableValue(string variableName, out Vector3d value)
    {
      bool found = Parser.GetVectorVariableValue(variableName, out value);
      GC.KeepAlive(this);
      return found;
    }

    /// <summary>
    /// Устанавливает значение переменной
    /// </summary>
    public void SetVariableValue(string variableName, object value)
    {
      Parser.SetVariableValue(variableName, value);
      GC.KeepAlive(this);
    }

    private void OnParser_VariableFound(object sender, ParserVariableFoundEventArgs e)
    {
      EventHandler<ParserVariableFoundEventArgs> handler = m_pVariableFoundDelegate;
      if (handler != null)
      {
        // The calculator, not the inner parser, is passed as sender, and the same args object is
        // shared, so handler changes reach the parser.
        handler(this, e);
      }
    }

    private void OnParser_CalcCustomFunction(object sender, ParserCalcCustomFunctionEventArgs e)
    {
      EventHandler<ParserCalcCustomFunctionEventArgs> handler = m_pCalcCustomFuncDelegate;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    private void OnParser_VariableNotFound(object sender, ParserVariableNotFoundEventArgs e)
    {
      if (m_pVariableNotFoundDelegate != null)
      {
        // позиция пересчитывается относительно исходного выражения
        int position = e.Position - ResultAssignPrefix.Length;
        ParserVariableNotFoundEventArgs args = new ParserVariableNotFoundEventArgs(e.VariableName, position);
        m_pVariableNotFoundDelegate(this, args);
        // Copies the handler's value back to the parser's args, since the handler saw only a new
        // args object.
        e.VariableValue = args.VariableValue;
      }
      GC.KeepAlive(this);
    }

    private void OnParser_SyntaxError(object sender, ParserSyntaxErrorEventArgs e)
    {
      if (m_pSyntaxErrorDelegate != null)
      {
        // Same shift as for missing variables; an error inside the prefix comes out negative.
        int position = e.Position - ResultAssignPrefix.Length;
        ParserSyntaxErrorEventArgs args = new ParserSyntaxErrorEventArgs(e.ErrorMessage, position);
        m_pSyntaxErrorDelegate(this, args);
      }
    }

    #region [IDisposable members] public / private / hide

    /// <summary>
    /// Освобождает объект
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
    {
      if (disposing)
      {
        // Disposal releases the parser, which frees the native provider; a finalizer call does not
        // touch the managed parser.
        TidyUp();
      }
      else
      {
        TidyUp0();
      }
    }
    /// <summary>
    /// Освобождает объект
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
    #endregion
  }
  #endregion [Calculator]
}
