/*
 * Wraps a native planar entity in a managed surface object. The constructors either attach an
 * existing non-null native pointer under the caller's delete flag or, for deserialization, leave
 * the pointer null. op_Implicit returns the stored pointer typed.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;

namespace Pelvira.Geometry
{
	[SerializableAttribute()]
	public partial class PlaneEnt3d : SurfaceEnt3d, System.ICloneable
	{
		protected unsafe PlaneEnt3d(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(GeEntityDelFlag.kOwnIt)
		{
			bool initialized = false;
			try
			{
				// Deserialization builds only the managed shell, and no native entity is attached
				// here.
				this.m_pUmObj = null;
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}
		internal unsafe PlaneEnt3d(McGePlanarEnt* pExt, Pelvira.Geometry.GeEntityDelFlag atDel)
			: base(atDel)
		{
			bool initialized = false;
			try
			{
				bool isNull = pExt == null;
				if (isNull)
				{
					string typeName = base.GetType().ToString();
					throw new NullReferenceException("Исключение в конструкторе объекта типа " + typeName);
				}
				this.m_pUmObj = pExt;
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}
		internal PlaneEnt3d(GeEntityDelFlag atDel)
			: base(atDel)
		{
		}
		internal unsafe McGePlanarEnt* op_Implicit()
		{
			return (McGePlanarEnt*)this.m_pUmObj;
		}

	}
}
