/*
 * Wraps a native torus pointer as a managed SurfaceEnt3d; the pointer constructor rejects null and
 * stores it in m_pUmObj, ToNative returns it typed, and stream serialization is reported as
 * supported.
 */
namespace Pelvira.Geometry
{
	using System;
	using System.Runtime.InteropServices;

	using Pelvira.Geometry;

	/// <summary>
	/// Замкнутый тор.
	/// </summary>
	public partial class GeTorus : SurfaceEnt3d, ICloneable, IMcStreamSerializable
	{
		/// <summary>
		/// pSph holds a torus pointer here; atDel reaches the base constructor before the null
		/// check runs.
		/// </summary>
		internal unsafe GeTorus(McGeTorus* pSph, GeEntityDelFlag atDel)
			: base(atDel)
		{
			bool ok = false;
			try
			{
				if (pSph == null)
				{
					String className = GetType().ToString();
					throw new System.NullReferenceException(
						"Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + className);
				}
				m_pUmObj = pSph;
				ok = true;
			}
			finally
			{
				if (!ok)
					Dispose(true);  // there had been an exception -> cleanup everything
			}
		}

		internal GeTorus(GeEntityDelFlag atDel)
			: base(atDel)
		{
		}

		#region - #converters -

		internal static unsafe McGeTorus* ToNative(GeTorus pVal)
		{
			return (McGeTorus*)pVal.m_pUmObj;
		}

		#endregion


		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}
	}
}
