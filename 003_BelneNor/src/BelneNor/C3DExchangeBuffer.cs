namespace BelneNor
{
  using System;
  using System.Runtime.ExceptionServices;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Wraps a native C3DExchangeBuffer from the Native3D namespace rather than the global one; it is
  /// freed by cleanup and then delete.
  /// </summary>
  public class C3DExchangeBuffer : WrappedObject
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
    public C3DExchangeBuffer(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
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
    public C3DExchangeBuffer(System.IntPtr ptr)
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
    //     C3DExchangeBuffer*
    internal unsafe Native3D.C3DExchangeBuffer* NPtr
    {
      // Returns the Native3D type; it must not be mixed up with a global type of the same name.
      get
      {
        System.IntPtr ptr = MPtr;
        return (Native3D.C3DExchangeBuffer*)ptr.ToPointer();
      }
    }

    //
    // Summary:
    //     Используется в методах, где не принимается полю в качестве указателя MbRefItem * &
    //     (например, когда параметр в виде ссылки или обычного указателя типа MbRefItem * &).
    //
    // Returns:
    //     C3DExchangeBuffer*
    internal unsafe Native3D.C3DExchangeBuffer* NRef
    {
      get
      {
        System.IntPtr ptr = MPtr;
        return (Native3D.C3DExchangeBuffer*)ptr.ToPointer();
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
    internal unsafe void ReplaceNPtr(Native3D.C3DExchangeBuffer* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // Passes the ownership flags through to the base class.
      System.IntPtr ptr2 = (System.IntPtr)((void*)ptr);
      base.ReplaceNPtr(ptr2, isPointerOwner, needDeleteExistingObj);
    }

    /// <summary>
    /// Reads MPtr twice; ptr stays null when the handle is zero, which skips both native calls.
    /// </summary>
    protected override unsafe void DestroyNativeObject()
    {
      Native3D.C3DExchangeBuffer* ptr = null;
      IntPtr ptr2;
      IntPtr iptr = MPtr;
      if (iptr.ToPointer() != null)
      {
        ptr2 = MPtr;
        ptr = (Native3D.C3DExchangeBuffer*)ptr2.ToPointer();
      }
      if (ptr != null)
      {
        // Native cleanup must come before the 16-byte delete.
        Module1.obg((Native3D.C3DExchangeBuffer*)ptr);
        Module1.delete(ptr, (ulong)16);
      }
      // Keeps the wrapper alive until the native calls finish.
      GC.KeepAlive(obj: this);
    }
  }
}
