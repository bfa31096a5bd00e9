using System;
using Pelvira.ParaSettings;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.DatabaseServices;
using Pelvira.CustomObjectBase;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.Symbols {
	/// <summary>
	/// Class for Pelvira element which combine several pelvira Notes to data set by Note Comb Manager.
	/// </summary>
	public partial class McNoteComb : McCdEntity
	{
		[NonSerialized]
		unsafe internal global::IMcEntityNoteComb* m_pClass;
		
		internal unsafe McNoteComb(global::IMcEntityNoteComb* p) : base((global::IMcCdEntity*)p) 
		{
		}
		
		internal unsafe global::IMcEntityNoteComb* GetImpObj()
		
		{
			// The note group interface is obtained lazily and cached until mcs_reset.
			if ((IntPtr)m_pClass == default(IntPtr))
			{
				using global::NativeNoteCombHandle intPtr = new global::NativeNoteCombHandle((global::IUnknown*)GetIntPtr());
					m_pClass = intPtr.Pointer;
			}
			return m_pClass;
		}
		
		/// <summary>
		/// Default implementation overridden mcs_reset
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public override void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose) 
		{
			// Clearing the cached pointer makes the next call get the interface again.
			m_pClass = (global::IMcEntityNoteComb*)0;
			base.mcs_reset(bCallFromDispose);
		}
	}
}
internal partial class NativeNoteCombHandle : global::System.IDisposable
{
	public unsafe IMcEntityNoteComb* Pointer;
	
	private void Destroy()
	{
		ReleasePointer();
	}
	
	public static unsafe implicit operator IMcEntityNoteComb*(global::NativeNoteCombHandle handle)
	{
		return handle.Pointer;
	}
	
	/// <summary>
	/// Free all resoursers
	/// </summary>
	/// <param name="disposing">An boolean flag to call form dispose(true) == call from Dispose() == call from destructor, (false) == call from system Finalize</param>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// The pointer is released on both the dispose and finalize paths.
		if (disposing)
		{
			ReleasePointer();
		}
		else
		{
			ReleasePointer();
		}
	}
	
	public void Dispose()
	{
		Dispose(true);
		// Suppressing finalization keeps the pointer from being released twice.
		global::System.GC.SuppressFinalize(this);
	}
}
