using System; 
using Pelvira;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Класс, описывающий трёхмерную плоскость.
	/// </summary>
#if SDKonly
	abstract
#endif
	[Serializable]
	public partial class Plane3d : PlaneEnt3d, ICloneable, IMcStreamSerializable
	{
		// constructor from native
		internal unsafe Plane3d(McGePlane* pExt, GeEntityDelFlag atDel) : base(atDel)
		{
			bool res = false;
			try
			{
				if (pExt == null)
				{
					string typeName = this.GetType().ToString();
					throw new NullReferenceException("Исключение в конструкторе объекта типа " + typeName);
				}
				m_pUmObj = pExt;
				res = true;
			}
			finally
			{
				if (res == false)
					this.Dispose(true);
			}
		}

		public unsafe static implicit operator McGePlane*(Plane3d value)
		{
			return ((McGePlane*)value.m_pUmObj);
		}
		public virtual unsafe hresult write(McStream stream)
		{
			hresult res = Module1.savePlane2MS(stream.m_pS, (McGePlane*)m_pUmObj);
			GC.KeepAlive(this);
			return res;
		}
		public virtual unsafe hresult read(McStream stream)
		{
			hresult res = Module1.loadPlaneFromMS(stream.m_pS, (McGePlane*)m_pUmObj);
			GC.KeepAlive(this);
			return res;
		}
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}

		/// <summary>
		/// Плоскость XY, ориентирована по основным осям координат.
		/// </summary>
		public static Plane3d XYPlane
		{
			get
			{
				Point3d basePoint;
				Vector3d bi, normal = new Vector3d(0, 1, 0);
				bi = new Vector3d(1, 0, 0);
				basePoint = new Point3d(0.0, 0.0, 0.0);
				return new Pelvira.Geometry.Plane3d(basePoint, bi, normal);
			}
		}
		/// <summary>
		/// Плоскость YZ, ориентирована по основным осям координат.
		/// </summary>
		public static Plane3d YZPlane
		{
			get
			{
				Point3d basePoint;
				Vector3d normal = new Vector3d(0, 0, 1);
				Vector3d bi = new Vector3d(0, 1, 0);
				basePoint = new Point3d(0.0, 0.0, 0.0);
				return new Pelvira.Geometry.Plane3d(basePoint, bi, normal);
			}
		}
		/// <summary>
		/// Плоскость ZX, ориентирована по основным осям координат.
		/// </summary>
		public static Plane3d ZXPlane
		{
			get
			{
				Point3d basePoint;
				Vector3d normal = new Vector3d(1, 0, 0);
				Vector3d bi = new Vector3d(0, 0, 1);
				basePoint = new Point3d(0.0, 0.0, 0.0);
				return new Pelvira.Geometry.Plane3d(basePoint, bi, normal);
			}
		}
	}
}
