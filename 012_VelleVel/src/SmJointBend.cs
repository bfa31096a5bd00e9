using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using static Pelvira.DatabaseServices.DocumentVariables.DocumentVariablesManager;
using static Pelvira.Mc3D.McCustom3dFeature;
using MD = Pelvira.DatabaseServices;
using M3D = Pelvira.Mc3D;

namespace VelleVel
{
  /// <summary>
  /// Кастомная фича листового тела
  /// </summary>
  [CustomEntity("43B8C985-DD0F-4B0D-8768-3C11BCA8CA0A", "SmJointBend", "VelleVel.Resources.Strings.resources/SmJointBend")]
  public class SmJointBend : SmSheetMetalFeature, IBends, IClosingCorners, ISmJointBend
  {
    public SmJointBend() : this(MD.CreateObjectFlags.Default) { }

    /// <summary>
    /// Создать фичу листового тела
    /// </summary>
    public SmJointBend(MD.CreateObjectFlags flags) : base(4) 
    {
      Name = Strings.SmJointBend;
      m_radiusSet = new RadiusParameter(this);
      m_closingCornersMiddleParamSet = new ClosingCornersParameter(this);
      m_closingCornersBeginParamSet = new ClosingCornersParameter(this);
      m_closingCornersEndParamSet = new ClosingCornersParameter(this);
      m_bendReleaseParamSet = new BendReleaseParameter(this);
      m_constructionType = SheetSolidJointConstructionType.Inclined;
      m_bends = new BendCollection();
      m_sequenceEdges = new FEVContainerGroup();
      m_sketchContainer = new SketchContainer();
      AddToGeometryContainerCollection(m_sequenceEdges);
      AddToGeometryContainerCollection(m_sketchContainer);
    }

    #region Var

    /// <summary>
    /// The default coefficient, used until a value is read or set.
    /// </summary>
    private double m_coefficient = 0.4;

    #endregion

    #region Serialization

    public static Guid TypeID { get => GetTypeID(typeof(SmJointBend)); }

    public override string _SystemName => nameof(SmJointBend);

    #endregion

    #region Parameters

    /// <summary>
    /// Сгибы
    /// </summary>
    public IEnumerable<SheetMetalBend> Bends => m_bends;
    private BendCollection m_bends;

    /// <summary>
    /// Тип построения кромки соединения
    /// </summary>
    public Pelvira.Mc3D.SheetSolidJointConstructionType ConstructionType 
    {
      get => m_constructionType;
      set
      {
        if (this.ChangeValue(ref m_constructionType, value))
          NotifyPropertyChanged(() => ConstructionType);
      }
    }
    private Pelvira.Mc3D.SheetSolidJointConstructionType m_constructionType;

    /// <summary>
    /// Тип получения направления построения сгибов.
    /// </summary>
    public Pelvira.Mc3D.SheetSolidJointDirectionBuildType DirectionBuildType 
    {
      get => m_directionBuildType;
      set => this.ChangeValue(ref m_directionBuildType, value);
    }
    private Pelvira.Mc3D.SheetSolidJointDirectionBuildType m_directionBuildType;

    /// <summary>
    /// Параметры радиуса сгиба
    /// </summary>
    public RadiusParameter Radius => m_radiusSet;
    private RadiusParameter m_radiusSet;

    /// <summary>
    /// Коофицент
    /// </summary>
    public double Coefficient 
    {
      get => m_coefficient;
      set => this.ChangeValue(ref m_coefficient, value);
    }

    /// <summary>
    /// Развертка
    /// </summary>
    public bool Unbended 
    {
      get => m_unbended;
      set => this.ChangeValue(ref m_unbended, value);
    }
    private bool m_unbended;
    private bool m_prologMiddle;

    /// <summary>
    /// Параметр замыкания углов сгибов в средних вершинах
    /// </summary>
    public ClosingCornersParameter ClosingCornersMiddle => m_closingCornersMiddleParamSet;
    ClosingCornersParameter m_closingCornersMiddleParamSet;

    /// <summary>
    /// Параметр замыкания углов сгибов в начальной вершине
    /// </summary>
    public ClosingCornersParameter ClosingCornersBegin => m_closingCornersBeginParamSet;
    ClosingCornersParameter m_closingCornersBeginParamSet;

    /// <summary>
    /// Параметр замыкания углов сгибов в конечной вершине
    /// </summary>
    public ClosingCornersParameter ClosingCornersEnd => m_closingCornersEndParamSet;
    ClosingCornersParameter m_closingCornersEndParamSet;

    /// <summary>
    /// Параметры выреза для исключения пересечения сгибов
    /// </summary>
    public BendReleaseParameter BendRelease => m_bendReleaseParamSet;
    BendReleaseParameter m_bendReleaseParamSet;

    /// <summary>
    /// Длина начальной загибки
    /// </summary>
    public double DistanceBegin 
    {
      get => m_distanceBegin;
      set => this.ChangeValue(ref m_distanceBegin, value);
    }
    private double m_distanceBegin;
   
    /// <summary>
    /// Длина конечной загибки
    /// </summary>
    public double DistanceEnd 
    {
      get => m_distanceEnd; 
      set => this.ChangeValue(ref m_distanceEnd, value);
    }
    private double m_distanceEnd;

