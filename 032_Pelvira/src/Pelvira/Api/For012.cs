// Pelvira API members that 012 (VelleVel, sheet-metal features) calls: the sheet-metal feature
// interfaces its features implement, the feature version attribute, the ids of the host's
// sheet-metal commands that its editors bind their fields to, and the sketch, profile, solid,
// variable and service members its features use (the engine's work: plain where nothing here holds it).
using System;

namespace Pelvira
{
    /// <summary>Ids of the host's sheet-metal commands (distinct numbers: only compared and passed on).</summary>
    public static class CommandID
    {
        public const int MCADCMD_SMCOMMAND_ANGLE_PROFILE = 33001;
        public const int MCADCMD_SMCOMMAND_CHECKPROFILEDEFLECTION = 33002;
        public const int MCADCMD_SMCOMMAND_DEPTH_DEFLECTION = 33003;
        public const int MCADCMD_SMCOMMAND_DEPTH_PROFILE = 33004;
        public const int MCADCMD_SMCOMMAND_GAP_SHIFT_ANGLE_1 = 33005;
        public const int MCADCMD_SMCOMMAND_GAP_SHIFT_INTERVAL = 33006;
        public const int MCADCMD_SMCOMMAND_GAP_SHIFT_PERCENT = 33007;
        public const int MCADCMD_SMCOMMAND_GETVAR_ALLOWPROFILEDEF = 33008;
        public const int MCADCMD_SMCOMMAND_GETVAR_LENGTH_INDENTATION_1 = 33009;
        public const int MCADCMD_SMCOMMAND_GETVAR_LENGTH_INDENTATION_2 = 33010;
        public const int MCADCMD_SMCOMMAND_GETVAR_RIB_ANGLE = 33011;
        public const int MCADCMD_SMCOMMAND_LENGTH_GAP = 33012;
        public const int MCADCMD_SMCOMMAND_LINECOEFFICIENT = 33013;
        public const int MCADCMD_SMCOMMAND_LINECYLINDERRADIUS = 33014;
        public const int MCADCMD_SMCOMMAND_LINECYLINDERS = 33015;
        public const int MCADCMD_SMCOMMAND_LINEDIRECTION = 33016;
        public const int MCADCMD_SMCOMMAND_LINENORMAL = 33017;
        public const int MCADCMD_SMCOMMAND_LINETHICKNESS = 33018;
        public const int MCADCMD_SMCOMMAND_OPERATIONTYPERIBS = 33019;
        public const int MCADCMD_SMCOMMAND_PROFILE_WIDTH = 33020;
        public const int MCADCMD_SMCOMMAND_RADIUS_CONCAVE = 33021;
        public const int MCADCMD_SMCOMMAND_RADIUS_CONVEX = 33022;
        public const int MCADCMD_SMCOMMAND_REVERSEOPERATIONDIR = 33023;
        public const int MCADCMD_SMCOMMAND_RIB_CONCAVE = 33024;
        public const int MCADCMD_SMCOMMAND_RIB_CONV = 33025;
        public const int MCADCMD_SMCOMMAND_RULED_BASE_IS_GENER_NORM = 33026;
        public const int MCADCMD_SMCOMMAND_SELECTCONTOUR_BASE = 33027;
        public const int MCADCMD_SMCOMMAND_SELECTCONTOUR_SECOND_BASE = 33028;
        public const int MCADCMD_SMCOMMAND_SELECT_MODEL_EDGE = 33029;
        public const int MCADCMD_SMCOMMAND_SETTYPEGAPSHIFT = 33030;
        public const int MCADCMD_SMCOMMAND_VARIABLE_OFFSET_RIBS = 33031;
    }
}

namespace Pelvira.Mc3D
{
    public abstract partial class McCustom3dFeature
    {
        /// <summary>Set by a feature when its geometry (or only its position) changed since the last build.</summary>
        public virtual bool GeomChanged { get; set; }
        public virtual bool PosChanged { get; set; }

        /// <summary>Grips of the feature: none unless the feature adds them.</summary>
        public virtual bool GetGripPoints(Pelvira.CustomObjectBase.GripPointsInfo info) => false;

        /// <summary>Called before the feature is erased from the document.</summary>
        public virtual void OnErase() { }

        // The host's steps around a profile-based feature's update, edit and read (the engine's: plain).
        protected bool _UpdateProlog(out bool recovered, out hresult retCode, out hresult retCodeIfDefault, object context = null) { recovered = false; retCode = retCodeIfDefault = hresult.s_Ok; return true; }
        protected hresult _UpdateEpilog(object context = null) => hresult.s_Ok;
        /// <summary>What changed in the feature's model at the last change (geometry, position).</summary>
        public McItemModelChangeCause ObjectModelChangeCause { get; set; }
        protected void _Update_ProcessPosChanged_ForProfileBaseedFeature() { }
        protected void _EditProlog_ForProfileBaseedFeature() { }
        protected void _EditEpilog_ForProfileBaseedFeature() { }
        protected hresult _EndRead() => hresult.s_Ok;
        protected void _SetInternalFeratureTfm(Pelvira.Geometry.Matrix3d tfm) { }
        public hresult _SetBaseProfileID_ForProfileBaseedFeature(McObjectId profileId, SketchProfile profile, ref McObjectId id, ref bool isLost)
        {
            id = profileId;
            isLost = profileId.IsNull;
            return hresult.s_Ok;
        }
    }

