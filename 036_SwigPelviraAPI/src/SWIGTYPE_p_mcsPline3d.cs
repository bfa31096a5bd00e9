/*
 * Holds a native pointer as a HandleRef; nothing here reads, copies or frees the memory it points
 * to.
 */
namespace SwigPelviraAPI {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_mcsPline3d {
  private HandleRef swigCPtr;

  internal
 SWIGTYPE_p_mcsPline3d(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal
 SWIGTYPE_p_mcsPline3d() {
    // A null wrapper and a zero pointer mark an instance with no native object behind it.
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal
 static HandleRef getCPtr(SWIGTYPE_p_mcsPline3d obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal
 static HandleRef swigRelease(SWIGTYPE_p_mcsPline3d obj) {
    if (obj != null) {
      return obj.swigCPtr;
    } else {
      return new HandleRef(null, IntPtr.Zero);
    }
  }
}

}
