/*
 * Managed MbModel wrapper over a native MbRefItem pointer, declared with IMbTransactions and
 * IMbAttributeContainer. This part only adds constructors and a disposal that defer to the base.
 */
namespace BelneNor
{
  using System.Runtime.ExceptionServices;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  public partial class MbModel : MbRefItem, IMbTransactions, IMbAttributeContainer
  {
    //
    // Summary:
    //     Конструктор.
    //
    // Parameters:
    //   init:
    //     Исходный объект.
    public unsafe MbModel(MbRefItemPtr init)
      : base((global::MbRefItem*)init)
    {
    }

    public unsafe MbModel(global::MbRefItem* ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Each call reaches exactly one base.Dispose, and the disposing flag is passed through
    /// unchanged.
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
