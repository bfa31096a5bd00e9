namespace BelneNor
{
  using System.Runtime.CompilerServices;
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;
  #pragma warning disable CS1591


  /// <summary>
  /// Wraps a native MbSpine through the MbRefItem base, which handles reference counting; no native
  /// deletion is done here.
  /// </summary>
  public class MbSpine : MbRefItem
  {
    //
    // Summary:
    //     Способ задания локальной системы координат.
    public enum LocalAxes
    {
      /// <summary>
      /// Enum members are matched to the native values by position, so inserting or reordering
      /// members changes what is passed to native code.
      /// </summary>
      la_planeParallel,
      //
      // Summary:
      //     Вычисляемый направляющий вектор.
      la_culcDirection,
      //
      // Summary:
      //     Заданный направляющий вектор.
      la_userDirection,
      la_surfaceNormal,
      //
      // Summary:
      //     Вдоль опорной кривой.
      la_optionalCurve
    }

    //
    // Summary:
    //     Конструктор.
    //
    // Parameters:
    //   init:
    //     Исходный объект.
    public unsafe MbSpine(MbRefItemPtr init)
      : base((global::MbRefItem*)init)
    {
    }

    /// <summary>
    /// Takes a raw native pointer; the caller must pass an object whose native type is MbSpine.
    /// </summary>
    public unsafe MbSpine(global::MbRefItem* ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Forwards to the base Dispose for both paths.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        try
        {
          return;
        }
        finally
        {
          base.Dispose(true);
        }
      }
      base.Dispose(false);
    }
  }
}
