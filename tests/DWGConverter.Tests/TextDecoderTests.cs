/*
 * Runs the code-page decoder plug-in's commands inside this process against a new document.
 * Drawing redirects HostConsole, opens a document, loads the plug-in and adds one layer and one
 * text whose strings are Garbled. Command-line tests script the prompt answers as input lines.
 * Form tests use a WinForms Timer that polls for the open form, then sets its private controls
 * through reflection and clicks its buttons. The command shows the form while CommandTable.Run is
 * still running, so the timer ticks are processed during that call and closing the form lets it
 * return.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using HostMgd.Native;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using ViewDWGConverterCP;
using Xunit;
using Application = HostMgd.ApplicationServices.Application;

// The host's input, output and document are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DWGConverter.Tests
{
  public class TextDecoderTests
  {
    /// <summary>"Стены" written in code page 1251 and read in 1252.</summary>
    static readonly string Garbled = Encoding.GetEncoding(1252).GetString(Encoding.GetEncoding(1251).GetBytes("Стены"));

    /// <summary>A new document whose prompts read input, with the plug-in loaded as the host loads it,
    /// holding a layer and a text written in the wrong code page.</summary>
    static (ObjectId layer, ObjectId text) Drawing(string input, out StringWriter output)
    {
      // Prompts read these lines in order, so every answer a command needs must already be in the
      // string before the command runs.
      HostConsole.In = new StringReader(input);
      HostConsole.Out = output = new StringWriter();
      // The new document becomes the working database read two lines below.
      Application.DocumentManager.Add("");
      // The plug-in is loaded from its assembly file so its commands are registered as they would
      // be in the host.
      CommandTable.Load(typeof(RunConverter).Assembly.Location);
      Database db = HostApplicationServices.WorkingDatabase;
      using (Transaction tr = db.TransactionManager.StartTransaction())
      {
        // Both tables are opened for write because a layer record and an entity are added to them.
        var layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
        var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
        var text = new DBText { TextString = Garbled };
        // Each returned id is taken as the object is added, so callers can reopen the layer and
        // the text after the transaction has been committed.
        var ids = (layers.Add(new LayerTableRecord { Name = Garbled }), ms.AppendEntity(text));
        tr.AddNewlyCreatedDBObject(text, true);
        // The commit makes both objects visible to the command that runs afterwards.
        tr.Commit();
        return ids;
      }
    }

    static string Name(ObjectId id) => ((LayerTableRecord)id.GetObject(OpenMode.ForRead)).Name;

    [Fact]
    public void CommandLineDecodesLayerNamesAndTexts()
    {
      // Layers, read as 1252, shown as 1251; then Text the same way.
      var (layer, text) = Drawing("Слои\n1252\n1251\nText\n1252\n1251\n", out StringWriter output);

      CommandTable.Run("-TextDecoder");
      CommandTable.Run("-TextDecoder");

      Assert.Equal("Стены", Name(layer));
      Assert.Equal("Стены", ((DBText)text.GetObject(OpenMode.ForRead)).TextString);
      // The command line echoes each change as "old -> new".
      Assert.Contains(Garbled + " -> Стены", output.ToString());
    }

    [Fact]
    public void CodePageOutOfRangeIsAskedAgain()
    {
      // 70000 is above the 0 to 65000 range, so the prompt repeats and the next line, 1252,
      // becomes the answer.
      var (layer, _) = Drawing("Слои\n70000\n1252\n1251\n", out StringWriter output);

      CommandTable.Run("-TextDecoder");

      Assert.Contains("Введенное значение должно быть в промежутке от 0 до 65000", output.ToString());
      Assert.Equal("Стены", Name(layer));
    }

    [Fact]
    public void FormListsBeforeAndAfterAndCommitsTheChosenCodePage()
    {
      var (layer, _) = Drawing("", out _);
      string[][] rows = null;
      // A 100 ms interval is enough to find the form once it is shown.
      var timer = new Timer { Interval = 100 };
      timer.Tick += (s, e) =>
      {
        Form form = System.Windows.Forms.Application.OpenForms.OfType<ViewConverterDWGCPForm>().FirstOrDefault();
        // The form is not open yet, so the handler waits for the next tick.
        if (form == null) return;
        // Stopping the timer first prevents a later tick from repeating the clicks while the
        // buttons' handlers are still running.
        timer.Stop();
        T Control<T>(string name) => (T)typeof(ViewConverterDWGCPForm).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
        Control<ComboBox>("comboTable").SelectedIndex = 1; // layers
        Control<ComboBox>("comboInCP").SelectedItem = "Windows-1252";
        Control<ComboBox>("comboOutCP").SelectedItem = "Windows-1251";
        Control<Button>("buttonSelectAll").PerformClick();
        Control<Button>("buttonConverting").PerformClick();
        // The grid is read before Apply and Close, while it still shows each name before and after
        // decoding.
        rows = Control<DataGridView>("dataGridViewOut").Rows.Cast<DataGridViewRow>()
          .Select(r => new[] { r.Cells["Before"].Value?.ToString(), r.Cells["After"].Value?.ToString() }).ToArray();
        // Apply writes the decoded names to the drawing, and Close ends the command, letting Run
        // return.
        Control<Button>("buttonApply").PerformClick();
        Control<Button>("buttonClose").PerformClick();
      };
      timer.Start();

      CommandTable.Run("TextDecoder");

      Assert.Contains(new[] { Garbled, "Стены" }, rows);
      Assert.Equal("Стены", Name(layer));
    }

    [Fact]
    public void SingleRowAfterManualDecodingAndAutoSelectAllDoesNotFail()
    {
      Drawing("", out _);
      System.Exception error = null;
      var timer = new Timer { Interval = 100 };
      timer.Tick += (s, e) =>
      {
        Form form = System.Windows.Forms.Application.OpenForms.OfType<ViewConverterDWGCPForm>().FirstOrDefault();
        if (form == null) return;
        timer.Stop();
        T Control<T>(string name) => (T)typeof(ViewConverterDWGCPForm).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
        var grid = Control<DataGridView>("dataGridViewOut");
        // An exception is stored and asserted after Run, so it does not escape from the timer's
        // tick handler.
        try
        {
          Control<ComboBox>("comboTable").SelectedIndex = 1; // layers, decoded manually
          Control<ComboBox>("comboInCP").SelectedItem = "Windows-1252";
          Control<ComboBox>("comboOutCP").SelectedItem = "Windows-1251";
          Control<Button>("buttonSelectAll").PerformClick();
          Control<Button>("buttonConverting").PerformClick();
          // Switching to automatic mode after a manual conversion, then selecting all code pages,
          // leads into the single-row selection that must not throw.
          Control<RadioButton>("radioButtonAuto").Checked = true;
          Control<Button>("buttonSelectAllOutCPList").PerformClick();
          grid.ClearSelection();
          grid.Rows[0].Selected = true;
        }
        catch (System.Exception ex) { error = ex; }
        // Close is outside the try, so the form closes and Run returns even when a step has
        // failed.
        Control<Button>("buttonClose").PerformClick();
      };
      timer.Start();

      CommandTable.Run("TextDecoder");

      Assert.Null(error);
    }
  }
}
