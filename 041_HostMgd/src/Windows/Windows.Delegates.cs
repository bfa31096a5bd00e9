/*
 * Declares the windowing enums, palette and toolbar delegates, and a fixed-size native UI context
 * layout. DockSides, PaletteSetStyles, PaneStyles and PaletteSetHostMgdStyles are [Flags] enums
 * whose bits combine with |. DefaultPane and IconType are plain codes. Most delegates take a
 * sender and event args. InfoToolbarMoveDelegate takes nothing, and InfoToolbarResizeTo passes
 * only the new width.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace HostMgd.Windows;

/// <summary>
/// Panes are numbered 0..23 without gaps, and All = 24 follows the last pane, so a loop over the
/// panes stops before All.
/// </summary>
public enum DefaultPane
{
    ModeMacro = 0,
    CursorCoordinates = 1,
    Snap = 2,
    Grid = 3,
    Ortho = 4,
    Polar = 5,
    ObjectTrack = 6,
    LineWeight = 7,
    PaperModel = 8,
    Paper = 9,
    Model = 10,
    ObjectSnap = 11,
    Float = 12,
    Table = 13,
    Spacer = 14,
    ViewportMaximizePrevious = 15,
    ViewportMaximize = 16,
    ViewportMaximizeNext = 17,
    DynamicInput = 18,
    DynamicUcs = 19,
    LayoutModelIcons = 20,
    ModelIcon = 21,
    LayoutIcon = 22,
    LayoutMoreIcon = 23,
    All = 24
}

/// <summary>
/// The sides use bits 0x1000..0x8000 (4096 to 32768), so Left | Right is 20480. None = 0 means no
/// side.
/// </summary>
[Flags]
public enum DockSides
{
    Bottom = 32768,
    Left = 4096,
    None = 0,
    Right = 16384,
    Top = 8192
}

/// <summary>
/// Reserves 16 bytes, although its one declared field covers only 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct HostMgdUIContext
{
    private long reserved;
}

public enum IconType
{
    None = 0,
    Information = 1,
    Critical = 2,
    Warning = 3
}

public delegate void InfoToolbarMoveDelegate();
/// <summary>
/// Carries only the new width as an int, with no sender.
/// </summary>
public delegate void InfoToolbarResizeTo(int width);
public delegate void PaletteActivatedEventHandler(object sender, PaletteActivatedEventArgs e);
public delegate void PaletteAddContextMenuEventHandler(object sender, PaletteAddContextMenuEventArgs e);
public delegate void PalettePersistEventHandler(object sender, PalettePersistEventArgs e);
public delegate void PaletteSetDestroyEventHandler(object sender, EventArgs e);
public delegate void PaletteSetHelpEventHandler(object sender, PaletteSetHelpEventArgs e);
/// <summary>
/// DestroyOnClose = 1 is the only bit, so None is the unnamed value 0.
/// </summary>
[Flags]
[HostMgdSpecific]
public enum PaletteSetHostMgdStyles
{
    DestroyOnClose = 1
}

public delegate void PaletteSetMoveEventHandler(object sender, PaletteSetMoveEventArgs e);
public delegate void PaletteSetShowDockBarEventHandler(object sender, PaletteShowDockBarEventArgs e);
public delegate void PaletteSetSizeEventHandler(object sender, PaletteSetSizeEventArgs e);
public delegate void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e);
/// <summary>
/// Every member is a distinct power of two from 2 to 1024, so styles combine freely. Bit 1 and 0
/// have no name.
/// </summary>
[Flags]
public enum PaletteSetStyles
{
    NameEditable = 16,
    Notify = 1024,
    ShowAutoHideButton = 2,
    ShowCloseButton = 8,
    ShowPropertiesMenu = 4,
    ShowTabForSingle = 64,
    SingleRowDock = 512,
    Snappable = 32,
    UsePaletteNameAsTitleForSingle = 128
}

public enum PaletteSetTitleBarLocation
{
    Left = 0,
    Right = 1
}

public delegate void PaletteSetTitleBarLocationChangeEventHandler(object sender, EventArgs e);
/// <summary>
/// NoBorders through PopUp occupy bits 1..32. Normal = 8 is itself a bit, not zero, so it combines
/// like the others.
/// </summary>
[Flags]
public enum PaneStyles
{
    Command = 16,
    NoBorders = 1,
    Normal = 8,
    PopOut = 2,
    PopUp = 32,
    Stretch = 4
}

public delegate void PressCloseButtonEventHandler(object sender, EventArgs e);
