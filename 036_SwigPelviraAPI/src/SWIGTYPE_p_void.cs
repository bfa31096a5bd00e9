/*
 * Wraps an untyped native pointer in a HandleRef so it can be passed back to native calls
 * unchanged.
 */
namespace SwigPelviraAPI {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_void {
  private HandleRef swigCPtr;

  internal
 SWIGTYPE_p_void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal
 SWIGTYPE_p_void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal
 static HandleRef getCPtr(SWIGTYPE_p_void obj) {
    // Null becomes a handle with a zero pointer, so callers need no null check of their own.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal
 static HandleRef swigRelease(SWIGTYPE_p_void obj) {
    if (obj != null) {
      return obj.swigCPtr;
    } else {
      return new HandleRef(null, IntPtr.Zero);
    }
  }
}

}
