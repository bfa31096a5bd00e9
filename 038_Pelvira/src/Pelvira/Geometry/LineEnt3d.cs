/*
 * Intermediate base between Curve3d and the linear curve wrappers, holding a native linear-entity
 * pointer in m_pUmObj. Its constructors mirror Curve3d's: a pass-through for serialization with an
 * id, a serialization form that starts with a null pointer, a form that takes a native pointer and
 * rejects null, and a form that takes only the ownership flag.
 */
using System;
using System.Runtime.CompilerServices;

namespace Pelvira.Geometry
{
/**
    This class defines a 3D line entity.

    \ingroup g3d_Classes
*/
    [Serializable()]
    public partial class LineEnt3d : Curve3d, ICloneable
    {
        internal LineEnt3d(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context, GeEntityId currId) 
            : base(info, context, currId)
        {
            return;
        }
        protected unsafe LineEnt3d(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(GeEntityDelFlag.kOwnIt)
        {
            bool disposing=false;
            try
            {
                // Nothing is read from info; the pointer stays null until a derived class sets it.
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

        internal unsafe LineEnt3d(McGeLinearEnt3d* crv, GeEntityDelFlag atDel) : base(atDel)
        {
            // The flag turns true only once the pointer is stored; otherwise the finally disposes
            // the base before the exception propagates.
            bool disposing=false;
            try
            {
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
        internal LineEnt3d(GeEntityDelFlag atDel) : base(atDel) { }

        unsafe internal McGeLinearEnt3d *op_Implicit()
        {
            // Valid only when m_pUmObj was set from a linear native entity.
            return (McGeLinearEnt3d *)m_pUmObj;
        }
    }
}