    [Flags]
    public enum McItemModelChangeCause { Mc3dItemModelChangeCauseGeometry = 1, Mc3dItemModelChangeCausePosition = 2 }

    public interface ISmBend : ISmBendCommon { }
    public interface ISmUnbend : ISmFeature { }
    public interface ISmFlanging : ISmEdgeCommon { }
}

namespace Pelvira.Runtime
{
    /// <summary>Version of a custom 3D feature's stored data.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class Custom3dFeatureAttribute : Attribute
    {
        public int Version { get; set; }
    }
}

namespace Pelvira.Mc3D
{
    using System.Collections.Generic;
    using Pelvira.DatabaseServices;
    using Pelvira.Geometry;

    public partial class PlanarSketch
    {
        /// <summary>The plane or face the sketch lies on (the engine's: none here).</summary>
        public McObjectId PlanarEntityID { get; set; }
        public Plane3d Plane => new Plane3d();
        public SketchProfile CreateProfile() => null;
        public List<EntityGeometry> GetGeometry() => new List<EntityGeometry>();
        public List<EntityGeometry> GetGeometry(bool withProjection) => GetGeometry();
        public Dictionary<McObjectId, EntityGeometry> GetAllItemsGeometry(bool sketchCS) => new Dictionary<McObjectId, EntityGeometry>();
    }

    public partial class SketchProfile
    {
        public bool IsEmpty => true;
        public Plane3d Plane => new Plane3d();
        /// <summary>Counts the changes of the profile's geometry (the engine's: none here).</summary>
        public uint GeomChangesLevel => 0;
        public EntityGeometry GetCurve() => null;
        public Polyline3d GetCurve(bool sketchCS) => null;
        public void InitAsSingleOpenCurveProfile() { }
        public bool AddOrRemoveRegionByGsMarkers(IEnumerable<int> markers) => false;
    }

    public partial class SketchProfileSelector
    {
        /// <summary>The profile picked by Select and the id of the menu item that ended it.</summary>
        public SketchProfile Profile { get; private set; }
        public int CommandID { get; private set; }
        public bool Init(bool allowChangeSketch, SketchProfile.GeomType types, ModelingMode mode, SketchProfile profile) { Profile = profile; return true; }
        public void Terminate() { }

        /// <summary>
        /// Asks on the command line: a typed menu name (keywords "ids\nlocal names\nglobal names") ends
        /// with Command and its id; an empty line or the end of input finishes; the stand-in engine
        /// picks no geometry, so anything else asks again.
        /// </summary>
        public InputResult.ResultCode Select(string prompt, string keywords, EntityGeomType types)
        {
            Console.Write(prompt + " ");
            string line = Console.In.ReadLine()?.Trim();
            if (string.IsNullOrEmpty(line))
                return InputResult.ResultCode.Finish;
            string[] parts = keywords.Split('\n');
            string[] ids = parts[0].Split(';');
            for (int i = 1; i < parts.Length; i++)
            {
                int k = Array.IndexOf(parts[i].Split(';'), line);
                if (k >= 0 && int.TryParse(ids[Math.Min(k, ids.Length - 1)], out int id))
                {
                    CommandID = id;
                    return InputResult.ResultCode.Command;
                }
            }
            return InputResult.ResultCode.Normal;
        }
    }

    public partial class HistoryItem
    {
        /// <summary>Whether this item is built on the item id (the engine's dependency graph: none here).</summary>
        public bool DoesDependOn(McObjectId id) => false;
    }

    public partial class Mc3dSolid
    {
        /// <summary>The solid's model in the 3D modeller (the kernel's: none here).</summary>
        public System.IntPtr _Get3dModelFromModeler() => System.IntPtr.Zero;
        public void _Set3dModelFromModeler(System.IntPtr model) { }
    }

