/*
 * Parses and evaluates a script in one pass by recursive descent, with no syntax tree. All methods
 * share the cursor m_text/m_pos: each reads from m_pos, moves it past what it used and returns a
 * value at once. Precedence runs Expression (+ -), Term (* /), Power (^), Unary, Primary, and each
 * level calls the next tighter one. Variables live in m_variables, which is kept between
 * ExecuteScript calls. Parse errors are thrown as ScriptException, which only ExecuteScript
 * catches and turns into a SyntaxError event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Pelvira.Geometry;

namespace Pelvira.Parser
{
  /// <summary>
  /// The script engine behind McParser (the native parser library is not here): runs statements
  /// "name = expression" or "expression", separated by ';' or line breaks. Expressions take numbers,
  /// "strings", variables, + - * / ^, parentheses, built-in functions and custom functions answered
  /// through CalcCustomFunction. Errors raise SyntaxError (message, position in the script) and make
  /// ExecuteScript return false.
  /// </summary>
  public partial class McParser
  {
    /// <summary>
    /// Names compare without case, so "Width" and "width" are one variable, for scripts and for
    /// SetVariableValue/GetVariableValue alike.
    /// </summary>
    private readonly Dictionary<string, object> m_variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
    private string m_text;
    private int m_pos;

    private sealed class ScriptException : Exception
    {
      public readonly int Position;
      public ScriptException(string message, int position) : base(message) { Position = position; }
    }

    /// <summary>Runs the script; false when it holds an error (reported through SyntaxError).</summary>
    public bool ExecuteScript(string script)
    {
      // A null script runs as an empty one and returns true. Only the cursor is reset, so
      // variables from earlier scripts stay readable.
      m_text = script ?? string.Empty;
      m_pos = 0;
      try
      {
        while (true)
        {
          SkipBlanks();
          if (m_pos >= m_text.Length) return true;
          if (m_text[m_pos] == ';' || m_text[m_pos] == '\n' || m_text[m_pos] == '\r') { m_pos++; continue; }
          Statement();
          SkipBlanks();
          // After a statement only a separator or the end may follow. For "a = 1 2" the expression
          // stops after 1, and this reports "Unexpected '2'".
          if (m_pos < m_text.Length && m_text[m_pos] != ';' && m_text[m_pos] != '\n' && m_text[m_pos] != '\r')
            throw new ScriptException("Unexpected '" + m_text[m_pos] + "'", m_pos);
        }
      }
      catch (ScriptException ex)
      {
        m_pSyntaxErrorDelegate?.Invoke(this, new ParserSyntaxErrorEventArgs(ex.Message, ex.Position));
        return false;
      }
    }

    /// <summary>Sets a variable; integers and other numbers are kept as double.</summary>
    public void SetVariableValue(string variableName, object value)
    {
      // Any IConvertible other than string or bool is stored as double, so int 3 becomes 3.0,
      // which GetRealVariableValue and arithmetic accept. A bool stays bool and counts as 1 or 0
      // in arithmetic.
      m_variables[variableName] = value is IConvertible && !(value is string) && !(value is bool)
        ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : value;
    }

    /// <summary>The current value of a variable, or null when it is not set.</summary>
    public object GetVariableValue(string variableName)
    {
      object value;
      return m_variables.TryGetValue(variableName, out value) ? value : null;
    }

    public bool GetRealVariableValue(string variableName, out double value)
    {
      object obj = GetVariableValue(variableName);
      value = obj is double d ? d : 0.0;
      return obj is double;
    }

    public bool GetPointVariableValue(string variableName, out Point3d value)
    {
      object obj = GetVariableValue(variableName);
      value = obj is Point3d p ? p : new Point3d();
      return obj is Point3d;
    }

    public bool GetVectorVariableValue(string variableName, out Vector3d value)
    {
      object obj = GetVariableValue(variableName);
      value = obj is Vector3d v ? v : new Vector3d();
      return obj is Vector3d;
    }

    private void Statement()
    {
      int start = m_pos;
      string name = Identifier();
      SkipBlanks();
      if (name != null && m_pos < m_text.Length && m_text[m_pos] == '=')
      {
        m_pos++;
        object value = Expression();
        var args = new ParserVariableAssignEventArgs(name, value);
        m_pVariableAssignDelegate?.Invoke(this, args);
        m_variables[name] = args.VariableValue;
        return;
      }
      // Only a name followed directly by '=' is an assignment. Otherwise the cursor goes back and
      // the whole statement is read as an expression, so "sin(x)" or "a + 1" is parsed again from
      // the name. The result is discarded.
      m_pos = start;
      Expression();
    }

    private object Expression()
    {
      object left = Term();
      while (Accept('+', '-', out char op))
      {
        int at = m_pos - 1;
        object right = Term();
        // '+' concatenates when either side is a string, writing numbers in the invariant culture:
        // "L" + 1.5 gives "L1.5". '-' with a string fails in Number at the operator.
        if (op == '+' && (left is string || right is string)) left = Convert.ToString(left, CultureInfo.InvariantCulture) + Convert.ToString(right, CultureInfo.InvariantCulture);
        else left = op == '+' ? Number(left, at) + Number(right, at) : Number(left, at) - Number(right, at);
      }
      return left;
    }

    private object Term()
    {
      object left = Power();
      while (Accept('*', '/', out char op))
      {
        int at = m_pos - 1;
        double r = Number(Power(), at);
        // Division by zero is reported as an error instead of giving infinity or NaN.
        if (op == '/' && r == 0.0) throw new ScriptException("Division by zero", at);
        left = op == '*' ? Number(left, at) * r : Number(left, at) / r;
      }
      return left;
    }

    private object Power()
    {
      object left = Unary();
      if (!Accept('^', '^', out _)) return left;
      int at = m_pos - 1;
      // The recursive call on the right makes ^ right-associative: 2^3^2 is 2^9 = 512. Because
      // Unary sits below Power, a sign binds tighter than ^, so -2^2 gives 4.
      return Math.Pow(Number(left, at), Number(Power(), at));
    }

    private object Unary()
    {
      if (Accept('-', '+', out char op))
      {
        int at = m_pos - 1;
        double v = Number(Unary(), at);
        return op == '-' ? -v : v;
      }
      return Primary();
    }

    private object Primary()
    {
      SkipBlanks();
      int start = m_pos;
      if (m_pos >= m_text.Length) throw new ScriptException("Operand expected", m_pos);
      char c = m_text[m_pos];
      if (c == '(')
      {
        m_pos++;
        object v = Expression();
        Expect(')');
        return v;
      }
      if (c == '"')
      {
        int end = m_text.IndexOf('"', m_pos + 1);
        if (end < 0) throw new ScriptException("Unterminated string", start);
        m_pos = end + 1;
        return m_text.Substring(start + 1, end - start - 1);
      }
      if (char.IsDigit(c) || c == '.')
      {
        while (m_pos < m_text.Length && (char.IsDigit(m_text[m_pos]) || m_text[m_pos] == '.')) m_pos++;
        // An exponent is taken only when digits follow 'e', optionally after a sign. With "2e" the
        // cursor rewinds to after "2", and ExecuteScript then reports the leftover 'e' as
        // unexpected.
        if (m_pos < m_text.Length && (m_text[m_pos] == 'e' || m_text[m_pos] == 'E'))
        {
          int save = m_pos++;
          if (m_pos < m_text.Length && (m_text[m_pos] == '+' || m_text[m_pos] == '-')) m_pos++;
          if (m_pos < m_text.Length && char.IsDigit(m_text[m_pos])) while (m_pos < m_text.Length && char.IsDigit(m_text[m_pos])) m_pos++;
          else m_pos = save;
        }
        double d;
        // The digit-and-dot scan accepts any number of dots, so "1.2.3" or a lone "." fail here as
        // "Invalid number".
        if (!double.TryParse(m_text.Substring(start, m_pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
          throw new ScriptException("Invalid number", start);
        return d;
      }
      string name = Identifier();
      if (name == null) throw new ScriptException("Unexpected '" + c + "'", start);
      SkipBlanks();
      if (m_pos < m_text.Length && m_text[m_pos] == '(')
        return Call(name, start);
      return Variable(name, start);
    }

    private object Variable(string name, int position)
    {
      object value;
      if (m_variables.TryGetValue(name, out value))
      {
        var found = new ParserVariableFoundEventArgs(name, value, string.Empty);
        m_pVariableFoundDelegate?.Invoke(this, found);
        return found.VariableValue;
      }
      var missing = new ParserVariableNotFoundEventArgs(name, position);
      m_pVariableNotFoundDelegate?.Invoke(this, missing);
      // A missing variable is an error unless the VariableNotFound handler supplies a non-null
      // value. That value is not stored in m_variables, so the handler is asked again at each use.
      if (missing.VariableValue == null) throw new ScriptException("Variable '" + name + "' not found", position);
      return missing.VariableValue;
    }

    private object Call(string name, int position)
    {
      m_pos++;
      var args = new List<object>();
      SkipBlanks();
      if (!Accept(')', ')', out _))
      {
        do args.Add(Expression()); while (Accept(',', ',', out _));
        Expect(')');
      }
      Func<double, double> f1 = null;
      // Built-in names match without case and are checked before custom functions, so a custom
      // "sin" is never asked. The trigonometric functions use radians, "ln" is the natural
      // logarithm and "log" the base-10 one. "round" uses Math.Round's default to-even rule, so
      // round(2.5) is 2.
      switch (name.ToLowerInvariant())
      {
        case "sin": f1 = Math.Sin; break;
        case "cos": f1 = Math.Cos; break;
        case "tan": f1 = Math.Tan; break;
        case "asin": f1 = Math.Asin; break;
        case "acos": f1 = Math.Acos; break;
        case "atan": f1 = Math.Atan; break;
        case "sqrt": f1 = Math.Sqrt; break;
        case "abs": f1 = Math.Abs; break;
        case "exp": f1 = Math.Exp; break;
        case "ln": f1 = Math.Log; break;
        case "log": f1 = Math.Log10; break;
        case "round": f1 = Math.Round; break;
        case "min":
        case "max":
          // min and max take any number of arguments. With none, they fall through to the
          // custom-function path, which fails unless a handler answers.
          if (args.Count == 0) break;
          bool isMin = string.Equals(name, "min", StringComparison.OrdinalIgnoreCase);
          double m = Number(args[0], position);
          foreach (object a in args) m = isMin ? Math.Min(m, Number(a, position)) : Math.Max(m, Number(a, position));
          return m;
      }
      if (f1 != null)
      {
        if (args.Count != 1) throw new ScriptException("Function '" + name + "' takes 1 argument", position);
        return f1(Number(args[0], position));
      }
      // Arguments reach the handler unconverted, wrapped in a list-backed ExValueCollection with
      // an empty object id. The call counts as unknown unless the handler sets Calculatable and a
      // non-null Result, whose raw value is returned.
      var values = new List<ExValue>();
      foreach (object a in args) values.Add(new ExValue(a));
      var call = new ParserCalcCustomFunctionEventArgs(name, new ExValueCollection(values), new McObjectId());
      m_pCalcCustomFuncDelegate?.Invoke(this, call);
      if (!call.Calculatable || (object)call.Result == null) throw new ScriptException("Unknown function '" + name + "'", position);
      return call.Result.m_value;
    }

    private static double Number(object value, int position)
    {
      if (value is double d) return d;
      if (value is bool b) return b ? 1.0 : 0.0;
      throw new ScriptException("Number expected", position);
    }

    private string Identifier()
    {
      SkipBlanks();
      int start = m_pos;
      if (m_pos < m_text.Length && (char.IsLetter(m_text[m_pos]) || m_text[m_pos] == '_'))
        while (m_pos < m_text.Length && (char.IsLetterOrDigit(m_text[m_pos]) || m_text[m_pos] == '_')) m_pos++;
      return m_pos > start ? m_text.Substring(start, m_pos - start) : null;
    }

    private bool Accept(char a, char b, out char op)
    {
      SkipBlanks();
      op = m_pos < m_text.Length ? m_text[m_pos] : '\0';
      if (op != '\0' && (op == a || op == b)) { m_pos++; return true; }
      return false;
    }

    private void Expect(char c)
    {
      if (!Accept(c, c, out _)) throw new ScriptException("'" + c + "' expected", m_pos);
    }

    /// <summary>
    /// Only spaces and tabs are skipped, never line breaks, because those end a statement. An
    /// expression cannot span lines: "1 +" followed by a new line and "2" fails with "Unexpected"
    /// at the line break.
    /// </summary>
    private void SkipBlanks()
    {
      while (m_pos < m_text.Length && (m_text[m_pos] == ' ' || m_text[m_pos] == '\t')) m_pos++;
    }
  }
}
