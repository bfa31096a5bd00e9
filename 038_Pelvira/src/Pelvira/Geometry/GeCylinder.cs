/*
 * Wraps a native cylinder pointer as a managed SurfaceEnt3d; the pointer constructor keeps it in
 * the inherited m_pUmObj, which ToNative returns cast to the native type, and stream serialization
 * is reported as supported.
 */
namespace Pelvira.Geometry
{
	using System;
	using System.Runtime.InteropServices;

	using Pelvira.Geometry;

	/// <summary>
	/// Замкнутый цилиндр.
	/// </summary>
	public partial class GeCylinder : SurfaceEnt3d, ICloneable, IMcStreamSerializable
	{
		internal unsafe GeCylinder(McGeCylinder* pCyl, GeEntityDelFlag atDel)
			: base(atDel)
		{
			// A null pointer throws before m_pUmObj is set; the finally block then calls
			// Dispose(true) because ok is still false.
			bool ok = false;
			try
			{
				if (pCyl == null)
				{
					String className = GetType().ToString();
					throw new System.NullReferenceException(
						"Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + className);
				}
				m_pUmObj = pCyl;
				ok = true;
			}
			finally
			{
				if (!ok)
					Dispose(true);  // there had been an exception -> cleanup everything
			}
		}

		internal GeCylinder(GeEntityDelFlag atDel)
			: base(atDel)
		{
		}

		#region - #converters -

		internal static unsafe McGeCylinder* ToNative(GeCylinder pVal)
		{
			return (McGeCylinder*)pVal.m_pUmObj;
		}

		#endregion


		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}
	}
}
