namespace Pelvira.Geometry
{
	using System;
	using System.Runtime.InteropServices;

	using Pelvira;
	using Pelvira.Geometry;

	/// <summary>
	/// Ссылочный объект геометрии.
	/// </summary>
	[Serializable]
	public class ObjGeomRef : GeEntity3d, ICloneable, IMcStreamSerializable
	{

		#region - #converters -

		internal static unsafe mcsObjGeomRef* ToNative(ObjGeomRef pVal)
		{
			return (mcsObjGeomRef*)pVal.m_pUmObj;
		}

		#endregion

		/// <summary>
		/// Allocates 168 bytes with native operator new and constructs the object in place. If
		/// construction throws, the memory is freed. If allocation returns null, null is returned
		/// and nothing is freed.
		/// </summary>
		private static unsafe mcsObjGeomRef* AllocNative()
		{
			mcsObjGeomRef* mem = (mcsObjGeomRef*)NativeMethods.operator_new(168ul);
			mcsObjGeomRef* pobj = null;
			bool constructed = false;
			try
			{
				if (mem != null)
					pobj = NativeMethods.mcsObjGeomRef_construct(mem);
				constructed = true;
			}
			finally
			{
				if (!constructed)
					NativeMethods.operator_delete(mem, 168ul);
			}
			return pobj;
		}


		/// <summary>
		/// Создает пустую осечку ссылочного объекта геометрии.  
		/// </summary>
		public unsafe ObjGeomRef()
			: base(GeEntityDelFlag.kOwnIt)
		{
			bool ok = false;
			try
			{
				m_pUmObj = AllocNative();
				// Keeps this wrapper reachable up to this point, so its finalizer cannot run while
				// the native allocation is still in progress.
				GC.KeepAlive(this);
				ok = true;
			}
			finally
			{
				if (!ok)
					Dispose(true);  // there had been an exception -> cleanup everything
			}
		}

		/// <summary>
		/// Adopts extObj as is, with no copy. A null pointer throws, and the partly built wrapper
		/// is disposed.
		/// </summary>
		internal unsafe ObjGeomRef(mcsObjGeomRef* extObj, GeEntityDelFlag atDel)
			: base(atDel)
		{
			bool ok = false;
			try
			{
				if (extObj == null)
				{
					String className = GetType().ToString();
					throw new System.NullReferenceException(
						"Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + className);
				}
				m_pUmObj = extObj;
				ok = true;
			}
			finally
			{
				if (!ok)
					Dispose(true);  // there had been an exception -> cleanup everything
			}
		}

		/// <summary>
		/// Always allocates its own native object (kOwnIt) and copies extObj into it with assign. A
		/// null extObj leaves a default-constructed reference.
		/// </summary>
		internal unsafe ObjGeomRef(mcsObjGeomRef* extObj)
			: base(GeEntityDelFlag.kOwnIt)
		{
			bool ok = false;
			try
			{
				mcsObjGeomRef* pobj = AllocNative();
				m_pUmObj = pobj;
				if (extObj != null)
					NativeMethods.mcsObjGeomRef_assign(pobj, extObj);
				GC.KeepAlive(this);
				ok = true;
			}
			finally
			{
				if (!ok)
					Dispose(true);  // there had been an exception -> cleanup everything
			}
		}

		internal unsafe ObjGeomRef(in mcsObjGeomRef extObj)
			: base(GeEntityDelFlag.kOwnIt)
		{
			bool ok = false;
			try
			{
				mcsObjGeomRef* pobj = AllocNative();
				m_pUmObj = pobj;
				// fixed pins extObj, so its address stays valid while assign copies from it.
				fixed (mcsObjGeomRef* src = &extObj)
					NativeMethods.mcsObjGeomRef_assign(pobj, src);
				GC.KeepAlive(this);
				ok = true;
			}
			finally
			{
				if (!ok)
					Dispose(true);  // there had been an exception -> cleanup everything
			}
		}

		#region - #streaming -

		public virtual unsafe hresult write(McStream stream)
		{
			bool ret = NativeMethods.mcObjGeomRef_write((mcsObjGeomRef*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			// The native call returns a bool, which is mapped to hresult 1 on success and 0 on
			// failure.
			return (hresult)(ret ? 1 : 0);
		}

		public virtual unsafe hresult read(McStream stream)
		{
			bool ret = NativeMethods.mcObjGeomRef_read((mcsObjGeomRef*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return (hresult)(ret ? 1 : 0);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}

		#endregion


		/// <summary>
		/// Идентификатор ссылки в базе данных.
		/// </summary>
		public unsafe McObjectId ObjectId
		{
			get
			{
				// The id is built straight from the wrapped native pointer, read as mcsWorkID*.
				return new McObjectId((mcsWorkID*)m_pUmObj);
			}
		}

		/// <summary>
		/// Тип геометрии.
		/// </summary>
		public override GeEntityId Type
		{
			get
			{
				return GeEntityId.geObjGeomRef;
			}
		}


		/// <summary>
		/// Функция проверки типа ссылочного объекта геометрии.
		/// </summary>
		/// <param name="entType"></param>
		/// <returns></returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(GeEntityId entType)
		{
			return entType == GeEntityId.geObjGeomRef || base.IsKindOf(entType);
		}


		/// <summary>
		/// Функция копирования ссылочного объекта геометрии.
		/// </summary>
		public override unsafe object Clone()
		{
			// Goes through the copying constructor, so the clone owns a separate native object.
			return new ObjGeomRef((mcsObjGeomRef*)m_pUmObj);
		}

		/// <summary>
		/// Функция проверки принадлежности точки ссылочному объекту геометрии.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsOn(Point3d pnt)
		{
			// Always false, whatever point is passed.
			return false;
		}

		/// <summary>
		/// Функция проверки принадлежности точки ссылочному объекту геометрии с заданной точностью.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsOn(Point3d pnt, Tolerance gt)
		{
			// Always false; the tolerance is not consulted.
			return false;
		}
	}
}
