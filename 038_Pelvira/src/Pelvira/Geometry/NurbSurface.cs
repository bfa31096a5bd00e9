using System;

namespace Pelvira.Geometry
{
	/// <summary>
	/// Класс, описывающий трёхмерные нурбс-поверхности.
	/// </summary>
#if SDKonly
	abstract
#endif
	[Serializable]
	public partial class NurbSurface : SurfaceEnt3d
	{
		// constructor from native
		internal unsafe NurbSurface(McGeNurbSurface* pExt, GeEntityDelFlag atDel) : base(atDel)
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
		public unsafe static implicit operator McGeNurbSurface*(NurbSurface value)
		{
			return ((McGeNurbSurface*)value.m_pUmObj);
		}
		public virtual unsafe hresult write(McStream stream)
		{
			hresult res =  Module1.saveNurbSurf2MS(stream.m_pS, (McGeNurbSurface*)m_pUmObj);
			GC.KeepAlive(this);
			return res;
		}
		public virtual unsafe hresult read(McStream stream)
		{
			hresult res = Module1.loadNurbSurfFromMS(stream.m_pS, (McGeNurbSurface*)m_pUmObj);
			GC.KeepAlive(this);
			return res;
		}
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}
	}
}