    /// <summary>
    /// Тип распространения продления в ребро тела
    /// </summary>
    public SheetSolidReleaseType ReleaseType 
    {
      get => m_releaseType;
      set => this.ChangeValue(ref m_releaseType, value); 
    }
    private SheetSolidReleaseType m_releaseType;

    /// <summary>
    /// Последовательный набор ребер
    /// </summary>
    public List<McObjectId> SequenceEdgesIDs
    {
      get => m_sequenceEdges.IDs.ToList();
      set
      {
        // A null list is logged and ignored, so the current edges are kept.
        if (value == null)
        {
          Logger.LogError("Null");
          return;
        }

        // Changes to the geometry are applied only when the set of ids actually differs, which
        // avoids a needless rebuild and notification when the same edges are assigned again.
        if (!m_sequenceEdges.SetIsEquals(value))
        {
          this.ChangeGeometry(
            () =>
            {
              m_sequenceEdges.SetParts(value, ID);
              // Проверка на наличие обоих углов закрытия, если нет, то Обычного построения соединения
              if (m_sequenceEdges.IDs.Count() != 1)
                ConstructionType = SheetSolidJointConstructionType.Inclined;
            }
          );
          NotifyPropertyChanged(() => SequenceEdgesIDs);
        }
      }
    }
    private FEVContainerGroup m_sequenceEdges;

    /// <summary>
    /// Эскиз с двумя контурами
    /// </summary>
    public McObjectId SketchID
    {
      get
      {
        // The sketch container is empty when it was read from an older layout that stored a
        // profile instead. The sketch is then taken from the profile's parent, and the profile id
        // is cleared so this happens only once.
        if (m_sketchContainer.ID.IsNull)
        {
          // possibility of updating from versions < 1.0.0
          var profile = m__idProfile.GetObjectOfType<SketchProfile>();
          if (profile != null)
            m_sketchContainer._SetKetchID(profile.ParentSketchID);
          m__idProfile = McObjectId.Null;
        }

        return m_sketchContainer.ID;
      }
      set
      {
        var sketch = value.GetObjectOfType<PlanarSketch>();
        // Any id that does not point to a planar sketch is ignored, leaving the current sketch in
        // place.
        if (sketch == null)
        {
          Logger.LogWarning("Объект с ID {0} не является эскизом.");
          return;
        }
        if (value != m_sketchContainer.ID)
        {
          this.ChangeGeometry(() => m_sketchContainer.SetSketch(value, ID));
          // The feature is moved under the parent of the sketch's plane before PlaceObject runs.
          DbEntity.ParentId = sketch.PlanarEntityID.ParentId;
          PlaceObject();
        }
      }
    }
    private SketchContainer m_sketchContainer;
    private McObjectId m__idProfile;

    #endregion

    #region Service methods

    /// <inheritdoc/>
    public override string GetClassName() => Strings.SmJointBend;

    /// <inheritdoc/>
    public override hresult write(McStream stream)
    {
      // The field order here must match read and ReadMajor2 exactly. The version written is 3.2,
      // which read needs to parse the sketch container and the radius variable id.
      if (!stream.PutVersion(3, 2)) return hresult.e_Fail;
      if (base.write(stream).IsFailure()) return hresult.e_Fail;
      if (!stream.PutDouble(m_coefficient)) return hresult.e_Fail;
      if (!stream.PutDouble(m_distanceBegin)) return hresult.e_Fail;
      if (!stream.PutDouble(m_distanceEnd)) return hresult.e_Fail;
      if (!stream.PutBool(m_unbended)) return hresult.e_Fail;
      if (!stream.PutBool(m_prologMiddle)) return hresult.e_Fail;
      if (!stream.PutEnumerable(m_constructionType)) return hresult.e_Fail;
      if (!stream.PutEnumerable(m_releaseType)) return hresult.e_Fail;
      if (!stream.PutEnumerable(m_directionBuildType)) return hresult.e_Fail;
      if (m_bendReleaseParamSet.write(stream).IsFailure()) return hresult.e_Fail;
      if (m_closingCornersBeginParamSet.write(stream).IsFailure()) return hresult.e_Fail;
      if (m_closingCornersMiddleParamSet.write(stream).IsFailure()) return hresult.e_Fail;
      if (m_closingCornersEndParamSet.write(stream).IsFailure()) return hresult.e_Fail;
      if (m_sequenceEdges.write(stream).IsFailure()) return hresult.e_Fail;
      if (m_bends.write(stream).IsFailure()) return hresult.e_Fail;
      // Version 1.0.6
      ProfileContainer profiles = new ProfileContainer();
      if (profiles.write(stream).IsFailure()) return hresult.e_Fail;
      // End
      if (m_radiusSet.write(stream).IsFailure()) return hresult.e_Fail;
      if (m_sketchContainer.write(stream).IsFailure()) return hresult.e_Fail;
      // This id is the last field inside the version block. Read looks for it only when minor is 2
      // or higher.
      stream.PutId(m_idVarRadius);
      if (!stream.WriteVersionBlockEnd()) return hresult.e_Fail;
      return hresult.s_Ok;
    }

    public McObjectId m_idVarRadius;

