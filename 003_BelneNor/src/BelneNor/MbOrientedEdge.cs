namespace BelneNor
{
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;

  /// <summary>
  /// Ориентированное ребро.
  /// </summary>
  public partial class MbOrientedEdge : MbTopItem
  {
    //
    // Summary:
    //     Конструктор.
    //
    // Parameters:
    //   ptr:
    //     Указатель, как ссылка на указатель на объект.
    public MbOrientedEdge(MbRefItemPtr ptr)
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
    public unsafe MbOrientedEdge(global::MbRefItem* ptr)
      : base(ptr)
    { 
    }

    /// <summary>
    /// Edge wrapper whose release belongs to the MbTopItem base class.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // The try/finally only forwards disposing=true to the base class.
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
