/*
 * Defines a parametric sheet-metal solid feature that extrudes one sketch profile into a sheet
 * body with a given thickness, bend radius and coefficient, then derives its bends from the
 * resulting solid. The profile is held in a ProfileContainer registered as a geometry container.
 * BuildSolid turns that profile's contours into C3D sheet parameters and calls
 * ActionSheet.CreateSheetSolid, and CreateBends then refills the bend collection from the new
 * solid's surfaces. Depths, radius and thickness can be bound to document variables: their IDs are
 * stored, reported as dependencies and reactors, and OnReactor copies variable values back into
 * the fields. write and read persist the parameters in a versioned block, and read also accepts
 * the older major-2 layout.
 */
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using VelleVel.SmSheetSolidCreators;
using VelleVel.ViewModel;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.AplicationServices.EntitySettings;
using Pelvira.Cui.Dispatchers;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using NetC3D._NET__v25_0.Interop;
using SmC3D.Extensions.McContour;
using SmC3D.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel
{
    /// <summary>
    /// Empty base type for per-build bend data that BuildSolid outputs and GetRefKeyAlgorithm and
    /// CreateBends receive.
    /// </summary>
    public class SmC3dBendsData
    {
    }

    /// <summary>
    /// Custom entity for a sheet-metal solid extruded from a sketch profile, exposing its bends
    /// through IBends.
    /// </summary>
    [CustomEntity("B83C9FC5-A446-40A6-996B-526B145EEA36", nameof(SmSheetSolid), "VelleVel.Resources.Strings.resources/SmSheetSolid")]
    public class SmSheetSolid : SmSheetMetalFeature, IBends, ISmSolid, ISmFeature
    {
        #region Private members
        /// <summary>
        /// Bends derived from the last built solid; CreateBends clears and refills it, and read
        /// replaces it with a freshly read collection.
        /// </summary>
        private BendCollection m_bends;
        /// <summary> Толщина </summary>
        private double m_thickness = 10;

        /// <summary> Расстояние выдавливания со стороны 1 </summary>
        private double m_extrusionDepthSide1 = 100;

        /// <summary> Расстояние выдавливания со стороны 2 </summary>
        private double m_extrusionDepthSide2 = 0;

        /// <summary>
        /// Passed as k to MbSheetMetalValues and as the coefficient to CreateBendsBySurfaces.
        /// </summary>
        private double m_coefficient = 0.4;
        /// <summary>
        /// Passed as the radius of MbSheetMetalValues when the sheet solid is built.
        /// </summary>
        private double m_radius = 3;

        /// <summary>
        ///     Реверсивное направление
        /// </summary>
        private bool m_isReverseDirection = false;

        /// <summary>
        /// Сдвиг профиля
        /// </summary>
        private double m_shiftProfile;

        /// <summary>
        /// Плоское состояние
        /// </summary>
        private bool m_unbended;

        /// <summary>
        /// Замкнутый контур
        /// </summary>
        private bool m_isClosedContour = false;

        //Контейнеры геометрии
        private ProfileContainer m_profileContainer;

        /// <summary>
        /// Chooses how CreateSheetMetalParameters splits the depths between side 1 and side 2; any
        /// value outside the four handled cases makes that method throw.
        /// </summary>
        private SheetSolidExtrusionType m_extrusionType;
        #endregion

        /// <summary>
        /// IDs of the document variables bound to side-1 depth, side-2 depth, radius and thickness;
        /// McObjectId.Null means no variable is bound, and all four are written to and read from
        /// the stream.
        /// </summary>
        public McObjectId m_idVarDist1;
        public McObjectId m_idVarDist2;
        public McObjectId m_idVarRadius;
        public McObjectId m_idVarThickness;

        #region IBends

        public SmSheetSolid() : this(CreateObjectFlags.Default) { }

        public SmSheetSolid(CreateObjectFlags flags) : base(5)
        {
            // Sets the name, creates the bend collection and profile container, assigns the layer
            // unless flags are Silence, and creates the document variables.
            OnCreate(flags);
        }

        #endregion

        public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmSheetSolid));

        public override string _SystemName => nameof(SmSheetSolid);

        /// <summary> Толщина </summary>
        public double Thickness
        {
            get => m_thickness;
            set => this.ChangeValue(ref m_thickness, value);
        }

        ///// <summary> Расстояние выдавливания со стороны 1 </summary>
        public double ExtrusionDepthSide1
        {
            get => m_extrusionDepthSide1;
            set => this.ChangeValue(ref m_extrusionDepthSide1, value);
        }

        ///// <summary> Расстояние выдавливания со стороны 2 </summary>
        public double ExtrusionDepthSide2
        {
            get => m_extrusionDepthSide2;
            set => this.ChangeValue(ref m_extrusionDepthSide2, value);
        }

        /// <summary> Тип выдавливания Средний, одна из сторон, две стороны </summary>
        public SheetSolidExtrusionType ExtrusionType
        {
            get => m_extrusionType;
            set => this.ChangeValue(ref m_extrusionType, value);
        }

        public double Coefficient
        {
            get => m_coefficient;
            set => this.ChangeValue(ref m_coefficient, value);
        }

        public double Radius
        {
            get => m_radius;
            set => this.ChangeValue(ref m_radius, value);
        }

        /// <summary> Реверсивное направление </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool IsReversedDirection
        {
            get => m_isReverseDirection;
            set => this.ChangeValue(ref m_isReverseDirection, value);
        }

        /// <summary> Плоское состояние </summary>
        public bool Unbended
        {
            get => m_unbended;
            set => this.ChangeValue(ref m_unbended, value);
        }

        /// <summary>
        /// Notifies through NotifyPropertyChanged only when the value actually changes.
        /// </summary>
        public bool IsClosedContour
        {
            get => m_isClosedContour;
            set
            {
                if(m_isClosedContour == value)
                    return;

                m_isClosedContour = value;
                NotifyPropertyChanged(() => IsClosedContour);

            }
        }

        /// <summary>
        /// Live view of m_bends, so after CreateBends or read it shows the new contents.
        /// </summary>
        public IEnumerable<SheetMetalBend> Bends => m_bends;

        public override string GetClassName() => Strings.SmSheetSolid;

        public override hresult OnSetProfileID(McObjectId idProfile)
        {
            // Resolves to null when the ID is not a SketchProfile; the sketch reset is then
            // skipped, but the ID is still passed to the container.
            SketchProfile modifiedProfile = idProfile.GetObjectOfType<SketchProfile>();
            if (modifiedProfile != default)
            {
                modifiedProfile.ResetSketchPlanarEntityID(ID);
            }

            // The closed-contour flag and depth below are updated only when the container accepts
            // the ID; on failure its hresult is returned unchanged.
            var resultSetProfile = m_profileContainer.SetProfileID(idProfile, this);
            if (resultSetProfile.IsSuccess())
            {
                // IsClosedContour becomes false for Open and Chain profile types and is always
                // false when the ID does not resolve to a SketchProfile. When it is true, the
                // side-1 depth is set to the current thickness.
                IsClosedContour = modifiedProfile != null && !(modifiedProfile.ProfileGeomType == SketchProfile.GeomType.Open ||
                    modifiedProfile.ProfileGeomType == SketchProfile.GeomType.Chain);
                if(IsClosedContour)
                {
                    ExtrusionDepthSide1 = m_thickness;
                }
            }
            return resultSetProfile;
        }

        public override McObjectId OnGetProfileID()
        {
            return m_profileContainer.ID;
        }

        public override hresult write(McStream stream)
        {
            // Major version 3 is written normally and 4 when the main contour is open and contains
            // a non-line segment; the minor version is always 2, and read handles 3 and 4 the same
            // way.
            short writeVersion = 3;
            if (OpenedContourContaintAnArc())
                writeVersion = 4;

            if (!stream.PutVersion(writeVersion, 2))
                return hresult.e_StreamError;

            if (base.write(stream).IsFailure())
                return hresult.e_StreamError;

            if (!stream.PutBool(m_isClosedContour))
                return hresult.e_StreamError;

            if (!stream.PutBool(m_unbended))
                return hresult.e_StreamError;

            if (!stream.PutDouble(m_thickness))
                return hresult.e_StreamError;

            // Constant placeholder in the slot that major-2 streams read as the needOffset flag;
            // read skips it with SeekSkipTag, so the field order must stay aligned with read.
            if (!stream.PutBool(false))
                return hresult.e_StreamError;

            if (!stream.PutDouble(m_coefficient))
                return hresult.e_StreamError;

            if (!stream.PutDouble(m_radius))
                return hresult.e_StreamError;

            if (!stream.PutDouble(m_extrusionDepthSide1))
                return hresult.e_StreamError;

            // Container and bends follow the scalar fields and precede side-2 depth and extrusion
            // type; read consumes them in exactly this order.
            if (m_profileContainer.write(stream).IsFailure())
                return hresult.e_StreamError;

            if (m_bends.write(stream).IsFailure())
                return hresult.e_StreamError;

            if (!stream.PutDouble(m_extrusionDepthSide2))
                return hresult.e_StreamError;

            if (!stream.PutEnumerable(m_extrusionType))
                return hresult.e_StreamError;

            // Variable IDs and the reverse flag are what read takes as minor 1 and minor 2 fields,
            // which the written minor version 2 makes readable.
            stream.PutId(m_idVarDist1);
            stream.PutId(m_idVarDist2);
            stream.PutId(m_idVarRadius);
            stream.PutId(m_idVarThickness);

            stream.PutBool(m_isReverseDirection);

            // Closes the block opened by PutVersion; without it the next object's data would be
            // read as part of this block.
            if (!stream.WriteVersionBlockEnd())
                return hresult.e_StreamError;

            return hresult.s_Ok;
        }

        public override hresult read(McStream stream)
        {
            // Every major version up to 4 other than 2 goes through the main path below; anything
            // above 4 is rejected.
            if (!stream.GetVersion(out short major, out short minor))
                return hresult.e_StreamBadDataType;

            if (major == 2)
            {
                // Major 2 has its own layout in ReadMajor2, with no ISmSolid base data and no
                // variable IDs.
                return ReadMajor2(stream, minor);
            }

            if (major > 4)
                return hresult.e_StreamBadDataType;

            if (base.read(stream).IsFailure())
                return hresult.e_StreamError;

            if (!stream.GetBool(out bool isClosedContour))
                return hresult.e_StreamError;

            if (!stream.GetBool(out bool unbended))
                return hresult.e_StreamError;

            if (!stream.GetDouble(out double thickness))
                return hresult.e_StreamError;

            // Skips the placeholder flag that write puts at this position.
            if (!stream.SeekSkipTag())
                return hresult.e_StreamError;

            if (!stream.GetDouble(out double coefficient))
                return hresult.e_StreamError;

            if (!stream.GetDouble(out double radius))
                return hresult.e_StreamError;

            if (!stream.GetDouble(out double extrusionDepthSide1))
                return hresult.e_StreamError;

            // The container is read in place, so its ID from before the read is kept to detect a
            // profile change.
            var prevProfileID = m_profileContainer.ID;
            if (m_profileContainer.read(stream).IsFailure())
                return hresult.e_StreamError;

            // Read into a new collection rather than m_bends so it can be compared with the
            // current bends before replacing them.
            var bends = new BendCollection();
            if (bends.read(stream).IsFailure())
                return hresult.e_StreamError;

            if (!stream.GetDouble(out double extrusionDepthSide2))
                return hresult.e_StreamError;

            SheetSolidExtrusionType extrusionType = default;
            if (!stream.GetEnumerable(ref extrusionType))
                return hresult.e_StreamError;

            // Reset first so a minor-0 stream leaves every variable binding null instead of
            // keeping stale IDs.
            m_idVarDist1 = McObjectId.Null;
            m_idVarDist2 = McObjectId.Null;
            m_idVarRadius = McObjectId.Null;
            m_idVarThickness = McObjectId.Null;

            if (minor >= 1)
            {
                if (!stream.GetId(ref m_idVarDist1))
                    return hresult.e_StreamError;

                if (!stream.GetId(ref m_idVarDist2))
                    return hresult.e_StreamError;

                if (!stream.GetId(ref m_idVarRadius))
                    return hresult.e_StreamError;

                if (!stream.GetId(ref m_idVarThickness))
                    return hresult.e_StreamError;
            }

            var isReverseDirection = false;
            // A stream with minor below 2 has no reverse flag, so the direction defaults to not
            // reversed.
            if (minor >= 2)
                if (!stream.GetBool(out isReverseDirection))
                    return hresult.e_StreamError;
            
            if (!stream.ReadVersionBlockEnd())
                return hresult.e_StreamError;
            
            // Only while opening or saving is a difference between stored and current values
            // flagged as a geometry change. Because of short-circuit evaluation,
            // m_profileContainer.UpdateGeometry runs only when all earlier comparisons are equal.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.OpenSave)
                if ((isClosedContour != m_isClosedContour) ||
                     (unbended != m_unbended) ||
                     (thickness != m_thickness) ||
                     (coefficient != m_coefficient) ||
                     (radius != m_radius) ||
                     (extrusionDepthSide1 != m_extrusionDepthSide1) ||
                     (extrusionDepthSide2 != m_extrusionDepthSide2) ||
                     (prevProfileID != m_profileContainer.ID) ||
                     m_profileContainer.UpdateGeometry() ||
                     (extrusionType != m_extrusionType) ||
                     (isReverseDirection != m_isReverseDirection) ||
                     !m_bends.Equals(bends))
                {
                    GeomChanged = true;
                }

            // Fields are assigned only after the whole block has read successfully, so a stream
            // error leaves the earlier values in place (except the container and the variable IDs,
            // which are read in place).
            m_isClosedContour = isClosedContour;
            m_unbended = unbended;
            m_thickness = thickness;
            m_coefficient = coefficient;
            m_radius = radius;
            m_extrusionDepthSide1 = extrusionDepthSide1;
            m_extrusionDepthSide2 = extrusionDepthSide2;
            m_extrusionType = extrusionType;
            m_isReverseDirection = isReverseDirection;
            m_bends = bends;

            return EndRead();
        }

        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid,
            out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            // Fails with NotCreatedWires when there is no profile or when the OXY loop list is
            // non-null and holds anything but exactly one loop; a null loop list passes this
            // check.
            QueryFevGeometryDependsOn();
            BendsData = null;
            NeedToUniteCreateSolid = false;
            m_profileContainer.UpdateGeometry();
            var profile = m_profileContainer.GetProfile();

            if (profile == null)
                return MbResultType.NotCreatedWires;
            var profileLoops = profile.GetContours(null, SketchProfile.ProfileSpace.OXY);
            if (profileLoops != null && profileLoops.Count != 1)
            {
                return MbResultType.NotCreatedWires;
            }

            // Contours are taken in viewport space. Only the first sets the sheet parameters, but
            // all of them are passed to CreateSheetSolid.
            ICollection<MbContour> contours = profile.GetMbContours(SketchProfile.ProfileSpace.Viewport).ToList();

            MbContour mainContour = contours.FirstOrDefault();
            if (mainContour == null)
                return MbResultType.NotCreatedWires;


            // Also sets m_shiftProfile as a side effect, which the reference-key algorithm later
            // reads.
            var param = CreateSheetMetalParameters(mainContour);
            // A fresh SmSolidBendsData is returned whenever the contour checks pass, even if
            // CreateSheetSolid then fails.
            BendsData = new SmSolidBendsData();

            var Placement = profile.GetPlacementC3d();
            MbSNameMaker_RPArray sideNames = new MbSNameMaker_RPArray();
            sideNames.Add(new MbSNameMaker((uint)1));
            MbContour_RPArray MbContours_rp = new MbContour_RPArray(contours);
            // When the direction is reversed, every contour is rebuilt with its traversal reversed
            // before the solid is created.
            if (m_isReverseDirection && inverseContours(MbContours_rp, out MbContour_RPArray inversedMbContours_RP))
                MbContours_rp = inversedMbContours_RP;
            return ActionSheet.CreateSheetSolid(Placement, MbContours_rp, m_unbended, param, sideNames, new MbSMBendNames_RPArray(), ref createdSolid);
        }

        /// <summary>
        /// Rebuilds each contour with segments taken from last to first and each segment's start
        /// and end swapped, so the new contour runs the other way. Only MbLineSegment and MbArc
        /// segments are carried over, and any other curve type is not added. Always returns true.
        /// </summary>
        bool inverseContours(MbContour_RPArray contours, out MbContour_RPArray reverseContours)
        {
            reverseContours = new MbContour_RPArray();
            foreach (var contour in contours)
            {
                List<MbCurve> SegmentsInversed = new List<MbCurve>();
                List<MbCurve> Segments = new List<MbCurve>();
                contour.GetSegments(Segments);
                for (int i = Segments.Count - 1; i >= 0; i--)
                {
                    MbCurve curve = Segments[i];
                    if (curve is MbLineSegment lineSegment)
                    {
                        MbCartPoint sp = new MbCartPoint();
                        MbCartPoint ep = new MbCartPoint();
                        lineSegment.GetStartPoint(sp);
                        lineSegment.GetEndPoint(ep);
                        MbLineSegment inversedLine = new MbLineSegment(ep, sp);
                        SegmentsInversed.Add(inversedLine);
                    }
                    else if (curve is MbArc arc)
                    {
                        MbCartPoint sp = new MbCartPoint();
                        MbCartPoint ep = new MbCartPoint();
                        arc.GetStartPoint(sp);
                        arc.GetEndPoint(ep);
                        // The arc keeps its original centre, with the endpoints passed in swapped
                        // order.
                        MbArc inversedArc = new MbArc(arc.GetCentre(), ep, sp, -1);
                        SegmentsInversed.Add(inversedArc);
                    }
                }
                MbContour inversedMbContour = new MbContour(SegmentsInversed, false);
                reverseContours.Add(inversedMbContour);
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the profile's first contour exists, is open, yields its segments,
        /// and has at least one segment whose IsA code differs from lineSegmentType; write then
        /// uses major version 4.
        /// </summary>
        bool OpenedContourContaintAnArc()
        {
            const int lineSegmentType = 203;

            if (m_profileContainer == null) 
                return false;

            var profile = m_profileContainer.GetProfile();
            if(profile == null)
                return false;

            MbContour mainContour = profile.GetMbContours().ToList().FirstOrDefault();
            if (mainContour == null || mainContour.IsClosed())
                return false;

            List<MbCurve> contourSegments = new List<MbCurve>();
            if (!mainContour.GetSegments(contourSegments))
                return false;

            return contourSegments.Exists(o => (int)o.IsA() != lineSegmentType);
        }

        /// <summary>
        /// The algorithm uses m_shiftProfile from the last CreateSheetMetalParameters call; when it
        /// reports a change, the version is bumped only if getRefKeyAlgorithmVersion is at most 5.
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
        {
            var algorithm = new CreateSheetSolidRKAlgorithm(createdSolid, m_profileContainer, m_shiftProfile, out bool algorithmChanged);
            if (algorithmChanged && getRefKeyAlgorithmVersion <= 5)
                setNessesaryIncrementRKAlogithmVersion(algorithmChanged);
            return algorithm;
        }

        public override bool _IsRefKeyGeneratorAlgoChanged
        {
            get
            {
                {
                    return base._IsRefKeyGeneratorAlgoChanged;
                }
            }
        }

        /// <summary>
        /// Discards all previous bends and rebuilds them from the surfaces of the new solid using
        /// the current coefficient; oldSolid and the bends data are not used.
        /// </summary>
        protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
        {
            m_bends.Clear();
            var createdBends = CreateBendsBySurfaces(newSolid, Coefficient);
            m_bends.AddRange(createdBends);
        }

        private void OnCreate(CreateObjectFlags createObjectFlags)
        {
            Name = Strings.SmSheetSolid;
            m_bends = new BendCollection();

            m_profileContainer = new ProfileContainer();

            AddToGeometryContainerCollection(m_profileContainer);


            if (createObjectFlags != CreateObjectFlags.Silence)
            {
                // Skipped for Silence so that silent creation leaves the entity's layer untouched.
                DbEntity.Layer = McParamManager.GetStringParam(22619 /*MC_DS_PAR_LAY_SMALL*/);
            }
            // The document variables are created last because UpdateVariables depends on the
            // fields set above.
            UpdateVariables();
        }

        /// <summary>
        /// Maps the extrusion type onto side-1 and side-2 depths and records the profile shift.
        /// Example: Middle with depth 100 gives d1 = d2 = 50 and shift 50; TwoSides with depths 100
        /// and 20 gives shift 20; both one-side modes give shift 0, with ReverseOneSide putting the
        /// depth on side 2.
        /// </summary>
        private MbSheetMetalValues CreateSheetMetalParameters(MbContour mainContour)
        {
            double d1, d2;
            switch (m_extrusionType)
            {
                case SheetSolidExtrusionType.OneSide:
                    d1 = m_extrusionDepthSide1;
                    d2 = 0;
                    m_shiftProfile = 0;
                    break;
                case SheetSolidExtrusionType.ReverseOneSide:
                    d1 = 0;
                    d2 = m_extrusionDepthSide1;
                    m_shiftProfile = 0;
                    break;
                case SheetSolidExtrusionType.TwoSides:
                    d1 = m_extrusionDepthSide1;
                    d2 = m_extrusionDepthSide2;
                    m_shiftProfile = m_extrusionDepthSide2;
                    break;
                case SheetSolidExtrusionType.Middle:
                    d1 = m_extrusionDepthSide1 / 2;
                    d2 = m_extrusionDepthSide1 / 2;
                    m_shiftProfile = d1;
                    break;
                default:
                    throw new InvalidOperationException("Несуществующий тип выдавливания");

            }
            MbSheetMetalValues param = new MbSheetMetalValues
            {
                k = m_coefficient,
                radius = m_radius,
                thickness = m_thickness,
                side1 = new MbSweptSide(d1),
                side2 = new MbSweptSide(d2)
            };
            return param;
        }

        /// <summary>
        /// Layout for major-2 streams: OldRead replaces the base data, fields go straight into
        /// members, and with minor 0 the side-2 depth and extrusion type take defaults.
        /// </summary>
        private hresult ReadMajor2(McStream stream, short minor)
        {
            if (OldRead(stream).IsFailure())
                return hresult.e_StreamError;

            if (!stream.GetBool(out m_isClosedContour))
                return hresult.e_StreamError;

            if (!stream.GetBool(out m_unbended))
                return hresult.e_StreamError;

            if (!stream.GetDouble(out m_thickness))
                return hresult.e_StreamError;

            if (!stream.GetBool(out bool needOffset))
                return hresult.e_StreamError;

            if (!stream.GetDouble(out m_coefficient))
                return hresult.e_StreamError;

            if (!stream.GetDouble(out m_radius))
                return hresult.e_StreamError;

            if (!stream.GetDouble(out m_extrusionDepthSide1))
                return hresult.e_StreamError;

            if (m_profileContainer.read(stream).IsFailure())
                return hresult.e_StreamError;

            if (m_bends.read(stream).IsFailure())
                return hresult.e_StreamError;

            m_extrusionDepthSide2 = 0;
            m_extrusionType = SheetSolidExtrusionType.OneSide;
            if (minor >= 1)
            {
                if (!stream.GetDouble(out m_extrusionDepthSide2))
                    return hresult.e_StreamError;
                if (!stream.GetEnumerable(ref m_extrusionType))
                    return hresult.e_StreamError;
            }
            else
            {
                // Minor 0 stored the thickness and depth the other way round for closed contours,
                // so they are swapped. Example: stored thickness 2 and depth 50 become thickness
                // 50 and side-1 depth 2. The needOffset flag selects ReverseOneSide.
                var storedDepth = m_extrusionDepthSide1;
                m_extrusionDepthSide1 = m_isClosedContour ? m_thickness : m_extrusionDepthSide1;
                m_thickness = m_isClosedContour ? storedDepth : m_thickness;
                m_extrusionType = needOffset ? SheetSolidExtrusionType.ReverseOneSide : SheetSolidExtrusionType.OneSide;
            }

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_StreamError;

            return EndRead();
        }

        /// <summary>
        /// The profile is always listed when set; the variable IDs are added only when
        /// NeedAddVarsToDependsOnList allows it for the given rigid-geometry flag.
        /// </summary>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId = true, bool RigidGeomDependsOnly = true)
        {
            List<McObjectId> dependsOn = new List<McObjectId>();

            if (!m_profileContainer.ID.IsNull)
                dependsOn.Add(m_profileContainer.ID);

            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarDist1.IsNull)
                    dependsOn.Add(m_idVarDist1);

                if (!m_idVarDist2.IsNull)
                    dependsOn.Add(m_idVarDist2);

                if (!m_idVarRadius.IsNull)
                    dependsOn.Add(m_idVarRadius);

                if (!m_idVarThickness.IsNull)
                    dependsOn.Add(m_idVarThickness);
            }
            return dependsOn;
        }

        /// <summary>
        /// Replaces the caller's list with the non-null variable IDs, so changes to those variables
        /// reach OnReactor; always returns false.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            idsFrom.Clear();
            if (!m_idVarDist1.IsNull)
                idsFrom.Add(m_idVarDist1);
            if (!m_idVarDist2.IsNull)
                idsFrom.Add(m_idVarDist2);
            if (!m_idVarRadius.IsNull)
                idsFrom.Add(m_idVarRadius);
            if (!m_idVarThickness.IsNull)
                idsFrom.Add(m_idVarThickness);

            return false;
        }

        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);

            // Without an algorithmic variables manager on the host document, variable changes are
            // ignored.
            var documentVariablesManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.Algorithmic);
            if (documentVariablesManager == null)
            {
                return;
            }

            // Each bound variable is checked in turn within the range 0 to MaxLength. Accepted
            // values are written to the fields directly rather than through the property setters.
            var dist = m_extrusionDepthSide1;
            if (ProcessReactorForVariable(documentVariablesManager, EventType,
                ObjFrom.ID, m_idVarDist1, ref dist, 0, MaxLength))
            {
                m_extrusionDepthSide1 = dist;
            }

            var radius = m_radius;
            if (ProcessReactorForVariable(documentVariablesManager, EventType,
                ObjFrom.ID, m_idVarRadius, ref radius, 0, MaxLength))
            {
                m_radius = radius;
            }

            var dist2 = m_extrusionDepthSide2;
            if (ProcessReactorForVariable(documentVariablesManager, EventType,
                ObjFrom.ID, m_idVarDist2, ref dist2, 0, MaxLength))
            {
                m_extrusionDepthSide2 = dist2;
            }

            var thickness = m_thickness;
            if (ProcessReactorForVariable(documentVariablesManager, EventType,
                ObjFrom.ID, m_idVarThickness, ref thickness, 0, MaxLength))
            {
                m_thickness = thickness;
            }
        }

        /// <summary>
        /// For a closed contour, side-1 depth is published as the thickness parameter, and side-2
        /// depth exists only for TwoSides and is created only when not yet bound; thickness and
        /// radius variables are left untouched there. For an open contour, thickness, distance and
        /// radius variables are all updated.
        /// </summary>
        protected override void UpdateVariables()
        {
            var documentVariablesManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager(Constraint2dNetType.Algorithmic);
            if (documentVariablesManager == null)
            {
                return;
            }

            if (IsClosedContour)
            {
                documentVariablesManager.OnUpdateVariable(ID, ref m_idVarDist1, m_extrusionDepthSide1, 0, MaxLength,
                    VariableValueType.Length, Strings.param_thickness);

                // Leaving two-sided mode removes the side-2 variable and clears its ID so it is no
                // longer a dependency or reactor.
                if (m_extrusionType != SheetSolidExtrusionType.TwoSides)
                {
                    documentVariablesManager.DeleteVariable(m_idVarDist2, DeletionMethod.ByVarId);
                    m_idVarDist2 = McObjectId.Null;
                    return;
                }

                if (m_idVarDist2.IsNull)
                {
                    documentVariablesManager.OnUpdateVariable(ID, ref m_idVarDist2, m_extrusionDepthSide2, 0, MaxLength,
                        VariableValueType.Length, Strings.param_thickness2);
                }

                return;
            }

            documentVariablesManager.OnUpdateVariable(ID, ref m_idVarThickness, m_thickness, 0, MaxLength,
                VariableValueType.Length, Strings.param_thickness);
            documentVariablesManager.OnUpdateVariable(ID, ref m_idVarDist1, m_extrusionDepthSide1, 0, MaxLength,
                VariableValueType.Length, Strings.param_distance);

            if (m_extrusionType == SheetSolidExtrusionType.TwoSides)
            {
                documentVariablesManager.OnUpdateVariable(ID, ref m_idVarDist2, m_extrusionDepthSide2, 0, MaxLength,
                    VariableValueType.Length, Strings.param_distance2);
            }
            else
            {
                // Same removal as in the closed-contour branch when the extrusion is not
                // two-sided.
                documentVariablesManager.DeleteVariable(m_idVarDist2, DeletionMethod.ByVarId);
                m_idVarDist2 = McObjectId.Null;
            }

            documentVariablesManager.OnUpdateVariable(ID, ref m_idVarRadius, m_radius, 0, MaxLength,
                VariableValueType.Length, Strings.param_Radius);
        }

        public McObjectId ProfileID
        {
            get => OnGetProfileID();
            set
            {
                // Setting the same ID again is a no-op, so the closed-contour flag and depth are
                // not recomputed.
                if (m_profileContainer.ID == value)
                    return;

                OnSetProfileID(value);
            }
        }

        public McObjectId Dist1VarID => m_idVarDist1;

        public McObjectId Dist2VarID => m_idVarDist2;

        public McObjectId ThicknessVarID => m_idVarThickness;

        public McObjectId RadiusVarID => m_idVarRadius;

        /// <summary>
        /// On a connectivity change, a reference-key algorithm is built from the current solid only
        /// to learn whether it changed; it is disposed right away, and the version is bumped on
        /// change. Always returns s_Ok regardless of the base result.
        /// </summary>
        public override hresult OnEventEx(McEntity.EventsEx evEx, object param1, object param2)
        {
            base.OnEventEx(evEx, param1, param2);
            if (evEx == McEntity.EventsEx.GeomConnectivityChange)
            {
                var parentSolid = SmUtils.ToMbSolid(Solid);

                using(var SolidRK = new CreateSheetSolidRKAlgorithm(parentSolid, m_profileContainer, m_shiftProfile, out var SolidRKChanged))
                {
                    if (SolidRKChanged)
                        setNessesaryIncrementRKAlogithmVersion(true);
                }
                
            }
            return hresult.s_Ok;
        }
    }

    /// <summary>
    /// Concrete bends data that BuildSolid returns for this feature.
    /// </summary>
    public class SmSolidBendsData : SmC3dBendsData
    {
        /// <summary>
        /// Имена граней линий сгиба тонколистого тела. Временное решение, пока в C3D нет объекта, где это можно хранить.
        /// </summary>
        public List<MbSMBendNames> m_sheetSolidBendNames;
    }
}
