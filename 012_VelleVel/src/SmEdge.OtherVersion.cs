using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using Line = Pelvira.Geometry.Line3d;
using LineSeg = Pelvira.Geometry.LineSeg3d;
using Tol = Pelvira.Mc3D.Service;
using SheetMetalStrings = VelleVel.Resources.Strings;


namespace VelleVel
{
    /// <summary>
    /// Registers the feature as a custom entity under a fixed GUID. The many interfaces on the
    /// class are served mostly by the get/set pairs in the ISmEdge region, which forward to the
    /// parameter objects held in the fields below.
    /// </summary>
    [CustomEntity("F92C3688-91E1-436F-8266-9119A3625D71", "SmEdge", "VelleVel.Resources.Strings.resources/SmEdge")]
    public class SmEdge : SmSheetMetalFeature, IBends, IOverlappingSolidFevs, IClosingCorners, ISmEdge, ISmEdgeCommon, ISmCornerProcessing, ISmFeature, ISmBendRelease
    {
        /// <summary>
        /// Bends found on the last build: CreateBends clears and refills this list from the offset
        /// bend edges, and write stores it right after the edge group.
        /// </summary>
        private BendCollection m_bends;
        /// <summary>
        /// Bend coefficient, default 0.4. It feeds the displacement calculator, SheetMetalInit, the
        /// three miter value sets, the cross-edge extension formula and every SheetMetalBend
        /// created.
        /// </summary>
        private double m_coefficient = 0.4;
        /// <summary>
        /// Flange length, default 100. The side lengths passed to the bend are this value plus a
        /// displacement chosen by m_lengthType, and the cross-edge probe vectors are scaled by it
        /// plus R·sin(angle).
        /// </summary>
        private double m_length = 100;
        /// <summary>
        /// User offset of the bend line. CalculateBendOffset uses it only when m_displacementType
        /// is Inward (negated) or Outward (as is); other types use the calculator's displacement
        /// instead.
        /// </summary>
        private double m_displacement;
        /// <summary>
        /// Width of the bent part along the edge, read only by the Center, FromLeft and FromRight
        /// location types. A value of 0 makes SetEdges fill it from the first resolved edge's
        /// length.
        /// </summary>
        private double m_bendWidth;
        private RadiusParameter m_radiusSet;
        private AngleParameter m_angleSet;
        private SideParameter m_leftSideParamSet;
        private SideParameter m_rightSideParamSet;
        private ClosingCornersParameter m_closingCornersMiddleParamSet;
        private ClosingCornersParameter m_closingCornersBeginParamSet;
        private ClosingCornersParameter m_closingCornersEndParamSet;
        private bool m_unbended;
        /// <summary>
        /// When true, GetActualEdges bends the pair edge of each stored edge, and
        /// SideDistanceCalculator swaps the left and right distances.
        /// </summary>
        private bool m_direction;
        private SheetSolidOverlapingsProcessingType m_overlappingsProcessing = SheetSolidOverlapingsProcessingType.None;
        /// <summary>
        /// Gap width (GapWidth) used by the by-width overlap cutting as the base trim at a
        /// dependent end; it is separate from the slot width of the bend-release parameters.
        /// </summary>
        private double m_widthSlot;
        private BendReleaseParameter m_bendReleaseParamSet;
        private SheetSolidReleaseType m_releaseType = SheetSolidReleaseType.Straight;
        private SheetSolidBendLocationType m_typeBendLocation = SheetSolidBendLocationType.All;
        private SheetSolidLengthType m_lengthType = SheetSolidLengthType.Exact;
        /// <summary>
        /// Given no initializer; the constructor sets it to Inward, while read falls back to None
        /// when an old stream holds an unknown value.
        /// </summary>
        private SheetSolidDisplacementEdgeType m_displacementType;
        /// <summary>
        /// Ids of the selected edges. The constructor registers this group with the base container
        /// collection, and read replaces both the registration and the field together.
        /// </summary>
        private FEVContainerGroup m_edges;
        /// <summary>
        /// Overlapping ids from the last build; cleared by every read and refilled by
        /// CreateBendsData.
        /// </summary>
        private IEnumerable<McObjectId> m__overlappingSolidFevIds_dbg;
        /// <summary>
        /// Offset of the bend line from the selected edges. It is not persisted: CreateBuildOptions
        /// recomputes it on every build, and CreateBendsData, CreateBuildOptions' deepness and the
        /// version-4 reference-key algorithm read it afterwards.
        /// </summary>
        private double m_bendOffset;
        /// <summary>
        /// Ids of document variables linked to feature values; McObjectId.Null means no variable.
        /// All eight are written after the gap width, created or deleted by UpdateVariables, and
        /// the non-null ones are reported by GetDependsOn and OnGetReactorsToThis.
        /// </summary>
        public McObjectId m_idVarLength;
        public McObjectId m_idVarRadius;
        public McObjectId m_idVarAngle;
        public McObjectId m_idVarOffset;
        public McObjectId m_idVarBendSlopeLeft;
        public McObjectId m_idVarSlopeLeft;
        public McObjectId m_idVarBendSlopeRight;
        public McObjectId m_idVarSlopeRight;

        public SmEdge() : this(CreateObjectFlags.None) { }

        /// <summary>
        /// Creates every parameter object with this feature as owner, so no parameter getter
        /// returns null; a new edge bends 90 degrees, length 100, coefficient 0.4, with Inward
        /// displacement, straight release, full-length location and exact length.
        /// </summary>
        public SmEdge(CreateObjectFlags flags) : base(7)
        {
            Name = SheetMetalStrings.SmEdge;
            m_radiusSet = new RadiusParameter(this);
            m_angleSet = new AngleParameter(this) { Degree = 90 };
            m_leftSideParamSet = new SideParameter(this);
            m_rightSideParamSet = new SideParameter(this);
            m_closingCornersMiddleParamSet = new ClosingCornersParameter(this);
            m_closingCornersBeginParamSet = new ClosingCornersParameter(this);
            m_closingCornersEndParamSet = new ClosingCornersParameter(this);
            m_bendReleaseParamSet = new BendReleaseParameter(this);
            m_displacementType = SheetSolidDisplacementEdgeType.Inward;
            m_bends = new BendCollection();
            m_edges = new FEVContainerGroup();

            // The group is registered here once; read swaps the registration through
            // ReplaceGeometryContainerInCollection before assigning a new group, so the registered
            // object and m_edges remain the same instance.
            AddToGeometryContainerCollection(m_edges);
        }

