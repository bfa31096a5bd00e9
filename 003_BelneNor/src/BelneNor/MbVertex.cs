/*
 * MbVertex wrapper over a native MbRefItem pointer, built from either an MbRefItemPtr or a raw
 * pointer. All state and its release are handled by MbTopologyItem.
 */
namespace BelneNor
{
  using System.Runtime.CompilerServices;
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;
  #pragma warning disable CS1591


  public partial class MbVertex : MbTopologyItem
  {
    //
    // Summary:
    //     Конструктор.
    //
    // Parameters:
    //   ptr:
    //     Указатель, как ссылка на указатель на объект.
    public MbVertex(MbRefItemPtr ptr)
      : base(ptr)
    {
    }

    //
    // Summary:
    //     Конструктор.
    //
    // Parameters:
    //   ptr:
    //     Указатель.
    public unsafe MbVertex(global::MbRefItem* ptr)
      : base(ptr)
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // When disposing, the empty try returns, but its finally still calls base.Dispose(true), so
      // the later base.Dispose(false) line is skipped.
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
