/*
 * Tests of the HostMgd API run in this process: editor prompts, unit converters, plotting types,
 * slide files, DCL parsing and system variables. Editor tests point HostConsole.In and
 * HostConsole.Out at a string reader and writer before adding a document, so each prompt reads the
 * next scripted line and each message lands in a writer the test can inspect. Because that console
 * and the system variables belong to the whole process, a test that changes a variable sets it
 * back before it ends.
 */
using System;
using System.IO;
using System.Linq;
using HostMgd.ApplicationServices;
using HostMgd.DCL;
using HostMgd.EditorInput;
using HostMgd.Native;
using HostMgd.PlottingServices;
using HostMgd.Runtime;
using SysVarMngr;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Xunit;

// The host's input, output and system variables are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HostMgd.Tests
{
  public class EditorTests
  {
    /// <summary>
    /// Sets the console before the document is added, so the new document's editor prompts from the
    /// given reader and writes to the new writer.
    /// </summary>
    static Editor Answering(string input, out StringWriter output)
    {
      HostConsole.In = new StringReader(input);
      HostConsole.Out = output = new StringWriter();
      return Application.DocumentManager.Add("").Editor;
    }

    [Fact]
    public void PromptsAreAnsweredFromTheHostInput()
    {
      // "oops" is not a point, so GetPoint answers with "Требуется точка" and reads again; "1,2,3"
      // is then taken.
      Editor ed = Answering("oops\n1,2,3\nhello world\nW\n", out StringWriter output);
      PromptPointResult point = ed.GetPoint("Точка");
      Assert.Equal(PromptStatus.OK, point.Status);
      Assert.Equal(new Point3d(1, 2, 3), point.Value);
      PromptResult text = ed.GetString(new PromptStringOptions("Текст") { AllowSpaces = true });
      Assert.Equal("hello world", text.StringResult);
      // "W" yields the full keyword "Width", so a keyword may be answered by its leading letters.
      PromptResult keyword = ed.GetKeywords(new PromptKeywordOptions("Режим [Length/Width]", "Length Width"));
      Assert.Equal(PromptStatus.OK, keyword.Status);
      Assert.Equal("Width", keyword.StringResult);
      Assert.Contains("Требуется точка", output.ToString());
    }

    [Fact]
    public void EndOfInputCancelsThePrompt()
    {
      // With no input left, the prompt ends as Cancel instead of waiting.
      Editor ed = Answering("", out _);
      Assert.Equal(PromptStatus.Cancel, ed.GetDistance("Расстояние").Status);
    }

    [Fact]
    public void WriteMessageReachesTheHostOutput()
    {
      Editor ed = Answering("", out StringWriter output);
      // The format arguments are applied and no newline is added, so the output is exactly the
      // formatted text.
      ed.WriteMessage("\n{0} объектов", 3);
      Assert.Equal("\n3 объектов", output.ToString());
    }

    [Fact]
    public void SelectionByTypeAndByHandle()
    {
      Editor ed = Answering("", out _);
      Database db = ed.Document.Database;
      ObjectId lineId, textId;
      using (Transaction tr = db.TransactionManager.StartTransaction())
      {
        var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
        var line = new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0));
        var text = new DBText();
        lineId = ms.AppendEntity(line);
        textId = ms.AppendEntity(text);
        tr.AddNewlyCreatedDBObject(line, true);
        tr.AddNewlyCreatedDBObject(text, true);
        tr.Commit();
      }
      // Filters on DxfCode.Start, the entity's type name, so SelectAll returns the text and leaves
      // the line out.
      var filter = new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, "Text") });
      Assert.Equal(new[] { textId }, ed.SelectAll(filter).Value.GetObjectIds());
      // The selection prompt reads handles: the line's handle picks it, "FFFF" matches nothing in
      // the drawing and adds nothing, and the empty line ends the selection.
      HostConsole.In = new StringReader(lineId.Handle + " FFFF\n\n");
      PromptSelectionResult picked = ed.GetSelection();
      Assert.Equal(PromptStatus.OK, picked.Status);
      Assert.Equal(new[] { lineId }, picked.Value.GetObjectIds());
    }

    sealed class MoveJig : EntityJig
    {
      public Point3d Target;
      public MoveJig(Entity entity) : base(entity) { }
      /// <summary>
      /// Reads one point per sample and returns Cancel for any status other than OK, which ends the
      /// drag.
      /// </summary>
      protected override SamplerStatus Sampler(JigPrompts prompts)
      {
        PromptPointResult r = prompts.AcquirePoint(new JigPromptPointOptions("Конец"));
        Target = r.Value;
        return r.Status == PromptStatus.OK ? SamplerStatus.OK : SamplerStatus.Cancel;
      }
      /// <summary>
      /// Moves the line's end to the sampled point; returning true reports that the entity changed.
      /// </summary>
      protected override bool Update() { ((Line)Entity).EndPoint = Target; return true; }
    }

    [Fact]
    public void DragRunsTheJigOnOneAnswer()
    {
      // The single answer "5,6" has no Z, so the line's end becomes (5, 6, 0).
      Editor ed = Answering("5,6\n", out _);
      var line = new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0));
      Assert.Equal(PromptStatus.OK, ed.Drag(new MoveJig(line)).Status);
      Assert.Equal(new Point3d(5, 6, 0), line.EndPoint);
    }

    [Fact]
    public unsafe void PointMonitorHandlersAppendTheirToolTipText()
    {
      string toolTip = "";
      // The non-public constructor takes a pointer to the string variable that receives the
      // tooltip; each AppendToolTipText adds its text there, in call order.
      var args = (PointMonitorEventArgs)typeof(PointMonitorEventArgs)
        .GetConstructors(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)[0]
        .Invoke(new object[] { null, (IntPtr)(&toolTip) });
      args.AppendToolTipText("Длина 5");
      args.AppendToolTipText("\nУгол 30");
      Assert.Equal("Длина 5\nУгол 30", toolTip);
    }
  }

  public class ConverterTests
  {
    [Fact]
    public void AnglesAndDistancesRoundTrip()
    {
      Assert.Equal("90.0000", Converter.AngleToString(Math.PI / 2, AngularUnitFormat.Degrees, 4));
      Assert.Equal(Math.PI / 4, Converter.StringToAngle("45d0'0\"", AngularUnitFormat.Current), 9);
      Assert.Equal("12.50", Converter.DistanceToString(12.5, DistanceUnitFormat.Decimal, 2));
      // Architectural input is in inches: 2 feet and 6 1/2 inches is 2 * 12 + 6.5 = 30.5.
      Assert.Equal(30.5, Converter.StringToDistance("2'-6 1/2\"", DistanceUnitFormat.Architectural), 9);
      // Input that is not a distance throws instead of returning a value.
      Assert.Throws<Teigha.Runtime.Exception>(() => Converter.StringToDistance("abc", DistanceUnitFormat.Decimal));
    }
  }

  public class PlottingTests
  {
    [Fact]
    public void MediaBoundsAreToldFromNull()
    {
      var bounds = new MediaBounds(new Point2d(210, 297), new Point2d(5, 5), new Point2d(205, 292));
      MediaBounds none = null;
      // Compares through the == and != operators, which must hold both for an instance and for
      // null.
      Assert.True(bounds != null);
      Assert.True(none == null);
    }

    [Fact]
    public void DsdEntriesAreCopiedIntoTheGivenArray()
    {
      var entries = new DsdEntryCollection();
      DsdEntry first = new DsdEntry(), second = new DsdEntry();
      entries.Add(first);
      entries.Add(second);
      var copy = new DsdEntry[2];
      entries.CopyTo(copy, 0);
      // CopyTo puts the same entry objects into the array rather than copies.
      Assert.Same(first, copy[0]);
      Assert.Same(second, copy[1]);
    }
  }

  public class SlideTests
  {
    [Fact]
    public void SlideFileIsRead()
    {
      // vSlide reads from a path, so the slide is built in memory and written to a temporary file
      // first.
      var data = new MemoryStream();
      var w = new BinaryWriter(data);
      w.Write(System.Text.Encoding.ASCII.GetBytes("AutoCAD Slide\r\n\x1a\0"));
      w.Write((byte)0x56); w.Write((byte)2);
      w.Write((short)640); w.Write((short)480); w.Write(13333333); w.Write((short)0); w.Write((short)0x1234);
      w.Write((ushort)0xFF01);                                             // colour 1
      w.Write((short)10); w.Write((short)20); w.Write((short)30); w.Write((short)40);
      w.Write((ushort)0xFC00);
      string file = Path.GetTempFileName();
      File.WriteAllBytes(file, data.ToArray());
      var slide = new vSlide(file);
      Assert.Equal(640, slide.Width);
      Assert.Equal(480, slide.Height);
      Assert.Equal(13333333, slide.Aratio);
      var line = (vLine)slide.Single();
      Assert.Equal(new Point2d(10, 20), line.Start);
      Assert.Equal(new Point2d(30, 40), line.End);
      Assert.Equal(1, line.Color.ColorIndex);
      File.Delete(file);
    }
  }

  public class DclTests
  {
    /// <summary>
    /// The DCL text is encoded with the default encoding, so Unit reads it from a stream as it
    /// would a file.
    /// </summary>
    static Unit Load(string dcl) => new Unit(new MemoryStream(System.Text.Encoding.Default.GetBytes(dcl)));

    [Fact]
    public void DclTextBuildsTheTileTree()
    {
      Unit unit = Load("// test\nmydlg : dialog { label = \"Имя\"; : edit_box { key = \"name\"; width = 20; } ok_cancel; }");
      DclNode dialog = unit.Definitions["mydlg"];
      Assert.Equal("dialog", dialog.Type);
      Assert.Equal("Имя", dialog.Attributes["label"]);
      Assert.Equal("name", dialog.Children[0].Attributes["key"]);
      DclNode buttons = dialog.Children[1];
      // "ok_cancel" expands into a row whose two children carry the keys "accept" and "cancel".
      Assert.Equal("row", buttons.Type);
      Assert.Equal(new[] { "accept", "cancel" }, buttons.Children.Select(c => c.Attributes["key"]));
    }

    [Fact]
    public void MalformedDclIsRejected()
    {
      // The first text ends before its attribute's semicolon and closing brace; the second lacks
      // the colon between name and type.
      Assert.Throws<FormatException>(() => Load("bad : dialog { label = \"x\" "));
      Assert.Throws<FormatException>(() => Load("bad dialog { }"));
    }
  }

  public class SystemVariableTests
  {
    [Fact]
    public void SettingAVariableRaisesChangingAndChanged()
    {
      Variable luprec = SysVarObjects.Variables["LUPREC"];
      object before = luprec.Value;
      string events = "";
      // Changing sees the old and new values before the change, and Changed reads the variable
      // through Application and gets the new value.
      luprec.Changing += (s, e) => events += "changing " + e.OldValue + ">" + e.NewValue + ";";
      luprec.Changed += (s, e) => events += "changed " + Application.GetSystemVariable("LUPREC");
      luprec.Value = (short)2;
      Assert.Equal("changing " + before + ">2;changed 2", events);
      Assert.Equal((short)2, luprec.Value);
      // Puts the old value back, as LUPREC is shared by every later test.
      luprec.Value = before;
    }

    [Fact]
    public void AVariableWithNoLimitsHasNoRangeAndTheHostsDefault()
    {
      // A variable built by name alone gets no range and 0 as its initial value.
      Variable lunits = new Variable("LUNITS");
      Assert.Null(lunits.Range);
      Assert.Equal((short)0, lunits.InitialValue);
    }
  }
}
