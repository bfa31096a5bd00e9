using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Pelvira.WinForms;
using Pelvira.WinForms.Controls;
using Renlelia;
using Xunit;

namespace PelviraWinForms.Tests
{
    // The library's controls as a dialog of another program uses them (WinForms under Xvfb).
    public class PelviraWinFormsTests
    {
        [Fact]
        public void RichEditFormatsTextAndReadsItBackAsRtf()
        {
            using (var edit = new RichEdit())
            {
                edit.CreateControl();
                edit.Text = " world";
                edit.Caret.Position = 0;
                edit.SetEffect(RichEdit.Effects.Bold);
                edit.Caret.Insert("hello");
                string rtf = edit.Rtf;
                Assert.Matches(@"\\b[^ ]* hello\\[^ ]* +world", rtf);

                using (var copy = new RichEdit())
                {
                    copy.Rtf = rtf;
                    Assert.Equal("hello world", copy.Text.TrimEnd('\n'));
                    Assert.Matches(@"\\b[^ ]* hello\\[^ ]* +world", copy.Rtf);
                }
            }
        }

        [Fact]
        public void OperationHistoryUndoesAndRedoesPropertyChanges()
        {
            var history = new OperationHistory();
            var label = new Label { Text = "a" };
            history.ChangeValue(label, "Text", "b");
            history.ChangeValue(label, "Text", "c");
            Assert.True(history.Undo());
            Assert.Equal("b", label.Text);
            Assert.True(history.Undo());
            Assert.Equal("a", label.Text);
            Assert.False(history.Undo());
            Assert.True(history.Redo());
            Assert.Equal("b", label.Text);
            history.ChangeValue(label, "Text", "d");
            Assert.False(history.Redo());
        }

        [Fact]
        public void OperationHistoryRefusesUnknownMember()
        {
            var history = new OperationHistory();
            Assert.Throws<ArgumentException>(() => history.ChangeValue(new Label(), "NoSuchMember", 1));
            Assert.False(history.Undo());
        }

        [Fact]
        public void RealModifyKeepsFormBoundsBetweenShowings()
        {
            string key = @"Software\PelviraWinForms.Tests\" + Guid.NewGuid().ToString("N");
            try
            {
                using (var form = new Form { StartPosition = FormStartPosition.Manual, FormBorderStyle = FormBorderStyle.Sizable })
                {
                    new RealModify(key, form);
                    form.Show();
                    form.Bounds = new Rectangle(40, 50, 420, 330);
                    form.Close();
                }
                using (var form = new Form { StartPosition = FormStartPosition.Manual, FormBorderStyle = FormBorderStyle.Sizable })
                {
                    new RealModify(key, form);
                    form.Show();
                    Assert.Equal(new Size(420, 330), form.Size);
                    Assert.Equal(new Point(40, 50), form.Location);
                    form.Close();
                }
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void HostLoadsTheLibrary()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            string cfg = new DirectoryInfo(bin).Name;
            string root = Path.GetFullPath(Path.Combine(bin, "../../../../"));
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(root, "stubs/Host/bin/" + cfg + "/Host.exe") + "\" \""
                + Path.Combine(root, "021_PelviraWinForms/bin/" + cfg + "/Mapiforms.dll") + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            using (Process p = Process.Start(info))
            {
                p.StandardInput.Write("QUIT\n");
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
                Assert.DoesNotContain("Exception", output);
            }
        }
    }
}
