/*
 * Base for spline curve wrappers over a native spline pointer held in m_pUmObj. Its constructors
 * follow the Curve3d pattern: a serialization pass-through with an entity id, a serialization form
 * with a null pointer, adoption of a non-null native pointer, and the ownership flag alone.
 */
using System;
using System.Runtime.CompilerServices;

namespace Pelvira.Geometry
{
/**
    This class defines a 3D spline curve entity.

    \ingroup g3d_Classes
*/
    [Serializable()]
    public class SplineEnt3d : Curve3d, ICloneable
    {
        /// <summary>
        /// Forwards the serialization data and id to Curve3d unchanged.
        /// </summary>
        internal SplineEnt3d(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context, GeEntityId currID) 
            : base(info, context, currID)
        {
            return;
        }
        protected unsafe SplineEnt3d(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(GeEntityDelFlag.kOwnIt)
        {
            bool disposing=false;
            try
            {
                // Nothing is read from info; the pointer stays null for a subclass to fill.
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

        internal unsafe SplineEnt3d(McGeSplineEnt3d* crv, GeEntityDelFlag atDel) : base(atDel)
        {
            bool disposing=false;
            try
            {
                // Null is refused with an exception naming the runtime type. Because the flag is
                // still false, the finally disposes the base.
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
        /// <summary>
        /// Leaves m_pUmObj for a derived constructor to set.
        /// </summary>
        internal SplineEnt3d(GeEntityDelFlag atDel) : base(atDel) { }

        //translators
        unsafe internal McGeSplineEnt3d *op_Implicit()
        {
            return (McGeSplineEnt3d *)m_pUmObj;
        }
    }
}
