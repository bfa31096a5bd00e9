/*
 * An 8-byte sequential struct holding one 64-bit field; ResetData passes a pointer to it to
 * Module1.qgt.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct OdString {
    private long data;
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void ResetData(OdString* str) {
        Module1.qgt(str);
    }
}
