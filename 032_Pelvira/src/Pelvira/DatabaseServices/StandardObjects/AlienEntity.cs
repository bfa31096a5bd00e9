/*
 * Gives an alien entity its IMcAlienEntity pointer. The first GetImpObj call derives the pointer
 * through a temporary wrapper and caches it, and mcs_reset clears the cache before delegating to
 * the base reset.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.DatabaseServices.StandardObjects;

public class AlienEntity : McCdEntity
{
	[NonSerialized]
	internal unsafe IMcAlienEntity* m_pClass;

	internal unsafe IMcAlienEntity* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (AlienEntityWrapper obj = new AlienEntityWrapper((IUnknown*)GetIntPtr()))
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
