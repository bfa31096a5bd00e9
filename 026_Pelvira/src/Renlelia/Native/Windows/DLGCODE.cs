using System;

namespace Renlelia.Native.Windows;

/// <summary>
/// Win32 WM_GETDLGCODE result flags. Combine them to tell the dialog manager which keys the control
/// handles itself.
/// </summary>
[Flags]
public enum DLGCODE : uint
{
	/// <summary>
	/// Zero means the control requests no special keys.
	/// </summary>
	None = 0x0000,

	//Returns all arrow keys.
	DLGC_WANTARROWS = 0x0001,

	// Returns TAB key.
	DLGC_WANTTAB = 0x0002,

	// Returns all keyboard input.
	DLGC_WANTALLKEYS = 0x0004,

	// Results in an EM_SETSEL message being sent when the control receives the focus. Applies to multiline controls only; no values are retrieved from a dialog box template.
	DLGC_HASSETSEL = 0x0008,

	// Returns all character messages.
	DLGC_WANTCHARS = 0x0080
}
