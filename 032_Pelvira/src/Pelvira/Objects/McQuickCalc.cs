using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Material;
using Pelvira.Symbols.Occupants;
using System;
using System.Linq;

namespace Pelvira.Objects {
  /// <summary>
  /// <para>A set of functions for quick calculations.</para>
  /// </summary>
  public partial class McQuickCalc : IDisposable {
		unsafe private global::IMcQuickCalc* m_pUmObj;
		
		private void Destroy() {
			ReleaseNative();
		}
		
		/// <summary>
		/// Free all resoursers
		/// </summary>
		/// <param name="disposing">An boolean flag to call form dispose(true) == call from Dispose() == call from destructor, (false) == call from system Finalize</param>
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
			// Both paths end in ReleaseNative; Destroy simply wraps it.
			if (disposing) {
					Destroy();
			}
			else {
					ReleaseNative();
			}
		}
		
		public void Dispose() {
			Dispose(true);
			// Suppressing finalization prevents a second release.
			GC.SuppressFinalize(this);
		}
  }
}
