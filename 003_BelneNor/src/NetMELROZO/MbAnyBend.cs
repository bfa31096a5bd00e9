/*
 * Wraps a native MbAnyBend pointer in a WrappedObject and exposes its origin as an MbCartPoint.
 * Both the origin getter and setter treat this object's own address as an MbCartPoint pointer.
 * DestroyNativeObject passes that address to DeleteNative.
 */
namespace NetMELROZO
{
  using System;
  using System.Runtime.InteropServices;

  // Main wrapper class for MbAnyBend type
  public partial class MbAnyBend : WrappedObject
  {
    public unsafe MbAnyBend(
      global::System.IntPtr ptr,
      [MarshalAs(UnmanagedType.U1)] bool autodelete)
      : base(ptr, autodelete)
    {
    }

    public unsafe MbAnyBend(
      global::System.IntPtr ptr)
      : base(ptr)
    {
    }

    public unsafe MbCartPoint origin
    {
      get
      {
        // Each read builds a new MbCartPoint wrapper over this object's address, cast to
        // MbCartPoint*.
        return new MbCartPoint((global::MbCartPoint*)this.MPtr.ToPointer());
      }
      set
      {
        var pointer = this.MPtr.ToPointer();
        var valueCasted = value.NPtr;
        // Native set_origin receives this object's address, cast as an MbCartPoint pointer,
        // together with the value's native pointer.
        Import.mbAnyBendNativeMethods.set_origin((global::MbCartPoint*)pointer, valueCasted);
        GC.KeepAlive(this);
      }
    }
    protected override unsafe void DestroyNativeObject()
    {
      // Calls DeleteNative directly on MPtr, with no native destructor call before it.
      DeleteNative(this.MPtr.ToPointer(), 48);
      GC.KeepAlive(this);
    }

    // Pointers
    internal unsafe global::MbAnyBend* NPtr
    {
      get
      {
        return (global::MbAnyBend*)this.MPtr.ToPointer();
      }
    }

    internal unsafe global::MbAnyBend* NRef
    {
      get
      {
        return (global::MbAnyBend*)this.MPtr.ToPointer();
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
      global::MbAnyBend* ptr,
      [MarshalAs(UnmanagedType.U1)] bool isPointerOwner,
      [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj)
    {
      // Converts the typed pointer to an IntPtr so that the base can store it with both flags.
      var ptrCasted = new IntPtr(ptr);
      base.ReplaceNPtr(ptrCasted, isPointerOwner, needDeleteExistingObj);
    }
  }
}
