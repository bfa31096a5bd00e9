/*
 * Turns a key press into shortcut text such as "Ctrl+Shift+S", with modifiers always in Ctrl,
 * Shift, Alt order. A press of a modifier alone returns empty.
 */
using System.Windows.Input;

namespace VelveNix.Helpers
{
    static class TextBoxHelper
    {
        public static string OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool _isMetaKey = false;
            // With Alt held, WPF reports Key.System and puts the real key in SystemKey.
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);
            if (key == Key.LeftShift || key == Key.RightShift || key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftAlt || key == Key.RightAlt || key == Key.LWin || key == Key.RWin)
                _isMetaKey = true;

            if (_isMetaKey) return string.Empty;

            string sKey = key.ToString();

            System.Text.StringBuilder p_sb = new System.Text.StringBuilder();
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                p_sb.Append("Ctrl+");

            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                p_sb.Append("Shift+");

            if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0)
                p_sb.Append("Alt+");

            // Delete adds no key name, so Ctrl+Delete yields "Ctrl+".
            if (key != Key.Delete)
            {
                // Digit keys are named D0 to D9, so the second character is the digit: D5 gives
                // "5".
                if (key >= Key.D0 && key <= Key.D9)
                    p_sb.Append(sKey.Substring(1, 1));

                else
                    p_sb.Append(sKey.ToUpper());
            }

            return p_sb.ToString();
        }
    }
}
