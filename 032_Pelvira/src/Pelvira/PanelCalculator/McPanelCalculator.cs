using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using Pelvira.Runtime;
using System.Windows.Media.Media3D;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Annotations;
using Pelvira.DatabaseServices;

namespace Pelvira.PanelCalculator
{
  /// <summary>
  /// 	<para>
  /// 	McPanelCalculator is a class to calculate panel work for selected panels (or other metric objects, such as, for instance, windows...) with the same skeleton.
  /// 	</para>
  /// </summary>
  public partial class McPanelCalculator : McObject
			  {
		[NonSerialized]
		unsafe internal global::IMcPanelCalculator* m_pClass;
		
		
		internal unsafe global::IMcPanelCalculator* GetImpObj()
		{
			// The native interface pointer is fetched lazily on first use and cached; the
			// temporary handle is disposed right after the pointer is copied out.
			if ((IntPtr)m_pClass == default(IntPtr))
			{
				using global::NativePanelCalculatorHandle intPtr = new global::NativePanelCalculatorHandle((global::IUnknown*)GetIntPtr());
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
			// Clearing the cached pointer forces the next GetImpObj call to fetch the interface
			// again instead of using a stale one.
			m_pClass = (global::IMcPanelCalculator*)0;
			base.mcs_reset(bCallFromDispose);
		}
		McPanelCalcNotificationDelegate handler;
		
		public event McPanelCalcNotificationDelegate OnPanelCalcNotification
		{
			// Synchronized accessors lock the instance, so concurrent subscribe and unsubscribe
			// calls do not lose each other's combine or remove.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				handler = (McPanelCalcNotificationDelegate)global::System.Delegate.Combine(handler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				handler = (McPanelCalcNotificationDelegate)global::System.Delegate.Remove(handler, value);
			}
		}
		[SpecialName]
		protected void raise_OnPanelCalcNotification(McPanelCalcNotification value0)
		{
			// Copying the delegate to a local first means a handler removed on another thread
			// between the null check and the call cannot cause a null invocation.
			McPanelCalcNotificationDelegate mcPanelCalcNotificationDelegate = handler;
			if (mcPanelCalcNotificationDelegate != null)
			{
				mcPanelCalcNotificationDelegate(value0);
			}
		}
		GCHandle m_gcNativeCallbackHandle;
		int m_NativeAddedCallbackHandle = default(int);
		private void OnNativeNotificationCallback(global::PanelCalcNotification panelCalcNotification)
		{
			// Converts the native notification value to the managed enum by a plain cast, so both
			// sides must keep the same numeric values.
			raise_OnPanelCalcNotification((Pelvira.PanelCalculator.McPanelCalcNotification)panelCalcNotification);
		}
		
		/// <summary>
		/// Free all resoursers
		/// </summary>
		/// <param name="disposing">An boolean flag to call form dispose(true) == call from Dispose() == call from destructor, (false) == call from system Finalize</param>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The calculator is released only on an explicit Dispose; on the finalizer path only
			// the base class runs.
			if (disposing)
			{
				try
				{
					ReleaseCalculator();
				}
				finally
				{
					// The finally block makes sure base disposal still runs if ReleaseCalculator
					// throws.
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
