/*
 * Wraps a native MbEdgeFunction pointer held by the WrappedObject base as MPtr. The pointer
 * accessors and ReplaceNPtr convert between that IntPtr and the native type, and
 * DestroyNativeObject frees the native object.
 */
namespace BelneNor
{
  using System;
  using System.Runtime.InteropServices;

  // Main wrapper class for MbEdgeFunction type
  public partial class MbEdgeFunction : WrappedObject
  {
    /// <summary>
    /// Converts the integer address to an IntPtr before handing it and the autodelete flag to the
    /// base.
    /// </summary>
    internal MbEdgeFunction(long ptr, bool autodelete) : base(new System.IntPtr(ptr), autodelete) { }
    public unsafe MbEdgeFunction(
      global::System.IntPtr ptr,
      [MarshalAs(UnmanagedType.U1)] bool autodelete)
      : base(ptr, autodelete)
    {
    }

    public unsafe MbEdgeFunction(
      global::System.IntPtr ptr)
      : base(ptr)
    {
    }

    protected override unsafe void DestroyNativeObject()
    {
      var nativePtr = (global::MbEdgeFunction*)this.MPtr.ToPointer();
      // When MPtr is null, both the native destructor and DeleteNative are skipped.
      if (nativePtr != null)
      {
        // The native destructor runs first, and DeleteNative then releases the memory.
        Import.mbEdgeFunctionNativeMethods.Destructor(nativePtr);
        DeleteNative(nativePtr, 24);
      }

      GC.KeepAlive(this);
    }

    // Pointers
    internal unsafe global::MbEdgeFunction* NPtr
    {
      // NPtr and NRef both return the same cast of MPtr.
      get
      {
        return (global::MbEdgeFunction*)this.MPtr.ToPointer();
      }
    }

    internal unsafe global::MbEdgeFunction* NRef
    {
      get
      {
        return (global::MbEdgeFunction*)this.MPtr.ToPointer();
      }
    }

    internal override global::System.IntPtr SysIntPtr
    {
      get
      {
        return this.MPtr;
      }
    }

    // Utilities for replacing a native pointer
    internal unsafe void ReplaceNPtr(
      global::MbEdgeFunction* ptr,
      [MarshalAs(UnmanagedType.U1)] bool isPointerOwner,
      [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // Turns the typed pointer back into an IntPtr, so the base stores it together with the
      // ownership and delete flags.
      var ptrCasted = new IntPtr(ptr);
      base.ReplaceNPtr(ptrCasted, isPointerOwner, needDeleteExistingObj);
    }
  }
}
