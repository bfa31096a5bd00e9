// API members 022_PelviraArchitecture calls that the API lacked.
namespace Pelvira.DatabaseServices
{
    public partial class McEntity
    {
        /// <summary>Places the object with the default insertion mode.</summary>
        public virtual hresult PlaceObject()
        {
            return PlaceObject(PlaceFlags.eNone);
        }
    }
}

namespace Pelvira.AplicationServices
{
    using System;
    using System.Linq;

    public sealed partial class ObjectEventArgs
    {
        /// <summary>True when the object is of one of the types (its primitive's or its entity's); an empty type id names no type.</summary>
        public bool IsObjectType(Guid[] types) => types.Any(t => t != Guid.Empty && Pelvira.ApplicationServices.McNativeGate.QuickKindOf(ObjectId, t));
    }
}

namespace Pelvira.DatabaseServices
{
    using System;
    using Pelvira.Geometry;

    public partial class InputJig
    {
        public partial class AreaManager
        {
            /// <summary>The first object of the type in the active document whose bounds hold the point (2D), else Null.</summary>
            public static McObjectId GetAreaObjectAround(Point3d pnt, Guid typeId)
            {
                foreach (McObjectId id in McDocumentsManager.GetActiveDoc().m_handles)
                {
                    if (!Pelvira.ApplicationServices.McNativeGate.QuickKindOf(id, typeId))
                        continue;
                    BoundBlock box = McObjectManager.GetObject(id)?.Cast<McDbEntity>()?.BoundingBox;
                    if (box != null && box.Contains(new Point3d(pnt.X, pnt.Y, box.MinPoint.Z)))
                        return id;
                }
                return McObjectId.Null;
            }
        }
    }

    public partial class McDbObject
    {
        public void RemoveReactor(McObjectId id, bool persistent) { }
    }

    public partial class McLayerStyle
    {
        /// <summary>The layer of objects that are not plotted.</summary>
        public string DefUnplottedLayerName { get; set; } = "Defpoints";
    }
}

namespace Pelvira.Services
{
    public static class McContourBuilderExtensions
    {
        /// <summary>The build method the builder used last.</summary>
        public static ContourBuildMethod GetLastMethod(this McContourBuilder builder) => builder.GetLastMethod();
    }
}

namespace Pelvira.Symbols
{
    public partial class McAnnotation
    {
        public Pelvira.Geometry.Point3d TextPosition { get; set; }
    }
}

namespace Pelvira.Objects
{
    using System.Collections.Generic;
    using Pelvira.Geometry;

    public partial class McParametricObject
    {
        /// <summary>The object's class in its library (e.g. "Architecture") and its name there.</summary>
        public string ClassType { get; set; } = "";
        public string ClassName { get; set; } = "";
        /// <summary>The object's plan contours: the engine's, so the stand-in holds none.</summary>
        public List<Polyline3d> Contours => new List<Polyline3d>();
    }
}

namespace Pelvira.Architecture
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Pelvira.Geometry;

    // The stair's class id (Mono gives classes without a Guid attribute an empty Type.GUID).
    [System.Runtime.InteropServices.Guid("5D3C2A6E-8B1F-4C7A-9E2D-0F4B6A8C1E37")]
    public partial class McPTStair
    {
        public static Guid TypeID => typeof(McPTStair).GUID;
        /// <summary>The stair's plan contours: the engine's, so the stand-in holds none.</summary>
        public List<Polyline3d> Contours => new List<Polyline3d>();
    }

    /// <summary>The drawing's material library as a collection of materials.</summary>
    public interface IMaterialCollection : ICollection<Material>
    {
        void AddRange(IEnumerable<Material> items, bool bAddPostfix);
        bool TryGetMaterial(string materialName, out Material material);
    }

    public partial class MaterialLibrary
    {
        static List<IMaterial> s_materials = new List<IMaterial>();
        static IMaterialCollection s_collection;

        /// <summary>The library as a collection: the plug-in's IMaterialCollection, found among the loaded assemblies.</summary>
        public static IMaterialCollection Materials => s_collection ?? (s_collection = (IMaterialCollection)Activator.CreateInstance(
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .First(t => !t.IsAbstract && typeof(IMaterialCollection).IsAssignableFrom(t)), true));

        public List<string> GetMaterialNames() => s_materials.Select(m => m.Name).ToList();

        public bool TryGetMaterial(string name, ref IMaterial material)
        {
            IMaterial found = s_materials.FirstOrDefault(m => m.Name == name);
            if (found == null)
                return false;
            material = found;
            return true;
        }

        public void SetMaterials(List<IMaterial> materials) => s_materials = new List<IMaterial>(materials);
    }
}

namespace Pelvira.CustomObjectBase
{
    public partial class GeometryBuilder
    {
        public void DrawPolyline(Pelvira.Geometry.Point3d[] points) => DrawPolyline(new Pelvira.Geometry.Polyline3d(points));
    }
}

namespace Pelvira
{
    /// <summary>More tolerant comparisons of doubles in extension form (Pelvira.Bim.Util's).</summary>
    public static class DoubleComparisonExtensions
    {
        public static bool FNE(this double a, double b) => Pelvira.Bim.Util.FNE(a, b);
        public static bool FGE(this double a, double b) => Pelvira.Bim.Util.FGE(a, b);
        public static bool FLT(this double a, double b) => Pelvira.Bim.Util.FLT(a, b);
    }
}

namespace Pelvira.Architecture
{
    public partial class MaterialLayer
    {
        /// <summary>Whether Width is a share of the object's thickness rather than a length.</summary>
        public bool WidthIsRelative { get; set; }
    }
}
