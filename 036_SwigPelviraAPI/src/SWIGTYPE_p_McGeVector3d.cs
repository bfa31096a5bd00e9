/*
 * Carries a native pointer that managed code passes around without reading, exposing it only as a
 * HandleRef through internal members.
 */
namespace SwigPelviraAPI {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_McGeVector3d {
  private HandleRef swigCPtr;

  internal
 SWIGTYPE_p_McGeVector3d(IntPtr cPtr, bool futureUse) {
    // Pairing the pointer with this keeps the wrapper reachable during calls that use the handle.
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal
 SWIGTYPE_p_McGeVector3d() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal
 static HandleRef getCPtr(SWIGTYPE_p_McGeVector3d obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal
 static HandleRef swigRelease(SWIGTYPE_p_McGeVector3d obj) {
    if (obj != null) {
      return obj.swigCPtr;
    } else {
      return new HandleRef(null, IntPtr.Zero);
    }
  }
}

}
