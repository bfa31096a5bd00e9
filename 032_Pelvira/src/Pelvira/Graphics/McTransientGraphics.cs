/*
 * Keeps a native graphics interface pointer that starts as null. Dispose(true) calls HideAll,
 * while Dispose(false) does nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Pelvira;
using Pelvira.Runtime;

namespace Pelvira.Graphics {
public partial class McTransientGraphics : System.IDisposable {
  internal unsafe IMcsGraphics* m_pNativeGraphics;

  public unsafe McTransientGraphics() {
    m_pNativeGraphics = (IMcsGraphics*)0;
  }
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
    if (disposing) {
      HideAll();
    }
  }
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}
}
