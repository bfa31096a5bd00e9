/*
 * Drives the multiline-style commands through their dialogs, the way a user would. Each test runs
 * a command with CommandTable.Run inside Dialogs.Play, passing a sequence of form names, each
 * paired with an action that presses buttons, types text or reads controls. A new drawing is
 * opened for each test, so styles written by AddStyle and read back by Style belong to that test
 * alone. File-based tests write their input into a temp directory and point Utils.StdDirs["SHX"]
 * at it. Parallel runs are disabled for the assembly because HostConsole, Dialogs.MessageAnswer
 * and Utils.StdDirs are static state shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using HostMgd.Native;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using Xunit;
using Application = HostMgd.ApplicationServices.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace lanrovo.Tests
{
    /// <summary>The multiline-style dialogs as a user drives them from the MLSTYLE command.</summary>
    public class StyleMLineTests
    {
        static StyleMLineTests()
        {
            // Loads the commands from the assembly that holds StyleMLineCmd, once for the class,
            // before any test calls CommandTable.Run.
            CommandTable.Load(typeof(StyleMLineCmd).Assembly.Location);
        }

        private const string Main = "StyleMLineUI";
        private readonly Database db;

        public StyleMLineTests()
        {
            // Console input is empty and output goes to a fresh in-memory writer for each test.
            HostConsole.In = new StringReader("");
            HostConsole.Out = new StringWriter();
            // xUnit constructs the class once per test, so every test gets its own drawing.
            db = Application.DocumentManager.Add("").Database;
        }

        private void AddStyle(string name)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var dict = (DBDictionary)tr.GetObject(db.MLStyleDictionaryId, OpenMode.ForWrite);
                var style = new MlineStyle { Name = name, Description = "before" };
                dict.SetAt(name, style);
                // The style gets a single element at offset 0.5 that uses the drawing's current
                // linetype.
                style.Elements.Add(new MlineStyleElement(0.5, Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 256), db.Celtype), false);
                tr.AddNewlyCreatedDBObject(style, true);
                tr.Commit();
            }
        }

        private MlineStyle Style(string name)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var dict = (DBDictionary)tr.GetObject(db.MLStyleDictionaryId, OpenMode.ForRead);
                // Returns null when no style of that name exists, which the deletion test asserts
                // on.
                return dict.Contains(name) ? (MlineStyle)tr.GetObject(dict.GetAt(name), OpenMode.ForRead) : null;
            }
        }

        private static Action<Form> Select(string style) => f =>
        {
            var list = f.Get<ListBox>("lbListStyles");
            // Matches case-insensitively. If nothing matches, FindIndex returns -1 and the list's
            // selection is cleared.
            list.SelectedIndex = list.Items.Cast<object>().Select(o => o.ToString()).ToList().FindIndex(s => string.Equals(s, style, StringComparison.OrdinalIgnoreCase));
            // Setting SelectedIndex from code fires no Click event, so OnClick is raised
            // explicitly to run any click handlers.
            Dialogs.Raise(list, "OnClick", EventArgs.Empty);
        };

        [Fact]
        public void StylesAreListed()
        {
            AddStyle("Walls");
            string[] listed = null;
            Dialogs.Play(() => CommandTable.Run("MLSTYLE"), (Main, f => { listed = f.Get<ListBox>("lbListStyles").Items.Cast<object>().Select(o => o.ToString()).ToArray(); f.Close(); }));
            Assert.Contains("Standard", listed, StringComparer.OrdinalIgnoreCase);
            Assert.Contains("Walls", listed, StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void StyleIsCreated()
        {
            Dialogs.Play(() => CommandTable.Run("MLSTYLE"),
                (Main, f => f.Press("btCreate")),
                ("StyleMLineCreateUI", f => { f.Type("tbNewNameStyleMLine", "Pipes"); f.Press("btContinueCreate"); }),
                ("StyleMLineNewUI", f => f.Press("btOKNew")),
                (Main, f => f.Press("btOK")));
            Assert.NotNull(Style("Pipes"));
        }
    
        [Fact]
        public void StyleIsDeletedAfterConfirmation()
        {
            AddStyle("Walls");
            // Answers Yes to the confirmation message that the delete button brings up.
            Dialogs.MessageAnswer = DialogResult.Yes;
            Dialogs.Play(() => CommandTable.Run("MLSTYLE"),
                (Main, f => { Select("Walls")(f); f.Press("btMove"); }),
                (Main, f => f.Press("btOK")));
            Assert.Null(Style("Walls"));
        }

        [Fact]
        public void NameInUseIsNotAccepted()
        {
            AddStyle("Walls");
            bool canContinue = true;
            Dialogs.Play(() => CommandTable.Run("MLSTYLE"),
                (Main, f => f.Press("btCreate")),
                ("StyleMLineCreateUI", f => { f.Type("tbNewNameStyleMLine", "Walls"); canContinue = f.Get<Button>("btContinueCreate").Enabled; f.Close(); }));
            Assert.False(canContinue);
        }

        [Fact]
        public void StyleIsLoadedFromFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "lanrovo-mln") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            // The layout DbExportStyleMLineFile writes: bare group codes, values after a space; a bare "0" ends the entry.
            File.WriteAllLines(Path.Combine(dir, "nCAD.mln"), new[] { "MLSTYLE", "2", " DUCTS", "70", " 0", "3", " Air ducts", "62", " 256",
                "51", " 45,00000000000000", "52", " 90,00000000000000", "71", " 2", "49", " 0,50000000000000", "62", " 1", "6", " BYLAYER",
                "49", " -0,50000000000000", "62", " 3", "6", " BYLAYER", "0" });
            // Makes the load dialog read nCAD.mln from the temp directory.
            Utils.StdDirs["SHX"] = dir;
            Dialogs.Play(() => CommandTable.Run("MLSTYLE"),
                (Main, f => f.Press("btLoad")),
                ("StyleMLineLoadUI", f => { var list = f.Get<ListBox>("lbNameMLineStyle"); list.SelectedIndex = 0; Dialogs.Raise(list, "OnClick", EventArgs.Empty); f.Press("btContinue"); }),
                (Main, f => f.Press("btOK")));
            MlineStyle style = Style("DUCTS");
            Assert.Equal("Air ducts", style.Description);
            // Offsets are checked in file order: 0.5 first, then -0.5.
            Assert.Equal(new[] { 0.5, -0.5 }, Enumerable.Range(0, 2).Select(i => style.Elements[i].Offset));
            // The file stores the angles in degrees, 45 and 90. Read back in radians, 45 × π / 180
            // ≈ 0.785398, compared to 6 decimals.
            Assert.Equal(Math.PI / 4, style.StartAngle, 6);
            Assert.Equal(Math.PI / 2, style.EndAngle, 6);
        }

        [Fact]
        public void LinetypeFileIsListedWhole()
        {
            string dir = Path.Combine(Path.GetTempPath(), "lanrovo-lin") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            // The second entry has no text after its name, to show how a missing description is
            // listed.
            File.WriteAllLines(Path.Combine(dir, "GOST 2.303-68.lin"), new[] { "*DASHED,Dashed __ __", "A,.5,-.25", "*PLAIN", "A,1" });
            Utils.StdDirs["SHX"] = dir;
            string[] listed = null;
            Dialogs.Play(() => CommandTable.Run("MLSTYLE"),
                (Main, f => f.Press("btCreate")),
                ("StyleMLineCreateUI", f => { f.Type("tbNewNameStyleMLine", "Pipes"); f.Press("btContinueCreate"); }),
                ("StyleMLineNewUI", f => f.Press("btTypeLine")),
                ("TypeLineSelectUI", f => f.Press("btLoadTypesLineSelect")),
                ("TypeLineLoadUI", f => { listed = f.Get<DataGridView>("DataGridView1").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "|" + r.Cells[1].Value).ToArray(); f.Close(); }));
            // The cells are joined with "|". For PLAIN the description cell is null, and string
            // concatenation turns null into an empty string, giving "PLAIN|".
            Assert.Equal(new[] { "DASHED|Dashed __ __", "PLAIN|" }, listed);
        }

        [Fact]
        public void XbindIsRefusedWithoutLicence()
        {
            System.Exception refused = null;
            // Record.Exception captures the thrown exception instead of failing the test. No form
            // steps are given, since the command is expected to refuse before showing any dialog.
            Dialogs.Play(() => refused = Record.Exception(() => CommandTable.Run("Xbind")));
            Assert.IsType<Teigha.Runtime.Exception>(refused);
        }
    }
}
