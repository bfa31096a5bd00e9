/*
 * Provides the shared base for sheet-metal 3D features. It keeps the geometry containers that link
 * a feature to the objects it depends on, answers the host's reactor, update, edit, event and
 * stream calls, and leaves the actual modelling to the abstract BuildSolid. During a build,
 * BuildFeature3dModel wraps the host's target solid, calls BuildSolid, runs a reference-key
 * algorithm over the difference between the parent and created solids, can subtract the created
 * solid from the parent, and then lets the subclass register bends. Static helpers find the bend
 * that owns a face and turn inner bend faces into modeller bend records. The reference-key
 * algorithm version is written to the stream, read back, and compared with the current version,
 * which a setter can raise by one.
 */
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using VelleVel.Selectors;
using Microsoft.Win32.SafeHandles;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.DocMgd.ApplicationServices;
using Pelvira.Geometry;
using Pelvira.Graphics;
using Pelvira.Mc3D;
using Pelvira.Mc3D.NativeWrapper;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel
{
    /// <summary>
    /// Abstract base: subclasses must implement BuildSolid and may override Update,
    /// UpdateVariables, CreateBends and GetRefKeyAlgorithm, which this class calls at fixed points
    /// of the update and build sequences.
    /// </summary>
    public abstract class SmSheetMetalFeature : McCustom3dFeature, IChangingGeometry, System.ComponentModel.INotifyPropertyChanged, ISuppressed, ISmFeature
    {
        public const double AngleToleranceDegrees = 5.729577951308232e-05;
        /// <summary>
        /// Digits = 4 and CoefficientTolerance = 0.0001 describe the same precision, four decimal
        /// places (10^-4).
        /// </summary>
        public const int Digits = 4;
        public const double CoefficientTolerance = 0.0001;
        public const double MaxCoefficient = 1d;
        public const double MaxAngle = 360d;
        public const double MinSlope = -90d;
        public const double MaxSlope = 90d;
        public const double MinLength = -5e+07;
        public const double MaxLength = 5e+07;
        public const double MinRadius = 0.0002;
        public const double MinStep = 0.0001;

        /// <summary>
        /// Returned by read when the version header cannot be read or its public version is not 1.
        /// </summary>
        private const hresult IncompatibleVersionResult = (hresult)unchecked((int)0x8004BA10);
        /// <summary>
        /// Returned by OnEdit when SmUtils.CanExecute refuses the edit.
        /// </summary>
        private const hresult AccessDeniedResult = (hresult)unchecked((int)0x80070005);
        /// <summary>
        /// This system variable is forced to false for the whole of OnEdit and restored in its
        /// outer finally.
        /// </summary>
        private const SystemVariable EditSystemVariable = (SystemVariable)28;
        /// <summary>
        /// The event code on which OnEvent checks this feature's order relative to a reamer just
        /// before it.
        /// </summary>
        private const McEntity.Events ReorderCheckEvent = (McEntity.Events)32768;
        /// <summary>
        /// Bit of DbEntity.StatusFlags; when it is clear, OnEdit hands the edit to the base
        /// implementation.
        /// </summary>
        private const int StatusFlagMask = 32;

        private readonly double m_previewTransparent = 0.5d;
        private readonly System.Drawing.Color m_previewEdgeColor = System.Drawing.Color.Orange;
        /// <summary>
        /// Holds the preview edges; every build and every preview hides everything shown before.
        /// </summary>
        private readonly McTransientGraphics m_transientGraphics = new McTransientGraphics();
       
        /// <summary>
        /// Result of the last BuildSolid call. It is reset to mbLater at the start of each build
        /// and logged in that build's finally block.
        /// </summary>
        private MbResultType m_buildResult = MbResultType.mbLater;
        /// <summary>
        /// Resolved lazily from the service provider, then disposed and cleared after every build,
        /// so each build compares geometry with a fresh instance.
        /// </summary>
        private IOverlappingGeometry m_overlappingGeometry = null;

        /// <summary>
        /// Containers registered by subclasses. They supply the dependency ids, react to geometry
        /// changes and answer stored-geometry queries for FEV ids.
        /// </summary>
        private List<IGeometryContainer> m_geometryContainers = new List<IGeometryContainer>();

        /// <summary>
        /// Set by each build to whether BuildSolid produced a solid; OnEdit treats false as a
        /// failed edit even when the UI reports success.
        /// </summary>
        private bool m_isBuilt = false;        
        /// <summary>
        /// Версия алгоритма записи ключа рода объектов.<br />
        /// Записывается в файлы начиная с версии 95.69.10.
        /// </summary>
        private readonly int m_refKeyAlgorithmVersion;
     
        /// <summary>
        /// Version read from the stream, 1 until read. It is overwritten with the current version
        /// after every build attempt.
        /// </summary>
        private int m_readRkAlgorithmVersion = 1;
        /// <summary>
        /// When true, the current version is the constructor value plus one, both for
        /// getRefKeyAlgorithmVersion and in write.
        /// </summary>
        private bool m_nessesaryIncrementRKAlogithmVersion = false;

       

        /// <summary>
        /// A new feature starts in create mode; EndRead and a successful OnEdit switch it to edit
        /// mode.
        /// </summary>
        protected SmSheetMetalFeature(int refKeyAlgorithmVersion)
        {
            CreateModeFeature = true;
            SysFlags |= SysFlag.sfNoDeletingSavedData;
            m_refKeyAlgorithmVersion = refKeyAlgorithmVersion;
            
        }        

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CreateModeFeature = true - создаем объект, false - редактирование.
        /// </summary>
        public bool CreateModeFeature { get;private set; }

        /// <summary>
        /// Example: constructed with 3 and the increment flag set, this yields 4, which is also the
        /// value write stores.
        /// </summary>
        public int getRefKeyAlgorithmVersion => m_refKeyAlgorithmVersion + (m_nessesaryIncrementRKAlogithmVersion ? 1 : 0);

        /// <summary>
        /// Этот класс используется для вычисления пересечения 3D тела до и после операции на данной фиче.
        /// </summary>
        public IOverlappingGeometry OverlappingGeometry
        {
            get
            {
                // ??= keeps one instance until BuildFeature3dModel disposes it and resets the
                // field to null.
                return m_overlappingGeometry ??=
                    DependencyInjection.ServiceProvider.Services.GetService<IOverlappingGeometry>();
            }
        }

        /// <summary>
        /// Сравнивает версии алгоритма записи ключа рода для чтения и записи.
        /// </summary>
        public override bool _IsRefKeyGeneratorAlgoChanged => !(m_readRkAlgorithmVersion == getRefKeyAlgorithmVersion);

        /// <summary>
        /// Есть фича "Отрезать тело"
        /// </summary>
        public bool PartHasSeparateBodyFlattenFeature
        {
            get
            {
                // Looks through the siblings under the parent entity, skipping this feature, and
                // returns true as soon as one SmReamer builds to a separate part.
                var parentDbEntity = DbEntity.ParentId.GetObjectOfType<McDbEntity>();

                if (parentDbEntity is null) return false;

                foreach (var childId in parentDbEntity.ChildrenIds)
                {
                    if (childId == ID) continue;

                    var reamer = childId.GetObjectOfType<SmReamer>();
                    if (!(reamer is null))
                    {
                        if (reamer.IsBuildToSeparatePart) return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Only part-operation roots of the face are checked. The first root that is an
        /// SmSheetMetalFeature implementing IBends decides the result: null if it has no bends, its
        /// only bend if it has one, otherwise the bend whose inner faces contain the face, falling
        /// back to its first bend.
        /// </summary>
        public static SheetMetalBend FindBendByFaceIdOrNull(McObjectId faceId)
        {
            var arRoots = new McObjectId[0];
            faceId.GetRootFeaturesForFEV(ref arRoots,
                         McObjectId.RootFeatureSearchMode.Return_PartOperations_Only);
            var length = arRoots.Length;

            if (length == 0) return null;

            for (int i = 0; i < length; i++)
            {
                var id = arRoots[i];
                var feature = id.GetObjectOfType<SmSheetMetalFeature>();
                if (feature is null) continue;

                if (feature is IBends featureWithBends)
                {
                    var listBends = featureWithBends.Bends.ToList();
                    if (listBends.Count > 0)
                    {
                        if (listBends.Count > 1)
                        {
                            // The id is rebuilt from its parent and ref key and then actualized,
                            // so the containment test uses the face id after substitution rather
                            // than the one passed in.
                            var faceIdWithoutSubst = McObjectId.FromRefKey(faceId.ParentId, faceId.RefKey);

                            var faceIdActualSubstApplied = faceIdWithoutSubst.Actualize();

                            var bendsContainntsFace = listBends.Where(x => x.ContainsInnerFaceWithId(faceIdActualSubstApplied)).ToList();
                            if (bendsContainntsFace.Count > 0)
                                return bendsContainntsFace[0];
                        }
                        return listBends[0];
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Создает гибы по грани.
        /// </summary>
        public static MbSheetMetalBend_RPArray CreateC3dBends(IEnumerable<McObjectId> facesId)
        {
            // A null collection throws; null ids inside it are skipped.
            if (facesId is null) throw new ArgumentNullException(nameof(facesId));

            MbSheetMetalBend_RPArray creratedOuterBends = new MbSheetMetalBend_RPArray();
            MbFace_RPArray cuttingBends = new MbFace_RPArray();
            MbFace_RPArray creratedCuttingBends = new MbFace_RPArray();
            SheetMetalBend cuttingBendSm = null;

            for (int i = 0, n = facesId.Count(); i < n; i++)
            {
                var id = facesId.ElementAt(i);

                if (id.IsNull) continue;
                var face = id.ConvertToC3D<MbFace>();

                // Only faces named as inner bends and owned by a bend found through
                // FindBendByFaceIdOrNull take part.
                if (face is null || !face.name.IsInnerBend()) continue;              

                var bend = FindBendByFaceIdOrNull(id);

                if (bend is null) continue;

                // The surface type picks the handling: each cylinder, ruled or cone face becomes
                // its own bend with its paired outer face, while sphere faces are gathered into
                // one combined bend.
                var form = face.surface.GetSurface().IsA();

                switch (form)
                {
                    case MbeSpaceType.c3d_cylinder:
                    case MbeSpaceType.c3d_ruled:
                    case MbeSpaceType.c3d_cone:
                        var outerFace = ActionSheet.FindPairBendFace(face);
                        if (outerFace is null) continue;
                        var newOuterBend = new MbSheetMetalBend(face, outerFace, bend.Coefficient, bend.Radius, bend.Angle, bend.ConeAngle);
                        creratedOuterBends.Add(newOuterBend);
                        break;

                    case MbeSpaceType.c3d_sphere:
                        // The bend of the last sphere face seen supplies the parameters of the
                        // combined record, even when that face has no paired outer face.
                        cuttingBendSm = bend;
                        var cuttingOuterFase=ActionSheet.FindPairBendFace(face);
                        if(cuttingOuterFase is not null)
                        {
                            cuttingBends.Add(face);
                            creratedCuttingBends.Add(cuttingOuterFase);
                        }

                        break;
                }
            }

            // The combined sphere bend is appended last, and only when at least one sphere face
            // had a paired outer face.
            if (cuttingBends.Count() > 0 && cuttingBendSm is not null)
            {
                var cuttingFaces = new MbSheetMetalBend(cuttingBends, creratedCuttingBends, cuttingBendSm.Coefficient, cuttingBendSm.Radius, cuttingBendSm.Angle, cuttingBendSm.ConeAngle);
                creratedOuterBends.Add(cuttingFaces);
            }            
            return creratedOuterBends;
        }

        public override bool SupportMcStreamSerialization()
        {
            return true;
        }

        /// <summary>
        /// The insert type is ignored; both overloads behave the same.
        /// </summary>
        public override hresult PlaceObject(McEntity.PlaceFlags lInsertType)
        {            
            return PlaceObject();
        }

        public override hresult PlaceObject()
        {
            // An entity that already belongs to a document is not added again, and s_False is
            // returned.
            if (!DbEntity.DocumentID.IsNull)
                return hresult.s_False;

            return !McObjectManager.Add2Document(DbEntity) ? hresult.e_Fail : hresult.s_Ok;
        }        
       
        public override void OnReactor(McDbObject ObjFrom, McCustom3dFeature.ReactorType EventType)
        {            
            // Acts only when the event type equals both flags combined; either flag on its own
            // does nothing.
            if (EventType == (McCustom3dFeature.ReactorType.ReactorDependent | McCustom3dFeature.ReactorType.ReactorSolidGeometry))
            {
                foreach (var container in m_geometryContainers)
                {
                    // Each container whose geometry changed because of ObjFrom marks the feature's
                    // geometry as changed.
                    if (container.UpdateGeometry(ObjFrom.ID))
                        GeomChanged = true;

                    // Проверка смещения локальной системы
                    if (!GetECS(out var ecs)) continue;
                    var profileId = OnGetProfileID();
                    if (profileId.IsNull) continue;
                    if (!(profileId.GetObjectOfType<SketchProfile>() is { } profile)) continue;
                    if (!profile.GetECS(out var profileEcs)) continue;
                    // The ECS comparison uses Service.Tol3d, so offsets within tolerance do not
                    // set PosChanged.
                    if (!ecs.IsEqualTo(profileEcs, Service.Tol3d)) PosChanged = true;
                }
            }            
        }

        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            // Ids from all containers are gathered into one list; with
            // AutoReplaceSubentIdByParentId set, each container adds parent ids instead of its own
            // ids.
            var list = new List<McObjectId>();
            foreach (var container in m_geometryContainers)
            {
                if (AutoReplaceSubentIdByParentId)
                    container.AddParentIDTo(list);
                else
                    container.AddIDTo(list);
            }
            return list;
        }

        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            // Reactors are registered on the raw container ids, not on parent ids; the result is
            // true only if there is at least one.
            var list = GetDependsOn(false, false);
            idsFrom.AddRange(list);
            return list.Count != 0;
        }

        public override hresult OnUpdate()
        {
            bool prologFlag = default;
            hresult prologResult = default, epilogResult = default;
            // If the prolog declines, the update is skipped and the prolog result is returned.
            if (!_UpdateProlog(ref prologFlag, ref prologResult, ref epilogResult, null))
                return prologResult;

            var result = prologResult;
            // Variables are refreshed only when geometry changed, and always before the subclass
            // Update hook.
            if (GeomChanged) UpdateVariables();
            Update();
            _Update_ProcessPosChanged_ForProfileBaseedFeature();
            // An epilog result of s_False replaces the prolog result with epilogResult.
            if (_UpdateEpilog(null) == hresult.s_False) result = epilogResult;
            return result;
        }

        /// <summary>
        /// Empty hook, called from OnUpdate after a geometry change and at the end of a suppressed
        /// preview.
        /// </summary>
        protected virtual void UpdateVariables()
        {
        }

        public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lFlag)
        {
            if (!SmUtils.CanExecute(false, DbEntity)) return AccessDeniedResult;

            // When the status bit is clear, none of the undo, UI or system-variable handling below
            // takes place.
            if (((int)DbEntity.StatusFlags & StatusFlagMask) == 0) return base.OnEdit(pnt, lFlag);

            // The previous value is captured before the override so that the outer finally can
            // restore it even if an exception escapes.
            var previousValue = (bool)McNativeGate.GetSystemVariable(EditSystemVariable);
            McNativeGate.SetSystemVariable(EditSystemVariable, false);
            try
            {
                _EditProlog_ForProfileBaseedFeature();
                Service.BeginEdit3dItem(ID);
                McObjectManager.UpdateAll();
                var result = hresult.s_False;
                // Everything the UI changes sits inside this undo point; any result other than
                // s_Ok rolls it back.
                using (var undoPoint = new McUndoPoint())
                {
                    undoPoint.Start();
                    try
                    {
                        if (DependencyInjection.ServiceProvider.Services.GetService<UICreator>(this).RunUI())
                            result = hresult.s_Ok;
                        // m_isBuilt reflects the latest BuildFeature3dModel; if that produced no
                        // solid, the edit counts as failed and is undone.
                        if (!m_isBuilt)
                            result = hresult.s_False;
                    }
                    catch (Exception exception)
                    {
                        Logger.LogError(exception, "Ошибка редактирования {0}", this._SystemName);
                        result = hresult.e_Fail;
                    }
                    finally
                    {
                        if (result != hresult.s_Ok)
                        {
                            undoPoint.Undo();
                        }
                        else
                        {
                            // Only a successful edit leaves create mode and clears the profile
                            // cache.
                            CreateModeFeature = false;
                            ReleaseProfileCache();
                        }
                    }
                }
                // The edit epilog and EndEdit3dItem run after the undo scope, whether the edit
                // succeeded or was rolled back.
                _EditEpilog_ForProfileBaseedFeature();
                Service.EndEdit3dItem(ID);
                return result;
            }
            finally
            {
                McNativeGate.SetSystemVariable(EditSystemVariable, previousValue);
            }
        }

        public override hresult OnEvent(McEntity.Events ev, object param)
        {
            // The base handler always runs first; its result is ignored and this method always
            // returns s_Ok.
            base.OnEvent(ev, param);
            if (ev == ReorderCheckEvent)
            {
                var parentDbEntity = DbEntity.ParentId.GetObjectOfType<McDbEntity>();
                if (parentDbEntity is not null)
                {
                    var childrenIds = parentDbEntity.ChildrenIds;
                    // Applies only when this feature is the last child and has a sibling before
                    // it; for children [A, R, this], R is the one checked.
                    if (childrenIds is not null && childrenIds.Count >= 2 && childrenIds.Last() == ID)
                    {
                        var reamer = childrenIds[childrenIds.Count - 2].GetObjectOfType<SmReamer>();
                        // A reamer that builds to a separate part and is not beyond the end of the
                        // part has SetOrderObjBefore called with this feature's id.
                        if (reamer is not null && !reamer.IsBeyondEndOfPart && reamer.IsBuildToSeparatePart)
                            reamer.SetOrderObjBefore(ID, false);
                    }
                }
            }
            return hresult.s_Ok;
        }

        #region Мое

        /// <summary>
        /// Reads only the base-class data, without this class's version header, key-version field
        /// and block end.
        /// </summary>
        protected hresult OldRead(McStream stream)
        {
            return base.read(stream);
        }

        public Mc3dSolid Solid => Cast<Mc3dSolid>();

        /// <summary>
        /// Применяется в проверке хвоста дерева построения
        /// </summary>
        public FeatureEntity FeatureEnt => this;

        /// <summary>
        /// Свойство Bends у IBends используется инджекцией
        /// </summary>
        protected IEnumerable<SheetMetalBend> GetBends()
        {
            // Subclasses that do not implement IBends yield an empty sequence rather than null.
            if (this is IBends bendss)
            {
                return bendss.Bends;
            }
            else
            {
                return Enumerable.Empty<SheetMetalBend>();
            }
        }

        protected void AddToGeometryContainerCollection(IGeometryContainer container)
        {
            m_geometryContainers.Add(container);
        }

        /// <summary>
        /// The new container is appended at the end, so the collection's order changes; it is added
        /// even if the old one was not present.
        /// </summary>
        protected void ReplaceGeometryContainerInCollection(IGeometryContainer oldCnt, IGeometryContainer newCnt)
        {
            m_geometryContainers.Remove(oldCnt);
            m_geometryContainers.Add(newCnt);
        }

        /// <summary>
        /// Завершает чтение всех его фичей и попутно наследников.
        /// </summary>
        protected hresult EndRead()
        {
            var hr = _EndRead();

            // Any failure from _EndRead is reported as e_Fail, whatever its code.
            if (hr.IsFailure()) return hresult.e_Fail;

            // A feature that was loaded from a stream is in edit mode from then on.
            if (CreateModeFeature) CreateModeFeature = false;

            return hresult.s_Ok;
        }

        public override hresult write(McStream stream)
        {
            // Версия 1 - запись параметров для 3д гиба существует при операциях - сгиб по списку линий, отрезка
            if (!stream.PutVersion(1, 0)) return hresult.e_Fail;
            // The order of writes (version, base data, key-version int, block end) must match the
            // order of reads in read.
            if (base.write(stream).IsFailure()) return hresult.e_Fail;
            if (!stream.PutInt(m_refKeyAlgorithmVersion + (m_nessesaryIncrementRKAlogithmVersion ? 1 : 0))) return hresult.e_Fail; // 95.69.10
            if (!stream.WriteVersionBlockEnd()) return hresult.e_Fail;
            return hresult.s_Ok;
        }

        public override hresult read(McStream stream)
        {
            // Returns IncompatibleVersionResult instead of e_Fail when the header cannot be read.
            if (!stream.GetVersion(out var iPublicVersion, out _))
                return IncompatibleVersionResult;

            if (iPublicVersion != 1) return IncompatibleVersionResult;

            if (base.read(stream).IsFailure()) return hresult.e_Fail;
            // The value is stored as the read version, not the constructor version, so
            // _IsRefKeyGeneratorAlgoChanged reports a mismatch until the next build.
            if (!stream.GetInt(out m_readRkAlgorithmVersion)) return hresult.e_Fail;
            if (!stream.ReadVersionBlockEnd()) return hresult.e_Fail;
            return hresult.s_Ok;
        }        

        /// <summary>
        /// The property name comes from the expression through Util.GetNameOf; nothing is raised
        /// when there are no subscribers.
        /// </summary>
        protected virtual void NotifyPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(Util.GetNameOf(property)));
            }
        }

        protected virtual void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        internal virtual IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
        {
            // The default algorithm receives the topology items of the created solid that do not
            // overlap the parent solid; BendsData is not used here.
            this.OverlappingGeometry.CompareGeometry(createdSolid, parentSolid);

            return new DefaultRKAlgorithm(this.OverlappingGeometry.NotOverlappingTopologyItems, createdSolid);
        }

        internal virtual void Rebuild()
        {
            // Suppressed features are skipped; a failed DbEntity.Update is only logged as a
            // warning.
            if (IsSuppressed) return;
            if (!DbEntity.Update()) Logger.LogWarning("Не удалось перестроить {0}.", _SystemName);
        }        

        protected virtual void Update()
        {
        }

        /// <summary>
        /// Empty hook, called by BuildFeature3dModel with the final solid, after the ref keys and
        /// any subtraction, and only when the feature is not suppressed.
        /// </summary>
        protected virtual void CreateBends(MbSolid oldSolid,
                                           MbSolid newSolid,
                                           SmC3dBendsData BendsData)
        { }

        /// <summary>
        /// Cylindrical, ruled, conical and spherical inner faces produce bends.
        /// </summary>
        protected List<SheetMetalBend> CreateBendsBySurfaces(MbSolid solid,
                                                             double coefficient)
        {
            var vec = new List<SheetMetalBend>();
            var cuttingBends = new MbFace_RPArray();
            var creratedCuttingBends = new MbFace_RPArray();
            var faces = new List<MbFace>();

            // Only faces whose name marks an inner bend are kept, so every remaining face is
            // examined by surface type.
            solid.GetFaces(faces);

            faces =
                faces
                .Where(o => o.name.IsInnerBend())
                .ToList();

            for (int i = 0, n = faces.Count(); i < n; i++)
            {
                var innerFace = faces[i];
                if (innerFace is null) continue;

                var form = innerFace.surface.GetSurface().IsA();
                switch (form)
                {
                    case MbeSpaceType.c3d_cylinder:
                    case MbeSpaceType.c3d_ruled:
                    case MbeSpaceType.c3d_cone:
                        var outerFace = ActionSheet.FindPairBendFace(innerFace);
                        if (outerFace is null) continue;

                        double coneAngle = 0d;

                        // Only a cone surface contributes a cone angle; every other type keeps 0.
                        if (form == MbeSpaceType.c3d_cone && innerFace.surface.GetSurface() is MbConeSurface con)
                            coneAngle = con.angle;

                        double angle = 0d;

                        // For a cylindrical or ruled bend the angle is taken from the two planar sheet
                        // faces next to its edges; with any count but two it stays 0.
                        if (form == MbeSpaceType.c3d_cylinder || form == MbeSpaceType.c3d_ruled)
                        {
                            var twoFacesOfEdge =
                                innerFace.GetAllEdges()
                                .SelectMany(o => o.GetFaces())
                                .Where(o => !o.EqualsPtr(innerFace)
                                            && o.IsSheetFace()
                                            && o.IsPlanar())
                                .ToList();
                            // If AngleWithFace fails, angle stays 0; Math.Abs turns a signed
                            // result such as -90 into 90.
                            if (twoFacesOfEdge.Count == 2)
                                if (twoFacesOfEdge[0].AngleWithFace(twoFacesOfEdge[1], ref angle))
                                    angle = Math.Abs(angle);
                        }

                        // Each bend is owned by this feature's id and takes its radius from the
                        // inner face's surface.
                        var sm = new SheetMetalBend(ID)
                        {
                            Angle = angle,
                            Coefficient = coefficient,
                            ConeAngle = coneAngle,
                            Radius = innerFace.surface.GetRadius(),
                            OuterFace = new MbFace_RPArray() { outerFace },
                            InnerFaces = new MbFace_RPArray() { innerFace },
                        };

                        vec.Add(sm);
                        break;

                    case MbeSpaceType.c3d_sphere:
                        var cuttingOuterFace = ActionSheet.FindPairBendFace(innerFace);
                        if (cuttingOuterFace is not null)
                        {
                            cuttingBends.Add(innerFace);
                            creratedCuttingBends.Add(cuttingOuterFace);
                        }

                        break;
                }
            }

            // All paired sphere faces are merged into one bend with angle, cone angle and radius
            // set to 0.
            if (cuttingBends.Count() > 0)
            {
                var cuttingFaces = new SheetMetalBend(ID)
                {
                    Angle = 0d,
                    Coefficient = coefficient,
                    ConeAngle = 0d,
                    Radius = 0d,
                    OuterFace = creratedCuttingBends,
                    InnerFaces = cuttingBends,
                };

                vec.Add(cuttingFaces);
            }

            return vec;
        }

        protected MbSolid GetParentSolidC3D()
        {
            // Returns null when there is no parent or no host solid.
            if (DbEntity.ParentId.IsNull || HostSolid is null) return null;

            var solidPtr = HostSolid._Get3dModelFromModeler();

            // A zero pointer from the modeller also gives null instead of wrapping an empty solid.
            if (solidPtr.ToInt64() == 0) return null;

            return new MbSolid(solidPtr.RefItemFromNativePtr());
        }

        /// <summary>
        /// Сбрасывает кэш профилей из-за этой фичи. 
        /// </summary>
        private void ReleaseProfileCache()
        {
            // Clears the whole shared ProfileCache service, not only the entries of this feature.
            DependencyInjection.ServiceProvider.Services.GetService<ProfileCache>().Clear();
        }
        #endregion Мое        

        private void ShowSolidPreview()
        {
            // Works only on a suppressed feature: it builds from the parent solid and shows the
            // result as transient edges without changing the model.
            if (IsSuppressed)
            {
                var solid = DbEntity.ParentId.IsNull ? null : GetParentSolidC3D();

                MbSolid unsuppressedSolid = null;
                m_transientGraphics.HideAll();

                var hasSetSubtract = false;
                var res = solid is not null
                          && BuildSolid(solid, ref unsuppressedSolid, out hasSetSubtract, out _) == MbResultType.mbOk;

                // OnBuilt reports preview success in the same way a real build does.
                OnBuilt?.Invoke(this, res);

                if (res)
                {
                    // Mirrors the build's subtraction of the created solid from the parent; if
                    // that gives no solid, an error is shown and no edges are drawn.
                    if (hasSetSubtract)
                    {
                        MbSolid resultSolid = null;
                        MbBooleanOperationParams operationParams = new MbBooleanOperationParams(OperationType.BT_SUBTRACTION, true, new MbSNameMaker(default, default, default));
                        ActionSolid.BooleanResult(solid, MbeCopyMode.NewWithSameNames, unsuppressedSolid, MbeCopyMode.NewWithSameNames, operationParams, ref resultSolid);
                        unsuppressedSolid = resultSolid;
                        if (unsuppressedSolid is null)
                            McNotificator.CreateMessage(Strings.console_errorBuildFeature, NotificationEnumMgd.ntError);
                    }                   

                    var edges = new List<MbCurveEdge>();
                    unsuppressedSolid?.GetEdges(edges);

                    // Only real edges are shown, each orange at 0.5 transparency.
                    foreach (var edge in edges.Where(x => x.IsAnEdge()).Select(x => x.GetEntityGeometry()))
                    {
                        edge.Color = m_previewEdgeColor;
                        edge.Transparency = m_previewTransparent;
                        m_transientGraphics.Show(edge);
                    }
                }
                else
                {
                    McNotificator.CreateMessage(Strings.console_errorBuildFeature, NotificationEnumMgd.ntError);
                }

                // The view is refreshed and variables updated whether or not the preview
                // succeeded.
                McDocument.ActiveDocument.ActiveView.Update();
                UpdateVariables();
            }
        }

        #region C3dFeatures

        /// <summary>
        /// Makes the service fetch FEV geometry for every FEV id held by single and group
        /// containers; other container kinds and non-FEV ids are skipped.
        /// </summary>
        public void QueryFevGeometryDependsOn()
        {
            foreach (var container in m_geometryContainers)
            {
                if (container is FEVContainer fev)
                {
                    QueryFevGeometryDependsOn(fev.ID);
                }
                else if (container is FEVContainerGroup cfev)
                {
                    foreach (var item in cfev.IDs)
                    {
                        QueryFevGeometryDependsOn(item);
                    }
                }
            }
        }

        private void QueryFevGeometryDependsOn(McObjectId objId)
        {
            if (objId.IsFEV)
            {               
                Service.GetFEVGeometry(objId);
            }            
        }
        
        /// <summary>
        /// Вызывается не во время FB, а в ходе получения класса GeometryContainer, невысоким процессом C3D 
        /// </summary>
        public override EntityGeometry OnQueryStoredGeometryOfFevDependency(McObjectId idFEV)
        {
            // Returns the stored WCS geometry of the first container, single or inside a group,
            // whose id equals idFEV; null if none matches.
            foreach (var container in m_geometryContainers)
            {
                if (container is FEVContainer fevContainer)
                {
                    var geometry = OnQueryStoredGeometryOfFevDependency_internal(idFEV, fevContainer);
                    if (geometry != null) return geometry; //В одном хозяйстве между собой все контейнеры не используют одинаковые Id             
                }
                    
                if (container is FEVContainerGroup fevGroupContainer)
                {
                    foreach (var item in fevGroupContainer.FEVContainers)
                    {
                        var geometry = OnQueryStoredGeometryOfFevDependency_internal(idFEV, item);
                        if (geometry != null) return geometry;
                    }
                }
            }

            return null;
        }

        private EntityGeometry OnQueryStoredGeometryOfFevDependency_internal(McObjectId idFEV, FEVContainer fevCnt)
        {
            if (fevCnt.ID == idFEV)
            {
                return fevCnt.Geometry_wcs;
            }
            return null;
        }
        #endregion C3dFeatures        

        /// <summary>
        /// Example with min 0, max 10 and an in-object value of 5: a variable value of 12 resets
        /// the expression to "5" and returns false; a value within Tol3d.EqualPoint of 5 returns
        /// false; 7 becomes the new value and returns true.
        /// </summary>
        public bool ProcessReactorForVariable(DocumentVariablesManager dvm, McCustom3dFeature.ReactorType EventType,
                                              McObjectId reactorObject, McObjectId objectVariableId,
                                              ref double varValueInObject,
                                              double minValue, double maxValue)
        {
            // Only the reactor of the variable's own object is handled, and only when a variables
            // manager is present.
            if ((dvm is null) || (reactorObject != objectVariableId)) return false;

            if (!dvm.GetVariableValue(objectVariableId, out var varValue)) return false;

            if ((varValue < minValue) || (varValue > maxValue))
            {
                dvm.SetVariableExpression(objectVariableId, varValueInObject.ToString()); //cause to off-reactor
                return false;
            }

            if (varValue.FEQ(varValueInObject, Service.Tol3d.EqualPoint)) return false;

            // A general reactor marks the geometry as changed; an erased reactor calls
            // TryModify(0u) before the new value is taken.
            if (EventType == ReactorType.ReactorGeneral) GeomChanged = true;
            else if (EventType == ReactorType.ReactorErased)
            {
                TryModify(0u);
                objectVariableId = McObjectId.Null; //force off-reactor
            }
            varValueInObject = varValue;
            return true;
        }

        /// <summary>
        /// Вызывается при процессе построения 3d фичи в другом процессе.
        /// </summary>
        public override nint BuildFeature3dModel(nint TargetModel3d_wcs)
        {
            try
            {
                // Previous preview edges are hidden and the result reset, so an exception leaves
                // mbLater in the log.
                m_transientGraphics.HideAll();
                m_buildResult = MbResultType.mbLater;
                var parentSolid = new MbSolid(TargetModel3d_wcs.RefItemFromNativePtr());
                MbSolid createdSolid = null;
                m_buildResult = BuildSolid(parentSolid, ref createdSolid, out var hasSetSubtract, out var BendsData);

                // m_isBuilt depends only on whether a solid exists, not on the result code.
                m_isBuilt = createdSolid is not null;
               
                var res = createdSolid is not null;

                OnBuilt?.Invoke(this, res);

                //Уведомляем пользователя об ошибке построения фич        
                if (!res)
                {
                    McNotificator.CreateMessage(Strings.console_errorBuildFeature, NotificationEnumMgd.ntError);
                }

                // A null solid, or a result other than mbOk or mbNewEntity, returns a zero pointer
                // to the host.
                if (createdSolid is null || (m_buildResult != MbResultType.mbOk &&
                                             m_buildResult != MbResultType.mbNewEntity))
                {
                    McContext.ShowNotification(Strings.console_errorBuildFeature);
                    return IntPtr.Zero;
                }

                // A suppressed feature returns the created solid unchanged, with no ref keys, no
                // subtraction and no bends.
                if (!IsSuppressed)
                {
                    // The algorithm is disposed when the block ends; an override may return null,
                    // and then nothing is run.
                    using (var refKeyAlgorithm = GetRefKeyAlgorithm(parentSolid, createdSolid, BendsData))
                    {
                        refKeyAlgorithm?.Run();

                        // When BuildSolid requests it, the parent minus the created solid becomes
                        // the result and gets ref keys assigned by the service.
                        if (hasSetSubtract)
                        {
                            MbSolid resultSolid = null;
                            MbSNameMaker names = new MbSNameMaker(default, default, default);

                            MbBooleanOperationParams operationParams = new MbBooleanOperationParams(OperationType.BT_SUBTRACTION, true, names);
                            ActionSolid.BooleanResult(parentSolid, MbeCopyMode.NewWithSameNames, createdSolid, MbeCopyMode.NewWithSameNames, operationParams, ref resultSolid);
                            Service.AssignRefKeysToNative3dModel(resultSolid.MPtr.ToNativePtr());
                            createdSolid = resultSolid;
                        }                        
                    }

                    CreateBends(parentSolid, createdSolid, BendsData);
                }

                return createdSolid.MPtr.ToNativePtr();
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "Ошибка построения {0}", this._SystemName);
                return IntPtr.Zero;
            }
            finally
            {
                // Runs even when the build fails, so after any build attempt the stored version
                // equals the current version, including the increment flag.
                m_readRkAlgorithmVersion = getRefKeyAlgorithmVersion;
                Logger.LogInformation("Результат построения фичи {0}: {1}", this._SystemName, this.m_buildResult);
                // The overlapping-geometry instance is disposed after every build, so the next
                // access resolves a new one.
                if (m_overlappingGeometry is not null)
                {
                    m_overlappingGeometry.Dispose();
                    m_overlappingGeometry = null;
                }
            }
        }

        public void SuppressNow()
        {
            // Does nothing for a feature outside a document or one already suppressed; otherwise
            // the model is updated before the preview is drawn.
            if (DbEntity.DocumentID.IsNull || IsSuppressed) return;

            Suppress();
            McObjectManager.UpdateAll();
            ShowSolidPreview();
        }

        public void UnsuppressNow()
        {
            if (!IsSuppressed) return;
            Unsuppress();
            McObjectManager.UpdateAll();
        }

        /// <summary>
        /// Changes getRefKeyAlgorithmVersion and the value written, which can make
        /// _IsRefKeyGeneratorAlgoChanged true until the next build.
        /// </summary>
        public void setNessesaryIncrementRKAlogithmVersion(bool value) => m_nessesaryIncrementRKAlogithmVersion = value;

        #region ISmFeature

        /// <summary>
        /// Raised by both BuildFeature3dModel and the suppressed preview, with whether a solid was
        /// obtained.
        /// </summary>
        public event EventHandler<bool>? OnBuilt;

        #endregion ISmFeature
        /// <summary>
        /// Must return a result code and the created solid. The boolean is used by callers as a
        /// request to subtract the created solid from the current one, and BendsData is passed to
        /// GetRefKeyAlgorithm and CreateBends.
        /// </summary>
        protected abstract MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData);

        public override PartFeatureOperation PartOperation => PartFeatureOperation.OP_ADD;

        #region ISuppressed

        /// <summary>
        /// The data-change notification only triggers the suppressed preview, which does nothing
        /// for an unsuppressed feature.
        /// </summary>
        public void SetDataChangeFlag() => ShowSolidPreview();

        #endregion ISuppressed

        public override bool IsBuildInGCS => true;
        
    }
}
