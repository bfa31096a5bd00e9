/*
 * Defines a sheet-metal feature that flattens a solid around a fixed face and a stored click
 * point, and can put the result into a separate alien solid part instead of the host model.
 * BuildSolid runs the unbend operation and, when a feature is being created, can turn the result
 * so a sheet face lies parallel to XY and then shift it. BuildFeature3dModel either builds into
 * the target model or manages the separate solid: it creates, revives, hides and places that
 * solid. OnEdit works with BuildFeature3dModel through two id fields to decide which separate
 * solid to erase once an edit ends. Suppress, Unsuppress, OnErase and the version 3.2 write/read
 * pair keep the separate solid and its saved transform consistent.
 */
using VelleVel.Extensions;
using VelleVel.Resources.Strings;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using TelvoVel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel
{
  [CustomEntity("B120690A-3832-482F-A550-D7A0012D105A", "SmReamer", "VelleVel.Resources.Strings" + ".resources/SmReamer")]
  class SmReamer : SmSheetMetalFeature, ISmFlatten
  {
    /// <summary>
    /// Returned by read when the version header cannot be read or the major version is neither 2
    /// nor 3.
    /// </summary>
    const hresult hrVersionError = unchecked((hresult)0x8004BA10);

    /// <summary>
    /// Added to the geometry container collection in the constructor; read swaps the loaded
    /// container into that collection so it always holds the current instance.
    /// </summary>
    FEVContainer m_fixedFace;
    public SmReamer() : this(CreateObjectFlags.None) { }
    /// <summary>
    /// Set only by read; BuildSolid projects it onto the fixed face to get the UV point passed to
    /// the unbend call.
    /// </summary>
    Point3d m_clickPoint;
    /// <summary>
    /// Starts true; when false, BuildSolid hands the incoming solid back unchanged.
    /// </summary>
    bool m_isUnbended = true;
    bool m_IsSeparateBody;
    bool m_IsExcludeFromProjections;
    /// <summary>
    /// Null when the feature builds into the host model, or after Suppress erases the separate
    /// solid outside edit mode.
    /// </summary>
    McObjectId m_idSeparateBody;
    /// <summary>
    /// Fixed-face id that the separate solid was last placed for; an existing solid is moved again
    /// only when this differs from the current face.
    /// </summary>
    McObjectId m_idFaceSepBodyCreatedFor;

    /// <summary>
    /// The separate solid's saved ECS transform, stored when that solid is hidden or erased, so a
    /// solid recreated later goes back to the same place; cleared after every separate build.
    /// </summary>
    Matrix3d m_tfmForSepBody;
    bool m_bTfmForSepBody_isValid;
    /// <summary>
    /// A hidden separate solid waiting to be erased when OnEdit finishes; BuildFeature3dModel can
    /// also revive it instead of creating a new one.
    /// </summary>
    McObjectId m_idAlSolToDelAfterEdit;
    /// <summary>
    /// Separate solid used by the most recent build; OnEdit reads it to decide what to erase when
    /// the edit is cancelled.
    /// </summary>
    McObjectId m_idLastUsedAlSolInBuild;

    /// <summary>
    /// Creates the fixed-face container and registers it in the geometry container collection
    /// before any geometry is assigned.
    /// </summary>
    public SmReamer(CreateObjectFlags flags) : base(4)
    {
      this.Name = Strings.SmReamer;

      m_fixedFace = new FEVContainer();
      AddToGeometryContainerCollection(m_fixedFace);
    }
    public static Guid TypeID { get { return McCustom3dFeature.GetTypeID(typeof(SmReamer)); } }
    public override string _SystemName { get { return "SmReamer"; } }
    public McObjectId FaceID
    {
      get { return m_fixedFace.ID; }
      set
      {
        // Only a different id triggers a change; the new part is set inside ChangeGeometry, then
        // the entity is reparented to the new face's parent and placed again.
        if (m_fixedFace.ID != value)
        {
          this.ChangeGeometry(() =>
          {
            m_fixedFace.SetPart(value, ID);
          });
          this.DbEntity.ParentId = m_fixedFace.ID.ParentId;
          PlaceObject();
        }
      }
    }
    public bool IsUnbended
    {
      get { return m_isUnbended; }
      set
      {
        this.ChangeValue(ref m_isUnbended, value);
      }
    }
    public bool IsBuildToSeparatePart
    {
      get { return m_IsSeparateBody; }
      set
      {
        this.ChangeValue(ref m_IsSeparateBody, value);
      }
    }
    public bool IsExcludeFromProjections
    {
      get { return m_IsExcludeFromProjections; }
      set
      {
        this.ChangeValue(ref m_IsExcludeFromProjections, value);
      }
    }
    public override string GetClassName()
    {
      return Strings.SmReamer;
    }

    public override hresult write(McStream stream)
    {

      // Field order must match the major-3 branch of read: base data, unbended flag, click point,
      // face container, then the minor-1 fields, then the minor-2 exclude flag.
      if (!stream.PutVersion(3, 2))
        return hresult.E_FAIL;

      if (base.write(stream).IsFailure())
        return hresult.E_FAIL;

      if (!stream.PutBool(m_isUnbended))
        return hresult.E_FAIL;

      if (!stream.PutPoint(m_clickPoint))
        return hresult.E_FAIL;

      if (m_fixedFace.write(stream).IsFailure())
        return hresult.E_FAIL;

      stream.PutBool(m_IsSeparateBody);
      stream.PutId(m_idSeparateBody, McObjectId.TypeModifier.kDeleted);
      stream.PutId(m_idFaceSepBodyCreatedFor);

      // The matrix is written only when the flag is true, so read has to read the flag first to
      // know whether a matrix follows.
      stream.PutBool(m_bTfmForSepBody_isValid);
      if (m_bTfmForSepBody_isValid)
      {
        stream.PutMatrix(m_tfmForSepBody);
      }

      if (!stream.PutBool(m_IsExcludeFromProjections))
        return hresult.E_FAIL;

      if (!stream.WriteVersionBlockEnd())
      return hresult.E_FAIL;

      return hresult.S_OK;
    }

    public override hresult read(McStream stream)
    {

      short major, minor;
      if (!stream.GetVersion(out major, out minor))
        return hrVersionError;

      // Defaults here stand for fields absent from older minor versions: a 3.0 stream leaves the
      // separate-body data at false, Null and Identity.
      bool IsBuildToSeparatePart = false;
      McObjectId idSeparateBody = McObjectId.Null;
      McObjectId idFaceSepBodyCreatedFor = McObjectId.Null;
      Matrix3d tfmForSepBody = Matrix3d.Identity;
      bool bTfm_isvalid = false;

      // Major 2 is handed off before base.read because that layout begins with OldRead instead.
      if (major == 2)
        return ReadMajor2(stream);

      else if (major != 3)
        return hrVersionError;

      if (base.read(stream).IsFailure())
        return hresult.E_FAIL;

      bool state;
      if (!stream.GetBool(out state))
        return hresult.E_FAIL;

      Point3d clickPoint = default(Point3d);
      if (!stream.GetPoint(ref clickPoint))
        return hresult.E_FAIL;

      FEVContainer container = new FEVContainer();
      if (container.read(stream).IsFailure())
        return hresult.E_FAIL;

       /*Для обратной совместимости*/
      if (minor >= 1)
      {
        // These fields exist only from minor 1 on.
        if (!stream.GetBool(out IsBuildToSeparatePart))
          return hresult.E_FAIL;

        if (!stream.GetId(ref idSeparateBody))
          return hresult.E_FAIL;

        if (!stream.GetId(ref idFaceSepBodyCreatedFor))
          return hresult.E_FAIL;

        if (!stream.GetBool(out bTfm_isvalid)) 
          return hresult.E_FAIL;
        // Mirrors write: the matrix is present only when the flag just read is true.
        if (bTfm_isvalid)
        {
          if (!stream.GetMatrix(ref tfmForSepBody))
            return hresult.E_FAIL;
        }

      }

      bool IsExcludeFromProjections = false;
      // The exclude flag exists only from minor 2 on; older streams leave it false.
      if (minor >= 2)
      {
        if (!stream.GetBool(out IsExcludeFromProjections))
          return hresult.E_FAIL;
      }

      // Outside command mode, any difference between current and loaded values sets GeomChanged;
      // for example, a stream where only the exclude flag went from false to true still marks the
      // geometry changed.
      if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.kNone)
      {
        if (m_isUnbended != state || m_clickPoint != clickPoint || !m_fixedFace.Equals(container)
            || m_IsExcludeFromProjections != IsExcludeFromProjections
            || m_IsSeparateBody != IsBuildToSeparatePart
            || m_idSeparateBody != idSeparateBody
            || m_idFaceSepBodyCreatedFor != idFaceSepBodyCreatedFor
            || m_bTfmForSepBody_isValid != bTfm_isvalid)
          GeomChanged = true;

        // The matrices are compared only when the current transform is valid; if only the loaded
        // one is valid, the flag comparison above already catches it.
        if (m_bTfmForSepBody_isValid && m_tfmForSepBody != tfmForSepBody)
          GeomChanged = true;
      }

      // Fields are assigned only after the whole payload has been read, so a failure partway
      // through leaves them as they were (base.read has already run by then).
      m_isUnbended = state;
      m_clickPoint = clickPoint;
      // The old container reference is needed to find its entry in the collection, so the swap
      // happens before m_fixedFace is reassigned.
      ReplaceGeometryContainerInCollection(m_fixedFace, container);
      m_fixedFace = container;
      m_IsSeparateBody = IsBuildToSeparatePart;
      m_idSeparateBody = idSeparateBody;
      m_idFaceSepBodyCreatedFor = idFaceSepBodyCreatedFor;
      m_bTfmForSepBody_isValid = bTfm_isvalid;
      m_tfmForSepBody = tfmForSepBody;

      m_IsExcludeFromProjections = IsExcludeFromProjections;

      if (!stream.ReadVersionBlockEnd())
        return hresult.E_FAIL;

      return EndRead();
    }

    public override hresult OnEventEx(McEntity.EventsEx evEx, object param1, object param2)
    {
      // The base result is not used; this override returns S_OK in every case.
      base.OnEventEx(evEx, param1, param2);

      if (evEx == McEntity.EventsEx.kMouseHover && m_IsSeparateBody)
      {
        Mc3dAlienSolid alSol = m_idSeparateBody.GetObjectOfType<Mc3dAlienSolid>();
        if (alSol != null)
        {
          // On hover, param1 is cast to bool, which throws if it holds anything else, and that
          // value becomes the separate solid's highlight state.
          var b = (bool)param1;
          alSol.DbEntity.Highlight(b);
        }
      }

      return hresult.S_OK;
    }
    public override bool Suppress(bool SUppressDependent)
    {
      if (!base.Suppress(SUppressDependent))
        return false;

      // While editing, the separate solid is only hidden so Unsuppress can show it again.
      // Otherwise its transform is saved and marked valid, its id is cleared and the entity is
      // erased, so the next build recreates it in the same place.
      if (m_IsSeparateBody && !m_idSeparateBody.IsNull)
      {
        var mcEnt = m_idSeparateBody.GetObjectOfType<McDbEntity>();
        if (mcEnt != null)
        {
          if (this.DbEntity.IsInEdit)
          {
            mcEnt.Visibility = 0;
            mcEnt.Update();
          }
          else
          {
            this.TryModify();
            m_idSeparateBody = McObjectId.Null;
            m_tfmForSepBody = mcEnt.GetEcsTransform();
            m_bTfmForSepBody_isValid = true;
            mcEnt.Erase();
          }
        }
      }
      return true;
    }
    public override bool Unsuppress(bool UsuppressDependent)
    {
      if (!base.Unsuppress(UsuppressDependent))
        return false;
      // Only the hide done in edit mode is reversed here; outside edit mode the solid was erased,
      // and BuildFeature3dModel rebuilds it.
      if (this.DbEntity.IsInEdit && m_IsSeparateBody)
      {
        var mcEnt = m_idSeparateBody.GetObjectOfType<McDbEntity>();
        if (mcEnt != null)
        {
          mcEnt.Visibility = 1;
          mcEnt.Update();
        }
      }
      return true;
    }
    public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
    {
      List<McObjectId> dependsOn = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

      // The separate solid counts as a dependency only while the flag is set and the id still
      // refers to an alien solid.
      if (m_IsSeparateBody && m_idSeparateBody.IdentifiesObjectOfType<Mc3dAlienSolid>())
        dependsOn.Add(m_idSeparateBody);

      return dependsOn;
    }
    public override void OnErase()
    {
      base.OnErase();
      // The separate solid is erased along with the feature.
      if (m_IsSeparateBody)
      {
        var mcEnt = m_idSeparateBody.GetObjectOfType<McDbEntity>();
        if (mcEnt != null)
          mcEnt.Erase();
      }
    }


    /*  В этой перегрузке исправления для случая, когда реймер создает
     * 
     *  отдельную иновал солид модель.
     * 
     *  Дело в том, что до редактирования старая модель может удалиться ии будет 
     *  создана точно такая же. При этом MCcoId солидов будут разными. Но, на самом деле
     *  при редактировании требуется не заменять модели. а обновить.
     * 
     *  Теоретически, решение можно придумать и попроще, но этот случай будет гораздо чаще встрочаться, чем
     *   только тот случай, что реймер его уже создал (напомню, что релизованы 2 такие возможности: либо до 
     *   редактирования есть сепессуляция, от модель удаляется и создается другая - механизм не проверен, либо
     *   не удаляется, а просто присутствует, но не выводится в модель -  проверен, и даже IDs не меняются).
     */
    public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lFlag)
    {
      // The id is captured before base.OnEdit, because the rebuild it triggers may change
      // m_idSeparateBody and fill the two tracking ids.
      var oldSolId = m_idSeparateBody;
      m_idAlSolToDelAfterEdit = McObjectId.Null;
      hresult res = base.OnEdit(pnt, lFlag);

      // On cancel with no separate solid before the edit, the solid the build used is erased. On
      // cancel with one before and none used, the hidden original is kept. In every other case the
      // queued solid is erased. Both ids are then reset for the next edit.
      if (!m_idAlSolToDelAfterEdit.IsNull || !m_idLastUsedAlSolInBuild.IsNull)
      {
        if (res == hresult.S_CANCEL)
        {
          if (oldSolId.IsNull && !m_idLastUsedAlSolInBuild.IsNull)
            m_idAlSolToDelAfterEdit = m_idLastUsedAlSolInBuild;

          else if (!oldSolId.IsNull && m_idLastUsedAlSolInBuild.IsNull)
            m_idAlSolToDelAfterEdit = McObjectId.Null;

        }

        var ent = m_idAlSolToDelAfterEdit.GetObjectOfType<McDbEntity>();
        if (ent != null)
          ent.Erase();

        m_idAlSolToDelAfterEdit = McObjectId.Null;
        m_idLastUsedAlSolInBuild = McObjectId.Null;
      }

      return res;
    }
    public override nint BuildFeature3dModel(nint TargetModel3d_wcs)
    {
      Mc3dAlienSolid alSol = m_idSeparateBody.GetObjectOfType<Mc3dAlienSolid>();
      // With separate build off, any existing separate solid has its transform saved, is hidden
      // and queued for erasure, and its id is cleared; then the base builds into the target as
      // usual.
      if (!m_IsSeparateBody)
      {
        if (alSol != null)
        {
          m_tfmForSepBody = alSol.DbEntity.GetEcsTransform();
          m_bTfmForSepBody_isValid = true;

          m_idAlSolToDelAfterEdit = m_idSeparateBody;
          alSol.DbEntity.Visibility = 0;
          alSol.DbEntity.Update();
          m_idSeparateBody = McObjectId.Null;
        }

        m_idLastUsedAlSolInBuild = McObjectId.Null;

        return base.BuildFeature3dModel(TargetModel3d_wcs);
      }
      // detach from build solid and build in separate solid

      bool bCreateAlSol = false;
      // If a solid queued for erasure is still present, it is revived and made visible, so turning
      // separate build off and back on within one edit keeps the same solid. Otherwise a new one
      // is created with the feature's color, a layer taken from a parameter, and a part name made
      // from the feature name plus the host part name; for example "F1" on part "P" gives "F1(P)".
      if (alSol == null)
      {
        if (m_idAlSolToDelAfterEdit.IdentifiesObjectOfType<Mc3dAlienSolid>())
        {//Нужное поведение при первом редактировании реймера, когда требуется не просто создать
          //новый alSol, а восстановить старый после редактирования
          this.m_idSeparateBody = m_idAlSolToDelAfterEdit;
          alSol = m_idSeparateBody.GetObjectOfType<Mc3dAlienSolid>();
          m_idAlSolToDelAfterEdit = McObjectId.Null;
          alSol.DbEntity.Visibility = 1;
        }
        else
        {
          bCreateAlSol = true;
          m_idSeparateBody = Service.CreateAndAddAlienSolidToDoc(DbEntity.Document);
          alSol = m_idSeparateBody.GetObjectOfType<Mc3dAlienSolid>();

          // A failed creation returns a zero pointer rather than a model.
          if (alSol == null)
            return new System.IntPtr(0);

          alSol.DbEntity.Color = this.DbEntity.Color;
          alSol.DbEntity.Layer = McParamManager.GetStringParam(22619);
          alSol.PartName = this.Name + "(" + HostSolid.PartName + ")";
          alSol.HostSmFlattenFeature = this.ID;
        }
      }

      // Recorded so that OnEdit knows which solid this build used.
      m_idLastUsedAlSolInBuild = alSol.ID;

      nint res = base.BuildFeature3dModel(TargetModel3d_wcs);
      MbSolid buildSolid = new MbSolid(SmUtils.RefItemFromNativePtr(res));

      Matrix3d tfm;
      bool bTfmExist = false;
      // When the feature has a non-identity ECS, the built solid gets the inverse ECS, and the
      // part entity later receives tfm itself.
      if (GetECS(out tfm))
      {
        bTfmExist = true;
        if (!tfm.IsIdentity())
        {
          var tfmInverseMb = SmUtils.ToC3d(tfm.Inverse());
          buildSolid.Transform(tfmInverseMb, new MbRegTransform());
        }
      }

      // A newly created solid with a saved transform takes that transform in place of the ECS. An
      // existing solid with no saved transform and a changed face gets the inverse of its own ECS.
      // In every other case tfm stays the feature ECS.
      if (bCreateAlSol && m_bTfmForSepBody_isValid)
      {//При создании alSol, если он раньше уже был создан, нужно его вернуть на прежнее место
        bTfmExist = true;
        tfm = this.m_tfmForSepBody;
      }
      else if (!bCreateAlSol && !m_bTfmForSepBody_isValid && m_idFaceSepBodyCreatedFor != m_fixedFace.ID)
      {
        bTfmExist = true;
        alSol.GetECS(out tfm);
        tfm = tfm.Inverse();
      }

      List<MbTopologyItem> items = new List<MbTopologyItem>();
      buildSolid.GetItems(items);
      // Each topology item that has a reference key gets feature id 0 appended, and the key is
      // written back to the native item before the model is given to the separate solid.
      for (int i = 0, iMax = items.Count; i < iMax; i++)
      {
        var item = items[i];
        var key = RefKeyFEV.FromNativeFEV(SmUtils.ToNativePtr(item.MPtr));
        if(key != null)
        {//NOTICE: Метод опасен! В Кинематике установку ключей 3d модели выводят в отдельный метод и обязательно
         //с окружением командного режима: memory.BeginCommandMode() ... memory.EndCommandMode();
         //иначе ключи кэшируются до окончания команды.
         //Этот метод не запускается в строгом командном режиме, так за исключением flatten, вызывается он
         //из Meditate() или TryToManifest, т.е. в формате "вспомогательной" команды.
         //Следует иметь его (либо Service.Set3dModelForSolid) в виду, если в строгом командном режиме будут зачсренные баги
         //с созданием/обновлением 3d моделей
          key.AppendFeatureID(0);
          key.SetToNativeFEV(SmUtils.ToNativePtr(item.MPtr));
        }
      }

      // A failure to attach the model returns a zero pointer.
      if (!Service.Set3dModelForSolid(alSol.ID, res))
        return new System.IntPtr(0);

      // A newly created part is always placed. An existing part is moved only when the fixed face
      // differs from the one it was last built for, so rebuilding with the same face never moves a
      // part the user has placed by hand.
      if (bTfmExist && (bCreateAlSol || m_idFaceSepBodyCreatedFor != m_fixedFace.ID))
      { 
        // With no saved transform and a planar fixed face, tfm is pre-multiplied by a shift along
        // the negative face normal by half the target model's bounding-box diagonal; a normal of
        // (0,0,1) and a diagonal of 200 give a shift of (0,0,-100).
        if(!m_bTfmForSepBody_isValid)
          if (m_fixedFace.Geometry_hs_cs.GeometryType == GeEntity3d.Type.Plane)
          {
            // Солид смещать назад по фиксированной грани.
            // Возможные проблемы с тем, что плоскость может пересекать 3д модель, тогда смещение неуместно.
            Vector3d shiftVector = -m_fixedFace.Geometry_hs_cs.Plane.Normal;

            // If the target has no bounding box, tfm stays unshifted.
            MbCube cube = new MbSolid(SmUtils.RefItemFromNativePtr(TargetModel3d_wcs)).cube;

            if (cube != null)
            {
              double shiftFactor = cube.diagonal / 2;
              Matrix3d tfmshift = Matrix3d.MakeTranslation(shiftVector * shiftFactor);
              tfm = tfm.PreMultiplyBy(tfmshift);
            }
          }

        alSol.DbEntity.Transform(tfm);
      }

      alSol.DbEntity.Update();

      // The face is recorded and the saved transform cleared, so a saved transform is used for one
      // build only. The pointer passed in is returned, not the built model res.
      m_idFaceSepBodyCreatedFor = m_fixedFace.ID;
      m_bTfmForSepBody_isValid = false;
      m_tfmForSepBody = Matrix3d.Identity;

      return TargetModel3d_wcs;
    }
    protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
    {
      // When unbending is off, the incoming solid is returned unchanged with no union and no bend
      // data.
      QueryFevGeometryDependsOn();
      BendsData = null;
      NeedToUniteCreateSolid = false;

      if (m_isUnbended)
      {
        //Для отрисовки 3д модели
        McObjectId actualFace = SmUtils.FindActualFace(m_fixedFace.ID);

        // Every failure below returns mbiBadOperationSolid: the face cannot be resolved, no
        // inner-bend faces are found, the face cannot be converted, or there is no sheet face
        // nearby.
        if (actualFace.IsNull)
          return MbResultType.mbiBadOperationSolid;

        List<MbFace> cFaces = new List<MbFace>();
        currentSolid.GetFaces(cFaces);

        MbSheetMetalBend_RPArray newBendsC3d = CreateC3dBends(
                                                               cFaces.Where(o => o.name.IsInnerBend()).Select(o => o.GetId(ID)).ToList()
                                                               );
        
        if (newBendsC3d.Count() == 0)
          return MbResultType.mbiBadOperationSolid;

        MbFace fixedFace = actualFace.ConvertToC3D<MbFace>();

        if (fixedFace == null)
          return MbResultType.mbiBadOperationSolid;

        if(!fixedFace.IsSheetFace())
        {
          // For a face that is not a sheet face, the first sheet face found on any of its edges is
          // used instead.
          List<MbFace> sheetOwnerFaces = VelleVel.Extensions.MbFaceExtension.GetAllEdges(fixedFace).SelectMany(o => o.GetFaces()).Where(o => o.IsSheetFace()).ToList();
          if(sheetOwnerFaces.Count > 0)
            fixedFace = sheetOwnerFaces[0];
          else
            return MbResultType.mbiBadOperationSolid;
        }

        //clickPoint задается boundary - контурами на fixedFace, которых 0 или 1(внешний контур). Это можно для скрипта проверить
        //или сделать assert
        MbCartPoint3D clickPointC3D = SmUtils.ConvertToMbCartPoint3D(m_clickPoint);
        MbCartPoint clickPointOnFace = GetClickPointOnFace(fixedFace, clickPointC3D);
        
        var op = ActionSheet.UnbendSheetSolid(currentSolid, MbeCopyMode.cm_Copy, newBendsC3d, fixedFace,
          clickPointOnFace, new MbSNameMaker(), ref createdSolid, new MbContour3D_RPArray());

        // Placing the result on XY is attempted only while the feature is being created and not in
        // testing mode; if placement fails, the operation fails.
        if(CreateModeFeature && !McContext.TestingMode && !PlaceSolidOnXY(currentSolid, createdSolid, fixedFace))
          return MbResultType.mbiBadOperationSolid;
        
        return op;
      };

      createdSolid = currentSolid;
      return MbResultType.mbiNormal;
    }

    /*Если не повернуть созданный при UnBend() солид для вычисления снаружи массы и центра тяжести придется потратить
     дополнительную вычислительную экономию на массивные вычисления, связанные с пересечением солида плоскостью
     (допустим)*/
    bool PlaceSolidOnXY(MbSolid currentSolid, MbSolid createdSolid, MbFace fixedFace)
    {
      // A null input returns false.
      if (currentSolid == null || createdSolid == null || fixedFace == null)
        return false;

      MbFace sFace = fixedFace;

      //В случае, если это не исправляет положение солида (что вполне возможно), ничего страшного - попробуем в БУ
      if (!sFace.IsSheetFace() || !sFace.IsPlanar())
      {
        List<MbFace> sFaces = new List<MbFace>();
        createdSolid.GetFaces(sFaces);
        if (sFaces.Count == 0)
          return false;

        sFace = sFaces.Find(o => o.IsSheetFace() && o.IsPlanar());
        if (sFace == null)
          return false;
      }

      // The rotation and the shift are each composed with the ECS and applied on their own; a step
      // that is not needed is skipped, and only a missing ECS makes the method fail.
      if (GetRotateMatrix(createdSolid, sFace, out Matrix3d rotateMatrix))
      {
        Matrix3d tfm;
        if (!GetECS(out tfm))
          return false;

        tfm = rotateMatrix * tfm;
        var tfmMb = SmUtils.ToC3d(tfm);
        createdSolid.Transform(tfmMb, new MbRegTransform());
      }

      if (GetShiftMatrix(currentSolid, createdSolid, out Matrix3d shiftMatrix))
      {
        Matrix3d tfm;
        if (!GetECS(out tfm))
          return false;

        tfm = shiftMatrix * tfm;
        var tfmMb = SmUtils.ToC3d(tfm);
        createdSolid.Transform(tfmMb, new MbRegTransform());
      }

      return true;
    }

    bool GetRotateMatrix(MbSolid solid, MbFace fixedFace, out Matrix3d tfm)
    {
      tfm = new Matrix3d();
      if (solid == null || fixedFace == null)
        return false;

      // The matching face in the solid is found through an equal reference key, not through the
      // face object itself.
      RefKeyFEV oweKey = SmUtils.GetRefKeyFEV(fixedFace);

      List<MbFace> cFaces = new List<MbFace>();
      solid.GetFaces(cFaces);

      var targetFace = cFaces.Find(o => oweKey.Equals(SmUtils.GetRefKeyFEV(o)));
      if (targetFace == null)
        return false;


      Plane3d targetPlane = targetFace.GetEntityGeometry().Plane;
      if (targetPlane == null)
        return false;

      MbCube cube = new MbCube();
      solid.CalculateGabarit(cube);
      Point3d center = SmUtils.ConvertToPoint3d(cube.Center);

      // Rotates about n×Z by the angle between Z and the normal n, around the box center. For
      // n=(1,0,0) the axis is (0,-1,0) and the angle is 90°, which turns n onto Z. A normal
      // already along ±Z gives a zero cross product, so the method returns false.
      Vector3d cross = targetPlane.Normal.CrossProduct(Vector3d.ZAxis);

      if (cross.IsZeroLength())
        return false;

      double angle = Vector3d.ZAxis.GetAngleTo(targetPlane.Normal);

      tfm = Matrix3d.Rotation(angle, cross, center);
      return !tfm.IsIdentity();
    }

    bool GetShiftMatrix(MbSolid sFrom, MbSolid sTo, out Matrix3d tfm)
    {
      tfm = new Matrix3d();
      if (sFrom == null || sTo == null)
        return false;

      MbCube cubeFrom = new MbCube();
      sFrom.CalculateGabarit(cubeFrom);

      MbCube cubeTo = new MbCube();
      sTo.CalculateGabarit(cubeTo);

      if (cubeFrom.IsEmpty() || cubeTo.IsEmpty())
        return false;

      Point3d centerFrom = SmUtils.ConvertToPoint3d(cubeFrom.Center);
      Point3d centerTo = SmUtils.ConvertToPoint3d(cubeTo.Center);

      // X and Y move the target's box center onto the source's, and Z drops the center to z=0; a
      // source center of (10,20,5) and a target center of (0,0,3) give (10,20,-3).
      Vector3d shiftVector = centerFrom - centerTo;
      shiftVector.Z = -centerTo.Z;

      tfm = Matrix3d.Displacement(shiftVector);

      return !tfm.IsIdentity();
    }

    internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
    {
      // After the geometry comparison, only the created solid's items that do not overlap the
      // parent are passed to the reference-key algorithm.
      OverlappingGeometry.CompareGeometry(createdSolid, parentSolid);
      return new RefKeyAlgorithm.FlexibleFeatureRKAlgorithm(createdSolid, OverlappingGeometry.NotOverlappingTopologyItems);
    }
    
    static MbCartPoint GetClickPointOnFace(MbFace face, MbCartPoint3D clickPoint)
    {
      //Вычисление точки на грани
      double u = 0, v = 0;
      SizeTSizeT_StdPair SMtoEFBorderSide = new SizeTSizeT_StdPair();
      PtrDiffT innacuracy = (PtrDiffT)0;

      // The point is projected onto the face's surface and its u,v parameters are returned; the
      // border-side and inaccuracy outputs are not used.
      face.NearPointProjection(clickPoint, ref u, ref v, new MbVector3D(), SMtoEFBorderSide, ref innacuracy);
      return new MbCartPoint(u, v);
    }

    hresult ReadMajor2(McStream stream)
    {
      // Reads the major-2 layout straight into the fields and the existing container. The
      // separate-body fields and the exclude flag keep their values, the container is not swapped
      // in the collection, and GeomChanged is not checked.
      if (OldRead(stream).IsFailure())
      {
        return hresult.E_FAIL;
      }

      if (!stream.GetBool(out m_isUnbended))
        return hresult.E_FAIL;

      if (!stream.GetPoint(ref m_clickPoint))
        return hresult.E_FAIL;

      if (m_fixedFace.read(stream).IsFailure())
        return hresult.E_FAIL;

      if (!stream.ReadVersionBlockEnd())
        return hresult.E_FAIL;

      return EndRead();
    }
  }
}
