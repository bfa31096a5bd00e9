using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// <summary>
    /// Derives from MbRefItem directly, not from MbItem. The MbRefItemPtr overload converts to
    /// MbRefItem* explicitly before calling the base.
    /// </summary>
    public class MbFunction : MbRefItem
    {
        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">System pointer</param>
        public unsafe MbFunction(MbRefItemPtr ptr):
            base((global::MbRefItem*)ptr)
        {
        }

        /// <summary>
        /// Wrapper for MbRefItem structure.
        /// </summary>
        /// <param name="ptr">MbRefItem*</param>
        public unsafe MbFunction(global::MbRefItem* ptr) :
            base(ptr)
		{
		}

        /// <summary>
        /// Adds no cleanup of its own. Both paths end in base.Dispose.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
    }
}

// The other half of NativeHandle (layout, field) is in NativeHandle.cs.
internal partial struct NativeHandle
{
    [SpecialName]
    public unsafe static void DisposeNative(NativeHandle* handle)
    {
        // The address is handed to native code, so it must point to a live NativeHandle.
        Module1.nmz(handle);
    }
}
