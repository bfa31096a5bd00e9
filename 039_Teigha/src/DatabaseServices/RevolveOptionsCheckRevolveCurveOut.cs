  /*
   * Holds three results of checking a curve for a revolve: whether it is closed, whether its end
   * points lie on the axis, and whether it is planar; internal fields are set inside this assembly
   * and read through the properties.
   */
  namespace Teigha.DatabaseServices {
    using System.Runtime.InteropServices;
#pragma warning disable 1591
    public class RevolveOptionsCheckRevolveCurveOut {
      internal bool m_closed;
      internal bool m_endPointsOnAxis;
      internal bool m_planar;
      public RevolveOptionsCheckRevolveCurveOut() {
      }

      public bool Closed {
        [return: MarshalAs(UnmanagedType.U1)]
        get {
          return m_closed;
        }
      }

      public bool EndPointsOnAxis {
        [return: MarshalAs(UnmanagedType.U1)]
        get {
          return m_endPointsOnAxis;
        }
      }

      public bool Planar {
        [return: MarshalAs(UnmanagedType.U1)]
        get {
          return m_planar;
        }
      }
    }
#pragma warning restore 1591
}