    /// <inheritdoc/>
    public override hresult read(McStream stream)
    {
      // Versions 2 and 3 are accepted; major 2 takes the older layout through ReadMajor2, and any
      // other major fails before the base data is read. Minor 1 adds the sketch container and
      // minor 2 adds the radius variable id, matching what write emits as version 3.2.
      if (!stream.GetVersion(out short major, out short minor)) return hresult.e_Fail;
      var prevSketchID = m_sketchContainer.ID;
      // Clear m_sketchContainer of ID thar was sent in OldRead
      m_sketchContainer._SetKetchID(McObjectId.Null);
      if (major == 2) return ReadMajor2(stream);
      if (major != 3) return hresult.e_Fail;
      if (base.read(stream).IsFailure()) return hresult.e_Fail;
      if (!stream.GetDouble(out double coefficient)) return hresult.e_Fail;
      if (!stream.GetDouble(out double startDist)) return hresult.e_Fail;
      if (!stream.GetDouble(out double endDist)) return hresult.e_Fail;
      if (!stream.GetBool(out bool unbended)) return hresult.e_Fail;
      if (!stream.GetBool(out bool prologMid)) return hresult.e_Fail;
      SheetSolidJointConstructionType constructionType = default;
      if (!stream.GetEnumerable(out constructionType)) return hresult.e_Fail;
      SheetSolidReleaseType releaseType = default;
      if (!stream.GetEnumerable(out releaseType)) return hresult.e_Fail;
      SheetSolidJointDirectionBuildType directionBuildType = default;
      if (!stream.GetEnumerable(out directionBuildType)) return hresult.e_Fail;
      BendReleaseParameter bendRelease = new BendReleaseParameter(this);
      if (bendRelease.read(stream).IsFailure()) return hresult.e_Fail;
      ClosingCornersParameter closingCornersBeginParamSet = new ClosingCornersParameter(this);
      if (closingCornersBeginParamSet.read(stream).IsFailure()) return hresult.e_Fail;
      ClosingCornersParameter closingCornersSetMiddle = new ClosingCornersParameter(this);
      if (closingCornersSetMiddle.read(stream).IsFailure()) return hresult.e_Fail;
      ClosingCornersParameter closingCornersEndParamSet = new ClosingCornersParameter(this);
      if (closingCornersEndParamSet.read(stream).IsFailure()) return hresult.e_Fail;
      FEVContainerGroup sequenceEdges = new FEVContainerGroup();
      if (sequenceEdges.read(stream).IsFailure()) return hresult.e_Fail;
      BendCollection bends = new BendCollection();
      if (bends.read(stream).IsFailure()) return hresult.e_Fail;
      // Include Version 1.0.6 ProfileContainer
      var prevProfileID = m__idProfile;
      ProfileContainer profiles = new ProfileContainer();
      if (profiles.read(stream).IsFailure()) return hresult.e_Fail;
      m__idProfile = profiles.ID;
      // End
      RadiusParameter radiusSet = new RadiusParameter(this);
      if (radiusSet.read(stream).IsFailure()) return hresult.e_Fail;
      SketchContainer sketchContainer = new SketchContainer();

      // Streams older than minor 1 carry no sketch container, so the current one is kept rather
      // than replaced with an empty container.
      if (minor >=1)
        { if (sketchContainer.read(stream).IsFailure()) return hresult.e_Fail; }
      else
        sketchContainer = m_sketchContainer;

      // Reset first so a stream older than minor 2, which has no variable id, leaves the radius
      // unlinked instead of keeping a stale link.
      m_idVarRadius = McObjectId.Null;
      if (minor >= 2 && !stream.GetId(ref m_idVarRadius)) return hresult.e_Fail;

      if (!stream.ReadVersionBlockEnd()) return hresult.e_Fail;
      // Geometry is flagged as changed only while a document is being read, and only if some
      // stored value differs from the one in memory. All values are read into locals first so this
      // comparison can see both, and a failed read leaves the object untouched.
      if (MD.McObjectManager.CurrentCommandMode == MD.McObjectManager.CommandMode.ReadDocument)
      {
        if (m_coefficient != coefficient ||
          m_distanceBegin != startDist ||
          m_distanceEnd != endDist ||
          m_unbended != unbended ||
          m_prologMiddle != prologMid ||
          m_constructionType != constructionType ||
          m_releaseType != releaseType ||
          m_directionBuildType != directionBuildType ||
          !m_bendReleaseParamSet.Equals(bendRelease) ||
          !m_closingCornersBeginParamSet.Equals(closingCornersBeginParamSet) ||
          !m_closingCornersMiddleParamSet.Equals(closingCornersSetMiddle) ||
          !m_closingCornersEndParamSet.Equals(closingCornersEndParamSet) ||
          !m_sequenceEdges.SetIsEquals(sequenceEdges.IDs) ||
          !m_bends.Equals(bends) ||
          !m_radiusSet.Equals(radiusSet) ||
          prevSketchID != m_sketchContainer.ID ||
          prevProfileID != m__idProfile || 
          m_sketchContainer.UpdateGeometry() ||
          !m_sketchContainer.Equals(sketchContainer))
          GeomChanged = true;
      }
        
      // The fields are assigned only after the whole block has been read and checked.
      m_coefficient = coefficient;
      m_distanceBegin = startDist;
      m_distanceEnd = endDist;
      m_unbended = unbended;
      m_prologMiddle = prologMid;
      m_constructionType = constructionType;
      m_releaseType = releaseType;
      m_directionBuildType = directionBuildType;
      m_bendReleaseParamSet = bendRelease;
      m_closingCornersBeginParamSet = closingCornersBeginParamSet;
      m_closingCornersMiddleParamSet = closingCornersSetMiddle;
      m_closingCornersEndParamSet = closingCornersEndParamSet;
      // The registered geometry containers are swapped before the fields are reassigned, so the
      // collection keeps tracking the same objects as the fields.
      ReplaceGeometryContainerInCollection(m_sequenceEdges, sequenceEdges);
      m_sequenceEdges = sequenceEdges;
      ReplaceGeometryContainerInCollection(m_sketchContainer, sketchContainer);
      m_sketchContainer = sketchContainer;
      m_bends = bends;
      m_radiusSet = radiusSet;

      return EndRead();
    }

