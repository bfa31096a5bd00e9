using System;
using System.Runtime.Serialization;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Класс, описывающий сферу.
	/// </summary>
#if SDKonly
	abstract
#endif
	[Serializable]
	public partial class Sphere : GeEntity3d, ICloneable, IMcStreamSerializable
	{
		//подразумевается, что память под параметр выделена снаружи
		internal unsafe Sphere(mcsSphere* inSph, GeEntityDelFlag needDelete) : base(needDelete)
		{
			bool res = false;
			try
			{
				if (inSph == null)
				{
					string typeName = this.GetType().ToString();
					throw new NullReferenceException("Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + typeName);
				}
				m_pUmObj = inSph;
				res = true;
			}
			finally
			{
				if (res == false)
					Dispose(true);
			}
		}

		public virtual unsafe hresult write(McStream stream)
		{
			hresult res = Module1.idg((mcsSphere*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual unsafe hresult read(McStream stream)
		{
			hresult res = Module1.idf((mcsSphere*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}

		public override unsafe void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			double radius = Module1.ide((mcsSphere*)m_pUmObj);
			info.AddValue("Radius", radius);
			Point3d basePoint = this.Center;
			info.AddValue("Centr", basePoint);
			GC.KeepAlive(this);
		}

		public unsafe static implicit operator mcsSphere*(Sphere value)
		{
			return (mcsSphere*)value.m_pUmObj;
		}

		public unsafe double Radius
		{
			get
			{
				double res = Module1.ide((mcsSphere*)m_pUmObj);
				GC.KeepAlive(this);
				return res;
			}
		}

		public unsafe bool IsArgInside(Sphere inSph)
		{
			if (inSph == null)
				return false;
			void* pSph1 = m_pUmObj;
			void* pSph2 = inSph.m_pUmObj;
			bool res = Module1.ida((mcsSphere*)pSph1, (mcsSphere*)pSph2);
			GC.KeepAlive(this);
			return res;
		}

		public unsafe bool IsArgOutside(Sphere inSph)
		{
			if (inSph == null)
				return false;
			void* pSph1 = m_pUmObj;
			void* pSph2 = inSph.m_pUmObj;
			bool res = Module1.icz((mcsSphere*)pSph1, (mcsSphere*)pSph2);
			GC.KeepAlive(this);
			return res;
		}

		public override bool IsKindOf(GeEntityId entType)
		{
			switch (entType)
			{
				case GeEntityId.geMcsSphere:
				case GeEntityId.geEntity3d:
					return true;
			}
			return false;
		}

		public override GeEntityId Type
		{
			get
			{
				return GeEntityId.geMcsSphere;
			}
		}
	}
}
