/*
 * Base for surface wrappers holding a native surface pointer in m_pUmObj. It offers a
 * serialization constructor that leaves the pointer null, one that adopts a non-null native
 * pointer, and one that takes only the ownership flag.
 */
using System;
using System.Runtime.CompilerServices;

namespace Pelvira.Geometry
{
    [Serializable()]
    public partial class SurfaceEnt3d : GeEntity3d, ICloneable
    {
        unsafe internal SurfaceEnt3d(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(GeEntityDelFlag.kOwnIt)
        {
            bool disposing = false;
            try
            {
                // Reads nothing from info or context; the pointer starts null.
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

        unsafe internal SurfaceEnt3d(McGeSurface* extSrf, GeEntityDelFlag atDel) : base(atDel)
        {
            bool disposing=false;
            try
            {
                // A null surface pointer throws with the runtime type name, and the finally then
                // disposes the base object.
                if (extSrf == null)
                {
                    string gName = this.GetType().ToString();
                    throw new System.NullReferenceException("Исключение в конструкторе объекта типа " + gName);
                }

                m_pUmObj = extSrf;
                disposing = true;
                return;
            }
            finally
            {
                if (!disposing)
                    base.Dispose(true);
            }
        }
        internal SurfaceEnt3d(GeEntityDelFlag atDel) : base(atDel) { }

        unsafe internal McGeSurface *op_Implicit()
        {
            // Valid only when m_pUmObj holds a native surface.
            return (McGeSurface *)m_pUmObj;
        }
    }
}
