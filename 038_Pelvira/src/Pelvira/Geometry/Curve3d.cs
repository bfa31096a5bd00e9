/*
 * Base for curve wrappers over a native curve pointer held in m_pUmObj. It has constructors for
 * serialization, for a ready native pointer and for the ownership flag alone. ReaderFromSerInfo
 * picks the concrete curve type from a GeEntityId and reads it from SerializationInfo. The
 * IsEqualGeometry overloads fill in the default tolerance and reversal settings before calling the
 * full comparison.
 */
using System;
using System.Runtime.CompilerServices;

namespace Pelvira.Geometry
{
    [Serializable()]
    public partial class Curve3d : GeEntity3d, ICloneable
    {
        /// <summary>
        /// Passes the serialization data and entity id straight to the GeEntity3d constructor;
        /// nothing is read here.
        /// </summary>
        internal Curve3d(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context, GeEntityId currId) 
            : base(info, context, currId)
        {
            return;
        }
        protected unsafe Curve3d(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(GeEntityDelFlag.kOwnIt)
        {
            bool disposing = false;
            try
            {
                // Nothing is read from info; the pointer starts null, and a derived class has to
                // set it.
                m_pUmObj = null;
                disposing = true;
                return;
            }
            finally
            {
                if (!disposing)
                    base.Dispose(true);
            }
        }

        internal unsafe Curve3d(McGeCurve3d* crv, GeEntityDelFlag atDel) : base(atDel)
        {
            bool disposing=false;
            try
            {
                // A null native pointer is refused with an exception naming the runtime type, and
                // the finally then disposes the base object.
                if (crv == null)
                {
                    string genericName = this.GetType().ToString();
                    throw new System.NullReferenceException("Исключение в конструкторе объекта типа " + genericName);
                }

                m_pUmObj = crv;
                disposing = true;
                return;
            }
            finally
            {
                if (!disposing)
                    base.Dispose(true);
            }
        }
        internal Curve3d(GeEntityDelFlag atDel) : base(atDel) { }

        unsafe internal McGeCurve3d *op_Implicit()
        {
            return (McGeCurve3d *)m_pUmObj;
        }

        public static bool ReaderFromSerInfo(System.Runtime.Serialization.SerializationInfo info, GeEntityId id, string namePar, out Curve3d resCurve)
        {
            // Missing info or a missing name returns false with resCurve null, instead of
            // throwing.
            if (info == null || namePar == null)
            {
                resCurve = null; return false;
            }

            switch (id)
            {
                case GeEntityId.geLineSeg3d:
                    // Each case reads the named value as its concrete type.
                    // SerializationInfo.GetValue throws if namePar is absent, so false comes only
                    // from the null checks or an unlisted id.
                    resCurve = (LineSeg3d)info.GetValue(namePar, typeof(LineSeg3d));
                    break;
                case GeEntityId.geCircArc3d:
                    resCurve = (CircArc3d)info.GetValue(namePar, typeof(CircArc3d));
                    break;
                case GeEntityId.geEllipArc3d:
                    resCurve = (EllipArc3d)info.GetValue(namePar, typeof(EllipArc3d));
                    break;
                case GeEntityId.geLine3d:
                    resCurve = (Line3d)info.GetValue(namePar, typeof(Line3d));
                    break;

                case GeEntityId.geNurbCurve3d:
                    resCurve = (NurbCurve3d)info.GetValue(namePar, typeof(NurbCurve3d));
                    break;
                case GeEntityId.geMcPolyline:
                    resCurve = (Polyline3d)info.GetValue(namePar, typeof(Polyline3d));
                    break;

                // Any id not listed above gives false and a null curve, for example an id for a
                // surface type.
                default:
                    resCurve = null;
                    return false;
            }

            return true;
        }

        // overloading of IsEqual for 3d
        public bool IsEqualGeometry(Curve3d OtherCurve, Tolerance tol, bool bCheckReversedCase)
        {
            // Every overload ends in the four-argument form with -1 as its last argument. The
            // defaults are no reversed-direction check and Tolerance.Global.
            return IsEqualGeometry(OtherCurve, tol, bCheckReversedCase, -1);
        }
        public bool IsEqualGeometry(Curve3d OtherCurve, Tolerance tol)
        {
            return IsEqualGeometry(OtherCurve, tol, false, -1);
        }
        public bool IsEqualGeometry(Curve3d OtherCurve)
        {
            Tolerance tol = Tolerance.Global;
            return IsEqualGeometry(OtherCurve, tol, false, -1);
        }

        public bool Closed
        {
            // Computed afresh by IsClosed on each read; nothing is cached.
            get { return IsClosed(); }
        }
    }
}
