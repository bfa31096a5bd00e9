namespace BelneNor
{
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.ExceptionServices;

  /// <summary>
  /// Derives from HoleValues and so shares its storage of the native pointer; it defines no
  /// DestroyNativeObject of its own.
  /// </summary>
  public class BorerValues : HoleValues
  {
    /// <summary>
    /// Member order must match the native enumeration, because values are matched by position.
    /// </summary>
    public enum BorerType
    {
      SimpleCylinder,
      TwofoldCylinder,
      ChamferCylinder,
      ComplexCylinder,
      SimpleCone,
      ArcCylinder,
      DoubleCylinder
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BorerValues"/> class.
    /// </summary>
    /// <param name="ptr">The pointer.</param>
    /// <param name="autodelete">If <c>true</c> [autodelete].</param>
    public BorerValues(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
      : base(ptr, autodelete)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BorerValues"/> class.
    /// </summary>
    /// <param name="ptr">The pointer.</param>
    public BorerValues(System.IntPtr ptr)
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
    //     BorerValues*
    internal unsafe new global::BorerValues* NPtr
    {
      // Hides the HoleValues.NPtr of the base class with the derived native type; a caller holding
      // a HoleValues reference gets the base type instead.
      get
      {
        System.IntPtr ptr = MPtr;
        return (global::BorerValues*)ptr.ToPointer();
      }
    }

    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде ссылки или обычного указателя типа MbRefItem * &).
    //
    // Returns:
    //     BorerValues*
    internal unsafe new global::BorerValues* NRef
    {
      // Hides the base NRef in the same way; both read the same MPtr.
      get
      {
        System.IntPtr ptr = MPtr;
        return (global::BorerValues*)ptr.ToPointer();
      }
    }

    /// <summary>
    /// Overrides HoleValues.SysIntPtr with the same result.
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
    internal unsafe void ReplaceNPtr(global::BorerValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // Calls HoleValues' ReplaceNPtr overload that takes an IntPtr.
      base.ReplaceNPtr((System.IntPtr)((void*)ptr), isPointerOwner, needDeleteExistingObj);
    }

    /// <summary>
    /// Chains to the HoleValues Dispose, which in turn reaches WrappedObject.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // The empty try only forwards to the base class.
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
