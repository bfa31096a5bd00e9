namespace BelneNor
{
  using System;
  using System.Runtime.ExceptionServices;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Атрибуты расчета момента инерции сборки.
  /// </summary>
  public class AssemblyMIAttire : WrappedObject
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
    public AssemblyMIAttire(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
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
    public AssemblyMIAttire(System.IntPtr ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Calls the native cleanup and then frees the object with a size of 232; the cleanup must run
    /// before the delete.
    /// </summary>
    protected override unsafe void DestroyNativeObject()
    {
      global::AssemblyMIAttire* ptr = null;
      IntPtr iptr = MPtr;
      ptr = (global::AssemblyMIAttire*)iptr.ToPointer();

      // Null check: an empty wrapper skips both native calls.
      if (ptr != null)
      {
        Module1.oas((global::AssemblyMIAttire*)ptr);
        Module1.delete(ptr, (ulong)232);
      }

      // Keeps this instance alive through the native calls.
      GC.KeepAlive(obj: this);
    }
    
    /// <summary>
    /// Returns MPtr cast to the native type without checking for null.
    /// </summary>
    internal unsafe global::AssemblyMIAttire* NPtr
    {
      get
      {
        IntPtr iptr = MPtr;
        return (global::AssemblyMIAttire*)iptr.ToPointer();
      }
    }

    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде ссылки или обычного указателя типа MbRefItem * &).
    //
    // Returns:
    //     AssemblyMIAttire*
    internal unsafe global::AssemblyMIAttire* NRef
    {
      get
      {
        IntPtr iptr = MPtr;
        return (global::AssemblyMIAttire*)iptr.ToPointer();
      }
    }

    /// <summary>
    /// Exposes the handle to code that holds only the base type.
    /// </summary>
    internal override nint SysIntPtr => MPtr;

    /// <summary>
    /// Ownership after the swap depends on isPointerOwner, which the base class applies.
    /// </summary>
    internal unsafe void ReplaceNPtr(global::AssemblyMIAttire* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      base.ReplaceNPtr((System.IntPtr)((void*)ptr), isPointerOwner, needDeleteExistingObj);
    }

    /// <summary>
    /// Release comes from the base class, which calls DestroyNativeObject when this wrapper owns
    /// the pointer.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Only the finally does work in the disposing branch.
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
