// Pelvira API members that 025_DalmeDex (IFC / model-check panels) calls and the API did not hold.
namespace Pelvira.BimAccess
{
    /// <summary>Common IFC node kinds the IFC tree draws an image for.</summary>
    public enum IfcCommonType
    {
        DEFAULT, BUILDING, COLUMN, DOOR, PROJECT, ROOF, SITE, SLAB, SPACE, STAIR, STOREY, WALL, WINDOW,
        // The same kinds under the names the other files of 025 use.
        None = DEFAULT, IfcUndefined = DEFAULT, IfcObject = DEFAULT,
        IfcBuilding = BUILDING, IfcColumn = COLUMN, IfcDoor = DOOR, IfcProject = PROJECT, IfcRoof = ROOF, IfcSite = SITE,
        IfcSlab = SLAB, IfcSpace = SPACE, IfcStair = STAIR, IfcStorey = STOREY, IfcWall = WALL, IfcWindow = WINDOW,
        Building = BUILDING, Column = COLUMN, Door = DOOR, Project = PROJECT, Roof = ROOF, Site = SITE,
        Slab = SLAB, Space = SPACE, Stair = STAIR, Storey = STOREY, Wall = WALL, Window = WINDOW,
    }
}

namespace Pelvira.ApplicationServices
{
    /// <summary>Status-bar progress of the application: range, position and text it draws.</summary>
    public partial class McsProgress
    {
        public void SetText(string text) => Text = text;
        public void SetRange(double min, double max) { Min = min; Max = max; }
        public void SetPosition(double position) => Position = position;
        public void Stop() => IsStopped = true;
        public string Text { get; private set; }
        public double Min { get; private set; }
        public double Max { get; private set; }
        public double Position { get; private set; }
        public bool IsStopped { get; private set; }
    }
}

namespace Pelvira.AplicationServices
{
    public static partial class McContext
    {
        /// <summary>The application's status-bar progress (one for the console host).</summary>
        public static Pelvira.ApplicationServices.McsProgress GetProgress() => s_progress;
        private static readonly Pelvira.ApplicationServices.McsProgress s_progress = new Pelvira.ApplicationServices.McsProgress();
    }
}

namespace Pelvira.BimAccess
{
    public sealed partial class McDynamicBimAccess
    {
        /// <summary>The engine's IFC access; the console host has no IFC engine (null), and the panels check for it.</summary>
        public static McBimAccess GetAccess() => null;
    }

    /// <summary>IFC models imported into the documents: engine data (plain stand-ins, the host has no IFC engine).</summary>
    public partial class McBimAccess
    {
        public bool ImportIFC(string ifcFilePath, bool isPlans) => false;
        public bool RemoveIFC(string ifcFilePath) => false;
        public void EraseObjects(McObjectId docId, System.Collections.Generic.IEnumerable<long> handles) { }
        /// <summary>The engine's rule templates of the model check, as JSON.</summary>
        public string GetIfcCheckingRulesTemplate() => "[]";
        public System.Collections.Generic.List<string> GetImportedIfcPaths(McObjectId docId) => new System.Collections.Generic.List<string>();
        public string GetImportedIfcHash(McObjectId docId, string ifcFilePath) => string.Empty;
        public string CheckIfcHashs(string hashScript) => hashScript;
        public System.Collections.Generic.List<McNetIfcNode> GetIfcNodes(McObjectId docId, string ifcFilePath) => new System.Collections.Generic.List<McNetIfcNode>();
        public Pelvira.DatabaseServices.McEntity GetIfcProjectEntity(McObjectId docId, string ifcFilePath) => null;
        public System.Collections.Generic.ICollection<McDynamicProperty> GetNodeProperties(McObjectId docId, string ifcFilePath, System.Guid nodeId) => new System.Collections.Generic.List<McDynamicProperty>();
        public void GetNodeVisibility(McObjectId docId, string ifcFilePath, System.Guid nodeId, ref bool visibility) { }
        public void SetNodesVisibility(McObjectId docId, string ifcFilePath, System.Collections.Generic.IEnumerable<System.Guid> nodeIds, bool visibility) { }
        public Pelvira.Geometry.BoundBlock GetIfcObjectBound(McObjectId docId, long handle) => null;
        public void SelectObjects(McObjectId docId, System.Collections.Generic.IEnumerable<long> handles, bool select) { }
        public bool ImportModelParameters(McObjectId docId) => false;
        public bool ExportModelParameters(McObjectId docId) => false;
        public System.Collections.Generic.List<long> GetCommandErasedObjects() => new System.Collections.Generic.List<long>();
        public System.Collections.Generic.List<long> GetCommandRestoredObjects() => new System.Collections.Generic.List<long>();
        public System.Collections.Generic.List<long> GetCommandHiddenObjects() => new System.Collections.Generic.List<long>();
        public System.Collections.Generic.List<long> GetCommandShownObjects() => new System.Collections.Generic.List<long>();
        public System.Collections.Generic.List<System.Guid> GetCommandChangedNodes() => new System.Collections.Generic.List<System.Guid>();
        /// <summary>Whether the engine can run a check (by its system name) on an imported IFC model: not without it.</summary>
        public bool IsCheckingEnabled(McObjectId docId, string ifcFilePath, string checkSysName) => false;
        /// <summary>
        /// The engine's model check: its check tool runs the rules (JSON) over the document's IFC models
        /// (JSON: their paths and hashes) and writes the report in blocks (report, check, entries). The
        /// console host has no IFC engine: no check runs.
        /// </summary>
        public bool CheckModel(McObjectId docId, string modelScript, string rulesScript, out System.Collections.Generic.List<string> reportBlocks)
        {
            reportBlocks = new System.Collections.Generic.List<string>();
            return false;
        }
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class McDocument
    {
        /// <summary>Sheets of the document; a document of the stand-in is its own only sheet.</summary>
        public System.Collections.Generic.List<McObjectId> GetSheets() => new System.Collections.Generic.List<McObjectId> { ID };

        public void Activate() => McDocumentsManager.Activate(this);

        /// <summary>Stores a file's bytes in the document under a name.</summary>
        public bool WriteDataFromExternalFile(string fileName, string name) =>
            System.IO.File.Exists(fileName) && WriteBynaryData(name, System.IO.File.ReadAllBytes(fileName));

        /// <summary>Writes the bytes stored under a name to a file.</summary>
        public bool ReadDataToExternalFile(string fileName, string name)
        {
            byte[] data = ReadBynaryData(name);
            if (data == null || string.IsNullOrEmpty(fileName))
                return false;
            System.IO.File.WriteAllBytes(fileName, data);
            return true;
        }
    }

