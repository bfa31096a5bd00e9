using System;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Cтандартный размерный полустрелочный символ
	/// </summary>
#if SDKonly
	abstract
#endif
	[Serializable]
	public partial class DimArrow : GeEntity3d, IMcStreamSerializable
	{
		internal unsafe DimArrow(mcsDimArrow* inArr, GeEntityDelFlag needDelete) : base(needDelete)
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
			hresult res = Module1.hzd((mcsDimArrow*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual unsafe hresult read(McStream stream)
		{
			hresult res = Module1.hzc((mcsDimArrow*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}
		public override GeEntityId Type
		{
			get
			{
				return GeEntityId.geDimArrow;
			}
		}

		public override bool IsKindOf(GeEntityId entType)
		{
			return entType == GeEntityId.geDimArrow;
		}

		public unsafe LineSeg3d LineSeg
		{
			get
			{
				LineSeg3d res = new LineSeg3d((McGeLineSeg3d*)m_pUmObj, GeEntityDelFlag.kReference);
				res.m_pExtGeomCnt = this;
				return res;
			}
		}
	}
}