    #endregion

    #region Rebuild

    /// <summary>
    /// Перестроение
    /// </summary>
    internal override void Rebuild()
    {
      // Without edges or a sketch there is nothing to build, so the base rebuild is skipped.
      if (m_sequenceEdges.IsEmpty || SketchID.IsNull)
        return;

      base.Rebuild();
    }

    /// <inheritdoc/>
    protected override BelneNor.MbResultType BuildSolid(BelneNor.MbSolid currentSolid, ref BelneNor.MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
    {
      QueryFevGeometryDependsOn();
      BendsData = null;
      NeedToUniteCreateSolid = false;

      // Сечение
      var sketchID = SketchID;
      if (sketchID.IsNull)
        return BelneNor.MbResultType.rt_ParameterError;
      m_sketchContainer.UpdateGeometry();

      // Список рёбер
      if (m_sequenceEdges.IsEmpty)
        return BelneNor.MbResultType.rt_ParameterError;

      // Проверка на создание сечения из 2 контуров через эскиз
      if (m_sketchContainer.ID.IsNull)
        return BelneNor.MbResultType.taKillerSilenced;

      // Edges that cannot be converted to the C3D kernel are dropped. If none remain, the build
      // stops with rt_ParameterError.
      var sequenceEdges = m_sequenceEdges.ConvertToC3d<BelneNor.MbCurveEdge>().Where(n => n != null);

      if (sequenceEdges.Count() == 0)
        return BelneNor.MbResultType.rt_ParameterError;

      // The metal thickness is taken from the first edge, and the bend radius may be derived from
      // it through the radius settings.
      double oldThickness = sequenceEdges.FirstOrDefault().GetThicknessMetal();

      m_bendRadius = m_radiusSet.CalculateRadius(oldThickness);

      var sketch = m_sketchContainer.GetSketch();
      var placement = sketch.GetPlacementC3d();

      var sketchCurves = sketch.GetCurvesWithoutProjection().Select(x => SmUtils.ConvertToC3D(x)).Where(o => o != null).ToList();
      // The contour is always built from the first edge only. CreateContour can return null, and
      // the build then stops with rt_ParameterError.
      var contour = CreateContour(sequenceEdges.First(), sketchCurves, placement);
      if (contour == null)
        return BelneNor.MbResultType.rt_ParameterError;
      // The segment count is kept for GetRefKeyAlgorithm, which runs after the build and needs the
      // same count.
      m_contourSegments = (int)contour.segmentsCount;
      var options = CreateBuildOptions(placement, contour, sequenceEdges.FirstOrDefault());
      // The bend names are kept in BendsData so CreateBends can look up the faces by the same
      // names after the solid is built.
      var bendsData = new SmJointBendBendsData
      {
        m_bendNames = FillBends(contour)
      };
      BendsData = bendsData;

      return BelneNor.ActionSheet.SheetSolidJointBend(
        currentSolid,
        BelneNor.MbeCopyMode.kNotCreate,
        placement,
        contour,
        new BelneNor.MbCurveEdge_RPArray(sequenceEdges.ToList()),
        m_unbended,
        options,
        new BelneNor.MbSNameMaker(),
        bendsData.m_bendNames,
        ref createdSolid);
    }

    int m_contourSegments;

    /// <summary>
    /// The kernel's joint bend parameters: the bend (coefficient and radius; each segment's angle comes with
    /// the bend names), the release slot and the corner closings at the begin, the middle and the end.
    /// </summary>
    private BelneNor.MbJointBendValues CreateBuildOptions(BelneNor.MbPlacement3D placement, BelneNor.MbContour contour, BelneNor.MbCurveEdge edge)
    {
      var options = new BelneNor.MbJointBendValues();
      options.Init(m_coefficient, m_bendRadius, 0, 0);
      options.slot = m_bendReleaseParamSet.Allow ? m_bendReleaseParamSet.GetMbSlotValues() : new BelneNor.MbSlotValues();
      options.miterBegin = m_closingCornersBeginParamSet.GetMbMiterValues(m_coefficient);
      options.miterMiddle = m_closingCornersMiddleParamSet.GetMbMiterValues(m_coefficient);
      options.miterEnd = m_closingCornersEndParamSet.GetMbMiterValues(m_coefficient);
      options.prolongMiddle = m_prologMiddle;
      return options;
    }

    /// <summary>
    /// Chains the sketch curves into one contour, starting from a curve that touches an end of the
    /// base edge or of its paired edge. Each next curve must touch the end point of the last curve
    /// picked. It returns null if the inputs are empty, if there is no paired edge, or if some
    /// curve cannot be reached, so every sketch curve has to belong to a single chain.
    /// </summary>
    BelneNor.MbContour CreateContour(BelneNor.MbCurveEdge baseEdge, List<BelneNor.MbCurve3D> sketchCurves, BelneNor.MbPlacement3D placement3D)
    {
      if (baseEdge == null || sketchCurves == null || sketchCurves.Count == 0)
        return null;

      // The paired edge adds its ends as possible start points, since the sketch may begin on
      // either side of the sheet.
      var pairEdge = baseEdge.GetPairEdge();
      if (pairEdge == null)
        return null;

      List<BelneNor.MbCartPoint3D> prevContourPoints = new List<BelneNor.MbCartPoint3D>
      {
        baseEdge.begVertex.cartPoint,
        baseEdge.endVertex.cartPoint,
        pairEdge.begVertex.cartPoint,
        pairEdge.endVertex.cartPoint
      };

      List<BelneNor.MbCurve> contourCurves = new List<BelneNor.MbCurve>();

      BelneNor.MbCartPoint3D lastPoint = null;

      while (sketchCurves.Count > 0)
      {
        bool findNext = false;
        foreach (var curve in sketchCurves)
        {
          var points = curve.GetLimitingPoints().ToList();
          // The points are compared with ==, so a curve joins the chain only when its end
          // coincides exactly as that operator defines it.
          var hasPoint1 = prevContourPoints.Exists(o => o == points[0]);
          var hasPoint2 = prevContourPoints.Exists(o => o == points[1]);

          if (hasPoint1 || hasPoint2)
          {
            findNext = true;

            var projCurve = curve.GetProjection(placement3D);

            if (hasPoint1)
            {
              lastPoint = points[1];
              //P2-------P1
              contourCurves.Add(projCurve);
            }
            else
            {
              lastPoint = points[0];
              //P1-------P2
              BelneNor.MbCartPoint P1 = new BelneNor.MbCartPoint();
              projCurve.GetStartPoint(P1);

              BelneNor.MbCartPoint P2 = new BelneNor.MbCartPoint();
              projCurve.GetEndPoint(P2);

              projCurve = new BelneNor.MbLine(P2, P1);
              contourCurves.Add(projCurve);
            }

            // The list is modified only right before the break, so the foreach does not continue
            // over a changed collection.
            sketchCurves.Remove(curve);
            prevContourPoints.Clear();
            prevContourPoints.Add(lastPoint);
            break;
          }
        }
        // If no remaining curve touches the current point, the chain is broken and no contour is
        // built.
        if (lastPoint == null || !findNext)
          return null;
      }
      if (contourCurves.Count == 0)
        return null;
      return new BelneNor.MbContour(contourCurves, true);

    }

    /// <inheritdoc/>
    internal override IRunnableAlgorithm GetRefKeyAlgorithm(BelneNor.MbSolid parentSolid, BelneNor.MbSolid createdSolid, SmC3dBendsData BendsData)
    {
      // Only the edges that convert to C3D are passed on, the same filtering used in BuildSolid.
      var data = new List<BelneNor.MbCurveEdge>(m_sequenceEdges.ConvertToC3d<BelneNor.MbCurveEdge>().Where(n => n != null));
      return new JointBendRKAlgorithm(createdSolid, data, m_contourSegments);
    }

    /// <inheritdoc/>
    protected override void CreateBends(BelneNor.MbSolid oldSolid, BelneNor.MbSolid newSolid, SmC3dBendsData _BendsData)
    {
      var bendsData = _BendsData as SmJointBendBendsData;
      m_bends.Clear();
      // The cast result is not checked for null, so this expects the SmJointBendBendsData produced
      // by BuildSolid.
      for (uint i = 0; i < bendsData.m_bendNames.Size; i++)
      {
        var bend = bendsData.m_bendNames[i];

        for (uint j = 0; j < bend.Size; j++)
        {
          var name = bend[j];
          var face1 = newSolid.FindFaceByName(name.innerFaceName);
          var face2 = newSolid.FindFaceByName(name.outerFaceName);
          // A bend whose inner or outer face is not found on the new solid is skipped, so m_bends
          // can hold fewer bends than were requested.
          if (face1 != null && face2 != null)
          {
            var newBend = new SheetMetalBend(ID)
            {
              Angle = name.angle,
              Coefficient = name.k,
              ConeAngle = name.coneAngle,
              Radius = name.radius,
              InnerFaces = new BelneNor.MbFace_RPArray() { face1 },
              OuterFace = new BelneNor.MbFace_RPArray() { face2 },
            };
            m_bends.Add(newBend);
          }
        }
      }
    }
	
    /// <summary>
    /// Заполнение данных для проверки столкновений.
    /// </summary>
    BelneNor.MbSMBendNames_RPArraysRPArray FillBends(BelneNor.MbContour contour)
    {
      // One array of bend names is built per sequence edge, and each array holds one entry per
      // contour segment. For example, 2 edges and a 3 segment contour give 2 arrays of 3 entries.
      BelneNor.MbSMBendNames_RPArraysRPArray arraysRPArray = new BelneNor.MbSMBendNames_RPArraysRPArray(contour.segmentsCount);

      for (int i = 0; i < m_sequenceEdges.IDs.Count(); i++)
      {
        var bendNames = new BelneNor.MbSMBendNames_RPArray();
        for (uint j = 0; j < contour.segmentsCount; j++)
        {
          // The first segment has no preceding segment, so both face ids keep uint.MaxValue. For j
          // > 0 the inner id is j - 1 and the outer id is j, so with j = 2 they are 1 and 2.
          uint innerId = uint.MaxValue;
          uint outernerId = uint.MaxValue;
          if (j > 0)
          {
            innerId = j - 1;
            outernerId = j;
          }

          double angle = CalculateBendAngle(j, contour);

          var bendData = new BelneNor.MbSMBendNames(m_coefficient, m_bendRadius, angle, innerId, outernerId);
          bendNames.Add(bendData);
        }
        arraysRPArray.Add(bendNames);
      }
      return arraysRPArray;
    }

    /// <summary>
    /// Вычислить угол для сгиба.
    /// </summary>
    /// <param name="bendNumber">Номер сгиба</param>
    /// <param name="contour">Контур</param>
    /// <returns></returns>
    double CalculateBendAngle(uint bendNumber, BelneNor.MbContour contour)
    {
      double bendAngle = 0.0;
      // Bend 0 takes m_connectionAngle. Any other bend takes the angle between its segment and the
      // previous one, but only when both are line segments; otherwise the angle stays 0.
      if (bendNumber == 0)
      {
        bendAngle = m_connectionAngle;
      }
      else if (bendNumber < contour.segmentsCount)
      {
        var curve1 = contour.GetSegment(bendNumber - 1);
        var curve2 = contour.GetSegment(bendNumber);
        if (curve1.IsA() == BelneNor.MbePlaneType.LineSegment && curve2.IsA() == BelneNor.MbePlaneType.LineSegment)
        {
          var vect1 = new BelneNor.MbLineSegment(curve1.MPtr).Derive();
          var vect2 = new BelneNor.MbLineSegment(curve2.MPtr).Derive();
          bendAngle = BelneNor.MbVectorFunctions.Angle2Vectors(vect1, vect2);
        }
      }
      return bendAngle;
    }
	
		double m_bendRadius;
    double m_connectionAngle;

    #endregion

    #region Overlaying methods

    /// <summary>
    /// Reads the major 2 layout straight into the fields, with no change detection. The profile
    /// container is read only to keep the stream position and is then discarded.
    /// </summary>
    hresult ReadMajor2(McStream stream)
    {
      if (OldRead(stream).IsFailure()) return hresult.e_Fail;
      if (!stream.GetDouble(out m_coefficient)) return hresult.e_Fail;
      if (!stream.GetDouble(out m_distanceBegin)) return hresult.e_Fail;
      if (!stream.GetDouble(out m_distanceEnd)) return hresult.e_Fail;
      if (!stream.GetBool(out m_unbended)) return hresult.e_Fail;
      if (!stream.GetBool(out m_prologMiddle)) return hresult.e_Fail;
      if (!stream.GetEnumerable(out m_constructionType)) return hresult.e_Fail;
      if (!stream.GetEnumerable(out m_releaseType)) return hresult.e_Fail;
      if (!stream.GetEnumerable(out m_directionBuildType)) return hresult.e_Fail;
      if (m_bendReleaseParamSet.read(stream).IsFailure()) return hresult.e_Fail;
      if (m_closingCornersBeginParamSet.read(stream).IsFailure()) return hresult.e_Fail;
      if (m_closingCornersMiddleParamSet.read(stream).IsFailure()) return hresult.e_Fail;
      if (m_closingCornersEndParamSet.read(stream).IsFailure()) return hresult.e_Fail;
      if (m_sequenceEdges.read(stream).IsFailure()) return hresult.e_Fail;
      if (m_bends.read(stream).IsFailure()) return hresult.e_Fail;
      // Include Version 1.0.6 ProfileContainer
      ProfileContainer profiles = new ProfileContainer();
      if (profiles.read(stream).IsFailure()) return hresult.e_Fail;
      // End
      if (m_radiusSet.read(stream).IsFailure()) return hresult.e_Fail;
      if (!stream.ReadVersionBlockEnd()) return hresult.e_Fail;
      return EndRead();
    }

    public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
    {
      var res = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

      // The radius variable is added as a dependency only when the base says variables count, and
      // only when a variable is linked.
      if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
        if (!m_idVarRadius.IsNull)
          res.Add(m_idVarRadius);

      return res;
    }

    public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
    {
      // The list is rebuilt from scratch, so the linked radius variable is the only source of
      // reactor events this method reports.
      idsFrom.Clear();

      // Variables
      if (!m_idVarRadius.IsNull)
        idsFrom.Add(m_idVarRadius);
      return false;
    }

    public override void OnReactor(MD.McDbObject ObjFrom, ReactorType EventType)
    {
      base.OnReactor(ObjFrom, EventType);

      // Документные переменные всегда типа 2d, если это 3d тело требуется их привести к 2d.
      var variableManager = ID.IdHostDoc.GetObjectOfType<MD.McDocument>()?.GetDocumentVariablesManager();
      if (variableManager == null)
        return;
      {
        var length = m_radiusSet.Length;
        // The radius length is updated only when the helper reports that the event concerns
        // m_idVarRadius. The value is bounded by 0 and MaxLength.
        if (ProcessReactorForVariable(variableManager, EventType, ObjFrom.ID, m_idVarRadius, ref length, 0.0, MaxLength))
          m_radiusSet.Length = length;
      }
    }

    protected override void UpdateVariables()
    {
      var variableManager = ID.IdHostDoc.GetObjectOfType<MD.McDocument>()?.GetDocumentVariablesManager();
      if (variableManager == null)
        return;

      // Creates or updates the linked variable through ref, so m_idVarRadius may be replaced here.
      // The allowed range is MinRadius to MaxLength.
      variableManager.OnUpdateVariable(ID, ref m_idVarRadius, m_radiusSet.Length, MinRadius, MaxLength, MD.DocumentVariables.VariableValueType.Length, Strings.param_Radius);
    }

    #endregion

    #region ISmJointBend

    /// <summary>
    /// Получить свойство обрабатывать замыкание углов сгибов в начальной вершине
    /// </summary>
    public bool GetProcessStartingCornersClosure() => m_closingCornersBeginParamSet.Allow;

    /// <summary>
    /// Задать свойство обрабатывать замыкание углов сгибов в начальной вершине
    /// </summary>
    public void SetProcessStartingCornersClosure(bool value) { m_closingCornersBeginParamSet.Allow = value; }

    /// <summary>
    /// Получить размер угла закрытия сгиба в начальной вершине
    /// </summary>
    public double GetStartingCornersClosureAngle() => m_closingCornersBeginParamSet.Angle;

    /// <summary>
    /// Задать размер угла закрытия сгиба в начальной вершине
    /// </summary>
    public void SetStartingCornersClosureAngle(double value) { m_closingCornersBeginParamSet.Angle = value; }

    /// <summary>
    /// Задать тип замыкания в начальной вершине
    /// </summary>
    public void SetStartingCornersClosureCornerType(SheetSolidCloseCornerType enumElement) { m_closingCornersBeginParamSet.CloseCornerWay = enumElement; }

    /// <summary>
    /// Получить тип замыкания в начальной вершине
    /// </summary>
    public SheetSolidCloseCornerType GetStartingCornersClosureCornerType() => m_closingCornersBeginParamSet.CloseCornerWay;

    /// <summary>
    /// Задать тип построения стенки для замыкания сгибов в начальной вершине
    /// </summary>
    public void SetStartingCornersClosureBendsType(SheetSolidCloseBendsType enumElement) { m_closingCornersBeginParamSet.CloseBendsWay = enumElement; }

    /// <summary>
    /// Получить тип построения стенки для замыкания сгибов в начальной вершине
    /// </summary>
    public SheetSolidCloseBendsType GetStartingCornersClosureBendsType() => m_closingCornersBeginParamSet.CloseBendsWay;

    /// <summary>
    /// Получить размер зазора между стенкой и сгибом
    /// </summary>
    public double GetStartingCornersClosureGap() => m_closingCornersBeginParamSet.Gap;

    /// <summary>
    /// Задать размер зазора между стенкой и сгибом
    /// </summary>
    public void SetStartingCornersClosureGap(double value) { m_closingCornersBeginParamSet.Gap = value; }

    /// <summary>
    /// Получить свойство обрабатывать замыкание углов сгибов в средних вершинах
    /// </summary>
    public bool GetProcessMiddleCornersClosure() => m_closingCornersMiddleParamSet.Allow;

    /// <summary>
    /// Задать свойство обрабатывать замыкание углов сгибов в средних вершинах
    /// </summary>
    public void SetProcessMiddleCornersClosure(bool value) { m_closingCornersMiddleParamSet.Allow = value; }

    /// <summary>
    /// Задать тип замыкания в средних вершинах
    /// </summary>
    public void SetMiddleCornersClosureCornerType(SheetSolidCloseCornerType enumElement) { m_closingCornersMiddleParamSet.CloseCornerWay = enumElement; }

    /// <summary>
    /// Получить тип замыкания в средних вершинах
    /// </summary>
    public SheetSolidCloseCornerType GetMiddleCornersClosureCornerType() => m_closingCornersMiddleParamSet.CloseCornerWay;

    /// <summary>
    /// Задать тип построения стенки для замыкания сгибов в средних вершинах
    /// </summary>
    public void SetMiddleCornersClosureBendsType(SheetSolidCloseBendsType enumElement) { m_closingCornersMiddleParamSet.CloseBendsWay = enumElement; }

    /// <summary>
    /// Получить тип построения стенки для замыкания сгибов в средних вершинах
    /// </summary>
    public SheetSolidCloseBendsType GetMiddleCornersClosureBendsType() => m_closingCornersMiddleParamSet.CloseBendsWay;

    /// <summary>
    /// Получить размер зазора между стенкой и сгибом
    /// </summary>
    public double GetMiddleCornersClosureGap() => m_closingCornersMiddleParamSet.Gap;

    /// <summary>
    /// Задать размер зазора между стенкой и сгибом
    /// </summary>
    public void SetMiddleCornersClosureGap(double value) { m_closingCornersMiddleParamSet.Gap = value; }

    /// <summary>
    /// Получить свойство обрабатывать замыкание углов сгибов в конечной вершине
    /// </summary>
    public bool GetProcessEndingCornersClosure() => m_closingCornersEndParamSet.Allow;

    /// <summary>
    /// Задать свойство обрабатывать замыкание углов сгибов в конечной вершине
    /// </summary>
    public void SetProcessEndingCornersClosure(bool value) { m_closingCornersEndParamSet.Allow = value; }

    /// <summary>
    /// Получить размер угла закрытия сгиба в конечной вершине
    /// </summary>
    public double GetEndingCornersClosureAngle() => m_closingCornersEndParamSet.Angle;

    /// <summary>
    /// Задать размер угла закрытия сгиба в конечной вершине
    /// </summary>
    public void SetEndingCornersClosureAngle(double value) { m_closingCornersEndParamSet.Angle = value; }

    /// <summary>
    /// Задать тип замыкания в конечной вершине
    /// </summary>
    public void SetEndingCornersClosureCornerType(SheetSolidCloseCornerType enumElement) { m_closingCornersEndParamSet.CloseCornerWay = enumElement; }

    /// <summary>
    /// Получить тип замыкания в конечной вершине
    /// </summary>
    public SheetSolidCloseCornerType GetEndingCornersClosureCornerType() => m_closingCornersEndParamSet.CloseCornerWay;

    /// <summary>
    /// Задать тип построения стенки для замыкания сгибов в конечной вершине
    /// </summary>
    public void SetEndingCornersClosureBendsType(SheetSolidCloseBendsType enumElement) { m_closingCornersEndParamSet.CloseBendsWay = enumElement; }

    /// <summary>
    /// Получить тип построения стенки для замыкания сгибов в конечной вершине
    /// </summary>
    public SheetSolidCloseBendsType GetEndingCornersClosureBendsType() => m_closingCornersEndParamSet.CloseBendsWay;

    /// <summary>
    /// Получить размер зазора между стенкой и сгибом
    /// </summary>
    public double GetEndingCornersClosureGap() => m_closingCornersEndParamSet.Gap;

    /// <summary>
    /// Задать размер зазора между стенкой и сгибом
    /// </summary>
    public void SetEndingCornersClosureGap(double value) { m_closingCornersEndParamSet.Gap = value; }

    /// <summary>
    /// Задать тип задания параметров радиуса сгиба
    /// </summary>
    public void SetRadiusType(SheetSolidRadiusType radiusType) { m_radiusSet.RadiusType = radiusType; }

    /// <summary>
    /// Получить тип задания параметров радиуса сгиба
    /// </summary>
    public SheetSolidRadiusType GetRadiusType() => m_radiusSet.RadiusType;

    /// <summary>
    /// Радиус для документных переменных
    /// Утновки Тип координат - Листовое тело Радиус сгиба Тип координат - значение
    /// </summary>
    public McObjectId RadiusVarID => m_idVarRadius;

    /// <summary>
    /// Получить свойство Освобождение по краю сечения
    /// </summary>
    public bool GetBendRelease() => m_bendReleaseParamSet.Allow;

    /// <summary>
    /// Задать свойство Освобождение по краю сечения
    /// </summary>
    public void SetBendRelease(bool value) { m_bendReleaseParamSet.Allow = value; }

    /// <summary>
    /// Получить свойство освобождать рельефом сгиба
    /// </summary>
    public bool GetRoundedFoldRelease() => m_bendReleaseParamSet.RoundedFoldRelease;

    /// <summary>
    /// Задать свойство освобождать рельефом сгиба
    /// </summary>
    public void SetRoundedFoldRelease(bool value) { m_bendReleaseParamSet.RoundedFoldRelease = value; }

    /// <summary>
    /// Получить свойство учитывать ширину сгиба в освобождении
    /// </summary>
    public bool GetIncludeBendWidth() => m_bendReleaseParamSet.IncludeWidth;

    /// <summary>
    /// Задать свойство учитывать ширину сгиба в освобождении
    /// </summary>
    public void SetIncludeBendWidth(bool value) { m_bendReleaseParamSet.IncludeBendWidth = value; }

    /// <summary>
    /// Получить ширину паза
    /// </summary>
    public double GetWidthSlot() => m_bendReleaseParamSet.WidthSlot;

    /// <summary>
    /// Задать ширину паза
    /// </summary>
    public void SetWidthSlot(double value) { m_bendReleaseParamSet.WidthSlot = value; }

    /// <summary>
    /// Получить глубину паза
    /// </summary>
    public double GetDepthSlot() => m_bendReleaseParamSet.DepthSlot;

    /// <summary>
    /// Задать глубину паза
    /// </summary>
    public void SetDepthSlot(double value) { m_bendReleaseParamSet.DepthSlot = value; }

    #endregion
  }
}
