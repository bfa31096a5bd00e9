/*
 * Disposable wrapper over a native selection reactor. Subclasses and code in this assembly create
 * it from an existing pointer, and GetImpObj reads that pointer back as the typed reactor.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.GraphicsSystem
{
  public partial class SelectionReactor : DisposableWrapper
  {
    unsafe internal OdGsSelectionReactor* GetImpObj()
    { return (OdGsSelectionReactor*)UnmanagedObject.ToPointer(); }

    protected internal SelectionReactor(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    {
    }
  }
}
