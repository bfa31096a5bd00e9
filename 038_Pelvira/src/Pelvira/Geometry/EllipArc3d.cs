/*
 * Wraps a native elliptical arc held in the base m_pUmObj pointer, with typed pointer access,
 * stream save and load, and .NET serialization of its defining values. The constructor adopts a
 * native pointer and rejects null. write and read pass that pointer and the stream's native
 * pointer to Module1 and map the bool result to an hresult.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using McCore;

namespace Pelvira.Geometry
{
/**
    This class defines an ellipse arc.

    \ingroup g3d_Classes
*/
	[Serializable()]
	public partial class EllipArc3d : Curve3d, IMcStreamSerializable
	{
		unsafe internal McGeEllipArc3d *op_Implicit()
		{
			return (McGeEllipArc3d *)m_pUmObj;
		}

		unsafe internal EllipArc3d(McGeEllipArc3d* extPnt, GeEntityDelFlag atDel) : base(atDel)
		{
            // The flag turns true only once the pointer is stored. If the constructor exits
            // earlier, the finally disposes the base object before the exception propagates.
            bool disposing=false;
            try
            {
                if (extPnt == null)
                {
                    string genericName = this.GetType().ToString();
                    throw (new System.NullReferenceException("Исключение в конструкторе объекта типа " + genericName));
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
			bool saved = Module1.saveEllipArc2MS(stream.m_pS, (McGeEllipArc3d*)m_pUmObj);
            GC.KeepAlive(this);
            // A true result becomes (hresult)1 and false becomes (hresult)0.
            return (hresult)(saved ? 1 : 0);
        }

		virtual public unsafe hresult read(McStream stream)
		{
			bool loaded = Module1.loadEllipArcFromMS(stream.m_pS, (McGeEllipArc3d*)m_pUmObj);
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

            Point3d pntCent = this.Center;
            System.Type trsPnt = typeof(Point3d);
            // A reader must use the same keys: "CntPnt", "MajAx", "MinAx", "MajRad", "MinRad",
            // "Angl1" and "Angl2". The start angle goes under Angl1 and the end angle under Angl2.
            info.AddValue("CntPnt", pntCent, trsPnt);

            Vector3d vctMajAx = this.MajorAxis;
            System.Type trsMajAx = typeof(Vector3d);
            info.AddValue("MajAx", vctMajAx, trsMajAx);

            Vector3d vctMinAx = this.MinorAxis;
            System.Type trsMinAx = typeof(Vector3d);
            info.AddValue("MinAx", vctMinAx, trsMinAx);
            double dblmajRad = this.MajorRadius;
            info.AddValue("MajRad", dblmajRad);
            double dblminRad = this.MinorRadius;
            info.AddValue("MinRad", dblminRad);
            double startAngle = this.StartAng;
            info.AddValue("Angl1", startAngle);
            double endAngle = this.EndAng;
            info.AddValue("Angl2", endAngle);
        }
	}
}
