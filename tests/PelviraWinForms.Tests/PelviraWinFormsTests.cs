/*
 * Exercises the WinForms controls as a host program's dialogs would use them. It covers the rich
 * text editor's RTF writing and reading, undo and justified layout, the property-change history,
 * and form bounds kept in the registry. It also covers the database filter control, the ruler and
 * the notebook. Modal dialogs are answered by Answer, which polls the open forms from a timer
 * while the dialog's own loop runs. The filter tests share one engine object and build each
 * control through NewDbFilter in a fixed order of calls. The last test starts a separate host
 * process and checks that it loads the library and quits cleanly.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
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
                // CreateControl creates the control and its handle without showing it. Every
                // editor test does this before touching the text.
                edit.CreateControl();
                edit.Text = " world";
                // With the caret at the start, Bold applies to what is typed next. "hello"
                // therefore comes out bold, while " world" keeps its plain format.
                edit.Caret.Position = 0;
                edit.SetEffect(RichEdit.Effects.Bold);
                edit.Caret.Insert("hello");
                string rtf = edit.Rtf;
                // The pattern expects a \b control word before "hello" and another control word
                // between "hello" and "world", where the bold ends.
                Assert.Matches(@"\\b[^ ]* hello\\[^ ]* +world", rtf);

                using (var copy = new RichEdit())
                {
                    // A second editor reads the RTF, so both the text and the bold run must
                    // survive a full round trip.
                    copy.Rtf = rtf;
                    Assert.Equal("hello world", copy.Text.TrimEnd('\n'));
                    Assert.Matches(@"\\b[^ ]* hello\\[^ ]* +world", copy.Rtf);
                }
            }
        }

        [Fact]
        public void RichEditKeepsBackslashesAndBracesOfPlainText()
        {
            using (var edit = new RichEdit())
            {
                edit.CreateControl();
                // Backslash and braces are RTF's own special characters. They must be escaped when
                // written for the text to come back unchanged.
                edit.Text = @"C:\temp {1}";
                Assert.Equal(@"C:\temp {1}", edit.Text.TrimEnd('\n'));
                // The value of an embedded block is RTF: its control words are not shown as text.
                edit.Rtf = @"{\rtf1\pard x {\mcembed{\*\mctype 0}{\*\mcid 1}{\mcval \b 12}} y\par}";
                Assert.Equal("x 12 y", edit.Text.TrimEnd('\n'));
            }
        }

        [Fact]
        public void RichEditReadsTheColourAndFontTablesOfOtherWriters()
        {
            using (var edit = new RichEdit())
            {
                edit.CreateControl();
                // A font without a name; a colour with a tint, as Word writes its theme colours.
                edit.Rtf = @"{\rtf1{\fonttbl{\f0}}{\colortbl;\ctint255\red255\green0\blue0;\red0\green0\blue255;}\pard\cf1 red \cf2 blue\par}";
                // Entry 0 of the colour table is empty, so \cf1 is red and \cf2 is blue; the tint
                // does not change the red. Whitespace-only runs are filtered out so that just the
                // two words are compared.
                Assert.Equal(new[] { Color.Red.ToArgb(), Color.Blue.ToArgb() }, edit.Document.Elements.OfType<RichEdit.PrintText>()
                    .Where(t => t.Text.Trim().Length > 0).Select(t => t.TextProperties.Brush.Color.ToArgb()));
            }
        }

        [Fact]
        public void RichEditUndoesBracketsAcrossParagraphsWithoutLosingText()
        {
            using (var edit = new RichEdit())
            {
                edit.CreateControl();
                edit.Text = "ab\ncd";
                // The selection crosses the paragraph break: no brackets are put in, and undo takes nothing away.
                edit.Caret.Position = 2;
                // Offset 2 is just after "ab". The three selected characters are the paragraph
                // break and "cd".
                edit.Caret.SelectionStart = 2;
                edit.Caret.SelectionLength = 3;
                edit.InsertBigBrackets();
                Assert.True(edit.History.Undo());
                Assert.Equal("ab\ncd", edit.Text.TrimEnd('\n'));
            }
        }

        [Fact]
        public void RichEditSpacesWrappedJustifiedLinesAsLeftAlignedOnes()
        {
            using (var edit = new RichEdit())
            {
                edit.CreateControl();
                // Lays out the same paragraph with the given alignment, wrapped at 80 units. It
                // returns the distinct tops of the non-blank text runs, one per laid-out line.
                Func<string, float[]> lineTops = align =>
                {
                    edit.Rtf = @"{\rtf1\pard" + align + @" one two three four five six seven eight nine ten\par}";
                    edit.Document.WordWrap = RichEdit.WordWrapMode.ByDocument;
                    edit.Document.WordWrapWidth = 80;
                    // Refresh makes the control lay the paragraph out again before the positions
                    // are read.
                    edit.Refresh();
                    return edit.Document.Elements.OfType<RichEdit.PrintText>().Where(t => t.Text.Trim().Length > 0)
                        .Select(t => t.Location.Y).Distinct().ToArray();
                };
                float[] left = lineTops(@"\ql");
                // More than two lines proves the paragraph really wrapped, so the comparison at
                // 443 covers more than a single line.
                Assert.True(left.Length > 2);
                Assert.Equal(left, lineTops(@"\qj"));
            }
        }

        [Fact]
        public void OperationHistoryUndoesAndRedoesPropertyChanges()
        {
            var history = new OperationHistory();
            var label = new Label { Text = "a" };
            // The member is named by a string, and each call both sets the value and records the
            // old one.
            history.ChangeValue(label, "Text", "b");
            history.ChangeValue(label, "Text", "c");
            Assert.True(history.Undo());
            Assert.Equal("b", label.Text);
            Assert.True(history.Undo());
            Assert.Equal("a", label.Text);
            // After two changes and two undos nothing is left to undo.
            Assert.False(history.Undo());
            Assert.True(history.Redo());
            Assert.Equal("b", label.Text);
            // A new change after an undo drops the redo entry, so Redo fails.
            history.ChangeValue(label, "Text", "d");
            Assert.False(history.Redo());
        }

        [Fact]
        public void OperationHistoryRefusesUnknownMember()
        {
            var history = new OperationHistory();
            // An unknown member name throws, and nothing is recorded.
            Assert.Throws<ArgumentException>(() => history.ChangeValue(new Label(), "NoSuchMember", 1));
            Assert.False(history.Undo());
        }

        [Fact]
        public void RealModifyKeepsFormBoundsBetweenShowings()
        {
            // A fresh key per run keeps runs apart, and the finally block removes it even if an
            // assertion fails.
            string key = @"Software\PelviraWinForms.Tests\" + Guid.NewGuid().ToString("N");
            try
            {
                using (var form = new Form { StartPosition = FormStartPosition.Manual, FormBorderStyle = FormBorderStyle.Sizable })
                {
                    // The second RealModify on the same key brings back the bounds the first form
                    // had when it closed.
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

        /// <summary>
        /// The full description defines technics index 1 with one filter property, "load".
        /// </summary>
        const string DbFull = "<root><technics index=\"1\" name=\"Cranes\" image=\"0\"><sub_filter_props><prop name=\"load\" alias=\"Load\"/></sub_filter_props></technics></root>";
        /// <summary>
        /// Elements marked chk="1" are listed. Their load values are 5, 8 and 5, which give the
        /// distinct values 5 and 8. "Off" has chk="0" and is left out.
        /// </summary>
        const string DbCache = "<root><technics index=\"1\"><group index=\"0\" exquery=\"\">"
            + "<folder Name=\"Tower\"><element chk=\"1\" Name=\"KB-100\"><prop name=\"load\">5</prop></element><element chk=\"1\" Name=\"KB-200\"><prop name=\"load\">8</prop></element></folder>"
            + "<folder Name=\"Mobile\"><element chk=\"1\" Name=\"M-1\"><prop name=\"load\">5</prop></element><element chk=\"0\" Name=\"Off\"/></folder>"
            + "</group></technics></root>";

        // The engine's side of the control, which the engine makes around its native object.
        static readonly Pelvira.DataServices.McNetDBElementFilterCtrl s_engine = (Pelvira.DataServices.McNetDBElementFilterCtrl)
            System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Pelvira.DataServices.McNetDBElementFilterCtrl));

        /// <summary>
        /// Builds a filter control. The calls go in this order: engine, full description, filter
        /// properties, optional element cache, control setup, then a final data update. A null
        /// cache leaves the control with no database.
        /// </summary>
        static DBFilterCtl NewDbFilter(string cache, string full = DbFull)
        {
            var ctl = new DBFilterCtl();
            ctl.CreateControl();
            ctl.Init(s_engine);
            ctl.InitXML(full);
            ctl.SetFilterProperties(new Pelvira.DataServices.McXmlPropertySrc());
            if (cache != null)
            {
                var doc = new System.Xml.XmlDocument();
                doc.LoadXml(cache);
                ctl.SetContentXML(doc);
            }
            // A preset node makes the control search the element database (the cache).
            ctl.InitControl(Pelvira.Projects.McProjectManager.GetTempNode("temp").Create("preset"), true, 1, false);
            ctl.UpdateAllData();
            return ctl;
        }

        /// <summary>
        /// Searches the child controls recursively for the list view and sorts its texts, so the
        /// comparisons do not depend on list order.
        /// </summary>
        static string[] Names(Control ctl, string listViewName) =>
            ((ListView)ctl.Controls.Find(listViewName, true)[0]).Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t).ToArray();

        [Fact]
        public void DbFilterListsCheckedElementsAndFiltersByValue()
        {
            using (DBFilterCtl ctl = NewDbFilter(DbCache))
            {
                Assert.Equal(new[] { "KB-100", "KB-200", "M-1" }, Names(ctl, "listView1"));
                Assert.Equal(new[] { "5", "8" }, Names(ctl, "listView2"));
                var values = (ListView)ctl.Controls.Find("listView2", true)[0];
                // Checking the value 5 narrows the element list to the elements whose load is 5.
                values.Items.Cast<ListViewItem>().First(i => i.Text == "5").Checked = true;
                Assert.Equal(new[] { "KB-100", "M-1" }, Names(ctl, "listView1"));
                Assert.Single(ctl.GetSelectedAsPNodes());
            }
        }

        [Fact]
        public void DbFilterWithoutDatabaseListsNothing()
        {
            using (DBFilterCtl ctl = NewDbFilter(null))
            {
                Assert.Empty(Names(ctl, "listView1"));
                // With no database the selection comes back as null, not as an empty result.
                Assert.Null(ctl.GetSelectedAsPNodes());
            }
        }

        [Fact]
        public void DbFilterGraysTheValuesNoListedElementHas()
        {
            const string full = "<root><technics index=\"1\" name=\"Cranes\" image=\"0\"><sub_filter_props><prop name=\"load\" alias=\"Load\"/><prop name=\"jib\" alias=\"Jib\"/></sub_filter_props></technics></root>";
            const string cache = "<root><technics index=\"1\"><group index=\"0\" exquery=\"\"><folder Name=\"Tower\">"
                + "<element chk=\"1\" Name=\"KB-100\"><prop name=\"load\">5</prop><prop name=\"jib\">30</prop></element>"
                + "<element chk=\"1\" Name=\"KB-200\"><prop name=\"load\">8</prop><prop name=\"jib\">40</prop></element></folder></group></technics></root>";
            using (DBFilterCtl ctl = NewDbFilter(cache, full))
            {
                var values = (ListView)ctl.Controls.Find("listView2", true)[0];
                values.Items.Cast<ListViewItem>().First(i => i.Text == "5").Checked = true;
                Assert.Equal(new[] { "KB-100" }, Names(ctl, "listView1"));
                // KB-100's jib stays black, KB-200's turns gray.
                Assert.Equal(new[] { "30" }, values.Items.Cast<ListViewItem>().Where(i => i.Name == "jib" && i.ForeColor == Color.Black).Select(i => i.Text));
            }
        }

        /// <summary>Runs show, which opens a modal dialog of type T, and answers the dialog as the user does.</summary>
        static void Answer<T>(Action<T> answer, Action show) where T : Form
        {
            // The timer ticks inside the modal dialog's message loop, because show does not return
            // while the dialog is open. Polling every 50 ms finds the dialog once it is open.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                    if (dialog == null) return;
                    // The timer stops before answer runs, so each dialog is answered only once.
                    timer.Stop();
                    answer(dialog);
                };
                timer.Start();
                show();
            }
        }

        [Fact]
        public void RichEditEmbedsTheHyperlinkOfItsDialog()
        {
            // The initializer registers the hyperlink form as the editor's edit dialog, which the
            // next line checks.
            new Mapiforms.Initializer().Initialize();
            Assert.Equal(typeof(Pelvira.WinForms.Forms.HyperlinkForm), Pelvira.Text.Rtf.RtfEmbeddedHyperlinkExtensions.HyperlinkEditDialogType);
            using (var edit = new RichEdit())
            {
                edit.CreateControl();
                edit.Caret.Insert("see ");
                // The user gives the address, leaves the text empty and presses OK.
                Answer<Pelvira.WinForms.Forms.HyperlinkForm>(dialog =>
                {
                    dialog.LinkAddress = "https://example.org/a";
                    dialog.LinkValue = "";
                    // Setting DialogResult on a modal form closes it, so EmbedHyperlink returns.
                    dialog.DialogResult = DialogResult.OK;
                }, edit.EmbedHyperlink);
                // The link's text falls back to its address.
                Assert.Contains(@"{\*\mchlink https://example.org/a}{\mcval https://example.org/a", edit.Rtf);
            }
        }

        [Fact]
        public void RulerSnapsDraggedIndentAndRejectsPositionsOutsideTheText()
        {
            using (var ruler = new Ruler { Width = 600, Height = 30 })
            {
                ruler.CreateControl();
                ruler.InitGraphicElements(ruler.Width);
                // The first-line position is given relative to the line indent: 10 + 20 = 30.
                ruler.InitThumbPositions(10, 20, 400, 0);
                Assert.Equal(new[] { 30f, 20f, 400f }, new[] { ruler.FirstLineIndentPosition, ruler.LineIndentPosition, ruler.TextWidthPosition });

                int moved = 0;
                ruler.FirstLineIndentPosChanged += (s, e) => moved++;
                // The press is made at x 30, the first-line marker, on the top edge of the ruler's
                // area. The handlers are called directly with the drag's mouse positions.
                int top = (int)ruler.rect.Y;
                ruler.Ruler_MouseDown(ruler, new MouseEventArgs(MouseButtons.Left, 1, 30, top, 0));
                ruler.Ruler_MouseMove(ruler, new MouseEventArgs(MouseButtons.Left, 1, 100, top, 0));
                ruler.Ruler_MouseUp(ruler, new MouseEventArgs(MouseButtons.Left, 1, 100, top, 0));
                Assert.Equal(1, moved);
                // The dragged position 100 is rounded down to a multiple of MinRulerStepInInches
                // and then shifted by SemiOffset. The whole drag raises one change event.
                Assert.Equal(100 - 100 % ruler.MinRulerStepInInches + ruler.SemiOffset, ruler.FirstLineIndentPosition, 3);

                // A first line left of the ruler's start puts every marker back to its default place.
                ruler.InitThumbPositions(-25, 20, 400, 0);
                // -25 + 20 = -5 lies left of the ruler's start, so both indents go back to
                // SemiOffset.
                Assert.Equal(ruler.SemiOffset, ruler.LineIndentPosition);
                Assert.Equal(ruler.SemiOffset, ruler.FirstLineIndentPosition);
            }
        }

        [Fact]
        public void NotebookAddsSectionsPagesAndTablesAndPassesTheRecord()
        {
            using (var form = new Form())
            {
                var notebook = new NotebookControl { Dock = DockStyle.Fill };
                form.Controls.Add(notebook);
                form.Show();
                notebook.NoteBookToolBar.AddSectionButton.PerformClick();
                notebook.NoteBookToolBar.AddPageButton.PerformClick();
                // The new section is the first child of the root node, and the new page sits under
                // it.
                System.Windows.Forms.TreeNode section = notebook.NotebookTree.Nodes[0].Nodes[0];
                Assert.Single(section.Nodes);
                Assert.Single(notebook.Pages);

                notebook.NoteBookToolBar.EditPageButton.PerformClick();
                notebook.richEditArea.Text = "Bolt M12";
                // All eight characters are selected, and the record passed on is "Bolt M12".
                notebook.richEditArea.Caret.Position = 8;
                notebook.richEditArea.Caret.SelectionStart = 0;
                notebook.richEditArea.Caret.SelectionLength = 8;
                Assert.Equal("Bolt M12", notebook.GetRecordToPass(Pelvira.DataServices.NotebookReturnType.TextWithoutNumbers));

                // A table of 2 rows and 3 columns named in its dialog.
                Answer<CreateNewTableForm>(dialog =>
                {
                    dialog.Controls.Find("NewTableNameTextBox", true)[0].Text = "Sizes";
                    dialog.Controls.Find("RowCountTextBox", true)[0].Text = "2";
                    dialog.Controls.Find("ColumnCountTextBox", true)[0].Text = "3";
                    dialog.OkButton.PerformClick();
                }, notebook.NoteBookToolBar.InsertTableButton.PerformClick);
                Assert.Equal("Sizes", notebook.GetNotebookTables().Single().TableName);
                // The table adds a second node under the section, next to the page.
                Assert.Equal(2, section.Nodes.Count);
            }
        }

        [Fact]
        public void HostLoadsTheLibrary()
        {
            // The output directory's name is the build configuration. The repository root lies
            // four levels above it.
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
                // QUIT and closing standard input tell the host to end once it has loaded the
                // library.
                p.StandardInput.Write("QUIT\n");
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
                // A clean run exits with code 0 and prints no exception text on either stream
                // within the 60-second limit.
                Assert.DoesNotContain("Exception", output);
            }
        }
    }
}
