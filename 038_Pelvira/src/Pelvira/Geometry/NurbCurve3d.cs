/*
 * Wraps a native NURBS curve so managed code can stream it, loop over its points with foreach and
 * pass its raw pointer to other native calls. The internal constructor adopts an existing native
 * pointer. The read and write methods hand that pointer to native stream routines. The nested
 * enumerator walks indices through the curve's own indexer, and the isControlPnts flag it reads
 * decides whether it counts control points or fit points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;




namespace Pelvira.Geometry
{
    [Serializable]
    public partial class NurbCurve3d : SplineEnt3d, IEnumerable<Point3d>, ICloneable, IMcStreamSerializable
    {
      /// <summary>
      /// NurbEnumerator.MoveNext reads this flag: true bounds iteration by NumControlPoints, false
      /// by NumFitPoints.
      /// </summary>
      internal bool isControlPnts = false;
    




        #region Constructors

        // Serialization support
        public NurbCurve3d(SerializationInfo info, StreamingContext context)
            : base(info, context, GeEntityId.geNurbCurve3d) 
        {
        }

        #endregion

       
        #region Additional definitions to gde_Geometry3d.h



        #region Constructors

           internal unsafe NurbCurve3d
            (
              McGeNurbCurve3d* pExt,
              GeEntityDelFlag atDel
              )
              : base(atDel)
            {
              this.isControlPnts = true;
              // Stays false until the pointer is stored, so a throw before that sends the
              // half-built object to base.Dispose(true) in the finally block.
              bool _bDontDispose = false;

              try
              {
                if (pExt == null)
                {
                  string _sName = this.GetType().ToString();
                  // A null pointer fails construction with an exception whose message ends with
                  // the runtime type name.
                  throw new NullReferenceException("Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + _sName);
                }

                m_pUmObj = pExt;
                _bDontDispose = true;
              }
              finally
              {
                if (!_bDontDispose)
                  base.Dispose(true);
              }
            }
        
        #endregion

        #region Operators

        /// <summary>
        /// Returns the stored pointer cast to the NURBS type, for passing this curve to native
        /// calls.
        /// </summary>
        internal unsafe McGeNurbCurve3d* op_Implicit()
        {
            return (McGeNurbCurve3d*)m_pUmObj;
        }
        public virtual unsafe hresult write
            (
                McStream stream
            )
        {
            hresult ret = saveSpline2MS(stream.m_pS, (McGeNurbCurve3d*)m_pUmObj);
            // Keeps this wrapper reachable until the native routine has returned, so collection
            // cannot run while the raw pointer is in use.
            GC.KeepAlive(this);
            return ret;
        }
        public virtual unsafe hresult read
            (
            
           McStream stream
            )
        {
            // Fills the existing native curve from the stream and returns the native result code
            // unchanged.
            hresult ret = loadSplineFromMS(stream.m_pS, (McGeNurbCurve3d*)m_pUmObj);
            GC.KeepAlive(this);
            return ret;
        }
        public virtual unsafe bool SupportMcStreamSerialization()

        {
            return true;
        }
        #endregion


        #endregion
        #region IEnumerable<> Members

        public virtual IEnumerator<Point3d> GetEnumerator()

        {
            // Each call returns a new enumerator positioned before the first point, so separate
            // loops don't share a position.
            return new NurbEnumerator(this);
        }

        public virtual IEnumerator GetEnumerator2()

        {
            return new NurbEnumerator(this);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator2();
        }

        #endregion




        internal class NurbEnumerator : IEnumerator<Point3d>
        {
            internal NurbCurve3d owner;
            internal int position;

            public NurbEnumerator(NurbCurve3d inOwner)
            {
                owner = inOwner;
                // Starts at -1 so the first MoveNext lands on index 0.
                position = -1;
            }



            #region IEnumerator<> Members

            

            /// <summary>
            /// Advances first, then checks the bound. With 4 control points it returns true for
            /// positions 0 to 3 and false at 4. The count is read again on every call.
            /// </summary>
            public virtual bool MoveNext()
            {
                position++;
                if (owner.isControlPnts)
                    return (position < owner.NumControlPoints);
                else
                    return (position < owner.NumFitPoints);
            }

            public virtual void Reset()
            {
                position = -1;
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get
                {
                    // Reads through the owner's indexer with no bounds check here, so reading
                    // before MoveNext, or after it returned false, passes -1 or the count to that
                    // indexer.
                    return owner[position];
                }
            }

            #endregion

            #region IEnumerator<Point3d> Members

            public virtual Point3d Current
            {
                get
                {
                    return owner[position];
                }
            }

            #endregion
            #region IDisposable Members


            protected virtual void Dispose(bool disposing)
            {
            }
            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion
        }//class NurbEnumerator
    }
}
