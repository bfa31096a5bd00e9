#pragma warning disable 1591
namespace NetMELROZO
{
  using System;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Class defines the surface of a sheet metal standard element.
  /// </summary>
  public class MbSheetMetalBend : MbBendValues
  {
    internal MbFace_RPArray m_innerFaces;
    internal MbFace_RPArray m_outerFaces;

    /// <summary>
    /// NPtr and NRef are the same cast of the base RootNPtr, and neither checks it for null.
    /// </summary>
    internal unsafe global::MbSheetMetalBend* NPtr
    {
      get
      {
        return (global::MbSheetMetalBend*)this.RootNPtr;
      }
    }

    internal unsafe global::MbSheetMetalBend* NRef
    {
      get
      {
        return (global::MbSheetMetalBend*)this.RootNPtr;
      }
    }

    /// <summary>
    /// Gets or sets the native pointer of the object.
    /// </summary>
    public unsafe global::System.IntPtr MPtr
    {
      get
      {
        var ret = (global::System.IntPtr)this.RootNPtr;
        return ret;
      }

      set
      {
        // Both flags are passed as false, the same pair the enumerators use when they repoint a
        // wrapper at an element they do not own.
        base.ReplaceNPtr((global::MbBendValues*)value.ToPointer(), false, false);
      }
    }

    /// <summary>
    /// Checks whether the two bends are same within the specified precision. 
    /// </summary>
    /// <param name="other"> Another element. </param>
    /// <param name="accuracy"> Comparison accuracy. </param>
    /// <returns><c>true</c>, if the two bends are same within the specified precision.<c>false</c> otherwise.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool IsSame(MbSheetMetalBend other, double accuracy)
    {
      var retValCasted = this.RootNPtr;
      var otherCasted = other.RootNPtr;
      var retVal = Import.mbSheetMetalBendNativeMethods.IsSame(
        (global::MbSheetMetalBend*)retValCasted,
        (global::MbSheetMetalBend*)otherCasted,
        accuracy);
      // Keeps this wrapper reachable until the native comparison returns, so a finalizer cannot
      // release it mid-call.
      GC.KeepAlive(this);
      return retVal;
    }
  }
}
