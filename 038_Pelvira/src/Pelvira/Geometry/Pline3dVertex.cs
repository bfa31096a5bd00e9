/*
 * Wraps a native polyline vertex that can be given an elliptic arc or a spline, tested for a zero
 * bulge or a point, and converted to a point. Each native call is followed by GC.KeepAlive so the
 * wrapper stays reachable while its raw pointer is in use. Disposal releases the native vertex
 * once and then clears the pointer.
 */
using System;
using System.Runtime.Serialization;




namespace Pelvira.Geometry
{
    [Serializable]
    public partial class Pline3dVertex : IDisposable, ISerializable, IMcSerializable
    {
      #region Version variables of serialize format

    /// <summary>
    /// Major and minor numbers of the serialization format, here 1.1.
    /// </summary>
    private static int _MajorVersion = 1;
    private static int _MinorVersion = 1;

      #endregion
        #region Operators

        internal unsafe mcsPline3dVertex* op_Implicit()
        {
              return m_pUmObj;
        }
        #endregion
      

        #region Instance Fields

        internal unsafe mcsPline3dVertex* m_pUmObj;

        #endregion

        #region Destructor section

      /// <summary>
      /// The null check skips the release for a vertex that is already disposed. Clearing m_pUmObj
      /// afterwards makes any later call return without a second release.
      /// </summary>
      unsafe void Dispose_Stage2()
      {
        mcsPline3dVertex* _ptr=m_pUmObj;
        if (_ptr != null)
        {
            Native.CDBase.mcsPline3dVertex_fromCPL(_ptr,1);
            }
            m_pUmObj = null;
            GC.KeepAlive(this);
       }
        #endregion

        #region Properties
        public unsafe EllipArc3d Ellipse
        {
            set
            {
              // A null arc is ignored and leaves the vertex unchanged.
              if (value != null)
              {
                Native.CDBase.mcsPline3dVertex_SetEllipseArc(m_pUmObj, (McGeEllipArc3d*)value.m_pUmObj);
                GC.KeepAlive(this);
              }

            }
        }
        public unsafe NurbCurve3d Nurb
        {
            set
            {
              if (value != null)
              {
                // Same as SetNurb with both tangent-keeping flags false.
                Native.CDBase.mcsPline3dVertex_SetSpline(m_pUmObj, (McGeNurbCurve3d*)(value.m_pUmObj), false, false);
                GC.KeepAlive(this);
              }
            }
        }
        #endregion



      #region Methods

        public unsafe void SetNurb(NurbCurve3d nrb,bool fKeepTanAtNURBsStart, bool fKeepTanAtNURBsEnd)
        {
            if (nrb != null)
            {
            Native.CDBase.mcsPline3dVertex_SetSpline(m_pUmObj, (McGeNurbCurve3d*)(nrb.m_pUmObj), fKeepTanAtNURBsStart, fKeepTanAtNURBsEnd);
            GC.KeepAlive(this);
            }
        }
        public unsafe bool IsZeroBulge()
        {
           bool ret = Native.CDBase.mcsPline3dVertex_IsZeroBulge(m_pUmObj);
           GC.KeepAlive(this);
            return ret;
        }

        public unsafe bool IsPoint()
        {
            bool ret = Native.CDBase.mcsPline3dVertex_IsPoint(m_pUmObj);
            GC.KeepAlive(this);
            return ret;
        }

        public unsafe void ConvertToPoint()
        {
            // Same as ConvertToPoint(false).
            Native.CDBase.mcsPline3dVertex_ConvertToPoint(m_pUmObj, false);
            GC.KeepAlive(this);
        }

        public unsafe void ConvertToPoint(bool fSetAutoadded)
        {
            Native.CDBase.mcsPline3dVertex_ConvertToPoint(m_pUmObj, fSetAutoadded);
            GC.KeepAlive(this);
        }

        public unsafe Curve3d HeldCurve()
        {

          // Wraps the native held curve as a non-owning reference. The check below covers a null
          // result.
          Curve3d ret = Curve3d.convertFromNativeCurve(Native.CDBase.mcsPline3dVertex_HeldCurve_1(m_pUmObj),GeEntityDelFlag.kReference);

          // Registers this vertex on the returned curve through SetSourceGeomOwner.
          if (ret != null) ret.SetSourceGeomOwner(this);

          GC.KeepAlive(this);
          return ret;
          }


      #endregion

      #region Dispose processing


      /// <summary>
      /// The flag is not consulted: the disposing path and the finalizer path both run the same
      /// native release.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
        Dispose_Stage2();
      }
      public void Dispose()
      {
        Dispose(true);
        System.GC.SuppressFinalize(this);
      }
      #endregion
    }//class
}//namespace
