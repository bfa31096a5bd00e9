/*
 * Drives the SysVarMonitor plug-in inside the host. Monitor loads the plug-in's command assembly,
 * runs its command once, pumps Windows Forms messages, and finds the visible palette window and
 * its single ControlPanel. The window and panel are cached in statics, so every test after the
 * first reuses the same palette; that is why parallel runs are disabled. The helpers find a
 * variable's cells by the top of its NameView, raise protected Control event methods through
 * reflection, and type into the editor that opens. The tests compare what the panel shows with
 * Application's system variables, covering edits, tracking and a file round trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HostMgd.Native;
using SysVarMonitor;
using Teigha.Runtime;
using Xunit;
using Application = HostMgd.ApplicationServices.Application;

// The host's console, document, variables and the monitor palette are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SystemVariable.Tests
{
    public class SysVarMonitorTests
    {
        /// <summary>
        /// The statics persist across tests, so a value one test sets stays visible to the next.
        /// </summary>
        static Form s_window;
        static ControlPanel s_panel;

        /// <summary>The plug-in loaded as the host loads it, SysVarMonitor run once: the panel in the palette window it opens.</summary>
        static ControlPanel Monitor(out StringWriter output)
        {
            // The console writer is replaced on every call, even when the panel is cached, so each
            // test reads only its own messages.
            HostConsole.Out = output = new StringWriter();
            if (s_panel != null)
                return s_panel;
            // A document is added before the plug-in is loaded and its command runs.
            Application.DocumentManager.Add("");
            CommandTable.Load(typeof(SysVarMonitorCommand).Assembly.Location);
            CommandTable.Run("SysVarMonitor");
            // DoEvents lets the form opened by the command be created and shown before OpenForms
            // is searched.
            Pump();
            s_window = System.Windows.Forms.Application.OpenForms.Cast<Form>().Single(f => f.Text == "SysVarMonitor" && f.Visible);
            return s_panel = All(s_window).OfType<ControlPanel>().Single();
        }

        static void Pump() => System.Windows.Forms.Application.DoEvents();

        /// <summary>
        /// Flattens the control tree depth first, putting each control before its children.
        /// </summary>
        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>The cells of a variable's line, left to right: storage, name, value, pinned, tracked.</summary>
        static Control[] Line(ControlPanel panel, string name)
        {
            Control nameView = All(panel).OfType<NameView>().Single(n => n.Text == name);
            // The cells of a line share the NameView's Top and have the same grandparent as the
            // NameView. Ordering by each parent's Left gives the column order, so index 2 is the
            // value and index 4 is the tracking cell.
            return All(panel).Where(c => c.Top == nameView.Top && c.Parent != null && c.Parent.Parent == nameView.Parent.Parent)
                .OrderBy(c => c.Parent.Left).ToArray();
        }

        static void Raise(Control c, string method, System.EventArgs e)
        {
            // The On* methods are protected on Control, so reflection is needed to call them. The
            // message pump afterwards lets the handlers' queued work run.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
            Pump();
        }

        /// <summary>Clicks the value of a variable, types the text into the editor that opens and presses Enter.</summary>
        static void Edit(ControlPanel panel, string name, string text)
        {
            // A left single click at point 2,2 on the value cell opens the editor.
            Raise(Line(panel, name)[2], "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
            // Exactly one editor may be open at this point.
            EditorString editor = All(panel).OfType<EditorString>().Single();
            editor.Text = text;
            // Enter on key up commits the typed text.
            Raise(editor, "OnKeyUp", new KeyEventArgs(Keys.Enter));
        }

        [Fact]
        public void PaletteWindowListsEveryVariableWithItsValueAndTheCommandTogglesIt()
        {
            ControlPanel panel = Monitor(out _);

            // The sorted names must equal the host's variable keys in the same order, one line per
            // variable.
            Assert.Equal(HostConsole.SystemVariables.Keys, All(panel).OfType<NameView>().Select(n => n.Text).OrderBy(n => n));
            Assert.Equal("2", Line(panel, "LUNITS")[2].Text);
            Assert.Equal("Standard", Line(panel, "CMLSTYLE")[2].Text);
            // The second run hides the window and the third shows it again.
            CommandTable.Run("SysVarMonitor");
            Assert.False(s_window.Visible);
            CommandTable.Run("SysVarMonitor");
            Assert.True(s_window.Visible);
        }

        [Fact]
        public void EditingAValueSetsTheVariable()
        {
            ControlPanel panel = Monitor(out _);

            Edit(panel, "LUPREC", "6");

            // LUPREC is stored as a short, so the text 6 must arrive as (short)6.
            Assert.Equal((short)6, Application.GetSystemVariable("LUPREC"));
            Assert.Equal("6", Line(panel, "LUPREC")[2].Text);
        }

        [Fact]
        public void ASmallRealIsShownAsTextThatReadsBack()
        {
            ControlPanel panel = Monitor(out _);

            Edit(panel, "TEXTSIZE", "0.00001");

            Assert.Equal(1e-5, Application.GetSystemVariable("TEXTSIZE"));
            // The text shown for 1e-5 is passed back through SetValue, which must return no error
            // text.
            Assert.Equal("", Handler.GetData("TEXTSIZE", new Handler().GetDataArray).SetValue(Line(panel, "TEXTSIZE")[2].Text));
        }

        [Fact]
        public void BadValueForATypedVariableIsRefused()
        {
            ControlPanel panel = Monitor(out StringWriter output);
            // Setting 3 first lets the test see a refused edit as an unchanged value.
            Application.SetSystemVariable("AUPREC", (short)3);

            Edit(panel, "AUPREC", "three");

            Assert.Equal((short)3, Application.GetSystemVariable("AUPREC"));
            // The refusal writes the localized wrong-type message, followed by the variable name,
            // to the host console.
            Assert.Contains(SystemVariableLocalization.ErrorMsg_WrongTypeOfSetValue + "AUPREC", output.ToString());
        }

        [Fact]
        public void TrackedVariableShowsAChangeMadeElsewhere()
        {
            ControlPanel panel = Monitor(out _);
            // Column 4 is the tracking cell; clicking it switches tracking on.
            Raise(Line(panel, "TEXTSIZE")[4], "OnClick", System.EventArgs.Empty);
            Data data = Handler.GetData("TEXTSIZE", new Handler().GetDataArray);
            Assert.True(data.IsTracked);

            // The change is made through Application rather than through the panel. The pump lets
            // the monitor pick it up.
            Application.SetSystemVariable("TEXTSIZE", 5.0);
            Pump();

            Assert.Equal(ViewModeTrack.Modes.TrackedActive, data.TrackStatus);
            // The new real value is shown as "5.0".
            Assert.Equal("5.0", Line(panel, "TEXTSIZE")[2].Text);
        }

        [Fact]
        public void SavedFileReadsBackTheValuesAndSkipsAMalformedLine()
        {
            Monitor(out _);
            Data[] data = new Handler().GetDataArray;
            // LUPREC is 5 when saved and 2 afterwards, so reading the file back must bring back 5.
            Application.SetSystemVariable("LUPREC", (short)5);
            string path = Path.GetTempFileName();
            // Saving returns empty text when it succeeds.
            Assert.Equal("", SysVarFileManager.SetSysVarsToFile(path, data));
            // A line made only of tabs. The reader must skip it, so the keys read back are exactly
            // the variable names.
            File.AppendAllText(path, "\t\t\n");
            Application.SetSystemVariable("LUPREC", (short)2);

            Dictionary<string, string> read = SysVarFileManager.GetSysVarsFromFile(path);
            File.Delete(path);

            Assert.Equal(data.Select(d => d.Name), read.Keys);
            // Applying the text read from the file sets LUPREC back to 5.
            Assert.Equal("", Handler.GetData("LUPREC", data).SetValue(read["LUPREC"]));
            Assert.Equal((short)5, Application.GetSystemVariable("LUPREC"));
        }
    }
}
