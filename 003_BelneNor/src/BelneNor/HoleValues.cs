namespace BelneNor
{
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.ExceptionServices;

  /// <summary>
  /// Wraps a native HoleValues object and is the base class of BorerValues; unlike most wrappers
  /// here it overrides no DestroyNativeObject.
  /// </summary>
  public class HoleValues : WrappedObject
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="HoleValues"/> class.
    /// </summary>
    /// <param name="ptr">The pointer.</param>
    /// <param name="autodelete">If <c>true</c> [autodelete].</param>
    public HoleValues(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
      : base(ptr, autodelete)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HoleValues"/> class.
    /// </summary>
    /// <param name="ptr">The pointer.</param>
    public HoleValues(System.IntPtr ptr)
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
    //     HoleValues*
    internal unsafe global::HoleValues* NPtr
    {
      // Reads MPtr on each call, so after ReplaceNPtr the getter returns the new address.
      get
      {
        System.IntPtr ptr = MPtr;
        return (global::HoleValues*)ptr.ToPointer();
      }
    }

    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде ссылки или обычного указателя типа MbRefItem * &).
    //
    // Returns:
    //     HoleValues*
    internal unsafe global::HoleValues* NRef
    {
      get
      {
        System.IntPtr ptr = MPtr;
        return (global::HoleValues*)ptr.ToPointer();
      }
    }

    /// <summary>
    /// Returns MPtr unchanged; no null check is done here.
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
    internal unsafe void ReplaceNPtr(global::HoleValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // ReplaceNPtr passes the ownership flags through as given; the base class decides whether
      // the old object is deleted.
      base.ReplaceNPtr((System.IntPtr)((void*)ptr), isPointerOwner, needDeleteExistingObj);
    }

    /// <summary>
    /// Release goes entirely through the base class; this override adds only the handling of
    /// corrupted-state exceptions.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        // The empty try with a finally only forwards disposing=true to the base class.
        try
        {
          return;
        }
        finally
        {
          base.Dispose(true);
        }
      }
      // Finalizer path: reached only when disposing is false.
      base.Dispose(false);
    }
  }
}
