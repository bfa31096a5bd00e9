/*
 * Wraps a native pointer in a HandleRef; the parameterless constructor and both static helpers
 * give a zero pointer when there is no real object.
 */
namespace SwigPelviraAPI {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_McsEntityGeometry {
  private HandleRef swigCPtr;

  internal
 SWIGTYPE_p_McsEntityGeometry(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal
 SWIGTYPE_p_McsEntityGeometry() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal
 static HandleRef getCPtr(SWIGTYPE_p_McsEntityGeometry obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Returns the stored handle unchanged, just as getCPtr does, and the wrapper keeps its pointer.
  /// </summary>
  internal
 static HandleRef swigRelease(SWIGTYPE_p_McsEntityGeometry obj) {
    if (obj != null) {
      return obj.swigCPtr;
    } else {
      return new HandleRef(null, IntPtr.Zero);
    }
  }
}

}
