using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Pelvira.Geometry;

namespace Pelvira.Parser {
  /// <summary>
  /// Типы свойств аргументов внешних функций
  /// </summary>
  public enum ExValueType {
    /// <summary>
    /// 3D точка
    /// </summary>
    Point = 1,
    /// <summary>
    /// 3D вектор
    /// </summary>
    Vector = 2,
    /// <summary>
    /// Число
    /// </summary>
    Number = 4,
    /// <summary>
    /// Строка
    /// </summary>
    String = 16,
    /// <summary>
    /// Плоскость
    /// </summary>
    Plane = 32,
    /// <summary>
    /// Набор свойств
    /// </summary>
    VariablesSet = 128,
    /// <summary>
    /// Команда
    /// </summary>
    Command = 256,
    /// <summary>
    /// Токен подобъекта
    /// </summary>
    Subobject_token = 512
    , Bool = 1024 // Логическое значение (009's property list leaves its value type as it is)
  }

  /// <summary>
  /// Класс свойств аргументов внешних функций
  /// </summary>
  public partial class ExValue : IDisposable {
    /// <summary>
    /// Only when this is true does TidyUp free the native value; otherwise the native side keeps
    /// ownership.
    /// </summary>
    internal Boolean autoDel = false;
    internal unsafe exValue* pExValue = null;

    /// <summary>
    /// Virtual so derived wrappers can supply a different native pointer; every accessor goes
    /// through this rather than the field.
    /// </summary>
    internal virtual unsafe exValue* GetImpl() {
      return pExValue;
    }

    /// <summary>
    /// Safe to call twice: the pointer is cleared after the first call, so the second finds null
    /// and deletes nothing.
    /// </summary>
    private unsafe void TidyUp() {
      exValue* impl = pExValue;
      if (impl != null && autoDel) {
        NativeMethods.DeleteExValue(impl, 1u);
      }
      pExValue = null;
    }

    #region [Methods] public

    /// <summary>
    /// Преобразует свойство в Point3d
    /// </summary>
    public unsafe Point3d AsPoint {
      get {
        Point3d result = new Point3d((McGePoint3d*)GetImpl());
        // Keeps the wrapper alive until the native point has been read, so a finalizer cannot free
        // the memory mid-read.
        GC.KeepAlive(this);
        return result;
      }
    }

    /// <summary>
    /// Возвращает свойство как Plane3d
    /// </summary>
    public Plane3d AsPlane {
      get {
        // Point and normal are both read from the same native value.
        Vector3d normal = this.AsVector;
        return new Plane3d(AsPoint, normal);
      }
    }

    /// <summary>
    /// Операции сравнения
    /// </summary>
    public unsafe static bool operator ==(ExValue left, ExValue right) {
      // Covers two nulls as equal before the null checks below.
      if (object.ReferenceEquals(left, right))
        return true;

      // A null and a non-null wrapper compare unequal without reaching native code.
      if (!((object)left == null) && !((object)right == null)) {
        exValue* second = right.GetImpl();
        return NativeMethods.ExValuesEqual(left.GetImpl(), second);
      }
      return false;
    }

    /// <summary>
    /// Операции сравнения
    /// </summary>
    public static bool operator !=(ExValue left, ExValue right) {
      return !(left == right);
    }

    /// <summary>
    /// Операции сравнения
    /// </summary>
    public sealed override unsafe bool Equals(object obj) {
      if (obj == null) {
        return false;
      }
      Type value = typeof(ExValue);
      Type type = obj.GetType();
      // Objects of unrelated types are never equal, whatever native data they hold.
      if (!value.IsAssignableFrom(type)) {
        GC.KeepAlive(this);
        return false;
      }
      ExValue val = obj as ExValue;
      if ((object)val == null) {
        return false;
      }
      exValue* second = val.GetImpl();
      bool result = NativeMethods.ExValuesEqual(GetImpl(), second);
      GC.KeepAlive(this);
      return result;
    }

    /// <summary>
    /// Возвращает копию свойства
    /// </summary>
    public ExValue Clone() {
      return new ExValue(this);
    }

    #endregion
    #region [IDisposable members] public / private / hide

    /// <summary>
    /// Освобождает объект
    /// </summary>
    // following the standard pattern
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
        TidyUp();
      }
      else {
        TidyUp();
      }
    }
    /// <summary>
    /// Освобождает объект
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }

    #endregion
  }
}
