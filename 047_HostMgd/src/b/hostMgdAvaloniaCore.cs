/*
 * Declares fixed-size opaque value types that mirror native Windows, COM, ATL, C++ runtime and
 * palette classes, and also the public enums and event-handler delegates of the HostMgd.Windows
 * palette, pane, dialog and tray API. Each struct holds one private field, but its StructLayout
 * Size sets its full byte count. Managed code can therefore embed the native object, or point at
 * it, without seeing its members. The enum numbers must match the values the native side expects,
 * so changing any of them changes what is passed across.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// NativeCppClass marks the type as a native C++ class, and Size = 4 reserves exactly four bytes,
/// which here matches the single int field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
struct HINSTANCE__
{
    /// <summary>
    /// The field gives the struct a member but is private and never read, so the layout depends on
    /// the Size attribute alone.
    /// </summary>
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct HWND__
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct HostApDocManager
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct ICLRRuntimeHost
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct ICorRuntimeHost
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct IUnknown
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
struct _EXCEPTION_POINTERS
{
    private long data;
}

/// <summary>
/// Size = 16 with a four-byte int field means the remaining twelve bytes exist only through the
/// Size attribute. UnsafeValueType marks the struct as holding an unmanaged buffer that could
/// overrun, so the runtime can add buffer checks around it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
struct _GUID
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 64)]
[UnsafeValueType]
[NativeCppClass]
struct _IMAGE_DOS_HEADER
{
    private short data;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
struct _RTL_CRITICAL_SECTION
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
struct __s_GUID
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
struct _com_error
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[UnsafeValueType]
struct _s__RTTIBaseClassDescriptor
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
struct _s__RTTIClassHierarchyDescriptor
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
struct _s__RTTICompleteObjectLocator2
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
struct _s__ThrowInfo
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct PointerBlock
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct HandleBlock
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct AttributeBlock
{
    private long data;
}

/// <summary>
/// Palette sizes must track their native classes exactly. They are 280 bytes here, 256 for
/// hostUiPalette, 1400 for hostMgUiPaletteSetAvalonia and 1368 for hostUiPaletteSet, and a wrong
/// size misplaces every byte after the object.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 280)]
[NativeCppClass]
struct hostMgUiPaletteAvalonia
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 1400)]
[NativeCppClass]
[UnsafeValueType]
struct hostMgUiPaletteSetAvalonia
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 256)]
[NativeCppClass]
struct hostUiPalette
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 1368)]
[NativeCppClass]
[UnsafeValueType]
partial struct hostUiPaletteSet
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
struct tagMSG
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
struct tagPOINT
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
struct tagRECT
{
    private int data;
}

namespace b
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    struct LanguageSupport
    {
        private long data;
    }
}

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    [NativeCppClass]
    struct CAtlBaseModule
    {
        private long data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 72)]
    [NativeCppClass]
    struct CAtlComModule
    {
        private long data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    struct ModuleRecord
    {
        private long data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    struct LockRecord
    {
        private long data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 64)]
    [NativeCppClass]
    struct _ATL_OBJMAP_ENTRY110
    {
        private long data;
    }
}

namespace HostMgd.Windows
{
    /// <summary>
    /// Values run from 0 to 24 without gaps, and All is 24, the count of the panes before it.
    /// Inserting a member would shift every later number.
    /// </summary>
    public enum DefaultPaneAvalonia : int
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
        All = 24,
    }

    /// <summary>
    /// Each side is a single bit (4096, 8192, 16384, 32768) and None is 0, so sides can be
    /// OR-combined and tested, for example Left | Top gives 12288. The enum has no Flags attribute,
    /// so ToString prints a combination as its number.
    /// </summary>
    public enum DockSidesAvalonia : int
    {
        Bottom = 32768,
        Left = 4096,
        None = 0,
        Right = 16384,
        Top = 8192,
    }

    public enum IconTypeAvalonia : int
    {
        None = 0,
        Information = 1,
        Critical = 2,
        Warning = 3,
    }

    /// <summary>
    /// The delegates follow the sender-plus-arguments event shape. The destroy,
    /// title-bar-location-change and close-button handlers take plain EventArgs and so carry no
    /// event data.
    /// </summary>
    public delegate void PaletteActivatedEventHandlerAvalonia(object sender, PaletteActivatedEventArgsAvalonia e);

    public delegate void PaletteSetDestroyEventHandlerAvalonia(object sender, System.EventArgs e);

    public delegate void PaletteSetHelpEventHandlerAvalonia(object sender, PaletteSetHelpEventArgsAvalonia e);

    /// <summary>
    /// Only one style is defined, with value 1.
    /// </summary>
    public enum PaletteSetHostMgdStylesAvalonia : int
    {
        DestroyOnClose = 1,
    }

    public delegate void PaletteSetMoveEventHandlerAvalonia(object sender, PaletteSetMoveEventArgsAvalonia e);

    public delegate void PaletteSetShowDockBarEventHandlerAvalonia(object sender, PaletteShowDockBarEventArgsAvalonia e);

    public delegate void PaletteSetSizeEventHandlerAvalonia(object sender, PaletteSetSizeEventArgsAvalonia e);

    public delegate void PaletteSetStateEventHandlerAvalonia(object sender, PaletteSetStateEventArgsAvalonia e);

    /// <summary>
    /// Styles are distinct powers of two from 2 to 1024, with 1 and 256 unused, so they can be
    /// OR-combined: ShowCloseButton | Snappable = 8 + 32 = 40.
    /// </summary>
    public enum PaletteSetStylesAvalonia : int
    {
        NameEditable = 16,
        Notify = 1024,
        ShowAutoHideButton = 2,
        ShowCloseButton = 8,
        ShowPropertiesMenu = 4,
        ShowTabForSingle = 64,
        SingleRowDock = 512,
        Snappable = 32,
        UsePaletteNameAsTitleForSingle = 128,
    }

    public enum PaletteSetTitleBarLocationAvalonia : int
    {
        Left = 0,
        Right = 1,
    }

    public delegate void PaletteSetTitleBarLocationChangeEventHandlerAvalonia(object sender, System.EventArgs e);

    /// <summary>
    /// Pane styles fill the six low bits from 1 to 32, one each, so every mix has a unique value,
    /// for example NoBorders | Stretch = 5.
    /// </summary>
    public enum PaneStylesAvalonia : int
    {
        Command = 16,
        NoBorders = 1,
        Normal = 8,
        PopOut = 2,
        PopUp = 32,
        Stretch = 4,
    }

    public delegate void PressCloseButtonEventHandlerAvalonia(object sender, System.EventArgs e);

    /// <summary>
    /// Each flag is a single bit from 4 to 1024, with 1, 2 and 8 left unused, so flags combine by
    /// bitwise OR.
    /// </summary>
    public enum SaveFileDialogFlagsAvalonia : int
    {
        AllowAnyExtension = 4,
        DefaultIsFolder = 16,
        DoNotTransferRemoteFiles = 64,
        DoNotWarnIfFileExist = 32,
        ForceDefaultFolder = 256,
        NoFtpSites = 512,
        NoShellExtensions = 1024,
        NoUrls = 128,
    }

    /// <summary>
    /// Values are 0, 1 and 4. The numbers 2 and 3 have no name, so casting either to this type
    /// gives an unnamed value.
    /// </summary>
    public enum StateEventIndexAvalonia : int
    {
        Hide = 0,
        Show = 1,
        ThemeChange = 4,
    }

    /// <summary>
    /// Reasons are numbered 0 to 6 in order, and FailedToCreate is 0, which is the default value of
    /// an unset field of this type.
    /// </summary>
    public enum TrayItemBubbleWindowCloseReasonAvalonia : int
    {
        FailedToCreate = 0,
        NoIcons = 1,
        NoNotifications = 2,
        ClosedByUser = 3,
        TimedOut = 4,
        HyperlinkClicked = 5,
        DocumentDeactivated = 6,
    }
}
