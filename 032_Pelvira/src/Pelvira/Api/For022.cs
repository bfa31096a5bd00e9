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

namespace Pelvira.Architecture
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using Pelvira.DatabaseServices;
    using Pelvira.Geometry;

    public enum McRoomDrawType { McRdDrawNameArea, McRdDrawNumber, McRdDrawArea, McRdDrawNameFinishedArea, McRdDrawFinishedArea, McRoomDrawTypeCount }

    public partial class MaterialLayer
    {
        public MaterialLayer(double width)
        {
            m_Width = width;
        }
    }

    // The room's class id (Mono gives classes without a Guid attribute an empty Type.GUID).
    [System.Runtime.InteropServices.Guid("2B7E51C4-6A3D-4F08-9C1E-7D5A3B9F0E42")]
    public partial class McRoom
    {
        /// <summary>The properties every room has (the room dialog's parameters), empty at first.</summary>
        static readonly string[] s_propertyNames = { "number", "description", "category", "group", "Floor", "appartment_type", "label_flooring", "mc_flooring_type", "mc_flooring_emf" };

        public McRoom()
        {
            foreach (string name in s_propertyNames)
                ObjectProperties[name] = "";
        }

        public static Guid TypeID => typeof(McRoom).GUID;

        /// <summary>A standard marker of the room: its kind and where it stands.</summary>
        public struct StandardMarkerInfo
        {
            public McRoomDrawType markerType;
            public Point3d location;
        }

        readonly List<StandardMarkerInfo> m_standardMarkers = new List<StandardMarkerInfo>();
        List<McObjectId> m_markers = new List<McObjectId>();
        List<long> m_markerUids = new List<long>();

        public IList<StandardMarkerInfo> StandardMarkers => m_standardMarkers.AsReadOnly();

        public bool HasStandardMarker(McRoomDrawType markerType) => m_standardMarkers.Any(m => m.markerType == markerType);

        public void AddStandardMarkerAtLocation(McRoomDrawType markerType, Point3d location) =>
            m_standardMarkers.Add(new StandardMarkerInfo { markerType = markerType, location = location });

        public void RemoveStandardMarker(McRoomDrawType markerType) => m_standardMarkers.RemoveAll(m => m.markerType == markerType);

        /// <summary>The markers from the marker base placed for the room (objects of the drawing) and, at the same index, their uids in the base.</summary>
        public ICollection<McObjectId> MarkersFromBase => m_markers.AsReadOnly();
        public ICollection<long> MarkersUIDS => m_markerUids.AsReadOnly();

        public void SetMarkersFromBase(IEnumerable<McObjectId> ids, IEnumerable<long> uids)
        {
            m_markers = ids.ToList();
            m_markerUids = uids.ToList();
        }

        /// <summary>Drops the links to markers that the drawing no longer holds.</summary>
        public void VerificationIncludedMarkers()
        {
            for (int i = m_markers.Count - 1; i >= 0; i--)
            {
                if (McObjectManager.GetObject(m_markers[i]) == null)
                {
                    m_markers.RemoveAt(i);
                    if (i < m_markerUids.Count)
                        m_markerUids.RemoveAt(i);
                }
            }
        }

        public Matrix3d OCS
        {
            get { return DbEntity.OCS; }
            set { DbEntity.OCS = value; }
        }

        /// <summary>The room's hatch; null when it has none.</summary>
        public EntityGeometry HatchEntRoom { get; set; }

        public bool DisplayHatch => HatchEntRoom != null && HatchEntRoom.Visible;

        public bool ShowBorder { get; set; }

        /// <summary>The extents of a standard marker: the engine draws the markers, so the stand-in's have no size and stand at the room's centre.</summary>
        public BoundBlock MarkerBoundBlock(McRoomDrawType markerType)
        {
            Point3d center = Loops.Count > 0 ? Loops[0].External.boundBlock().Center : Point3d.Origin;
            return new BoundBlock(center, center);
        }

        /// <summary>A picture of a standard marker: the engine draws it, so the stand-in's is blank.</summary>
        public Image GetMarkerImage(McRoomDrawType markerType, int width, int height)
        {
            var image = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(image))
                g.Clear(Color.White);
            return image;
        }

        /// <summary>Asks for the room's contour again (the engine's contour builder) and takes it; false when none is given.</summary>
        public bool RebuildContour()
        {
            Pelvira.Symbols.LocationLoops loops = new Pelvira.Services.McContourBuilder().BuildContour(default(Pelvira.Services.ContourBuildMethod));
            if (loops == null)
                return false;
            Loops.Clear();
            Loops.Add(loops);
            return true;
        }
    }
}

