/*
 * Wraps the WinForms MessageBox in question, error, info and warning helpers. Each comes in two
 * forms: one owned by a native window handle and one with no owner.
 */
using System.Windows.Forms;

namespace lanneren.Drive
{
  public static class InteractionHelper
  {
    /// <summary>
    /// The handle is wrapped in WindowWrapper and passed as the dialog's owner window. The defaults
    /// give Yes/No/Cancel buttons with the third button, Cancel, focused.
    /// </summary>
    public static DialogResult AskQuestion(nint hwnd, string text, string caption,
            MessageBoxButtons buttons = MessageBoxButtons.YesNoCancel, MessageBoxIcon icon = MessageBoxIcon.Exclamation,
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button3)
            => MessageBox.Show(new WindowWrapper(hwnd), text, caption, buttons, icon, defaultButton);

    public static DialogResult AskQuestion(string text, string caption,
      MessageBoxButtons buttons = MessageBoxButtons.YesNoCancel, MessageBoxIcon icon = MessageBoxIcon.Exclamation, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button3)
      => MessageBox.Show(text, caption, buttons, icon, defaultButton);

    /// <summary>
    /// Error dialogs fall back to a default caption, while info and exclamation dialogs require the
    /// caller to supply one.
    /// </summary>
    public static void ShowError(nint hwnd, string text, string caption = "Ошибка") => MessageBox.Show(new WindowWrapper(hwnd), text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
    public static void ShowError(string text, string caption = "Ошибка") => MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
    public static void ShowInfo(nint hwnd, string text, string caption) => MessageBox.Show(new WindowWrapper(hwnd), text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
    public static void ShowInfo(string text, string caption) => MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
    public static void ShowExclamation(nint hwnd, string text, string caption) => MessageBox.Show(new WindowWrapper(hwnd), text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    public static void ShowExclamation(string text, string caption) => MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
  }
}
