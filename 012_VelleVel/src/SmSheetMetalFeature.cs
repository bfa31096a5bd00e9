/*
 * Provides the shared base of sheet-metal 3D features: a subclass builds its body in BuildSolid,
 * and BuildFeature3dModel wraps that with reference-key assignment, an optional union with the
 * parent body and bend creation. A reference-key algorithm version is kept twice: as the effective
 * value (constructor value plus an optional increment) and as the value read from the stream.
 * write stores the first, read loads the second, and each build attempt makes them equal.
 * Registered geometry containers feed reactor handling, dependency lists and stored FEV geometry.
 * Entities flagged WAS_NEW are edited through a UI inside an undo point, and a suppressed feature
 * shows its would-be body as transient edges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using VelleVel.DependencyInjection;
using VelleVel.Exceptions;
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using VelleVel.Selectors;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Graphics;
using Pelvira.Mc3D;
using BelneNor;
using Colors = System.Drawing.Color;
using static Pelvira.ApplicationServices.McNativeGate;
using static Pelvira.AplicationServices.McNotificator;
using static Pelvira.McObjectId;
using static Pelvira.Mc3D.Service;
using static Pelvira.Util;

namespace VelleVel {
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Subclasses implement BuildSolid, which takes the current parent body and fills createdSolid,
    /// returns a result code, asks through NeedToUniteCreateSolid for a union with the parent, and
    /// hands BendsData on to GetRefKeyAlgorithm and CreateBends. They may also override Update,
    /// UpdateVariables, CreateBends and GetRefKeyAlgorithm, while this base drives rebuild,
    /// serialization, editing and preview around them.
    /// </summary>
    public abstract class SmSheetMetalFeature : McCustom3dFeature, IChangingGeometry, INotifyPropertyChanged, ISuppressed, ISmFeature {
        public const double AngleToleranceDegrees = 5.729577951308232e-05;

        public const int Digits = 4;

        /// <summary>
        /// Tolerance for coefficient values, paired with the upper bound MaxCoefficient of 1.
        /// </summary>
        public const double CoefficientTolerance = 0.0001;

        public const double MaxCoefficient = 1d;

        /// <summary>
        /// Angles range up to a full turn of 360 degrees.
        /// </summary>
        public const double MaxAngle = 360d;

        /// <summary>
        /// Slopes span a symmetric range from -90 to 90 degrees.
        /// </summary>
        public const double MinSlope = -90d;

        public const double MaxSlope = 90d;

        /// <summary>
        /// Lengths may be negative; the range is symmetric, from -5e7 to 5e7.
        /// </summary>
        public const double MinLength = -5e+07;

        public const double MaxLength = 5e+07;

        /// <summary>
        /// Smallest radius, 0.0002, is twice MinStep.
        /// </summary>
        public const double MinRadius = 0.0002;

        public const double MinStep = 0.0001;

        /// <summary>
        ///     Построение тела фичи
        /// </summary>
        protected abstract MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData);

        /// <summary>
        /// Preview edges drawn while the feature is suppressed get half transparency and an orange
        /// color; see ShowSolidPreview.
        /// </summary>
        private readonly double m_previewTransparent = 0.5;

        private readonly Colors m_previewEdgeColor = Colors.Orange;

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="refKeyAlgorithmVersion">Версия алгоритма присвоения REFключей</param>
        protected SmSheetMetalFeature(int refKeyAlgorithmVersion) {
            // New instances start in create mode; EndRead and a successful OnEdit clear it.
            CreateModeFeature = true;

            SysFlags |= SysFlag.SF_CUSTOM_FEATURES;

            // Fixed for the object's lifetime; the value actually in effect is
            // getRefKeyAlgorithmVersion, which may add one to it.
            m_refKeyAlgorithmVersion = refKeyAlgorithmVersion;
        }

        /// <summary>The version as an unsigned number (SmJalousie passes its operation kind).</summary>
        protected SmSheetMetalFeature(uint refKeyAlgorithmVersion) : this((int)refKeyAlgorithmVersion) { }

        /// <summary>Feature flags that double as reference-key algorithm versions.</summary>
        public static class SmFeatureFlags
        {
            public const int cff_TreeParallel = 7;
        }

        /// <summary>
        ///     Процесс создания/редактирования фичи
        /// </summary>
        public bool CreateModeFeature { get; private set; }

        /// <summary>
        ///     Графика для 3D preview
        /// </summary>
        private readonly McTransientGraphics m_transientGraphics = new McTransientGraphics();

        /// <summary>
        ///     Результат построения фичи.
        /// </summary>
        private MbResultType m_buildResult = MbResultType.rt_Error;

        /// <summary>
        ///     Наборы данных, включая геометрические, используемых для независимого построения фичи
        /// </summary>
        private List<IGeometryContainer> m_geometryContainers = new List<IGeometryContainer>();

        /// <summary>
        /// Объект сравнения геометрии перед и после построения
        /// </summary>
        private IOverlappingGeometry m_overlappingGeometry;


        /// <summary>
        ///     Версия алгоритма присвоения ключей, сформированных при построении фичи.
        /// </summary>
        private readonly int m_refKeyAlgorithmVersion;

        /// <summary>
        /// Версия алгоритма присвоения ключей, сохранённая во время записи фичи.
        /// </summary>
        private int m_readRkAlgorithmVersion = 1;


        public readonly Guid m_variableGuid = new Guid("0000002F-3D3D-AAAA-AAAA-050B00000000");

        /// <summary>
        /// Set by BuildFeature3dModel to whether the last build produced a body; OnEdit treats a
        /// false value as a failed edit and rolls it back.
        /// </summary>
        private bool m_isBuilt = false;

        /// <summary>
        /// флаг для обеспечения перегенерации REFKEY в связи с выявленными недчётами в предыдущих версиях программы
        /// </summary>
        private bool m_nessesaryIncrementRKAlogithmVersion = false;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Effective version: the constructor's version plus one when the increment flag is set,
        /// e.g. 3 with the flag gives 4. write stores this value and BuildFeature3dModel copies it
        /// into m_readRkAlgorithmVersion.
        /// </summary>
        public int getRefKeyAlgorithmVersion => m_refKeyAlgorithmVersion + (m_nessesaryIncrementRKAlogithmVersion ? 1 : 0);

        /// <summary>
        /// Объект сравнения геометрии перед и после построения
        /// </summary>
        public IOverlappingGeometry OverlappingGeometry =>
            m_overlappingGeometry ?? (m_overlappingGeometry = ServiceProvider.Services.GetService<IOverlappingGeometry>());

        /// <summary>
        /// True while the version read from the stream differs from the effective one, e.g. a file
        /// saved with 1 and read by a feature whose effective version is 2. It stays true until the
        /// next build attempt, whose finally block aligns the two values.
        /// </summary>
        public override bool _IsRefKeyGeneratorAlgoChanged => !(m_readRkAlgorithmVersion == getRefKeyAlgorithmVersion);

        /// <summary>
        ///     Проверка назначения исполнений детали (последняя модель с неразвернутым элементом; остальные - развертка)
        /// </summary>
        public bool PartHasSeparateBodyFlattenFeature {
            // Walks the children of this feature's parent entity, skipping this feature, and
            // reports whether any of them is an SmReamer built to a separate part. Without a
            // parent entity the answer is false.
            get {
                McDbEntity parentPart = this.DbEntity.ParentId.GetObjectOfType<McDbEntity>();
                if (parentPart == null)
                    return false;

                foreach (McObjectId childId in parentPart.ChildrenIds) {
                    if (childId != ID) {
                        SmReamer reamer = childId.GetObjectOfType<SmReamer>();
                        if (reamer != null && reamer.IsBuildToSeparatePart) {
                            return true; }
                    }
                }
                return false; }
        }

        /// <summary>
        /// Квант, отвечающий за возможность эксклюзивных опреаций с фичами (добавление/удаление/перестановка + модификация результирующего тела)
        /// </summary>
        public override PartFeatureOperation PartOperation => PartFeatureOperation.PFO_BOOLEAN;

        public override bool IsBuildInGCS => true;

        /// <summary>
        /// Resolves a face to the bend that owns it by searching the root features that produced
        /// the face before its creation, in order. Features that do not implement IBends are
        /// skipped. The first feature that does implement it decides the answer, and a feature with
        /// no bends yields null.
        /// </summary>
        public static SheetMetalBend FindBendByFaceIdOrNull(McObjectId faceId) {
            var rootFeaturesIds = new McObjectId[] {};
            // The array is filled through ref; when it comes back empty the method returns null at
            // once.
            faceId.GetRootFeaturesForFEV(ref rootFeaturesIds, RootFeatureSearchMode.RFSM_BEFORE_FEATURE_CREATION);
            int rootFeaturesCount = rootFeaturesIds.Length;
            if (rootFeaturesCount == 0) {
                return null; }
            for (int i = 0; i < rootFeaturesCount; i++) {
                McObjectId featureId = rootFeaturesIds[i];
                var feature = featureId.GetObjectOfType<SmSheetMetalFeature>();
                if (feature is IBends bends) {
                    var bendsList = bends.Bends.ToList();
                    if (bendsList.Count > 0) {
                        if (bendsList.Count > 1) {

                            //REFKEY может относиться к одной и той же модели, но разным версиям свойств в истории
                            //корректируем так, чтобы НакладнойПрофиль соответствовал именно нашей подошве, а не любой старой модели

                            McObjectId faceIdActualSubstApplied = McObjectId.FromRefKey(faceId.ParentId, faceId.RefKey).Actualize();
                            // With several bends, the one whose inner faces include the actualized
                            // face wins; if none matches, the first bend of the list is returned.
                            var currentBends = bendsList.Where(x => x.ContainsInnerFaceWithId(faceIdActualSubstApplied)).ToList();
                            if (currentBends.Count > 0) {
                                return currentBends[0];
                            } }

                        return bendsList[0]; }
                    return null; }
            }
            return null;
        }

        /// <summary>
        /// Builds the modeller's bend array from picked faces. Each face named as an inner bend
        /// that belongs to a known bend is paired with its opposite face. Cone, plane and cylinder
        /// faces each yield their own bend. All spline faces are gathered into a single combined
        /// bend that takes its parameters from the bend info of the last spline face seen.
        /// </summary>
        public static MbSheetMetalBend_RPArray CreateC3dBends(IEnumerable<McObjectId> facesId) {
            if (facesId == null) {
                // A null sequence throws ArgumentNullException with the parameter's name; an empty
                // sequence returns an empty array.
                throw new ArgumentNullException(GetNameOf(() => facesId));
            }

            MbSheetMetalBend_RPArray sheetMetalBends = new MbSheetMetalBend_RPArray();
            var cylindricFaces = new MbFace_RPArray();
            var conjugatedFaces = new MbFace_RPArray();
            SheetMetalBend cylindricBendInfo = null;
            for (int i = 0, n = facesId.Count(); i < n; ++i) {
                McObjectId faceId = facesId.ElementAt(i);
                //FEV-фейс
                if (!faceId.IsNull) {
                    MbFace face = faceId.ConvertToC3D<MbFace>();
                    if (face != null && face.name.IsInnerBend()) {
                        //один из FEV-фейсов гиба
                        SheetMetalBend bendInfo = FindBendByFaceIdOrNull(faceId);
                        if (bendInfo != null) {
                            // The kind of the underlying surface decides how the bend is built;
                            // surfaces of any other kind add nothing.
                            switch (((MbSpaceItem)face.surface.GetSurface()).IsA()) {
                                case MbeSpaceType.ConeSurface:
                                case MbeSpaceType.Plane:
                                case MbeSpaceType.CylinderSurface: {
                                        MbFace pairFace = ActionSheet.FindPairBendFace(face);
                                        // A face without a pair face adds no bend.
                                        if (pairFace != null) {
                                            var bend = new MbSheetMetalBend(face, pairFace, bendInfo.Coefficient, bendInfo.Radius, bendInfo.Angle, bendInfo.ConeAngle);
                                            sheetMetalBends.Add(bend); }
                                    }
                                    break;
                                case MbeSpaceType.SplineSurface:
                                    // The bend info is recorded even when no pair face is found,
                                    // so the combined bend below may use it, while its face lists
                                    // contain only paired faces.
                                    cylindricBendInfo = bendInfo;
                                    MbFace pairCylindricFace = ActionSheet.FindPairBendFace(face);
                                    if (pairCylindricFace != null) {
                                        cylindricFaces.Add(face);
                                        conjugatedFaces.Add(pairCylindricFace); }
                                    break; } } } } }

            // The combined bend is appended after all per-face bends, and only when at least one
            // spline face had a pair.
            if (cylindricFaces.Count() > 0 && cylindricBendInfo != null) {
                var cylindricBend = new MbSheetMetalBend(cylindricFaces, conjugatedFaces, cylindricBendInfo.Coefficient, cylindricBendInfo.Radius, cylindricBendInfo.Angle, cylindricBendInfo.ConeAngle);
                sheetMetalBends.Add(cylindricBend); }

            return sheetMetalBends;
        }

        /// <summary>
        /// Reports support for McStream serialization, which write and read below implement.
        /// </summary>
        public override bool SupportMcStreamSerialization() {
            return true;
        }
        /// <summary>
        /// Every insert type ends up in the parameterless overload.
        /// </summary>
        public override hresult PlaceObject(McEntity.PlaceFlags lInsertType) {
            return PlaceObject();
        }

        /// <summary>
        /// A feature that already has a document is left as it is and yields s_False. Otherwise it
        /// is added, giving E_FAIL if adding fails and S_OK on success.
        /// </summary>
        public override hresult PlaceObject() {
            if (!DbEntity.DocumentID.IsNull) {
                return hresult.s_False;
            }

            if (!McObjectManager.Add2Document(this.DbEntity)) {
                return hresult.E_FAIL;
            }

            return hresult.S_OK;
        }

        /// <summary>
        /// Only geometry-change events are handled. Each container is offered the source id, and a
        /// container that updates sets GeomChanged. Per container, the feature's ECS is also
        /// compared with its sketch profile's within Tol3d, and a mismatch sets PosChanged. With no
        /// containers neither flag is touched.
        /// </summary>
        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType) {
            if (EventType == ReactorType.RT_GEOMETRY_CHANGED) {
                //проверка объекта ссылки на изменения
                foreach (IGeometryContainer value in m_geometryContainers) {
                    if (value.UpdateGeometry(ObjFrom.ID)) {
                        GeomChanged = true;
                    }

                    if (GetECS(out Matrix3d thisEcs)) {
                        McObjectId idProfile = OnGetProfileID();
                        if (!idProfile.IsNull) {
                            // The property pattern { } both tests for a non-null SketchProfile and
                            // binds it to profile.
                            if (idProfile.GetObjectOfType<SketchProfile>() is { } profile &&
                                profile.GetECS(out Matrix3d profIcs) &&
                                !thisEcs.IsEqualTo(profIcs, Service.Tol3d)) {
                                PosChanged = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the ids of every geometry container, either replaced by their parent ids or as
        /// they are. Declared new, so a call through a base-typed reference does not reach this
        /// method.
        /// </summary>
        public new virtual List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly) {
            var ids = new List<McObjectId>();
            foreach (IGeometryContainer value in m_geometryContainers) {
                if (AutoReplaceSubentIdByParentId) {
                    value.AddParentIDTo(ids);
                }
                else {
                    value.AddIDTo(ids);
                }
            }

            return ids;
        }

        /// <summary>
        /// Appends the containers' own ids, not their parents, to idsFrom and reports whether any
        /// were added.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom) {
            var dependsOnIds = GetDependsOn(false, false);
            idsFrom.AddRange(dependsOnIds);
            return dependsOnIds.Count != 0;
        }

        /// <inheritdoc />
        /// <summary>
        /// Процесс построения фичи, расширяет стандартное поведение 3D-фичи:
        /// – Добавлен вызов процесса обновления значений переменных, если геометрия отредактирована в процессе перестроения
        /// (переменные в фичах зависят от их геометрии);
        /// – Добавлен вызов процесса метода, выполняющего все необходимые операции при изменении геометрии (пересборка) фичи.
        /// <seealso cref="McCustom3dFeature"/>
        /// </summary>
        public override hresult OnUpdate() {
            // Order matters here. The prolog may end the update early. Variables are refreshed
            // only when geometry changed, and before Update, so Update sees current sizes.
            // Position changes of a profile-based feature are handled next, then the epilog runs.
            // If the epilog returns s_False, the third out value of the prolog replaces the
            // prolog's result code.
            bool recovered = default;
            hresult retCode = default, retCodeToReturnIfDefault = default;
            if (!_UpdateProlog(out recovered, out retCode, out retCodeToReturnIfDefault, null))
                return retCode;

            hresult originResultCode = retCode;

            //без этого не обновится размер геометрии, и дальше полезут ошибки
            if (this.GeomChanged) {
                UpdateVariables(); }

            Update();

            _Update_ProcessPosChanged_ForProfileBaseedFeature();

            if (_UpdateEpilog(null) == hresult.s_False)
                originResultCode = retCodeToReturnIfDefault;

            return originResultCode;
        }

        /// <summary>
        /// Метод обновления значений переменных (ior-фич) фичи.
        /// </summary>
        protected virtual void UpdateVariables() {
        }

        /// <summary>
        ///     Команда редактирования фичи (двойным щелчком по фиче открывается)
        /// </summary>
        public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lFlag) {
            // Access is checked first. Only entities with WAS_NEW set go through the custom UI
            // below; all others get the base edit.
            if (!SmUtils.CanExecute(false, DbEntity)) {
                return hresult.e_AccessDenied;
            }

            if ((DbEntity.StatusFlags & McDbObjectStateFlags.WAS_NEW) == 0) {
                return base.OnEdit(pnt, lFlag); }

            // HIDEPRECISION is switched off for the edit and restored in the outer finally, even
            // if the prolog, the UI or the update throws.
            bool wasHidden = (bool) GetSystemVariable(SystemVariable.HIDEPRECISION);
            SetSystemVariable(SystemVariable.HIDEPRECISION, false);

            try {
                _EditProlog_ForProfileBaseedFeature();

                BeginEdit3dItem(ID);

                // The whole document is updated before the undo point starts.
                McObjectManager.UpdateAll();
                hresult exitCode = hresult.s_False;

                // The UI runs inside an undo point. A result other than S_OK rolls it back; this
                // includes an exception and a UI that returned true while the last build produced
                // no body. On success the feature leaves create mode and the profile cache is
                // cleared.
                using (var undo = new McUndoPoint()) {
                    undo.Start();
                    try {
                        if (ServiceProvider.Services.GetService<UICreator>(this).RunUI()) {
                            exitCode = hresult.S_OK;
                        }

                        if (!m_isBuilt) {
                            exitCode = hresult.s_False;
                        }
                    }
                    catch (Exception e) {
                        // Exceptions are logged with the feature's system name and turned into
                        // E_FAIL rather than rethrown.
                        Logger.LogError(e, "Ошибка редактирования {0}", _SystemName);
                        exitCode = hresult.E_FAIL;
                    }
                    finally {
                        if (exitCode != hresult.S_OK) {
                            undo.Undo();
                        }
                        else {
                            CreateModeFeature = false;
                            ReleaseProfileCache();
                        }
                    }
                }

                // The epilog and EndEdit3dItem run after the undo scope whether the edit succeeded
                // or was rolled back, but they are skipped if the prolog, BeginEdit3dItem or
                // UpdateAll throws.
                _EditEpilog_ForProfileBaseedFeature();

                EndEdit3dItem(ID);
                return exitCode;
            }
            finally {
                SetSystemVariable(SystemVariable.HIDEPRECISION, wasHidden);
            }
        }

        /// <summary>
        ///     Определение события приглушения/включения и вызов нужного метода
        /// </summary>
        public override hresult OnEvent(McEntity.Events ev, object param) {
            // The base result is discarded; this method returns S_OK for every event.
            _ = base.OnEvent(ev, param);
            //перевели фичу в разряд ближежних
            if (ev == McEntity.Events.EVENT_SETORDEROBJBEFORE) {
                // Acts when this feature is now the last child of its part and the child just
                // before it is an SmReamer built to a separate part and not beyond the part's end.
                // For example, with children [A, R, F] and F being this feature, R is checked and
                // asked to reorder around F. The Count >= 2 test keeps index Count - 2 valid.
                McDbEntity parentPart = this.DbEntity.ParentId.GetObjectOfType<McDbEntity>();
                if (parentPart is {} part) {
                    List<McObjectId> features = part.ChildrenIds;
                    if (features != null && features.Count >= 2 && features.Last() == this.ID) {
                        McObjectId preposedReamerId = features[features.Count - 2];
                        SmReamer preposedReamer = preposedReamerId.GetObjectOfType<SmReamer>();
                        if (preposedReamer != null) {
                            //если непосредственно перед фичей стоит исполнение, переставляем фичи местами, чтобы фича была в предыдущем исполнении
                            if (!preposedReamer.IsBeyondEndOfPart && preposedReamer.IsBuildToSeparatePart) {
                                preposedReamer.SetOrderObjBefore(this.ID, false);
                            }
                        }
                    }
                }
            }

            return hresult.S_OK;
        }

        public override IntPtr BuildFeature3dModel(IntPtr TargetModel3d_wcs) {
            try {
                // Any preview left from a suppressed state is hidden, and the result is reset to
                // rt_Error, so an exception before BuildSolid returns still logs an error result.
                m_transientGraphics.HideAll();
                m_buildResult = MbResultType.rt_Error;

                // The target model arrives as a native pointer and is wrapped as the parent body
                // handed to BuildSolid.
                var parentSolid = new MbSolid(SmUtils.RefItemFromNativePtr(TargetModel3d_wcs));
                MbSolid createdSolid = null;

                m_buildResult = BuildSolid(parentSolid, ref createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData);

                // OnBuilt subscribers learn whether a body exists before the result code is
                // checked, so a body that came with a failing code still reports true.
                m_isBuilt = createdSolid != null;
                OnBuilt?.Invoke(this, m_isBuilt);

                // Console errors are shown only for entities with WAS_NEW set and outside testing
                // mode.
                bool contextNotificationsEnabled = (this.DbEntity.StatusFlags & McDbObjectStateFlags.WAS_NEW) != 0;

                if (m_buildResult != MbResultType.rt_Success && !McContext.TestingMode && contextNotificationsEnabled) {
                    CreateMessage(Strings.console_errorBuildFeature, NotificationEnumMgd.Error);
                }

                // Failure means either no body, or a code other than rt_Success and rt_Empty;
                // rt_Empty with a body counts as success. On failure a notification is shown and a
                // zero pointer is returned.
                if (createdSolid == null || m_buildResult != MbResultType.rt_Success && m_buildResult != MbResultType.rt_Empty) {
                    McContext.ShowNotification(Strings.console_errorBuildFeature);
                    return IntPtr.Zero;
                }
                else {
                    // A suppressed feature returns its body without reference keys, union or
                    // bends.
                    if (!this.IsSuppressed) {
                        // The algorithm runs before the union, so keys are assigned on the
                        // feature's own body; a null algorithm is skipped by the null-conditional
                        // call.
                        using (IRunnableAlgorithm refKeyAlgo = GetRefKeyAlgorithm(parentSolid, createdSolid, BendsData)) {
                            refKeyAlgo?.Run();

                            if (NeedToUniteCreateSolid) {
                                MbSolid unionResult = null;
                                var sNameMaker = new MbSNameMaker();
                                var param = new MbBooleanOperationParams(OperationType.bo_Union, true, sNameMaker);
                                // Both operands are copied. The union result gets its reference
                                // keys assigned on the native side and then replaces the created
                                // body.
                                ActionSolid.BooleanResult(parentSolid, MbeCopyMode.cm_Copy, createdSolid, MbeCopyMode.cm_Copy, param, ref unionResult);
                                Service.AssignRefKeysToNative3dModel(SmUtils.ToNativePtr(unionResult.MPtr));
                                createdSolid = unionResult;
                            }
                        }

                        // Bends are created from the final body, after any union.
                        CreateBends(parentSolid, createdSolid, BendsData);
                    }

                    return SmUtils.ToNativePtr(createdSolid.MPtr);
                }
            }
            catch (Exception e) {
                Logger.LogError(e, "Ошибка построения {0}", _SystemName);
                return IntPtr.Zero;
            }
            finally {
                // Runs on every exit, including failure and exception. After any build attempt the
                // stored version equals the current version, including the increment flag.
                m_readRkAlgorithmVersion = getRefKeyAlgorithmVersion;
                // The result is logged on every exit. The OverlappingGeometry service obtained
                // during this build is disposed and cleared, so the next build resolves a fresh
                // one.
                Logger.LogInformation("Результат построения фичи {0}: {1}", _SystemName, m_buildResult);
                if (m_overlappingGeometry != null) {
                    m_overlappingGeometry.Dispose();
                    m_overlappingGeometry = null;
                }
            }
        }


        /// <summary>
        ///     Приглушение калькулятора
        /// </summary>
        public void SuppressNow() {
            // Only a placed, unsuppressed feature is suppressed. The document is updated and the
            // preview drawn afterwards, since ShowSolidPreview draws only while IsSuppressed is
            // true.
            if (!DbEntity.DocumentID.IsNull && !IsSuppressed) {
                Suppress();
                McObjectManager.UpdateAll();

                ShowSolidPreview();
            }
        }

        /// <summary>
        ///     Включение калькулятора
        /// </summary>
        public void UnsuppressNow() {
            // Unsuppressing does not hide the preview itself; the next BuildFeature3dModel call
            // hides all transient graphics.
            if (IsSuppressed) {
                Unsuppress();
                McObjectManager.UpdateAll();

            }
        }

        /// <summary>
        /// A data change redraws the preview, which does nothing unless the feature is suppressed.
        /// </summary>
        public void SetDataChangeFlag() =>
            ShowSolidPreview();

        /// <summary>
        ///     Запись содержимого фичи
        /// </summary>
        public override hresult write(McStream stream) {
            // Layout: a version header 1.0, the base data, the effective reference-key version as
            // an int, then the block end. read expects the same order, and any failing step
            // returns E_FAIL.
            if (!stream.PutVersion((short)1, (short)0)) {
                return hresult.E_FAIL;
            }

            if (base.write(stream).IsFailure()) {
                return hresult.E_FAIL;
            }

            // Same value as getRefKeyAlgorithmVersion, e.g. 2 plus 1 with the increment flag gives
            // 3.
            if (!stream.PutInt(m_refKeyAlgorithmVersion + (m_nessesaryIncrementRKAlogithmVersion ? 1 : 0))) {
                return hresult.E_FAIL;
            }

            if (!stream.WriteVersionBlockEnd()) {
                return hresult.E_FAIL;
            }

            return hresult.S_OK;
        }

        /// <summary>
        ///     Чтение содержимого фичи
        /// </summary>
        public override hresult read(McStream stream) {
            // Only major version 1 is accepted; the minor version is read but ignored.
            if (!stream.GetVersion(out short version, out short _)) {
                return hresult.E_MCSTREAM_INVALID_SERIALIZED_DATA;
            }

            if (version != 1) {
                return hresult.E_MCSTREAM_INVALID_SERIALIZED_DATA;
            }

            if (base.read(stream).IsFailure()) {
                return hresult.E_FAIL;
            }

            // The stored version lands in m_readRkAlgorithmVersion, which
            // _IsRefKeyGeneratorAlgoChanged compares with the effective version until the next
            // build.
            if (!stream.GetInt(out m_readRkAlgorithmVersion)) {
                return hresult.E_FAIL;
            }

            if (!stream.ReadVersionBlockEnd()) {
                return hresult.E_FAIL;
            }

            return hresult.S_OK;
        }

        /// <summary>
        /// Default behaviour: the OverlappingGeometry service, resolved lazily and cached until the
        /// end of the build, compares the created body with the parent. DefaultRKAlgorithm is then
        /// built from the items that do not overlap, together with the created body.
        /// </summary>
        internal virtual IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData) {
            this.OverlappingGeometry.CompareGeometry(createdSolid, parentSolid);
            return new DefaultRKAlgorithm(this.OverlappingGeometry.NotOverlappingTopologyItems, createdSolid);
        }

        /// <summary>
        /// Suppressed features are not rebuilt; otherwise an entity update is requested.
        /// </summary>
        internal virtual void Rebuild() {
            if (IsSuppressed) {
                return;
            }

            DbEntity.Update(); // the API's Update reports no result
        }

        /// <summary>
        /// Reads only the base data, with no version header and no reference-key version.
        /// </summary>
        protected hresult OldRead(McStream stream) {
            return base.read(stream);
        }

        /// <summary>
        /// Yields an empty sequence for features that do not implement IBends.
        /// </summary>
        protected IEnumerable<SheetMetalBend> GetBends() =>
            this is IBends ? ((IBends)this).Bends : Enumerable.Empty<SheetMetalBend>();

        /// <summary>
        /// Containers registered here drive OnReactor, GetDependsOn, the FEV geometry queries and
        /// stored FEV geometry lookups.
        /// </summary>
        protected void AddToGeometryContainerCollection(IGeometryContainer container) {
            m_geometryContainers.Add(container);
        }

        /// <summary>
        /// Removes, then appends, so the new container goes to the end of the list; if oldCnt is
        /// absent, only newCnt is added.
        /// </summary>
        protected void ReplaceGeometryContainerInCollection(IGeometryContainer oldCnt, IGeometryContainer newCnt) {
            m_geometryContainers.Remove(oldCnt);
            m_geometryContainers.Add(newCnt);
        }

        /// <summary>
        /// Завершить процесс загрузки фичи.
        /// </summary>
        /// <returns>Код выполнения процесса загрузки</returns>
        protected hresult EndRead() {
            // Завершаем чтение фич и обновляем флаги состояния
            if (_EndRead().IsFailure()) {
                return hresult.E_FAIL;
            }

            // A loaded feature is never in create mode after reading finishes.
            if (CreateModeFeature) {
                CreateModeFeature = false; }

            return hresult.S_OK;
        }

        /// <summary>
        ///     Служебный метод для осуществления добавления события
        /// </summary>
        /// <param name="property">Выражение-ссылка на свойство</param>
        /// <typeparam name="T">Тип, к которому относится свойство</typeparam>
        protected virtual void NotifyPropertyChanged<T>(Expression<Func<T>> property) {
            // The expression is turned into a property name by GetNameOf before the event is
            // raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(GetNameOf(property)));
        }

        /// <summary>
        /// Служебный метод для осуществления добавления события
        /// </summary>
        /// <param name="propertyName">Имя свойства</param>
        protected virtual void NotifyPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        ///     Обновить данные фичи, связанные с другими данными и она сама
        /// </summary>
        protected virtual void Update() {
        }

        /// <summary>
        /// Called after reference keys and any union, only for unsuppressed features; the base does
        /// nothing.
        /// </summary>
        protected virtual void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData BendsData) {
        }

        #region MbFaces Processing

        /// <summary>
        /// Scans every face of the body named as an inner bend. Cylinder and cone faces with a pair
        /// face each become a bend with the given coefficient. Spline faces with a pair are
        /// gathered into one extra bend whose angle, radius and cone angle are zero.
        /// </summary>
        protected List<SheetMetalBend> CreateBendsBySurfaces(MbSolid solid, double coefficient) {
            var newSheetMetalBends = new List<SheetMetalBend>();
            var innerFaces = new List<MbFace>();
            solid.GetFaces(innerFaces);
            innerFaces = innerFaces.Where(o => o.name.IsInnerBend()).ToList();

            //в данной переменной будут храниться внутренние гибовые грани - лексикографически левые для гибов с цилиндрической формой(BEND_CYLINDRIC)
            var cylindricFaces = new MbFace_RPArray();
            //копланарные цилиндрическим гранях для этих внутренних
            var conjugatedFaces = new MbFace_RPArray();

            for (int i = 0, n = innerFaces.Count(); i < n; ++i) {
                MbFace innerFace = innerFaces[i];
                if (innerFace != null) {
                    switch (((MbSpaceItem)innerFace.surface.GetSurface()).IsA()) {
                        case MbeSpaceType.ConeSurface:
                        case MbeSpaceType.CylinderSurface: {
                                MbFace outerFace = ActionSheet.FindPairBendFace(innerFace);
                                if (outerFace != null) {
                                    double coneAngle = 0;
                                    // The cone angle is taken only from cone surfaces; cylinders
                                    // keep 0.
                                    if (((MbSpaceItem)innerFace.surface.GetSurface()).IsA() == MbeSpaceType.ConeSurface
                                        && innerFace.surface.GetSurface() is MbConeSurface cone) {
                                            coneAngle = cone.angle; }

                                    var angle = 0.0;
                                    // For a cylinder, the bend angle is the absolute angle between
                                    // the two planar sheet faces that share its edges. With any
                                    // other count of such faces, or when the angle query fails,
                                    // the angle stays 0. Cones always keep 0.
                                    if (((MbSpaceItem)innerFace.surface.GetSurface()).IsA() == MbeSpaceType.CylinderSurface) {
                                            var copaningFaces = innerFace.GetAllEdges()
                                                .SelectMany(o => o.GetFaces())
                                                .Where(o => !o.EqualsPtr(innerFace) && o.IsSheetFace() && o.IsPlanar()).ToList();
                                            if (copaningFaces.Count == 2 && copaningFaces[0].AngleWithFace(copaningFaces[1], ref angle)) {
                                                angle = Math.Abs(angle);
                                    }}

                                    // The radius comes straight from the inner surface, and each
                                    // bend holds exactly one inner face and one outer face.
                                    var bend = new SheetMetalBend(this.ID) {
                                        Angle = angle,
                                        Coefficient = coefficient,
                                        ConeAngle = coneAngle,
                                        Radius = innerFace.surface.GetRadius(),
                                        OuterFace = new MbFace_RPArray { outerFace },
                                        InnerFaces = new MbFace_RPArray { innerFace }
                                    };

                                    newSheetMetalBends.Add(bend); }
                            }
                            break;
                        case MbeSpaceType.SplineSurface: {
                                MbFace pairCylindricFace = ActionSheet.FindPairBendFace(innerFace);
                                if (pairCylindricFace != null) {
                                    cylindricFaces.Add(innerFace);
                                    conjugatedFaces.Add(pairCylindricFace);}
                            }
                            break;
                    }
                }
            }

            //рассматриваем вариант, когда у нас отсутствуют цилиндрические гибовые грани, а просто имеется сплайн
            if (cylindricFaces.Count() > 0) {
                // One bend holds all collected spline faces and their pair faces, in matching
                // order.
                var bend = new SheetMetalBend(this.ID) {
                    Angle = 0,
                    Coefficient = coefficient,
                    ConeAngle = 0,
                    Radius = 0,
                    OuterFace = conjugatedFaces,
                    InnerFaces = cylindricFaces
                };

                newSheetMetalBends.Add(bend);
            }

            return newSheetMetalBends;
        }

        /// <summary>
        ///     Вытащить родительский C3D Solid
        /// </summary>
        protected MbSolid GetParentSolidC3D() {
            // Returns null when there is no parent, no host body, or the modeller yields a zero
            // pointer.
            if (this.DbEntity.ParentId.IsNull || HostSolid == null) {
                return null;
            }

            IntPtr nativeModel = HostSolid._Get3dModelFromModeler();

            if (nativeModel.ToInt64() == 0) {
                return null;
            }

            return new MbSolid(SmUtils.RefItemFromNativePtr(nativeModel));
        }

        #endregion

        #region Предпросмотр 3D preview

        private void ReleaseProfileCache() {
            // Clears the shared ProfileCache service after a successful edit.
            ServiceProvider.Services.GetService<ProfileCache>().Clear();
        }

        /// <summary>
        /// Отрисовка преаддиктора при приглушении.
        /// </summary>
        private void ShowSolidPreview() {
            // Draws a preview only while suppressed. The body is built on the parent body and
            // united with it if BuildSolid asks. Its edges are then shown as transient graphics.
            // The view is refreshed and variables updated whether or not the build succeeded.
            if (IsSuppressed) {
                MbSolid parentPolygon = DbEntity.ParentId.IsNull ? null : GetParentSolidC3D();
                MbSolid createdSolid = null;

                m_transientGraphics.HideAll();
                bool NeedToUniteCreateSolid = false;
                // Without a parent body, BuildSolid is not called and the preview counts as
                // failed.
                bool isBuilt = parentPolygon != null && BuildSolid(parentPolygon, ref createdSolid, out NeedToUniteCreateSolid, out SmC3dBendsData BendsData) == MbResultType.rt_Success;

                OnBuilt?.Invoke(this, isBuilt);

                if (isBuilt) {
                    if (NeedToUniteCreateSolid) {
                        MbSolid unionResult = null;
                        var param = new MbBooleanOperationParams(OperationType.bo_Union, true, new MbSNameMaker());
                        ActionSolid.BooleanResult(parentPolygon, MbeCopyMode.cm_Copy, createdSolid, MbeCopyMode.cm_Copy, param, ref unionResult);
                        createdSolid = unionResult;
                        // A failed union reports an error; the null-conditional call below then
                        // collects no edges, so nothing is drawn.
                        if (createdSolid == null)
                            CreateMessage(Strings.console_errorBuildFeature, NotificationEnumMgd.Error);
                    }

                    ICollection<MbCurveEdge> coll = new List<MbCurveEdge>();
                    createdSolid?.GetEdges(coll);
                    // Only items that are edges are colored and shown.
                    foreach (EntityGeometry entityGeometry in coll.Where(x => x.IsAnEdge()).Select(x => x.GetEntityGeometry())) {
                        entityGeometry.Color = m_previewEdgeColor;
                        entityGeometry.Transparency = m_previewTransparent;
                        m_transientGraphics.Show(entityGeometry);
                    }
                }
                else {
                    CreateMessage(Strings.console_errorBuildFeature, NotificationEnumMgd.Error);
                }

                McDocument.ActiveDocument.ActiveView.Update();

                UpdateVariables();
            }
        }

        #endregion

        /// <summary>
        /// Requests geometry for every FEV id held in the containers, whether single or grouped;
        /// containers of other kinds are skipped.
        /// </summary>
        public void QueryFevGeometryDependsOn() {
            foreach (IGeometryContainer geomContainer in m_geometryContainers) {
                if (geomContainer is FEVContainer) {
                    var container = geomContainer as FEVContainer;
                    QueryFevGeometryDependsOn(container.ID);
                }
                else if (geomContainer is FEVContainerGroup) {
                    foreach (McObjectId id in (geomContainer as FEVContainerGroup).IDs) {
                        QueryFevGeometryDependsOn(id);}
                }
            }
        }

        private void QueryFevGeometryDependsOn(McObjectId objId) {
            // Only FEV ids reach GetFEVGeometry.
            if (objId.IsFEV) {
                GetFEVGeometry(objId);
            }
        }

        #region McCustom3dFeature

        /// <summary>
        /// Запросить геометрию в мировой СК, которая хранится в этой фиче для FEV с указанным ID.
        /// ВНИМАНИЕ: вызывается только для ФИЧ, а не для FEV Features!
        /// </summary>
        /// <param name="idFEV">ID фигурной стрелки (должна быть первой в дереве истории фичей в FEV Feature)</param>
        /// <returns>Геометрия FEVа в МСК. Если фича не использует указанную FEV, Null</returns>
        public override EntityGeometry OnQueryStoredGeometryOfFevDependency(McObjectId idFEV) {
            // Returns the stored world-space geometry of the first container, single or inside a
            // group, whose ID equals idFEV. Containers of other kinds are skipped, and no match
            // gives null.
            foreach (IGeometryContainer geomContainer in m_geometryContainers) {
                if (geomContainer is FEVContainer container) {
                    EntityGeometry fevGeom = OnQueryStoredGeometryOfFevDependency_internal(idFEV, container);
                    if (fevGeom != null) {
                        return fevGeom; }
                }
                else if (geomContainer is FEVContainerGroup) {
                    foreach (FEVContainer fevContainer in (geomContainer as FEVContainerGroup).FEVContainers) {
                        EntityGeometry fevGeom = OnQueryStoredGeometryOfFevDependency_internal(idFEV, fevContainer);
                        if (fevGeom != null) {
                            return fevGeom; }
                    }
                }
            }
            return null;
        }

        private EntityGeometry OnQueryStoredGeometryOfFevDependency_internal(McObjectId idFEV, FEVContainer fevCnt) {
            if (fevCnt.ID == idFEV) {
                return fevCnt.Geometry_wcs; }
            return null;
        }

        #endregion

        #region Process DocumentVariablesManager

        /// <summary>
        /// Syncs a feature value with a document variable when the reactor source is that variable.
        /// Returns false and leaves the value unchanged if the manager is null, the ids differ, the
        /// value cannot be read, or the new value equals the current one within Tol3d.EqualPoint.
        /// </summary>
        public bool ProcessReactorForVariable(DocumentVariablesManager dvm, ReactorType EventType, McObjectId reactorObject, McObjectId objectVariableId, ref double varValueInObject, double minValue = double.MinValue, double maxValue = double.MaxValue) {
            if (dvm == null || reactorObject != objectVariableId) {
                return false;
            }

            if (!dvm.GetVariableValue(objectVariableId, out double newValue)) {
                return false;
            }

            // Out-of-range values are rejected and the variable is reset to the current value as
            // text, e.g. with minValue 0, a new value of -1 and a current value of 10, the
            // expression becomes 10 again.
            if (newValue < minValue || newValue > maxValue) {
                dvm.SetVariableExpression(objectVariableId, varValueInObject.ToString());
                return false;
            }

            if (FEQ(newValue, varValueInObject, Service.Tol3d.EqualPoint)) {
                return false;
            }

            // A changed variable marks the geometry as changed; a deleted variable calls
            // TryModify; any other event only copies the value.
            if (EventType == ReactorType.RT_VAR_CHANGED) {
                GeomChanged = true;
            }
            else if (EventType == ReactorType.RT_VAR_DELETED) {
                TryModify();
                objectVariableId = McObjectId.Null;
            }

            // The new value is written back through ref only on this true path.
            varValueInObject = newValue;

            return true;
        }

        #endregion
        /// <summary>
        /// Views of this feature as a FeatureEntity and, through Cast, as an Mc3dSolid.
        /// </summary>
        public FeatureEntity FeatureEnt => this;

        public Mc3dSolid Solid => this.Cast<Mc3dSolid>();

        /// <summary>
        /// Raised by BuildFeature3dModel and ShowSolidPreview with whether a body was built.
        /// </summary>
        public event EventHandler<bool> OnBuilt;

        /// <summary>
        /// Setting the flag raises the effective reference-key version by one, which affects write
        /// and _IsRefKeyGeneratorAlgoChanged until the next build copies the value.
        /// </summary>
        public void setNessesaryIncrementRKAlogithmVersion(bool value) {
            m_nessesaryIncrementRKAlogithmVersion = value;
        }

        /// <summary>
        /// Записать ошибку на фиче.
        /// </summary>
        public void accErrorStatus(MbResultType resType, string message = "") {
            // Success and empty results record nothing. Without a message, known result codes map
            // to specific localized texts and any other code maps to a generic one. The error is
            // recorded as a Warning with the common healing action.
            if (resType == MbResultType.rt_Success || resType == MbResultType.rt_Empty) {
                return; }

            var healingActionType = HistoryItem.HealingActionType.HAT_COMMON;
            if (string.IsNullOrEmpty(message)) {
                switch (resType) {
                    case MbResultType.rt_ContourError:
                        message = Strings.SmBuildResult_ContourError;
                        break;
                    case MbResultType.rt_CurveError:
                        message = Strings.SmBuildResult_CurveError;
                        break;
                    case MbResultType.rt_FaceError:
                        message = Strings.SmBuildResult_FaceError;
                        break;
                    case MbResultType.rt_NoEdges:
                        message = Strings.SmBuildResult_NoEdges;
                        break;
                    case MbResultType.mrcFatalGeomworksError:
                        message = Strings.SmBuildResult_NoSheetFace;
                        break;
                    case MbResultType.rt_SelfIntersect:
                        message = Strings.SmBuildResult_SelfIntersect;
                        break;
                    case MbResultType.rt_Success:
                        return;
                    default:
                        message = Strings.SmBuildResult_Error;
                        break;
                }
            }

            Service.accErrorStatus(ID, message, HistoryItem.ErrorSeverity.Warning, healingActionType);
        }
    }

    /// <summary>Custom entity kinds; SmBendByEdges passes one as its reference-key algorithm version.</summary>
    public static class CustomEntityType
    {
        public const int Type4 = 4;
    }

    /// <summary>Operations of a sheet-metal feature on the sheet body.</summary>
    public enum SmFeatureOperationType : uint
    {
        /// <summary>
        /// The enum is based on uint, matching the uint constructor overload that converts its
        /// argument to int.
        /// </summary>
        Cut = 4
    }

    /// <summary>Query algorithm flags; SmUnbend passes one as its reference-key algorithm version.</summary>
    public static class IFV_QueryAlgoFlags
    {
        public const int SCA_EDGE_BENDS_TO_PART_NAMEING = 4;
    }
}
