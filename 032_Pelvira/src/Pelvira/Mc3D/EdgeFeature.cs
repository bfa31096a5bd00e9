/*
 * Caches the edge-feature interface pointer lazily and clears it on reset. It also exposes the
 * feature's edges as a list of object ids that is never null. Chamfer and fillet features derive
 * from this class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class EdgeFeature : FeatureEntity
	{
		[NonSerialized]
		internal unsafe IMc3dEdgeFeatureType* m_pClass;

		internal unsafe IMc3dEdgeFeatureType* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(EdgeFeatureHandle mcImpObj = new EdgeFeatureHandle((IUnknown*)GetIntPtr()))
				{
					m_pClass = mcImpObj;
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
		/// <summary>
		/// When GetEdges returns null, a new empty list is returned, so callers can iterate without
		/// a null check. That empty list is not cached, so each such read allocates another one.
		/// </summary>
		public List<McObjectId> Edges
		{
			get
			{
				List<McObjectId> edges = GetEdges();
				if (edges != null)
					return edges;
				return new List<McObjectId>();
			}
		}
	}
}

internal partial class EdgeFeatureHandle : IDisposable
{
	public unsafe IMc3dEdgeFeatureType* NativePointer;

	public static unsafe implicit operator IMc3dEdgeFeatureType*(EdgeFeatureHandle handle)
	{
		return handle.NativePointer;
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		Release();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
