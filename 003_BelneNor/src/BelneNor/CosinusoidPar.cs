namespace BelneNor
{
  using System;
  using System.Runtime.ExceptionServices;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Параметры косинусоиды.
  /// </summary>
  public class CosinusoidPar : WrappedObject
  {
    /// <summary>
    /// The autodelete flag decides whether the base class frees the native object when this wrapper
    /// is released.
    /// </summary>
    public CosinusoidPar(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
      : base(ptr, autodelete)
    {
    }
    /// <summary>
    /// Ownership in this overload follows the default of the base class.
    /// </summary>
    public CosinusoidPar(System.IntPtr ptr)
      : base(ptr)
    {
    }

    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде константной ссылки или обычного указателя 
    //     типа const MbRefItem * &).
    //
    // Returns:
    //     CosinusoidPar*
    internal unsafe global::CosinusoidPar* NPtr
    {
      // Returns the address as a const-use pointer; it is the same value as NRef.
      get
      {
        System.IntPtr ptr = MPtr;
        return (global::CosinusoidPar*)ptr.ToPointer();
      }
    }

    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде ссылки или обычного указателя типа MbRefItem * &).
    //
    // Returns:
    //     CosinusoidPar*
    internal unsafe global::CosinusoidPar* NRef
    {
      get
      {
        System.IntPtr ptr = MPtr;
        return (global::CosinusoidPar*)ptr.ToPointer();
      }
    }

    /// <summary>
    /// Returns the raw handle.
    /// </summary>
    internal override nint SysIntPtr => MPtr;

    //
    // Summary:
    //     Замена указателя на объект.
    //
    // Parameters:
    //   ptr:
    //     Указатель на объект.
    //
    //   isPointerOwner:
    //     Признак того, что ссылающийся на объект указатель считается указателем, связанным
    //     с данным экземпляром.
    //
    //   needDeleteExistingObj:
    //     Выполнять ли удаление существующего объекта, или просто производить замену, если
    //     NetFramework вызывает деструктор.
    internal unsafe void ReplaceNPtr(global::CosinusoidPar* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // Replacement is done by the base class using the given flags.
      base.ReplaceNPtr((System.IntPtr)((void*)ptr), isPointerOwner, needDeleteExistingObj);
    }

    /// <summary>
    /// Overrides no DestroyNativeObject, so any free depends on the base class.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Only the finally runs in this branch.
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
