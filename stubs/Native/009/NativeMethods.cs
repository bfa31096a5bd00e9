// Stand-in for the native engine's material dialog that the measure dialog calls. Plain: no dialog
// opens, so the choice is cancelled and no material is taken.
using System;
using Pelvira;
using Pelvira.DatabaseServices;

namespace Pelvira.Wpf.Controls.GCS_MeasureDialog
{
    internal static class NativeMethods
    {
        public static hresult McCreateMaterial(ref McEntity material, IntPtr hwnd) => hresult.s_False;
    }
}
