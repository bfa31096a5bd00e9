/*
 * Holds one Variable per name that SysVarResourceMngr reports, in its index order, and offers
 * lookup by name or index plus enumeration. The constructor subscribes to each Variable's events
 * and re-raises them as this collection's Changing and Changed with the Variable as sender, so
 * listeners can watch every variable in one place.
 */
using System;
using System.Collections;

namespace SysVarMngr;
#pragma warning disable CS8695

/// <summary>
/// Walks the array by position starting before the first element; Current2 returns null instead of
/// throwing before the first MoveNext or after the end.
/// </summary>
public class SystemVariableEnumerator : IEnumerator
{
  private Variable[] vars;
  private int cur;

  public Variable Current2
  {
    get
    {
      try
      {
        return vars[cur];
      }
      catch (IndexOutOfRangeException)
      {
      }

      return null;
    }
  }

  public virtual object Current => Current2;

  public SystemVariableEnumerator(Variable[] list)
  {
    vars = list;
    cur = -1;
  }

  public virtual void Reset()
  {
    cur = -1;
  }

  public virtual bool MoveNext()
  {
    return ++cur < vars.Length;
  }
}

public class Variables : IEnumerable
{
  private Variable[] vars;

  /// <summary>
  /// Linear scan with case-sensitive ordinal comparison; an unknown name throws
  /// IndexOutOfRangeException rather than returning null.
  /// </summary>
  public Variable this[string index]
  {
    get
    {
      int i = 0;
      Variable[] array = vars;
      if (0 < array.Length)
      {
        do
        {
          if (array[i].Name == index)
          {
            return vars[i];
          }

          i++;
          array = vars;
        }
        while (i < array.Length);
      }

      throw new IndexOutOfRangeException("Unknown name of system variable");
    }
    // The replacement is not subscribed to this collection's forwarding handlers, so its events
    // are not re-raised here.
    set
    {
      int i = 0;
      Variable[] array = vars;
      if (0 < array.Length)
      {
        do
        {
          if (array[i].Name == index)
          {
            vars[i] = value;
            return;
          }

          i++;
          array = vars;
        }
        while (i < array.Length);
      }

      throw new IndexOutOfRangeException("Unknown name of system variable");
    }
  }

  public Variable this[int index]
  {
    get
    {
      Variable[] array = vars;
      // Only the upper bound is checked here; a negative index fails at the array access with the
      // same exception type.
      if (index < array.Length)
      {
        return array[index];
      }

      throw new IndexOutOfRangeException();
    }
    set
    {
      Variable[] array = vars;
      if (index < array.Length)
      {
        array[index] = value;
        return;
      }

      throw new IndexOutOfRangeException();
    }
  }

  public Variables()
  {
    int variablesCount = SysVarResourceMngr.GetVariablesCount();
    vars = new Variable[variablesCount];
    int i = 0;
    if (0 < variablesCount)
    {
      do
      {
        Variable variable = new Variable(SysVarResourceMngr.GetVariableName(i));
        variable.Changing += Variable_Changing;
        variable.Changed += Variable_Changed;
        vars[i] = variable;
        i++;
      }
      while (i < variablesCount);
    }
  }

  /// <summary>
  /// Names come back in index order, matching this[int].
  /// </summary>
  public string[] GetAllNames()
  {
    int i = 0;
    Variable[] array = vars;
    int count;
    count = array.Length;
    string[] names = new string[count];
    if (0 < count)
    {
      do
      {
        names[i] = array[i].Name;
        i++;
        array = vars;
      }
      while (i < array.Length);
    }

    return names;
  }

  public void Reset(Variable.StorageType filter)
  {
  }

  public virtual IEnumerator GetEnumerator()
  {
    return new SystemVariableEnumerator(vars);
  }

  private SystemVariableEnumerator GetEnumerator2()
  {
    return new SystemVariableEnumerator(vars);
  }

  private void Variable_Changing(object sender, VariableChangingEventArgs e)
  {
    Changing?.Invoke(sender, e);
  }

  private void Variable_Changed(object sender, VariableChangedEventArgs e)
  {
    Changed?.Invoke(sender, e);
  }

  public event VariableChangedEventHandler Changed;

  public event VariableChangingEventHandler Changing;
}
#pragma warning restore CS8695