        public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmEdge));
        public override string _SystemName { get; } = nameof(SmEdge);


        #region properties & IO operations

        public IEnumerable<SheetMetalBend> Bends => m_bends;

        public IEnumerable<McObjectId> EdgesId => m_edges.IDs;

        /// <summary>
        /// Scalar setters go through ChangeValue; OnReactor writes m_length and m_displacement
        /// directly instead, bypassing it.
        /// </summary>
        [DefaultValue]
        public double Coefficient
        {
            get => m_coefficient;
            set => this.ChangeValue(ref m_coefficient, value);
        }

        [DefaultValue]
        public double GapWidth
        {
            get => m_widthSlot;
            set => this.ChangeValue(ref m_widthSlot, value);
        }

        /// <summary>
        /// Returns the live parameter object. read replaces it with a newly read instance, so a
        /// reference held across a read no longer belongs to the feature.
        /// </summary>
        [DefaultValue]
        public RadiusParameter Radius => m_radiusSet;

        [DefaultValue]
        public AngleParameter Angle => m_angleSet;

        [DefaultValue]
        public double Length
        {
            get => m_length;
            set => this.ChangeValue(ref m_length, value);
        }

        [DefaultValue]
        public double Displacement
        {
            get => m_displacement;
            set => this.ChangeValue(ref m_displacement, value);
        }

        [DefaultValue]
        public double BendWidth
        {
            get => m_bendWidth;
            set => this.ChangeValue(ref m_bendWidth, value);
        }

        [DefaultValue]
        public SideParameter LeftSide => m_leftSideParamSet;

        [DefaultValue]
        public SideParameter RightSide => m_rightSideParamSet;
        
        /// <summary>
        /// Chooses the build strategy in BuildSolid: None bends all edges at once, ByAngle trims
        /// meeting flanges by angle, and the two ByWidth values trim them by offset, with or
        /// without user control.
        /// </summary>
        [DefaultValue]
        public SheetSolidOverlapingsProcessingType OverlapingsProcessingType
        {
            get => m_overlappingsProcessing;
            set => this.ChangeValue(ref m_overlappingsProcessing, value);
        }

        [DefaultValue]
        public ClosingCornersParameter ClosingCornersMiddle => m_closingCornersMiddleParamSet;

        [DefaultValue]
        public ClosingCornersParameter ClosingCornersBegin => m_closingCornersBeginParamSet;

        [DefaultValue]
        public ClosingCornersParameter ClosingCornersEnd => m_closingCornersEndParamSet;

        public bool Unbended
        {
            get => m_unbended;
            set => this.ChangeValue(ref m_unbended, value);
        }

        /// <summary>
        /// Backing value for the edge-side choice; true makes GetActualEdges use each edge's pair
        /// edge and reverses the side distances.
        /// </summary>
        [DefaultValue]
        public bool IsReversedDirection
        {
            get => m_direction;
            set => this.ChangeValue(ref m_direction, value);
        }

        [DefaultValue]
        public BendReleaseParameter BendRelease => m_bendReleaseParamSet;

        [DefaultValue]
        public SheetSolidReleaseType ReleaseType
        {
            get => m_releaseType;
            set => this.ChangeValue(ref m_releaseType, value);
        }

        /// <summary>
        /// Chooses the SideDistanceCalculator formula: Center, TwoIndent, FromLeft, FromRight, and
        /// every other value including All uses the full edge length.
        /// </summary>
        [DefaultValue]
        public SheetSolidBendLocationType BendLocationType
        {
            get => m_typeBendLocation;
            set => this.ChangeValue(ref m_typeBendLocation, value);
        }

        /// <summary>
        /// Chooses which displacement CalculateLengthSide adds to Length; Exact adds nothing.
        /// </summary>
        [DefaultValue]
        public SheetSolidLengthType LengthType
        {
            get => m_lengthType;
            set => this.ChangeValue(ref m_lengthType, value);
        }

        /// <summary>
        /// Drives both the calculator displacement mapping in CreateBuildOptions and the bend
        /// offset, and decides whether UpdateVariables keeps an offset variable.
        /// </summary>
        [DefaultValue]
        public SheetSolidDisplacementEdgeType DisplacementType
        {
            get
            {
                return m_displacementType;
            }
            set => this.ChangeValue(ref m_displacementType, value);
        }

        /// <summary>
        /// Filled by CreateBendsData from OverlappingGeometry and reset to null by read; the setter
        /// is public, so the value holds whatever was assigned last.
        /// </summary>
        public IEnumerable<McObjectId> OverlappingSolidFevIds { get => m__overlappingSolidFevIds_dbg; set => m__overlappingSolidFevIds_dbg = value; }

        public override string GetClassName()
        {
            return SheetMetalStrings.SmEdge;
        }

        /// <summary>
        /// Replaces the selected edges. All ids are validated before anything changes, so a null
        /// argument or any non-edge id throws and leaves the feature untouched.
        /// </summary>
        public void SetEdges(IEnumerable<McObjectId> edgesId)
        {
            if (edgesId == null)
                throw new ArgumentNullException(Util.GetNameOf(() => edgesId));
            if (edgesId.Any(x => !x.IsEdge))
                throw new ArgumentException(string.Format("Набор содержит объекты не являющиеся ребрами тела"));
            // An equal set returns here without ChangeGeometry, placement or property
            // notification.
            if (m_edges.SetIsEquals(edgesId)) return;
            this.ChangeGeometry(() =>
            {
                m_edges.SetParts(edgesId, this.ID);
                // Only an unset width is filled: with m_bendWidth 0 and a first resolved edge 250
                // long, the width becomes 250; a non-zero width is kept even when the edges
                // change.
                if (m_bendWidth == 0)
                {
                    var edges = m_edges.ConvertToC3d<MbCurveEdge>().Where(n => n != null).ToList();
                    if (edges.Count > 0)
                    {
                        m_bendWidth = edges[0].metricLength;
                    }
                }

                // Placement runs inside the geometry change so a new feature is added to the
                // document as soon as it has edges; once in a document PlaceObject returns s_False
                // and does nothing.
                PlaceObject();

                NotifyPropertyChanged(() => edgesId);
            });
        }

        /// <summary>
        /// Adds the feature to its document under the parent of the first stored edge. It needs
        /// edges first, so it returns s_False while the group is empty, and also when the feature
        /// already has a document.
        /// </summary>
        public override hresult PlaceObject()
        {
            if (!DbEntity.DocumentID.IsNull)
                return hresult.s_False;
            if (m_edges.IsEmpty)
                return hresult.s_False;
            DbEntity.ParentId = m_edges.IDs.First().ParentId;
            return McObjectManager.Add2Document(DbEntity) ? hresult.s_Ok : hresult.e_Fail;
        }

        /// <summary>
        /// Serializes the feature as version 3.3. The order of values here is the stream format,
        /// and read's major-3 branch reads them back in the same order, so both must change
        /// together.
        /// </summary>
        public override hresult write(McStream stream)
        {
            // The minor number 3 tells read that the displacement type is stored as
            // SheetSolidDisplacementEdgeType and that the overlap type, gap width and variable ids
            // follow.
            if (!stream.PutVersion(3, 3))
                return hresult.e_Fail;
            if ((base.write(stream)).IsFailure())
                return hresult.e_Fail;
            if (!stream.PutDouble(m_coefficient))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_displacement))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_length))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_bendWidth))
                return hresult.e_Fail;
            if (!stream.PutBool(m_unbended))
                return hresult.e_Fail;
            if (!stream.PutBool(m_direction))
                return hresult.e_Fail;
            if (!stream.PutEnumerable(m_releaseType))
                return hresult.e_Fail;
            if (!stream.PutEnumerable(m_displacementType))
                return hresult.e_Fail;
            if (!stream.PutEnumerable(m_typeBendLocation))
                return hresult.e_Fail;
            if (!stream.PutEnumerable(m_lengthType))
                return hresult.e_Fail;
            // Sub-objects write themselves in the order edges, bends, radius, angle, bend release,
            // left side, right side, then closing corners begin, middle and end.
            if (m_edges.write(stream).IsFailure())
                return hresult.e_Fail;
            if (m_bends.write(stream).IsFailure())
                return hresult.e_Fail;
            if (m_radiusSet.write(stream).IsFailure())
                return hresult.e_Fail;
            if (m_angleSet.write(stream).IsFailure())
                return hresult.e_Fail;
            if (m_bendReleaseParamSet.write(stream).IsFailure())
                return hresult.e_Fail;
            if (m_leftSideParamSet.write(stream).IsFailure())
                return hresult.e_Fail;
            if (m_rightSideParamSet.write(stream).IsFailure())
                return hresult.e_Fail;
            if (m_closingCornersBeginParamSet.write(stream).IsFailure())
                return hresult.e_Fail;
            if (m_closingCornersMiddleParamSet.write(stream).IsFailure())
                return hresult.e_Fail;
            if (m_closingCornersEndParamSet.write(stream).IsFailure())
                return hresult.e_Fail;
            if (!stream.PutEnumerable(m_overlappingsProcessing))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_widthSlot))
                return hresult.e_Fail;
            // All eight ids are written, Null ones included, so a reader at minor 2 or higher
            // reads exactly eight ids.
            stream.PutId(m_idVarLength);
            stream.PutId(m_idVarRadius);
            stream.PutId(m_idVarAngle);
            stream.PutId(m_idVarOffset);
            stream.PutId(m_idVarBendSlopeLeft);
            stream.PutId(m_idVarSlopeLeft);
            stream.PutId(m_idVarBendSlopeRight);
            stream.PutId(m_idVarSlopeRight);
            if (!stream.WriteVersionBlockEnd())
                return hresult.e_Fail;
            return hresult.s_Ok;
        }

        /// <summary>
        /// Reads major 2 through ReadMajor2 and major 3 inline; any other major returns
        /// e_StreamMarker. Within major 3, minor 0 lacks overlap type and gap width, minor below 2
        /// lacks variable ids, and minor below 3 stores the displacement as an int.
        /// </summary>
        public override hresult read(McStream stream)
        {
            if (!stream.GetVersion(out var major, out var minor))
                return hresult.e_StreamMarker;
            switch (major)
            {
            case 2:
                return ReadMajor2(stream, minor);
            default:
                {
                    if (major != 3)
                        return hresult.e_StreamMarker;
                    // Values and parameter objects are read into locals and assigned only at the
                    // end, so a read that fails after base.read leaves them unchanged; the
                    // variable ids are the exception, being reset and read in place.
                    double coef, disp, length, width;
                    bool unBnd, dir;
                    SheetSolidReleaseType relType = default;
                    SheetSolidDisplacementEdgeType displacementType = SheetSolidDisplacementEdgeType.None;
                    SheetSolidBendLocationType bType = default;
                    SheetSolidLengthType lType = default;
                    if ((base.read(stream)).IsFailure())
                        return hresult.e_Fail;
                    if (!stream.GetDouble(out coef))
                        return hresult.e_Fail;
                    if (!stream.GetDouble(out disp))
                        return hresult.e_Fail;
                    if (!stream.GetDouble(out length))
                        return hresult.e_Fail;
                    if (!stream.GetDouble(out width))
                        return hresult.e_Fail;
                    if (!stream.GetBool(out unBnd))
                        return hresult.e_Fail;
                    if (!stream.GetBool(out dir))
                        return hresult.e_Fail;
                    if (!stream.GetEnumerable(ref relType))
                        return hresult.e_Fail;

                    // Older streams hold an int of the SheetSolidDisplacementEdge enumeration,
                    // mapped here to the current type: Outward becomes Inward, Inward becomes
                    // Outward, Median stays Median, None stays None and Byconditions becomes Free.
                    // Any other int leaves None.
                    if (minor < 3)
                    {
                        int value;
                        if (!stream.GetInt(out value))
                            return hresult.e_Fail;
                        switch (value)
                        {
                        case (int)SheetSolidDisplacementEdge.Outward:
                            displacementType = SheetSolidDisplacementEdgeType.Inward;
                            break;
                        case (int)SheetSolidDisplacementEdge.Inward:
                            displacementType = SheetSolidDisplacementEdgeType.Outward;
                            break;
                        case (int)SheetSolidDisplacementEdge.Median:
                            displacementType = SheetSolidDisplacementEdgeType.Median;
                            break;
                        case (int)SheetSolidDisplacementEdge.None:
                            displacementType = SheetSolidDisplacementEdgeType.None;
                            break;
                        case (int)SheetSolidDisplacementEdge.Byconditions:
                            displacementType = SheetSolidDisplacementEdgeType.Free;
                            break;
                        default:
                            break;
                        }
                    }
                    else
                        if (!stream.GetEnumerable(ref displacementType))
                        return hresult.e_Fail;

                    if (!stream.GetEnumerable(ref bType))
                        return hresult.e_Fail;
                    if (!stream.GetEnumerable(ref lType))
                        return hresult.e_Fail;
                    // Every sub-object is read into a new instance owned by this feature, ready to
                    // replace the current one.
                    FEVContainerGroup edges = new FEVContainerGroup();
                    if ((edges.read(stream)).IsFailure())
                        return hresult.e_Fail;
                    BendCollection bends = new BendCollection();
                    if ((bends.read(stream)).IsFailure())
                        return hresult.e_Fail;
                    RadiusParameter rs = new RadiusParameter(this);
                    if ((rs.read(stream)).IsFailure())
                        return hresult.e_Fail;
                    AngleParameter @as = new AngleParameter(this);
                    if ((@as.read(stream)).IsFailure())
                        return hresult.e_Fail;
                    BendReleaseParameter brs = new BendReleaseParameter(this);
                    if ((brs.read(stream)).IsFailure())
                        return hresult.e_Fail;
                    SideParameter lsp = new SideParameter(this);
                    if ((lsp.read(stream)).IsFailure())
                        return hresult.e_Fail;
                    SideParameter rsp = new SideParameter(this);
                    if ((rsp.read(stream)).IsFailure())
                        return hresult.e_Fail;
                    ClosingCornersParameter ccbp = new ClosingCornersParameter(this);
                    if ((ccbp.read(stream)).IsFailure())
                        return hresult.e_Fail;
                    ClosingCornersParameter ccmp = new ClosingCornersParameter(this);
                    if ((ccmp.read(stream)).IsFailure())
                        return hresult.e_Fail;
                    ClosingCornersParameter cceP = new ClosingCornersParameter(this);
                    if ((cceP.read(stream)).IsFailure())
                        return hresult.e_Fail;
                    // A minor-0 stream ends before these values, so the feature gets no overlap
                    // processing and a gap width of 0.
                    SheetSolidOverlapingsProcessingType overlSPType = SheetSolidOverlapingsProcessingType.None;
                    double oWidth = 0;
                    if (minor > 0)
                    {
                        if (!stream.GetEnumerable(ref overlSPType))
                            return hresult.e_Fail;
                        if (!stream.GetDouble(out oWidth))
                            return hresult.e_Fail;
                    }
                    // Ids are reset before reading so that a stream older than minor 2 leaves the
                    // feature with no linked variables instead of stale ids.
                    m_idVarLength = McObjectId.Null;
                    m_idVarRadius = McObjectId.Null;
                    m_idVarAngle = McObjectId.Null;
                    m_idVarOffset = McObjectId.Null;
                    m_idVarBendSlopeLeft = McObjectId.Null;
                    m_idVarSlopeLeft = McObjectId.Null;
                    m_idVarBendSlopeRight = McObjectId.Null;
                    m_idVarSlopeRight = McObjectId.Null;
                    if (minor >= 2)
                    {
                        if (!stream.GetId(ref m_idVarLength))
                            return hresult.e_Fail;
                        if (!stream.GetId(ref m_idVarRadius))
                            return hresult.e_Fail;
                        if (!stream.GetId(ref m_idVarAngle))
                            return hresult.e_Fail;
                        if (!stream.GetId(ref m_idVarOffset))
                            return hresult.e_Fail;
                        if (!stream.GetId(ref m_idVarBendSlopeLeft))
                            return hresult.e_Fail;
                        if (!stream.GetId(ref m_idVarSlopeLeft))
                            return hresult.e_Fail;
                        if (!stream.GetId(ref m_idVarBendSlopeRight))
                            return hresult.e_Fail;
                        if (!stream.GetId(ref m_idVarSlopeRight))
                            return hresult.e_Fail;
                    }
                    if (!stream.ReadVersionBlockEnd())
                        return hresult.e_Fail;
                    // Overlap ids belong to the last build and are dropped once the stored state
                    // changes.
                    m__overlappingSolidFevIds_dbg = null;

                    // While copying, any difference between the stored and the incoming values
                    // marks the geometry as changed; edges compare with SetIsEquals, parameter
                    // objects and bends with Equals.
                    if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.EditCopy)
                    {
                        if (m_coefficient != coef ||
                            m_displacement != disp ||
                            m_length != length ||
                            m_bendWidth != width ||
                            m_unbended != unBnd ||
                            m_direction != dir ||
                            m_releaseType != relType ||
                            m_displacementType != displacementType ||
                            m_typeBendLocation != bType ||
                            m_lengthType != lType ||
                            !m_edges.SetIsEquals(edges.IDs) ||
                            !m_bends.Equals(bends) ||
                            !m_radiusSet.Equals(rs) ||
                            !m_angleSet.Equals(@as) ||
                            !m_bendReleaseParamSet.Equals(brs) ||
                            !m_leftSideParamSet.Equals(lsp) ||
                            !m_rightSideParamSet.Equals(rsp) ||
                            !m_closingCornersBeginParamSet.Equals(ccbp) ||
                            !m_closingCornersMiddleParamSet.Equals(ccmp) ||
                            !m_closingCornersEndParamSet.Equals(cceP) ||
                            overlSPType != m_overlappingsProcessing ||
                            oWidth != m_widthSlot)
                        {
                            GeomChanged = true;
                        }
                    }

                    m_coefficient = coef;
                    m_displacement = disp;
                    m_length = length;
                    m_bendWidth = width;
                    m_unbended = unBnd;
                    m_direction = dir;
                    m_releaseType = relType;
                    m_displacementType = displacementType;
                    m_typeBendLocation = bType;
                    m_lengthType = lType;
                    // The container registration is swapped before the field changes; assigning
                    // m_edges alone would leave the old group registered with the base collection.
                    ReplaceGeometryContainerInCollection(m_edges, edges);
                    m_edges = edges;
                    m_bends = bends;
                    m_radiusSet = rs;
                    m_angleSet = @as;
                    m_bendReleaseParamSet = brs;
                    m_leftSideParamSet = lsp;
                    m_rightSideParamSet = rsp;
                    m_closingCornersBeginParamSet = ccbp;
                    m_closingCornersMiddleParamSet = ccmp;
                    m_closingCornersEndParamSet = cceP;
                    m_overlappingsProcessing = overlSPType;
                    m_widthSlot = oWidth;
                    return EndRead();
                }
            }
        }

        /// <summary>
        /// Reads the major-2 layout straight into the fields after OldRead. This layout has no
        /// overlap type, gap width or variable ids, so those keep their current values.
        /// </summary>
        private hresult ReadMajor2(McStream stream, short minor)
        {
            if (OldRead(stream).IsFailure())
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_coefficient))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_displacement))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_length))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_bendWidth))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_unbended))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_direction))
                return hresult.e_Fail;
            if (!stream.GetEnumerable(ref m_releaseType))
                return hresult.e_Fail;
            if (!stream.GetEnumerable(ref m_displacementType))
                return hresult.e_Fail;
            if (!stream.GetEnumerable(ref m_typeBendLocation))
                return hresult.e_Fail;
            if (!stream.GetEnumerable(ref m_lengthType))
                return hresult.e_Fail;
            if (m_edges.read(stream).IsFailure())
                return hresult.e_Fail;
            if (m_bends.read(stream).IsFailure())
                return hresult.e_Fail;
            if (m_radiusSet.read(stream).IsFailure())
                return hresult.e_Fail;
            if (m_angleSet.read(stream).IsFailure())
                return hresult.e_Fail;
            if (m_bendReleaseParamSet.read(stream).IsFailure())
                return hresult.e_Fail;
            if (m_leftSideParamSet.read(stream).IsFailure())
                return hresult.e_Fail;
            if (m_rightSideParamSet.read(stream).IsFailure())
                return hresult.e_Fail;
            // Minor 1 adds the three closing-corner sets; a minor-0 stream gets fresh default sets
            // instead of the existing ones.
            if (minor >= 1)
            {
                if (m_closingCornersBeginParamSet.read(stream).IsFailure())
                    return hresult.e_Fail;
                if (m_closingCornersMiddleParamSet.read(stream).IsFailure())
                    return hresult.e_Fail;
                if (m_closingCornersEndParamSet.read(stream).IsFailure())
                    return hresult.e_Fail;
            }
            else
            {
                m_closingCornersMiddleParamSet = new ClosingCornersParameter(this);
                m_closingCornersBeginParamSet = new ClosingCornersParameter(this);
                m_closingCornersEndParamSet = new ClosingCornersParameter(this);
            }
            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;
            m__overlappingSolidFevIds_dbg = null;
            return EndRead();
        }

        #endregion

        #region Build

        /// <summary>
        /// Builds the bent solid from currentSolid. NeedToUniteCreateSolid is always false here,
        /// and BendsData is set only when the bend succeeds.
        /// </summary>
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid,
            out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {

            QueryFevGeometryDependsOn();
            BendsData = null;
            NeedToUniteCreateSolid = false;
            // Outputs are assigned before the checks so every early return leaves them defined.
            if (currentSolid == null)
                return MbResultType.NoDefinedObjects;
            // Edges are resolved through GetActualEdges, so ids that no longer resolve are dropped
            // and the reversed flag picks pair edges; if none remain the build stops.
            List<MbCurveEdge> edges = GetActualEdges();
            if (edges.Count == 0)
                return MbResultType.NoDefinedObjects;
            // Thickness is taken from the first edge and applied to all of them; the radius is
            // derived from it by the radius parameter.
            double thickness = edges[0].GetThicknessMetal();
            var displacementCalculator = new MbDisplacementCalculator(thickness,
                m_radiusSet.CalculateRadius(thickness), m_angleSet.CalculatedAngleInRadians, m_coefficient);
            Distance sideDistance;
            Distance sideLength;
            // Besides building the options, this call sets m_bendOffset, which CreateBendsData
            // reads below.
            var param = CreateBuildOptions(displacementCalculator, edges[0], out sideLength, out sideDistance);

            var result = MbResultType.NoDefinedObjects;
            // None and any value not listed fall to the default single bend of all edges.
            switch (m_overlappingsProcessing)
            {
            default:
                result = CreateSolid(currentSolid, edges, param, out createdSolid);
                break;
            case SheetSolidOverlapingsProcessingType.ByAngle:
                result = createAutomaticAnglesCutting(param, edges, sideLength, sideDistance, currentSolid, out createdSolid);
                break;
            case SheetSolidOverlapingsProcessingType.ByWidth:
                result = CreateAutomaticCuttingByWidth(param, edges, sideLength, sideDistance, false, currentSolid, out createdSolid);
                break;
            case SheetSolidOverlapingsProcessingType.ByWidthWithUserControl:
                result = CreateAutomaticCuttingByWidth(param, edges, sideLength, sideDistance, true, currentSolid, out createdSolid);
                break;
            }

            // A failed bend returns its code with BendsData still null.
            if (result != MbResultType.OK)
                return result;
            BendsData = CreateBendsData(currentSolid, createdSolid, edges);
            return result;
        }

        /// <summary>
        /// Bends in stages so that flanges meeting at an angle are trimmed. The primary split comes
        /// from ComputedCrossEdges; when it fails or finds no meeting edges, DualEdgeInfo derives
        /// slope angles from neighbouring side faces instead.
        /// </summary>
        private MbResultType createAutomaticAnglesCutting(MbBendByEdgeValues param, List<MbCurveEdge> edges, Distance sideLength, Distance sideDistance, MbSolid currentSolid, out MbSolid createdSolid)
        {
            createdSolid = null;
            var result = MbResultType.NoDefinedObjects;
            List<CrossEdge> crossEdges = null;
            if (!ComputedCrossEdges(edges, out crossEdges, out var aloneEdges))
            {
                // The fallback starts from an empty alone list; crossEdges is the list
                // ComputedCrossEdges left in its out parameter, and new entries are appended to
                // it.
                aloneEdges = new List<MbCurveEdge>();
                var infos = new List<DualEdgeInfo>();
                // Each ready info is related to every earlier one; InitRelated also updates the
                // other side, so each pair is visited once.
                for (int i = 0, count = edges.Count; i < count; i++)
                {
                    var dei = new DualEdgeInfo(edges[i]);
                    if (!dei.m_isReady)
                        continue;
                    for (int j = 0, j_count = infos.Count; j < j_count; j++)
                    {
                        infos[j].InitRelated(dei);
                    }
                    infos.Add(dei);
                }

                // Zero angles are first derived from adjacent sheet edges; an info that still has
                // no angle in (0, π] is bent with the untrimmed group.
                for (int i = 0, count = infos.Count; i < count; i++)
                {
                    var dei = infos[i];
                    dei.CorrectionZeroAngles();
                    if (dei.IsUnchanged)
                    {
                        aloneEdges.Add(dei.Edge);
                        continue;
                    }
                    crossEdges.Add(new CrossEdge(dei));
                }

                // Nothing needs trimming, so all edges are bent together with the user's side
                // settings.
                if (crossEdges.Count == 0)
                    return CreateSolid(currentSolid, edges, param, out createdSolid);
            }

            // Untrimmed edges go first in one call, and the result becomes the base for the
            // trimmed ones.
            if (aloneEdges.Count > 0)
            {
                result = CreateSolid(currentSolid, aloneEdges, param, out createdSolid);
                if (result != MbResultType.OK)
                    return result;
                currentSolid = createdSolid;
            }

            if (crossEdges.Count == 0)
                return result;

            // Each trimmed edge is bent on its own. Both sides are reset to the user's values
            // first, so trims from the previous edge never carry over, then only the ends that
            // meet another edge are overwritten.
            foreach (var edge in crossEdges)
            {
                var left = m_leftSideParamSet.GetSide();
                var right = m_rightSideParamSet.GetSide();
                param.SideLeftInit(sideDistance.Left, left.Angle, left.Deviation, left.Widening, sideLength.Left);
                param.SideRightInit(sideDistance.Right, right.Angle, right.Deviation, right.Widening, sideLength.Right);
                // The edge's orientation against its sheet normal decides whether its begin end
                // maps to the left or the right side of the bend.
                if (edge.IsRevertDirectionEdge)
                {
                    if (edge.m_beginExist)
                        param.SideLeftInit(sideDistance.Left, edge.m_begAngleExtension, edge.m_begAngleSlope, left.Widening, sideLength.Left);
                    if (edge.m_endExist)
                        param.SideRightInit(sideDistance.Left, edge.m_endAngleExtension, edge.m_endAngleSlope, right.Widening, sideLength.Left);
                }
                else
                {
                    if (edge.m_beginExist)
                        param.SideRightInit(sideDistance.Left, edge.m_begAngleExtension, edge.m_begAngleSlope, left.Widening, sideLength.Left);
                    if (edge.m_endExist)
                        param.SideLeftInit(sideDistance.Left, edge.m_endAngleExtension, edge.m_endAngleSlope, right.Widening, sideLength.Left);
                }
                

                // The previous bend created a new solid whose edge objects differ, so the edge is
                // found again by its reference key; if it vanished the whole build fails.
                RefKeyFEV edgeKey = edge.m_edge.GetRefKeyFEV();
                var baseEdges = new List<MbCurveEdge>();
                currentSolid.GetEdges(baseEdges);
                baseEdges.RemoveAll(n => !n.GetRefKeyFEV().Equals(edgeKey));
                if (baseEdges.Count == 0)
                    return MbResultType.NoDefinedObjects;

                result = CreateSolid(currentSolid, baseEdges, param, out createdSolid);
                if (result != MbResultType.OK)
                    return result;
                currentSolid = createdSolid;
            }

            return result;
        }

        /// <summary>
        /// Bends meeting edges in stages, moving a dependent flange back by an offset so it stops
        /// short of the flange it meets. With userControl false the offset also takes off length,
        /// radius and a distance derived from where the edges meet.
        /// </summary>
        private MbResultType CreateAutomaticCuttingByWidth(MbBendByEdgeValues param, List<MbCurveEdge> edges, Distance sideLength, Distance sideDistance, bool userControl, MbSolid currentSolid, out MbSolid createdSolid)
        {
            createdSolid = null;
            var result = MbResultType.NoDefinedObjects;

            // Width cutting needs an exact 90-degree bend and at least two edges; otherwise all
            // edges are bent in one call.
            if (m_angleSet.Degree != 90)
                return CreateSolid(currentSolid, edges, param, out createdSolid);
            if (edges.Count == 1)
                return CreateSolid(currentSolid, edges, param, out createdSolid);


            List<CrossEdge> crossEdges = null;
            if (!ComputedCrossEdges(edges, out crossEdges))
                return CreateSolid(currentSolid, edges, param, out createdSolid);

            // Edges not dependent at either end are bent first in one call; when two edges meet,
            // only the one with the higher index is dependent, so the first of each pair stays
            // here.
            var aloneEdges = crossEdges.Where(o => o.IsFree(userControl)).Select(o => o.m_edge).ToList();
            if (aloneEdges.Count > 0)
            {
                result = CreateSolid(currentSolid, aloneEdges, param, out createdSolid);
                if (result != MbResultType.OK)
                    return result;
                currentSolid = createdSolid;
            }

            // The remaining dependent edges are bent one by one below.
            crossEdges = crossEdges.Where(o => !o.IsFree(userControl)).ToList();

            foreach (var edge in crossEdges)
            {
                var left = m_leftSideParamSet.GetSide();
                var right = m_rightSideParamSet.GetSide();
                param.SideLeftInit(sideDistance.Left, left.Angle, left.Deviation, left.Widening, sideLength.Left);
                param.SideRightInit(sideDistance.Right, right.Angle, right.Deviation, right.Widening, sideLength.Right);

                // Example with gap width 0.5, length 100, radius length 2 and a begin weight
                // offset of 7.071: userControl gives −0.5, otherwise −0.5 − 100 − 2 + 7.071 =
                // −95.429.
                if (edge.IsBegDependent(userControl))
                {
                    double offset = -m_widthSlot;
                    if (!userControl)
                        offset = offset - m_length - m_radiusSet.Length + edge.BegWeghtOffset;

                    // For a reversed edge the begin end lies on the left side, otherwise on the
                    // right; the right-side angles are used in both cases.
                    if (edge.IsRevertDirectionEdge)
                    {
                        param.SideLeftInit(offset, right.Angle, right.Deviation, right.Widening, sideLength.Left);
                    }
                    else
                    {
                        param.SideRightInit(offset, right.Angle, right.Deviation, right.Widening, sideLength.Left);
                    }
                }
                // Same trim for the end, mirrored: the right side for a reversed edge, the left
                // side otherwise, with the left-side angles.
                if (edge.IsEndDependent(userControl))
                {
                    double offset = -m_widthSlot;
                    if (!userControl)
                        offset = offset - m_length - m_radiusSet.Length + edge.EndWeightOffset;

                    if (edge.IsRevertDirectionEdge)
                    {
                        param.SideRightInit(offset, left.Angle, left.Deviation, right.Widening, sideLength.Left);
                    }
                    else
                    {
                        param.SideLeftInit(offset, left.Angle, left.Deviation, right.Widening, sideLength.Left);
                    }
                }

                // Locates the edge on the newest solid by reference key, as in the angle cutting;
                // a missing edge fails the build.
                RefKeyFEV edgeKey = edge.m_edge.GetRefKeyFEV();
                var baseEdges = new List<MbCurveEdge>();
                currentSolid.GetEdges(baseEdges);
                baseEdges.RemoveAll(n => !n.GetRefKeyFEV().Equals(edgeKey));
                if (baseEdges.Count == 0)
                    return MbResultType.NoDefinedObjects;

                result = CreateSolid(currentSolid, baseEdges, param, out createdSolid);
                if (result != MbResultType.OK)
                    return result;
                currentSolid = createdSolid;
            }

            return result;
        }

        /// <summary>
        /// Maps each bent input edge to the edges of the new solid lying on its offset line, and
        /// picks one bend edge per input for CreateBends; it also records overlapping ids.
        /// </summary>
        private SmEdgeBendsData CreateBendsData(MbSolid currentSolid, MbSolid createdSolid, List<MbCurveEdge> edges)
        {
            var result = new SmEdgeBendsData();
            OverlappingGeometry.CompareGeometry(createdSolid, currentSolid);
            OverlappingSolidFevIds = OverlappingGeometry.GetOverlapingFevIDs(ID).ToList();

            // Each edge is offset by m_bendOffset, so this relies on CreateBuildOptions having run
            // in the same build.
            var linesOffset = edges.Select(x => x.GetOffsetLineSeg(m_bendOffset)).ToList();
            ICollection<MbCurveEdge> createdSolidEdges = new List<MbCurveEdge>();
            createdSolid.GetEdges(createdSolidEdges);
            result.m_edges = new Dictionary<MbCurveEdge, List<MbCurveEdge>>();
            // Lines and edges share indices, so each input edge keys the list of created edges
            // overlapping its own offset segment.
            for (int i = 0; i < linesOffset.Count; i++)
            {
                var newEdges = createdSolidEdges.Where(x => x.IsOverlapWithSegment(linesOffset[i])).ToList();
                result.m_edges.Add(edges[i], newEdges);
            }
            var paramBendEdges = new List<MbCurveEdge>();
            // From each list only the first edge touching a bend face is kept; an input with no
            // such edge adds no bend.
            foreach (var item in result.m_edges.Values)
            {
                foreach (var edge in item)
                {
                    if (edge.FindAdjacentBendFaces().ToList().Count == default)
                        continue;
                    paramBendEdges.Add(edge);
                    break;
                }
            };
            result.m_offsetBendEdges = paramBendEdges;
            return result;
        }

        /// <summary>
        /// Runs one bend over all given edges on a copy of baseSolid, naming new topology after the
        /// current feature id, and returns the kernel's result code.
        /// </summary>
        private MbResultType CreateSolid(MbSolid baseSolid, List<MbCurveEdge> edges, MbBendByEdgeValues param, out MbSolid resultSolid)
        {
            MbSolid tmp = null;
            var cres = ActionSheet.BendSheetSolidByEdges(baseSolid, MbeCopyMode.cm_Copy, new MbCurveEdge_RPArray(edges), false, param, new MbSNameMaker(Convert.ToUInt32(RefKeyFEV.CurrentFeatureID)), ref tmp);
            resultSolid = tmp;
            return cres;
        }

        /// <summary>
        /// Resolves the stored ids to edges, drops those that no longer resolve, and swaps each for
        /// its pair edge when the direction is reversed; order follows the stored ids.
        /// </summary>
        public List<MbCurveEdge> GetActualEdges()
        {
            var edges = m_edges.ConvertToC3d<MbCurveEdge>().Where(n => n != null).ToList();
            var result = new List<MbCurveEdge>();
            for (int i = 0; i < edges.Count; i++)
            {
                if (m_direction)
                    result.Add(edges[i].GetPairEdge());
                else
                    result.Add(edges[i]);
            }
            return result;
        }

        #endregion

        #region Refkey

        /// <summary>
        /// Version 4 and up rebuilds reference keys from the stored edges and m_bendOffset. Older
        /// versions need the edge map produced by CreateBendsData, so _BendsData must be an
        /// SmEdgeBendsData there.
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
        {
            if (getRefKeyAlgorithmVersion >= 4)
            {
                var edges = m_edges.ConvertToC3d<MbCurveEdge>().Where(n => n != null).ToList();
                return new BendByEdgesRKAlgorithm(createdSolid, edges, m_bendOffset);
            }

            var typeData = _BendsData as SmEdgeBendsData;
            return new EdgeRKAlgorithm(createdSolid, typeData.m_edges);
        }

        #endregion

        #region Bends

        /// <summary>
        /// Rebuilds the bend list from the edges CreateBendsData picked; null data, as after a
        /// failed build, leaves the current bends untouched.
        /// </summary>
        protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
        {
            if (_BendsData == null)
                return;
            var BendsData = _BendsData as SmEdgeBendsData;
            m_bends.Clear();
            foreach (var edge in BendsData.m_offsetBendEdges)
            {
                MbFace innerFace;
                MbFace outerFace;
                // Every picked edge was chosen because it has at least one adjacent bend face, so
                // First is expected to find one.
                edge.FindAdjacentBendFaces().First().GetBendFaces(out innerFace, out outerFace);
                var bend = new SheetMetalBend(ID)
                {
                    Coefficient = m_coefficient,
                    Radius = m_radiusSet.Length,
                    Angle = m_angleSet.CalculatedAngleInRadians,
                    ConeAngle = 0,
                    InnerFaces = new MbFace_RPArray { innerFace },
                    OuterFace = new MbFace_RPArray { outerFace }
                };
                m_bends.Add(bend);
            }
        }

        #endregion

        #region Overrides of McCustom3dFeature

        /// <summary>
        /// Adds the non-null variable ids to the base dependencies when NeedAddVarsToDependsOnList
        /// allows it for the requested kind of dependency.
        /// </summary>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            var lst = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);
            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarLength.IsNull)
                    lst.Add(m_idVarLength);
                if (!m_idVarRadius.IsNull)
                    lst.Add(m_idVarRadius);
                if (!m_idVarAngle.IsNull)
                    lst.Add(m_idVarAngle);
                if (!m_idVarOffset.IsNull)
                    lst.Add(m_idVarOffset);
                if (!m_idVarBendSlopeLeft.IsNull)
                    lst.Add(m_idVarBendSlopeLeft);
                if (!m_idVarSlopeLeft.IsNull)
                    lst.Add(m_idVarSlopeLeft);
                if (!m_idVarBendSlopeRight.IsNull)
                    lst.Add(m_idVarBendSlopeRight);
                if (!m_idVarSlopeRight.IsNull)
                    lst.Add(m_idVarSlopeRight);
            }
            return lst;
        }

        /// <summary>
        /// Fills idsFrom with the non-null variable ids only, clearing whatever the caller passed
        /// in, and returns false.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            idsFrom.Clear();
            if (!m_idVarLength.IsNull)
                idsFrom.Add(m_idVarLength);
            if (!m_idVarRadius.IsNull)
                idsFrom.Add(m_idVarRadius);
            if (!m_idVarAngle.IsNull)
                idsFrom.Add(m_idVarAngle);
            if (!m_idVarOffset.IsNull)
                idsFrom.Add(m_idVarOffset);
            if (!m_idVarBendSlopeLeft.IsNull)
                idsFrom.Add(m_idVarBendSlopeLeft);
            if (!m_idVarSlopeLeft.IsNull)
                idsFrom.Add(m_idVarSlopeLeft);
            if (!m_idVarBendSlopeRight.IsNull)
                idsFrom.Add(m_idVarBendSlopeRight);
            if (!m_idVarSlopeRight.IsNull)
                idsFrom.Add(m_idVarSlopeRight);

            return false;
        }

        /// <summary>
        /// Lets a changed document variable update the matching value. Each value is passed in as
        /// its current setting and written back only when ProcessReactorForVariable reports a
        /// change, within the range shown in each call.
        /// </summary>
        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);

            // параметры, создаваемые feature: длина, радиус, угол, смещение, наклон гиба слева и справа, наклон слева и справа
            var docIdValue = ID.IdHostDoc;
            // Without a host document or its variables manager nothing is processed, after the
            // base handling has already run.
            var doc = docIdValue.GetObjectOfType<McDocument>();
            DocumentVariablesManager dvm = doc?.GetDocumentVariablesManager(Constraint2dNetType.M3dDocument);
            //***** Если не определен менеджер выходим
            if (dvm == null)
                return;

            //**** Обработаем длину
            double valueD = m_length;
            // Length and displacement are written to fields directly, bypassing ChangeValue;
            // radius, angle and the slopes go through their parameter objects.
            if (ProcessReactorForVariable(dvm, EventType, ObjFrom.ID, m_idVarLength, ref valueD, 0, MaxLength)) m_length = valueD;

            //**** Обработаем радиус
            valueD = m_radiusSet.Length;
            if (ProcessReactorForVariable(dvm, EventType, ObjFrom.ID, m_idVarRadius, ref valueD, MinRadius, MaxLength)) m_radiusSet.Length = valueD;

            //**** Обработаем угол
            valueD = m_angleSet.Degree;
            if (ProcessReactorForVariable(dvm, EventType, ObjFrom.ID, m_idVarAngle, ref valueD, 0.0, MaxAngle)) m_angleSet.Degree = valueD;

            //**** Обработаем смещение
            valueD = m_displacement;
            if (ProcessReactorForVariable(dvm, EventType, ObjFrom.ID, m_idVarOffset, ref valueD, 0.0, MaxLength)) m_displacement = valueD;

            //**** Обработаем наклон гиба слева
            valueD = m_leftSideParamSet.BendSlope;
            // Slope variables are limited to −90 to 90 degrees, the same range UpdateVariables
            // uses when creating them.
            if (ProcessReactorForVariable(dvm, EventType, ObjFrom.ID, m_idVarBendSlopeLeft, ref valueD, -90.0, 90.0)) m_leftSideParamSet.BendSlope = valueD;

            //**** Обработаем наклон левой грани
            valueD = m_leftSideParamSet.Slope;
            if (ProcessReactorForVariable(dvm, EventType, ObjFrom.ID, m_idVarSlopeLeft, ref valueD, -90.0, 90.0)) m_leftSideParamSet.Slope = valueD;

            //**** Обработаем наклон гиба справа
            valueD = m_rightSideParamSet.BendSlope;
            if (ProcessReactorForVariable(dvm, EventType, ObjFrom.ID, m_idVarBendSlopeRight, ref valueD, -90.0, 90.0)) m_rightSideParamSet.BendSlope = valueD;

            //**** Обработаем наклон правой грани
            valueD = m_rightSideParamSet.Slope;
            if (ProcessReactorForVariable(dvm, EventType, ObjFrom.ID, m_idVarSlopeRight, ref valueD, -90.0, 90.0)) m_rightSideParamSet.Slope = valueD;

        }

        /// <summary>
        /// Creates, updates or removes the document variables for the current values;
        /// OnUpdateVariable receives each id by reference so it can store the id of a variable it
        /// creates.
        /// </summary>
        protected override void UpdateVariables()
        {
            //**** Получаем доступ к набору переменных
            DocumentVariablesManager dvm = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.M3dDocument);
            //***** Если не определен менеджер выходим
            if (dvm == null) return;

            // параметры, создаваемые feature: длина, радиус, угол, смещение, наклон гиба слева и справа, наклон слева и справа
            //**** Обработаем длину
            dvm.OnUpdateVariable(ID, ref m_idVarLength, Length, 0, MaxLength, VariableValueType.Length, SheetMetalStrings.param_Length);
            //**** Обработаем радиус
            dvm.OnUpdateVariable(ID, ref m_idVarRadius, m_radiusSet.Length, MinRadius, MaxLength, VariableValueType.Radius, SheetMetalStrings.param_Radius);
            //**** Обработаем угол
            dvm.OnUpdateVariable(ID, ref m_idVarAngle, Angle.Degree, 0.0, MaxAngle, VariableValueType.Angle, SheetMetalStrings.param_Angle);
            //**** Обработаем смещение
            if (DisplacementType == SheetSolidDisplacementEdgeType.Inward || DisplacementType == SheetSolidDisplacementEdgeType.Outward)
            {
                // An offset variable exists only for Inward and Outward, the two types for which
                // CalculateBendOffset uses Displacement.
                dvm.OnUpdateVariable(ID, ref m_idVarOffset, Displacement, 0.0, MaxLength, VariableValueType.Length, SheetMetalStrings.param_Displacement);
            }
            else
            {
                // For other displacement types the variable is deleted and the id cleared, so
                // GetDependsOn stops reporting it.
                dvm.DeleteVariable(m_idVarOffset);
                m_idVarOffset = McObjectId.Null;
            }
            //**** Обработаем наклон гиба слева
            if (LeftSide.BendExtension)
            {
                // With bend extension on, both left slope variables are removed and their ids
                // cleared.
                dvm.DeleteVariable(m_idVarBendSlopeLeft);
                m_idVarBendSlopeLeft = McObjectId.Null;
                //**** Обработаем наклон левой грани
                dvm.DeleteVariable(m_idVarSlopeLeft);
                m_idVarSlopeLeft = McObjectId.Null;
            }
            else
            {
                // Otherwise both left slopes are kept as angle variables limited to −90 to 90.
                dvm.OnUpdateVariable(ID, ref m_idVarBendSlopeLeft, m_leftSideParamSet.BendSlope, -90, 90, VariableValueType.Angle, SheetMetalStrings.param_bendSlopeLeft);
                //**** Обработаем наклон левой грани
                dvm.OnUpdateVariable(ID, ref m_idVarSlopeLeft, m_leftSideParamSet.Slope, -90, 90, VariableValueType.Angle, SheetMetalStrings.param_slopeLeft);
            }
            //**** Обработаем наклон гиба справа
            if (RightSide.BendExtension)
            {
                dvm.DeleteVariable(m_idVarBendSlopeRight);
                m_idVarBendSlopeRight = McObjectId.Null;
                //**** Обработаем наклон правой грани
                dvm.DeleteVariable(m_idVarSlopeRight);
                m_idVarSlopeRight = McObjectId.Null;
            }
            else
            {
                dvm.OnUpdateVariable(ID, ref m_idVarBendSlopeRight, m_rightSideParamSet.BendSlope, -90, 90, VariableValueType.Angle, SheetMetalStrings.param_bendSlopeRight);
                //**** Обработаем наклон правой грани
                dvm.OnUpdateVariable(ID, ref m_idVarSlopeRight, m_rightSideParamSet.Slope, -90, 90, VariableValueType.Angle, SheetMetalStrings.param_slopeRight);
            }
        }

        #endregion

        #region ISmEdge
        public ICollection<McObjectId> GetEdgesIds()
        {         
            // Returns a new list, so changes to it do not reach the feature; use SetEdgesIds to
            // change the edges.
            return EdgesId.ToList();
        }

        public void SetEdgesIds(ICollection<McObjectId> EdgesIds)
        {
            // Goes through SetEdges, so the same validation, width default and placement apply.
            SetEdges(EdgesIds);
        }

        public McObjectId LengthVarID => m_idVarLength;

        public McObjectId RadiusVarID => m_idVarRadius;

        public McObjectId AngleVarID => m_idVarAngle;

        public McObjectId DisplacementVarID => m_idVarOffset;

        public McObjectId BendSlopeLeftVarID => m_idVarBendSlopeLeft;

        public McObjectId SlopeLeftVarID => m_idVarSlopeLeft;

        public McObjectId BendSlopeRightVarID => m_idVarBendSlopeRight;

        public McObjectId SlopeRightVarID => m_idVarSlopeRight;

        public bool GetDirection()
        {
            return IsReversedDirection;
        }
        public void SetDirection(bool value)
        {
            IsReversedDirection = value;
        }

        public double GetCoefficient()
        {
            return Coefficient;
        }
        public void SetCoefficient(double value)
        {
            Coefficient = value;
        }

        public void SetRadiusType(SheetSolidRadiusType radiusType)
        {
            m_radiusSet.RadiusType = radiusType;
        }
        public SheetSolidRadiusType GetRadiusType()
        {
            return m_radiusSet.RadiusType;
        }

        public void SetAngleType(SheetSolidAngleType angleType)
        {
            m_angleSet.AngleType = angleType;
        }
        public SheetSolidAngleType GetAngleType()
        {
            return m_angleSet.AngleType;
        }

        //---***left side***---
        public double GetLeftDistance()
        {
            return LeftSide.Distance;
        }
        public void SetLeftDistance(double value)
        {
            LeftSide.Distance = value;
        }

        public double GetRightDistance()
        {
            return RightSide.Distance;
        }
        public void SetRightDistance(double value)
        {
            RightSide.Distance = value;
        }

        public double GetLeftWidening()
        {
            return LeftSide.Widening;
        }
        public void SetLeftWidening(double value)
        {
            LeftSide.Widening = value;
        }

        public double GetRightWidening()
        {
            return RightSide.Widening;
        }
        public void SetRightWidening(double value)
        {
            RightSide.Widening = value;
        }

        public bool GetLeftBendExtension()
        {
            return LeftSide.BendExtension;
        }
        public void SetLeftBendExtension(bool value)
        {
            LeftSide.BendExtension = value;
        }

        public bool GetRightBendExtension()
        {
            return RightSide.BendExtension;
        }
        public void SetRightBendExtension(bool value)
        {
            RightSide.BendExtension = value;
        }

        /// <summary>
        /// Each closing-corner accessor reads or writes one of the three parameter sets; write and
        /// read store them as begin, middle, end.
        /// </summary>
        public bool GetProcessStartingCornersClosure()
        {
            return m_closingCornersBeginParamSet.Allow;
        }
        public void SetProcessStartingCornersClosure(bool value)
        {
            m_closingCornersBeginParamSet.Allow = value;
        }

        public double GetStartingCornersClosureAngle()
        {
            return m_closingCornersBeginParamSet.Angle;
        }
        public void SetStartingCornersClosureAngle(double value)
        {
            m_closingCornersBeginParamSet.Angle = value;
        }

        public void SetStartingCornersClosureCornerType(SheetSolidCloseCornerType enumElement)
        {
            m_closingCornersBeginParamSet.CloseCornerWay = enumElement;
        }
        public SheetSolidCloseCornerType GetStartingCornersClosureCornerType()
        {
            return m_closingCornersBeginParamSet.CloseCornerWay;
        }

        public void SetStartingCornersClosureBendsType(SheetSolidCloseBendsType enumElement)
        {
            m_closingCornersBeginParamSet.CloseBendsWay = enumElement;
        }
        public SheetSolidCloseBendsType GetStartingCornersClosureBendsType()
        {
            return m_closingCornersBeginParamSet.CloseBendsWay;
        }

        public double GetStartingCornersClosureGap()
        {
            return m_closingCornersBeginParamSet.Gap;
        }
        public void SetStartingCornersClosureGap(double value)
        {
            m_closingCornersBeginParamSet.Gap = value;
        }

        public bool GetProcessMiddleCornersClosure()
        {
            return m_closingCornersMiddleParamSet.Allow;
        }
        public void SetProcessMiddleCornersClosure(bool value)
        {
            m_closingCornersMiddleParamSet.Allow = value;
        }

        public void SetMiddleCornersClosureCornerType(SheetSolidCloseCornerType enumElement)
        {
            m_closingCornersMiddleParamSet.CloseCornerWay = enumElement;
        }
        public SheetSolidCloseCornerType GetMiddleCornersClosureCornerType()
        {
            return m_closingCornersMiddleParamSet.CloseCornerWay;
        }

        public void SetMiddleCornersClosureBendsType(SheetSolidCloseBendsType enumElement)
        {
            m_closingCornersMiddleParamSet.CloseBendsWay = enumElement;
        }
        public SheetSolidCloseBendsType GetMiddleCornersClosureBendsType()
        {
            return m_closingCornersMiddleParamSet.CloseBendsWay;
        }

        public double GetMiddleCornersClosureGap()
        {
            return m_closingCornersMiddleParamSet.Gap;
        }
        public void SetMiddleCornersClosureGap(double value)
        {
            m_closingCornersMiddleParamSet.Gap = value;
        }

        public bool GetProcessEndingCornersClosure()
        {
            return m_closingCornersEndParamSet.Allow;
        }
        public void SetProcessEndingCornersClosure(bool value)
        {
            m_closingCornersEndParamSet.Allow = value;
        }

        public double GetEndingCornersClosureAngle()
        {
            return m_closingCornersEndParamSet.Angle;
        }
        public void SetEndingCornersClosureAngle(double value)
        {
            m_closingCornersEndParamSet.Angle = value;
        }

        public void SetEndingCornersClosureCornerType(SheetSolidCloseCornerType enumElement)
        {
            m_closingCornersEndParamSet.CloseCornerWay = enumElement;
        }
        public SheetSolidCloseCornerType GetEndingCornersClosureCornerType()
        {
            return m_closingCornersEndParamSet.CloseCornerWay;
        }

        public void SetEndingCornersClosureBendsType(SheetSolidCloseBendsType enumElement)
        {
            m_closingCornersEndParamSet.CloseBendsWay = enumElement;
        }
        public SheetSolidCloseBendsType GetEndingCornersClosureBendsType()
        {
            return m_closingCornersEndParamSet.CloseBendsWay;
        }

        public double GetEndingCornersClosureGap()
        {
            return m_closingCornersEndParamSet.Gap;
        }
        public void SetEndingCornersClosureGap(double value)
        {
            m_closingCornersEndParamSet.Gap = value;
        }
        public bool GetBendRelease()
        {
            // Allow decides in CreateBuildOptions whether the slot width can reduce the side
            // distances.
            return m_bendReleaseParamSet.Allow;
        }
        public void SetBendRelease(bool value)
        {
            m_bendReleaseParamSet.Allow = value;
        }
        public bool GetRoundedFoldRelease()
        {
            return m_bendReleaseParamSet.RoundedFoldRelease;
        }
        public void SetRoundedFoldRelease(bool value)
        {
            m_bendReleaseParamSet.RoundedFoldRelease = value;
        }
        public bool GetIncludeBendWidth()
        {
            return m_bendReleaseParamSet.IncludeWidth;
        }
        public void SetIncludeBendWidth(bool value)
        {
            m_bendReleaseParamSet.IncludeBendWidth = value;
        }

        public double GetWidthSlot()
        {
            // This is the bend-release slot width, separate from GapWidth, which the by-width
            // cutting uses.
            return m_bendReleaseParamSet.WidthSlot;
        }
        public void SetWidthSlot(double value)
        {
            m_bendReleaseParamSet.WidthSlot = value;
        }

        public double GetDepthSlot()
        {
            return m_bendReleaseParamSet.DepthSlot;
        }
        public void SetDepthSlot(double value)
        {
            m_bendReleaseParamSet.DepthSlot = value;
        }

        #endregion

        #region environment - private

        /// <summary>
        /// Splits edges into those meeting another edge and those meeting none. It returns true
        /// only when at least one meeting edge exists; on false, aloneEdges is either the input
        /// list or the split result.
        /// </summary>
        private bool ComputedCrossEdges(List<MbCurveEdge> edges, out List<CrossEdge> crossEdges, out List<MbCurveEdge> aloneEdges)
        {
            crossEdges = new List<CrossEdge>();
            aloneEdges = edges;
            if (edges == null || edges.Count < 2)
                return false;
            if (!ComputedCrossEdges(edges, out crossEdges))
                return false;
            // Alone edges are moved out, so crossEdges keeps only edges with at least one trimmed
            // end.
            aloneEdges = crossEdges.Where(n => n.IsAlone).Select(n => n.m_edge).ToList();
            crossEdges.RemoveAll(n => n.IsAlone);
            return crossEdges.Count > 0;
        }

        /// <summary>
        /// Builds a CrossEdge per edge and tests every new one against the earlier ones. It returns
        /// false when an edge lacks exactly one side face and one sheet face, when side faces are
        /// not coplanar with the same normal, or when an edge is not a line segment.
        /// </summary>
        private bool ComputedCrossEdges(List<MbCurveEdge> edges, out List<CrossEdge> crossEdges)
        {
            crossEdges = new List<CrossEdge>();
            // Fewer than two edges cannot meet, so this counts as success with an empty list.
            if (edges == null || edges.Count < 2)
                return true;

            var faceLists = new List<List<MbFace>>();
            foreach (var edge in edges)
            {
                List<MbFace> sideFaces = edge.GetSideFaces().ToList();
                List<MbFace> sheetFaces = edge.GetSheetFaces().ToList();
                if (sideFaces.Count != 1 || sheetFaces.Count != 1)
                    return false;
                faceLists.Add(new List<MbFace>() { sideFaces[0], sheetFaces[0] });
            }

            // All side faces must share the first one's plane: parallel, at distance 0 after
            // rounding to 7 places, and with an equal normal.
            var basePlane = faceLists[0][0].GetEntityGeometry().Plane;
            for (int i = 1; i < faceLists.Count; i++)
            {
                var plane = faceLists[i][0].GetEntityGeometry().Plane;
                if (!plane.IsParallelTo(basePlane))
                    return false;
                if (Math.Round(plane.DistanceTo(basePlane.PointOnPlane), 7) != 0)
                    return false;
                if (plane.Normal != basePlane.Normal)
                    return false;
            }

            // Probe length is the flange length plus R·sin(angle): with radius 2, a 90-degree
            // angle and length 100, the probe is 100 + 2 = 102.
            double thickness = edges[0].GetThicknessMetal();
            double dist = m_radiusSet.CalculateRadius(thickness) * Math.Sin(m_angleSet.CalculatedAngleInRadians);
            double lth = m_length + dist;
            foreach (var edge in edges)
            {
                List<MbFace> sheetFaces = edge.GetSheetFaces().ToList();
                if (sheetFaces.Count != 1)
                    return false;
                Vector3d normal = sheetFaces[0].GetEntityGeometry().Plane.Normal;
                var cc1 = edge.begVertex.cartPoint;
                var cc2 = edge.endVertex.cartPoint;
                var vR = new Vector3d(cc2.x - cc1.x, cc2.y - cc1.y, cc2.z - cc1.z);
                // The sheet normal is turned about the edge direction by 90 degrees minus the bend
                // angle, so at 90 degrees it stays unrotated and points along the flange.
                var rot = normal.RotateBy(Util.A2R(90) - m_angleSet.CalculatedAngleInRadians, vR);
                rot *= lth;
                // Indices start at 1 in insertion order; a cross index of 0 means no partner,
                // which the dependency checks rely on.
                var newCross = new CrossEdge(edge, rot, sheetFaces[0].GetEntityGeometry().Plane, crossEdges.Count + 1);
                if (!newCross.m_init)
                    return false;

                // Each new edge is compared with every earlier one, and CheckIntersect updates
                // both sides of a meeting pair.
                foreach (var item in crossEdges)
                {
                    item.CheckIntersect(newCross, m_angleSet.CalculatedAngleInRadians, m_radiusSet.Length, thickness, m_coefficient);
                }

                crossEdges.Add(newCross);
            }

            return crossEdges.Count > 0;
        }

        /// <summary>
        /// Builds the bend options from the parameters and returns the side lengths and distances
        /// the staged cutting reuses. It also stores m_bendOffset as a side effect.
        /// </summary>
        private MbBendByEdgeValues CreateBuildOptions(MbDisplacementCalculator calculator, MbCurveEdge edge, out Distance sideLength, out Distance sideDistance)
        {
            var bendAreaSlot = new MbSlotValues();
            double width = 0;
            // When release is off the slot width stays 0; when on, it counts only if IncludeWidth
            // is set.
            if (m_bendReleaseParamSet.Allow)
            {
                bendAreaSlot = m_bendReleaseParamSet.GetMbSlotValues();
                width = m_bendReleaseParamSet.IncludeWidth ? bendAreaSlot.width : 0;
            }
            var left = m_leftSideParamSet.GetSide();
            var right = m_rightSideParamSet.GetSide();
            sideLength = CalculateLengthSide(calculator, m_length);
            sideDistance = CalculateDistanceSide(width, edge.metricLength, left.Distance, right.Distance);
            MbDisplacementCalculator.MbeDisplacementType displacementType;
            // Inward, Outward and unlisted values use kMedian; None maps to kUndef, Median to
            // kMiddle and Free to kOutside.
            switch (m_displacementType)
            {
            default:
                displacementType = MbDisplacementCalculator.MbeDisplacementType.kMedian;
                break;
            case SheetSolidDisplacementEdgeType.None:
                displacementType = MbDisplacementCalculator.MbeDisplacementType.kUndef;
                break;
            case SheetSolidDisplacementEdgeType.Median:
                displacementType = MbDisplacementCalculator.MbeDisplacementType.kMiddle;
                break;
            case SheetSolidDisplacementEdgeType.Free:
                displacementType = MbDisplacementCalculator.MbeDisplacementType.kOutside;
                break;
            }

            // The same displacement type is used for the calculated displacement and the radius
            // matching it.
            double disp = calculator.CalcDisplacement(displacementType);
            var radius = calculator.CalcRadiusByDisplacement(displacementType, disp);
            m_bendOffset = CalculateBendOffset(disp);
            var param = new MbBendByEdgeValues();
            param.SheetMetalInit(m_coefficient, radius, m_angleSet.CalculatedAngleInRadians, 0);
            param.SideLeftInit(sideDistance.Left, left.Angle, left.Deviation, left.Widening, sideLength.Left);
            param.SideRightInit(sideDistance.Right, right.Angle, right.Deviation, right.Widening, sideLength.Right);
            // A release type not listed here leaves param.type as MbBendByEdgeValues sets it.
            switch (m_releaseType)
            {
                case SheetSolidReleaseType.Straight:
                    param.type = MbeReleaseType.st_Straight;
                    break;
                case SheetSolidReleaseType.DoubleStraight:
                    param.type = MbeReleaseType.st_DoubleStraight;
                    break;
                case SheetSolidReleaseType.Round:
                    param.type = MbeReleaseType.st_Round;
                    break;
                case SheetSolidReleaseType.MinimalGap:
                    param.type = MbeReleaseType.st_MinimalGap;
                    break;
            }
            param.deepness = m_bendOffset;
            // The slot values are set even when release is off; Allow only affects the width taken
            // off the side distances.
            param.slot = m_bendReleaseParamSet.GetMbSlotValues();
            param.miterBegin = m_closingCornersBeginParamSet.GetMbMiterValues(m_coefficient);
            param.miterMiddle = m_closingCornersMiddleParamSet.GetMbMiterValues(m_coefficient);
            param.miterEnd = m_closingCornersEndParamSet.GetMbMiterValues(m_coefficient);
            return param;
        }

        /// <summary>
        /// Returns the same length for both sides: Length plus the displacement picked by
        /// LengthType, rounded to 4 places. With length 100 and a displacement of 1.23456 it gives
        /// 101.2346 on both sides; Exact gives 100.
        /// </summary>
        private Distance CalculateLengthSide(MbDisplacementCalculator calculator, double length)
        {
            double side = 0;
            switch (m_lengthType)
            {
            case SheetSolidLengthType.Inner:
                side = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.kInside);
                break;
            case SheetSolidLengthType.Median:
                side = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.kMedian);
                break;
            case SheetSolidLengthType.External:
                side = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.kOutside);
                break;
            case SheetSolidLengthType.ExternalSheet:
                side = calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.kMore);
                break;
            case SheetSolidLengthType.Exact:
                break;
            }
            double result = Math.Round(length + side, 4);
            return new Distance(result, result);
        }

        /// <summary>
        /// Picks the formula by location type and lets the calculator subtract the slot width and
        /// apply the reversed direction; edgeLength comes from the first edge only.
        /// </summary>
        private Distance CalculateDistanceSide(double width, double edgeLength, double leftDistance, double rightDistance)
        {
            var calculator = new SideDistanceCalculator(leftDistance, rightDistance, m_direction, width);
            switch (m_typeBendLocation)
            {
            default:
                return calculator.CalculateAllLength();
            case SheetSolidBendLocationType.Center:
                return calculator.CalculateForCenter(edgeLength, m_bendWidth);
            case SheetSolidBendLocationType.TwoIndent:
                return calculator.CalculateTwoIndent();
            case SheetSolidBendLocationType.FromLeft:
                return calculator.CalculateForLeftOffset(edgeLength, m_bendWidth);
            case SheetSolidBendLocationType.FromRight:
                return calculator.CalculateForRightOffset(edgeLength, m_bendWidth);
            }
        }

        /// <summary>
        /// Inward with Displacement 5 gives −5, Outward gives +5, and every other type passes
        /// through the calculator's displacement.
        /// </summary>
        private double CalculateBendOffset(double displacement)
        {
            if (m_displacementType == SheetSolidDisplacementEdgeType.Inward)
                return -m_displacement;
            if (m_displacementType == SheetSolidDisplacementEdgeType.Outward)
                return m_displacement;
            return displacement;
        }

        #region dual

        /// <summary>
        /// Describes one selected edge by its planar side face, its sheet face and the side edge
        /// opposite to it, and stores slope angles found where it shares a vertex with another such
        /// edge.
        /// </summary>
        private class DualEdgeInfo
        {
            MbCurveEdge m_baseEdge;
            List<MbCurveEdge> m_baseAndOppositeEdges;
            List<MbCurveEdge> m_sheetEdgesWithoutBase;
            MbFace m_sideFace;
            Vector3d m_baseSideNormal;
            Vector3d m_baseSheetNormal;
            public readonly bool m_isReady;
            double m_begAngleSlope;
            double m_endAngleSlope;
            /// <summary>
            /// Leaves m_isReady false unless the edge has a planar non-sheet side face with exactly
            /// four edges, another planar face, and an opposite side edge touching neither end
            /// vertex.
            /// </summary>
            public DualEdgeInfo(MbCurveEdge edge)
            {
                m_baseEdge = edge;
                var allFaces = edge.GetFaces();
                m_sideFace = allFaces.Find(o => o.IsPlanar() && !o.IsSheetFace());
                if (m_sideFace == null)
                    return;
                m_baseSideNormal = m_sideFace.GetEntityGeometry().Plane.Normal;
                // The first planar face left after removing the side face is taken as the sheet
                // face; its other edges serve later for zero-angle correction.
                allFaces.RemoveAll(o => o.EqualsPtr(m_sideFace) || !o.IsPlanar());
                if (allFaces.Count == 0)
                    return;
                var basePlane = allFaces[0].GetEntityGeometry().Plane;
                m_baseSheetNormal = basePlane.Normal;
                m_sheetEdgesWithoutBase = allFaces[0].GetAllEdges();
                m_sheetEdgesWithoutBase.RemoveAll(o => o.EqualsPtr(m_baseEdge));
                var sideEdges = m_sideFace.GetAllEdges();
                if (sideEdges.Count != 4)
                    return;
                sideEdges.RemoveAll(o => o.EqualsPtr(m_baseEdge));
                if (sideEdges.Count != 3)
                    return;
                var oppositeEdge = sideEdges.Find(o => !o.ContaintVertex(m_baseEdge.begVertex) && !o.ContaintVertex(m_baseEdge.endVertex));
                if (oppositeEdge == null)
                    return;
                m_baseAndOppositeEdges = new List<MbCurveEdge>() { m_baseEdge, oppositeEdge };
                m_isReady = true;
            }

            /// <summary>
            /// Returns the angle to the first listed line edge sharing the chosen end vertex with
            /// the base edge, or 0 when none does. The angle becomes 2π minus itself when lines
            /// through both midpoints along the side normals meet at a positive parameter.
            /// </summary>
            double getAngleBetweenCurvesByCommonVertex(List<MbCurveEdge> edges, Vector3d sideNormal, bool isBeg)
            {
                double result = 0;
                if (!m_isReady)
                    return result;
                var vertex = isBeg ? m_baseEdge.begVertex : m_baseEdge.endVertex;
                if (m_baseEdge == null || edges == null || vertex == null)
                    return result;
                foreach (var item in edges)
                {
                    if (!m_baseEdge.ContaintVertex(vertex) || !item.ContaintVertex(vertex))
                        continue;
                    var line1 = m_baseEdge.GetEntityGeometry().LineSeg;
                    var line2 = item.GetEntityGeometry().LineSeg;
                    if (line1 == null || line2 == null)
                        continue;
                    m_baseEdge.AngleWithEdge(item, ref result);
                    var newLine1 = new Line(line1.MidPoint, m_baseSideNormal);
                    var newLine2 = new Line(line2.MidPoint, sideNormal);
                    var p1 = new Point3dOnCurve();
                    var p2 = new Point3dOnCurve();
                    newLine1.GetClosestPointTo(newLine2, ref p1, ref p2, Tol.Tol3d);
                    if(p1.Parameter > 0 || p2.Parameter > 0)
                    {
                        // Example: an angle of π/3 turns into 2π − π/3 = 5π/3.
                        result = Math.PI - result + Math.PI;
                    }
                    return result;
                }
                return result;
            }

            /// <summary>
            /// Looks for the other edge's base or opposite edge at each end of this edge, stores
            /// only positive angles, and when something was found repeats the check from the other
            /// side once; isBreak stops the recursion.
            /// </summary>
            public bool InitRelated(DualEdgeInfo DEI, bool isBreak = false)
            {
                var sideNormal = DEI.m_sideFace.GetEntityGeometry().Plane.Normal;
                double begAngle = getAngleBetweenCurvesByCommonVertex(DEI.m_baseAndOppositeEdges, sideNormal, true);
                double endAngle = getAngleBetweenCurvesByCommonVertex(DEI.m_baseAndOppositeEdges, sideNormal, false);
                if (begAngle > 0)
                    m_begAngleSlope = begAngle;
                if (endAngle > 0)
                    m_endAngleSlope = endAngle;
                bool result = begAngle + endAngle > 0;
                if (result && !isBreak)
                {
                    DEI.InitRelated(this, true);
                }
                return result;
            }

            public MbCurveEdge Edge => m_baseEdge;

            /// <summary>
            /// Only angles strictly between 0 and π give a slope: an angle of π/2 yields π/4 − π/2
            /// = −π/4; any other angle gives 0.
            /// </summary>
            public double BegAngleSlope => m_begAngleSlope > 0 && m_begAngleSlope < Math.PI ? (m_begAngleSlope / 2 - Math.PI / 2) : 0;

            public double EndAngleSlope => m_endAngleSlope > 0 && m_endAngleSlope < Math.PI ? (m_endAngleSlope / 2 - Math.PI / 2) : 0;

            /// <summary>
            /// Unchanged means not ready, or neither stored angle lies in (0, π].
            /// </summary>
            public bool IsUnchanged
            {
                get
                {
                    if (!m_isReady)
                        return true;
                    if (m_begAngleSlope > 0 && m_begAngleSlope <= Math.PI)
                        return false;
                    if (m_endAngleSlope > 0 && m_endAngleSlope <= Math.PI)
                        return false;
                    return true;
                }
            }

            /// <summary>
            /// Fills only angles still at 0 after InitRelated, so angles found against other
            /// selected edges take priority.
            /// </summary>
            public void CorrectionZeroAngles()
            {
                if (!m_isReady)
                    return;
                if (m_begAngleSlope == 0)
                    m_begAngleSlope = getCorrectionZeroAngle(true);
                if (m_endAngleSlope == 0)
                    m_endAngleSlope = getCorrectionZeroAngle(false);
            }

            /// <summary>
            /// Uses the sheet edge meeting the base edge at that end and its planar side face; an
            /// angle below π/2 is doubled, so π/6 gives π/3, and anything else gives 0.
            /// </summary>
            private double getCorrectionZeroAngle(bool isBeg)
            {
                double result = 0;
                if (!m_isReady)
                    return result;
                var vertex = isBeg ? m_baseEdge.begVertex : m_baseEdge.endVertex;
                var dependEdge = m_sheetEdgesWithoutBase.Find(o => o.ContaintVertex(vertex));
                if (dependEdge == null)
                    return result;
                var dependSideFace = dependEdge.GetFaces().Find(o => o.IsPlanar() && !o.IsSheetFace());
                if (dependSideFace == null)
                    return result;
                var dependSide = dependSideFace.GetEntityGeometry().Plane;
                if (dependSide == null)
                    return result;
                double angle = getAngleBetweenCurvesByCommonVertex(new List<MbCurveEdge>() { dependEdge }, dependSide.Normal, isBeg);
                if (Math.PI / 2 > angle)
                    result = angle * 2;
                return result;
            }

            /// <summary>
            /// Returns the sheet face normal, which the CrossEdge built from this info uses for its
            /// direction test.
            /// </summary>
            public Vector3d SideNormal => m_baseSheetNormal;
        }

        /// <summary>
        /// One selected edge with probe segments from both ends; a meeting at either end stores the
        /// neighbour's index, the angle between them and the trim angles derived from it.
        /// </summary>
        private class CrossEdge
        {
            public readonly MbCurveEdge m_edge;
            public readonly Pelvira.Geometry.LineSeg3d m_line3d;
            private readonly Pelvira.Geometry.LineSeg3d m_begSeg;
            private readonly Pelvira.Geometry.LineSeg3d m_endSeg;

            /// <summary>
            /// Distance to the nearest edge met at each end; only a smaller distance replaces an
            /// existing meeting.
            /// </summary>
            private double m_distanceToBegEdge;
            private double m_distanceToEndEdge;
            public double m_begAngleExtension;
            public double m_endAngleExtension;
            public double m_begAngleSlope;
            public double m_endAngleSlope;
            public bool m_beginExist;
            public bool m_endExist;
            public readonly bool m_init;
            private Plane3d m_sidePlane;
            public int m_index;
            public int m_begCrossIndex;
            public int m_endCrossIndex;
            public double m_begCrossAngle;
            public double m_endCrossAngle;
            bool m_isRevertDirection;
            /// <summary>
            /// Used by the angle fallback: trims come straight from the DualEdgeInfo slopes, and an
            /// end exists only when its slope is non-zero; the index stays 0.
            /// </summary>
            public CrossEdge(DualEdgeInfo DEI)
            {
                m_init = DEI.m_isReady;
                m_edge = DEI.Edge;
                m_begAngleSlope = DEI.BegAngleSlope;
                m_endAngleSlope = DEI.EndAngleSlope;
                m_begAngleExtension = m_begAngleSlope;
                m_endAngleExtension = m_endAngleSlope;
                m_beginExist = m_begAngleExtension != 0;
                m_endExist = m_endAngleExtension != 0;
                m_line3d = m_edge.GetEntityGeometry().LineSeg;
                checkRevertDirection(m_line3d.Direction, DEI.SideNormal);
            }

            /// <summary>
            /// Used by ComputedCrossEdges: probe segments run from both end vertices along the
            /// given vector; m_init stays false when the edge is null or not a line segment.
            /// </summary>
            public CrossEdge(MbCurveEdge edge, Vector3d normal, Plane3d sidePlane, int index)
            {
                if (edge == null)
                    return;
                m_sidePlane = sidePlane;
                m_edge = edge;
                m_line3d = edge.GetEntityGeometry().LineSeg;
                if (m_line3d == null)
                    return;
                m_begSeg = CreateSegment(normal, edge.begVertex.cartPoint);
                m_endSeg = CreateSegment(normal, edge.endVertex.cartPoint);
                m_init = true;
                m_index = index;
                checkRevertDirection(m_line3d.Direction, m_sidePlane.Normal);
            }

            /// <summary>
            /// Creates a segment from the point to the point moved by the vector, so the vector's
            /// length sets how far the probe reaches.
            /// </summary>
            private LineSeg CreateSegment(Vector3d normalVector, MbCartPoint3D point)
            {
                var cp1 = point;
                var cp2 = new MbCartPoint3D(cp1.x, cp1.y, cp1.z);
                cp2.Move(normalVector.X, normalVector.Y, normalVector.Z);
                var c1 = new Point3d(cp1.x, cp1.y, cp1.z);
                var c2 = new Point3d(cp2.x, cp2.y, cp2.z);
                return new LineSeg(c1, c2);
            }

            /// <summary>
            /// Records where this edge and another meet and stores trim angles on the touched ends
            /// of both. It returns early for uninitialized or parallel edges.
            /// </summary>
            public void CheckIntersect(CrossEdge crossEdge, double rotate, double radius, double tickness, double coef)
            {

                if (!m_init || !crossEdge.m_init)
                    return;

                if (m_line3d.IsParallelTo(crossEdge.m_line3d))
                    return;

                double distance = m_line3d.DistanceTo(crossEdge.m_line3d);
                // Lines that cross at distance 0 while neither end of this edge lies on the other
                // line meet mid-span, which is not treated as a corner.
                if (Math.Round(distance, 7) == 0 && Math.Round(new List<Point3d>() { m_line3d.StartPoint, m_line3d.EndPoint }.Min(o => crossEdge.m_line3d.DistanceTo(o)), 7) != 0)
                    return;
                bool beg1 = false;
                bool end1 = false;
                bool beg2 = false;
                bool end2 = false;
                Pelvira.Geometry.Point3d intersection = default(Pelvira.Geometry.Point3d);
                // Each pair of end probes is tested, and the flags mark which end of each edge
                // takes part.
                if (m_begSeg.IntersectWith(crossEdge.m_begSeg, ref intersection))
                {
                    beg1 = true;
                    beg2 = true;
                }
                if (m_begSeg.IntersectWith(crossEdge.m_endSeg, ref intersection))
                {
                    beg1 = true;
                    end2 = true;
                }
                if (m_endSeg.IntersectWith(crossEdge.m_begSeg, ref intersection))
                {
                    end1 = true;
                    beg2 = true;
                }
                if (m_endSeg.IntersectWith(crossEdge.m_endSeg, ref intersection))
                {
                    end1 = true;
                    end2 = true;
                }
                if (!beg1 && !end1 && !beg2 && !end2)
                    return;
                double angleExtension = 0;
                double angleSlope = 0;
                double betweenAngle = GetAngleBetweenLines(m_line3d, crossEdge.m_line3d);
                CalculateAngles(crossEdge, betweenAngle, rotate, radius, tickness, coef, out angleExtension, out angleSlope);
                if (beg1)
                {
                    // The first meeting at an end is always kept; later ones replace it only when
                    // their line distance is smaller.
                    if (distance < m_distanceToBegEdge || !m_beginExist)
                    {
                        m_beginExist = true;
                        m_distanceToBegEdge = distance;
                        m_begAngleSlope = angleSlope;
                        m_begAngleExtension = angleExtension;
                        m_begCrossIndex = crossEdge.m_index;
                        m_begCrossAngle = betweenAngle;
                    }
                }
                if (end1)
                {
                    if (distance < m_distanceToEndEdge || !m_endExist)
                    {
                        m_endExist = true;
                        m_distanceToEndEdge = distance;
                        m_endAngleSlope = angleSlope;
                        m_endAngleExtension = angleExtension;
                        m_endCrossIndex = crossEdge.m_index;
                        m_endCrossAngle = betweenAngle;
                    }
                }
                // The same result is mirrored onto the other edge, which gets this edge's index as
                // its partner.
                if (beg2)
                {
                    if (distance < crossEdge.m_distanceToBegEdge || !crossEdge.m_beginExist)
                    {
                        crossEdge.m_beginExist = true;
                        crossEdge.m_distanceToBegEdge = distance;
                        crossEdge.m_begAngleSlope = angleSlope;
                        crossEdge.m_begAngleExtension = angleExtension;
                        crossEdge.m_begCrossIndex = m_index;
                        crossEdge.m_begCrossAngle = betweenAngle;
                    }
                }
                if (end2)
                {
                    if (distance < crossEdge.m_distanceToEndEdge || !crossEdge.m_endExist)
                    {
                        crossEdge.m_endExist = true;
                        crossEdge.m_distanceToEndEdge = distance;
                        crossEdge.m_endAngleSlope = angleSlope;
                        crossEdge.m_endAngleExtension = angleExtension;
                        crossEdge.m_endCrossIndex = m_index;
                        crossEdge.m_endCrossAngle = betweenAngle;
                    }
                }
            }
            /// <summary>
            /// Equal to distance/√2; a distance of 10 gives about 7.071.
            /// </summary>
            public double BegWeghtOffset => Math.Sqrt(m_distanceToBegEdge * m_distanceToBegEdge / 2);
            public double EndWeightOffset => Math.Sqrt(m_distanceToEndEdge * m_distanceToEndEdge / 2);
            /// <summary>
            /// Alone means no meeting at either end.
            /// </summary>
            public bool IsAlone => !m_beginExist && !m_endExist;
            public bool IsFree(bool userControl) => !IsBegDependent(userControl) && !IsEndDependent(userControl);
            /// <summary>
            /// An end is dependent only toward an earlier edge (lower index), and only when the
            /// angle is exactly π/2 unless userControl is set; the earlier edge of a pair is never
            /// dependent on the later one.
            /// </summary>
            public bool IsBegDependent(bool userControl) => m_begCrossIndex > 0 && m_index > m_begCrossIndex && (m_begCrossAngle == Math.PI / 2 || userControl);
            public bool IsRevertDirectionEdge => m_isRevertDirection;
            public bool IsEndDependent(bool userControl) => m_endCrossIndex > 0 && m_index > m_endCrossIndex && (m_endCrossAngle == Math.PI / 2 || userControl);

            /// <summary>
            /// Sets the flag from the sign of the XY cross term of the two vectors: line (1,0,0)
            /// with normal (0,1,0) gives 0·0 − 1·1 = −1, so the edge is not reversed.
            /// </summary>
            private void checkRevertDirection(Vector3d vLine, Vector3d vPlane)
            {
                var v1 = new Pelvira.Geometry.Point3d(vLine.X, vLine.Y, vLine.Z);
                var v2 = new Pelvira.Geometry.Point3d(vPlane.X, vPlane.Y, vPlane.Z);
                var plane = new Plane3d(new Pelvira.Geometry.Point3d(0, 0, 0), v1, v2);
                Point3d p1 = v1.Project(plane, plane.Normal);
                Point3d p2 = v2.Project(plane, plane.Normal);
                var x1 = p1.X;
                var x2 = p2.X;
                var y1 = p1.Y;
                var y2 = p2.Y;
                m_isRevertDirection = (x2 * y1 - y2 * x1) > 0;
            }

            /// <summary>
            /// Orders each line's endpoints so the end nearer the other line comes first, making
            /// both directions point away from where they meet; two edges forming a right-angled
            /// corner give π/2 whatever way they were stored.
            /// </summary>
            private double GetAngleBetweenLines(LineSeg3d line1, LineSeg3d line2)
            {
                var line1Pts = new List<Point3d>() { line1.StartPoint, line1.EndPoint };
                var line2Pts = new List<Point3d>() { line2.StartPoint, line2.EndPoint };
                var pt1 = line1Pts.OrderBy(o => line2.DistanceTo(o)).ToList();
                var pt2 = line2Pts.OrderBy(o => line1.DistanceTo(o)).ToList();
                var newLine1 = new Line(pt1[0], pt1[1]);
                var newLine2 = new Line(pt2[0], pt2[1]);
                var result = newLine1.Direction.GetAngleTo(newLine2.Direction);
                return result;
            }

            /// <summary>
            /// Example with bend angle π/2, angle between edges π/2, radius 2, thickness 1 and
            /// coefficient 0.4: slope = −atan(1/1) = −π/4, extension = −atan(2 / (π/2 · 2.4)) ≈
            /// −0.488 rad.
            /// </summary>
            private void CalculateAngles(CrossEdge cross, double betweenAngle, double rotate, double radius, double thickness, double coef, out double angleExtension, out double angleSlope)
            {
                angleSlope = -Math.Atan(Math.Sin(rotate) / Math.Tan(0.5 * betweenAngle));
                if (rotate < Math.PI / 2)
                    angleExtension = -Math.Atan((radius * (1 - Math.Cos(rotate))) / (rotate * (radius + thickness * coef) * Math.Tan(0.5 * betweenAngle)));
                else
                    angleExtension = -Math.Atan((((radius + thickness) * (1 - Math.Cos(rotate))) - thickness) / (rotate * (radius + thickness * coef) * Math.Tan(0.5 * betweenAngle)));
            }
        }
        #endregion

        #region dependend classes
        /// <summary>
        /// Turns the location type into left and right side distances; the two values always sum to
        /// bend width minus edge length minus twice the slot width.
        /// </summary>
        private class SideDistanceCalculator
        {
            private readonly double m_leftDistacneOffset;
            private readonly double m_rightDistacneOffset;
            private readonly bool m_reverseDirection;
            private readonly double m_slotWidth;

            public SideDistanceCalculator(double leftDistacneOffset, double rightDistacneOffset, bool reverseDirection, double slotWidth)
            {
                m_leftDistacneOffset = leftDistacneOffset;
                m_rightDistacneOffset = rightDistacneOffset;
                m_reverseDirection = reverseDirection;
                m_slotWidth = slotWidth;
            }

            public Distance CalculateAllLength()
            {
                return UseConvertion(0, 0);
            }

            public Distance CalculateTwoIndent()
            {
                return UseConvertion(m_leftDistacneOffset, m_rightDistacneOffset);
            }

            /// <summary>
            /// Splits the unbent length evenly: edge 200 and width 120 give −40 on each side.
            /// </summary>
            public Distance CalculateForCenter(double lengthEdge, double width)
            {
                double distance = -(lengthEdge - width) / 2;
                return UseConvertion(distance, distance);
            }

            /// <summary>
            /// Keeps the left distance and puts the rest on the right: left 10, edge 200, width 120
            /// give (10, −90).
            /// </summary>
            public Distance CalculateForLeftOffset(double lengthEdge, double width)
            {
                double offset = -m_leftDistacneOffset - (lengthEdge - width);
                return UseConvertion(m_leftDistacneOffset, offset);
            }

            public Distance CalculateForRightOffset(double lengthEdge, double width)
            {
                double offset = -m_rightDistacneOffset - (lengthEdge - width);
                return UseConvertion(offset, m_rightDistacneOffset);
            }

            /// <summary>
            /// Subtracts the slot width from both sides and swaps them for a reversed direction:
            /// (5, 8) with slot 1 becomes (4, 7), then (7, 4) when reversed.
            /// </summary>
            private Distance UseConvertion(double leftDistance, double rightDistance)
            {
                var distance = new Distance(leftDistance, rightDistance);
                distance -= new Distance(m_slotWidth, m_slotWidth);
                if (!m_reverseDirection)
                    return distance;
                return distance.Reverse();
            }
        }

        /// <summary>
        /// Immutable left/right pair; subtraction works per side and Reverse swaps the sides.
        /// </summary>
        private struct Distance
        {
            public readonly double Left;
            public readonly double Right;

            public Distance(double left, double right)
            {
                Left = left;
                Right = right;
            }

            public Distance Reverse()
            {
                return new Distance(Right, Left);
            }

            public static Distance operator -(Distance first, Distance second)
            {
                return new Distance(first.Left - second.Left, first.Right - second.Right);
            }
        }
        #endregion
    #endregion
    }
}
