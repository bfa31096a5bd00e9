/*
 * Base for point entities tied to a native point pointer held in m_pUmObj. Its constructors cover
 * serialization with a null pointer, adopting a non-null native pointer, and the ownership flag
 * alone. op_Implicit returns the stored pointer as the point-entity type.
 */
using System;
using System.Runtime.CompilerServices;

namespace Pelvira.Geometry
{
/**
    This class defines a point on a curve entity.

    \ingroup g3d_Classes
*/
    [Serializable()]
    public class Point3dOnCurvEnt : GeEntity3d, ICloneable
    {
        protected unsafe Point3dOnCurvEnt(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(GeEntityDelFlag.kOwnIt)
        {
            bool disposing=false;
            try
            {
                // Nothing is read from info; the pointer starts null.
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
        internal unsafe Point3dOnCurvEnt(McGePointEnt3d* pOutObj, GeEntityDelFlag atDel) : base(atDel)
        {
            bool disposing=false;
            try
            {
                // A null native pointer throws with the runtime type name, and the finally then
                // disposes the base object.
                if (pOutObj == null)
                {
                    string genericName = this.GetType().ToString();
                    throw new System.NullReferenceException("Исключение в конструкторе объекта типа " + genericName);
                }

                m_pUmObj = pOutObj;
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
        /// Sets only the ownership flag; m_pUmObj is left for a derived constructor to assign.
        /// </summary>
        internal Point3dOnCurvEnt(GeEntityDelFlag atDel) : base(atDel) { }

        unsafe internal McGePointEnt3d *op_Implicit()
        {
            return (McGePointEnt3d *)m_pUmObj;
        }
    }
}
