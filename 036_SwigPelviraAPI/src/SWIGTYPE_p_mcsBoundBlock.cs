/*
 * Keeps a native pointer inside a HandleRef for passing to native calls, and treats a missing
 * wrapper as a zero pointer.
 */
namespace SwigPelviraAPI {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_mcsBoundBlock {
  private HandleRef swigCPtr;

  internal
 SWIGTYPE_p_mcsBoundBlock(IntPtr cPtr, bool futureUse) {
    // The HandleRef ties the pointer to this object so the object is not collected while a call is
    // using the handle.
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal
 SWIGTYPE_p_mcsBoundBlock() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal
 static HandleRef getCPtr(SWIGTYPE_p_mcsBoundBlock obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal
 static HandleRef swigRelease(SWIGTYPE_p_mcsBoundBlock obj) {
    if (obj != null) {
      return obj.swigCPtr;
    } else {
      return new HandleRef(null, IntPtr.Zero);
    }
  }
}

}
