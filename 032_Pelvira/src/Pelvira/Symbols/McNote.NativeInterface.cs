using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Symbols.Occupants;
using Pelvira.DatabaseServices;
using Pelvira.CustomObjectBase;

namespace Pelvira.Symbols {
	/// <summary>
	/// <para>Note typical entity.</para>
	/// </summary>
	/// <remarks>
	/// <list type="bullet">
	/// <item>
	///       It has all the methods and properties of the base class <see cref="McCdEntity"/>.
	/// </item>
	/// </list>
	/// </remarks>
	[Guid("0000000A-0004-AAAA-AAAA-050B00000000")]
	public partial class McNote : McCdEntity
	{
		[NonSerialized]
		unsafe internal global::IMcEntityNote* m_pClass;
		
		internal unsafe McNote(global::IMcEntityNote* p) : base((global::IMcCdEntity*)p) 
		{
		}
		internal McNoteUnit.McNoteUnitCollection m_Collection = null;
		/// <summary>
		/// The numeric values have to match what the native side uses.
		/// </summary>
		public enum NoteType
		{
			Simple = 0,
			Corner = 1,
			Surface = 2,
			Dim = 3,
			Other = 4
		}
		internal unsafe global::IMcEntityNote* GetImpObj()
		
		{
			// The note interface is obtained lazily and cached until mcs_reset.
			if ((IntPtr)m_pClass == default(IntPtr))
			{
				using global::NativeNoteHandle intPtr = new global::NativeNoteHandle((global::IUnknown*)GetIntPtr());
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
			// Clearing the cache here stops a released interface from being used later.
			m_pClass = (global::IMcEntityNote*)0;
			base.mcs_reset(bCallFromDispose);
		}
	}
}
internal partial class NativeNoteHandle : global::System.IDisposable
{
	public unsafe IMcEntityNote* Pointer;
	
	private void Destroy()
	{
		ReleasePointer();
	}
	
	public static unsafe implicit operator IMcEntityNote*(global::NativeNoteHandle handle)
	{
		return handle.Pointer;
	}
	
	/// <summary>
	/// Free all resoursers
	/// </summary>
	/// <param name="disposing">An boolean flag to call form dispose(true) == call from Dispose() == call from destructor, (false) == call from system Finalize</param>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// The note pointer is released on both the dispose and finalize paths.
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
		// Suppressing finalization prevents a double release.
		global::System.GC.SuppressFinalize(this);
	}
}
