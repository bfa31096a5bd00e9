/*
 * Wraps a native sphere pointer as a managed SurfaceEnt3d; the pointer constructor rejects null
 * and keeps the pointer in m_pUmObj, ToNative reads it back typed, and stream serialization is
 * reported as supported.
 */
namespace Pelvira.Geometry
{
	using System;
	using System.Runtime.InteropServices;

	using Pelvira.Geometry;

	/// <summary>
	/// Замкнутая сфера.
	/// </summary>
	public partial class GeSphere : SurfaceEnt3d, ICloneable, IMcStreamSerializable
	{
		internal unsafe GeSphere(McGeSphere* pSph, GeEntityDelFlag atDel)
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

		internal GeSphere(GeEntityDelFlag atDel)
			: base(atDel)
		{
		}

		#region - #converters -

		/// <summary>
		/// pVal must not be null, since its field is read directly; the cast assumes m_pUmObj was
		/// filled by the pointer constructor.
		/// </summary>
		internal static unsafe McGeSphere* ToNative(GeSphere pVal)
		{
			return (McGeSphere*)pVal.m_pUmObj;
		}

		#endregion


		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}
	}
}
