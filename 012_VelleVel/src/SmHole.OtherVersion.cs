/*
 * Defines a sheet-metal hole feature that sweeps a closed sketch profile into a sheet solid and
 * either removes it from the host part or joins it, depending on IsCutting. Assigning ProfileID
 * resets the direction flags for a new profile and attaches the feature under the profile's host
 * solid through PlaceObject. BuildSolid asks CreateBuildOptions for a signed depth and possibly a
 * shifted placement, then builds the solid and runs the reference-key algorithm on it. When the
 * sketch is not on a face, CreateBuildOptions measures the depth against parallel sheet faces of
 * the current solid. write and read share one field order, and the thickness may be bound to a
 * document variable that UpdateVariables and OnReactor keep in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using Pelvira;
using Pelvira.Constants;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using Pelvira.Symbols;
using BelneNor;

namespace VelleVel;
using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace

[CustomEntity("15DF541D-C38B-44A9-8781-6E0879AEF503", "SmHole",
  "VelleVel.Resources.Strings.resources/SmHole")]
public class SmHole : SmSheetMetalFeature, ISmHole
{
  /// <summary>
  /// When set, the user-given depth is negated so the sheet grows to the other side of the profile
  /// plane; in the face search it also selects which translation goes into m_matrix.
  /// </summary>
  private bool m_IsOppositeDirection;
  private ProfileContainer m_profileContainer;
  /// <summary>
  /// Id of the document variable bound to the thickness, or null when there is none; it is written
  /// to the stream, reported as a dependency and used as the reactor source.
  /// </summary>
  public McObjectId m_idVarThickness;
  /// <summary>
  /// Translation recomputed by CreateBuildOptions on every call; it is reset to a new matrix before
  /// any branch sets it.
  /// </summary>
  private Matrix3d m_matrix;

  public SmHole()
    : this(CreateObjectFlags.Undefined)
  {
  }

  /// <summary>
  /// Defaults for a new feature: depth 5, material removed, and depth taken from the material under
  /// the sketch where that is possible.
  /// </summary>
  private double m_thickness = 5.0;
  private bool m_cutting = true;
  private bool m_inThickness = true;
  private bool m_isAvailabelInThickness = true;

  /// <summary>
  /// OnCreate runs here, so m_profileContainer exists before any property setter or stream read
  /// touches it.
  /// </summary>
  public SmHole(CreateObjectFlags flags)
    : base(5)
  {
    OnCreate(flags);
  }

  public static Guid TypeID => McCustom3dFeature.GetTypeID(typeof(SmHole));

  public override string _SystemName => "SmHole";

  public double Thickness
  {
    get => m_thickness;
    set => this.ChangeValue(ref m_thickness, value);
  }

  public bool IsCutting
  {
    get => m_cutting;
    set => this.ChangeValue(ref m_cutting, value);
  }

  public bool InThickness
  {
    get => m_inThickness;
    set
    {
      // The extra "Value" notification is raised only when ChangeValue returns true, so assigning
      // the current value stays silent.
      if (this.ChangeValue(ref m_inThickness, value)) NotifyPropertyChanged("Value");
    }
  }

  public bool IsOppositeDirection
  {
    get => m_IsOppositeDirection;
    set
    {
      if (this.ChangeValue(ref m_IsOppositeDirection, value)) NotifyPropertyChanged("Value");
    }
  }

  public bool IsAvailableInThickness
  {
    get => m_isAvailabelInThickness;
    set
    {
      if (this.ChangeValue(ref m_isAvailabelInThickness, value)) NotifyPropertyChanged("Value");
    }
  }

  public override string GetClassName()
  {
    return Resources.Strings.SmHole;
  }

  public override PartFeatureOperation PartOperation
  {
    get
    {
      // A cutting hole removes the swept solid from the part; a non-cutting one is joined to it.
      if (!m_cutting) return PartFeatureOperation.Join;
      return PartFeatureOperation.Remove;
    }
  }

  public McObjectId ProfileID
  {
    get => m_profileContainer.ID;
    set
    {
      // A null id is ignored, and the current profile and flags stay as they were.
      if (value.IsNull || value.IsNull) return;
      var profile = value.GetObjectOfType<SketchProfile>();
      // Through-thickness depth is offered only when the profile's sketch lies on a planar entity;
      // a profile that cannot be resolved disables it.
      if (profile != null)
        IsAvailableInThickness = !profile.ParentSketch.PlanarEntityID.IsNull;
      else
        IsAvailableInThickness = false;
      // The direction defaults are reset only when the profile actually changes, so assigning the
      // same id keeps the user's choices. With a planar entity the result is in-thickness with
      // normal direction; without one it is reversed direction with the depth taken from
      // Thickness.
      if (m_profileContainer.ID != value)
      {
        IsOppositeDirection = !IsAvailableInThickness;
        InThickness = IsAvailableInThickness;
      }

      // The container must hold the new id before PlaceObject runs, because PlaceObject reads the
      // profile back from it.
      m_profileContainer.SetProfileID(value, this);
      this.PlaceObject();
    }
  }

  /// <summary>
  /// Puts the feature under the profile's host solid and adds it to the document, at most once. A
  /// missing profile, an entity that already has a document id, or a profile without a host solid
  /// returns False and changes nothing.
  /// </summary>
  public override hresult PlaceObject()
  {
    var profile = m_profileContainer.GetProfile();
    if (profile == null) return hresult.False;
    if (!DbEntity.DocumentID.IsNull || profile.HostSolidID.IsNull) return hresult.False;
    DbEntity.ParentId = profile.HostSolidID;
    if (!McObjectManager.Add2Document(DbEntity)) return hresult.Incorrect;
    return hresult.s_Ok;
  }

  public override hresult write(McStream stream)
  {
    // Version 3.4 layout, which read expects in exactly this order: base data, thickness, cutting,
    // in-thickness, profile container, direction, availability, thickness variable id.
    if (!stream.PutVersion(3, 4))
      return hresult.Incorrect;
    if (base.write(stream).IsFailure()) return hresult.Incorrect;
    if (!stream.PutDouble(m_thickness))
      return hresult.Incorrect;
    if (!stream.PutBool(m_cutting))
      return hresult.Incorrect;
    if (!stream.PutBool(m_inThickness))
      return hresult.Incorrect;
    if (m_profileContainer.write(stream).IsFailure()) return hresult.Incorrect;
    if (!stream.PutBool(m_IsOppositeDirection))
      return hresult.Incorrect;
    if (!stream.PutBool(m_isAvailabelInThickness))
      return hresult.Incorrect;
    stream.PutId(m_idVarThickness);
    if (!stream.WriteVersionBlockEnd())
      return hresult.Incorrect;
    return hresult.s_Ok;
  }

  public override hresult read(McStream stream)
  {
    if (!stream.GetVersion(out var majVer, out var minVer)) return hresult.OutsideClass;
    // The previous flag values are saved for the change check below, and the fields are reset to
    // their defaults. Streams that lack the flags (major 2, or minor 0) therefore load with normal
    // direction and through-thickness available.
    var oppositeDir = m_IsOppositeDirection;
    var availableInthickness = m_isAvailabelInThickness;
    m_IsOppositeDirection = false;
    m_isAvailabelInThickness = true;
    switch (majVer)
    {
      // Major 2 streams carry no direction flags and no variable id, so the reset values stay, and
      // GeomChanged is not touched on this path.
      case 2:
      {
        var res = ReadMajor2(stream);
        if (res.IsFailure()) return res;
        break;
      }
      case 3:
      {
        if (base.read(stream).IsFailure()) return hresult.Incorrect;

        // The scalars are read into locals first so they can be compared with the current fields
        // before they are assigned.
        var thickness = 5.0;
        var cutting = true;
        var inThickness = true;
        if (!stream.GetDouble(out thickness))
          return hresult.Incorrect;

        if (!stream.GetBool(out cutting))
          return hresult.Incorrect;
        if (!stream.GetBool(out inThickness))
          return hresult.Incorrect;

        var oldProfileId = m_profileContainer.ID;
        if (m_profileContainer.read(stream).IsFailure()) return hresult.Incorrect;

        if (minVer >= 1)
        {
          if (!stream.GetBool(out m_IsOppositeDirection)) return hresult.Incorrect;
          if (!stream.GetBool(out m_isAvailabelInThickness)) return hresult.Incorrect;
        }

        // Minor 2 streams store one more id; it is read only to keep the stream position aligned
        // and is then dropped.
        if (minVer == 2)
        {
          var idSymmeryProfile = new McObjectId();
          if (!stream.GetId(ref idSymmeryProfile)) return hresult.Incorrect;
        }

        // The variable id exists only from minor 4 on; older streams leave m_idVarThickness as it
        // was.
        if (minVer >= 4)
          if (!stream.GetId(ref m_idVarThickness))
            return hresult.Incorrect;

        if (!stream.ReadVersionBlockEnd())
          return hresult.Incorrect;
        // In normal command mode, any difference in the read values, a different profile id, or a
        // geometry update reported by the container marks the geometry as changed. Because ||
        // short-circuits, UpdateGeometry runs only when every earlier comparison is equal.
        if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.Normal)
          if (m_thickness != thickness || m_cutting != cutting ||
              m_inThickness != inThickness
              || oldProfileId != m_profileContainer.ID || m_profileContainer.UpdateGeometry() ||
              m_IsOppositeDirection != oppositeDir || m_isAvailabelInThickness != availableInthickness)
            GeomChanged = true;
        m_thickness = thickness;
        m_cutting = cutting;
        m_inThickness = inThickness;
        break;
      }
      default:
        // Unknown major versions stop the read before EndRead.
        return hresult.OutsideClass;
    }

    return EndRead();
  }

  /// <summary>
  /// With no profile selected, it records a no-profile status and returns Failed. Otherwise the
  /// depth and placement from CreateBuildOptions feed CreateSheetSolid, together with one name
  /// maker and an empty bend list.
  /// </summary>
  protected override MbResultType BuildSolid(MbSolid? currentSolid, out MbSolid? createdSolid,
    out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
  {
    QueryFevGeometryDependsOn();
    BendsData = null;
    createdSolid = null;
    NeedToUniteCreateSolid = false;
    if (m_profileContainer.ID.IsNull)
    {
      accErrorStatus(MbResultType.ItemUnused, Resources.Strings.SmBuildResult_NoProfile);
      return MbResultType.Failed;
    }

    m_profileContainer.UpdateGeometry();
    var profile = m_profileContainer.GetProfile();
    var prevPlacement = profile.GetPlacementC3d();
    var ccontour = profile.GetCloseContoursC3D();

    // prevPlacement may come back shifted, and thickness comes back signed. A null result means
    // the face search found no bounding faces, so the build stops with a status.
    var options = CreateBuildOptions(currentSolid, ref prevPlacement, out var thickness);
    var res = MbResultType.Failed;
    if (options == null)
    {
      accErrorStatus(res, "");
      return res;
    }

    // Only the depth from CreateBuildOptions is kept; the option set is rebuilt with fixed bend
    // values and sides from 0 to thickness.
    options = new MbSheetMetalValues
    {
      k = SmSheetMetalKoefParameter.KoefParameter, //особенность алгоритма
      radius = 3, //особенность алгоритма
      thickness = thickness,
      side1 = new MbSweptSide(0.0),
      side2 = new MbSweptSide(thickness)
    };

    var lBendDeclarations = new List<MbSMBendNames>();
    var names = new MbSNameMaker_RPArray();
    names.Add(new MbSNameMaker(1,
      MbSNameMaker.ESides.SideNone, 0));

    res = ActionSheet.CreateSheetSolid(prevPlacement, ccontour, true, options, names,
      new MbSMBendNames_RPArray(lBendDeclarations), out createdSolid);
    // Reference keys are assigned only to a solid that was created successfully.
    if (res == MbResultType.rt_Success)
    {
      using var refKeyAlgorythm = new CreateSheetSolidRKAlgorithm(createdSolid,
        m_profileContainer, 0.0, out var completed);
      refKeyAlgorythm.Run();
    }

    accErrorStatus(res, "");
    return res;
  }

  internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid,
    SmC3dBendsData _BendsData)
  {
    // Returns no reference-key algorithm, because BuildSolid runs its own after creating the
    // solid.
    return null;
  }

  /// <summary>
  /// Returns the sweep sides and the signed depth, and may move the placement. For example,
  /// Thickness 5 with IsOppositeDirection gives -5, unless a later in-thickness branch replaces it.
  /// </summary>
  private MbSheetMetalValues CreateBuildOptions(MbSolid? currentSolid, ref MbPlacement3D placement,
    out double thickness)
  {
    var options = new MbSheetMetalValues();
    thickness = m_IsOppositeDirection ? -m_thickness : m_thickness;
    m_matrix = new Matrix3d();
    var profile = m_profileContainer.GetProfile();
    // Without a profile, the default options come back together with the signed depth computed
    // above.
    if (profile == null) return options;
    var entityId = profile.ParentSketch.PlanarEntityID;
    var face = entityId.ConvertToC3D<MbFace>();
    // The sketch is not on a face, so the code searches the current solid for sheet faces that are
    // parallel to the profile plane and overlap the profile.
    if (face == null)
    {
      var contours =
        profile.GetContours(false);

      // No contours yields the default options; otherwise only the outer loop of the first contour
      // takes part in the search.
      if (contours == null || contours.Count == 0) return options;
      var externalLoop = contours.First().External;

      var facesInCurrentSolid = new List<MbFace>();
      currentSolid.GetFaces(facesInCurrentSolid);
      facesInCurrentSolid = facesInCurrentSolid
        .FindAll(o => o.IsSheetFace())
        .FindAll(o => o.GetEntityGeometry().Plane != null);
      var facesOnTheSameLevel = new List<Tuple<MbFace, double>>();
      var facesBehind = new List<Tuple<MbFace, double>>();

      foreach (var f in facesInCurrentSolid)
      {
        var plane = f.GetEntityGeometry().Plane;
        if (plane == null || !plane.IsParallelTo(profile.Plane)) continue;
        // в расчет должны входить только пересечения примитивов по нормали к плоскости на которой лежит профиль
        // спроецируем замкнутый контур на поверхность профиля
        var faceLoopExternal = f.GetId().GetFaceLoops().External;
        // The face's outer loop is projected onto the profile plane along its normal, so the
        // overlap can be tested within that plane.
        var projCurve =
          faceLoopExternal.Project(profile.Plane, profile.Plane.Normal, Service.Tol3d) as Polyline3d;
        List<Point3d>? intersectionPoints = null;
        // A face counts when its projected loop crosses the contour or contains the contour's end
        // point.
        if (projCurve.IntersectWith(externalLoop, out intersectionPoints)
            || projCurve.IsIn(externalLoop.EndPoint))
        {
          // необходимо получить кратчайшее расстояние от поверхности профиля  и той на которой лежит поверхность под 
          var endPoint = externalLoop.EndPoint.Project(plane, plane.Normal);

          // расстояние от конечной точки до противоположной стороны
          var distance = endPoint.DistanceTo(externalLoop.EndPoint);
          var fm = new Tuple<MbFace, double>(f, distance);
          var lowpoint = new Point3d(externalLoop.EndPoint.X, externalLoop.EndPoint.Y,
            externalLoop.EndPoint.Z);
          // The end point is moved along the face normal by its distance to the face. It lands on
          // the face plane only when the face lies on the side the normal points to, so faces on
          // the other side fail the test below. A point already on the plane has distance 0 and
          // always passes.
          if (distance > 0)
          {
            var mt = Matrix3d.MakeTranslation(plane.Normal * distance);
            mt.ToC3d();
            lowpoint = lowpoint.TransformBy(mt);
          }

          if (!Util.FEQ(0, plane.DistanceTo(lowpoint), Service.dTol3d)) continue;
          // A face whose normal equals the profile normal is counted as same-level; any other
          // passing face is counted as behind.
          if (profile.Plane.Normal == plane.Normal)
            facesOnTheSameLevel.Add(fm);
          else
            facesBehind.Add(fm);
        }
      }

      // No options are returned when no face was found on either side.
      if (facesBehind.Count == 0 || facesOnTheSameLevel.Count == 0) return null;
      // Example: same-level distances 2 and 4 with behind distances 3 and 6 give minDistance2 = 2,
      // distToFaceBehind = 3, and the same-level face at distance 2.
      var distToFaceBehind =
        facesBehind.Min(o => o.Item2); //минимальное растояние до поверхности которая с противоположной стороны
      var minDistance2 = facesOnTheSameLevel.Min(o => o.Item2);

      // If several same-level faces share the minimum distance, the first one in the list is
      // taken.
      face = facesOnTheSameLevel.Find(o => o.Item2 == minDistance2)?.Item1;
      // если в толщину то двигаем линию
      if (InThickness)
      {
        // In-thickness: the placement moves by minDistance2 along the face normal, and the depth
        // spans both faces. In the example that is 2 + 3 = 5, or -5 when the moved placement
        // normal differs from the face normal.
        m_matrix = Matrix3d.MakeTranslation(face.GetEntityGeometry().Plane.Normal * minDistance2);
        var mtrans = m_matrix.ToC3d();
        placement = placement.Transform(mtrans);
        var placeToJudge = new MbPlacement3D();
        face.GetPlacement(placeToJudge);
        thickness = distToFaceBehind + minDistance2;
        thickness = placement.Normal() == placeToJudge.Normal() ? thickness : -thickness;
      }
      else if (m_IsOppositeDirection)
      {
        // Reversed direction without in-thickness: only m_matrix moves toward the same-level face,
        // while the placement and the depth stay as computed.
        m_matrix = Matrix3d.MakeTranslation(
          face.GetEntityGeometry().Plane.Normal * minDistance2);
      }
      else
      {
        // Normal direction without in-thickness: m_matrix moves back by the distance to the
        // nearest behind face.
        m_matrix = Matrix3d.MakeTranslation(
          face.GetEntityGeometry().Plane.Normal * -distToFaceBehind);
      }
    }
    else
    {
      // The sketch lies on a face: in-thickness takes the metal thickness under that face and
      // replaces the signed Thickness.
      if (InThickness) thickness = face.GetThicknessMetalUnderFace();
    }


    // The sweep runs from the profile plane (side1 at 0) to the signed depth.
    options.side2 = new MbSweptSide(thickness);
    options.side1 = new MbSweptSide(0);


    return options;
  }

  /// <summary>
  /// Creates the profile container and registers it with the geometry containers, so it takes part
  /// in geometry updates and stream reads.
  /// </summary>
  private void OnCreate(CreateObjectFlags createObjectFlags)
  {
    Name = Resources.Strings.SmHole;
    m_profileContainer = new ProfileContainer();
    AddToGeometryContainerCollection(m_profileContainer);
  }

  /// <summary>
  /// Major 2 layout: legacy base data through OldRead, then thickness, cutting and in-thickness
  /// read straight into the fields, then the profile container.
  /// </summary>
  private hresult ReadMajor2(McStream stream)
  {
    if (OldRead(stream).IsFailure())
      return hresult.Incorrect;
    if (!stream.GetDouble(out m_thickness))
      return hresult.Incorrect;

    if (!stream.GetBool(out m_cutting))
      return hresult.Incorrect;
    if (!stream.GetBool(out m_inThickness))
      return hresult.Incorrect;
    if (m_profileContainer.read(stream).IsFailure()) return hresult.Incorrect;
    if (!stream.ReadVersionBlockEnd())
      return hresult.Incorrect;

    return hresult.s_Ok;
  }

  /// <summary>
  /// The profile is listed whenever it is set; the thickness variable is listed only when
  /// NeedAddVarsToDependsOnList allows variables.
  /// </summary>
  public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
  {
    var lst = new List<McObjectId>();
    if (!m_profileContainer.ID.IsNull)
      lst.Add(m_profileContainer.ID);
    if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
      if (!m_idVarThickness.IsNull)
        lst.Add(m_idVarThickness);
    return lst;
  }

  public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
  {
    // Replaces the caller's list with the thickness variable, if there is one, so the feature is
    // notified about it.
    idsFrom.Clear();
    if (!m_idVarThickness.IsNull)
      idsFrom.Add(m_idVarThickness);
    return false;
  }

  public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
  {
    base.OnReactor(ObjFrom, EventType);
    // Only the removal of a document variable is handled. ProcessReactorForVariable gets the
    // thickness with bounds 0 and MaxLength, and its value is copied back only when it returns
    // true.
    if (EventType != McCustom3dFeature.ReactorType.RemovedObject) return;
    if (!ObjFrom.IsKindOf(m_variableGuid)) return;
    var docVarMan = ID.IdHostDoc.GetObjectOfType<McDocument>()
      ?.GetDocumentVariablesManager();
    if (docVarMan == null)
      return;
    var fldValue = m_thickness;
    if (ProcessReactorForVariable(docVarMan, EventType, ObjFrom.ID, m_idVarThickness, ref fldValue, 0.0, MaxLength))
    {
      m_thickness = fldValue;
    }
  }

  protected override void UpdateVariables()
  {
    var docVarMan = ID.IdHostDoc.GetObjectOfType<McDocument>()
      ?.GetDocumentVariablesManager();

    if (docVarMan == null)
      return;
    // A thickness variable is kept only while the depth is user-given, meaning in-thickness is off
    // or not available. Once the depth comes from the material, the existing variable is deleted
    // and its id cleared.
    if (!InThickness || !IsAvailableInThickness)
      docVarMan.OnUpdateVariable(ID, ref m_idVarThickness,
        m_thickness, 0.0, MaxLength,
        VariableValueType.Length, Resources.Strings.param_thickness);
    else if (!m_idVarThickness.IsNull)
    {
      docVarMan.DeleteVariable(m_idVarThickness);
      m_idVarThickness = McObjectId.Null;
    }
  }

  public McObjectId ThicknessVarID => m_idVarThickness;
}
