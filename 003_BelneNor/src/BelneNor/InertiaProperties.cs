namespace BelneNor
{
  using System;
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;

  /// <summary>
  /// Инерционные характеристики.
  /// </summary>
  public class InertiaProperties : WrappedObject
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
    public InertiaProperties(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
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
    public InertiaProperties(System.IntPtr ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Cleanup first, then delete with a size of 312; the order must be kept.
    /// </summary>
    protected override unsafe void DestroyNativeObject()
    {
      global::InertiaProperties* ptr = null;
      IntPtr iptr = MPtr;
      ptr = (global::InertiaProperties*)iptr.ToPointer();

      // A null pointer makes destruction a no-op.
      if (ptr != null)
      {
        Module1.oar((global::InertiaProperties*)ptr);
        Module1.delete(ptr, (ulong)312);
      }

      // Prevents finalization before the native delete completes.
      GC.KeepAlive(obj: this);
    }

    /// <summary>
    /// Internal accessor used to pass the pointer to native calls as a const pointer.
    /// </summary>
    internal unsafe global::InertiaProperties* NPtr
    {
      get
      {
        IntPtr iptr = MPtr;
        return (global::InertiaProperties*)iptr.ToPointer();
      }
    }

    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде ссылки или обычного указателя типа MbRefItem * &).
    //
    // Returns:
    //     InertiaProperties*
    internal unsafe global::InertiaProperties* NRef
    {
      get
      {
        IntPtr iptr = MPtr;
        return (global::InertiaProperties*)iptr.ToPointer();
      }
    }

    /// <summary>
    /// Returns the stored handle unchanged.
    /// </summary>
    internal override nint SysIntPtr => MPtr;

    /// <summary>
    /// The base class uses needDeleteExistingObj to decide whether the previous object is freed.
    /// </summary>
    internal unsafe void ReplaceNPtr(global::InertiaProperties* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      base.ReplaceNPtr((System.IntPtr)((void*)ptr), isPointerOwner, needDeleteExistingObj);
    }

    /// <summary>
    /// Forwards both paths to the base class.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // The try/finally exists only to call base.Dispose(true).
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
