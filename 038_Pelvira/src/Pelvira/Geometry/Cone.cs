using System;
using System.Runtime.Serialization;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Объект типа McGeCone, описывающий бесконечный конус в 3-пространстве.
	/// </summary>
#if SDKonly
	abstract
#endif
	[Serializable]
	public partial class Cone : GeEntity3d, ICloneable, IMcStreamSerializable
	{ 
		//подразумевается, что память под параметр выделена снаружи
		internal unsafe Cone(mcsCone* inSph, GeEntityDelFlag needDelete) : base(needDelete)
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
					this.Dispose(true);
			}
		}

		public virtual unsafe hresult write(McStream stream)
		{
			hresult res = Module1.icc((mcsCone*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual unsafe hresult read(McStream stream)
		{
			hresult res = Module1.icb((mcsCone*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}
		public unsafe double RStart
		{
			get
			{
				double res = Module1.ibx((mcsCone*)m_pUmObj);
				GC.KeepAlive(this);
				return res;
			}
		}

		public unsafe double REnd
		{
			get
			{
				double res = Module1.ibt((mcsCone*)m_pUmObj);
				GC.KeepAlive(this);
				return res;
			}
		}

		public unsafe double HalfAngle
		{
			get
			{
				double res = Module1.iby((mcsCone*)m_pUmObj);
				GC.KeepAlive(this);
				return res;
			}
		}

		public unsafe double Height
		{
			get
			{
				double res = Module1.ibv((mcsCone*)m_pUmObj);
				GC.KeepAlive(this);
				return res;
			}
		}

		public override bool IsKindOf(GeEntityId entType)
		{
			switch (entType)
			{
				case GeEntityId.geMcsCone:
				case GeEntityId.geEntity3d:
					return true;
			}
			return false;
		}
		public override GeEntityId Type
		{
			get
			{
				return GeEntityId.geMcsCone;
			}
		}

		public override object Clone()
		{
			return new Cone(this);
		}

		public override unsafe void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			double height, rad1, rad2;
			Vector3d dir;
			Point3d basePnt = this.BasePoint;
			info.AddValue("BasePnt", basePnt);
			dir = this.DirAxis;
			info.AddValue("DirAxis", dir);
			rad2 = Module1.ibx((mcsCone*)m_pUmObj);
			GC.KeepAlive(this);
			info.AddValue("SRadius", rad2);
			rad1 = Module1.ibt((mcsCone*)m_pUmObj);
			GC.KeepAlive(this);
			info.AddValue("ERadius", rad1);
			height = Module1.ibv((mcsCone*)m_pUmObj);
			GC.KeepAlive(this);
			info.AddValue("Height", height);
		}
	}
}