    public static partial class McDocumentsManager
    {
        internal static void Activate(McDocument doc)
        {
            if (doc == null || doc == s_active || !s_docs.Contains(doc))
                return;
            if (s_active != null)
                Pelvira.AplicationServices.GlobalEvents.FireDeactivateDocument(s_active);
            s_active = doc;
            Pelvira.AplicationServices.GlobalEvents.FireActivateDocument(doc);
        }
    }

}

namespace Pelvira.DatabaseServices.StandardObjects
{
    public partial class DbLine
    {
        public Pelvira.Geometry.Point3d StartPoint
        {
            get => Line?.StartPoint ?? default;
            set => Line = new Pelvira.Geometry.LineSeg3d(value, EndPoint);
        }

        public Pelvira.Geometry.Point3d EndPoint
        {
            get => Line?.EndPoint ?? default;
            set => Line = new Pelvira.Geometry.LineSeg3d(StartPoint, value);
        }
    }
}

namespace Pelvira.ApplicationServices
{
    public partial class NativeView
    {
        public bool GetCamera(ref CameraData data) =>
            GetCamera(ref data.Eye, ref data.Target, ref data.UpDir, ref data.Perspective, ref data.ScaleOrAngle);

        /// <summary>Zooms the view so the box is seen: the console host draws no view (plain).</summary>
        public void MakeBoundVisible(Pelvira.Geometry.BoundBlock bound) { }

        /// <summary>The view's picture: the console host draws no view (none).</summary>
        public System.Drawing.Bitmap GetImage() => null;
    }
}

namespace Pelvira.AplicationServices
{
    public static partial class McNotificator
    {
        private static ulong s_lastMessageId;

        /// <summary>A link window of a message: a click on its link runs the action.</summary>
        public static Pelvira.ApplicationServices.IMcNotificatorSysLinkWindow CreateSysLink(string linkText, System.Action onClick) =>
            new Pelvira.ApplicationServices.McNotificatorCtrlWindow { m_pMgdAction = onClick, LinkText = linkText };

        /// <summary>Shows a message with its link window (the host prints both); returns the message's id.</summary>
        public static System.UIntPtr CreateMessage(string message, NotificationEnumMgd type, System.UIntPtr parent, McNotifyReactor reactor, Pelvira.DataServices.IMgdBaseDialog dialog)
        {
            CreateMessage(message, type);
            if (reactor is Pelvira.ApplicationServices.McNotificatorCtrlWindow link && link.LinkText != null)
                McContext.ShowNotification(link.LinkText);
            return new System.UIntPtr(++s_lastMessageId);
        }
    }
}

namespace Pelvira.ApplicationServices
{
    partial class McNotificatorCtrlWindow : Pelvira.DataServices.IMgdBaseDialog
    {
        internal string LinkText;

        public System.IntPtr GetHandle() => System.IntPtr.Zero;
    }
}

namespace Pelvira.Mc3D
{
    public partial class Service
    {
        /// <summary>The modeller's 3D models of a solid (native pointers): the stand-in engine holds none.</summary>
        public static bool Get3dModelsFromSolid(McObjectId idSolid, ref System.IntPtr[] models) { models = null; return false; }

        public static void Release3dModels(System.IntPtr[] models) { }
    }
}

namespace Pelvira.Services
{
    public partial class McHoledAreaCutter
    {
        private Pelvira.Geometry.Tolerance m_tolerance = Pelvira.Geometry.Tolerance.Global;

        /// <summary>The tolerance of the cutter's area operations.</summary>
        public void SetTolerance(Pelvira.Geometry.Tolerance tolerance) => m_tolerance = tolerance;

        /// <summary>Joins a contour into the areas. The area union is the native cutter's work: the areas come back unchanged.</summary>
        public System.Collections.Generic.ICollection<Pelvira.Symbols.LocationLoops> Join(System.Collections.Generic.ICollection<Pelvira.Symbols.LocationLoops> areas, Pelvira.Geometry.Polyline3d contour) => areas;

        /// <summary>The common area of two areas: native cutter work (none here).</summary>
        public System.Collections.Generic.ICollection<Pelvira.Symbols.LocationLoops> Intersect(Pelvira.Symbols.LocationLoops first, Pelvira.Symbols.LocationLoops second) =>
            new System.Collections.Generic.List<Pelvira.Symbols.LocationLoops>();
    }
}
