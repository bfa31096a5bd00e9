/*
 * Wraps an opaque native pointer so managed code can hand it to native calls; getCPtr and
 * swigRelease both return the stored HandleRef, or a zero one for null.
 */
namespace SwigPelviraAPI {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_mcsPline3dVertex {
  private HandleRef swigCPtr;

  internal
 SWIGTYPE_p_mcsPline3dVertex(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal
 SWIGTYPE_p_mcsPline3dVertex() {
    // This is the empty form, with no wrapper and a zero pointer.
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal
 static HandleRef getCPtr(SWIGTYPE_p_mcsPline3dVertex obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal
 static HandleRef swigRelease(SWIGTYPE_p_mcsPline3dVertex obj) {
    if (obj != null) {
      return obj.swigCPtr;
    } else {
      return new HandleRef(null, IntPtr.Zero);
    }
  }
}

}
