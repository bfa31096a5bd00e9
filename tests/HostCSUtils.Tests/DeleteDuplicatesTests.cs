using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HostMgd.Native;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;
using Xunit;
using Application = HostMgd.ApplicationServices.Application;

// The host's input, output and document are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HostCSUtils.Tests
{
  public class DeleteDuplicatesTests
  {
    /// <summary>A new document whose prompts read input, with the plug-in loaded as the host loads it.</summary>
    static Database Drawing(string input, out StringWriter output)
    {
      HostConsole.In = new StringReader(input);
      HostConsole.Out = output = new StringWriter();
      Application.DocumentManager.Add("");
      CommandTable.Load(typeof(OverKillMain).Assembly.Location);
      return HostApplicationServices.WorkingDatabase;
    }

    static ObjectId[] Add(Database db, params Entity[] entities)
    {
      using (Transaction tr = db.TransactionManager.StartTransaction())
      {
        var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
        foreach (string name in new[] { "A", "B", "Locked" })
          if (!lt.Has(name)) lt.Add(new LayerTableRecord { Name = name, IsLocked = name == "Locked" });
        // Appending puts an entity on the current layer: the layer it was given is set again after.
        ObjectId[] ids = entities.Select(e => { string layer = e.Layer; ObjectId id = ms.AppendEntity(e); tr.AddNewlyCreatedDBObject(e, true); e.Layer = layer; return id; }).ToArray();
        tr.Commit();
        return ids;
      }
    }

    static Polyline Pline()
    {
      var p = new Polyline();
      p.AddVertexAt(0, new Point2d(60, 0), 0, 0, 0);
      p.AddVertexAt(1, new Point2d(70, 5), 0, 0, 0);
      return p;
    }

    static bool[] Erased(ObjectId[] ids) => ids.Select(id => id.IsErased).ToArray();

    [Fact]
    public void CommandLineErasesDuplicatesWithinTheTolerance()
    {
      // ALL, end of selection; TL asks the tolerance: -1 is refused, 0.5 taken; Enter runs; Enter erases all duplicates.
      Database db = Drawing("ALL\n\nTL\n-1\n0.5\n\n\n", out StringWriter output);
      ObjectId[] ids = Add(db,
        new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)), new Line(new Point3d(10, 0, 0), new Point3d(0, 0, 0)),
        new Circle(new Point3d(20, 0, 0), Vector3d.ZAxis, 5), new Circle(new Point3d(20.1, 0, 0), Vector3d.ZAxis, 5),
        new DBPoint(new Point3d(40, 0, 0)), new DBPoint(new Point3d(40, 0, 0)),
        new Arc(new Point3d(50, 0, 0), 5, 0, Math.PI), new Arc(new Point3d(50, 0, 0), 5, 0, Math.PI),
        Pline(), Pline(),
        new Circle(new Point3d(80, 0, 0), Vector3d.ZAxis, 2) { Layer = "Locked" }, new Circle(new Point3d(80, 0, 0), Vector3d.ZAxis, 2) { Layer = "Locked" });

      Assert.True(CommandTable.Run("-DeleteDuplicates"));

      Assert.Equal(new[] { false, true, false, true, false, true, false, true, false, true, false, false }, Erased(ids));
      Assert.Contains("Objects deleted: 5", output.ToString());
    }

    [Fact]
    public void PolylinesOnTheSameVerticesWithOtherBulgesClosingOrElevationStay()
    {
      // ALL, end of selection; Enter runs; Enter would erase all duplicates.
      Database db = Drawing("ALL\n\n\n\n", out _);
      Polyline arc = Pline(), closed = Pline(), raised = Pline();
      arc.SetBulgeAt(0, 1);
      closed.Closed = true;
      raised.Elevation = 5;
      ObjectId[] ids = Add(db, Pline(), arc, closed, raised);

      CommandTable.Run("-DeleteDuplicates");

      Assert.Equal(new[] { false, false, false, false }, Erased(ids));
    }

    [Fact]
    public void EscapeAtTheErasePromptUndoesTheRun()
    {
      // The first duplicate is erased (Current), Escape at the second ends the run: nothing stays erased.
      Database db = Drawing("ALL\n\n\nC\n\u001b\n", out StringWriter output);
      ObjectId[] ids = Add(db,
        new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)), new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)),
        new DBPoint(new Point3d(40, 0, 0)), new DBPoint(new Point3d(40, 0, 0)));

      CommandTable.Run("-DeleteDuplicates");

      Assert.Equal(new[] { false, false, false, false }, Erased(ids));
      Assert.DoesNotContain("Objects deleted", output.ToString());
    }

    [Fact]
    public void EscapeAtTheSettingsPromptEndsTheCommand()
    {
      // ALL, end of selection; Escape at the settings prompt: the Enters after it are not the command's.
      Database db = Drawing("ALL\n\n\u001b\n\n\n", out _);
      ObjectId[] ids = Add(db, new DBPoint(new Point3d(40, 0, 0)), new DBPoint(new Point3d(40, 0, 0)));

      CommandTable.Run("-DeleteDuplicates");

      Assert.Equal(new[] { false, false }, Erased(ids));
    }

    [Fact]
    public void DialogSettingsReachTheRun()
    {
      // ALL, end of selection; Enter at the erase prompt erases all duplicates.
      Database db = Drawing("ALL\n\n\n", out StringWriter output);
      ObjectId[] ids = Add(db,
        new Circle(new Point3d(20, 0, 0), Vector3d.ZAxis, 5) { Layer = "A" }, new Circle(new Point3d(20.2, 0, 0), Vector3d.ZAxis, 5) { Layer = "B" });
      string rejected = null;
      var timer = new Timer { Interval = 100 };
      timer.Tick += (s, e) =>
      {
        Form dialog = System.Windows.Forms.Application.OpenForms.OfType<OverKillDialog>().FirstOrDefault();
        if (dialog == null) return;
        timer.Stop();
        T Control<T>(string name) => (T)typeof(OverKillDialog).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dialog);
        var tolerance = Control<TextBox>("ToleranceBox");
        tolerance.Text = "abc"; // not a distance: the box goes back to the last accepted one
        rejected = tolerance.Text;
        tolerance.Text = "0.5";
        Control<CheckBox>("LayerCheckBox").Checked = true;
        Control<Button>("OKButton").PerformClick();
      };
      timer.Start();

      CommandTable.Run("DeleteDuplicates");

      Assert.Equal(HostMgd.Runtime.Converter.DistanceToString(0.001), rejected);
      Assert.Equal(new[] { false, true }, Erased(ids));
      Assert.Contains("Objects deleted: 1", output.ToString());
    }

    [Fact]
    public void DialogToleranceIsReadAsShownWhateverTheCulture()
    {
      // ALL, end of selection; OK with the tolerance shown (0.0010); Enter would erase all duplicates.
      Database db = Drawing("ALL\n\n\n", out _);
      ObjectId[] ids = Add(db, new Circle(new Point3d(20, 0, 0), Vector3d.ZAxis, 5), new Circle(new Point3d(20.2, 0, 0), Vector3d.ZAxis, 5));
      var timer = new Timer { Interval = 100 };
      timer.Tick += (s, e) =>
      {
        Form dialog = System.Windows.Forms.Application.OpenForms.OfType<OverKillDialog>().FirstOrDefault();
        if (dialog == null) return;
        timer.Stop();
        ((Button)typeof(OverKillDialog).GetField("OKButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dialog)).PerformClick();
      };
      timer.Start();
      var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
      System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
      try { CommandTable.Run("DeleteDuplicates"); }
      finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }

      Assert.Equal(new[] { false, false }, Erased(ids));
    }
  }
}
