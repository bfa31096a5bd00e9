// Stand-in for the native engine dialogs that the notebook and the editor call (material,
// special symbols). Plain: no dialog opens, so the call is cancelled and nothing is inserted.
using System;
using Pelvira;
using Pelvira.DatabaseServices;

namespace Pelvira.WinForms
{
    internal static class NativeMethods
    {
        public static hresult McCreateMaterial(ref McEntity material, IntPtr hwnd) => hresult.s_False;

        public static string McParseMaterial(string material) => material;

        public static string McShowSpecSymbolsStr(int x, int y, string initial, bool multi, string filter, IntPtr hwnd) => "";
    }
}
