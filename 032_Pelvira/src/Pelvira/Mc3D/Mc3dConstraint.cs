/*
 * Caches the native constraint interface pointer for a 3D constraint object, which derives
 * directly from McObject rather than FeatureEntity. It also classifies the constraint by its
 * ConstraintType as a pattern (array) constraint or not.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Pelvira.Mc3D
{
	public partial class Mc3dConstraint : McObject
	{
		[NonSerialized]
		internal unsafe IMc3dConstraint* m_pClass;

		internal unsafe IMc3dConstraint* GetImpObj()
		{
			if (m_pClass == null)
			{
				using(Mc3dConstraintHandle mcImpObj = new Mc3dConstraintHandle((IUnknown*)GetIntPtr()))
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
		/// True only for LinearPattern, CircPattern and MirrorPattern; every other ConstraintType
		/// value yields false. For example, a CircPattern constraint reports true.
		/// </summary>
		public bool IsArrayConstraint
		{
			// U1 marshals the bool as a single byte.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				Constraint3dType constraintType = ConstraintType;
				switch (constraintType)
				{
				case Constraint3dType.LinearPattern:
				case Constraint3dType.CircPattern:
				case Constraint3dType.MirrorPattern:
					return true;
				default:
					return false;
				}
			}
		}
	}
}

internal partial class Mc3dConstraintHandle : IDisposable
{
	public unsafe IMc3dConstraint* NativePointer;

	public static unsafe implicit operator IMc3dConstraint*(Mc3dConstraintHandle handle)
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
