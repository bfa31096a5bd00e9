/*
 * Wraps a native triangle held through m_pUmObj, following the same pattern as RepeatedShape. A
 * constructor adopts, allocates, or allocates and dups the native object, and a finally block
 * disposes the wrapper if any step throws. Streaming, transforms, equality and the
 * vertical-projection test all go to native functions. Each then calls GC.KeepAlive so the wrapper
 * outlives the call.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Pelvira.Runtime;
using Pelvira.Symbols;

namespace Pelvira.Geometry
{
	// Объект
	[Serializable()]
	public unsafe class Triangle : GeEntity3d, ICloneable, IMcStreamSerializable
	{
		internal mcsTriangle* op_Implicit()
		{
			return (mcsTriangle*)m_pUmObj;
		}
		/// <summary>
		/// Adopts inTr without copying, with ownership set by needDelete. A null pointer throws and
		/// the wrapper is disposed.
		/// </summary>
		internal Triangle(mcsTriangle* inTr, GeEntityDelFlag needDelete)
			: base(needDelete)
		{
			bool kont = false;
			try
			{
			    if (inTr == null)
			        throw new System.NullReferenceException("Исключение в конструкторе объекта типа " + GetType());

			    m_pUmObj = (inTr);
			    kont = true;
			}
			finally
			{
			    if (kont == false) Dispose(true);
			}
        }
		/// <summary>
		/// Allocates an owned block sized for the native triangle struct.
		/// </summary>
		public Triangle()
			: base(GeEntityDelFlag.kOwnIt)
		{
		    bool kont = false;
		    try
		    {
			    m_pUmObj = (Defs.acutNewRC((ulong)sizeof(mcsTriangle)));
			    GC.KeepAlive(this);
			    kont = true;
			}
		    finally
		    {
		        if (kont == false) Dispose(true);
		    }
		}
		/// <summary>
		/// This is the copy constructor used by Clone. A null pObj leaves the new block allocated
		/// but not filled by mcgTriangleDup.
		/// </summary>
		public Triangle(Triangle pObj)
			: base(GeEntityDelFlag.kOwnIt)
		{
		    bool kont = false;
		    try
		    {
			    m_pUmObj = (Defs.acutNewRC((ulong)sizeof(mcsTriangle)));

			    if (pObj != null)
			        NativeMethods.mcgTriangleDup(m_pUmObj, pObj.m_pUmObj);
			    GC.KeepAlive(this);
			    kont = true;
			}
		    finally
		    {
		        if (kont == false) Dispose(true);
		    }
		}

		/// <summary>
		/// Copies inTr into a new owned block, so the caller keeps ownership of its own pointer.
		/// </summary>
		internal Triangle(mcsTriangle* inTr)
			: base(GeEntityDelFlag.kOwnIt)
		{
		    bool kont = false;
		    try
		    {
			    m_pUmObj = Defs.acutNewRC((ulong)sizeof(mcsTriangle));
			    NativeMethods.mcgTriangleDup(m_pUmObj, inTr);
			    GC.KeepAlive(this);
			    kont = true;
			}
		    finally
		    {
		        if (kont == false) Dispose(true);
		    }
		}
		[DllImport(Defs.nonameDLL, EntryPoint = "#120704")]
		static extern MC.HRESULT mcgObjectStreamIn(mcsTriangle* pObj, IntPtr stream);
		
		virtual public MC.HRESULT read(McStream stream)
		{
			MC.HRESULT retVal = mcgObjectStreamIn((mcsTriangle*)m_pUmObj, (IntPtr)(void*)&stream.m_pS);
			GC.KeepAlive(this);
			return retVal;
		}
		
		virtual public MC.HRESULT write(McStream stream)
		{
			// Like read, this gives native code the address of the stream's m_pS field.
			MC.HRESULT retVal = mcgObjectStreamOut((mcsTriangle*)m_pUmObj, (IntPtr)(void*)&stream.m_pS);
			GC.KeepAlive(this);
			return retVal;
		}

		[DllImport(Defs.nonameDLL, EntryPoint = "#120706")]
		static extern MC.HRESULT mcgObjectStreamOut(mcsTriangle* pObj, IntPtr stream);

		virtual public Boolean SupportMcStreamSerialization()
		{
			return true;
		}
		// Матричное преобразование
		public override object TransformBy(Matrix3d tfm)
		{
			// Changes this triangle in place and returns it, so callers get the same instance
			// back.
			NativeMethods.mcgTriangleTransformBy((mcsTriangle*)m_pUmObj, tfm.op_Implicit());
			GC.KeepAlive(this);
			return this;
		}
		public override bool IsEqualTo(object t, Tolerance tol)
		{
			if (t == null) return false;
			// Only an exact Triangle goes on to the native comparison; derived types and other
			// geometry return false.
			if (t.GetType() != typeof(Triangle)) { GC.KeepAlive(this); return false; }
			bool retVal = NativeMethods.mcgTriangleIsEqualTo((mcsTriangle*)m_pUmObj, ((Triangle)t).op_Implicit(), tol.op_Implicit());
			GC.KeepAlive(this);
			return retVal;
		}
		// Принадлежит ли вертикальная проекция точки pt треугольнику, tol &mdash; точность проверки
		public bool IsProjInBounds(Point3d pt, Tolerance tol)
		{
			// The bounds test runs entirely in native code. This wrapper only converts pt and tol
			// and passes them along with its own pointer.
			bool retVal = NativeMethods.mcgTriangleIsProjInBounds((mcsTriangle*)m_pUmObj, pt.op_Implicit(), tol.op_Implicit());
			GC.KeepAlive(this);
			return retVal;
		}
		public override bool IsKindOf(GeEntityId entType)
		{
			return entType == GeEntityId.geTriangle;
		}      

		public override GeEntityId Type
		{
			get
			{
				return GeEntityId.geTriangle;
			}
		}    
		public override object Clone()
		{
			return new Triangle(this);
		}
	}
}
