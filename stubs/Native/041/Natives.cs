// Stand-ins for the native entry points of the CAD engine that HostMgd calls (Module1.*, the SWIG
// HostToolkitPINVOKE table, NativeMethods, Win32 helpers). Plain: they keep no state, return
// defaults and draw nothing; the managed side does the work that the console host needs.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using HostMgd.Native;

/// <summary>
/// Native calls reduced to defaults: memory goes through Marshal.AllocHGlobal and FreeHGlobal, jig
/// and reactor constructors return the pointer they receive, and window calls report zero or null.
/// </summary>
public struct HostMgEntityJig { }
public struct HostMgDrawJig { }

internal static unsafe partial class Module1
{
  internal static void bka(CXString* str) { }
  internal static void bfw(CXStringW* str) { }
  internal static void bfy(OdString* str) { }
  internal static void bgh(NativeHandle* handle) { }
  internal static void* aui(ulong size) => (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
  internal static HostMgEntityJig* awa(HostMgEntityJig* jig, EntityJig owner) => jig;
  internal static HostMgDrawJig* awf(HostMgDrawJig* jig, DrawJig owner) => jig;
  internal static int bij(hostUiPaletteSet* set, hostUiPalette* palette) => -1;
  internal static CWnd* bje(HWND__* hWnd) => (CWnd*)hWnd;
  internal static int biu(CWnd* wnd, CWnd* after, int x, int y, int cx, int cy, uint flags) => 0;
  internal static int bir(CWnd* wnd, int command) => 0;
  internal static void FreeBuffer(void* buffer) => Marshal.FreeHGlobal((IntPtr)buffer);
  internal static void* AllocateBuffer(ulong size) => (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
  /// <summary>
  /// Unlike Win32, which uses codePage and count and returns 0 when size is too small, this ignores
  /// codePage, flags and count, encodes source up to its first null with Encoding.Default, copies
  /// what fits and returns the full length with terminator.
  /// </summary>
  internal static int WideCharToMultiByte(uint codePage, uint flags, char* source, int count, sbyte* target, int size, sbyte* defaultChar, int* usedDefault)
  {
    byte[] bytes = System.Text.Encoding.Default.GetBytes(new string(source) + "\0");
    if (target != null)
      Marshal.Copy(bytes, 0, (IntPtr)target, Math.Min(size, bytes.Length));
    return bytes.Length;
  }
  internal static Teigha.Geometry.Point3d ToPoint3d(OdGePoint3d p) => new Teigha.Geometry.Point3d(p.x, p.y, p.z);
}

internal static unsafe class NativeMethods
{
  internal static uint Supp_GetLocale() => (uint)CultureInfo.CurrentUICulture.LCID;
  internal static void* @new(ulong size) => (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
  internal static void delete(void* p, ulong size) => Marshal.FreeHGlobal((IntPtr)p);
  internal static CChangePropReactor* ConstructChangePropReactor(CChangePropReactor* p, void* owner) => p;
  internal static Teigha.Geometry.Point3d ToPoint3d(OdGePoint3d p) => Module1.ToPoint3d(p);
  internal static int ShowWindow(HWND__* wnd, int command) => 0;
  internal static HWND__* SetFocus(HWND__* wnd) => null;
  internal static int EnableWindow(HWND__* wnd, int enable) => 0;
}

namespace HostMgd.EditorInput
{
  internal static class HostToolkitPINVOKE
  {
    internal static bool SelfTransferContextReactor_needed(IntPtr reactor, long flag) => true;
    internal static void delete_SelfTransferContextReactor(IntPtr reactor) { }
    internal static void delete_SelfTransferPointMonitor(IntPtr monitor) { }
    internal static void delete_SelfTransferSSGetFilter(IntPtr filter) { }
    internal static IntPtr new_SelfTransferSSGetFilter(Document document, Editor editor) => IntPtr.Zero;
    internal static IntPtr new_SelfTransferContextReactor(Document document, Editor editor) => IntPtr.Zero;
    internal static void SelfTransferContextReactor_add(IntPtr reactor, long flag) { }
    internal static int hostGetWinNum(int x, int y) => 1;
    internal static void hostRegen(bool all) { }
    internal static void hostMspace() { }
    internal static void hostPspace() { }
  }
}

namespace HostMgd.ApplicationServices
{
  public sealed partial class Application
  {
    /// <summary>Win32 SetWindowLongPtrW: the console host has no windows to re-own.</summary>
    private static unsafe IntPtr SetWindowLongPtrW(HWND__* hWnd, int index, int newValue) => IntPtr.Zero;

    /// <summary>The engine's screen refresh: the console host draws nothing.</summary>
    private static void HostUpdateDisplay() { }
  }
}

namespace HostMgd.PlottingServices
{
  public sealed partial class PlotConfigManager
  {
    /// <summary>The engine's list of plot style files with the extension: the console host keeps no plot style folder.</summary>
    private static System.Collections.Specialized.StringCollection listFiles(string extension) => new System.Collections.Specialized.StringCollection();
  }
}
