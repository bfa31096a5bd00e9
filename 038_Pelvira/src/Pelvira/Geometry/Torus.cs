using System;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Бесконечный тор
	/// </summary>
#if SDKonly
	abstract
#endif
	[Serializable]
	public partial class Torus : GeEntity3d, ICloneable, IMcStreamSerializable
	{
		/// <summary>
		/// Неявное преобразование типа
		/// </summary>
		public unsafe static implicit operator mcsTorus*(Torus value)
		{
			return (mcsTorus*)(value.m_pUmObj);
		}

		//подразумевается, что память под параметр выделена снаружи
		internal unsafe Torus(mcsTorus* inTor, GeEntityDelFlag needDelete) : base(needDelete)
		{
			bool res = false;
			try
			{
				if (inTor == null)
				{
					string typeName = this.GetType().ToString();
					throw new NullReferenceException("Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + typeName);
				}
				m_pUmObj = inTor;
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
			hresult res = Module1.ibi((mcsTorus*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual unsafe hresult read(McStream stream)
		{
			hresult res =Module1.ibh((mcsTorus*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}
		/// <summary>
		/// Окружность, задающая ось тора
		/// </summary>
		public unsafe CircArc3d Path
		{
			get
			{
				CircArc3d res = new CircArc3d(Module1.ibg((mcsTorus*)m_pUmObj));
				GC.KeepAlive(this);
				return res;
			}
		}
		/// <summary>
		/// Минимальный переменный радиус
		/// </summary>
		public unsafe double MinR
		{
			get
			{
				double res = Module1.ibf((mcsTorus*)m_pUmObj);
				GC.KeepAlive(this);
				return res;
			}
			set
			{
				void* tor = m_pUmObj;
				McGeCircArc3d* pPath = Module1.ibg((mcsTorus*)tor);
				Module1.ibj((mcsTorus*)tor, pPath, value);
				GC.KeepAlive(this);
			}
		}
		/// <summary>
		/// Максимальный переменный радиус
		/// </summary>
		public unsafe double MaxR
		{
			get
			{
				 double res = Module1.ibe((mcsTorus*)m_pUmObj);
				GC.KeepAlive(this);
				return res;
			}
		}

		public override bool IsKindOf(GeEntityId entType)
		{
			switch (entType)
			{
				case GeEntityId.geMcsTorus:
				case GeEntityId.geEntity3d:
					return true;
			}
			return false;
		}
		public override GeEntityId Type
		{
			get
			{
				return GeEntityId.geMcsTorus;
			}
		}
		public override object Clone()
		{
			return new Torus(this);
		}
	}
}
