/*
 * Wraps a native infinite line held in m_pUmObj, with typed pointer access, stream save and load,
 * fresh axis lines and .NET serialization. The native-pointer constructor rejects null. write and
 * read hand the pointer and the stream to Module1 and return the bool outcome as an hresult.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using McCore;

namespace Pelvira.Geometry
{
/**
    This class defines an infinite line in 3D space.

    \ingroup g3d_Classes
*/
    [Serializable()]
    public partial class Line3d : LineEnt3d, ICloneable, IMcStreamSerializable
    {
        unsafe internal McGeLine3d *op_Implicit()
        {
            return (McGeLine3d *)m_pUmObj;
        }

        /// <summary>
        /// Reads nothing from info, context or num; it only passes kOwnIt to the base.
        /// </summary>
        internal Line3d(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context, Int32 num)
            : base(GeEntityDelFlag.kOwnIt) { }

        unsafe internal Line3d(McGeLine3d* extPnt, GeEntityDelFlag atDel) : base(atDel)
        {
            // The flag turns true only after the pointer is stored. Any earlier exit, such as the
            // null check throwing, makes the finally dispose the base object.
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
            bool saved = Module1.saveLine2MS(stream.m_pS, (McGeLine3d*)m_pUmObj);
            GC.KeepAlive(this);
            // A true result becomes (hresult)1 and false becomes (hresult)0.
            return (hresult)(saved ? 1 : 0);
        }

        virtual public unsafe hresult read(McStream stream)
        {
            bool loaded = Module1.loadLineFromMS(stream.m_pS, (McGeLine3d*)m_pUmObj);
            GC.KeepAlive(this);
            return (hresult)(loaded ? 1 : 0);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool SupportMcStreamSerialization()
        {
            return true;
        }

        /// <summary>
        /// Each access builds a new line from the origin (0,0,0) through (1,0,0), so changing one
        /// returned line never affects the next. kYAxis and kZAxis do the same with (0,1,0) and
        /// (0,0,1).
        /// </summary>
        static public Line3d kXAxis { get { Point3d pnt1 = new Point3d(1, 0, 0); Point3d pnt2 = new Point3d(0, 0, 0); return new Line3d(pnt2, pnt1); } }
        static public Line3d kYAxis { get { Point3d pnt1 = new Point3d(0, 1, 0); Point3d pnt2 = new Point3d(0, 0, 0); return new Line3d(pnt2, pnt1); } }
        static public Line3d kZAxis { get { Point3d pnt1 = new Point3d(0, 0, 1); Point3d pnt2 = new Point3d(0, 0, 0); return new Line3d(pnt2, pnt1); } }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException("info");
            }

            Point3d pntCur = this.PointOnLine;
            System.Type trspnt = typeof(Point3d);
            // Stores a point on the line, its direction and the value of Length(0, 1). A reader
            // must use these key names exactly, including "Lenght".
            info.AddValue("StartPnt", pntCur, trspnt);
            Vector3d vctCur = this.Direction;
            System.Type trsVct = typeof(Vector3d);
            info.AddValue("Direction", vctCur, trsVct);
            double lenCur = this.Length(0, 1);
            info.AddValue("Lenght", lenCur);
        }
    }
}
