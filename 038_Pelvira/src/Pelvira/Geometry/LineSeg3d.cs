/*
 * Wraps a native bounded line segment held in m_pUmObj, with typed pointer access, stream save and
 * load, and .NET serialization of its end points. The native-pointer constructor rejects null.
 * write and read pass the pointer and the stream's native pointer to Module1 and map the bool
 * result to an hresult.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using McCore;

namespace Pelvira.Geometry
{
/**
    This class defines a bounded 3D line.

    \ingroup g3d_Classes
*/
    [Serializable()]
    public partial class LineSeg3d : LineEnt3d, ICloneable, IMcStreamSerializable
    {
        unsafe internal McGeLineSeg3d *op_Implicit()
        {
            return (McGeLineSeg3d *)m_pUmObj;
        }

        unsafe internal LineSeg3d(McGeLineSeg3d* extPnt, GeEntityDelFlag atDel) : base(atDel)
        {
            // The flag marks success. It turns true only after the pointer is stored, so a null
            // argument leads the finally to dispose the base object.
            bool disposing=false;
            try
            {
                if (extPnt == null)
                {
                    string genericName = this.GetType().ToString();
                    throw new System.NullReferenceException("Исключение в конструкторе объекта типа " + genericName);
                }

                m_pUmObj = extPnt;
                disposing = true;
                return;
            }
            finally
            {
                if (!disposing)
                    base.Dispose(true);
            }
        }

        virtual public unsafe hresult write(McStream stream)
        {
            bool saved = Module1.saveLineSeg2MS(stream.m_pS, (McGeLineSeg3d*)m_pUmObj);
            GC.KeepAlive(this);
            // A true result becomes (hresult)1 and false becomes (hresult)0.
            return (hresult)(saved ? 1 : 0);
        }

        virtual public unsafe hresult read(McStream stream)
        {
            bool loaded = Module1.loadLineSegFromMS(stream.m_pS, (McGeLineSeg3d*)m_pUmObj);
            GC.KeepAlive(this);
            return (hresult)(loaded ? 1 : 0);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool SupportMcStreamSerialization()
        {
            return true;
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException("info");
            }
            Point3d pntStart = this.StartPoint;
            System.Type trssPnt = typeof(Point3d);
            // Only "StartPnt" and "EndPnt" are stored, since the two end points fully determine
            // the segment.
            info.AddValue("StartPnt", pntStart, trssPnt);
            Point3d pntEnd = this.EndPoint;
            System.Type tresPnt = typeof(Point3d);
            info.AddValue("EndPnt", pntEnd, tresPnt);
        }
    }
}
