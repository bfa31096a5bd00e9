/*
 * An 8-byte sequential struct holding one 64-bit field; ResetHandle passes a pointer to a
 * NativeHandle to Module1.pwu.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace ATL {
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct NativeHandle {
        private long handle;
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void ResetHandle(NativeHandle* target) {
            Module1.pwu(target);
        }
    }
}
