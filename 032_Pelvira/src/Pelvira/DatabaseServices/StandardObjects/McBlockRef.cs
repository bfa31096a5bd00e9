/*
 * Block reference entity that caches its IMcBlockRef pointer lazily. BlockDocument returns
 * whatever GetBlock returns, and OrderAsmObjBefore reads and writes through its get and set
 * helpers.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira.Mc3D;

namespace Pelvira.DatabaseServices.StandardObjects;

public partial class McBlockRef : McCdEntity, IMc3dConstraintApplicable
{
	/// <summary>
	/// Each member has an explicit value from 0 to 4, so stored or compared integer values stay
	/// fixed even if members are reordered.
	/// </summary>
	public enum Block3dType
	{
		Unknown = 0,
		Non3D = 1,
		PartConstructionsOnly = 2,
		Part = 3,
		Assembly = 4
	}

	[NonSerialized]
	internal unsafe IMcBlockRef* m_pClass;

	public McDocument BlockDocument => GetBlock();

	public virtual McObjectId OrderAsmObjBefore
	{
		get
		{
			return GetOrderAsmObjBefore();
		}
		set
		{
			// The setter always passes false as the second argument of SetOrderAsmObjBefore.
			SetOrderAsmObjBefore(value, false);
		}
	}

	internal unsafe IMcBlockRef* GetImpObj()
	{
		if (m_pClass == null)
		{
			using (BlockRefWrapper obj = new BlockRefWrapper((IUnknown*)GetIntPtr()))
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
