/*
 * Declares a fixed-size native reactor layout and the theme enums with their change delegate.
 * ThemeElem numbers the themed colour and element slots contiguously. ThemeElemState gives
 * single-bit state values that can be combined. ThemeChangedEventHandler has no parameters, so
 * subscribers receive no sender or data and must query the current theme themselves.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using HostMgd.Native;

namespace HostMgd.Native;

/// <summary>
/// Reserves 32 bytes, though its one declared field covers only 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct CChangePropReactor
{
    private long reserved;
}

/// <summary>
/// Values run without gaps from 0 to 39, giving 40 members, so a value maps directly to a
/// zero-based position.
/// </summary>
public enum ThemeElem
{
    hostGlobalBkColor = 0,
    hostGlobalTextColor = 1,
    hostButton = 2,
    hostButtonBkColor = 3,
    hostButtonTextColor = 4,
    hostEdit = 5,
    hostEditBkColor = 6,
    hostEditTextColor = 7,
    hostComboBox = 8,
    hostComboBoxBkColor = 9,
    hostComboBoxTextColor = 10,
    hostTreeView = 11,
    hostTreeViewBkColor = 12,
    hostTreeViewTextColor = 13,
    hostListView = 14,
    hostListViewBkColor = 15,
    hostListViewTextColor = 16,
    hostStatusBarButton = 17,
    hostStatusBarButtonTextColor = 18,
    hostInspCtrl = 19,
    hostInspCtrlBkColor = 20,
    hostInspCtrlTextColor = 21,
    hostInspEditBkColor = 22,
    hostInspEditTextColor = 23,
    hostPalette = 24,
    hostPaletteBkColor = 25,
    hostPaletteTextColor = 26,
    hostPaletteBorderColor = 27,
    hostTab = 28,
    hostTabBorderColor = 29,
    hostTabBkColor = 30,
    hostActiveTabBkColor = 31,
    hostActiveTabTextColor = 32,
    hostInactiveTabBkColor = 33,
    hostInactiveTabTextColor = 34,
    hostRibbonButtonTextColor = 35,
    hostRibbonButtonHiColor = 36,
    hostRibbonButtonHiBorder = 37,
    esLCD_FldButtonSelectedBackgroundTop = 38,
    esLCD_FldButtonSelectedBorder = 39
}

public delegate void ThemeChangedEventHandler();

/// <summary>
/// StateDontCare = 0 has no bits. The other members are the single bits 1, 2, 4, 8 and 16, so
/// states combine with |.
/// </summary>
public enum ThemeElemState
{
    StateDontCare = 0,
    StateDisabled = 1,
    StateEnabled = 2,
    StateHighlighted = 4,
    esLCD_FldButtonSelectedFocused = 8,
    esLCD_FldButtonSelectedBackgroundPressedShare = 16
}
