// Stand-in for two commands of the application itself that the plug-ins' jobs start from: "sparea"
// draws an area object (McSquare) on the corners typed for its contour (as the contour builder's
// stand-in asks them), and "edit" edits the selected objects as the application does when objects
// are picked for editing: GlobalEvents.EditObjects, then each entity's own OnEdit. "line", "circle",
// "text" and "layer" draw into the working database (model space, layer table) what the drawing
// jobs work on: they ask on the command line as the application's drawing commands do.
using System.Linq;
using HostMgd.EditorInput;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.Services;
using Pelvira.Symbols;

namespace Host
{
    internal static class EngineCommands
    {
        internal static void Register()
        {
            McContext.RegisterCommand("sparea", CreateArea, null, null, CommandFlags.Redraw);
            McContext.RegisterCommand("edit", Edit, null, null, CommandFlags.Redraw);
            McContext.RegisterCommand("line", CreateLine, null, null, CommandFlags.Redraw);
            McContext.RegisterCommand("circle", CreateCircle, null, null, CommandFlags.Redraw);
            McContext.RegisterCommand("text", CreateText, null, null, CommandFlags.Redraw);
            McContext.RegisterCommand("layer", CreateLayer, null, null, CommandFlags.Redraw);
        }

        private static Editor Editor => HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

        /// <summary>A point; an empty answer (Enter) or Escape gives none.</summary>
        private static Point3d? GetPoint(string message)
        {
            PromptPointResult result = Editor.GetPoint(new PromptPointOptions(message) { AllowNone = true });
            return result.Status == PromptStatus.OK ? result.Value : (Point3d?)null;
        }

        /// <summary>Appends the entity to the working database's model space.</summary>
        private static void Append(Entity entity)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                space.AppendEntity(entity);
                tr.AddNewlyCreatedDBObject(entity, true);
                tr.Commit();
            }
        }

        private static void CreateLine()
        {
            Point3d? start = GetPoint("Specify first point");
            Point3d? end = start.HasValue ? GetPoint("Specify next point") : null;
            if (end.HasValue)
                Append(new Line(start.Value, end.Value));
        }

        private static void CreateCircle()
        {
            Point3d? center = GetPoint("Specify center point");
            if (!center.HasValue)
                return;
            PromptDoubleResult radius = Editor.GetDistance(new PromptDistanceOptions("Specify radius") { AllowNegative = false, AllowZero = false });
            if (radius.Status == PromptStatus.OK)
                Append(new Circle(center.Value, Vector3d.ZAxis, radius.Value));
        }

        private static void CreateText()
        {
            Point3d? position = GetPoint("Specify insertion point");
            PromptResult text = position.HasValue ? Editor.GetString(new PromptStringOptions("Enter text") { AllowSpaces = true }) : null;
            if (text != null && text.Status == PromptStatus.OK)
                Append(new DBText { Position = position.Value, TextString = text.StringResult });
        }

        private static void CreateLayer()
        {
            PromptResult name = Editor.GetString("Enter layer name");
            if (name.Status != PromptStatus.OK || name.StringResult.Length == 0)
                return;
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                if (layers.Has(name.StringResult))
                    Editor.WriteMessage("Layer \"" + name.StringResult + "\" already exists.");
                else
                    layers.Add(new LayerTableRecord { Name = name.StringResult });
                tr.Commit();
            }
        }

        private static void CreateArea()
        {
            LocationLoops contour = new McContourBuilder().BuildContour(default(ContourBuildMethod));
            if (contour == null)
                return;
            var area = new McSquare();
            area.Loops.Add(contour);
            area.DbEntity.AddToCurrentDocument();
        }

        private static void Edit()
        {
            McObjectManager.EditObjects(McObjectManager.SelectObjects("Select objects to edit:").ToList(), default(Pelvira.Geometry.Point3d));
        }
    }
}