    public partial class Service
    {
        // The engine's links between the modeller's faces, edges and vertices and the document: plain.
        public static void AssignRefKeysToNative3dModel(System.IntPtr model) { }
        public static void SetNativeFEVColor(System.IntPtr item, System.Drawing.Color color) { }
        public static EntityGeometry GetGeometryForNativeFEV(System.IntPtr item) => null;
        public static System.IntPtr GetFEVNativePtr(McObjectId idFEV) => System.IntPtr.Zero;
        public static McObjectId GetFeatureObjectIdForFEV(McObjectId idFEV) => McObjectId.Null;
        public static bool Set3dModelForSolid(McObjectId idSolid, System.IntPtr model, bool keepIds) => false;
        public static McObjectId CreateAndAddAlienSolidToDoc(McDocument doc) => McObjectId.Null;
        public static System.IntPtr BooleanOpenNative(System.IntPtr target, System.IntPtr tool, BoolOperType op) => System.IntPtr.Zero;
        public static bool CheckShellSelfInt_c3d(System.IntPtr shell, int mode) => false;
        public static void BeginEdit3dItem(McObjectId id) { }
        public static void EndEdit3dItem(McObjectId id) { }
        public static void ExitSketchEditMode() { }
        public static void accErrorStatus(McObjectId id, string message, HistoryItem.ErrorSeverity severity, HistoryItem.HealingActionType action) { }
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class McDocument
    {
        /// <summary>An id relative to this document as an id in the whole session: ids here are absolute.</summary>
        public McObjectId GetAbsoluteId(McObjectId id) => id;
    }

    public partial class InputJig
    {
        public Pelvira.Mc3D.ModelingMode Modeling3dMode { get; set; }
        /// <summary>Asks for an object (its handle, "0x1F") on the command line.</summary>
        public InputResult SelectObject(string prompt) => ReadPoint(prompt);
    }
}

namespace Pelvira.DatabaseServices.StandardObjects
{
    public partial class DbCurve
    {
        /// <summary>The curve's geometry (the engine's: none here).</summary>
        public Pelvira.Geometry.Curve3d Curve => null;
    }
}

namespace Pelvira.DatabaseServices.DocumentVariables
{
    /// <summary>Where FindNumericVariable looks for a variable and how it treats what it finds.</summary>
    public enum ChangePathType { CURENT_PATH }
    public enum ChangeMethodType { DONT_CHANGE, CHANGE_GET }

    public sealed partial class DocumentVariablesManager
    {
        // The variables' links to their owners (the engine's: plain, as GetVariableHostObjectId).
        public McObjectId IdHostDoc => McObjectId.Null;
        public McObjectId FindNumericVariable(McObjectId owner, ChangePathType path, ChangeMethodType method) => McObjectId.Null;
        public void SetDefaultVariableParent(McObjectId variableId) { }
        public bool SetVariableParent(McObjectId variableId, McObjectId parentId) => false;
        public bool SetVariableName(McObjectId variableId, string name, bool makeUnique = false) => false;
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class McStyle
    {
        /// <summary>The layer new objects go on: the default layer "0".</summary>
        public string CurrentLayerName() => "0";
        /// <summary>A layer of the active document by name.</summary>
        public McLayer GetLayer(string name) => McDocumentsManager.GetActiveDoc()?.m_layers.TryGetValue(name, out McLayer layer) == true ? layer : null;
    }

    public partial class McLayer
    {
        public bool IsLocked { get; set; }
    }
}

namespace Pelvira.DatabaseServices.DocumentVariables
{
    /// <summary>How an object is opened (the engine opens in one way here).</summary>
    public enum OpenMode { ForRead, ForWrite }
}

namespace Pelvira.DatabaseServices
{

    public partial class McDbObject
    {
        public bool IsErased => this is McDbEntity e && (e.StatusFlags & McDbObjectStateFlags.Erased) != 0;
    }

}

namespace Pelvira
{
    public partial struct McObjectId
    {
        public McObject GetObject(DatabaseServices.DocumentVariables.OpenMode mode) => GetObject();
    }
}

namespace Pelvira.DatabaseServices.DocumentVariables
{
    /// <summary>A variable of the document's variables manager (the engine's object: no limits kept here).</summary>
    public class DocumentVariable : McObject
    {
        public void SetVariableValueConstraints(double minValue, double maxValue) { }
    }

    public sealed partial class DocumentVariablesManager
    {
        /// <summary>A variable of owner holding the expression's value.</summary>
        public McObjectId AddVariable(McObjectId owner, string name, string expression, VariableValueType type) =>
            double.TryParse(expression, out double value) ? AddVariable(value) : McObjectId.Null;

        public bool GetVariableExpression(McObjectId variableId, out string expression) => (expression = GetVariableExpression(variableId)) != null;
    }
}

namespace Pelvira
{
    using Pelvira.Symbols;

    public static class For012Extensions
    {
        /// <summary>Within a tolerance.</summary>
        public static bool FEQ(this double a, double b, double tolerance) => Math.Abs(a - b) <= tolerance;

        /// <summary>The loops of a face (the engine's geometry: an empty outer loop here).</summary>
        public static LocationLoops GetFaceLoops(this McObjectId faceId) => new LocationLoops(new Pelvira.Geometry.Polyline3d());
    }
}

namespace Pelvira.CustomObjectBase
{
    public partial class McSmartGrip<T>
    {
        /// <summary>The normal of the grip's arrow plane.</summary>
        public Pelvira.Geometry.Vector3d Normal { get; set; }
    }
}
