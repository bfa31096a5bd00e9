namespace BelneNor
{
  using System;
  using System.Runtime.ExceptionServices;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Атрибуты расчета момента инерции тела.
  /// </summary>
  public class SolidMIAttire : WrappedObject
  {
    //
    // Summary:
    //     Конструктор.
    //
    // Parameters:
    //   ptr:
    //     Указатель на объект.
    //
    //   autodelete:
    //     Выполнять ли удаление объекта, на который указывает данный указатель, при вызове
    //     деструктора NetFramework.
    public SolidMIAttire(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
      : base(ptr, autodelete)
    {
    }

    //
    // Summary:
    //     Конструктор.
    //
    // Parameters:
    //   ptr:
    //     Указатель на объект.
    public SolidMIAttire(System.IntPtr ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Native cleanup, then delete with a size of 168; keep this order.
    /// </summary>
    protected override unsafe void DestroyNativeObject()
    {
      global::SolidMIAttire* ptr = null;
      IntPtr iptr = MPtr;
      ptr = (global::SolidMIAttire*)iptr.ToPointer();

      // Skips the native calls when no object is held.
      if (ptr != null)
      {
        Module1.oaq((global::SolidMIAttire*)ptr);
        Module1.delete(ptr, (ulong)168);
      }

      // Keeps the wrapper alive for the duration of the native calls.
      GC.KeepAlive(obj: this);
    }

    
    /// <summary>
    /// Reads MPtr fresh each time; the result may be null.
    /// </summary>
    internal unsafe global::SolidMIAttire* NPtr
    {
      get
      {
        IntPtr iptr = MPtr;
        return (global::SolidMIAttire*)iptr.ToPointer();
      }
    }


    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде ссылки или обычного указателя типа MbRefItem * &).
    //
    // Returns:
    //     SolidMIAttire*
    internal unsafe global::SolidMIAttire* NRef
    {
      get
      {
        IntPtr iptr = MPtr;
        return (global::SolidMIAttire*)iptr.ToPointer();
      }
    }

    /// <summary>
    /// Raw handle for the base type.
    /// </summary>
    internal override nint SysIntPtr => MPtr;

    /// <summary>
    /// Forwards the replacement to the base class with the ownership flags unchanged.
    /// </summary>
    internal unsafe void ReplaceNPtr(global::SolidMIAttire* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      base.ReplaceNPtr((System.IntPtr)((void*)ptr), isPointerOwner, needDeleteExistingObj);
    }

    /// <summary>
    /// Release is handled entirely by the base class.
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
