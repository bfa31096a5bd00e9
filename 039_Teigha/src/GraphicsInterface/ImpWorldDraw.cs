/*
 * Concrete internal WorldDraw whose constructor forwards the native pointer and auto-delete flag
 * to the base.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  internal partial class ImpWorldDraw : WorldDraw
  {
    public ImpWorldDraw(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedPointer, autoDelete) { }
  }
}
