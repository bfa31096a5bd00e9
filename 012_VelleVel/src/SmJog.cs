/*
 * Builds a sheet-metal jog, a pair of bends that lift a strip of the host solid by a set height
 * along a straight sketch segment, and stores its parameters and results in the document.
 * BuildSolid finds the faces the segment lies on and reads the metal thickness and radius from
 * them. It then builds the jog options through CreateBuildOptions and CalculateHeight, optionally
 * cuts a gap first, and runs ActionSheet.SheetSolidJog, which fills the bend face arrays in
 * SmJogBendsData. CreateBends and GetRefKeyAlgorithm later reuse the cached m_dThicknessMetal,
 * m_dRadius and m_dDisplacement, so they only give meaningful results after BuildSolid has run.
 * Persistence writes format 3.3 and reads majors 2 and 3. Elevation, radius and angle can be tied
 * to document variables through UpdateVariables, OnReactor and the three variable IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;

using BelneNor;
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;

namespace VelleVel
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Ребро жесткости (выступ).
    /// </summary>    
    [CustomEntity("CBC0B76A-4392-4182-A25E-370329DC76C0", "SmJog", "VelleVel.Resources.Strings.resources/SmJog")]    
    public class SmJog : SmSheetMetalFeature, IBends,
        ISmJog
    {
        /// <summary>
        /// The ID is computed from the runtime type on every access rather than cached in a field.
        /// </summary>
        public static Guid TypeID { get => McCustom3dFeature.GetTypeID(typeof(SmJog)); }

        /// <summary>
        /// Количество сгибов.
        /// </summary>
        private const int NumberOfBends = 2;

        /// <summary>
        /// Коллекция сгибов.
        /// </summary>
        private BendCollection m_bends;
        /// <summary>
        /// Значение смещения профиля.        
        /// </summary>
        private double m_displacement;
        /// <summary>
        /// Тип высоты листового тела.
        /// </summary>
        private SheetSolidHeightType m_heightType;
        /// <summary>
        /// Смещение от внутренней грани.
        /// </summary>
        private bool m_byInnerSide;
        /// <summary>
        /// Признак обратного направления смещения.
        /// </summary>
        private bool m_isReversedDirection;
        /// <summary>
        /// Неразогнутое состояние.
        /// </summary>
        private bool m_unbended;
        /// <summary>
        /// Вырез по длине отрезка
        /// </summary>
        private bool m_bySegmentLength;
        /// <summary> 
        /// Вырез не прямоугольной формы
        /// </summary>
        private bool m_gapRound;
        /// <summary>
        /// Параметр угла сгиба.
        /// </summary>
        private AngleParameter m_angleSet;
        /// <summary>
        /// Набор параметров внутреннего радиуса изгиба.
        /// </summary>
        private RadiusParameter m_radiusSet;

        /// <summary>
        /// Грани образованные от сгибов.
        /// </summary>
        private FEVContainerGroup m_bendFaces;
        /// <summary>
        /// Профиль ребра жесткости.
        /// </summary>
        private ProfileContainer m_profileContainer;

        /// <summary>
        /// ObjectId переменной радиуса.
        /// </summary>
        public McObjectId m_idVarRadius;
        /// <summary>
        /// ObjectId переменной угла.
        /// </summary>
        public McObjectId m_idVarAngle;
        /// <summary>
        /// ObjectId переменной высоты.
        /// </summary>
        public McObjectId m_idVarElevation;

        /// <summary>
        /// Neutral-plane coefficient passed to both the jog options and the bend values; 0.4 is the
        /// default until the user or a stream read changes it.
        /// </summary>
        private double m_coefficient = 0.4;
        /// <summary>
        /// Stored jog height as the user entered it; CalculateHeight derives the value actually
        /// passed to the kernel from it and the height type.
        /// </summary>
        private double m_elevation = 20;
        private bool m_addedMaterial = true;
        private SheetSolidReleaseType m_releaseType = SheetSolidReleaseType.Arc;
        /// <summary>
        /// Unknown means no displacement: CreateBuildOptions and the gap cut in BuildSolid both
        /// treat it as zero.
        /// </summary>
        private SheetSolidDisplacementType m_displacementType = SheetSolidDisplacementType.Unknown;
        /// <summary>
        /// Gap depth and width default to 1; read falls back to the same value for streams with
        /// minor version below 2.
        /// </summary>
        private double m_gapDepth = 1;
        private double m_gapWidth = 1;
        /// <summary>
        /// Radius computed from the metal thickness during the last BuildSolid; CreateBends stamps
        /// it into every SheetMetalBend.
        /// </summary>
        private double m_dRadius;
        /// <summary>
        /// Thickness of the metal under the first face the segment lies on, cached by BuildSolid
        /// for CreateBuildOptions.
        /// </summary>
        private double m_dThicknessMetal;
        /// <summary>
        /// Signed profile displacement from the last CreateBuildOptions call, negated when the
        /// direction is reversed; GetRefKeyAlgorithm offsets the segment by it.
        /// </summary>
        private double m_dDisplacement;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SmJog() : this(CreateObjectFlags.Default)
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="flags">Флаг – без создания нового объекта в базе данных.</param>
        public SmJog(CreateObjectFlags flags) : base(4)
        {
            Name = Strings.SmJog;
            // A new jog starts with a 90 degree bend angle.
            m_angleSet = new AngleParameter(this) { Degree = 90 };
            m_radiusSet = new RadiusParameter(this);
            m_bends = new BendCollection();
            m_bendFaces = new FEVContainerGroup();
            m_profileContainer = new ProfileContainer();

            // Both containers are registered with the geometry container collection; read swaps
            // the bend face group in that collection whenever it replaces m_bendFaces, so the two
            // stay in step.
            this.AddToGeometryContainerCollection(m_bendFaces);
            this.AddToGeometryContainerCollection(m_profileContainer);
        }

        #region Properties
        /// <summary>
        /// Имя свойства.
        /// </summary>
        public override string _SystemName => "SmJog";
        /// <summary>
        /// Коллекция сгибов.
        /// </summary>
        public IEnumerable<SheetMetalBend> Bends => m_bends;
        /// <summary>
        /// Номера граней, образованных в процессе построения листового тела.
        /// </summary>
        public McObjectId[] FoldFacesIDs
        {
            // Returns a fresh array of the stored face IDs, so callers cannot change the group
            // through it.
            get => this.m_bendFaces.IDs.ToArray();
            protected set
            {
                // A null assignment is logged and ignored, so the previous set of faces is kept.
                if (value == null)
                {
                    Logger.LogError("Null");
                    return;
                }

                // Faces are only replaced when the new set differs, so assigning the same faces
                // again leaves the group and the parent untouched.
                if (!m_bendFaces.SetIsEquals(value))
                {
                    m_bendFaces.SetParts(value, ID);
                    // When the entity has no parent yet, it takes the parent of the first fold
                    // face ID.
                    if (DbEntity.ParentId.IsNull)
                        DbEntity.ParentId = m_bendFaces.IDs.FirstOrDefault().ParentId;
                }
            }
        }
        /// <summary>
        /// Коэффициент положения нейтральной плоскости.
        /// </summary>
        public double Coefficient
        {
            get => m_coefficient;
            set => this.ChangeValue(ref m_coefficient, value);
        }
        /// <summary>
        /// Тип высоты листового тела.
        /// </summary>
        public SheetSolidHeightType HeightType
        {
            get => m_heightType;
            set => this.ChangeValue(ref m_heightType, value);
        }
        /// <summary>
        /// Высота.
        /// </summary>
        public double Elevation
        {
            get => m_elevation;
            set => this.ChangeValue(ref m_elevation, value);
        }
        /// <summary>
        /// Значение смещения профиля.        
        /// </summary>
        public double Displacement
        {
            get => m_displacement;
            set => this.ChangeValue(ref m_displacement, value);            
        }
        /// <summary>
        /// Варианты оформления углов при высоте.
        /// </summary>
        public bool AddedMaterial
        {
            get => m_addedMaterial;
            set => this.ChangeValue(ref m_addedMaterial, value);
        }
        /// <summary>
        /// Смещение от внутренней грани.
        /// </summary>
        public bool ByInnerSide
        {
            get => m_byInnerSide;
            set => this.ChangeValue(ref m_byInnerSide, value);
        }
        /// <summary>
        /// Признак обратного направления смещения.
        /// </summary>
        public bool IsReversedDirection
        {
            get => m_isReversedDirection;
            set => this.ChangeValue(ref m_isReversedDirection, value);
        }
        /// <summary>
        /// Неразогнутое состояние.
        /// </summary>
        public bool Unbended
        {
            get => m_unbended;
            set => this.ChangeValue(ref m_unbended, value);
        }
        /// <summary>
        /// Тип перехода.
        /// </summary>        
        public SheetSolidReleaseType ReleaseType
        {
            get => m_releaseType;
            set => this.ChangeValue(ref m_releaseType, value);
        }
        /// <summary>
        /// Тип смещения.
        /// </summary>
        public SheetSolidDisplacementType DisplacementType
        {
            get => m_displacementType;
            set => this.ChangeValue(ref m_displacementType, value);
        }
        /// <summary>
        /// Параметр угла сгиба
        /// </summary>
        public AngleParameter Angle => m_angleSet;
        /// <summary>
        /// Набор параметров внутреннего радиуса изгиба.
        /// </summary>
        public RadiusParameter Radius => m_radiusSet;
        /// <summary>
        /// Вырез по длине отрезка
        /// </summary>
        public bool IsBySegmentLength
        {
            get => m_bySegmentLength;
            set => this.ChangeValue(ref m_bySegmentLength, value);
        }
        /// <summary>
        /// Вырез не прямоугольной формы
        /// </summary>
        public bool IsGapRound
        {
            get => m_gapRound;
            set => this.ChangeValue(ref m_gapRound, value);
        }
        /// <summary>
        /// Глубина выреза
        /// </summary>
        public double GapDepth
        {
            get => m_gapDepth; set => this.ChangeValue(ref m_gapDepth, value);
        }
        /// <summary>
        /// Ширина выреза
        /// </summary>
        public double GapWidth
        {
            get => m_gapWidth; set => this.ChangeValue(ref m_gapWidth, value);
        }

        /// <summary>
        /// Минимальная высота
        /// </summary>
        public double ElevationMin { get; private set; }
        #endregion

        #region Overridden members

        public override string GetClassName()
        {
            return Strings.SmJog;
        }

        /// <summary>                                    
        /// ObjectId эскиза контура перегиба.        
        /// </summary>
        public McObjectId ProfileID
        {
            get => m_profileContainer.ID;
            set
            {
                // An ID that does not resolve to a SketchProfile is silently ignored, so the
                // previous profile stays in place.
                SketchProfile sp = value.GetObjectOfType<SketchProfile>();
                if (sp == null)
                    return;
                // A profile without a host solid is made dependent on this feature's host solid
                // before it is stored.
                if (sp.HostSolidID.IsNull)
                    sp.SetDependent3dFeatureID(HostSolidID);

                PlaceObject();
                m_profileContainer.SetProfileID(value, this);                
            }
        }

        /// <summary>
        /// When the base class yields an empty geometry for a face dependency, the plane of the
        /// profile's parent sketch is returned in its place; a null result, an edge or vertex, or a
        /// profile without a sketch keep the base result.
        /// </summary>
        public override EntityGeometry OnQueryStoredGeometryOfFevDependency(McObjectId idFEV)
        {
            EntityGeometry retVal = base.OnQueryStoredGeometryOfFevDependency(idFEV);
            if (retVal != null && retVal.IsNull() && idFEV.IsFace)
            {
                SketchProfile profile = m_profileContainer.ID.GetObjectOfType<SketchProfile>();
                PlanarSketch planarSketch = profile?.ParentSketch;
                if (planarSketch != null)
                    retVal = planarSketch.Plane;
            }

            return retVal;
        }

        /// <summary>
        /// The order of the Put calls below defines the stream layout, and read must consume fields
        /// in exactly this order. Any failed write aborts with MC_E_WRITEFAIL, leaving a partial
        /// block in the stream.
        /// </summary>
        public override hresult write(McStream stream)
        {
            // Always writes version 3.3, so every minor-gated block in read is present in newly
            // written data.
            if (!stream.PutVersion(3, 3))
            {
                return Defs.MC_E_WRITEFAIL;
            }

            // 1. Для базовых классов
            if (((hresult)base.write(stream)).IsFailure())
                return Defs.MC_E_WRITEFAIL;

            // 2. Для собственных полей            
            if (!stream.PutDouble(m_coefficient))
            {
                return Defs.MC_E_WRITEFAIL;
            }

            if (!stream.PutDouble(m_elevation))
            {
                return Defs.MC_E_WRITEFAIL;
            }

            if (!stream.PutDouble(m_displacement))
            {
                return Defs.MC_E_WRITEFAIL;
            }

            if (!stream.PutBool(m_addedMaterial))
            {
                return Defs.MC_E_WRITEFAIL;
            }

            if (!stream.PutBool(m_byInnerSide))
            {
                return Defs.MC_E_WRITEFAIL;
            }

            if (!stream.PutBool(m_isReversedDirection))
            {
                return Defs.MC_E_WRITEFAIL;
            }

            if (!stream.PutBool(m_unbended))
            {
                return Defs.MC_E_WRITEFAIL;
            }

            if (!stream.PutEnumerable(m_releaseType))
            {
                return Defs.MC_E_WRITEFAIL;
            }

            if (!stream.PutEnumerable(m_displacementType))
            {
                return Defs.MC_E_WRITEFAIL;
            }

            if (!stream.PutEnumerable(m_heightType))
            {
                return Defs.MC_E_WRITEFAIL;
            }

            // Profile, bend faces, bends, radius and angle each write their own sub-block, in the
            // same order read expects.
            if (((hresult)m_profileContainer.write(stream)).IsFailure())
                return Defs.MC_E_WRITEFAIL;

            if (((hresult)m_bendFaces.write(stream)).IsFailure())
                return Defs.MC_E_WRITEFAIL;

            if (((hresult)m_bends.write(stream)).IsFailure())
                return Defs.MC_E_WRITEFAIL;
            if (((hresult)m_radiusSet.write(stream)).IsFailure())
                return Defs.MC_E_WRITEFAIL;
            if (((hresult)m_angleSet.write(stream)).IsFailure())
                return Defs.MC_E_WRITEFAIL;

            // The three variable IDs come before the gap fields, matching the min >= 1 block that
            // read handles before the min >= 2 block.
            stream.PutId(m_idVarElevation);
            stream.PutId(m_idVarRadius);
            stream.PutId(m_idVarAngle);

            //ver 3
            if (!stream.PutBool(m_bySegmentLength))
                return Defs.MC_E_WRITEFAIL;
            // Gap settings are the last fields of the block, read only when the minor version is
            // at least 2.
            if (!stream.PutBool(m_gapRound))
                return Defs.MC_E_WRITEFAIL;
            if (!stream.PutDouble(m_gapWidth))
                return Defs.MC_E_WRITEFAIL;
            if (!stream.PutDouble(m_gapDepth))
                return Defs.MC_E_WRITEFAIL;


            if (!stream.WriteVersionBlockEnd())
            {
                return Defs.MC_E_WRITEFAIL;
            }

            return Defs.MC_S_OK;
        }

        /// <summary>
        /// Fields are read into locals first so they can be compared with the current values before
        /// being stored; that comparison sets GeomChanged. Major 2 goes to ReadMajor2, any major
        /// other than 2 or 3 fails, and within major 3 the minor version gates the variable IDs
        /// (1), the gap fields (2) and the enum encoding of the displacement type (3).
        /// </summary>
        public override hresult read(McStream stream)
        {
            short maj, min;
            if (!stream.GetVersion(out maj, out min))
            {
                return Defs.MC_E_READFAIL;
            }

            // Major 2 has its own layout and reads straight into the fields, skipping the change
            // detection below.
            if (maj == 2) return ReadMajor2(stream);

            if (maj != 3)
            {
                return Defs.MC_E_READFAIL;
            }

            // 1. Для базовых классов
            if (((hresult)base.read(stream)).IsFailure())
                return Defs.MC_E_READFAIL;
            // 2. Для собственных полей            
            double coefficient;
            if (!stream.GetDouble(out coefficient))
            {
                return Defs.MC_E_READFAIL;
            }

            double elevation;
            if (!stream.GetDouble(out elevation))
            {
                return Defs.MC_E_READFAIL;
            }

            double displacement;
            if (!stream.GetDouble(out displacement))
            {
                return Defs.MC_E_READFAIL;
            }

            bool addedMaterial;
            if (!stream.GetBool(out addedMaterial))
            {
                return Defs.MC_E_READFAIL;
            }

            bool byInnerSide;
            if (!stream.GetBool(out byInnerSide))
            {
                return Defs.MC_E_READFAIL;
            }

            bool isReversedDirection;
            if (!stream.GetBool(out isReversedDirection))
            {
                return Defs.MC_E_READFAIL;
            }

            bool unbended;
            if (!stream.GetBool(out unbended))
            {
                return Defs.MC_E_READFAIL;
            }

            SheetSolidReleaseType releaseType = default;
            if (!stream.GetEnumerable(out releaseType))
            {
                return Defs.MC_E_READFAIL;
            }

            SheetSolidDisplacementType displacementType = 0;
            // From minor 3 the displacement type is stored as an enum; older streams store an int
            // code that is translated below.
            if (min >= 3)
            {
                if (!stream.GetEnumerable(out displacementType))
                {
                    return Defs.MC_E_READFAIL;
                }
            }
            else
            {
                int legacyDisplacementType = 0;
                if (!stream.GetInt(out legacyDisplacementType))
                {
                    return Defs.MC_E_READFAIL;
                }
                // Legacy codes map 1 to ExtConvexSide, 2 to KCoefficient, 4 to ExtConcaveSide and
                // 5 to Unknown; any other code leaves the zero value of the enum.
                switch (legacyDisplacementType)
                {
                    case 1:
                        displacementType = SheetSolidDisplacementType.ExtConvexSide;
                        break;
                    case 2:
                        displacementType = SheetSolidDisplacementType.KCoefficient;
                        break;
                    case 4:
                        displacementType = SheetSolidDisplacementType.ExtConcaveSide;
                        break;
                    case 5:
                        displacementType = SheetSolidDisplacementType.Unknown;
                        break;
                }
            }
            SheetSolidHeightType l_heightType = default;
            if (!stream.GetEnumerable(out l_heightType))
            {
                return Defs.MC_E_READFAIL;
            }

            // The profile container is read in place rather than into a local, so its previous ID
            // is saved here to detect a profile change afterwards.
            McObjectId entIdProfile = m_profileContainer.ID;
            if (((hresult)m_profileContainer.read(stream)).IsFailure())
                return Defs.MC_E_READFAIL;

            // Bend faces, bends, radius and angle are read into new objects so that equality with
            // the current ones can be checked before swapping.
            FEVContainerGroup bendFaces = new FEVContainerGroup();
            if (((hresult)bendFaces.read(stream)).IsFailure())
                return Defs.MC_E_READFAIL;

            BendCollection bends = new BendCollection();
            if (((hresult)bends.read(stream)).IsFailure())
                return Defs.MC_E_READFAIL;

            RadiusParameter radiusSet = new RadiusParameter(this);
            if (((hresult)radiusSet.read(stream)).IsFailure())
                return Defs.MC_E_READFAIL;

            AngleParameter angleSet = new AngleParameter(this);
            if (((hresult)angleSet.read(stream)).IsFailure())
                return Defs.MC_E_READFAIL;

            //ver 1
            m_idVarElevation = McObjectId.Null;
            m_idVarRadius = McObjectId.Null;
            m_idVarAngle = McObjectId.Null;

            if (min >= 1)
            {
                if (!stream.GetId(ref m_idVarElevation))
                {
                    return Defs.MC_E_READFAIL;
                }
                if (!stream.GetId(ref m_idVarRadius))
                {
                    return Defs.MC_E_READFAIL;
                }
                if (!stream.GetId(ref m_idVarAngle))
                {
                    return Defs.MC_E_READFAIL;
                }
            }

            //ver 3
            bool bySegmentLength = false;
            bool gapRound = false;
            double gapWidth = 1, gapDepth = 1;
            // Streams older than minor 2 keep the defaults: no segment-length cut, a rectangular
            // gap and a 1 by 1 gap size.
            if (min >= 2)
            {
                if (!stream.GetBool(out bySegmentLength))
                    return Defs.MC_E_READFAIL;
                if (!stream.GetBool(out gapRound))
                    return Defs.MC_E_READFAIL;
                if (!stream.GetDouble(out gapWidth))
                    return Defs.MC_E_READFAIL;
                if (!stream.GetDouble(out gapDepth))
                    return Defs.MC_E_READFAIL;

            }

            if (!stream.ReadVersionBlockEnd())
            {
                return Defs.MC_E_READFAIL;
            }

            //Определяем изменилась ли геометрия
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.None)
            {
                if (m_coefficient != coefficient ||
                    m_elevation != elevation ||
                    m_displacement != displacement ||
                    m_addedMaterial != addedMaterial ||
                    m_byInnerSide != byInnerSide ||
                    m_isReversedDirection != isReversedDirection ||
                    m_unbended != unbended ||
                    m_releaseType != releaseType ||
                    m_displacementType != displacementType ||
                    m_heightType != l_heightType ||
                    entIdProfile != m_profileContainer.ID ||
                    m_profileContainer.UpdateGeometry() ||
                    !m_bendFaces.Equals(bendFaces) ||
                    !m_bends.Equals(bends) ||
                    !m_radiusSet.Equals(radiusSet) ||
                    !m_angleSet.Equals(angleSet) ||
                    m_bySegmentLength != bySegmentLength || //ver 3
                    m_gapRound != gapRound ||
                    m_gapWidth != gapWidth ||
                    m_gapDepth != gapDepth
                    )
                    GeomChanged = true;
            }


            m_coefficient = coefficient;
            m_elevation = elevation;
            m_displacement = displacement;
            m_addedMaterial = addedMaterial;
            m_byInnerSide = byInnerSide;
            m_isReversedDirection = isReversedDirection;
            m_unbended = unbended;
            m_releaseType = releaseType;
            m_displacementType = displacementType;
            m_heightType = l_heightType;

            // The new group is swapped into the geometry container collection before the field is
            // reassigned, so the collection never keeps the old group.
            ReplaceGeometryContainerInCollection(m_bendFaces, bendFaces);
            m_bendFaces = bendFaces;
            m_bends = bends;
            m_radiusSet = radiusSet;
            m_angleSet = angleSet;
            m_bySegmentLength = bySegmentLength;
            m_gapRound = gapRound;
            m_gapWidth = gapWidth;
            m_gapDepth = gapDepth;

            // All fields are stored before EndRead is called, so it sees the newly read state.
            return EndRead();
        }
        #endregion

        #region Create algorithms

        /// <summary>
        /// Построение листового тела
        /// </summary>
        /// <param name="currentSolid">Исходное тело.</param>
        /// <param name="createdSolid">Результат выполнения построения.</param>
        /// <param name="NeedToUniteCreateSolid">Необходимость объединить получнное тело с полученным ранее</param>
        /// <returns>Результат операции построения.</returns>
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            // Geometry dependencies are refreshed before the profile is updated and queried.
            QueryFevGeometryDependsOn();
            BendsData = null;
            NeedToUniteCreateSolid = false;
            m_profileContainer.UpdateGeometry();
            // Only a straight-line profile can be used; any other profile returns
            // NotSketchPlaneOrSolidResult before anything is built.
            MbCurve3D lineBend = m_profileContainer.GetProfile().AsLineC3D();
            if (lineBend == null)
            {
                return MbResultType.NotSketchPlaneOrSolidResult;
            }
            List<MbFace> faces = new List<MbFace>();
            currentSolid.GetFaces(faces);
            // Keeps only the faces of the current solid on which the whole segment lies; if none
            // remain, the build fails with IsNotFaceCreateSolid.
            faces = faces.Where(x => x.IsLineOnFace(lineBend)).ToList();
            if (faces.Count() == 0)
            {
                Logger.LogError("Пересекаемые сегментом грани не найдены.");
                return MbResultType.IsNotFaceCreateSolid;
            }
            // Thickness comes from the first matching face only; the radius is then derived from
            // that thickness, for example a radius set relative to a 2 mm sheet.
            m_dThicknessMetal = faces.First().GetThicknessMetalUnderFace();
            m_dRadius = m_radiusSet.CalculateRadius(m_dThicknessMetal);
            // Must run after m_dThicknessMetal and m_dRadius are set, because CreateBuildOptions
            // reads both and also caches m_dDisplacement.
            MbJogValues values = CreateBuildOptions();
            // Bend values use the radius computed from thickness, while the jog options may carry
            // a radius recomputed from the displacement.
            MbBendValues bv = new MbBendValues(
                m_coefficient,
                m_dRadius,
                m_angleSet.CalculatedAngleInRadians,
                0);
            SmJogBendsData bendsData = new SmJogBendsData();
            BendsData = bendsData;
            bendsData.m_firstBendFaces = new MbFace_RPArray();
            bendsData.m_secondBendFaces = new MbFace_RPArray();
            MbSolid cuttedSolid = null;
            MbResultType res = MbResultType.rt_Success;
            // With a segment-length cut, a gap is first cut into the solid, and the faces are
            // looked up again on the cut solid because the cut produces new faces.
            if (m_bySegmentLength)
            {
                MbDisplacementCalculator dc = new MbDisplacementCalculator(m_dThicknessMetal, m_dRadius, m_angleSet.CalculatedAngleInRadians, m_coefficient);
                double displacement = 0;
                // The cut offset is the negated calculator displacement: the outer projection for
                // ExtConvexSide, and the inner projection for both ExtConcaveSide and
                // KCoefficient; Unknown uses zero.
                switch (m_displacementType)
                {
                    case SheetSolidDisplacementType.Unknown: displacement = 0; break;
                    case SheetSolidDisplacementType.ExtConvexSide: displacement = -dc.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.dt_OutProj); break;
                    case SheetSolidDisplacementType.ExtConcaveSide: displacement = -dc.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.dt_InProj); break;
                    case SheetSolidDisplacementType.KCoefficient: displacement = -dc.CalcDisplacement(MbDisplacementCalculator.MbeDisplacementType.dt_InProj); break;

                }
                res = PrepareSolidMethods.CreateHoleInSolid(currentSolid, ref cuttedSolid, m_profileContainer.GetProfile(), lineBend, m_gapWidth, m_gapDepth, displacement, m_dThicknessMetal,
                    m_gapRound, m_isReversedDirection);
                if (res != MbResultType.rt_Success)
                    return res;
                faces = GetFacesFromSolid(cuttedSolid, lineBend);
            }
            else
            {
                // Without a gap the jog is applied directly to the incoming solid.
                cuttedSolid = currentSolid;
            }
            // The jog fills bendsData.m_firstBendFaces and m_secondBendFaces, which CreateBends
            // later reads through the BendsData out parameter.
            res = ActionSheet.SheetSolidJog(cuttedSolid,
                MbeCopyMode.cm_Copy,
                new MbFace_RPArray(faces),
                (MbCurve3D)lineBend,
                m_unbended,
                values,
                bv,
                new MbSNameMaker(),
                bendsData.m_firstBendFaces,
                bendsData.m_secondBendFaces,
                ref createdSolid);
            // Fold face IDs are stored only on success, taken from the faces actually passed to
            // the jog, which come from the cut solid when a gap was made.
            if (res == MbResultType.rt_Success)
                FoldFacesIDs = faces.Select(o => o.GetId(HostSolidID)).ToArray();

            return res;
        }
        /// <summary>
        /// Applies the same face filter as BuildSolid, keeping faces of the given solid that
        /// contain the segment.
        /// </summary>
        private List<MbFace> GetFacesFromSolid(MbSolid solid, MbCurve3D lineBend)
        {
            ICollection<MbFace> faces = new List<MbFace>();
            solid.GetFaces(faces);
            faces = faces.Where(x => x.IsLineOnFace(lineBend)).ToList();
            return faces.ToList();
        }
        /// <summary>
        /// Offsets the profile segment by the displacement cached by the last CreateBuildOptions
        /// call. It then collects the new solid's edges that overlap it, compares the new and old
        /// solids, and passes the non-overlapping items to the reference-key algorithm.
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData BendsData)
        {
            MbLineSegment3D lineBendOffSet = m_profileContainer.GetProfile().AsLineC3D(m_dDisplacement);
            ICollection<MbCurveEdge> edges = new List<MbCurveEdge>();
            newSolid.GetEdges(edges);
            IEnumerable<MbCurveEdge> overlappingEdges = edges.Where(x => x.IsOverlapWithSegment(lineBendOffSet));
            OverlappingGeometry.CompareGeometry(newSolid, oldSolid);
            return new OverSegRKAlgorithm(
                newSolid,
                overlappingEdges,
                OverlappingGeometry.NotOverlappingTopologyItems);
        }

        #endregion

        /// <summary>
        /// Построение гибов.
        /// </summary>
        protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
        {
            // m_bends is cleared first, so every rebuild replaces the whole bend list.
            SmJogBendsData bendsData = _BendsData as SmJogBendsData;
            m_bends.Clear();
            List<MbFace> firstBendFaces = new List<MbFace>();

            // From each of the two bend face arrays only the first half is taken, and those faces
            // serve as inner faces. With 4 faces in the first array and 3 in the second, 4/2 = 2
            // plus 3/2 = 1 gives 3 bends.
            for (int j = 0; j < NumberOfBends; j++)
            {
                MbFace_RPArray lBendFaces = j == 0 ? bendsData.m_firstBendFaces : bendsData.m_secondBendFaces;
                for (uint i = 0; i < (uint)lBendFaces.Size / 2; i++)
                {
                    firstBendFaces.Add(lBendFaces[(SizeT)i]);
                }
            }

            // Each inner face is matched with its paired outer face. If a pair is missing, the
            // error is logged and the method stops, leaving only the bends added so far.
            foreach (MbFace inFace in firstBendFaces)
            {
                MbFace outFace = ActionSheet.FindPairBendFace(inFace);
                if (outFace == null)
                {
                    Logger.LogError("Не найдена парная грань сгиба.");
                    return;
                }
                MbFace_RPArray innerFaces = new MbFace_RPArray((SizeT)1u);
                innerFaces.Add(inFace);

                MbFace_RPArray outerFaces = new MbFace_RPArray((SizeT)1u);
                outerFaces.Add(outFace);

                // Each bend records the coefficient, the thickness-based radius and the calculated
                // angle, with one inner and one outer face.
                SheetMetalBend bend = new SheetMetalBend(ID)
                {
                    Coefficient = m_coefficient,
                    Radius = m_dRadius,
                    Angle = m_angleSet.CalculatedAngleInRadians,
                    InnerFaces = innerFaces,
                    OuterFace = outerFaces
                };
                m_bends.Add(bend);
            }
            return;
        }
        /// <summary>       
        /// Минимальное значение высоты.
        /// </summary>
        private double CalculateHeight(double dThicknessMetal)
        {
            // Returns the jog height and sets ElevationMin. For Inside, 20 with a thickness of 2
            // gives 18, rounded to 4 decimals, and a minimum of 2.0001. For Outside it gives 22
            // with a minimum of 0.0001. Undefined keeps 20. Other enum values change neither the
            // height nor ElevationMin.
            double elevation = m_elevation;

            switch (m_heightType)
            {
                case SheetSolidHeightType.Undefined:
                    ElevationMin = 0.0001;
                    break;
                case SheetSolidHeightType.Inside:
                    ElevationMin = 0.0001 + dThicknessMetal;
                    elevation = Math.Round(m_elevation - dThicknessMetal, 4);
                    break;
                case SheetSolidHeightType.Outside:
                    ElevationMin = 0.0001;
                    elevation = m_elevation + dThicknessMetal;
                    break;
            }

            // The stored height keeps the user value; only the returned jog height is converted.
            return elevation;
        }
        /// <summary>
        /// Создание настроек построения.
        /// </summary>
        /// <returns>Настройки построения.</returns>
        private MbJogValues CreateBuildOptions()
        {
            // Must be called after m_dThicknessMetal and m_dRadius are set, since the height and
            // the displacement calculator both use them.
            double height = CalculateHeight(m_dThicknessMetal);

            MbDisplacementCalculator dc = new MbDisplacementCalculator(m_dThicknessMetal, m_dRadius, m_angleSet.CalculatedAngleInRadians, m_coefficient);
            double displacement = 0;
            double radius = m_dRadius;
            // Reset on every call, so a jog with displacement type Unknown leaves a zero offset
            // for GetRefKeyAlgorithm.
            m_dDisplacement = 0;
            if (m_displacementType != SheetSolidDisplacementType.Unknown)
            {
                // The sheet displacement enum is cast directly to the calculator's type, so their
                // underlying values must stay aligned.
                MbDisplacementCalculator.MbeDisplacementType type = (MbDisplacementCalculator.MbeDisplacementType)m_displacementType;
                displacement = dc.CalcDisplacement(type);
                // With a displacement, the radius given to the jog is recomputed from it instead
                // of using m_dRadius.
                radius = dc.CalcRadiusByDisplacement(type, displacement);
                // Only the cached copy carries the sign; the jog options get the unsigned
                // displacement together with the separate reversed flag.
                m_dDisplacement = m_isReversedDirection ? -displacement : displacement;
            }
            MbeReleaseType releaseType = MbeReleaseType.SheetStraightLine;
            // Maps the release type to the kernel enum; an unmapped value falls back to
            // SheetStraightLine.
            switch (m_releaseType)
            {
                case SheetSolidReleaseType.StraightLine:
                    releaseType = MbeReleaseType.SheetStraightLine;
                    break;
                case SheetSolidReleaseType.Arc:
                    releaseType = MbeReleaseType.SheetByArc;
                    break;
                case SheetSolidReleaseType.Break:
                    releaseType = MbeReleaseType.SheetBreak;
                    break;
                case SheetSolidReleaseType.Pointed:
                    releaseType = MbeReleaseType.SheetByPoint;
                    break;
                default:
                    break;
            }

            return new MbJogValues(
                m_coefficient,
                radius,
                m_angleSet.CalculatedAngleInRadians,
                displacement,
                m_isReversedDirection,
                releaseType,
                height,
                m_addedMaterial,
                m_byInnerSide);
        }

        /// <summary>
        /// Чтение атрибутов объекта из потока. Фвормат 2
        /// </summary>
        /// <param name="stream">Файловый поток</param>
        /// <returns>Результат операции чтения.</returns>
        private hresult ReadMajor2(McStream stream)
        {
            // The format 2 base data is read by OldRead. Fields are then assigned directly without
            // change detection. Variable IDs and gap settings are not in this format and keep
            // their current values.
            if (OldRead(stream).IsFailure())
            {
                return Defs.MC_E_READFAIL;
            }

            if (!stream.GetDouble(out m_coefficient))
            {
                return Defs.MC_E_READFAIL;
            }

            if (!stream.GetDouble(out m_elevation))
            {
                return Defs.MC_E_READFAIL;
            }

            if (!stream.GetDouble(out m_displacement))
            {
                return Defs.MC_E_READFAIL;
            }

            if (!stream.GetBool(out m_addedMaterial))
            {
                return Defs.MC_E_READFAIL;
            }

            if (!stream.GetBool(out m_byInnerSide))
            {
                return Defs.MC_E_READFAIL;
            }

            if (!stream.GetBool(out m_isReversedDirection))
            {
                return Defs.MC_E_READFAIL;
            }

            if (!stream.GetBool(out m_unbended))
            {
                return Defs.MC_E_READFAIL;
            }

            if (!stream.GetEnumerable(out m_releaseType))
            {
                return Defs.MC_E_READFAIL;
            }

            // In this format the displacement type is read as an enum directly, without the legacy
            // int translation used by read for minors below 3.
            if (!stream.GetEnumerable(out m_displacementType))
            {
                return Defs.MC_E_READFAIL;
            }

            if (!stream.GetEnumerable(out m_heightType))
            {
                return Defs.MC_E_READFAIL;
            }

            if (((hresult)m_profileContainer.read(stream)).IsFailure())
                return Defs.MC_E_READFAIL;

            if (((hresult)m_bendFaces.read(stream)).IsFailure())
                return Defs.MC_E_READFAIL;

            if (((hresult)m_bends.read(stream)).IsFailure())
                return Defs.MC_E_READFAIL;

            if (((hresult)m_radiusSet.read(stream)).IsFailure())
                return Defs.MC_E_READFAIL;

            if (((hresult)m_angleSet.read(stream)).IsFailure())
                return Defs.MC_E_READFAIL;

            if (!stream.ReadVersionBlockEnd())
            {
                return Defs.MC_E_READFAIL;
            }

            return EndRead();
        }

        /// <summary>
        /// Должен вернуть список AppObjectId'ов объектов на которые данный объект ссылается (которые нужны для его построения)        
        /// </summary>        
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            // Variable IDs are added only when NeedAddVarsToDependsOnList allows it for the given
            // flag, and null IDs are skipped.
            List<McObjectId> dependsObjIds = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarElevation.IsNull)
                    dependsObjIds.Add(m_idVarElevation);

                if (!m_idVarRadius.IsNull)
                    dependsObjIds.Add(m_idVarRadius);

                if (!m_idVarAngle.IsNull)
                    dependsObjIds.Add(m_idVarAngle);
            }

            return dependsObjIds;
        }
        /// <summary>
        /// Должен вернуть список AppObjectId'ов ассоциативных значений используемых для построения данного объекта
        /// </summary>        
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            // The list is cleared first, so it ends up holding just the non-null variable IDs of
            // this feature.
            idsFrom.Clear();
            if (!m_idVarElevation.IsNull)
                idsFrom.Add(m_idVarElevation);

            if (!m_idVarRadius.IsNull)
                idsFrom.Add(m_idVarRadius);

            if (!m_idVarAngle.IsNull)
                idsFrom.Add(m_idVarAngle);

            return false;
        }

        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);
            // Without a document variables manager only the base handling runs.
            DocumentVariablesManager docVarsManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (docVarsManager == null) return;

            double val = m_elevation;
            // Elevation is checked without bounds, radius with MinRadius as its lower bound, and
            // angle between 0 and MaxAngle. Each value is stored only when
            // ProcessReactorForVariable reports it changed.
            if (ProcessReactorForVariable(docVarsManager, EventType, ObjFrom.ID, m_idVarElevation, ref val))
                m_elevation = val;

            val = m_radiusSet.Length;
            if (ProcessReactorForVariable(docVarsManager, EventType, ObjFrom.ID, m_idVarRadius, ref val, MinRadius))
                m_radiusSet.Length = val;

            val = m_angleSet.Degree;
            if (ProcessReactorForVariable(docVarsManager, EventType, ObjFrom.ID, m_idVarAngle, ref val, 0, MaxAngle))
                m_angleSet.Degree = val;
        }

        protected override void UpdateVariables()
        {
            DocumentVariablesManager docVarsManager = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (docVarsManager == null) return;
            // The IDs are passed by reference so the manager can set or replace them. Each
            // variable is given its range, value type and display name.
            docVarsManager.OnUpdateVariable(ID, ref m_idVarAngle, m_angleSet.Degree, 0, MaxAngle, VariableValueType.Double, Strings.param_Angle);
            docVarsManager.OnUpdateVariable(ID, ref m_idVarRadius, m_radiusSet.Length, MinRadius, MaxLength, VariableValueType.Length, Strings.param_Radius);
            docVarsManager.OnUpdateVariable(ID, ref m_idVarElevation, m_elevation, 0, MaxLength, VariableValueType.Elevation, Strings.param_Elevation);

        }

        public void SetRadiusType(SheetSolidRadiusType radiusType)
        {
            m_radiusSet.RadiusType = radiusType;
        }

        public SheetSolidRadiusType GetRadiusType()
        {
            return m_radiusSet.RadiusType;
        }
        #region ISmJog
        public void SetAngleType(SheetSolidAngleType angleType)
        {
            m_angleSet.AngleType = angleType;
        }

        public SheetSolidAngleType GetAngleType()
        {
            return m_angleSet.AngleType;
        }

        public McObjectId RadiusVarID => m_idVarRadius;
        public McObjectId AngleVarID => m_idVarAngle;
        public McObjectId ElevationVarID => m_idVarElevation;
        #endregion

    }
}
