  /*
   * Holds three results of a loft curve check, whether the curves are all closed, all open or all
   * planar; code in this assembly sets the internal fields, and the public properties only read
   * them, so each reads false until set.
   */
  namespace Teigha.DatabaseServices {
    using System.Runtime.InteropServices;
#pragma warning disable 1591
    public class LoftOptionsCheckCurvesOut {
      internal bool m_allClosed;
      internal bool m_allOpen;
      internal bool m_allPlanar;
      public LoftOptionsCheckCurvesOut() {
      }

      public bool AllClosed {
        [return: MarshalAs(UnmanagedType.U1)]
        get {
          return m_allClosed;
        }
      }

      public bool AllOpen {
        [return: MarshalAs(UnmanagedType.U1)]
        get {
          return m_allOpen;
        }
      }

      public bool AllPlanar {
        [return: MarshalAs(UnmanagedType.U1)]
        get {
          return m_allPlanar;
        }
      }
    }
#pragma warning restore 1591
}
