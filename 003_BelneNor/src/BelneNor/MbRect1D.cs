/*
 * Holds a native MbRect1D through the WrappedObject handle MPtr. The typed accessors cast that
 * handle back to the native pointer, ReplaceNPtr swaps it along with ownership flags, and
 * DestroyNativeObject releases the native block.
 */
namespace BelneNor
{
  using System;
  using System.Runtime.ExceptionServices;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  public class MbRect1D : WrappedObject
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
    public MbRect1D(System.IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool autodelete)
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
    public MbRect1D(System.IntPtr ptr)
      : base(ptr)
    {
    }

    protected override unsafe void DestroyNativeObject()
    {
      IntPtr iptr = MPtr;
      Module1.delete((void*)iptr, (ulong)16);
      // GC.KeepAlive keeps this wrapper reachable until after the delete call, so it cannot be
      // finalized while MPtr is still in use.
      GC.KeepAlive(obj: this);
    }

    internal unsafe global::MbRect1D* NPtr
    {
      get
      {
        IntPtr iptr = MPtr;
        return (global::MbRect1D*)iptr.ToPointer();
      }
    }

    /// <summary>
    /// Same cast as NPtr, so both properties return the identical pointer value.
    /// </summary>
    internal unsafe global::MbRect1D* NRef
    {
      get
      {
        IntPtr iptr = MPtr;
        return (global::MbRect1D*)iptr.ToPointer();
      }
    }

    internal override nint SysIntPtr => MPtr;

    internal unsafe void ReplaceNPtr(global::MbRect1D* ptr, [MarshalAs(UnmanagedType.U1)] bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // Erases the pointer type to IntPtr, and the base applies the ownership and delete-existing
      // flags.
      base.ReplaceNPtr((System.IntPtr)((void*)ptr), isPointerOwner, needDeleteExistingObj);
    }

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
