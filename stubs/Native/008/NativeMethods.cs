// Stand-in for the native engine's material data base dialog that 024's CmdGetMaterial calls. Plain:
// no dialog opens, so the choice is cancelled and no material is taken.
using System;
using Pelvira;
using Pelvira.DatabaseServices;

namespace McSpec
{
    internal static class NativeMethods
    {
        public static hresult McCreateMaterial(ref McEntity material, IntPtr hwnd) => hresult.s_False;
    }
}
