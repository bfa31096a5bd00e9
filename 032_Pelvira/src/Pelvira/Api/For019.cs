// API members called by 019_PelviraMc3DGUIMc3dHistory (the 3D history panel).

using System;
using System.Collections.Generic;

namespace Pelvira.Mc3D
{
    /// <summary>A spatial (3D) sketch in the history; its engine data are plain.</summary>
    public partial class Mc3dSketch : HistoryItem
    {
        public static new Guid TypeID => typeof(Mc3dSketch).GUID;
        public bool CanBeConstrained => false;
        public bool IsInEditMode { get; set; }
        public List<Mc3dConstraint> GetAttached3dConstraints() { return new List<Mc3dConstraint>(); }
        public List<McObjectId> GetContainingObjects() { return new List<McObjectId>(); }
    }

    // The type identifiers the history tree sorts objects by (IdentifiesObjectOfTypeID).
    public partial class HistoryItem { public static Guid TypeID => typeof(HistoryItem).GUID; }
    public partial class FeatureEntity { public static new Guid TypeID => typeof(FeatureEntity).GUID; }
    public partial class ArrayFeature { public static new Guid TypeID => typeof(ArrayFeature).GUID; }
    public partial class AssocMoveFeature { public static new Guid TypeID => typeof(AssocMoveFeature).GUID; }
    public partial class AssocRotateFeature { public static new Guid TypeID => typeof(AssocRotateFeature).GUID; }
    public partial class AssocScaleFeature { public static new Guid TypeID => typeof(AssocScaleFeature).GUID; }
    public partial class BooleanFeature { public static new Guid TypeID => typeof(BooleanFeature).GUID; }
    public partial class CoordSysObject { public static new Guid TypeID => typeof(CoordSysObject).GUID; }
    public partial class DrawingView { public static new Guid TypeID => typeof(DrawingView).GUID; }
    public partial class EdgeFeature { public static new Guid TypeID => typeof(EdgeFeature).GUID; }
    public partial class ElementaryParamBody { public static new Guid TypeID => typeof(ElementaryParamBody).GUID; }
    public partial class ExtrudeAlongPathFeature { public static new Guid TypeID => typeof(ExtrudeAlongPathFeature).GUID; }
    public partial class ExtrudeFeature { public static new Guid TypeID => typeof(ExtrudeFeature).GUID; }
    public partial class HoleFeature { public static new Guid TypeID => typeof(HoleFeature).GUID; }
    public partial class LoftFeature { public static new Guid TypeID => typeof(LoftFeature).GUID; }
    public partial class Mc3dConstraint { public static Guid TypeID => typeof(Mc3dConstraint).GUID; }
    public partial class McCustom3dFeature { public static new Guid TypeID => typeof(McCustom3dFeature).GUID; }
    public partial class ProjectionSketchEnt { public static new Guid TypeID => typeof(ProjectionSketchEnt).GUID; }
    public partial class RevolveFeature { public static new Guid TypeID => typeof(RevolveFeature).GUID; }
    public partial class Section { public static new Guid TypeID => typeof(Section).GUID; }
    public partial class ThicknessFeature { public static new Guid TypeID => typeof(ThicknessFeature).GUID; }
    public partial class ThreadFeature { public static new Guid TypeID => typeof(ThreadFeature).GUID; }
}

namespace Pelvira.Objects
{
    public partial class McParametricObject { public static Guid TypeID => typeof(McParametricObject).GUID; }
}

namespace Pelvira.DatabaseServices
{
    public partial class McDocument
    {
        /// <summary>The kind of 3D document (part, assembly, standard part), set when it is created.</summary>
        public Doc3dType Type3dOfDoc { get; set; }

        public bool IsLayout => !IsModel;

        /// <summary>An external reference document: none is loaded here.</summary>
        public bool IsXRef => false;
    }
}

namespace Pelvira
{
    public partial struct McObjectId
    {
        /// <summary>The id of the document that holds the object; Null when none does.</summary>
        public McObjectId IdHostDoc => DatabaseServices.McObjectManager.GetObject(this)?.m_ownerDoc?.ID ?? Null;

        /// <summary>The top document of the object's document (documents are not nested here).</summary>
        public McObjectId IdHostTopDoc => IdHostDoc;

        public string ShortString => ToString();

        public string DebugString => ToString();

        /// <summary>An id of a subentity (face, edge) of an object: ids here name whole objects.</summary>
        public bool IsSubEntity => false;

