// Stand-ins for the opaque native structs that 047_HostMgd's palette and window wrappers point at.
// They hold nothing: the managed side only passes their pointers on.
public struct CWnd { }

/// <summary>The native palette set's calls: the console host shows no palettes, so it holds none.</summary>
partial struct hostUiPaletteSet
{
  public void visible(int show) { }
  public void activate(int index) { }
  public void removePal(int index) { }
  public int countPals() => 0;
  public unsafe int whereIsPal(hostUiPalette* palette) => -1;
}

namespace HostMgd.Windows
{
  /// <summary>Win32 window calls (SetWindowPos, ShowWindow): the console host has no windows to move or show.</summary>
  internal static unsafe class AcadWindow
  {
    internal static int SetWindowPos(CWnd* wnd, System.IntPtr insertAfter, int x, int y, int cx, int cy, int flags) => 0;
    internal static int ShowWindow(CWnd* wnd, int command) => 0;
  }

  /// <summary>SetWindowPos flags.</summary>
  [System.Flags]
  internal enum Flags { SwpNoSize = 0x1, SwpNoMove = 0x2, SwpNoZOrder = 0x4 }

  /// <summary>ShowWindow commands.</summary>
  internal enum ShowWindowCommandsEnum { SW_HIDE = 0, SW_SHOWNORMAL = 1, SW_MINIMIZE = 6, SW_MAXIMIZE = 3, SW_SHOW = 5 }
}
