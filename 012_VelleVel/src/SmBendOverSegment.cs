/*
 * Builds a sheet-metal bend along a straight sketch line across an existing sheet solid, and saves
 * and restores its settings through a versioned stream. The overriding BuildSolid checks that the
 * profile is a line, then either bends once through the private BuildSolid or, in Split mode,
 * bends twice with opposite sides through CreateSplitBend and joins the pieces in
 * usionSplitBendSolids. The private BuildSolid sets m_thicknessMetal, m_dRadius and, through
 * CreateBuildOptions, m_dDisplacement, which later steps read to offset the line. The faces and
 * edges found on the bend line go into SmOverSegBendsData, which CreateBends turns into one
 * SheetMetalBend. Angle and radius can be bound to document variables, whose IDs are stored,
 * serialized and watched through the reactor overrides.
 */
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.Constraints;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using static Pelvira.Util;
using BelneNor;
using TelvoVel;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    [CustomEntity("AA490B14-2759-41BE-966C-2D6EE43D5257", "SmBendOverSegment", "VelleVel.Resources.Strings.resources/SmBendOverSegment")]
    public class SmBendOverSegment : SmSheetMetalFeature, IBends, ISmBendOverSeg
    {
        /// <summary>
        /// Cleared and refilled by CreateBends, which adds a single bend per build; read replaces
        /// it with the collection loaded from the stream.
        /// </summary>
        private BendCollection m_bends;
        private AngleParameter m_angleSet;
        /// <summary>
        /// Has no public setter and is set only by read and ReadMajor2; CreateBuildOptions passes
        /// it through Util.A2R, while CreateBends stores the unconverted value as ConeAngle.
        /// </summary>
        private double m_coneAngle;
        private RadiusParameter m_radiusSet;
        /// <summary>
        /// Bend coefficient used by both the displacement calculator and the bend options; the
        /// constructor-side default is 0.4.
        /// </summary>
        private double m_coefficient = 0.4;
        private bool m_unbended;
        /// <summary>
        /// Split selects the two-pass branch in BuildSolid and also makes write emit major version
        /// 4 instead of 3.
        /// </summary>
        private SheetSolidBendSideType m_bendSideType;
        /// <summary>
        /// When true, the private BuildSolid first cuts a gap with m_gapWidth, m_gapDepth and
        /// m_gapRound before bending.
        /// </summary>
        private bool m_bySegmentLength;
        private double m_gapDepth = 1;
        private double m_gapWidth = 1;
        private bool m_gapRound;

        private SheetSolidReleaseType m_releaseType;
        private SheetSolidDisplacementType m_displacementType;
        private ProfileContainer m_profileContainer;
        /// <summary>
        /// Holds the IDs of the sheet faces under the displaced bend line, set through
        /// FoldFacesIDs. It is registered in the geometry container collection, so read must swap
        /// the registered instance when it loads a new one.
        /// </summary>
        private FEVContainerGroup m_bendFaces;

        /// <summary>
        /// Document variable bound to the angle, or Null when unbound; read resets it to Null for
        /// streams with minor below 2.
        /// </summary>
        public McObjectId m_idVarAngle;
        public McObjectId m_idVarRadius;

        /// <summary>
        /// Computed by the private BuildSolid from m_radiusSet and the sheet thickness; CreateBends
        /// copies it into the bend, so it reflects the last build pass.
        /// </summary>
        private double m_dRadius;
        /// <summary>
        /// Taken from the first sheet face that contains the bend line.
        /// </summary>
        private double m_thicknessMetal;
        /// <summary>
        /// Signed offset set by CreateBuildOptions: -delta for InnerOffset, +delta otherwise, and 0
        /// in Split mode or with no displacement type.
        /// </summary>
        private double m_dDisplacement;

        public SmBendOverSegment() : this(CreateObjectFlags.Default)
        {
        }

        /// <summary>
        /// Defaults are a 90 degree angle, radius parameter 5, ReleaseSheet and no displacement.
        /// Both containers are registered with the base class here so their geometry is tracked
        /// from the start.
        /// </summary>
        public SmBendOverSegment(CreateObjectFlags flags) : base((int)SheetSolidType.OverSegmentBend)
        {
            m_releaseType = SheetSolidReleaseType.ReleaseSheet;
            Name = VelleVel.Resources.Strings.SmBendOverSegment;
            m_angleSet = new AngleParameter(this) { Degree = 90 };
            m_radiusSet = new RadiusParameter(this) { Length = 5 };
            m_displacementType = SheetSolidDisplacementType.None;
            m_bends = new BendCollection();
            m_profileContainer = new ProfileContainer();
            m_bendFaces = new FEVContainerGroup();

            AddToGeometryContainerCollection(m_profileContainer);
            AddToGeometryContainerCollection(m_bendFaces);
        }
        public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmBendOverSegment));
        public override string _SystemName => "SmBendOverSegment";

        public IEnumerable<SheetMetalBend> Bends => m_bends;

        public AngleParameter Angle => m_angleSet;

        public double Coefficient
        {
            get => m_coefficient;
            set => this.ChangeValue(ref m_coefficient, value);
        }
        public RadiusParameter Radius => m_radiusSet;

        public bool Unbended
        {
            get => m_unbended;
            set => this.ChangeValue(ref m_unbended, value);
        }

        public SheetSolidBendSideType BendSideType
        {
            get => m_bendSideType;
            set => this.ChangeValue(ref m_bendSideType, value);
        }
        public SheetSolidReleaseType ReleaseType
        {
            get => m_releaseType;
            set => this.ChangeValue(ref m_releaseType, value);
        }

        public SheetSolidDisplacementType DisplacementType
        {
            get => m_displacementType;
            set => this.ChangeValue(ref m_displacementType, value);
        }

        public bool IsBySegmentLength
        {
            get => m_bySegmentLength;
            set => this.ChangeValue(ref m_bySegmentLength, value);
        }

        public bool IsGapRound
        {
            get => m_gapRound;
            set => this.ChangeValue(ref m_gapRound, value);
        }

        public double GapDepth
        {
            get => m_gapDepth;
            set => this.ChangeValue(ref m_gapDepth, value);
        }
        public double GapWidth
        {
            get => m_gapWidth;
            set => this.ChangeValue(ref m_gapWidth, value);
        }

        /// <summary>
        /// The getter returns a new array copy of the stored IDs. The setter logs and ignores null,
        /// does nothing when the set of IDs is unchanged, and otherwise stores the IDs; an entity
        /// with no parent yet takes the parent of the first face ID.
        /// </summary>
        public McObjectId[] FoldFacesIDs
        {
            get => m_bendFaces.IDs.ToArray();
            protected set
            {
                if (value == null)
                {
                    Logger.LogError("Null");
                    return;
                }

                if (!m_bendFaces.SetIsEquals(value))
                {
                    m_bendFaces.SetParts(value, ID);

                    if (DbEntity.ParentId.IsNull)
                        DbEntity.ParentId = m_bendFaces.IDs.FirstOrDefault().ParentId;
                }
            }
        }

        public override string GetClassName()
        {
            return VelleVel.Resources.Strings.SmBendOverSegment;
        }

        /// <summary>
        /// The setter ignores IDs that do not resolve to a SketchProfile. A profile with no host
        /// solid is first tied to this feature's host solid, and PlaceObject runs before the ID is
        /// stored in the container.
        /// </summary>
        public McObjectId ProfileID
        {
            get => m_profileContainer.ID;
            set
            {
                var profile = value.GetObjectOfType<SketchProfile>();

                if (profile == null)
                    return;

                if (profile.HostSolidID.IsNull)
                    profile.SetDependent3dFeatureID(HostSolidID);

                PlaceObject();

                m_profileContainer.SetProfileID(value, this);
            }
        }

        /// <summary>
        /// When the base returns geometry that exists but is empty, and the ID is a face, the plane
        /// of the planar sketch owning the profile is used in its place; every other case returns
        /// the base result unchanged.
        /// </summary>
        public override EntityGeometry OnQueryStoredGeometryOfFevDependency(McObjectId idFEV)
        {
            EntityGeometry geomOfFev = base.OnQueryStoredGeometryOfFevDependency(idFEV);

            if (geomOfFev != null && geomOfFev.IsNull() && idFEV.IsFace)
            {
                var profile = m_profileContainer.ID.GetObjectOfType<SketchProfile>();

                if (profile != null)
                {
                    var sketch = profile.ParentSketch;

                    if (sketch is PlanarSketch planarSketch)
                        geomOfFev = planarSketch.Plane;
                }
            }

            return geomOfFev;
        }

        /// <summary>
        /// Field order here must match read for majors 3 and 4. Minor is always written as 4, so
        /// the minor-based branches in read serve only older streams. The two PutId results at the
        /// end are not checked.
        /// </summary>
        public override hresult write(McStream stream)
        {
            var major = (short)3;

            // read rejects Split under major 3, so a Split bend must be saved as major 4.
            if (m_bendSideType == SheetSolidBendSideType.Split)
                major = 4;

            if (!stream.PutVersion(major, 4))
                return hresult.E_FAIL;

            if (base.write(stream).IsFailure())
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_coefficient))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_coneAngle))
                return hresult.E_FAIL;

            if (!stream.PutEnumerable(m_bendSideType))
                return hresult.E_FAIL;

            if (!stream.PutBool(m_unbended))
                return hresult.E_FAIL;

            if (!stream.PutEnumerable(m_releaseType))
                return hresult.E_FAIL;

            if (!stream.PutEnumerable(m_displacementType))
                return hresult.E_FAIL;

            if (m_profileContainer.write(stream).IsFailure())
                return hresult.E_FAIL;

            if (m_bendFaces.write(stream).IsFailure())
                return hresult.E_FAIL;

            if (m_bends.write(stream).IsFailure())
                return hresult.E_FAIL;

            if (m_angleSet.write(stream).IsFailure())
                return hresult.E_FAIL;

            if (m_radiusSet.write(stream).IsFailure())
                return hresult.E_FAIL;

            // v2
            if (!stream.PutDouble(m_gapDepth))
                return hresult.E_FAIL;
            if (!stream.PutDouble(m_gapWidth))
                return hresult.E_FAIL;

            // v3
            if (!stream.PutBool(m_bySegmentLength))
                return hresult.E_FAIL;

            if (!stream.PutBool(m_gapRound))
                return hresult.E_FAIL;

            // v4
            stream.PutId(m_idVarAngle);
            stream.PutId(m_idVarRadius);

            if (!stream.WriteVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.S_OK;
        }

        /// <summary>
        /// Major 2 goes to ReadMajor2; majors 3 and 4 read most values into locals, compare them
        /// with the current state, and only then assign them. The profile container and the
        /// variable IDs are read directly into the members, so a failure after them leaves those
        /// already replaced while the other fields keep their old values.
        /// </summary>
        public override hresult read(McStream stream)
        {
            short major, minor;

            if (!stream.GetVersion(out major, out minor))
                return hresult.E_FAIL;

            if (major == 2)
                return ReadMajor2(stream);

            if (major != 3 && major != 4)
                return hresult.E_FAIL;

            if (base.read(stream).IsFailure())
                return hresult.E_FAIL;

            double coefficient;
            if (!stream.GetDouble(out coefficient))
                return hresult.E_FAIL;

            double coneAngle;
            if (!stream.GetDouble(out coneAngle))
                return hresult.E_FAIL;

            // With minor 4 or higher the side is a full enum. Older streams store a bool, where
            // true becomes OuterOffset and false keeps InnerOffset.
            SheetSolidBendSideType bendSideType = SheetSolidBendSideType.InnerOffset;
            if (minor >= 4)
            {
                // Under major 3, a stored Split is rejected, matching how write picks the major
                // version.
                if (!stream.GetEnumerable(out bendSideType))
                    return hresult.E_FAIL;
                else if (major == 3 && bendSideType == SheetSolidBendSideType.Split)
                    return hresult.E_FAIL;
            }
            else
            {
                bool bendSideTypeOld;
                if (!stream.GetBool(out bendSideTypeOld))
                    return hresult.E_FAIL;
                if (bendSideTypeOld)
                    bendSideType = SheetSolidBendSideType.OuterOffset;
            }

            bool unbended;
            if (!stream.GetBool(out unbended))
                return hresult.E_FAIL;

            SheetSolidReleaseType releaseType = default;
            if (!stream.GetEnumerable(out releaseType))
                return hresult.E_FAIL;

            // Streams with minor below 3 store an int code: 1 is Inner, 2 is Outer, 4 is Center
            // and 5 is None. Any other code, for example 3, leaves the Inner default.
            var displacementType = SheetSolidDisplacementType.Inner;
            if (minor < 3)
            {
                int displacementTypeInt = 0;
                if (!stream.GetInt(out displacementTypeInt))
                    return hresult.E_FAIL;

                switch (displacementTypeInt)
                {
                    case 1:
                        displacementType = SheetSolidDisplacementType.Inner;
                        break;
                    case 2:
                        displacementType = SheetSolidDisplacementType.Outer;
                        break;
                    case 4:
                        displacementType = SheetSolidDisplacementType.Center;
                        break;
                    case 5:
                        displacementType = SheetSolidDisplacementType.None;
                        break;
                }
            }
            else if (!stream.GetEnumerable(out displacementType))
                return hresult.E_FAIL;

            // The ID is captured before the container is read over it, so the change check below
            // can detect a different profile.
            var profileId = m_profileContainer.ID;

            if (m_profileContainer.read(stream).IsFailure())
                return hresult.E_FAIL;

            // The bend faces, bends, angle and radius are read into new objects, so the current
            // ones stay available for the comparison.
            var bendFaces = new FEVContainerGroup();

            if (bendFaces.read(stream).IsFailure())
                return hresult.E_FAIL;

            var bends = new BendCollection();

            if (bends.read(stream).IsFailure())
                return hresult.E_FAIL;

            var angleSet = new AngleParameter(this);
            if (angleSet.read(stream).IsFailure())
                return hresult.E_FAIL;

            var radiusSet = new RadiusParameter(this);
            if (radiusSet.read(stream).IsFailure())
                return hresult.E_FAIL;
            
            // For minor 0 the gap values end up 0, not the constructor default of 1.
            double gapDepth = 0;
            double gapWidth = 0;

            // v2
            if (minor >0)
            {
                if (!stream.GetDouble(out gapDepth))
                    return hresult.E_FAIL;
                if (!stream.GetDouble(out gapWidth))
                    return hresult.E_FAIL;
            }

            // v3
            bool bySegmentLength = false;
            bool gapRound = false;
            // The segment-length and round-gap flags are gated by the same minor > 0 test as the
            // gap sizes, so streams with minor 1 or 2 already carry them.
            if (minor > 0)
            {
                if (!stream.GetBool(out bySegmentLength))
                    return hresult.E_FAIL;

                if (!stream.GetBool(out gapRound))
                    return hresult.E_FAIL;
                
            }

            // Reset first so streams without these IDs (minor 0 or 1) leave both variables
            // unbound.
            m_idVarAngle = McObjectId.Null;
            m_idVarRadius = McObjectId.Null;
            if (minor >= 2)
            {
                if (!stream.GetId(ref m_idVarAngle))
                    return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarRadius))
                    return hresult.E_FAIL;
                
            }
            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;

            // The change check runs only when no command is active. Because || short-circuits,
            // m_profileContainer.UpdateGeometry() is called only when every earlier comparison
            // found no change, and its result then counts as a change.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.None)
            {
                if (m_coefficient != coefficient || m_coneAngle != coneAngle
                    || m_bendSideType != bendSideType || m_unbended != unbended
                    || m_releaseType != releaseType || m_displacementType != displacementType
                    || profileId != m_profileContainer.ID || m_profileContainer.UpdateGeometry()
                    || !m_bendFaces.SetIsEquals(bendFaces.IDs) || !m_bends.Equals(bends)
                    || !m_angleSet.Equals(angleSet) || !m_radiusSet.Equals(radiusSet)
                   || m_gapDepth != gapDepth || m_gapWidth != gapWidth || m_bySegmentLength != bySegmentLength || m_gapRound != gapRound)
                    GeomChanged = true;
            }

            m_coefficient = coefficient;
            m_coneAngle = coneAngle;
            m_bendSideType = bendSideType;
            m_unbended = unbended;
            m_releaseType = releaseType;
            m_displacementType = displacementType;

            // The newly read container takes the registered container's place in the geometry
            // collection before it becomes the member.
            ReplaceGeometryContainerInCollection(m_bendFaces, bendFaces);
            m_bendFaces = bendFaces;

            m_bends = bends;
            m_angleSet = angleSet;
            m_radiusSet = radiusSet;

            m_gapDepth = gapDepth;
            m_gapWidth = gapWidth;
            m_bySegmentLength = bySegmentLength;
            m_gapRound= gapRound;

            return EndRead();
        }

        /// <summary>
        /// Needs at least two solids and consumes the caller's list. The first solid seeds the
        /// result. Each pass looks for a remaining solid sharing one or two overlapping similar
        /// faces with it, checks that a difference gives UnionBoolean, then unites the two and
        /// removes the partner. A solid with more than two shared faces, or a pass that unites
        /// nothing, gives rt_Error. Example: with pieces A, B and C where only B touches A, pass
        /// one merges B into A and pass two merges C into A+B.
        /// </summary>
        MbResultType usionSplitBendSolids(List<MbSolid> unitedSolids, ref MbSolid commonUnitedSolid)
        {
            if (unitedSolids == null || unitedSolids.Count < 2) 
                return MbResultType.rt_Error;

            commonUnitedSolid = unitedSolids[0];
            unitedSolids.RemoveAt(0);

            while (unitedSolids.Count > 0)
            {
                bool isUnited = false;
                int cnt = unitedSolids.Count;
                for (int i = 0; i < cnt; i++)
                {
                    var result = new SizeTSizeT_StdPair_StdVector();
                    CheckGeometryFunctions.FindOverlappingSimilarFaces(commonUnitedSolid.shell, unitedSolids[i].shell, false, result);

                    if (result.Size == 0)
                        continue;

                    if (result.Size > 2)
                        return MbResultType.rt_Error;

                    MbSolid subtractionSolid = null;

                    var mbBooleanOperationParams = new MbBooleanOperationParams(OperationType.bo_Difference, true, new MbSNameMaker());
                    var mbResultType = ActionSolid.BooleanResult(commonUnitedSolid, MbeCopyMode.cm_Copy, unitedSolids[i], MbeCopyMode.cm_Copy, mbBooleanOperationParams, ref subtractionSolid);

                    if (mbResultType != MbResultType.UnionBoolean)
                        return MbResultType.rt_Error;

                    MbSolid unionSolid = null;

                    mbBooleanOperationParams = new MbBooleanOperationParams(OperationType.bo_Union, true, new MbSNameMaker());
                    mbResultType = ActionSolid.BooleanResult(commonUnitedSolid, MbeCopyMode.cm_Copy, unitedSolids[i], MbeCopyMode.cm_Copy, mbBooleanOperationParams, ref unionSolid);

                    // The result is assigned before the union result is checked, so on failure the
                    // caller's ref holds whatever the union produced.
                    commonUnitedSolid = unionSolid;

                    if (mbResultType != MbResultType.rt_Success)
                        return mbResultType;

                    unitedSolids.RemoveAt(i);
                    isUnited = true;

                    break;
                }

                if (!isUnited)
                    return MbResultType.rt_Error;
            }

            return MbResultType.rt_Success;
        }



        /// <summary>
        /// The geometry dependencies are queried first. A profile that is not a line fails with
        /// InvalidCurve, and NeedToUniteCreateSolid is always false. Split bends twice and joins
        /// the halves; the other side types bend once.
        /// </summary>
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            QueryFevGeometryDependsOn();

            BendsData = null;
            NeedToUniteCreateSolid = false;

            m_profileContainer.UpdateGeometry();

            var lineBend = m_profileContainer.GetProfile().AsLineC3D();
            if (lineBend == null)
            {
                accErrorStatus(MbResultType.InvalidCurve); return MbResultType.InvalidCurve;
            }

            if (m_bendSideType == SheetSolidBendSideType.Split)
            {
                var unitedSolids = new List<MbSolid>(); 

                // The outer half runs first and the inner half only after it succeeds; both append
                // their pieces to unitedSolids, which usionSplitBendSolids then needs to hold at
                // least two solids.
                var mbResult = CreateSplitBend(currentSolid, ref unitedSolids, SheetSolidBendSideType.OuterOffset);

                if (mbResult == MbResultType.rt_Success)
                    mbResult = CreateSplitBend(currentSolid, ref unitedSolids, SheetSolidBendSideType.InnerOffset);

                if (mbResult != MbResultType.rt_Success)
                    return mbResult;

                MbSolid commonUnitedSolid = null;
                

                if (mbResult == MbResultType.rt_Success)
                    mbResult = usionSplitBendSolids(unitedSolids, ref commonUnitedSolid);

                if (mbResult == MbResultType.rt_Success) 
                {
                    createdSolid = commonUnitedSolid;
                    var faces = new List<MbFace>();
                    createdSolid.GetFaces(faces);
                    // Only faces that are both bend faces and sheet faces are candidates for the
                    // bend record.
                    faces = faces.FindAll(o => o.IsBendFace() && o.IsSheetFace());
                                        
                    var overSegBendData = new SmOverSegBendsData();
                    BendsData = overSegBendData;

                    var tmp = 0.0;
                    var u1 = 0.0;
                    var v1 = 0.0;
                    
                    foreach (var face in faces)
                    {
                        // A face is kept when its surface touches the bend line, meaning the
                        // distance compares equal to 0 under FEQ's tolerance; CreateBends uses
                        // these faces directly in Split mode.
                        if (face.surface.DistanceToCurve(lineBend, ref tmp, ref u1, ref v1).FEQ(0)) 
                            overSegBendData.m_overBendFacesWithLineBend.Add(face);               
                    }
                }

                accErrorStatus(mbResult);
                return mbResult;
            }
            else
            {
                var mbResult = BuildSolid(currentSolid, lineBend, ref createdSolid, m_bendSideType);
                accErrorStatus(mbResult);

                if (mbResult != MbResultType.rt_Success)
                    return mbResult;

                // Shifted by m_dDisplacement, which the BuildSolid call above has just set.
                var displacementLines = new List<MbLineSegment3D>();
                displacementLines.Add(m_profileContainer.GetProfile().AsLineC3D(m_dDisplacement));           

                var overSegBendData = new SmOverSegBendsData();
                BendsData = overSegBendData;

                ICollection<MbCurveEdge> edges = new List<MbCurveEdge>();
                createdSolid.GetEdges(edges);
                // Edges are matched against the unshifted line (offset 0), while the fold faces
                // below use the displaced line.
                var lineSeg3d = m_profileContainer.GetProfile().AsLineC3D(0);
                // Every edge on the bend line is kept, de-duplicated by native pointer.
                var overEdgesWithLineBend = edges
                    .Where(x => x.IsOverlapWithSegment(lineSeg3d))
                    .ToList()
                    .DistinctBy(o => o.MPtr)
                    .ToList();

                overSegBendData.m_overEdgesWithLineBend = overEdgesWithLineBend;

                var facesForFev = new List<MbFace>();

                foreach (var lineSeg in displacementLines)
                {
                    // The faces are taken from currentSolid, the solid before bending, so the IDs
                    // refer to faces of the host solid.
                    facesForFev.AddRange(GetFacesFromSolid(currentSolid, lineSeg));
                }
                facesForFev = facesForFev.DistinctBy(o => o.MPtr).ToList();

                // Storing the IDs through the property updates m_bendFaces only when the set
                // differs.
                FoldFacesIDs = facesForFev.Select(o => o.GetId(HostSolidID)).ToArray();

                return mbResult;
            }
        }

        /// <summary>
        /// Bends the solid with one side type, then finds the sheet faces that are not bend faces
        /// and meet the bend line along an edge shared by exactly two sheet faces. Their outlines
        /// are cut away with SheetSolidHole, and the resulting parts that still have an edge on the
        /// line go to unitedSolids. When CreateParts yields no parts, the whole cut solid is added.
        /// </summary>
        private MbResultType CreateSplitBend(MbSolid currentSolid, ref List<MbSolid> unitedSolids, SheetSolidBendSideType bendSideType)
        {
            MbSolid createSolid = null;
            var lineBend = m_profileContainer.GetProfile().AsLineC3D();
            if (lineBend == null)
                return MbResultType.InvalidCurve;

            var displacementLines = new List<MbLineSegment3D>();
            displacementLines.Add(m_profileContainer.GetProfile().AsLineC3D(m_dDisplacement));

            var mbResult = BuildSolid(currentSolid, lineBend, ref createSolid, bendSideType);
            
            if (mbResult != MbResultType.rt_Success)
                return mbResult;

            var edges = new List<MbCurveEdge>();
            createSolid.GetEdges(edges);

            var overlappedProfile = new EntityGeometry(SmUtils.ConvertToCurve3d(lineBend));
            var neededEdges = new List<MbFace>();

            foreach (var currentEdge in edges)
            {
                if (!currentEdge.IsOverlapped(overlappedProfile))
                    continue;

                var facesOverlappedEdge = currentEdge.GetFaces().Where(o => o.IsSheetFace()).ToList();

                if (facesOverlappedEdge.Count != 2)
                    continue;

                neededEdges.AddRange(facesOverlappedEdge.Where(o => !o.IsBendFace()));
            }

            // No qualifying face means the bend produced no flat sheet along the line, which is
            // reported as rt_Error.
            if (neededEdges.Count == 0)
                return MbResultType.rt_Error;
           
            neededEdges = neededEdges.DistinctBy(o => o.MPtr).ToList();
           
            var checkRectangles = new MbContour_RPArray();
            var mbPlacement = new MbPlacement3D();

            // Each face's first loop is projected onto that face's placement and closed into a
            // contour. mbPlacement is reused, so SheetSolidHole receives the placement filled by
            // the last face.
            for (int i = 0, cnt = neededEdges.Count; i < cnt; i++)
            {
                if (!neededEdges[i].GetPlacement(mbPlacement) || neededEdges[i].loopsCount == 0)
                    return MbResultType.rt_Error;

                var loop = neededEdges[i].GetLoop(0);

                var orientedEdges = new List<MbOrientedEdge>();
                loop.GetOrientedEdges(orientedEdges);                

                var curves = new List<MbCurve>();

                for (int j = 0, cnt2 = orientedEdges.Count; j < cnt2; j++)
                {
                    var edge = new MbCurveEdge(orientedEdges[j].curveEdge, orientedEdges[j].intersectionCurve);

                    if (!orientedEdges[j].orientation)
                        edge.Reverse();

                    curves.Add(edge.GetProjection(mbPlacement, Math.DefaultMathVersion()));
                }

                var checkRectangle = new MbContour(curves, true);
                checkRectangles.Add(checkRectangle);
            }

            var thicknessMetal = neededEdges.First().GetThicknessMetalUnderFace();

            // The cut uses fixed k 0.4 and radius 3 rather than the feature's coefficient and
            // radius; only the thickness comes from the faces found.
            var sheetMetalValues = new MbSheetMetalValues()
            {
                k = 0.4,
                radius = 3,
                thickness = thicknessMetal,
                side1 = new MbSweptSide(0),
                side2 = new MbSweptSide(thicknessMetal)
            };

            var bendNames = new List<MbSMBendNames>();

            var sNameMakers = new MbSNameMaker_RPArray();
            sNameMakers.Add(new MbSNameMaker(1));
            mbResult = ActionSheet.SheetSolidHole(createSolid, MbeCopyMode.cm_Copy, mbPlacement, checkRectangles, sheetMetalValues, true, sNameMakers, ref createSolid);

            if (mbResult != MbResultType.rt_Success)
                return mbResult;

            var solids = new List<MbSolid>();
            ActionSolid.CreateParts(createSolid, solids, new MbSNameMaker());

            if (solids.Count > 0)
            {
                foreach (var solid in solids)
                {
                    var firstEdges = new List<MbCurveEdge>();
                    solid.GetEdges(firstEdges);

                    for (int i = 0, cnt = firstEdges.Count; i < cnt; i++)
                    {
                        if (firstEdges[i].IsOverlapped(overlappedProfile))
                        {
                            unitedSolids.Add(solid);
                            break;
                        }
                    }
                }
            }
            else
                unitedSolids.Add(createSolid);

            return mbResult;
        }

        /// <summary>
        /// Fails on a null solid or line and when no sheet face contains the line. The steps run in
        /// a fixed order: thickness, then radius, then CreateBuildOptions, because the options read
        /// m_thicknessMetal and m_dRadius and set m_dDisplacement for the caller.
        /// </summary>
        private MbResultType BuildSolid(MbSolid currentSolid, MbCurve3D lineBend, ref MbSolid createdSolid, SheetSolidBendSideType bendSideType)
        {
            if (currentSolid == null || lineBend == null)
                return MbResultType.rt_Error;

            m_profileContainer.UpdateGeometry();
            var faces = GetFacesFromSolid(currentSolid, lineBend);

            if (faces.Count == 0)
                return MbResultType.rt_Error;

            m_thicknessMetal = faces.First().GetThicknessMetalUnderFace();
            m_dRadius = m_radiusSet.CalculateRadius(m_thicknessMetal);

            var bendValues = CreateBuildOptions(bendSideType);

            MbSolid tmpSolid = null;
            var mbResult = MbResultType.rt_Success;

            double localDeltaLen = 0;
            var calculator = new MbDisplacementCalculator(m_thicknessMetal, m_dRadius, m_angleSet.CalculatedAngleInRadians, m_coefficient);
            // This checks the member side type, not the parameter, so during a Split build
            // localDeltaLen stays 0 for both halves. Otherwise it is the negated displacement; for
            // example, a displacement of 2 under Outer gives -2.
            if (m_bendSideType != SheetSolidBendSideType.Split)
                switch (m_displacementType)
                {
                    case SheetSolidDisplacementType.None: localDeltaLen = 0; break;
                    case SheetSolidDisplacementType.Outer: localDeltaLen = -calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.dt_OutOut); break;
                    case SheetSolidDisplacementType.Center: localDeltaLen = -calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.dt_Center); break;
                    case SheetSolidDisplacementType.Inner: localDeltaLen = -calculator.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.dt_InIn); break;
                }				

            if (m_bySegmentLength)
            {
                mbResult = PrepareSolidMethods.CreateHoleInSolid(currentSolid, ref tmpSolid, m_profileContainer.GetProfile(), lineBend, m_gapWidth, m_gapDepth, localDeltaLen, m_thicknessMetal, m_gapRound, bendSideType == SheetSolidBendSideType.OuterOffset);				
                if (mbResult != MbResultType.rt_Success)
                    return mbResult;

                // The faces are looked up again on the solid with the gap cut, since the bend must
                // use faces of the solid it operates on.
                faces = GetFacesFromSolid(tmpSolid, lineBend);
            }
            else
                tmpSolid = currentSolid;

            if (mbResult != MbResultType.rt_Success || tmpSolid == null)
                return mbResult;            

             mbResult = ActionSheet.BendSheetSolidOverSegment(tmpSolid, MbeCopyMode.cm_Copy, new MbFace_RPArray(faces), lineBend, m_unbended, bendValues, new MbSNameMaker(), ref createdSolid);


            // The key algorithm runs only for an unsuppressed, successful bend. Its line is
            // shifted by localDeltaLen and negated for InnerOffset, so with localDeltaLen -2 the
            // line moves -2 for OuterOffset and +2 for InnerOffset.
            if (!IsSuppressed && mbResult == MbResultType.rt_Success)
            {
                using (var bendAlgorithm = new OverSegRKAlgorithm_New(createdSolid, new List<MbLineSegment3D> { m_profileContainer.GetProfile().AsLineC3D(localDeltaLen *
                    (bendSideType == SheetSolidBendSideType.InnerOffset ? -1 : 1)) }))
                    bendAlgorithm.Run();
            }            
            return mbResult;
        }

        /// <summary>
        /// Returns the sheet faces on which the whole line lies, and an empty list when none match.
        /// </summary>
        private List<MbFace> GetFacesFromSolid(MbSolid solid, MbCurve3D lineBend)
        {
            ICollection<MbFace> faces = new List<MbFace>();
            solid.GetFaces(faces);
            
            faces = faces
                .Where(o => o.IsSheetFace())
                .Where(x => x.IsLineOnFace(lineBend))
                .ToList();

            return faces.ToList();

        }

        /// <summary>
        /// Returns null; the over-segment key algorithm is run inside the private BuildSolid.
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
        {
            return null;
        }

        /// <summary>
        /// The collection is always cleared, so a build without SmOverSegBendsData leaves no bends.
        /// Split mode uses the faces already found on the line; the other modes take the bend faces
        /// next to the edges on the line. All inner and outer faces are gathered into one
        /// SheetMetalBend.
        /// </summary>
        protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
        {
            m_bends.Clear();

            var bendData = _BendsData as SmOverSegBendsData;

            if (bendData == null) return;

            IEnumerable<MbFace> faces;

            if (this.m_bendSideType == SheetSolidBendSideType.Split)
                faces = bendData.m_overBendFacesWithLineBend;
            else
                faces = bendData.m_overEdgesWithLineBend.SelectMany(x => x
                    .GetFaces()
                    .Where(face => face.IsBendFace()));

            var innerFaces = new List<MbFace>();
            var outerFaces = new List<MbFace>();

            foreach (var face in faces)
            {
                face.GetBendFaces(out MbFace innerFace, out MbFace outerFace);

                innerFaces.Add(innerFace);
                outerFaces.Add(outerFace);
            }

            var bend = new SheetMetalBend(ID)
            {
                Coefficient = m_coefficient,
                Radius = m_dRadius,
                Angle = m_angleSet.CalculatedAngleInRadians,
                ConeAngle = m_coneAngle,
                InnerFaces = new MbFace_RPArray(innerFaces),
                OuterFace = new MbFace_RPArray(outerFaces)
            };

            m_bends.Add(bend);
        }

        /// <summary>
        /// Split halves the angle for each half bend, for example 90 degrees becomes 45, and skips
        /// displacement. Otherwise a displacement type other than None is converted by a numeric
        /// cast, which relies on the two enums sharing values; it yields delta and the adjusted
        /// radius.
        /// </summary>
        private MbBendOverSegValues CreateBuildOptions(SheetSolidBendSideType bendSideType)
        {
            var angle = m_angleSet.CalculatedAngleInRadians;
            var calculator = new MbDisplacementCalculator(m_thicknessMetal, m_dRadius, angle, m_coefficient);

            double delta = 0;
            double newRadius = m_dRadius;
            m_dDisplacement = 0;

            if (m_bendSideType == SheetSolidBendSideType.Split)
                angle /= 2;
            else
            if (m_displacementType != SheetSolidDisplacementType.None)
            {
                var displacementTypeMb = (MbDisplacementCalculator.MbeDisplacementType)m_displacementType;
                delta = calculator.CalcDisplacement(displacementTypeMb);
                newRadius = calculator.CalcRadiusByDisplacement(displacementTypeMb, delta);

                m_dDisplacement = bendSideType == SheetSolidBendSideType.InnerOffset ? -delta : delta;
            }

            // Release types not listed in the switch keep MbeReleaseType.No.
            var releaseTypeMb = MbeReleaseType.No;
            switch (m_releaseType)
            {
                case SheetSolidReleaseType.No: releaseTypeMb = MbeReleaseType.No; break;
                case SheetSolidReleaseType.ReleaseSheet: releaseTypeMb = MbeReleaseType.cnRelease; break;
                case SheetSolidReleaseType.ReleaseSheetKeepEdges: releaseTypeMb = MbeReleaseType.cnNoChanges; break;
                case SheetSolidReleaseType.ReleaseSheetWithGap: releaseTypeMb = MbeReleaseType.cnReleaseV2; break;
            }				

            // The last argument is true only for InnerOffset, the same side that negates
            // m_dDisplacement above.
            return new MbBendOverSegValues(m_coefficient, newRadius, angle, Util.A2R(m_coneAngle), delta, bendSideType == SheetSolidBendSideType.InnerOffset, releaseTypeMb);
        }

        /// <summary>
        /// Major-2 layout: it reads through OldRead and straight into the members, with no change
        /// check, no gap or segment fields and no variable IDs. The side is a bool, where true
        /// means OuterOffset.
        /// </summary>
        private hresult ReadMajor2(McStream stream)
        {
            if (OldRead(stream).IsFailure())
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_coefficient))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_coneAngle))
                return hresult.E_FAIL;

            bool bendSideType;
            if (!stream.GetBool(out bendSideType))
                return hresult.E_FAIL;
            m_bendSideType = bendSideType ? SheetSolidBendSideType.OuterOffset : SheetSolidBendSideType.InnerOffset;

            if (!stream.GetBool(out m_unbended))
                return hresult.E_FAIL;

            if (!stream.GetEnumerable(out m_releaseType))
                return hresult.E_FAIL;

            if (!stream.GetEnumerable(out m_displacementType))
                return hresult.E_FAIL;

            if (m_profileContainer.read(stream).IsFailure())
                return hresult.E_FAIL;

            if (m_bendFaces.read(stream).IsFailure())
                return hresult.E_FAIL;

            if (m_bends.read(stream).IsFailure())
                return hresult.E_FAIL;

            if (m_angleSet.read(stream).IsFailure())
                return hresult.E_FAIL;

            if (m_radiusSet.read(stream).IsFailure())
                return hresult.E_FAIL;

            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;

            return EndRead();
        }

        /// <summary>
        /// Adds the bound radius and angle variables to the base dependencies when
        /// NeedAddVarsToDependsOnList allows it; unbound Null IDs are skipped.
        /// </summary>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            var idsFrom = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarRadius.IsNull)
                    idsFrom.Add(m_idVarRadius);
                if (!m_idVarAngle.IsNull)
                    idsFrom.Add(m_idVarAngle);
            }
            return idsFrom;
        }

        /// <summary>
        /// Replaces the caller's list with the bound variable IDs only.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            idsFrom.Clear();

            if (!m_idVarRadius.IsNull) idsFrom.Add(m_idVarRadius);
            if (!m_idVarAngle.IsNull) idsFrom.Add(m_idVarAngle);

            return false; // false means that engine will add List<IDs> from GetDependsOn(false, bTrue) method.
                                    //true - will not add this list. You have to fill list Ids with all IDs of expression variables.
        }

        /// <summary>
        /// Reacts only to Modified events from objects of the variable class. The angle is tried
        /// first, limited to 0 through MaxAngle, then the radius, limited to MinRadius through
        /// MaxLength. The first variable that ProcessReactorForVariable accepts updates its
        /// parameter and ends the call.
        /// </summary>
        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);

            if (EventType != ReactorType.Modified) return;
            if (!ObjFrom.IsKindOf(m_variableGuid)) return;

            DocumentVariablesManager varManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (varManager == null) return;

            // Это угол?
            double value = m_angleSet.Degree;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID, m_idVarAngle, ref value, 0, MaxAngle))
            {
                m_angleSet.Degree = value;
                return;
            }

            // Это радиус?
            value = m_radiusSet.Length;
            if (ProcessReactorForVariable(varManager, EventType, ObjFrom.ID, m_idVarRadius, ref value, MinRadius, MaxLength))
            {
                m_radiusSet.Length = value;
                return;
            }
        }

        /// <summary>
        /// Pushes the current radius and angle with their limits to the document's variable
        /// manager. The IDs are passed by ref, so the manager can change which variables are bound;
        /// nothing happens without a host document manager.
        /// </summary>
        protected override void UpdateVariables()
        {
            DocumentVariablesManager varManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (varManager == null) return;

            varManager.OnUpdateVariable(ID, ref m_idVarRadius, m_radiusSet.Length, MinRadius, MaxLength, VariableValueType.Length, VelleVel.Resources.Strings.param_Radius);
            varManager.OnUpdateVariable(ID, ref m_idVarAngle, m_angleSet.Degree, 0, MaxAngle, VariableValueType.Angular, VelleVel.Resources.Strings.param_Angle);
        }

        // AngleParameter Настройки
        /// <summary>
        /// Установить тип радиуса изгиба
        /// </summary>
        public void SetRadiusType(SheetSolidRadiusType radiusType) => m_radiusSet.RadiusType = radiusType;

        public SheetSolidRadiusType GetRadiusType() => m_radiusSet.RadiusType;

        /// <summary>
        /// Установить тип угла сгиба
        /// </summary>
        public void SetAngleType(SheetSolidAngleType angleType) => m_angleSet.AngleType = angleType;

        public SheetSolidAngleType GetAngleType() => m_angleSet.AngleType;

        /// <summary>
        /// Получить ID переменной радиуса геометрии листа
        /// </summary>
        public McObjectId RadiusVarID => m_idVarRadius;

        /// <summary>
        /// Получить ID переменной угла геометрии листа
        /// </summary>
        public McObjectId AngleVarID => m_idVarAngle;
    }
}
