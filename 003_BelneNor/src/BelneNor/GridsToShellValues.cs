namespace BelneNor
{
  using System;
  using System.Runtime.ExceptionServices;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Wraps a native GridsToShellValues object; the base class holds the pointer and decides from
  /// the autodelete flag whether this wrapper frees it.
  /// </summary>
  public class GridsToShellValues : WrappedObject
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GridsToShellValues"/> class.
    /// </summary>
    /// <param name="ptr">The pointer.</param>
    /// <param name="autodelete">If <c>true</c> [autodelete].</param>
    public GridsToShellValues(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
      : base(ptr, autodelete)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GridsToShellValues"/> class.
    /// </summary>
    /// <param name="ptr">The pointer.</param>
    public GridsToShellValues(System.IntPtr ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Frees the native block with a size argument of 4 and calls no cleanup routine first, unlike
    /// the wrappers that call a Module1 cleanup before delete.
    /// </summary>
    protected override unsafe void DestroyNativeObject()
    {
      IntPtr iptr = MPtr;
      Module1.delete((void*)iptr, (ulong)4);
      // Keeps this wrapper reachable until the native delete returns, so the finalizer cannot run
      // on it partway through.
      GC.KeepAlive(obj: this);
    }
    
    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде константной ссылки или обычного указателя 
    //     типа const MbRefItem * &).
    //
    // Returns:
    //     GridsToShellValues*
    internal unsafe global::GridsToShellValues* NPtr
    {
      // Returns the same address as NRef; the two differ only in which native signature the caller
      // passes them to.
      get
      {
        IntPtr iptr = MPtr;
        return (global::GridsToShellValues*)iptr.ToPointer();
      }
    }

    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде ссылки или обычного указателя типа MbRefItem * &).
    //
    // Returns:
    //     GridsToShellValues*
    internal unsafe global::GridsToShellValues* NRef
    {
      get
      {
        IntPtr iptr = MPtr;
        return (global::GridsToShellValues*)iptr.ToPointer();
      }
    }

    /// <summary>
    /// Exposes the stored handle unchanged, so code that holds only the base type can reach the
    /// native object.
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
    internal unsafe void ReplaceNPtr(global::GridsToShellValues* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // Converts the typed native pointer to IntPtr so the base class can apply the ownership and
      // delete rules.
      base.ReplaceNPtr((System.IntPtr)((void*)ptr), isPointerOwner, needDeleteExistingObj);
    }

    /// <summary>
    /// The attribute lets an access violation raised in native code during release reach this
    /// method instead of ending the process unseen.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        // The try holds nothing but return, so the finally is the only work done and always calls
        // base.Dispose(true).
        try
        {
          return;
        }
        finally
        {
          base.Dispose(true);
        }
      }
      // Reached only when disposing is false, such as from a finalizer, where other managed
      // objects must not be touched.
      base.Dispose(false);
    }
  }
}
