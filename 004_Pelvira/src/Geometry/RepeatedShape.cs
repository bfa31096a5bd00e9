/*
 * Wraps a native repeated-shape object held through m_pUmObj. Constructors either adopt an
 * existing native pointer, allocate a block and construct it, or allocate a block and fill it with
 * a native dup call; if any step throws, the finally block disposes the half-built wrapper. The
 * other members pass streaming, path changes, transforms and comparisons to native functions.
 * After each call they use GC.KeepAlive so the wrapper stays reachable while its pointer is in
 * use.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Pelvira.Runtime;
namespace Pelvira.Geometry
{
	// Объект
	[Serializable()]
	public unsafe class RepeatedShape : GeEntity3d, ICloneable, IMcStreamSerializable
	{
		internal mcsRepeatedShape* op_Implicit()
		{
			return (mcsRepeatedShape*)m_pUmObj;
		}
		/// <summary>
		/// Adopts inRep itself without copying, and needDelete tells the base whether this wrapper
		/// owns it. A null pointer throws, and the finally block then disposes the wrapper.
		/// </summary>
		internal RepeatedShape(mcsRepeatedShape* inRep, GeEntityDelFlag needDelete)
		    : base(needDelete)
		{
			bool kont = false;
			try
			{
			    if (inRep == null)
			        throw new System.NullReferenceException("Исключение в конструкторе объекта типа " + GetType());

			    m_pUmObj =  (inRep);
			    kont = true;
			}
			finally
			{
			    if (kont == false) Dispose(true);
			}
		}
		public RepeatedShape()
			: base(GeEntityDelFlag.kOwnIt)
		{
		    bool kont = false;
		    try
		    {
			    // Allocates a block sized for the native struct and constructs the native object in it.
			    m_pUmObj = (Defs.acutNewRC((ulong)sizeof(mcsRepeatedShape)));
			    ((mcsRepeatedShape*)m_pUmObj)->Construct();
			    GC.KeepAlive(this);
			    kont = true;
		    }
		    finally
		    {
		        if (kont == false) Dispose(true);
		    }
		}
		/// <summary>
		/// Makes a deep copy into a fresh owned block. With a null pObj the block is allocated but
		/// the dup call is skipped.
		/// </summary>
		public RepeatedShape(RepeatedShape pObj)
			: base(GeEntityDelFlag.kOwnIt)
		{
		    bool kont = false;
		    try
		    {
			    m_pUmObj = (Defs.acutNewRC((ulong)sizeof(mcsRepeatedShape)));

			    if (pObj != null)
			        NativeMethods.mcgRepeatedShapeDup(m_pUmObj, pObj.m_pUmObj);
			    GC.KeepAlive(this);
			    kont = true;
			}
		    finally
		    {
		        if (kont == false) Dispose(true);
		    }
		}

		/// <summary>
		/// Unlike the two-argument constructor, this copies inRep into a new owned block, so the
		/// caller keeps its own pointer.
		/// </summary>
		internal RepeatedShape(mcsRepeatedShape* inRep)
			: base(GeEntityDelFlag.kOwnIt)
		{
		    bool kont = false;
		    try
		    {
			    m_pUmObj = Defs.acutNewRC((ulong)sizeof(mcsRepeatedShape));
			    NativeMethods.mcgRepeatedShapeDup(m_pUmObj, inRep);
			    GC.KeepAlive(this);
			    kont = true;
			}
		    finally
		    {
		        if (kont == false) Dispose(true);
		    }
		}
		[DllImport(Defs.nonameDLL, EntryPoint = "#120570")]
		static extern MC.HRESULT mcgObjectStreamIn(mcsRepeatedShape* pObj, IntPtr stream);
		[DllImport(Defs.nonameDLL, EntryPoint = "#120572")]
		static extern MC.HRESULT mcgObjectStreamOut(mcsRepeatedShape* pObj, IntPtr stream);
		
		virtual public MC.HRESULT write(McStream stream)
		{
			// Passes the address of the stream's m_pS field, not its value, to the import bound by
			// ordinal.
			MC.HRESULT retVal = mcgObjectStreamOut((mcsRepeatedShape*)m_pUmObj, (IntPtr)(void*)&stream.m_pS);
			GC.KeepAlive(this);
			return retVal;
		}
		
		virtual public MC.HRESULT read(McStream stream)
		{
			MC.HRESULT retVal = mcgObjectStreamIn((mcsRepeatedShape*)m_pUmObj, (IntPtr)(void*)&stream.m_pS);
			GC.KeepAlive(this);
			return retVal;
		}

		virtual public Boolean SupportMcStreamSerialization()
		{
			return true;
		}
		// Путь объекта
		public EntityGeometry Path
		{
			get { return new EntityGeometry((McsEntityGeometry*)m_pUmObj); }
			set
			{
				// A null value is ignored, so the current path stays in place.
				if (value != null)
				{
					NativeMethods.mcgRepeatedShapeSetPath((McsEntityGeometry*)m_pUmObj, value.op_Implicit());
					GC.KeepAlive(this);
				}
			}
		}
		public override bool IsKindOf(GeEntityId entType)
		{
			return entType == GeEntityId.geRepeatedShape;
		}

		public override GeEntityId Type
		{
			get
			{
				return GeEntityId.geRepeatedShape;
			}
		}    
		public override object Clone()
		{
			return new RepeatedShape(this);
		}
		/// <summary>
		/// Changes this object in place and returns the same instance, not a copy.
		/// </summary>
		public override object TransformBy(Matrix3d tfm)
		{
			NativeMethods.mcgRepeatedShapeTransformBy((mcsRepeatedShape*)m_pUmObj, tfm.op_Implicit());
			GC.KeepAlive(this);
			return this;
		}
		public override bool IsEqualTo(object cw, Tolerance tol)
		{
			if (cw == null) return false;
			// Only an exact type match goes on to the native comparison, so an instance of a
			// derived class always compares unequal.
			if (cw.GetType() != typeof(RepeatedShape)) { GC.KeepAlive(this); return false; }
			bool retVal = NativeMethods.mcgRepeatedShapeIsEqualTo((mcsRepeatedShape*)m_pUmObj, ((RepeatedShape)cw).op_Implicit(), tol.op_Implicit());
			GC.KeepAlive(this);
			return retVal;
		}
	}
}
