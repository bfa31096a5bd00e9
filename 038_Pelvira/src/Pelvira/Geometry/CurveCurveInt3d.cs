/*
 * Wraps an existing native curve-curve intersection object: the constructor stores the given
 * pointer after rejecting null, and op_Implicit hands it back typed.
 */
using System;
using System.Runtime.InteropServices;
using Pelvira.Runtime;
using Pelvira.Geometry;

namespace Pelvira.Geometry
{
	public partial class CurveCurveInt3d : GeEntity3d
	{
		internal unsafe McGeCurveCurveInt3d* op_Implicit()
		{
			return (McGeCurveCurveInt3d*)this.m_pUmObj;
		}
		internal unsafe CurveCurveInt3d(McGeCurveCurveInt3d* extPnt, [MarshalAs(UnmanagedType.U1)] bool atDel)
			: base(GeEntityDelFlag.kOwnIt)
		{
			bool initialized = false;
			try
			{
				bool isNull = extPnt == null;
				if (isNull)
				{
					string typeName = base.GetType().ToString();
					throw new NullReferenceException("Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + typeName);
				}
				this.m_pUmObj = extPnt;
				initialized = true;
			}
			finally
			{
				// If the null check threw, initialized is still false, so the base is disposed
				// before the exception leaves the constructor.
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}
	}
}
