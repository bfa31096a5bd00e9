/*
 * Concrete internal DxfFiler over a native filer pointer. Its constructor only forwards the
 * pointer and auto-delete flag to the base.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Geometry;
using Teigha.Runtime;
using Teigha.GraphicsInterface;

namespace Teigha.DatabaseServices
{
    internal class  ImpDxfFiler : DxfFiler
    {
        public ImpDxfFiler(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    {
    }
    }
}
