/*
 * Builds a context menu for text boxes and combo boxes with Cut, Copy, Paste and Select all. Each
 * click handler finds the target through the strip's SourceControl and recognises it only by its
 * exact type name from the two arrays. It then edits Text and SelectionStart directly rather than
 * calling the control's own clipboard methods. The Opening handler recomputes which items are
 * enabled each time the menu appears, using the control's Enabled state, its read-only state,
 * whether text is selected and whether the clipboard holds text.
 */
namespace lanneren.AttributesPropertySheet
{
    using System.Windows.Forms;
    using System.Linq;

    public class ContextMenuStripHelper
    {
        /// <summary>
        /// Matching uses GetType().Name, so a subclass with a different name matches neither array
        /// and every handler leaves it untouched.
        /// </summary>
        private static readonly string[] _textBoxNames = new string[] { "TextBox", "ToolStripTextBoxControl" };
        private static readonly string[] _comboBoxNames = new string[] { "ComboBox", "DataGridViewComboBoxEditingControl" };

        public static ContextMenuStrip GetContextMenuStrip()
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            #region Cut
            ToolStripMenuItem toolCut = new ToolStripMenuItem("Вырезать");
            toolCut.Click += (ss, ee) =>
            {
                ContextMenuStrip s = (ss as ToolStripMenuItem).Owner as ContextMenuStrip;
                string content = string.Empty;
                Control control = s.SourceControl;
                string clName = control.GetType().Name;
                if (_comboBoxNames.Contains(clName))
                {
                    ComboBox comboBox = control as ComboBox;
                    content = comboBox.SelectedText;
                    string text = comboBox.Text;
                    int index = comboBox.SelectionStart;
                    // Removes the selection in place and puts the caret where it began. For
                    // example, with text "abcdef", start 2 and selection "cd", the result is
                    // "abef" with the caret at 2.
                    text = text.Remove(index, content.Length);
                    comboBox.Text = text;
                    comboBox.SelectionStart = index;
                }
                else if (_textBoxNames.Contains(clName))
                {
                    TextBox textBox = control as TextBox;
                    content = textBox.SelectedText;
                    string text = textBox.Text;
                    int index = textBox.SelectionStart;
                    text = text.Remove(index, content.Length);
                    textBox.Text = text;
                    textBox.SelectionStart = index;
                }
                // The clipboard is cleared even when nothing was cut, so cutting with no selection
                // leaves the clipboard empty.
                Clipboard.Clear();
                if (!string.IsNullOrEmpty(content))
                {
                    Clipboard.SetText(content);
                }
            };
            #endregion
            #region Copy
            ToolStripMenuItem toolCopy = new ToolStripMenuItem("Копировать");
            toolCopy.Click += (ss, ee) =>
            {
                ContextMenuStrip s = (ss as ToolStripMenuItem).Owner as ContextMenuStrip;
                string content = string.Empty;
                Control control = s.SourceControl;
                string clName = control.GetType().Name;
                if (_comboBoxNames.Contains(clName))
                {
                    content = (control as ComboBox).SelectedText;
                }
                else if (_textBoxNames.Contains(clName))
                {
                    content = (control as TextBox).SelectedText;
                }
                // As with Cut, a control with no selection, or of an unmatched type, still clears
                // the clipboard.
                Clipboard.Clear();
                if (!string.IsNullOrEmpty(content))
                {
                    Clipboard.SetText(content);
                }
            };
            #endregion
            #region Paste
            ToolStripMenuItem toolPaste = new ToolStripMenuItem("Вставить");
            toolPaste.Click += (ss, ee) =>
            {
                // Paste exits before touching the control when the clipboard has no text or only
                // empty text.
                if (!Clipboard.ContainsText()) return;
                string content = Clipboard.GetText();
                if (string.IsNullOrEmpty(content)) return;
                ContextMenuStrip s = (ss as ToolStripMenuItem).Owner as ContextMenuStrip;
                Control control = s.SourceControl;
                string clName = control.GetType().Name;
                if (_comboBoxNames.Contains(clName))
                {
                    ComboBox comboBox = control as ComboBox;
                    string text = comboBox.Text;
                    string selectedText = comboBox.SelectedText;
                    if (string.IsNullOrEmpty(selectedText))
                    {
                        int start = comboBox.SelectionStart;
                        int end = start + content.Length;
                        // With no selection, the text is inserted at the caret and the caret moves
                        // past it. For example, "abc" with the caret at 1 and clipboard "XY"
                        // becomes "aXYbc" with the caret at 3.
                        text = text.Insert(start, content);
                        comboBox.Text = text;
                        comboBox.SelectionStart = end;
                    }
                    else
                    {
                        int start = comboBox.SelectionStart;
                        // The selected text is replaced by the clipboard text. For example, "abc"
                        // with "b" selected at 1 and clipboard "XY" becomes "aXYc" with the caret
                        // at 3.
                        text = text.Remove(start, selectedText.Length).Insert(start, content);
                        comboBox.Text = text;
                        comboBox.SelectionStart = start + content.Length;
                    }
                }
                else if (_textBoxNames.Contains(clName))
                {
                    TextBox textBox = control as TextBox;
                    string text = textBox.Text;
                    string selectedText = textBox.SelectedText;
                    if (string.IsNullOrEmpty(selectedText))
                    {
                        int start = textBox.SelectionStart;
                        int end = start + content.Length;
                        text = text.Insert(start, content);
                        textBox.Text = text;
                        textBox.SelectionStart = end;
                    }
                    else
                    {
                        int start = textBox.SelectionStart;
                        text = text.Remove(start, selectedText.Length).Insert(start, content);
                        textBox.Text = text;
                        textBox.SelectionStart = start + content.Length;
                    }
                }
            };
            #endregion
            #region SelectAll
            ToolStripMenuItem toolSelectAll = new ToolStripMenuItem("Выделить все");
            toolSelectAll.Click += (ss, ee) =>
            {
                ContextMenuStrip s = (ss as ToolStripMenuItem).Owner as ContextMenuStrip;
                Control control = s.SourceControl;
                string clName = control.GetType().Name;
                if (_comboBoxNames.Contains(clName))
                {
                    (control as ComboBox).SelectAll();
                }
                else if (_textBoxNames.Contains(clName))
                {
                    (control as TextBox).SelectAll();
                }
            };
            #endregion
            // The order here fixes the indexes used in Opening: 0 is the first item, 1 and 5 are
            // separators, and 2, 3, 4 and 6 are Cut, Copy, Paste and Select all. Reordering this
            // array means updating those indexes.
            strip.Items.AddRange(new ToolStripItem[] { new ToolStripMenuItem("Отмена"), new ToolStripSeparator(), toolCut, toolCopy, toolPaste, new ToolStripSeparator(), toolSelectAll });
            strip.Opening += (ss, ee) => 
            {
                ContextMenuStrip cms = ss as ContextMenuStrip;
                Control control = cms.SourceControl;
                string clName = control.GetType().Name;
                bool hasSelected = false;
                bool readOnly = false;
                if (_comboBoxNames.Contains(clName))
                {
                    ComboBox comboBox = control as ComboBox;
                    hasSelected = !string.IsNullOrEmpty(comboBox.SelectedText);
                    // A DropDownList combo box cannot take typed text, so it is treated as
                    // read-only, which disables Cut and Paste.
                    readOnly = comboBox.DropDownStyle == ComboBoxStyle.DropDownList;
                }
                else if (_textBoxNames.Contains(clName))
                {
                    TextBox textBox = control as TextBox;
                    hasSelected = !string.IsNullOrEmpty(textBox.SelectedText);
                    readOnly = textBox.ReadOnly;
                }
                bool enabled = control.Enabled;
                cms.Items[2].Enabled = enabled && !readOnly && hasSelected; // Cut
                cms.Items[3].Enabled = enabled && hasSelected; // Copy
                // Paste depends on the clipboard at the moment the menu opens, not on any
                // selection.
                cms.Items[4].Enabled = enabled && !readOnly && Clipboard.ContainsText(); // Paste
                cms.Items[6].Enabled = enabled; // Select all
            };
            return strip;
        }
    }
}
