/*
 * Defines a sheet-metal cut feature that builds louvers from the straight segments of a planar
 * sketch lying on a sheet face. Property setters store the geometry parameters. Assigning SketchID
 * attaches the sketch, places the feature in the document, and seeds width and height from the
 * metal thickness the first time a sketch is set. BuildSolid clamps the height, projects and
 * aligns the sketch segments, and passes everything to ActionSheet.CreateJalousie. write and read
 * keep one fixed field order, and three variable ids bind width, height and fillet radius to
 * document variables through the dependency, reactor and update overrides.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Mc3D.McCustom3DFeature;
using Pelvira.Runtime;
using VelleVel.Extensions;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.RefKeyAlgorithm;
using VelleVel;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Додати жолюзі.
    /// </summary>
    [CustomEntity("DE7C93F3-70B3-4263-B467-84B1A2C218F3", "SmJalousie", "VelleVel.Resources.Strings.resources/" + nameof(SmJalousie))]
    class SmJalousie : SmSheetMetalFeature, ISmJalousie
    {
        // Stored data versions (3.1 as SmJalousie.OtherVersion.cs writes; 2 is the older layout without variable ids).
        private const short SmCurrentVersionMajor = 3, SmCurrentVersionMinor = 1, SmVersionMajor2 = 2;
        /// <summary>
        /// Delegates with zero flags so that both constructors run the same OnCreate setup.
        /// </summary>
        public SmJalousie() : this(0) { }
        /// <summary>
        /// The Cut operation type is passed to the base, and OnCreate must run here because every
        /// property and method below dereferences m_sketchContainer.
        /// </summary>
        public SmJalousie(CreateObjectFlags flags) : base((uint)SmFeatureOperationType.Cut)
        {
            OnCreate(flags);
        }

        // type name and guid
        public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmJalousie));

        public override string _SystemName => "SmJalousie";

        #region geometry properties

        /// <summary>
        /// These defaults (width 10, height 5, coefficient 0.4, stretching on) hold until the first
        /// sketch is assigned, when the SketchID setter replaces width and height; m_heightType
        /// starts at the enum's zero value.
        /// </summary>
        private double m_width = 10;
        private double m_height = 5;
        private double m_filletRadius;
        private double m_coefficient = 0.4;
        private bool m_isReversedDirection;
        private bool m_isOppositeSide;
        private bool m_isStretching = true;
        private bool m_isNormToThick;
        private SheetSolidHeightType m_heightType;

        /// <summary>
        /// Every public setter goes through ChangeValue, whereas read, ReadMajor2, CalculateHeight
        /// and OnReactor write the backing fields directly.
        /// </summary>
        public double Width
        {
            get => m_width;
            set => this.ChangeValue(ref m_width, value);
        }

        public double Height
        {
            get => m_height;
            set => this.ChangeValue(ref m_height, value);
        }

        public double FilletRadius
        {
            get => m_filletRadius;
            set => this.ChangeValue(ref m_filletRadius, value);
        }

        public double Coefficient
        {
            get => m_coefficient;
            set => this.ChangeValue(ref m_coefficient, value);
        }

        public bool IsReversedDirection
        {
            get => m_isReversedDirection;
            set => this.ChangeValue(ref m_isReversedDirection, value);
        }

        public bool IsOppositeSide
        {
            get => m_isOppositeSide;
            set => this.ChangeValue(ref m_isOppositeSide, value);
        }

        public bool IsNormToThick
        {
            get => m_isNormToThick;
            set => this.ChangeValue(ref m_isNormToThick, value);
        }

        public bool IsStretching
        {
            get => m_isStretching;
            set => this.ChangeValue(ref m_isStretching, value);
        }

        public SheetSolidHeightType HeightType
        {
            get => m_heightType;
            set => this.ChangeValue(ref m_heightType, value);
        }

        /// <summary>
        /// Recomputed by CalculateHeight on every build, so it stays 0 until the first BuildSolid
        /// call.
        /// </summary>
        public double HighMin
        {
            get;
            private set;
        }

        /// <summary>
        /// Feeds the SketchID defaults and both height methods; with a result of 0,
        /// GetMinimalHeight gives 0.0001 for Outside, Open and Inside alike.
        /// </summary>
        public double GetMetalThickness()
        {
            // Returns 0 when the sketch, or its planar entity as a C3D face, does not resolve.
            return m_sketchContainer.GetSketch()?.PlanarEntityID.ConvertToC3D<MbFace>()?.GetThicknessMetalUnderFace() ?? 0;
        }

        /// <summary>
        /// Ids of the document variables bound to width, height and fillet radius, where a null id
        /// means the parameter is not bound; they are serialized in height, width, radius order.
        /// </summary>
        public McObjectId m_idVarWidth;
        public McObjectId m_idVarHeight;
        public McObjectId m_idVarRadius;

        #endregion geometry properties

        #region sketch container
        /// <summary>
        /// Holds the sketch reference; OnCreate registers it in the geometry container collection,
        /// and read swaps in a freshly read instance.
        /// </summary>
        SketchContainer m_sketchContainer;

        public McObjectId SketchID
        {
            get => m_sketchContainer.ID;
            set
            {
                // Assigning the same id again does nothing, so geometry is not marked changed and
                // the defaults are not reseeded.
                if (m_sketchContainer.ID != value)
                {
                    this.ChangeGeometry(() =>
                    {
                        // Captured before SetSketch overwrites the id, so defaults are seeded only
                        // on the first assignment and re-picking a sketch keeps values the user
                        // already entered.
                        var isIdNull = m_sketchContainer.ID.IsNull;
                        m_sketchContainer.SetSketch(value, ID);

                        // PlaceObject needs the new sketch to find the host solid, and the
                        // thickness is read only after the sketch is set so that it resolves
                        // against the new face.
                        PlaceObject();
                        var thickness = GetMetalThickness();

                        if (isIdNull)
                        {
                            // Example with thickness 2: Width becomes 4, and Height becomes 5 for
                            // Open, 3 for Outside and 1 for Inside, each about 1 above the
                            // matching GetMinimalHeight bound; any other height type leaves Height
                            // unchanged.
                            Width = thickness * 2;

                            switch (m_heightType)
                            {
                                case SheetSolidHeightType.Open:
                                    Height = thickness * 2 + 1;
                                    break;
                                case SheetSolidHeightType.Outside:
                                    Height = thickness + 1;
                                    break;
                                case SheetSolidHeightType.Inside:
                                    Height = 1;
                                    break;
                            }
                        }
                    });
                }
            }
        }

        #endregion sketch container

        #region SmSheetMetalFeature

        public override string GetClassName()
        {
            return Resources.Strings.SmJalousie;
        }

        /// <summary>
        /// Returns s_False without doing anything once the entity already has a document or while
        /// no sketch is set; otherwise it parents the entity to the sketch's host solid before
        /// adding it to the document.
        /// </summary>
        public override hresult PlaceObject()
        {
            if (!DbEntity.DocumentID.IsNull)
                return hresult.s_False;
            if (m_sketchContainer.ID.IsNull)
                return hresult.s_False;
            var sketch = m_sketchContainer.GetSketch();
            DbEntity.ParentId = sketch.HostSolidID;
            if (!McObjectManager.Add2Document(DbEntity))
                return hresult.e_Fail;
            return hresult.s_Ok;
        }

        // save into stream
        public override hresult write(McStream stream)
        {
            // The field order written here must match read exactly, because the stream carries no
            // field names.
            if (!stream.PutVersion(SmCurrentVersionMajor, SmCurrentVersionMinor))
                return hresult.e_Fail;
            if (base.write(stream).IsFailure())
                return hresult.e_Fail;
            if (!stream.PutDouble(m_width))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_height))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_filletRadius))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_coefficient))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isReversedDirection))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isOppositeSide))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isStretching))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isNormToThick))
                return hresult.e_Fail;
            if (!stream.PutEnumerable(m_heightType))
                return hresult.e_Fail;

            if (m_sketchContainer.write(stream).IsFailure())
                return hresult.e_Fail;

            // The variable ids follow the sketch container in height, width, radius order, which
            // is the order read expects when the minor version is at least 1.
            stream.PutId(m_idVarHeight);
            stream.PutId(m_idVarWidth);
            stream.PutId(m_idVarRadius);

            if (!stream.WriteVersionBlockEnd())
                return hresult.e_Fail;

            return hresult.s_Ok;      // return success
        }

        // read form stream
        public override hresult read(McStream stream)
        {
            // Dispatches on the major version: 2 goes to ReadMajor2, 3 uses the layout below, and
            // any other value is rejected.
            short major, minor;
            if (!stream.GetVersion(out major, out minor))
                return hresult.E_SER_DESERIALIZE_VERSION;
            if (major == SmVersionMajor2)//Для совместимости с версиями до добавлени дабовых зависимос в префшматал
                return ReadMajor2(stream);
            if (major != SmCurrentVersionMajor)
                return hresult.E_SER_DESERIALIZE_VERSION;

            // read base class data
            if (base.read(stream).IsFailure())
                return hresult.e_Fail;

            // read object data
            if (!stream.GetDouble(out double width))
                return hresult.e_Fail;
            // Values are read into locals rather than fields so they can be compared with the
            // current state before anything is overwritten.
            if (!stream.GetDouble(out double height))
                return hresult.e_Fail;
            if (!stream.GetDouble(out double filletRadius))
                return hresult.e_Fail;
            if (!stream.GetDouble(out double coefficient))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool isReversedDirection))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool isOppositeSide))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool isStretching))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool isNormToThick))
                return hresult.e_Fail;
            SheetSolidHeightType heightType = default;
            if (!stream.GetEnumerable(out heightType))
                return hresult.e_Fail;

            // A fresh container is read rather than the existing one, so the old sketch reference
            // survives for the Equals comparison and the collection swap.
            SketchContainer sketchContainer = new SketchContainer();
            if (sketchContainer.read(stream).IsFailure())
                return hresult.e_Fail;

            // Cleared first so that data with minor version 0, which carries no ids, leaves every
            // parameter unbound.
            m_idVarHeight = McObjectId.Null;
            m_idVarWidth = McObjectId.Null;
            m_idVarRadius = McObjectId.Null;

            if (minor >= 1)
            {
                if (!stream.GetId(ref m_idVarHeight))
                    return hresult.e_Fail;
                if (!stream.GetId(ref m_idVarWidth))
                    return hresult.e_Fail;
                if (!stream.GetId(ref m_idVarRadius))
                    return hresult.e_Fail;
            }

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            // Only in Invisible command mode does a difference in any parameter or in the sketch
            // set GeomChanged; the variable ids are not part of this comparison, and when nothing
            // differs the flag is left as it was.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.Invisible)
            {
                if (m_width != width ||
                    m_height != height ||
                    m_filletRadius != filletRadius ||
                    m_coefficient != coefficient ||
                    m_isReversedDirection != isReversedDirection ||
                    m_isOppositeSide != isOppositeSide ||
                    m_isStretching != isStretching ||
                    m_isNormToThick != isNormToThick ||
                    m_heightType != heightType ||
                    !m_sketchContainer.Equals(sketchContainer))
                {
                    GeomChanged = true;
                }
            }

            m_width = width;
            m_height = height;
            m_filletRadius = filletRadius;
            m_coefficient = coefficient;
            m_isReversedDirection = isReversedDirection;
            m_isOppositeSide = isOppositeSide;
            m_isStretching = isStretching;
            m_isNormToThick = isNormToThick;
            m_heightType = heightType;

            // The collection swap needs the old container reference, so it must happen before the
            // field is reassigned.
            ReplaceGeometryContainerInCollection(m_sketchContainer, sketchContainer);
            m_sketchContainer = sketchContainer;
            return EndRead();
        }

        /// <summary>
        /// Runs in this order: query dependencies, compute the clamped height, check the sketch and
        /// its face, project the segments, then create the louvers. The out parameters are set
        /// before any return, and failures record a localized message through accErrorStatus.
        /// </summary>
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            QueryFevGeometryDependsOn();

            BendsData = null;
            NeedToUniteCreateSolid = false;

            // Runs before the sketch check, so with no sketch the thickness is 0 and m_height may
            // still be raised to the minimum.
            double height = CalculateHeight();
            // Uses the computed height, not m_height, because Open and Inside shift it by the
            // metal thickness.
            var jalousieValues = new MbJalousieValues(m_width, height, m_filletRadius, m_coefficient, m_isReversedDirection, m_isOppositeSide, m_isStretching, m_isNormToThick);

            var sketch = m_sketchContainer.GetSketch();
            if (sketch == null)
            {
                accErrorStatus(MbResultType.VariableCreationError, Resources.Strings.SmBuildResult_NoProfile);
                return MbResultType.VariableCreationError;
            }

            var face = sketch?.PlanarEntityID.ConvertToC3D<MbFace>();
            if (face == null)
            {
                accErrorStatus(MbResultType.VariableCreationError, Resources.Strings.SmBuildResult_FaceError);
                return MbResultType.VariableCreationError;
            }

            var place = SmUtils.ConvertEntityECSToMbPlacement3D(sketch);

            var lineSeq = CreateLineSegFromSketch(sketch, place);

            MbResultType result = ActionSheet.CreateJalousie(
                currentSolid,
                MbeCopyMode.cm_Copy,
                face,
                place,
                lineSeq,
                jalousieValues,
                new MbSNameMaker(),
                ref createdSolid);
            // The builder's own result, success included, is recorded with an empty message.
            accErrorStatus(result, "");
            return result;
        }

        /// <summary>
        /// Sets the localized display name and creates and registers an empty sketch container; the
        /// flags do not affect this setup.
        /// </summary>
        protected void OnCreate(CreateObjectFlags createObjectFlags)
        {
            Name = Resources.Strings.SmJalousie;

            m_sketchContainer = new SketchContainer();

            AddToGeometryContainerCollection(m_sketchContainer);
        }

        /// <summary>
        /// Keeps only straight sketch curves whose projection onto place is still an MbLineSegment.
        /// The first kept segment sets the reference direction, and any later one whose cosine with
        /// it is negative is reversed by swapping its endpoints. Example: with reference (1,0), a
        /// segment along (-1,0.2) gives cos ≈ -0.98 and is flipped to (1,-0.2), while a
        /// perpendicular segment (cos 0) is kept as is.
        /// </summary>
        private MbLineSegment_RPArray CreateLineSegFromSketch(PlanarSketch sketch, MbPlacement3D place)
        {
            MbDirection directionNorm = new MbDirection();
            double prodAbsDirectionNorm = 0;
            bool isFirst = true;
            var lineSegSeq = new MbLineSegment_RPArray();

            var sketchEntities = sketch.GetCurvesWithoutProjection().Where(x => x is LineSeg3d);
            foreach (LineSeg3d sketchEntitie in sketchEntities)
            {
                MbCurve c = SmUtils.Curve3dFromNativePtr(sketchEntitie.To3dModelerCurve())
                    .GetProjection(place, BelneNor.Math.DefaultMathVersion());

                if (c is MbLineSegment)
                {
                    var line = (MbLineSegment)c;
                    var direction = line.Direction();
                    // Length from the ax and ay components only, used as the divisor in the cosine
                    // below.
                    var prodAbsDirection = System.Math.Sqrt(System.Math.Pow(direction.ax, 2) + System.Math.Pow(direction.ay, 2));
                    if (isFirst)
                    {
                        directionNorm = direction;
                        prodAbsDirectionNorm = prodAbsDirection;
                        isFirst = false;
                    }
                    else
                    {
                        var cos = (directionNorm.ax * direction.ax + directionNorm.ay * direction.ay) / (prodAbsDirectionNorm * prodAbsDirection);
                        if (cos < 0)
                            line = new MbLineSegment(line.point2, line.point1);
                    }
                    lineSegSeq.Add(line);
                }
            }

            return lineSegSeq;
        }

        /// <summary>
        /// Example with thickness 1.5: Outside 1.5001, Open 3.0001, Inside 0.0001; any other height
        /// type gives 0.
        /// </summary>
        public double GetMinimalHeight()
        {
            double thickness = GetMetalThickness();
            switch (m_heightType)
            {
                case SheetSolidHeightType.Outside:
                    return thickness + 0.0001;
                case SheetSolidHeightType.Open:
                    return thickness * 2 + 0.0001;
                case SheetSolidHeightType.Inside:
                    return 0.0001;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Converts the user height into the value the builder takes. Example with thickness 1: for
        /// Outside, m_height 0.5 becomes 1.0001. For Open, HighMin is 2.0001, so m_height 5 gives 4
        /// and m_height 1 gives 1.0001. For Inside, m_height 3 gives 4 and m_height 0 gives 1.0001.
        /// Any other height type gives 0.
        /// </summary>
        private double CalculateHeight()
        {
            var solidPlaneFace = m_sketchContainer.GetSketch()?.PlanarEntityID.ConvertToC3D<MbFace>();
            double height = 0;

            double thickness = GetMetalThickness();
            HighMin = GetMinimalHeight();
            switch (m_heightType)
            {
                case SheetSolidHeightType.Outside:
                    height = m_height < HighMin ? HighMin : m_height;
                    break;

                case SheetSolidHeightType.Open:
                    height = m_height < HighMin ? System.Math.Round(HighMin - thickness, 4) : System.Math.Round(m_height - thickness, 4);
                    break;

                case SheetSolidHeightType.Inside:
                    height = m_height <= HighMin ? thickness + HighMin : m_height + thickness;
                    break;
            }
            // Writes the field directly, so a value below the minimum is raised in the stored
            // parameter without going through the Height setter.
            if (m_height < HighMin)
                m_height = HighMin;

            return height;
        }

        /// <summary>
        /// Handles the major 2 layout: OldRead replaces base.read, fields are filled directly, and
        /// the existing container is read in place. No variable ids are read, so they keep their
        /// current values, and GeomChanged is not evaluated.
        /// </summary>
        private hresult ReadMajor2(McStream stream)
        {
            if (OldRead(stream).IsFailure())
                return hresult.e_Fail;

            // read object data
            if (!stream.GetDouble(out m_width))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_height))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_filletRadius))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_coefficient))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isReversedDirection))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isOppositeSide))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isStretching))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isNormToThick))
                return hresult.e_Fail;
            if (!stream.GetEnumerable(out m_heightType))
                return hresult.e_Fail;
            if (m_sketchContainer.read(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            return EndRead();
        }

        #endregion SmSheetMetalFeature

        #region refKey algorithm

        /// <summary>
        /// The reference-key algorithm receives only the created solid, the sketch container and
        /// the opposite-side flag; the parent solid and bend data are not passed.
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData _BendsData)
        {
            return new JalousieRKAlgorithm(createdSolid, m_sketchContainer, m_isOppositeSide);
        }
        #endregion refKey algorithm

        #region dependence on variables

        /// <summary>
        /// Bound variable ids are appended to the base dependencies only when
        /// NeedAddVarsToDependsOnList allows it for the given rigid-only flag, and null ids are
        /// skipped.
        /// </summary>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            var idsTo = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarHeight.IsNull)
                    idsTo.Add(m_idVarHeight);
                if (!m_idVarWidth.IsNull)
                    idsTo.Add(m_idVarWidth);
                if (!m_idVarRadius.IsNull)
                    idsTo.Add(m_idVarRadius);
            }
            return idsTo;
        }

        /// <summary>
        /// Replaces the caller's list with the non-null variable ids in height, width, radius order
        /// and returns false.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            idsFrom.Clear();

            if (!m_idVarHeight.IsNull)
            {
                idsFrom.Add(m_idVarHeight);
            }
            if (!m_idVarWidth.IsNull)
            {
                idsFrom.Add(m_idVarWidth);
            }
            if (!m_idVarRadius.IsNull)
            {
                idsFrom.Add(m_idVarRadius);
            }

            return false;
        }

        /// <summary>
        /// Reacts only to Created events from objects of the variable kind. Height, then width,
        /// then radius are offered to ProcessReactorForVariable with the range 0 to MaxLength, and
        /// the first one it accepts takes the new value and ends the handler.
        /// </summary>
        public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);

            if (EventType != McCustom3dFeature.ReactorType.Created)
                return;

            if (!ObjFrom.IsKindOf(m_variableGuid))
                return;

            var dvm = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (dvm == null)
                return;

            double varValue = m_height;
            if (ProcessReactorForVariable(dvm, EventType, ObjFrom.ID, m_idVarHeight, ref varValue, 0, MaxLength))
            {
                m_height = varValue;
                return;
            }
            varValue = m_width;
            if (ProcessReactorForVariable(dvm, EventType, ObjFrom.ID, m_idVarWidth, ref varValue, 0, MaxLength))
            {
                m_width = varValue;
                return;
            }
            varValue = m_filletRadius;
            if (ProcessReactorForVariable(dvm, EventType, ObjFrom.ID, m_idVarRadius, ref varValue, 0, MaxLength))
            {
                m_filletRadius = varValue;
                return;
            }
        }

        /// <summary>
        /// Read-only views of the bound variable ids, null when unbound.
        /// </summary>
        public McObjectId RadiusVarID => m_idVarRadius;

        public McObjectId WidthVarID => m_idVarWidth;

        public McObjectId HeightVarID => m_idVarHeight;

        /// <summary>
        /// Each id is passed by ref so the manager can set or replace the binding; width and height
        /// are registered as Length, the radius as Radius, and all three use the range 0 to
        /// MaxLength.
        /// </summary>
        protected override void UpdateVariables()
        {
            var dvm = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (dvm == null)
                return;

            dvm.OnUpdateVariable(ID, ref m_idVarWidth, m_width, 0, MaxLength,
                Pelvira.DatabaseServices.DocumentVariables.VariableValueType.Length, Resources.Strings.param_Width);

            dvm.OnUpdateVariable(ID, ref m_idVarHeight, m_height, 0, MaxLength,
                Pelvira.DatabaseServices.DocumentVariables.VariableValueType.Length, Resources.Strings.param_Height);

            dvm.OnUpdateVariable(ID, ref m_idVarRadius, m_filletRadius, 0, MaxLength,
                Pelvira.DatabaseServices.DocumentVariables.VariableValueType.Radius, Resources.Strings.param_filletRadius);
        }

        #endregion dependence on variables
    }
}
