/*
 * Declares the Win32 constants and marshalled structs for header-control, tree-view and
 * text-metric calls. The values mirror the native headers. Each struct's field order and CharSet
 * must match the native layout, because Sequential marshalling copies the fields in declaration
 * order.
 */
using System.Runtime.InteropServices;

namespace McConnection.Windows
{
    // The Win32 messages, flags and structs (commctrl.h, winuser.h, wingdi.h) that the header of
    // ListViewFiltered, McTreeViewEx and ConnectorsTableForm pass to user32/gdi32.
    public static class W32
    {
        public const int WM_KEYDOWN = 0x0100, WM_LBUTTONDOWN = 0x0201, WM_RBUTTONDOWN = 0x0204;
        public const uint TVIF_STATE = 0x8, TVIS_SELECTED = 0x2;
    }

    public enum W32_WM { WM_MOUSEMOVE = 0x0200, WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202, WM_MOUSELEAVE = 0x02A3 }
    public enum W32_GWL { GWL_STYLE = -16 }
    public enum W32_HDS { HDS_FILTERBAR = 0x0100 }
    public enum W32_HDTFT { HDFT_ISSTRING = 0 }
    /// <summary>
    /// TVM_FIRST (0x1100) plus 63 gives 0x113F.
    /// </summary>
    public enum W32_TVM { TVM_SETITEMW = 0x1100 + 63 }

    public enum W32_HDM
    {
        /// <summary>
        /// Message ids are offsets from HDM_FIRST: HDM_GETITEM is 0x1203 and HDM_GETITEMW is
        /// 0x120B.
        /// </summary>
        HDM_FIRST = 0x1200, HDM_GETITEM = HDM_FIRST + 3, HDM_SETITEM = HDM_FIRST + 4, HDM_GETITEMRECT = HDM_FIRST + 7,
        HDM_GETITEMW = HDM_FIRST + 11, HDM_SETITEMW = HDM_FIRST + 12, HDM_SETFILTERCHANGETIMEOUT = HDM_FIRST + 22, HDM_CLEARFILTER = HDM_FIRST + 24
    }

    [System.Flags]
    public enum W32_HDI : uint { HDI_WIDTH = 0x1, HDI_TEXT = 0x2, HDI_FORMAT = 0x4, HDI_LPARAM = 0x8, HDI_FILTER = 0x100 }

    /// <summary>HDF_NOJUSTIFY and HDF_NOSORT are masks that clear the justify and the sort bits.</summary>
    [System.Flags]
    public enum W32_HDF
    {
        /// <summary>
        /// HDF_NOJUSTIFY masks off the two justify bits before a new one is set: 0x402 &amp; ~3
        /// gives 0x400, and then | HDF_RIGHT gives 0x401.
        /// </summary>
        HDF_LEFT = 0, HDF_RIGHT = 1, HDF_CENTER = 2, HDF_NOJUSTIFY = ~3,
        /// <summary>
        /// HDF_NOSORT is ~0x600, which clears both sort-arrow bits at once.
        /// </summary>
        HDF_SORTDOWN = 0x200, HDF_SORTUP = 0x400, HDF_SORTED = HDF_SORTDOWN | HDF_SORTUP, HDF_NOSORT = ~HDF_SORTED
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct HDITEM
    {
        public W32_HDI mask;
        public int cxy;
        public string pszText;
        public IntPtr hbm;
        public int cchTextMax;
        public W32_HDF fmt;
        public IntPtr lParam;
        public int iImage;
        public int iOrder;
        /// <summary>
        /// type and pvFilter are used when mask includes HDI_FILTER; with HDFT_ISSTRING, pvFilter
        /// points to an HDTEXTFILTER.
        /// </summary>
        public uint type;
        public IntPtr pvFilter;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct HDTEXTFILTER
    {
        public string pszText;
        public int cchTextMax;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TVITEM
    {
        public uint mask;
        public IntPtr hItem;
        public uint state;
        public uint stateMask;
        public IntPtr pszText;
        public int cchTextMax;
        public int iImage;
        public int iSelectedImage;
        public int cChildren;
        public IntPtr lParam;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT { public int left, top, right, bottom; }

    [StructLayout(LayoutKind.Sequential)]
    public struct POINT { public int x, y; }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TextMetric
    {
        public int tmHeight, tmAscent, tmDescent, tmInternalLeading, tmExternalLeading, tmAveCharWidth, tmMaxCharWidth, tmWeight, tmOverhang, tmDigitizedAspectX, tmDigitizedAspectY;
        /// <summary>
        /// CharSet.Unicode marshals these fields as 2-byte characters, matching the wide
        /// TEXTMETRIC.
        /// </summary>
        public char tmFirstChar, tmLastChar, tmDefaultChar, tmBreakChar;
        public byte tmItalic, tmUnderlined, tmStruckOut, tmPitchAndFamily, tmCharSet;
    }
}
