/*
 * Wraps a native cone surface pointer as a managed SurfaceEnt3d: the pointer constructor stores it
 * in the inherited m_pUmObj, ToNative casts that field back to the native type, and stream
 * serialization is reported as unsupported.
 */
namespace Pelvira.Geometry
{
	using System;
	using System.Runtime.InteropServices;

	using Pelvira.Geometry;

	/// <summary>
	/// Боковая поверхность замкнутого конуса с вершиной.
	/// </summary>
	public partial class GeCone : SurfaceEnt3d, ICloneable, IMcStreamSerializable
	{
		internal unsafe GeCone(McGeCone* pCone, GeEntityDelFlag atDel)
			: base(atDel)
		{
			// Stays false if the null check throws, so the finally block disposes the half-built
			// wrapper before the exception escapes.
			bool ok = false;
			try
			{
				if (pCone == null)
				{
					String className = GetType().ToString();
					throw new System.NullReferenceException(
						"Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + className);
				}
				m_pUmObj = pCone;
				ok = true;
			}
			finally
			{
				if (!ok)
					Dispose(true);  // there had been an exception -> cleanup everything
			}
		}

		internal GeCone(GeEntityDelFlag atDel)
			: base(atDel)
		{
		}

		#region - #converters -

		internal static unsafe McGeCone* ToNative(GeCone pVal)
		{
			return (McGeCone*)pVal.m_pUmObj;
		}

		#endregion


		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			return false;
		}
	}
}
