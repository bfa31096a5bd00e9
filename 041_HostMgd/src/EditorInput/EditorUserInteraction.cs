using HostMgd.ApplicationServices;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Provides simple way for user to interactively select objects in the drawing window and to get user input.
  /// </summary>
  /// <remarks>
  /// While the interaction is active, the other forms of the associated document are hidden
  /// and the main window may be disabled; <see cref="End"/> shows the forms again
  /// and restores the enabled state of the main window.
  /// </remarks>

  public sealed class EditorUserInteraction : IDisposable
  {
    private unsafe HWND__* m_mainWnd;        // Main window
    private ArrayList m_mdForms;
    private int m_mainWndEnabled;      // Used to cache the enabled state of the main window

    /// <summary>
    /// The console host has no main window to disable and hides no forms, so End finds nothing to
    /// show again.
    /// </summary>
    internal unsafe EditorUserInteraction(Editor editor, System.Windows.Forms.Control? modalForm)
    {
      m_mdForms = new ArrayList();
      m_mainWndEnabled = 1;
    }

    /// <summary>
    /// Ends editor user interaction.
    /// </summary>

    public unsafe void End()
    {
      // With no hidden forms recorded, End does nothing at all, including leaving the main
      // window's enabled state unchanged.
      if (0 != m_mdForms.Count)
      {
        bool firstWnd = true;
        foreach (IntPtr wndPtr in m_mdForms)
        {
          // Each entry is the raw handle of a form that was hidden, stored as an IntPtr.
          HWND__* wnd = (HWND__*)wndPtr.ToPointer();
          // Command 5 is the Win32 show command that activates the window and shows it at its
          // current size and position.
          _ = NativeMethods.ShowWindow(wnd, 5);
          // Only the first form gets focus; giving each one focus in turn would leave focus on the
          // last.
          if (firstWnd)
          {
            _ = NativeMethods.SetFocus(wnd);
            firstWnd = false;
          }
        }

        // Restores the enabled state cached when the interaction began, after the forms are shown
        // again.
        _ = NativeMethods.EnableWindow(m_mainWnd, m_mainWndEnabled);
        // Removes all items from collection
        m_mdForms.Clear();
        // Keeps this object alive until the native calls above are done, since they use handles
        // stored in its fields.
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Disposes of all resources (managed and unmanaged) used by this object.
    /// </summary>

    protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
      // Dispose(bool) does nothing, so disposing does not call End; call End to show the forms
      // again.
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
