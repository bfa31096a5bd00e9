// Pelvira API members that 044 (PeldeNor, 3D animation) calls. The document's named binary data
// (where the animations are saved) and object handles work on the in-memory document; what only
// the engine knows (views, cameras, highlighting, transient graphics, 3D selection, constraints,
// document variables, snapping) answers plainly.
using System;
using System.Collections.Generic;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace Pelvira
{
    public partial struct McObjectId
    {
        /// <summary>The object's handle in its document; 0 when no document holds it.</summary>
        public long Handle
        {
            get
            {
                long handle = 0;
                McObjectId docId = Null;
                return ToHandle(ref handle, ref docId) ? handle : 0;
            }
        }
    }
}

namespace Pelvira.Mc3D
{
    public partial class Service
    {
        // The 3D modelling tolerance: equal points and vectors.
        public static Tolerance Tol3d => Tolerance.Global;

        /// <summary>Whether the 3D view shows the assembly (explosion) scheme state.</summary>
        public static bool IdAssemblySchemeMode { get; set; }

        /// <summary>The engine's interactive pick of objects and a move vector; false (cancelled) here.</summary>
        public static bool SelectTranslationData(ref List<McObjectId> selectionData, ref List<McObjectId> newSelection, ref Vector3d moveVector) => false;

        /// <summary>The engine's interactive pick of objects, an axis and an angle; false (cancelled) here.</summary>
        public static bool SelectRotationData(ref List<McObjectId> selectionData, ref List<McObjectId> newSelection, ref Line3d axis, ref double angle) => false;
    }

    public partial class Mc3dConstraint
    {
        public string Name => string.Empty;
        public double Value { get; set; }
        public McObjectId FirstObjectId => McObjectId.Null;
        public McObjectId SecondObjectId => McObjectId.Null;
        public void HighlightGeometry(bool bHighlight, Matrix3d tfm) { }
    }

    public partial class Mc3dSolid
    {
        public static new Guid TypeID => typeof(Mc3dSolid).GUID;
        public string PartName => string.Empty;
        /// <summary>The parts of an assembly; the engine's, none here.</summary>
        public List<McObjectId> GetPartContents(bool bRecursive) => new List<McObjectId>();
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class McDocument
    {
        private readonly Dictionary<string, byte[]> m_binaryData = new Dictionary<string, byte[]>();

        public static McDocument GetDocument(McObjectId docId) => McDocumentsManager.GetDocument(docId);

        public bool IsModel => true;

        /// <summary>The data saved under the name in the document; null when none.</summary>
        public byte[] ReadBynaryData(string name) => name != null && m_binaryData.TryGetValue(name, out byte[] data) ? data : null;

        public bool WriteBynaryData(string name, byte[] data)
        {
            if (name == null)
                return false;
            m_binaryData[name] = data;
            return true;
        }
    }

    public partial class McDbEntity
    {
        public double Visibility { get; set; } = 1;
        public void Highlight(bool bHighlight) { }
        public Matrix3d GetEcsTransform() => Matrix3d.Identity;
    }

    public partial class McEntity
    {
        public bool TryModify() => true;
    }

    public partial class InputJig
    {
        public OsnapOverrideMode SnapOverrideMode { get; set; }
        public AutoSnapMode AutoSnap { get; set; }
        public OsnapModeMask SnapMode { get; set; }
        public Osnap3dOverrideMode Snap3dOverrideMode { get; set; }
        public int SnapMode3D { get; set; }
        /// <summary>Asks on the application's command line for a whole number: false for an empty or non-numeric answer.</summary>
        public bool GetIntNumber(string prompt, out int value, int defaultValue)
        {
            System.Console.Write(prompt + " ");
            value = defaultValue;
            return int.TryParse(System.Console.In.ReadLine(), out value);
        }
        /// <summary>Ends a prompt the jig waits in.</summary>
        public void Terminate() { m_terminated = true; }
    }
}

namespace Pelvira.Mc3D
{
    public partial class HistoryItem
    {
        public bool IsSuppressed { get; set; }
    }
}

namespace Pelvira.DatabaseServices.StandardObjects
{
    public partial class McBlockRef
    {
        public static new Guid TypeID => typeof(McBlockRef).GUID;
        /// <summary>The reference's block-to-world transform: its insertion point alone here.</summary>
        public Matrix3d Tfm => Matrix3d.Displacement(InsertPoint.GetAsVector());
        public Point3d InsertPoint { get; set; }
        public string BlockName { get; set; } = string.Empty;
    }
}

namespace Pelvira.DatabaseServices.DocumentVariables
{
    public sealed partial class DocumentVariablesManager
    {
        // The engine keeps the variables' expressions, names and hosts; none here.
        public string GetVariableExpression(McObjectId variableId) => null;
        public bool SetVariableExpression(McObjectId variableId, string strExpression) => false;
        public McObjectId GetVariableHostObjectId(McObjectId variableId) => McObjectId.Null;
        public string GetVariableName(McObjectId variableId) => string.Empty;
        public bool GetVariableValue(McObjectId variableId, out double value) { value = 0.0; return false; }
    }
}

namespace Pelvira.ApplicationServices
{
    public partial class NativeView
    {
        // The view's camera and redraw belong to the renderer.
        public void Update() { }
        public bool GetCamera(ref Point3d eye, ref Point3d target, ref Vector3d up, ref bool perspective, ref double scaleOrAngle) => false;
        public bool SetCamera(Point3d eye, Point3d target, Vector3d up, bool perspective, double scaleOrAngle, bool bRegen) => false;
    }
}

namespace Pelvira.Graphics
{
    public partial class McTransientGraphics
    {
        // Temporary graphics drawn over the view by the renderer: handles count up, nothing is drawn.
        private int m_lastHandle;
        public int Show(EntityGeometry geometry) => geometry == null ? 0 : ++m_lastHandle;
        public void Hide(int handle) { }
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class McUndoPoint
    {
        // The engine's undo record of the changes made after Start: here the property values of the
        // active document's objects (an entity's are its own, not its primitive's) as Start found
        // them (a second Start keeps the first record), which Undo puts back.
        System.Collections.Generic.List<(McPropertySource Owner, System.Collections.Generic.Dictionary<mcsPropertyType, System.Collections.Generic.Dictionary<string, object>> Values)> m_record;
        public void Start()
        {
            if (m_record != null)
                return;
            m_record = new System.Collections.Generic.List<(McPropertySource, System.Collections.Generic.Dictionary<mcsPropertyType, System.Collections.Generic.Dictionary<string, object>>)>();
            foreach (McObject o in McDocumentsManager.GetActiveDoc().m_objects.Values)
                if (((McObject)(o as McDbEntity)?.m_entity ?? o) is McPropertySource owner)
                    m_record.Add((owner, System.Linq.Enumerable.ToDictionary(owner.m_propertyValues, p => p.Key, p => new System.Collections.Generic.Dictionary<string, object>(p.Value))));
        }
        public void Undo()
        {
            if (m_record == null)
                return;
            foreach (var record in m_record)
            {
                record.Owner.m_propertyValues.Clear();
                foreach (var values in record.Values)
                    record.Owner.m_propertyValues[values.Key] = new System.Collections.Generic.Dictionary<string, object>(values.Value);
            }
        }
    }
}

namespace Pelvira.ApplicationServices
{
    public static partial class McNativeGate
    {
        /// <summary>Whether another editor (e.g. of a block in place) holds the drawing; none here.</summary>
        public static bool IsExternalEditorActive() => false;
    }
}
