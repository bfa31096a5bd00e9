using System;
using System.Runtime.Serialization;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Объект типа McGeCylinder3d, описывающий бесконечный цилиндр в 3-пространстве.
	/// </summary>
#if SDKonly
	abstract
#endif
	[Serializable]
	public partial class Cylinder : GeEntity3d, ICloneable, IMcStreamSerializable
	{
		/// <summary>
		/// Неявное преобразование класса в тип mcsCylinder*.
		/// </summary> 
		public unsafe static implicit operator mcsCylinder*(Cylinder value)
		{
			return (mcsCylinder*)(value.m_pUmObj);
		}

		//подразумевается, что память под параметр выделена снаружи
		internal unsafe Cylinder(mcsCylinder* inCyl, GeEntityDelFlag needDelete) : base(needDelete)
		{
			bool res = false;
			try
			{
				if (inCyl == null)
				{
					string typeName = this.GetType().ToString();
					throw new NullReferenceException("Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + typeName);
				}
				m_pUmObj = inCyl;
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
			hresult res = Module1.icp((mcsCylinder*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual unsafe hresult read(McStream stream)
		{
			hresult res = Module1.ico((mcsCylinder*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return res;
		}
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}

		public unsafe double Radius
		{
			get
			{
				double res = Module1.icl((mcsCylinder*)m_pUmObj);
				GC.KeepAlive(this);
				return res;
			}
		}

		public unsafe double Length
		{
			get
			{
				double res = Module1.icm((mcsCylinder*)m_pUmObj);
				GC.KeepAlive(this);
				return res;
			}
		}

		public override bool IsKindOf(GeEntityId entType)
		{
			switch (entType)
			{
				case GeEntityId.geMcsCylinder:
				case GeEntityId.geEntity3d:
					return true;
			}
			return false;
		}

		public override GeEntityId Type
		{
			get
			{
				return GeEntityId.geMcsCylinder;
			}
		}

		public override object Clone()
		{
			return new Cylinder(this);
		}
		public override unsafe void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			double lenght, rad;
			Vector3d dir;
			Point3d basePnt = this.BasePnt;
			info.AddValue("BasePnt", basePnt);
			dir = this.Axis;
			info.AddValue("DirAxis", dir);
			rad = Module1.icl((mcsCylinder*)m_pUmObj);
			GC.KeepAlive(this);
			info.AddValue("Radius", rad);
			lenght = Module1.icm((mcsCylinder*)m_pUmObj);
			GC.KeepAlive(this);
			info.AddValue("Len", lenght);
		}
	}
}
