using System;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Класс,  описывающий заливку.
	/// </summary>
#if SDKonly
	abstract
#endif
	[Serializable]
	public partial class Hatch : GeEntity3d, ICloneable, IMcStreamSerializable
	{
		//память снаружи
		internal unsafe Hatch(mcsHatch* inHch, GeEntityDelFlag needDelete) : base(needDelete)
		{
			bool res = false;
			try
			{
				if (inHch == null)
				{
					string str = GetType().ToString();
					throw new NullReferenceException("Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + str);
				}
				m_pUmObj = inHch;
				res = true;
			}
			finally
			{
				if (res == false)
					Dispose(true);
			}
		}
		public unsafe static implicit operator mcsHatch*(Hatch value)
		{
			return ((mcsHatch*)value.m_pUmObj);
		}
		public virtual unsafe hresult write(McStream stream)
		{
			hresult res = Module1.hyy((mcsHatch*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual unsafe hresult read(McStream stream)
		{
			hresult res = Module1.hyx((mcsHatch*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}

		public unsafe bool IsSolid()
		{
			bool res = Module1.fzg((mcsHatch*)m_pUmObj);
			GC.KeepAlive(this);
			return res;
		}

		public override bool IsKindOf(GeEntityId entType)
		{
			return entType == GeEntityId.geHatch;
		}

		public override GeEntityId Type
		{
			get
			{
				return GeEntityId.geHatch;
			}
		}

		public unsafe override object Clone()
		{
			return new Hatch((mcsHatch*)m_pUmObj);
		}

		public override string ToString()
		{
			return ToString(null);
		}
	}
}
