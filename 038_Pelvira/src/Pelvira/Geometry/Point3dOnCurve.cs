using System;
using System.Runtime.CompilerServices;

namespace Pelvira.Geometry
{
/**
    This class defines a 3D point on a curve.

    \ingroup g3d_Classes
*/
    public partial class Point3dOnCurve : Point3dOnCurvEnt, ICloneable
    {
        /// <summary>
        /// Reinterprets the base pointer field as a native point on a curve; valid only when this
        /// wrapper was built from one.
        /// </summary>
        unsafe internal McGePointOnCurve3d *op_Implicit()
        {
            return (McGePointOnCurve3d *)m_pUmObj;
        }

        /// <summary>
        /// A null native pointer throws. Ownership follows the delete flag given to the base.
        /// </summary>
        unsafe internal Point3dOnCurve(McGePointOnCurve3d* extPnt, GeEntityDelFlag atDel) : base(atDel)
        {
            bool disposing=false;
            try
            {
                if (extPnt == null)
                {
                    string gName = this.GetType().ToString();
                    throw new System.NullReferenceException("Исключение в конструкторе объекта типа " + gName);
                }

                m_pUmObj = extPnt;
                disposing = true;
                return;
            }
            finally
            {
                // Error path only: releases the base when construction failed before the flag was
                // set.
                if (!disposing)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Неявное преобразование типа Curve3d в Point3dOnCurve
        /// </summary>
        /// <param name="crv">Объект типа Curve3d</param>
        /// <returns>Объект типа Point3dOnCurve</returns>
        static public implicit operator Point3dOnCurve(Curve3d crv)
        {
            // Each conversion builds a new wrapper from the curve rather than returning a shared
            // instance.
            return new Point3dOnCurve(crv);
        }
    }
}
