/*
 * P/Invoke declarations for user32, gdi32 and dwmapi: caret blink time, hiding and destroying
 * carets, system metrics, GDI object deletion, and DWM frame extension and composition checks.
 */
using System;
using System.Runtime.InteropServices;

namespace Renlelia;

internal static class NativeMethods
{
	[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	internal static extern int GetCaretBlinkTime();

	[DllImport("dwmapi.dll")]
	public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, int[] pMarInset);

	/// <summary>
	/// PreserveSig = false makes the runtime throw on a failing HRESULT and hand back the out value
	/// as the bool result.
	/// </summary>
	[DllImport("dwmapi.dll", PreserveSig = false)]
	public static extern Boolean DwmIsCompositionEnabled();

	[DllImport("gdi32.dll")]
	public static extern bool DeleteObject(IntPtr hObject);

	[DllImport("user32.dll")]
	public static extern int GetSystemMetrics(int nIndex);

	[DllImport("user32.dll")]
	public static extern bool HideCaret(IntPtr hWnd);

	[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	public static extern bool DestroyCaret();
}
