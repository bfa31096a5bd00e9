/*
 * Wraps a native circular arc held in the base m_pUmObj pointer, adding typed pointer access,
 * stream save and load, and field-by-field .NET serialization. The constructor adopts an existing
 * native pointer and rejects null. write and read pass that pointer and the stream's native
 * pointer to Module1, then turn the bool result into an hresult.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using McCore;

namespace Pelvira.Geometry
{
/**
    This class defines a circular arc.

    \ingroup g3d_Classes
*/
	[Serializable()]
	public partial class CircArc3d : Curve3d, ICloneable, IMcStreamSerializable
	{
		/// <summary>
		/// Reinterprets the base pointer as the arc type, which relies on m_pUmObj having been set
		/// from a McGeCircArc3d.
		/// </summary>
		unsafe internal McGeCircArc3d *op_Implicit()
		{
			return (McGeCircArc3d *)m_pUmObj;
		}

		unsafe internal CircArc3d(McGeCircArc3d* extPnt, GeEntityDelFlag atDel) : base(atDel)
		{
            // Despite its name, the flag marks success: it turns true only after the pointer is
            // stored. If the constructor exits before that, as with a null pointer, the finally
            // disposes the base object before the exception propagates.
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
			bool saved = Module1.saveCircArc2MS(stream.m_pS, (McGeCircArc3d*)m_pUmObj);
            GC.KeepAlive(this);
            // A true result becomes (hresult)1 and false becomes (hresult)0.
            return (hresult)(saved ? 1 : 0);
        }

		virtual public unsafe hresult read(McStream stream)
		{
			bool loaded = Module1.loadCircArcFromMS(stream.m_pS, (McGeCircArc3d*)m_pUmObj);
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
            // The keys and types written here must match what reads the arc back: "CntPnt",
            // "NrmVct", "RefVct", "Radius", "StAngl" and "EndAngl".
            info.AddValue("CntPnt", pntCent, trsPnt);
            Vector3d vctNrm = this.Normal;
            System.Type tresVct = typeof(Vector3d);
            info.AddValue("NrmVct", vctNrm, tresVct);
            Vector3d vctRef = this.RefVector;
            System.Type trsVct = typeof(Vector3d);
            info.AddValue("RefVct", vctRef, trsVct);
            double dblRad = this.Radius;
            info.AddValue("Radius", dblRad);
            double dblStang = this.StartAng;
            info.AddValue("StAngl", dblStang);
            double dblEndang = this.EndAng;
            info.AddValue("EndAngl", dblEndang);
        }
	}
}
