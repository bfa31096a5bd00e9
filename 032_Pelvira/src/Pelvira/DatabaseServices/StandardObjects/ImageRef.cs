/*
 * Image reference entity that caches its IMcImageRef pointer after deriving it through a temporary
 * ImageRefWrapper. mcs_reset clears the cache before calling the base reset.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.DatabaseServices.StandardObjects;

public class ImageRef : McEntity
{
	[NonSerialized]
	internal unsafe IMcImageRef* m_pClass;

	internal unsafe IMcImageRef* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (ImageRefWrapper obj = new ImageRefWrapper((IUnknown*)GetIntPtr()))
			{
				m_pClass = obj.NativePointer;
			}
		}
		return m_pClass;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
	{
		m_pClass = null;
		base.mcs_reset(bCallFromDispose);
	}
}