namespace Pelvira.Symbols
{
    using System;
    using Pelvira.Geometry;

    public partial class McAnnotation
    {
        public static Guid TypeID => typeof(McAnnotation).GUID;

        /// <summary>Places the annotation: its leader from basePoint (on the object objectId) to its text at textPosition.</summary>
        public void Place(Point3d basePoint, McObjectId objectId, Point3d textPosition)
        {
            TextPosition = textPosition;
        }

        /// <summary>The extents of the text: the engine draws it, so the stand-in's have no size.</summary>
        public BoundBlock TextBounds => new BoundBlock(TextPosition, TextPosition);
    }
}

namespace Pelvira.DatabaseServices
{
    using System.Collections.Generic;
    using System.IO;
    using Pelvira.Geometry;

    public partial class McDbEntity
    {
        /// <summary>The object's coordinate system.</summary>
        public Matrix3d OCS { get; set; } = Matrix3d.Identity;
    }

    public partial class McUndoPoint
    {
        public McUndoPoint(bool start)
        {
            if (start)
                Start();
        }

        public void UpdateModifiedObjects() { }
    }

    public partial class McDocument
    {
        public List<McObjectId> GetBlocks() => new List<McObjectId>();

        /// <summary>Copies the objects into a block of the target document: the drawing format is the engine's, so nothing is copied here.</summary>
        public void CopyObjects(List<McObjectId> ids, McDocument target, string blockName) { }

        public void Save()
        {
            if (m_path != null)
                SaveAs(m_path);
        }

        /// <summary>The engine's block chooser: the stand-in's documents hold no blocks, so none is chosen.</summary>
        public bool ShowSelectBlockForm(ref string name, out McObjectId blockId, System.IntPtr parent)
        {
            blockId = McObjectId.Null;
            return false;
        }
    }

    public static partial class McDocumentsManager
    {
        /// <summary>Opens the drawing at path without making it active; null when there is none.</summary>
        public static McDocument OpenDocument(string path, bool readOnly, bool hidden) => File.Exists(path) ? OpenDocument(path, false) : null;
    }

    public partial class ObjectFilter
    {
        public ObjectFilter() { }

        /// <summary>A filter on the active document, or on none yet (documents then added with AddDocId).</summary>
        public ObjectFilter(bool currentDocument)
        {
            if (currentDocument)
                SetCurrentDocument();
        }
    }
}

namespace Pelvira.ApplicationServices
{
    using System.Collections.Generic;

    public partial class McEmfParams
    {
        public System.Drawing.Color BgrColor { get; set; }
        public bool SquareEmf { get; set; }
        public bool UseWidth { get; set; }
    }

    public static partial class McNativeGate
    {
        /// <summary>A metafile picture of the objects: the engine draws it, so the stand-in gives none (null).</summary>
        public static System.Drawing.Imaging.Metafile CreateEmf(List<McObjectId> ids, McEmfParams parameters) => null;
    }
}

namespace Pelvira.DatabaseServices
{
    using System.Collections.Generic;
    using Pelvira.AplicationServices;
    using Pelvira.Geometry;

    public static partial class McObjectManager
    {
        /// <summary>
        /// The application's edit of picked objects: GlobalEvents.EditObjects, and, when no handler
        /// completes the edit, each entity's own OnEdit.
        /// </summary>
        public static void EditObjects(List<McObjectId> ids, Point3d pnt)
        {
            var args = new EditObjectsArgs { m_ids = ids, m_pnt = pnt };
            GlobalEvents.FireEditObjects(args);
            if (args.EditComplete)
                return;
            foreach (McObjectId id in ids)
                (GetObject(id) as McEntity)?.OnEdit(pnt, McEntity.EditFlags.Modal);
        }
    }
}
