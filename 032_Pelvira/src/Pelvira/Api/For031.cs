// API members called by 031_Action3D (3D-modelling test commands).

using System;

namespace Pelvira.TransientServices
{
    /// <summary>Manager of transient (display-only) graphics; 031 names it in a using alias only.</summary>
    public static class McTransientManager
    {
    }
}

namespace Pelvira.ApplicationServices.Services
{
    /// <summary>Transaction manager of the document; 031 names it in a using alias only.</summary>
    public static class McTransactionManager
    {
    }

    /// <summary>A transaction scope of the document; 031 names it in a using alias only.</summary>
    public class McTransactionScope
    {
    }
}

namespace Pelvira.Geometry
{
    public sealed partial class BoundBlock
    {
        /// <summary>The diagonal from the minimum to the maximum corner: the block's extents.</summary>
        public Vector3d Diagonal => MaxPoint - MinPoint;
    }
}

namespace Pelvira.Geometry
{
    public partial class EntityGeometry
    {
        /// <summary>Another wrapper of the geometry other holds, as Clone makes.</summary>
        public unsafe EntityGeometry(EntityGeometry other) : this(other.m_pUmObj) { }

        /// <summary>The geometry kinds under the names the 3D tests compare.</summary>
        public static class GeometryTypes
        {
            public const EntityGeomType Dot3d = EntityGeomType.kPoint;
            public const EntityGeomType Polyline3d = EntityGeomType.kPolyline;
        }
    }
}

namespace Pelvira.Mc3D
{
    public partial class PlanarSketch
    {
        public static Guid TypeID => typeof(PlanarSketch).GUID;
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class ObjectFilter
    {
        /// <summary>
        /// Keeps objects inside bound. The bounds of objects are the engine's (McDbEntity.BoundingBox),
        /// which the in-memory document does not hold, so no object is left out here.
        /// </summary>
        public ObjectFilter SetBound(Pelvira.Geometry.BoundBlock bound)
        {
            return this;
        }
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class McDbObject
    {
        /// <summary>Takes the object out of its document.</summary>
        public bool Erase() => McObjectManager.RemoveFromDocument(this);
    }
}

namespace Pelvira.Dimensions
{
    public partial class McDimension
    {
        public static Guid TypeID => typeof(McDimension).GUID;
    }
}

namespace Pelvira.DatabaseServices.StandardObjects
{
    public partial class DbGeometry
    {
        public static Guid TypeID => typeof(DbGeometry).GUID;
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class ObjectFilter
    {
        /// <summary>System flags of the objects kept (engine data the in-memory document does not hold).</summary>
        public int SysFlags { get; set; }
    }
}

namespace Pelvira.Mc3D
{
    public partial class WorkPlane
    {
        /// <summary>The plane the work plane lies in.</summary>
        public Pelvira.Geometry.Plane3d Position => BoundedPosition?.Plane;
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class McDocument
    {
        public static McDocument ActiveSheet => McDocumentsManager.GetActiveSheet();

        /// <summary>The document as an entity of the drawing (a sheet is one in the engine).</summary>
        public static implicit operator McDbEntity(McDocument doc) => doc?.ID.GetObject() as McDbEntity;
    }
}

namespace Pelvira.DatabaseServices.Constraints
{
    /// <summary>Points of an object a dimensional constraint is put on: its ends, a point inside, its center.</summary>
    public enum DimOptPoints { eExtrnPtOnObj1 = 0, eFisrtExtr = 0, eExtrnPtOnObj2 = 1, eInternalPoint = 2, eCenter = 3 }
}

namespace Pelvira.AplicationServices
{
    /// <summary>Ids of system settings kept by the parameter manager.</summary>
    public enum SystemVariables { eSetDimSrbj = 1 }
}

namespace Pelvira.Mc3D
{
    public partial class PlanarSketch
    {
        public McObjectId GetSketchEntityByGsMarker(long gsm) => GetSketchEntityByGsMarker(gsm, out Pelvira.Geometry.EntityGeometry _);
    }
}
