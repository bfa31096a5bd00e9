/*
 * Wraps a native layer group as a LayerFilter.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.LayerManager
{
  [Wrapper("AcLyLayerGroup")]
  public class LayerGroup : LayerFilter
  {
    unsafe internal OdLyLayerGroup* GetImpObj() { return (OdLyLayerGroup*)UnmanagedObject; }

    internal LayerGroup(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    {
    }

    /// <summary>
    /// Each read builds a new LayerCollection around this group, so two reads return different
    /// collection objects.
    /// </summary>
    public LayerCollection LayerIds { get { return new LayerCollection(this); } }
  }
}
