using System;
using System.Collections;
using System.Collections.Generic;

namespace Pelvira.Parser {
  /// <summary>
  /// Аргументы событий
  /// </summary>
  public class SetValueEventArgs<T> : EventArgs {
    private CustomArrayWithSeter<T> parent;

    private readonly int index;
    private T value;

    /// <summary>
    /// Значение элемента
    /// </summary>
    public T Value {
      // Writing Value goes back through the parent indexer, which raises ValueUpdated again; the
      // stored value field is left unchanged.
      get { return value; }
      set {
        parent[index] = value;
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Индекс элемента
    /// </summary>
    public int Index { get { return index; } }

    internal SetValueEventArgs(int index, T value, CustomArrayWithSeter<T> parent) {
      this.parent = parent;
      this.index = index;
      this.value = value;
    }
  }

  /// <summary>
  /// Абстрактный класс массивов .NET только для чтения
  /// <para>Базовый класс для дочерних классов (специализированных
  /// коллекций), создаваемых для работы с массивами данных из ObjectDBX. В своей
  /// работе дочерние классы взаимодействуют с исходным массивом через заданные этим
  /// классом внутренние процедуры. Эти процедуры, в зависимости от типа исходного
  /// массива, получают входные параметры, вызывают функции ObjectDBX, возвращают
  /// результат и другие. .NET структуры, являющиеся элементами специализированной
  /// коллекции, получаются также при помощи вызова виртуальных процедур, определённых в
  /// дочерних классах.</para>
  /// </summary>
  public abstract partial class CustomArrayWithoutSeter<T> : IEnumerable<T>, IEnumerable, ICollection {

    #region [Properties] public

    /// <summary>
    /// Количество элементов в массиве
    /// </summary>
    public abstract int Count { get; }

    /// <summary>
    /// MANUAL:
    /// Реализация получения объекта в массиве
    /// </summary>
    protected abstract T getValue(int index);

    /// <summary>
    /// Возвращает элемент массива по указанному индексу
    /// </summary>
    public virtual T this[int index] {
      // Read-only access goes straight to the subclass getValue; no range checking is done here.
      get { return getValue(index); }
    }

    /// <summary>
    /// Разрешен ли доступ только для чтения к коллекции
    /// </summary>
    public virtual bool IsReadOnly {
      get { return true; }
    }

    /// <summary>
    /// Является ли доступ к коллекции синхронизирован (потокобезопасен)
    /// </summary>
    public virtual bool IsSynchronized {
      get { return false; }
    }

    /// <summary>
    /// Объект, используемый для синхронизации доступа к коллекции.
    /// </summary>
    public virtual object SyncRoot {
      // Null because IsSynchronized is false; callers cannot lock on this collection through
      // SyncRoot.
      get { return null; }
    }

    #endregion
    #region [Methods] public - override

    /// <summary>
    /// Возвращает объект перечислитель IEnumerator
    /// </summary>
    public virtual IEnumerator GetEnumerator() {
      return new _Enumerator(this);
    }

    /// <summary>
    /// Возвращает типизированный объект перечислитель IEnumerator<T>
    /// </summary>
    public virtual IEnumerator<T> GetEnumeratorT() {
      return new _Enumerator(this);
    }

    IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator() {
      return GetEnumeratorT();
    }

    /// <summary>
    /// Копирует типизированный массив в массив, используя указанный индекс, чтобы разместить
    /// элементы
    /// </summary>
    public virtual void CopyTo(T[] dest, int arrayIndex) {
      int count = this.Count;
      // Rejects the copy when the destination has too few slots after arrayIndex, e.g. Length 5,
      // arrayIndex 3 and Count 3 leaves 2 slots and throws.
      if (dest.Length - arrayIndex < this.Count) {
        throw new ArgumentOutOfRangeException("arrayIndex");
      }
      for (int i = 0; i < count; ++i) {
        // Elements go to positions arrayIndex onward, so Count 3 copied at index 2 fills slots 2,
        // 3 and 4.
        dest.SetValue(getValue(i), i + arrayIndex);
      }
    }

    /// <summary>
    /// Копирует массив в массив, используя указанный индекс, чтобы разместить элементы
    /// </summary>
    public virtual void CopyTo(Array dest, int arrayIndex) {
      int count = this.Count;
      if (dest.Length - arrayIndex < this.Count) {
        throw new ArgumentOutOfRangeException("arrayIndex");
      }
      for (int i = 0; i < count; ++i) {
        dest.SetValue(getValue(i), i + arrayIndex);
      }
    }

    #endregion
  }

  /// <summary>
  /// Абстрактный класс массивов .NET c доступом к записи
  /// <para>Базовый класс (таблица) определённых в ObjectDBX массивов, до которых можно также добраться через .NET интерфейс. Работает на основе собранного "вручную" массива структур .NET (на вход конструктора), на которые также можно ссылаться по индексам.</para>
  /// </summary>
  public abstract class CustomArrayWithSeter<T> : CustomArrayWithoutSeter<T> {

    #region [Properties] public

    /// <summary>
    /// определеить методы, описанные в CustomArrayWithoutSeter
    /// </summary>
    public new virtual T this[int index] {
      // Hides the base read-only indexer so the same index syntax can also write.
      get { return getValue(index); }
      set {
        // The value is stored before handlers run, so a handler reading the collection already
        // sees the new element.
        setValue(index, value);
        // Copied to a local so a handler removed on another thread between the check and the call
        // does not cause a null call.
        EventHandler<SetValueEventArgs<T>> handler = this.m_pValueUpdatedDelegate;
        if (handler != null) {
          SetValueEventArgs<T> e = new SetValueEventArgs<T>(index, value, this);
          handler(this, e);
        }
      }
    }

    /// <summary>
    /// Разрешен ли доступ только для чтения к коллекции
    /// </summary>
    public override bool IsReadOnly {
      get { return false; }
    }

    #endregion
    #region [Methods] public / protected

    /// <summary>
    /// по умолчанию выбрасывается AccessViolationException, если коллекция
    /// доступна только для чтения
    /// </summary>
    protected virtual void setValue(int index, T value) {
      // The base implementation stores nothing; it only throws for read-only collections, so
      // subclasses must override it to write.
      if (IsReadOnly == true) {
        throw new AccessViolationException();
      }
    }

    /// <summary>
    ///  Копирует типизированный массив в массив, используя указанный индекс,
    /// чтобы разместить элементы
    ///  </summary>
    public override void CopyTo(T[] dest, int arrayIndex) {
      int count = this.Count;
      if (dest.Length - arrayIndex < this.Count) {
        throw new ArgumentOutOfRangeException("arrayIndex");
      }
      for (int i = 0; i < count; ++i) {
        dest.SetValue(getValue(i), i + arrayIndex);
      }
      // Keeps the collection alive until copying from its native array finishes.
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Копирует массив в массив, используя указанный индекс, чтобы разместить
    /// элементы
    /// </summary>
    public override void CopyTo(Array dest, int arrayIndex) {
      int count = this.Count;
      if (dest.Length - arrayIndex < this.Count) {
        throw new ArgumentOutOfRangeException("arrayIndex");
      }
      for (int i = 0; i < count; ++i) {
        dest.SetValue(getValue(i), i + arrayIndex);
      }
      GC.KeepAlive(this);
    }

    #endregion
    #region [Events]

    /// <summary>
    /// Метод, срабатывающий после того, как данные в коллекции были изменены.
    /// Executed after the value has been set.
    /// </summary>
    public event EventHandler<SetValueEventArgs<T>> ValueUpdated {
      add {
        m_pValueUpdatedDelegate = (EventHandler<SetValueEventArgs<T>>)Delegate.Combine(m_pValueUpdatedDelegate, value);
        GC.KeepAlive(this);
      }
      remove {
        m_pValueUpdatedDelegate = (EventHandler<SetValueEventArgs<T>>)Delegate.Remove(m_pValueUpdatedDelegate, value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// переменная-делегат для обработчиков события
    /// </summary>
    public EventHandler<SetValueEventArgs<T>> m_pValueUpdatedDelegate;

    #endregion
  }

  /// <summary>
  /// Класс, реализующий интерфейсы .NET доступа к массивам геометрических объектов.
  /// </summary>
  public partial class ExValueCollection : CustomArrayWithSeter<ExValue> {
    /// <summary>
    /// Points at the native array; this wrapper never frees it.
    /// </summary>
    internal unsafe mcsExValueArray* m_pEvArr;

    /// <summary>
    /// Конструктор со ссылкой на структуру массива geometry
    /// </summary>
    internal unsafe ExValueCollection(mcsExValueArray* pExtVarsArr) {
      m_pEvArr = pExtVarsArr;
    }

    /// <summary>
    /// Доступ к внутреннему указателю
    /// </summary>
    internal unsafe mcsExValueArray* getArr() {
      return m_pEvArr;
    }

    /// <summary>
    /// Получить элемент по индексу
    /// </summary>
    public override ExValue this[int idx] {
      get { return getValue(idx); }
      // This override writes through the base indexer, so ValueUpdated is raised when writing
      // through this indexer.
      set { base[idx] = value; }
    }

    /// <summary>
    /// Получить элемент по имени
    /// </summary>
    public ExValue this[string x] {
      get {
        // Name-based lookup; it has no setter, so elements can only be replaced by index.
        return getValue(x);
      }
    }
  }
}
