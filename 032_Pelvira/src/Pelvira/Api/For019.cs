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
