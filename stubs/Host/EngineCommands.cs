// Stand-in for two commands of the application itself that the plug-ins' jobs start from: "sparea"
// draws an area object (McSquare) on the corners typed for its contour (as the contour builder's
// stand-in asks them), and "edit" edits the selected objects as the application does when objects
// are picked for editing: GlobalEvents.EditObjects, then each entity's own OnEdit.
using System.Linq;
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
