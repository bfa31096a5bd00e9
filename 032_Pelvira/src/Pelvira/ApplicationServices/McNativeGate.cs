/*
 * Provides a static bridge to the native window API. LockMainWindow converts fLock to 1 or 0 and
 * returns true only when LockMainWnd returns zero.
 */
using Pelvira.DataServices;
using Pelvira.Geometry;
using System.Runtime.InteropServices;

namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Класс для связи с родным API
    /// </summary>
    public static partial class McNativeGate
    {
        [return: MarshalAs(UnmanagedType.I1)]
        public static unsafe bool LockMainWindow(nint hActive, [MarshalAs(UnmanagedType.I1)] bool fLock)
        {
            return Module1.LockMainWnd((HWND__*)hActive, fLock ? 1 : 0) == 0;
        }

    }
}
