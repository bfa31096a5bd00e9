using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Runtime.InteropServices;
using global::System.Runtime.Serialization;
using global::System.Windows;
using global::Pelvira.Runtime;
using System.Windows.Media.Media3D;

internal partial class NativePanelCalculatorHandle : global::System.IDisposable
{
	public unsafe IMcPanelCalculator* Pointer;
	
	private void Destroy()
	{
		ReleasePointer();
	}
	
	/// <summary>
	/// The implicit conversion lets the handle be passed wherever the raw interface pointer is
	/// expected.
	/// </summary>
	public static unsafe implicit operator IMcPanelCalculator*(global::NativePanelCalculatorHandle handle)
	{
		return handle.Pointer;
	}
	
	/// <summary>
	/// Free all resoursers
	/// </summary>
	/// <param name="disposing">An boolean flag to call form dispose(true) == call from Dispose() == call from destructor, (false) == call from system Finalize</param>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Both branches release the pointer, so the native reference is dropped whether the handle
		// is disposed or finalized.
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
		// Finalization is suppressed after an explicit Dispose so the pointer is not released a
		// second time.
		global::System.GC.SuppressFinalize(this);
	}
}
