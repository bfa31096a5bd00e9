/*
 * Wraps a native MbRefItem pointer as an MbCreator. Both constructors pass the pointer to the
 * MbRefItem base, which holds all of the state.
 */
namespace BelneNor
{
  using System.Runtime.ExceptionServices;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Базовый класс для всех строителей элементов дерева построения.
  /// </summary>
  public class MbCreator : MbRefItem
  {
    //
    // Summary:
    //     Конструктор.
    //
    // Parameters:
    //   init:
    //     Исходный объект.
    public unsafe MbCreator(MbRefItemPtr init)
      : base((global::MbRefItem*)init)
    {
    }

    public unsafe MbCreator(global::MbRefItem* ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// The finally runs base.Dispose(true) as the return leaves the method, so base.Dispose(false)
    /// is reached only when disposing is false.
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
