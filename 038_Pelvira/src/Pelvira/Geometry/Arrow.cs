using System;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Cтрелка с острием.
	/// </summary>
#if SDKonly
	abstract
#endif
	[Serializable]
	public partial class Arrow : GeEntity3d, ICloneable, IMcStreamSerializable
	{
		internal unsafe Arrow(mcsArrow* inArr, GeEntityDelFlag needDelete) : base(needDelete)
		{
			bool res = false;
			try
			{
				if (inArr == null)
				{
					string typeName = this.GetType().ToString();
					throw new NullReferenceException("Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + typeName);
				}
				m_pUmObj = inArr;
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
			hresult res = Module1.hzl((mcsArrow*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual unsafe hresult read(McStream stream)
		{
			hresult res = Module1.hzk((mcsArrow*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}
		public override bool IsKindOf(GeEntityId entType)
		{
			return entType == GeEntityId.geArrow;
		}

		public override GeEntityId Type
		{
			get
			{
				return GeEntityId.geArrow;
			}
		}

		public override object Clone()
		{
			return new Arrow(this);
		}

		public unsafe Point3d BasePoint
		{
			get
			{
				return new Point3d((McGePoint3d*)m_pUmObj);
			}
		}
	}
}
