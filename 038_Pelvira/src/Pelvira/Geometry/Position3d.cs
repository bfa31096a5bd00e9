using System;
using System.Runtime.CompilerServices;
using McCore;

namespace Pelvira.Geometry
{
/**
    This class defines a 3D point.

    \ingroup g3d_Classes
*/
    [Serializable()]
    public partial class Position3d : Point3dOnCurvEnt, ICloneable
    {
        unsafe internal McGePosition3d *op_Implicit()
        {
            return (McGePosition3d *)m_pUmObj;
        }

        /// <summary>
        /// Wraps a native position. A null pointer throws, and the delete flag passed to the base
        /// decides ownership.
        /// </summary>
        unsafe internal Position3d(McGePosition3d* extPs, GeEntityDelFlag atDel) : base(atDel)
        {
            bool disposing=false;
            try
            {
                if (extPs == null)
                {
                    string genericName = this.GetType().ToString();
                    throw new System.NullReferenceException("Исключение в конструкторе объекта типа " + genericName);
                }

                m_pUmObj = extPs;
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
        /// The version pair is written with every stream serialization so readers can tell the
        /// layout written under "Pos".
        /// </summary>
        static int _MajorVersion = 1;
        static int _MinorVersion = 1;
        public override hresult OnMcSerialization(McSerializationInfo info)
        {
            // A null info is reported as an invalid argument instead of throwing.
            if (null == info)
            {
                return hresult.e_InvalidArg;
            }

            info.Add("Major", _MajorVersion);
            info.Add("Minor", _MinorVersion);

            Point3d pnt = Pnt3d;
            info.Add("Pos", pnt);

            return hresult.s_Ok;
        }

        ///<summary>
        /// Примечание. Метод меняет значение объекта!
        /// 
        /// Метод Set используется для задания значений координат 3D-точки
        ///
        /// \param x (I) - координата Х точки
        /// \param y (I) - координата Y точки
        /// \param z (I) - координата Z точки
        ///
        /// Возвращает ссылку на тот же объект с заданными координатами.
        /// </summary>
        unsafe public Position3d Set(double x, double y, double z)
        {
            // Changes the native object in place, so every holder of this wrapper sees the new
            // coordinates. KeepAlive stops finalization during the native call.
            Module1.iix((McGePosition3d*)this.m_pUmObj, x, y, z);
            GC.KeepAlive(this);
            return this;
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException("info");
            }
            // .NET serialization keeps only the point, under the key "PntPos"; the stream path
            // uses "Pos" plus the version fields.
            Point3d pnt = Pnt3d;
            System.Type tpPnt3d = typeof(Point3d);
            info.AddValue("PntPos", pnt, tpPnt3d);
        }
    }
}
