/*
 * Plain data records for network schemes: links between two IDs with flags, crossing places
 * sortable by parameter, cloneable segments and points, per-object network info, and the result of
 * placing onto the nearest segment. The classes have no behavior beyond defaults, comparison and
 * cloning, so what their fields mean is set by the code that fills them.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.AplicationServices;
using Pelvira.Symbols;
using Pelvira.Projects;
using Pelvira.DatabaseServices;
using Pelvira.Dimensions;

namespace McConnection
{
    #region Support structures
    /// <summary>
    /// Bit value for McNetLink.Flags.
    /// </summary>
    public static class LinkFlags
    {
        public static uint Duplex = 0x01;
    };

    /// <summary>
    /// Link between two IDs, with flag bits taken from LinkFlags.
    /// </summary>
    public class McNetLink
    {
        #region Members
        public uint IdFrom;
        public uint IdTo;
        public uint Flags;
        #endregion

        #region Constructors
        public McNetLink()
        {
            IdFrom = 0;
            IdTo = 0;
            // A new link starts as duplex, with both ends at ID 0.
            Flags = LinkFlags.Duplex;
        }
        #endregion
    }

    //Scheme segments cross place information
    public class McSchemeCrossPlace : IComparable
    {
        #region Members
        /// <summary>
        /// A point ID and a second segment ID for the crossing, plus the crossing point and the
        /// parameter used for sorting.
        /// </summary>
        public uint SchemePointId;
        public uint SchemeSegId2;
        public Point3d ptCross;
        public double rParam;

        /// <summary>
        /// Orders crossing places by rParam, so sorting a list of them puts the crossings in
        /// increasing parameter order; any other object compares as equal.
        /// </summary>
        public int CompareTo(Object obj)
        {
            if (obj is McSchemeCrossPlace)
                return (rParam.CompareTo((obj as McSchemeCrossPlace).rParam));
            else
                return 0;
        }
        #endregion

        public McSchemeCrossPlace()
        {
            SchemePointId = 0;
            SchemeSegId2 = 0;
            ptCross = Point3d.Origin;
            // The -1 default sorts before any crossing that has a larger parameter.
            rParam = -1;
        }
    }

    //Scheme segment information
    public class McSchemeSegment : ICloneable
    {
        #region  Members
        public uint SchemeId;
        public uint NetId;
        public uint NetOrder;

        public EntityGeomType gType;
        public Point3d ptStart;
        public Point3d ptEnd;

        public EntityGeometry? geom;
        public BoundBlock? box;

        public double rLength;

        //Scheme point id по входам и выходам!
        public uint StartNetId;
        public uint EndNetId;

        public uint StartSchemeId;
        public uint EndSchemeId;

        /// <summary>
        /// Value fields are copied, while geom and box are rebuilt as new objects from the
        /// originals so the clone holds its own instances; a null stays null.
        /// </summary>
        public object Clone()
        {
            McSchemeSegment newSeg = new McSchemeSegment();
            newSeg.SchemeId = SchemeId;
            newSeg.NetId = NetId;
            newSeg.NetOrder = NetOrder;

            newSeg.gType = gType;
            newSeg.ptStart = ptStart;
            newSeg.ptEnd = ptEnd;

            if (null == geom)
                newSeg.geom = null;
            else
                newSeg.geom = new EntityGeometry(geom);

            if (null == box)
                newSeg.box = null;
            else
                newSeg.box = new BoundBlock(box);

            newSeg.rLength = rLength;

            newSeg.StartNetId = StartNetId;
            newSeg.EndNetId = EndNetId;

            newSeg.StartSchemeId = StartSchemeId;
            newSeg.EndSchemeId = EndSchemeId;

            return newSeg;
        }
        #endregion

        #region Constructors
        public McSchemeSegment()
        {
            SchemeId = 0;
            NetId = 0;
            // Unlike the ID fields, which start at 0, the order starts at the largest uint value.
            NetOrder = UInt32.MaxValue;
            gType = EntityGeomType.None;
            ptStart = Point3d.Origin;
            ptEnd = Point3d.Origin;
            geom = null;
            box = null;
            rLength = 0.0;

            StartNetId = 0;
            EndNetId = 0;
            StartSchemeId = 0;
            EndSchemeId = 0;
        }
        #endregion
    }

    //Scheme point information
    public class McSchemePoint : ICloneable
    {
        #region  Members
        public uint SchemeId;
        public uint NetId;

        public Point3d pos;

        /// <summary>
        /// Sets of scheme segment IDs; the constructor creates both of them empty.
        /// </summary>
        public HashSet<uint>? hsetStartSchemeSegIds;
        public HashSet<uint>? hsetEndSchemeSegIds;

        public object Clone()
        {
            McSchemePoint newPoints = new McSchemePoint();
            newPoints.SchemeId = SchemeId;
            newPoints.NetId = NetId;
            newPoints.pos = pos;

            // Both sets are copied into new HashSet instances; if either field has been set to
            // null, the HashSet constructor throws ArgumentNullException.
            newPoints.hsetStartSchemeSegIds = new HashSet<uint>(hsetStartSchemeSegIds);
            newPoints.hsetEndSchemeSegIds = new HashSet<uint>(hsetEndSchemeSegIds);

            return newPoints;
        }
        #endregion

        #region Constructors
        public McSchemePoint()
        {
            SchemeId = 0;
            NetId = 0;
            pos = Point3d.Origin;

            hsetStartSchemeSegIds = new HashSet<uint>();
            hsetEndSchemeSegIds = new HashSet<uint>();
        }
        #endregion
    }   
    /// <summary>
    /// Per-object network record holding the object ID, its network and custom IDs, parent ID and
    /// child count, template IDs, an optional direction and a connect type.
    /// </summary>
    public class McNetCustomInfo
    {
        #region Members
        public McObjectId ObjectId;
        public uint NetId;
        public uint CustomId;
        public string CustomName;
        public uint ParentNetId;
        public int ChildrenCount;
        public long TemplateUId;
        public long TemplateTraceUId;
        public bool HasDirection;
        public Vector3d Direction;
        public string ConnectType;
        #endregion

        #region Constructors
        public McNetCustomInfo()
        {
            ObjectId = McObjectId.Null;

            NetId = 0;
            CustomId = 0;
            CustomName = string.Empty;

            ParentNetId = 0;
            ChildrenCount = 0;

            TemplateUId = 0;
            TemplateTraceUId = 0;

            HasDirection = false;
            Direction = Vector3d.Identity;
            ConnectType = string.Empty;
        }
        #endregion
    }
    // Проекция на ближайший сегмент / установка узла на ближайший сегмент
    public class McNetNearSegPlace
    {
        #region Members
        /// <summary>
        /// Target segment and template, distance parameter, direction and connection flags, plus
        /// the nearest point and a direction point; the distance parameter starts at -1 and both
        /// points at the origin.
        /// </summary>
        public uint SegSchemeId;
        public long TemplateUId;
        public double rDistParam;
        public bool bHasDirection;
        public bool bConnectAsL;
        public Point3d ptNear;
        public Point3d ptDirection;
        #endregion

        #region Constructors
        public McNetNearSegPlace()
        {
            SegSchemeId = 0;
            TemplateUId = 0;
            rDistParam = -1;
            bHasDirection = false;
            bConnectAsL = false;
            ptNear = Point3d.Origin;
            ptDirection = Point3d.Origin;
        }
        #endregion
    }
    #endregion
}
