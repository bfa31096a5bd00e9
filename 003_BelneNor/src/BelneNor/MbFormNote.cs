namespace BelneNor
{
  using System;
  using System.Runtime.ExceptionServices;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Текст формы.
  /// </summary>
  public class MbFormNote : WrappedObject
  {
    //
    // Summary:
    //     Использовать ли только четыре точки формы.
    public unsafe bool quad
    {
      // The native function returns a bool marshalled as one byte (U1), so this matches a C++
      // bool.
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        bool result = false;
        IntPtr iptr = MPtr;
        // The call goes straight to native memory; MPtr must not be zero or the native call will
        // fault.
        result = Module1.raa((global::MbFormNote*)iptr.ToPointer());
        // Keeps this wrapper alive until the native read returns, so a finalizer cannot free the
        // object during the call.
        GC.KeepAlive(obj: this);
        return result;
      }
      // Setter writes through to the native object at once; no value is cached on the managed
      // side.
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        IntPtr iptr = MPtr;
        Module1.rab((global::MbFormNote*)iptr.ToPointer(), value);
        GC.KeepAlive(obj: this);
      }
    }

    /// <summary>
    /// Write-only property: there is no getter, so the value can only be set.
    /// </summary>
    public unsafe bool Mere
    {
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        IntPtr iptr = MPtr;
        Module1.qzz((global::MbFormNote*)iptr.ToPointer(), value);
        GC.KeepAlive(obj: this);
      }
    }

    /// <summary>
    /// Write-only like Mere; the value is sent to the native object through Module1.qzx.
    /// </summary>
    public unsafe bool Fair
    {
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        IntPtr iptr = MPtr;
        Module1.qzx((global::MbFormNote*)iptr.ToPointer(), value);
        GC.KeepAlive(obj: this);
      }
    }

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
    public MbFormNote(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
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
    public MbFormNote(System.IntPtr ptr)
      : base(ptr)
    {
    }

    /// <summary>
    /// Calls the native cleanup routine first and only then frees the memory; swapping the two
    /// would run cleanup on freed memory.
    /// </summary>
    protected override unsafe void DestroyNativeObject()
    {
      global::MbFormNote* ptr = null;
      IntPtr iptr = MPtr;
      ptr = (global::MbFormNote*)iptr.ToPointer();

      // A null pointer skips both native calls, so a wrapper that never held an object or was
      // already emptied can be destroyed without harm.
      if (ptr != null)
      {
        Module1.nzq((global::MbFormNote*)ptr);
        Module1.delete(ptr, (ulong)7);
      }

      // Keeps the wrapper alive until the native free has finished.
      GC.KeepAlive(obj: this);
    }

    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде константной ссылки или обычного указателя 
    //     типа const MbRefItem * &).
    //
    // Returns:
    //     MbFormNote*
    internal unsafe global::MbFormNote* NPtr
    {
      get
      {
        IntPtr iptr = MPtr;
        return (global::MbFormNote*)iptr.ToPointer();
      }
    }

    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде ссылки или обычного указателя типа MbRefItem * &).
    //
    // Returns:
    //     MbFormNote*
    internal unsafe global::MbFormNote* NRef
    {
      get
      {
        IntPtr iptr = MPtr;
        return (global::MbFormNote*)iptr.ToPointer();
      }
    }

    /// <summary>
    /// Returns the raw handle so the base type can pass it to native code.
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
    internal unsafe void ReplaceNPtr(global::MbFormNote* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // Converts to IntPtr for the base class, which applies isPointerOwner and
      // needDeleteExistingObj.
      base.ReplaceNPtr((System.IntPtr)((void*)ptr), isPointerOwner, needDeleteExistingObj);
    }


    /// <summary>
    /// Corrupted-state exceptions from the native free are allowed to reach this method.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Disposing path: the empty try causes only the finally to run.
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