        /// <summary>The engine's number of the 3D feature the id names.</summary>
        public int DwordOf3dFeature => 0;
    }
}

namespace Pelvira.AplicationServices
{
    /// <summary>Queries a plug-in sends to the application through McContext.SendObject.</summary>
    public enum MsgType
    {
        Get_Is3DEnabled
    }
}

namespace Pelvira.DatabaseServices
{
    using System.Linq;

    public sealed partial class McSelectionSet
    {
        public int SetSelection(IEnumerable<McObjectId> ids) => SetSelection(ids.ToList());
        public void RemoveFromSelection(McObjectId id) => Remove(id);
    }

    public static partial class McObjectManager
    {
        private static int s_undoLocks;
        /// <summary>While locked, operations put no undo points of their own.</summary>
        public static void _LockUndoPoints() => s_undoLocks++;
        public static void _UnlockUndoPoints() => s_undoLocks--;
        /// <summary>The objects open for editing: none are, as no editor runs here.</summary>
        public static List<McObjectId> GetEditingObjects() => new List<McObjectId>();

        /// <summary>Tells the document that each object that it holds changed; returns how many.</summary>
        public static int UpdateObjects(List<McObjectId> ids)
        {
            int n = 0;
            foreach (McObjectId id in ids)
                if (GetObject(id) is McObject obj && obj.m_ownerDoc != null) { AplicationServices.GlobalEvents.FireObjectChanged(id); n++; }
            return n;
        }
    }

    public partial class McEntity
    {
        /// <summary>Announces a change (changesMask: numbers of the changes) before it is made.</summary>
        public bool TryModify(uint changesMask) => TryModify();
    }

    public partial class McDbObject
    {
        public McObjectId DocumentID => m_ownerDoc == null ? default(McObjectId) : m_ownerDoc.ID;
    }

    public partial class McDocument
    {
        public string Name => System.IO.Path.GetFileName(Path ?? string.Empty);
        /// <summary>A document never saved to a file.</summary>
        public bool IsNew => string.IsNullOrEmpty(Path);
    }
}

namespace Pelvira.AplicationServices
{
    public sealed partial class ChangesEventsArgs
    {
        // The engine's lists of the objects a change session touched: none are recorded here.
        public McObjectId[] getErased() => new McObjectId[0];
        public McObjectId[] getAppended() => new McObjectId[0];
        public McObjectId[] getChanged() => new McObjectId[0];
    }

    public static partial class McContext
    {
        private static ApplicationServices.McTabManager s_tabManager;
        /// <summary>The application's tab bar (palette tabs).</summary>
        public static ApplicationServices.McTabManager GetTabManager() => s_tabManager ?? (s_tabManager = new ApplicationServices.McTabManager());
        /// <summary>An integer option of the application's settings (section, name); none are stored, so the default.</summary>
        public static int GetIntOption(string name, int defaultValue, string section) => defaultValue;
    }
}

namespace Pelvira.ApplicationServices
{
    public partial class McTabManager
    {
        private readonly List<object> m_tabs = new List<object>();
        public McTabManager() { }
        /// <summary>Adds a control as a tab (name, system name, icon, transparent colour).</summary>
        public bool Add(object control, string name, string sysName, System.Drawing.Bitmap icon, System.Drawing.Color transparent)
        {
            if (control == null || m_tabs.Contains(control)) return false;
            m_tabs.Add(control);
            return true;
        }
        public bool Remove(object control) => m_tabs.Remove(control);
        public bool Activate(object control) => m_tabs.Contains(control);
    }

    public static partial class McNativeGate
    {
        /// <summary>The stand-in keeps no system variables (SetSystemVariable stores none): each reads as off.</summary>
        public static object GetSystemVariable(SystemVariable variable) => false;
        public static void SetSystemVariable(SystemVariable variable, object value) { }
    }
}

namespace Pelvira.Graphics
{
    public partial class McTransientGraphics
    {
        /// <summary>Shows the geometries as one preview; returns the handle of the last (0 for none).</summary>
        public int Show(List<Geometry.EntityGeometry> geometries)
        {
            int handle = 0;
            foreach (var geometry in geometries)
                handle = Show(geometry);
            return handle;
        }
    }
}

namespace Pelvira.Drawing.Geometry
{
    /// <summary>The dimension styles 019 formats a constraint's value in (UnitUtils' dim).</summary>
    public static class Mc
    {
        public const Pelvira.Units.Name MC_KOMPAS_DIM = Pelvira.Units.Name.MC_KOMPAS_DIM;
    }
}
