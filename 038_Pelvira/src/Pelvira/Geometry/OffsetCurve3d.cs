/*
 * Wraps a native offset curve. Both constructors build this object's state through initFromNative,
 * one from another wrapper's native pointer and one from a raw pointer. Distance reads and writes
 * the offset through native calls, and Curve exposes the source curve as a non-owning wrapper.
 * Disposal runs Dispose2 before the base class disposal.
 */
using System;



namespace Pelvira.Geometry
{
    public partial class OffsetCurve3d : Curve3d, ICloneable
    {
    
      /// <summary>
      /// Source-curve pointer that the Curve getter wraps; the pointer-taking constructor clears it
      /// before initialising.
      /// </summary>
      internal unsafe McGeCurve3d* m_pSrcNativeCurve;
      internal unsafe McGeOffsetCurve3d* op_Implicit()
      {
        return (McGeOffsetCurve3d*)m_pUmObj;
      }
      public unsafe OffsetCurve3d(
        OffsetCurve3d OfsCrv
        )
        : base(GeEntityDelFlag.kOwnIt)
      {
        bool _bDontDispose = false;
        try
        {
          if (OfsCrv == null)
          {
            String _sName = GetType().ToString();
            throw new NullReferenceException("Исключение в конструкторе объекта типа " + _sName);
          }
          // Takes the other curve's native pointer and lets initFromNative build this object's
          // state from it.
          McGeOffsetCurve3d* pSrcCrv = (McGeOffsetCurve3d*)OfsCrv.m_pUmObj;
          initFromNative(pSrcCrv);
          _bDontDispose = true;



        }
        finally
        {
          if (!_bDontDispose)
            base.Dispose(true);
        }	    
	    }


      #region Internal declarations

      internal unsafe OffsetCurve3d(
        McGeOffsetCurve3d* pOfsCrv
        )
        : base(GeEntityDelFlag.kOwnIt)
      {
        bool _bDontDispose = false;
        try
        {
          m_pSrcNativeCurve = null;
          if (pOfsCrv == null)
          {
            String _sName = GetType().ToString();
            throw new NullReferenceException("Исключение в конструкторе объекта типа " + _sName);
          }
          initFromNative(pOfsCrv);
          _bDontDispose = true;



        }
        finally
        {
          if (!_bDontDispose)
            base.Dispose(true);
        }
      }
      #endregion


      /// <summary>
      /// Dispose2 runs first, and the finally block still calls base.Dispose with the same flag if
      /// Dispose2 throws.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
    
          if (disposing)
          {
            try
            {
              Dispose2();
            }
            finally
            {

              base.Dispose(true);
            }
          }
          else
            try
            {
              Dispose2();
            }
            finally
            {
              base.Dispose(false);
            }
          }

      #region Additional definitions to gde_Geometry3d.h
      public unsafe Curve3d Curve
      {
        get
        {
     

          // kReference makes the wrapper non-owning over the source curve.
          Curve3d ret = new Curve3d(m_pSrcNativeCurve,GeEntityDelFlag.kReference );
          // The stored reference keeps this offset curve reachable for as long as the returned
          // wrapper lives.
          ret.m_pExtGeomCnt = this;
          return ret;
        }
      }
      public unsafe double Distance
      {
        get
        {

          double ret = getDistance((McGeOffsetCurve3d*)m_pUmObj);
          GC.KeepAlive(this);
          return ret;
        }
        set
        {

          // The new distance goes straight to the native object, with no range check on the
          // managed side.
          setDistance((McGeOffsetCurve3d*)m_pUmObj, value);
          GC.KeepAlive(this);
        }
      }
      #endregion
    }
}
