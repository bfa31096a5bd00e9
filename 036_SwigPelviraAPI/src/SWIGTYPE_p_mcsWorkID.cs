/*
 * Stores a native pointer in a HandleRef and hands it out through internal static helpers, which
 * map a null wrapper to a zero pointer.
 */
namespace SwigPelviraAPI {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_mcsWorkID {
  private HandleRef swigCPtr;

  internal
 SWIGTYPE_p_mcsWorkID(IntPtr cPtr, bool futureUse) {
    // Keeping this in the handle holds the wrapper alive for the length of a native call.
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal
 SWIGTYPE_p_mcsWorkID() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal
 static HandleRef getCPtr(SWIGTYPE_p_mcsWorkID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  internal
 static HandleRef swigRelease(SWIGTYPE_p_mcsWorkID obj) {
    if (obj != null) {
      return obj.swigCPtr;
    } else {
      return new HandleRef(null, IntPtr.Zero);
    }
  }
}

}
