// Stands in for TextBox.PlaceholderText of WinForms on .NET Core 3+, absent on net48: the text is kept per
// box and, on Windows, shown as the edit control's cue banner (EM_SETCUEBANNER).
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace System.Windows.Forms
{
    public static class TextBoxPlaceholder
    {
        private static readonly ConditionalWeakTable<TextBox, string> _texts = new ConditionalWeakTable<TextBox, string>();

        public static string GetPlaceholderText(this TextBox textBox) => _texts.TryGetValue(textBox, out var text) ? text : string.Empty;

        public static void SetPlaceholderText(this TextBox textBox, string text)
        {
            _texts.Remove(textBox);
            _texts.Add(textBox, text ?? string.Empty);
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;
            if (textBox.IsHandleCreated) SendMessage(textBox.Handle, 0x1501, (IntPtr)1, text ?? string.Empty);
            else textBox.HandleCreated += (s, e) => SendMessage(textBox.Handle, 0x1501, (IntPtr)1, textBox.GetPlaceholderText());
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
    }
}
