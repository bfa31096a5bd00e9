using System;
using System.Runtime.CompilerServices;
using Pelvira.Geometry;

namespace Pelvira.Parser
{
  /// <summary>
  /// События обработки выражений
  /// </summary>
  public class ParserVariableFoundEventArgs : EventArgs
  {
    private string m_variableName;
    private object m_variableValue;
    /// <summary>
    /// Holds string.Empty for a plain variable; a handler can tell the kind of variable from this
    /// value.
    /// </summary>
    private string m_variableQualifier; // string.Empty - обычная переменная

    /// <summary>
    /// Конструктор элемента события обработки выражений
    /// </summary>
    /// <param name="variableName">Имя чтения переменной</param>
    /// <param name="variableValue">Значение чтения переменной</param>
    /// <param name="variableQualifier">Квалификатор переменной</param>
    public ParserVariableFoundEventArgs(string variableName, object variableValue, string variableQualifier)
    {
      m_variableName = variableName;
      m_variableValue = variableValue;
      m_variableQualifier = variableQualifier;
    }

    /// <summary>
    /// Имя переменной для чтения
    /// </summary>
    public string VariableName
    {
      get { return m_variableName; }
    }

    /// <summary>
    /// Значение переменной, которую нужно прочесть
    /// </summary>
    public object VariableValue
    {
      get { return m_variableValue; }
      // Writable so the handler can supply the value the expression will use; otherwise it stays
      // undefined.
      set { m_variableValue = value; }
    }

    /// <summary>
    /// Квалификатор переменной (custom, config, string, real, point или vector)
    /// </summary>
    public string VariableQualifier
    {
      get { return m_variableQualifier; }
    }
  }

  /// <summary>
  /// Класс аргументов события - переменная из анализируемого выражения не найдена
  /// </summary>
  public class ParserVariableNotFoundEventArgs : EventArgs
  {
    private string m_variableName;
    private object m_variableValue;
    private int m_iPosition;

    /// <summary>
    /// Конструктор аргументов события - переменная не найдена
    /// </summary>
    /// <param name="variableName">Имя ненайденной переменной</param>
    /// <param name="position">Позиция переменной в выражении</param>
    public ParserVariableNotFoundEventArgs(string variableName, int position)
    {
      m_variableName = variableName;
      // Starts null; it stays unset unless a handler assigns a value.
      m_variableValue = null;
      m_iPosition = position;
    }

    /// <summary>
    /// Имя ненайденной переменной
    /// </summary>
    public string VariableName
    {
      get { return m_variableName; }
    }

    /// <summary>
    /// Значение переменной, которое может задать обработчик
    /// </summary>
    public object VariableValue
    {
      get { return m_variableValue; }
      // A handler sets this to give the missing variable a value.
      set { m_variableValue = value; }
    }

    /// <summary>
    /// Позиция переменной в выражении
    /// </summary>
    public int Position
    {
      get { return m_iPosition; }
    }
  }

  /// <summary>
  /// Класс аргументов события - присвоение значения переменной анализируемого выражения
  /// </summary>
  public class ParserVariableAssignEventArgs : EventArgs
  {
    private string m_variableName;
    private object m_variableValue;

    /// <summary>
    /// Конструктор аргументов события присвоения значения переменной
    /// </summary>
    /// <param name="variableName">Имя переменной</param>
    /// <param name="variableValue">Присваиваемое значение</param>
    public ParserVariableAssignEventArgs(string variableName, object variableValue)
    {
      m_variableName = variableName;
      m_variableValue = variableValue;
    }

    /// <summary>
    /// Имя переменной
    /// </summary>
    public string VariableName
    {
      get { return m_variableName; }
    }

    /// <summary>
    /// Присваиваемое значение переменной
    /// </summary>
    public object VariableValue
    {
      get { return m_variableValue; }
      set { m_variableValue = value; }
    }
  }
}
