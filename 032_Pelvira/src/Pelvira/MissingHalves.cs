/*
 * Fills in members of partial classes across several namespaces with fixed answers or plain
 * managed state. Geometry, solid and constraint queries return null, false, -1, a default value or
 * a new empty list, so callers see no solid, no constraints and no arrow rather than an error.
 * Serialization hooks return s_Ok without reading or writing anything. The project-node, wall
 * sub-object and wall material-layer collections each keep their items in a private List that
 * their overrides read and change directly, and the material-layer collection passes each incoming
 * layer through ConvertLayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pelvira.Geometry;

// Members that classes of 032 declare through an interface or abstract base but whose bodies
// lived in the native half of the product. Queries of the native geometry engine answer
// "none"; the rest keep their state in managed fields.

namespace Pelvira.Mc3D
{
    public partial class Mc3dSolid
    {
        /// <summary>
        /// Callers get null here and must treat the body as absent.
        /// </summary>
        public SolidBody GetSolidBody() { return null; }
        public bool CanBeConstrained { get { return false; } }
        /// <summary>
        /// Each call builds a new list, so a caller that fills it changes nothing held by the
        /// solid.
        /// </summary>
        public List<Mc3dConstraint> GetAttached3dConstraints() { return new List<Mc3dConstraint>(); }
    }

    public partial class PlanarSketch
    {
        public bool CanBeConstrained { get { return false; } }
        public List<Mc3dConstraint> GetAttached3dConstraints() { return new List<Mc3dConstraint>(); }
    }

    public partial class CoordSysObject
    {
        public bool CanBeConstrained { get { return false; } }
        public List<Mc3dConstraint> GetAttached3dConstraints() { return new List<Mc3dConstraint>(); }
    }

    public partial class SolidBody
    {
        /// <summary>
        /// MemberwiseClone is shallow: reference fields of the clone point to the same objects as
        /// the original's.
        /// </summary>
        public object Clone() { return MemberwiseClone(); }
    }

    internal partial class SolidBodyProp
    {
        /// <summary>
        /// Holds what SetValue last stored; GetValue returns null before the first SetValue.
        /// </summary>
        private object m_value;
        public override object GetValue() { return m_value; }
        internal void SetValue(object value) { m_value = value; }
    }

    public partial class FeatureEntity
    {
        /// <summary>How the feature joins the part; Inplace unless a feature says otherwise.</summary>
        public virtual PartFeatureOperation PartOperation { get; set; }
    }
}

namespace Pelvira.Objects
{
    public partial class McParametricObject
    {
        /// <summary>
        /// Null means this object has no solid body for callers.
        /// </summary>
        public Pelvira.Mc3D.SolidBody GetSolidBody() { return null; }
    }

    public partial class McEntityExtension
    {
        /// <summary>
        /// Nothing is added to info, so serializing through this method stores no data of the
        /// extension.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}

namespace Pelvira.DatabaseServices.StandardObjects
{
    public partial class McBlockRef
    {
        public bool CanBeConstrained { get { return false; } }
        public List<Pelvira.Mc3D.Mc3dConstraint> GetAttached3dConstraints() { return new List<Pelvira.Mc3D.Mc3dConstraint>(); }
    }
}

namespace Pelvira.Graphics
{
    public partial class McCxImage
    {
        /// <summary>
        /// Both hooks leave info untouched and report success.
        /// </summary>
        public hresult OnMcSerialization(McSerializationInfo info) { return hresult.s_Ok; }
        public hresult OnMcDeserialization(McSerializationInfo info) { return hresult.s_Ok; }
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class McGeomParam
    {
        /// <summary>
        /// Neither method calls the stream, and both report success.
        /// </summary>
        public hresult write(McStream stream) { return hresult.s_Ok; }
        public hresult read(McStream stream) { return hresult.s_Ok; }
    }
}

namespace Pelvira.DatabaseServices.Constraints
{
    public sealed partial class ConstraintInfo
    {
        private sealed partial class ConstraintObjectInfo
        {
            public McObjectId ObjectId { get; set; }
            /// <summary>
            /// SubentId has no setter and is never assigned here, so it keeps the default
            /// McObjectId.
            /// </summary>
            public McObjectId SubentId { get; }
            /// <summary>
            /// Fixed at -1, since nothing can set it.
            /// </summary>
            public int PolylineSegmentIndex { get; } = -1;
            public Point3d PointRefOnObject { get; set; }
        }
    }
}

namespace Pelvira.Symbols
{
    public partial class McArrowsExtension
    {
        /// <summary>
        /// Keyed by arrow id; filled only by SetArrow, and the finders below do not read it.
        /// </summary>
        private readonly Dictionary<int, Arrows> m_arrows = new Dictionary<int, Arrows>();

        /// <summary>Id of the arrow near pnt; the stand-in engine has no arrow geometry, so -1.</summary>
        public int FindArrowID(Point3d pnt, double Apperture) { return -1; }
        /// <summary>
        /// default(Arrows) is the enum's zero value.
        /// </summary>
        public Arrows FindArrowType(Point3d pnt, double Apperture) { return default(Arrows); }
        /// <summary>
        /// A second call with the same id replaces the earlier arrow; the result is true in every
        /// case.
        /// </summary>
        public bool SetArrow(Arrows arrow, int id) { m_arrows[id] = arrow; return true; }
        /// <summary>
        /// Lists every value Enum.GetValues yields for Arrows, with no filtering.
        /// </summary>
        public List<Arrows> GetAllowedArrows() { return Enum.GetValues(typeof(Arrows)).Cast<Arrows>().ToList(); }
    }
}

namespace Pelvira.CustomObjectBase
{
    public partial class McOverlappedBase
    {
        /// <summary>
        /// Plain auto-properties: OverlayOptions starts at its zero value and both doubles start at
        /// 0.
        /// </summary>
        public Pelvira.Constants.ObjectOverlays.OverlayOptionsEnum OverlayOptions { get; set; }
        public double ZLevel { get; set; }
        public double ZOrder { get; set; }
    }
}

namespace Pelvira.CustomObjectBase.Serialization
{
    internal partial class McRealObjectBinder
    {
        /// <summary>The type by its full name, else by its name moved from telvovel to MapiBaseTypes.</summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // With throwOnError false, Type.GetType yields null when the type is not found, and
            // only then is the fallback tried. For example, typeName "A.B" with assemblyName "X"
            // is first looked up as "A.B, X".
            return Type.GetType(typeName + ", " + assemblyName, false) ?? ResolveTypeMovedFromTelvovelToMapiBaseTypes(assemblyName, typeName);
        }
    }
}

namespace Pelvira
{
    public partial class McProperty
    {
        /// <summary>The standard values of the property as text: those of its value's type.</summary>
        public List<string> GetStandardStringValues()
        {
            // A converter whose type has no standard values returns null here, which the next line
            // turns into an empty list.
            var values = System.ComponentModel.TypeDescriptor.GetConverter(PropertyType).GetStandardValues();
            // Each value becomes text through Convert.ToString.
            return values == null ? new List<string>() : values.Cast<object>().Select(v => Convert.ToString(v)).ToList();
        }
    }
}

namespace Pelvira.Projects
{
    public partial class McNodeGroup
    {
        protected partial class NodeGroupIdCollection
        {
            private readonly List<McBasePrjNode> m_items = new List<McBasePrjNode>();
            /// <summary>
            /// getValues hands out the live list, not a copy, so the base class's changes through
            /// it go straight into the collection.
            /// </summary>
            protected override List<McBasePrjNode> getValues() { return m_items; }
            public override void Add(McBasePrjNode item) { m_items.Add(item); }
            public override void Clear() { m_items.Clear(); }
            public override bool Remove(McBasePrjNode item) { return m_items.Remove(item); }
        }
    }
}

namespace Pelvira.Architecture
{
    public partial class McPTBaseWall
    {
        public partial class WallSubObjectsCollection
        {
            private readonly List<McObjectId> m_items = new List<McObjectId>();
            /// <summary>
            /// Like the node collection, getValues returns the live list that Add, Clear and Remove
            /// change.
            /// </summary>
            protected override List<McObjectId> getValues() { return m_items; }
            public override void Add(McObjectId item) { m_items.Add(item); }
            public override void Clear() { m_items.Clear(); }
            public override bool Remove(McObjectId item) { return m_items.Remove(item); }
        }
    }

    public partial class McPTWall
    {
        private partial class WallMaterialLayerCollection
        {
            private readonly List<MaterialLayer> m_layers = new List<MaterialLayer>();
            /// <summary>
            /// The getter returns the layer as stored after conversion, not the object that was
            /// passed to the setter.
            /// </summary>
            public override MaterialLayer this[int index] { get { return m_layers[index]; } set { m_layers[index] = ConvertLayer(value); } }
            public override void Add(MaterialLayer materialLayer) { m_layers.Add(ConvertLayer(materialLayer)); }
            /// <summary>
            /// Goes through Add, so each item is converted one by one.
            /// </summary>
            public override void AddRange(IEnumerable<MaterialLayer> items) { foreach (var item in items) Add(item); }
            public override void Insert(int index, MaterialLayer materialLayer) { m_layers.Insert(index, ConvertLayer(materialLayer)); }
            public override void RemoveAt(int index) { m_layers.RemoveAt(index); }
            public override void Clear() { m_layers.Clear(); }
            public override int Count { get { return m_layers.Count; } }
            public override IEnumerator<MaterialLayer> GetEnumerator() { return m_layers.GetEnumerator(); }
        }
    }
}

namespace Pelvira.Ifc.IfcViewer
{
    public partial class McIfcEntity
    {
        private readonly List<IMcIfcEntity> m_children = new List<IMcIfcEntity>();
        private readonly Dictionary<string, object> m_attributes = new Dictionary<string, object>();

        public string Layer { get; set; }
        public bool IsVisible { get; set; } = true;
        public string IfcType { get; set; }
        public Matrix3d TransformationMatrix { get; set; } = Matrix3d.Identity;
        /// <summary>
        /// A new Guid is drawn when the entity is made and stays fixed for its lifetime.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();
        public int IfcId { get; set; }
        public IMcIfcEntity Parent { get; set; }

        public IEnumerable<IMcIfcEntity> GetChildren() { return m_children; }
        /// <summary>
        /// Only stName is kept as the key; the category and index are not stored, and a repeated
        /// name overwrites the earlier value.
        /// </summary>
        public void AddProperty(string stName, string stCategory, int iIfcCategoryIndex, object value) { m_attributes[stName] = value; }
        /// <summary>
        /// The mesh, color and transparency are not kept.
        /// </summary>
        public void AddMesh(Mesh mesh, System.Drawing.Color color, double transparency) { }
        /// <summary>
        /// Besides listing the child, this sets its Parent to this entity.
        /// </summary>
        public void AddChild(IMcIfcEntity mcObject) { m_children.Add(mcObject); mcObject.Parent = this; }
        public void ClearChildren() { m_children.Clear(); }
    }
}
