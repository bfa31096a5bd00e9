namespace VelleVel
{
    using System.Linq;

    using TelvoVel;

    using Extensions;

    using Resources;

    using RefKeyAlgorithm;

    /// <summary>
    /// Деление гиба
    /// </summary>
    [Pelvira.Runtime.CustomEntity("B120690A-3832-482F-A550-D7A0012D105A", "SmReamer", "VelleVel.Resources.Strings.resources/SmReamer")]
    class SmReamer : SmSheetMetalFeature, Pelvira.Mc3D.ISmFlatten, Pelvira.Mc3D.ISmFeature
    {
        /// <summary>
        /// Код ошибки чтения версии объекта
        /// </summary>
        private const Pelvira.hresult VersionReadFailure = unchecked((Pelvira.hresult)(-2147173872));

        /// <summary>
        /// Результат построения при отсутствии гибов
        /// </summary>
        private const BelneNor.MbResultType NoBendsResult = (BelneNor.MbResultType)48;

        /// <summary>
        /// Грань фиксации
        /// </summary>
        private FEVContainer m_fixedFace = null;

        /// <summary>
        /// Расплющить
        /// </summary>
        bool m_isUnbended = true;

        /// <summary>
        /// Точка выбора грани для создания деформации
        /// </summary>
        private Pelvira.Geometry.Point3d m_clickPoint;

        /// <summary>
        /// Разделять деформация в отдельное тело вале
        /// </summary>
        private bool m_IsSeparateBody = false;
        /// <summary>
        /// This is stored only from format 3.2 on.
        /// </summary>
        private bool m_IsExcludeFromProjections = false;


        /// <summary>
        /// Идентификатор тела
        /// </summary>
        private Pelvira.McObjectId m_idSeparateBody = Pelvira.McObjectId.Null;

        /// <summary>
        /// Чтобы при каждом строении не пересоздавать заготовку, хранится грань, для которой было создано тело, чтобы не переформировывать заново тело, если грань фиксации не менялась
        /// </summary>
        private Pelvira.McObjectId m_idFaceSepBodyCreatedFor = Pelvira.McObjectId.Null;

        /// <summary>
        /// Сохраненная матрица placement последней заготовки
        /// </summary>
        private Pelvira.Geometry.Matrix3d m_tfmForSepBody = Pelvira.Geometry.Matrix3d.Identity;

        /// <summary>
        /// Признак, валидна ли сохраненная матрица
        /// </summary>
        private bool m_bTfmForSepBody_isValid = false;

        /// <summary>
        /// Заготовка, которую нужно удалить после редактирования
        /// </summary>
        private Pelvira.McObjectId m_idAlSolToDelAfterEdit = Pelvira.McObjectId.Null;

        /// <summary>
        /// Для управления редектированием: на основании сравнения изменения с этим полем принимается решение удалить ли: те, что были созданы в круглом построении, не удаляем
        /// </summary>
        private Pelvira.McObjectId m_idLastUsedAlSolInBuild = Pelvira.McObjectId.Null;

        /// <summary>
        /// Конструктор
        /// </summary>
        public SmReamer() : this(Pelvira.DatabaseServices.CreateObjectFlags.Default) { }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="flags">Создать пустую копию или полностью готовую.</param>
        public SmReamer(Pelvira.DatabaseServices.CreateObjectFlags flags)
            : base(4)
        {
            Name = Strings.SmReamer;
            // The fixed face must be in the geometry container collection. read keeps this by
            // replacing the container rather than just assigning it.
            m_fixedFace = new FEVContainer();
            AddToGeometryContainerCollection(m_fixedFace);
        }

        public static System.Guid TypeID { get { return Pelvira.Mc3D.McCustom3dFeature.GetTypeID(typeof(SmReamer)); } }

        /// <summary>
        /// Системное название
        /// </summary>
        public override string _SystemName { get { return "SmReamer"; } }

        /// <summary>
        /// Грань фиксации
        /// </summary>
        public Pelvira.McObjectId FaceID
        {
            get { return m_fixedFace.ID; }
            set
            {
                // Setting the same face does nothing, which avoids a needless geometry change and
                // re-placement.
                if (m_fixedFace.ID == value)
                    return;
                this.ChangeGeometry(() =>
                {
                    m_fixedFace.SetPart(value, ID);
                });
                // This runs after SetPart, so the parent comes from the new face. The feature is
                // then re-placed.
                DbEntity.ParentId = m_fixedFace.ID.ParentId;
                PlaceObject();
            }
        }

        /// <summary>
        /// Флаг - расплющить ли
        /// </summary>
        public bool IsUnbended
        {
            get { return m_isUnbended; }
            set { this.ChangeValue(ref m_isUnbended, value); }
        }

        /// <summary>
        /// Флаг - является ли деление отдельным телом
        /// </summary>
        public bool IsBuildToSeparatePart
        {
            get { return m_IsSeparateBody; }
            set { this.ChangeValue(ref m_IsSeparateBody, value); }
        }

        /// <summary>
        /// Исключить деление из проекций
        /// </summary>
        public bool IsExcludeFromProjections
        {
            get { return m_IsExcludeFromProjections; }
            set { this.ChangeValue(ref m_IsExcludeFromProjections, value); }
        }

        /// <summary>
        /// Имя класса объекта
        /// </summary>
        /// <returns>
        /// Локализованное название объекта.
        /// </returns>
        public override string GetClassName()
        {
            return Strings.SmReamer;
        }

        /// <summary>
        /// Запись состояния объекта в файл
        /// </summary>
        /// <param name="stream">Файл записи</param>
        public override Pelvira.hresult write(Pelvira.McStream stream)
        {
            Pelvira.hresult retVal = Pelvira.HResultExtensions.Succeeded;

            // Writes format version 3.2. The read method accepts major 3, with fields added in
            // minor 1 and minor 2, and major 2 through ReadMajor2. Fields must be written in
            // exactly the order read expects them.
            if (!stream.PutVersion(3, 2))
                return Pelvira.HResultExtensions.Failure;

            // Записываем содержимое базового класса
            retVal = base.write(stream);
            if (Pelvira.HResultExtensions.IsFailure(retVal))
                return Pelvira.HResultExtensions.Failure;

            if (!stream.PutBool(m_isUnbended))
                return Pelvira.HResultExtensions.Failure;
            if (!stream.PutPoint(m_clickPoint))
                return Pelvira.HResultExtensions.Failure;
            retVal = m_fixedFace.write(stream);
            if (Pelvira.HResultExtensions.IsFailure(retVal))
                return Pelvira.HResultExtensions.Failure;

            stream.PutBool(m_IsSeparateBody);
            stream.PutId(m_idSeparateBody, Pelvira.McObjectId.TypeModifier.SoftPointerId);
            stream.PutId(m_idFaceSepBodyCreatedFor);
            stream.PutBool(m_bTfmForSepBody_isValid);
            // The matrix is written only when its valid flag is true, and read reads it under the
            // same condition. The flag must stay ahead of the matrix.
            if (m_bTfmForSepBody_isValid)
                stream.PutMatrix(m_tfmForSepBody);

            if (!stream.PutBool(m_IsExcludeFromProjections))
                return Pelvira.HResultExtensions.Failure;

            if (!stream.WriteVersionBlockEnd())
                return Pelvira.HResultExtensions.Failure;

            return Pelvira.HResultExtensions.Succeeded;
        }

        /// <summary>
        /// Чтение состояния объекта из файла
        /// </summary>
        /// <param name="stream">Файл чтения</param>
        public override Pelvira.hresult read(Pelvira.McStream stream)
        {
            // Версия хранения объекта
            short ver_major, ver_minor;
            // Читаем версии выгрузки объекта
            if (!stream.GetVersion(out ver_major, out ver_minor))
                return VersionReadFailure;

            bool IsSeparateBody = false;
            Pelvira.McObjectId idSeparateBody = Pelvira.McObjectId.Null;
            Pelvira.McObjectId idFaceSepBodyCreatedFor = Pelvira.McObjectId.Null;
            Pelvira.Geometry.Matrix3d tfmSepBody = Pelvira.Geometry.Matrix3d.Identity;
            bool tfmSepBody_isValid = false;

            // Проверяем мажорные версии
            if (ver_major != 3)
            {
                if (ver_major == 2)
                    return ReadMajor2(stream);
                return VersionReadFailure;
            }

            // Чтение анных из потока:
            //  - для базового класса
            var Retval = base.read(stream);
            if (Pelvira.HResultExtensions.IsFailure(Retval))
                return Pelvira.HResultExtensions.Failure;
            bool pIsUnbended;
            if (!stream.GetBool(out pIsUnbended))
                return Pelvira.HResultExtensions.Failure;
            Pelvira.Geometry.Point3d pPnt = new Pelvira.Geometry.Point3d();
            if (!stream.GetPoint(out pPnt))
                return Pelvira.HResultExtensions.Failure;
            FEVContainer fixedFace = new FEVContainer();
            Retval = fixedFace.read(stream);
            if (Pelvira.HResultExtensions.IsFailure(Retval))
                return Pelvira.HResultExtensions.Failure;

            // Files of version 3.0 have no separate-body data. The locals above keep their
            // defaults: not separate, null ids, identity matrix that is not valid.
            if (ver_minor >= 1)
            {
                if (!stream.GetBool(out IsSeparateBody))
                    return Pelvira.HResultExtensions.Failure;
                if (!stream.GetId(ref idSeparateBody))
                    return Pelvira.HResultExtensions.Failure;
                if (!stream.GetId(ref idFaceSepBodyCreatedFor))
                    return Pelvira.HResultExtensions.Failure;
                if (!stream.GetBool(out tfmSepBody_isValid))
                    return Pelvira.HResultExtensions.Failure;
                if (tfmSepBody_isValid && !stream.GetMatrix(out tfmSepBody))
                    return Pelvira.HResultExtensions.Failure;
            }

            bool pIsExclFromProject = false;
            // Files older than 3.2 do not store this flag, so it is read as false.
            if (ver_minor >= 2)
            {
                if (!stream.GetBool(out pIsExclFromProject))
                    return Pelvira.HResultExtensions.Failure;
            }

            // Incoming values are compared with the current fields before they are assigned. If
            // the assignments below came first, GeomChanged would never be set.
            if (Pelvira.DatabaseServices.McObjectManager.CurrentCommandMode == 0)
            {
                if (m_isUnbended != pIsUnbended || m_clickPoint != pPnt || (!m_fixedFace.Equals(fixedFace)) ||
                    m_IsExcludeFromProjections != pIsExclFromProject || m_IsSeparateBody != IsSeparateBody ||
                    m_idSeparateBody != idSeparateBody || m_idFaceSepBodyCreatedFor != idFaceSepBodyCreatedFor ||
                    m_bTfmForSepBody_isValid != tfmSepBody_isValid)
                    GeomChanged = true;
                // The stored matrix is compared only when the current one is valid. An invalid
                // matrix carries no meaning.
                if (m_bTfmForSepBody_isValid && m_tfmForSepBody != tfmSepBody)
                    GeomChanged = true;
            }
            m_isUnbended = pIsUnbended;
            m_clickPoint = pPnt;
            // The old container is the key for the replacement in the geometry collection, so it
            // must be replaced before the field is overwritten.
            ReplaceGeometryContainerInCollection(m_fixedFace, fixedFace);
            m_fixedFace = fixedFace;
            m_IsSeparateBody = IsSeparateBody;
            m_idSeparateBody = idSeparateBody;
            m_idFaceSepBodyCreatedFor = idFaceSepBodyCreatedFor;
            m_bTfmForSepBody_isValid = tfmSepBody_isValid;
            m_tfmForSepBody = tfmSepBody;
            m_IsExcludeFromProjections = pIsExclFromProject;
            if (!stream.ReadVersionBlockEnd())
                return Pelvira.HResultExtensions.Failure;

            return EndRead();
        }

        /// <summary>
        /// Вызывается при рисовании
        /// </summary>
        /// <param name="evEx">Код события</param>
        /// <param name="param1">Параметр1</param>
        /// <param name="param2">Параметр2</param>
        /// <returns>результат обработки</returns>
        public override Pelvira.hresult OnEventEx(Pelvira.DatabaseServices.McEntity.EventsEx evEx, object param1, object param2)
        {
            base.OnEventEx(evEx, param1, param2);
            // The highlight state is mirrored onto the separate body, so both light up together.
            if (evEx == Pelvira.DatabaseServices.McEntity.EventsEx.SubentsHighlight && m_IsSeparateBody)
            {
                var alSol = m_idSeparateBody.GetObjectOfType<Pelvira.Mc3D.Mc3dAlienSolid>();
                if (alSol != null)
                {
                    var Hilite = (bool)param1;
                    alSol.DbEntity.Highlight(Hilite);
                }
            }
            return Pelvira.HResultExtensions.Succeeded;
        }

        /// <summary>
        /// Свернуть объект
        /// </summary>
        /// <param name="SUppressDependent">Флаг "сворачивать ли зависимые объекты"</param>
        /// <returns>Успешность выполнения операции</returns>
        public new bool Suppress(bool SUppressDependent)
        {
            // If the base suppression fails, nothing happens to the separate body.
            if (!base.Suppress(SUppressDependent))
                return false;

            //Скрыт или удален, а эти операции производятся в режиме истории(в редактировании), то делаем объект нулевыглядящим
            if (m_IsSeparateBody && !m_idSeparateBody.IsNull)
            {
                var separateBody = m_idSeparateBody.GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();
                if (separateBody != null)
                {
                    // During an edit the body is only hidden, so Unsuppress can show it again.
                    // Outside an edit, its placement is saved before Erase and the id is cleared.
                    // The next build then creates a new body at that placement.
                    if (DbEntity.IsInEdit)
                    {
                        separateBody.Visibility = 0;
                        separateBody.Update();
                    }
                    else
                    {
                        // TryModify comes before the fields change, so the changes are recorded.
                        TryModify();
                        m_idSeparateBody = Pelvira.McObjectId.Null; //проходя ниже будет создано заново
                        m_tfmForSepBody = separateBody.GetEcsTransform();
                        m_bTfmForSepBody_isValid = true;
                        separateBody.Erase();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Развернуть объект
        /// </summary>
        /// <param name="UsuppressDependent">Флаг "разворачивать ли зависимые объекты"</param>
        /// <returns>Успешность выполнения операции</returns>
        public new bool Unsuppress(bool UsuppressDependent)
        {
            if (!base.Unsuppress(UsuppressDependent))
                return false;

            // Visibility is restored only during an edit. Outside an edit, Suppress erased the
            // body, and the build recreates it.
            if (DbEntity.IsInEdit && m_IsSeparateBody)
            {
                var separateBody = m_idSeparateBody.GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();
                if (separateBody != null)
                {
                    separateBody.Visibility = 1;
                    separateBody.Update();
                }
            }
            return true;
        }

        /// <summary>
        /// Набор объектов, от которых он зависит
        /// </summary>
        /// <param name="AutoReplaceSubentIdByParentId">Заменяем ID подобъектов на объектные. Например, если объект зависит от грани или вершины другого объекта, то при значении true будет возвращён ID объекта, в котором находится грань или вершина. Если не заменить ID - то невозможно будет определить, какому объекту принадлежит подобъект. ID подобъектов нужны в некоторых специфических случаях.</param>
        /// <param name="RigidGeomDependsOnly"> Если True - то вернуть только тех, от кого объект запрограммировано зависеть. Если False - то опционально объект может зависеть и от других объектов, при условии существования связи между объектами. Например, MPoint, ограничивающий положение другого объекта L-образным лучом, существующим независимо от объекта.</param>
        /// <returns>Возвращает список зависимостей.</returns>
        public override System.Collections.Generic.List<Pelvira.McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            var list = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);
            // The separate body is a dependency only while it still is an alien solid.
            if (m_IsSeparateBody && m_idSeparateBody.IdentifiesObjectOfType<Pelvira.Mc3D.Mc3dAlienSolid>())
                list.Add(m_idSeparateBody);
            return list;
        }

        /// <summary>
        /// Event OnErase. Вызывается перед удалением объекта из БД, но до проверки зависимостей.
        /// </summary>
        public override void OnErase()
        {
            base.OnErase();
            // The separate body is erased together with the feature.
            if (m_IsSeparateBody)
            {
                var alSol = m_idSeparateBody.GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();
                alSol?.Erase();
            }
        }

        public override Pelvira.hresult OnEdit(Pelvira.Geometry.Point3d pnt, Pelvira.DatabaseServices.McEntity.EditFlags lFlag)
        {
            // The body id is captured before base.OnEdit, because the rebuild inside the edit can
            // clear or replace m_idSeparateBody.
            var bf = m_idSeparateBody;
            m_idAlSolToDelAfterEdit = Pelvira.McObjectId.Null;
            var res = base.OnEdit(pnt, lFlag);

            // Cleanup runs only if a body was queued for deletion during the edit or a build used
            // a body.
            if (!m_idAlSolToDelAfterEdit.IsNull || !m_idLastUsedAlSolInBuild.IsNull)
            {
                if (res == Pelvira.hresult.s_Ok)
                {
                    // On success, if there was no body before the edit but a build used one, that
                    // body becomes the one to erase. If a body existed before and no build used
                    // one, nothing is erased, because the queued body is left for BuildSolid. In
                    // every other case, including a failed edit, whatever is queued is erased.
                    if (bf.IsNull && !m_idLastUsedAlSolInBuild.IsNull/*созданное при этом построении, значит оно и есть искомое*/)
                        m_idAlSolToDelAfterEdit = m_idLastUsedAlSolInBuild;
                    else if(!bf.IsNull/*кстати, независимо от того, отличаются или нет, удаляем старое, т.к. на будущее лучше в m_idAlSolToDelAfterEdit помнить, чтобы использовать*/
                        && m_idLastUsedAlSolInBuild.IsNull/*но в случае удаления заготовки, когда не вызывается BuildSolid(), то оставляем, чтобы потом в BuildSolid() и при необходимости удалить*/)
                        m_idAlSolToDelAfterEdit = Pelvira.McObjectId.Null; //если созданного нет, а старое было заменено встроенным, то оставляем, чтобы в BuildSolid было заменено обратно на размерное
                }
                var alSol = m_idAlSolToDelAfterEdit.GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();
                alSol?.Erase();

                // Both tracking ids are cleared, so the next edit starts with no leftover state.
                m_idAlSolToDelAfterEdit = Pelvira.McObjectId.Null;
                m_idLastUsedAlSolInBuild = Pelvira.McObjectId.Null;
            }
            return res;
        }

        /// <summary>
        /// Формирование 3д модели объекта
        /// </summary>
        /// <param name="TargetModel3d_wcs">Указатель на модель, в которую необходимо поставить объект</param>
        /// <returns>Вернуть IntPtr.Zero, если не удалось построить и указатель на модель, переданную в качестве параметра TargetModel3d_wcs</returns>
        public override System.IntPtr BuildFeature3dModel(System.IntPtr TargetModel3d_wcs)
        {
            // This is null when there is no separate body or when the id no longer refers to an
            // alien solid.
            var alSol = m_idSeparateBody.GetObjectOfType<Pelvira.Mc3D.Mc3dAlienSolid>();

            //Тело, которое должно получиться, не является отдельным
            if (!m_IsSeparateBody)
            {
                // The body is hidden rather than erased, and its placement is saved. If the
                // separate option is turned back on within the same edit, the block below can
                // revive it. OnEdit erases it once the edit is finished.
                if (alSol != null)
                {
                    m_tfmForSepBody = alSol.DbEntity.GetEcsTransform();
                    m_bTfmForSepBody_isValid = true;
                    m_idAlSolToDelAfterEdit = m_idSeparateBody;
                    alSol.DbEntity.Visibility = 0;
                    alSol.DbEntity.Update();
                    m_idSeparateBody = Pelvira.McObjectId.Null;
                }
                m_idLastUsedAlSolInBuild = Pelvira.McObjectId.Null;
                return base.BuildFeature3dModel(TargetModel3d_wcs);
            }

            if (alSol == null)
            {
                // A body hidden earlier in this edit is reused, so its identity and placement are
                // kept. A new one is created only if there is none.
                if (m_idAlSolToDelAfterEdit.IdentifiesObjectOfType<Pelvira.Mc3D.Mc3dAlienSolid>())
                {
                    m_idSeparateBody = m_idAlSolToDelAfterEdit;
                    alSol = m_idSeparateBody.GetObjectOfType<Pelvira.Mc3D.Mc3dAlienSolid>();
                    m_idAlSolToDelAfterEdit = Pelvira.McObjectId.Null;
                    alSol.DbEntity.Visibility = 1;
                }
                else
                {
                    m_idSeparateBody = Pelvira.Mc3D.Service.CreateAndAddAlienSolidToDoc(DbEntity.Document);
                    alSol = m_idSeparateBody.GetObjectOfType<Pelvira.Mc3D.Mc3dAlienSolid>();
                    if (alSol == null)
                        return System.IntPtr.Zero;
                    alSol.DbEntity.Color = DbEntity.Color;
                    alSol.DbEntity.Layer = Pelvira.AplicationServices.McParamManager.GetStringParam(22619);
                    // For example, a feature named F on a host part P gives "F(P)".
                    alSol.SetPartName(Name + "(" + HostSolid.PartName + ")");
                    alSol.HostSmFlattenFeature = ID;
                }
            }
            // This is recorded before the base build so that OnEdit can tell which body the build
            // used.
            m_idLastUsedAlSolInBuild = alSol.ID;
            var TargetModel_wcs = base.BuildFeature3dModel(TargetModel3d_wcs);
            if (TargetModel_wcs == System.IntPtr.Zero)
                return System.IntPtr.Zero;
            var resultSolid = new BelneNor.MbSolid(SmUtils.RefItemFromNativePtr(TargetModel_wcs));

            Pelvira.Geometry.Matrix3d transt;
            // The model is moved by the inverse of the feature's ECS before it is handed to the
            // separate body.
            if (GetECS(out transt) && (!transt.IsIdentity()))
            {
                var netMatrix = SmUtils.ToC3d(transt.Inverse());
                resultSolid.Transform(netMatrix, new BelneNor.MbRegTransform());
            }
            var allTopItems = new System.Collections.Generic.List<BelneNor.MbTopologyItem>();
            resultSolid.GetItems(allTopItems);
            // Every topology item of the flat body gets feature id 0 appended to its reference
            // key, with no action, and the key is written back to the native item.
            for (int i = 0, iEnd = allTopItems.Count; i < iEnd; i++)
            {
                var item = allTopItems[i];
                var rkFEV = Pelvira.RefKeyFEV.FromNativeFEV(SmUtils.ToNativePtr(item.MPtr));
                if (rkFEV != null)
                {
                    rkFEV.AppendFeatureID(0 /*id*/, Pelvira.RefKeyFEV.FeatureMode.NoAction);
                    rkFEV.SetToNativeFEV(SmUtils.ToNativePtr(item.MPtr));
                }
            }
            //Set
            if (!Pelvira.Mc3D.Service.Set3dModelForSolid(alSol.ID, TargetModel_wcs, true))
            {
                return System.IntPtr.Zero;
            }
           
            //Трансформ
            if (m_bTfmForSepBody_isValid)
                alSol.DbEntity.Transform(m_tfmForSepBody);
            alSol.DbEntity.Update();

            //Для сохранения параметрического смысла храним то, для которого создали
            m_idFaceSepBodyCreatedFor = m_fixedFace.ID;
            m_bTfmForSepBody_isValid = false;
            m_tfmForSepBody = Pelvira.Geometry.Matrix3d.Identity;

            // On success this is the caller's pointer, as the summary above promises. Zero is
            // returned on failure.
            return TargetModel3d_wcs;
        }

     

        protected override BelneNor.MbResultType BuildSolid(BelneNor.MbSolid currentSolid, ref BelneNor.MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            QueryFevGeometryDependsOn();
            BendsData = null;
            NeedToUniteCreateSolid = false;
            // With unbending off, the input solid passes through unchanged.
            if (!m_isUnbended)
            {
                createdSolid = currentSolid;
                return BelneNor.MbResultType.rt_Success;
            }

            //Поиск грани на которой был выбран гиб				
            var ACTUAL_GEO_CONT_FIXED = SmUtils.FindActualFace(m_fixedFace.ID);
            if (ACTUAL_GEO_CONT_FIXED.IsNull)
            {
                accErrorStatus(BelneNor.MbResultType.mrPRECOND_FAIL, Strings.SmBuildResult_FaceError);
                return BelneNor.MbResultType.mrPRECOND_FAIL;
            }

            //Получим все гибы тела
            var allBend = new System.Collections.Generic.List<BelneNor.MbFace>();
            currentSolid.GetFaces(allBend);
            // Only faces named as inner bends count as bends.
            var bends = SmSheetMetalFeature.CreateC3dBends(allBend.Where(o => o.name.IsInnerBend()).Select(o => GetFaceId(o)).ToList());

            if (bends.Count() == 0)
            {
                accErrorStatus(NoBendsResult, Strings.SmBuildResult_NoBends);
                // No inner bends is reported with its own result code, not as a precondition
                // failure.
                return NoBendsResult;
            }

            //Берем грань сопряжения
            var fixedFace = ACTUAL_GEO_CONT_FIXED.ConvertToC3D<BelneNor.MbFace>();


            if (fixedFace == null)
            {
                accErrorStatus(BelneNor.MbResultType.mrPRECOND_FAIL, Strings.SmBuildResult_FaceError);
                return BelneNor.MbResultType.mrPRECOND_FAIL;
            }


            //Проверка на лист
            if (!fixedFace.IsSheetFace() || (!Pelvira.AplicationServices.McContext.TestingMode && !fixedFace.IsPlanar()))
            {
                var nFaceCl = fixedFace.GetAllEdges().SelectMany(o => o.GetFaces()).Where(o => o.IsSheetFace()).ToList();
                if (nFaceCl.Count == 0)
                    nFaceCl = allBend.Where(o => o.IsSheetFace()).ToList();
                if (nFaceCl.Count == 0)
                {
                    accErrorStatus(BelneNor.MbResultType.mrPRECOND_FAIL, Strings.SmBuildResult_NoSheetFace);
                    return BelneNor.MbResultType.mrPRECOND_FAIL;
                }
                fixedFace = nFaceCl[0];
            }
            var computedPnt = SmUtils.ConvertToMbCartPoint3D(m_clickPoint);
            var clickPointOnFace = GetClickPointOnFace(fixedFace, computedPnt);

            Pelvira.Geometry.Matrix3d rotateMatrix = new Pelvira.Geometry.Matrix3d();
            // For a separate body the solid is rotated so the face normal at the click point lies
            // along Z. This is skipped in testing mode.
            if (m_IsSeparateBody && !Pelvira.AplicationServices.McContext.TestingMode)
            {
                GetRotateMatrix(currentSolid, fixedFace, clickPointOnFace, out rotateMatrix);
                currentSolid.Transform(SmUtils.ToC3d(rotateMatrix), new BelneNor.MbRegTransform());
            }

            var res = BelneNor.ActionSheet.UnbendSheetSolid(currentSolid, BelneNor.MbeCopyMode.cm_Copy, bends, fixedFace, clickPointOnFace, new BelneNor.MbSNameMaker(), ref createdSolid, new BelneNor.MbContour3D_RPArray());

            //Построитель разделения деформации возвращает проекцию текущего тела на переданную плоскость. Поэтому необходимо 
            //трансформировать тело назад и преобразовать созданное тело развертки, т.к. он спроецирован с New-MCS в Global-MCS
            if (m_IsSeparateBody && !Pelvira.AplicationServices.McContext.TestingMode)
            {
                // The input solid is rotated back, because the caller keeps using it. This happens
                // even if unbending failed.
                currentSolid.Transform(SmUtils.ToC3d(rotateMatrix.Inverse()), new BelneNor.MbRegTransform());
                if (res == BelneNor.MbResultType.rt_Success)
                {
                    Pelvira.Geometry.Matrix3d tfmShift = new Pelvira.Geometry.Matrix3d();
                    GetShiftMatrix(currentSolid, createdSolid, out tfmShift);
                    //сдвиг нужно учситывать, если имеется предыдущее построенное тело
                    //предыдущее тело находится в СК предыдущей деформации
                    if (IsSuppressed && !m_idSeparateBody.IsNull)
                    {
                        var old = m_idSeparateBody.GetObjectOfType<Pelvira.DatabaseServices.McDbEntity>();
                        if (old != null)
                            tfmShift = old.GetEcsTransform() * tfmShift;
                    }
                    var shiftNetMatrix = SmUtils.ToC3d(tfmShift);
                    createdSolid.Transform(shiftNetMatrix, new BelneNor.MbRegTransform());
                }
            }
            // The unbend result is reported through accErrorStatus and returned.
            accErrorStatus(res, "");
            return res;
        }

        /// <summary>
        /// Returns false only when the solid or the face is null. In that case the matrix is
        /// identity.
        /// </summary>
        private bool GetRotateMatrix(BelneNor.MbSolid solid, BelneNor.MbFace fixedFace, BelneNor.MbCartPoint clickPointOnFace, out Pelvira.Geometry.Matrix3d rotateMatrix)
        {
            rotateMatrix = Pelvira.Geometry.Matrix3d.Identity;
            if (solid == null || fixedFace == null)
                return false;
            if (!m_IsSeparateBody)
                return true;

            //берем нормаль
            var sur = fixedFace.surface;
            var netVec = new BelneNor.MbVector3D();
            sur.Normal(clickPointOnFace, netVec);

            //из нее ротейшн матрицу 
            var vecNormal = new Pelvira.Geometry.Vector3d(netVec.x, netVec.y, netVec.z);
            // The rotation goes around an axis through the click point and turns the normal onto
            // Z. For example, a normal of (1,0,0) gives 90° about (0,-1,0), which maps X to Z. A
            // normal that is already +Z gives angle 0.
            var angle = vecNormal.GetAngleTo(Pelvira.Geometry.Vector3d.ZAxis);
            var axis = vecNormal.CrossProduct(Pelvira.Geometry.Vector3d.ZAxis);
            rotateMatrix = Pelvira.Geometry.Matrix3d.Rotation(angle, axis, m_clickPoint);
            return true;
        }

        /// <summary>
        /// In XY, the shift moves the centre of sTo onto the centre of sFrom. In Z, it puts the
        /// centre of sTo at Z = 0. For example, centres (10,20,5) and (2,3,4) give a shift of
        /// (8,17,-4).
        /// </summary>
        private bool GetShiftMatrix(BelneNor.MbSolid sFrom, BelneNor.MbSolid sTo, out Pelvira.Geometry.Matrix3d tfm)
        {
            tfm = Pelvira.Geometry.Matrix3d.Identity;
            if (sFrom == null || sTo == null)
                return false;

            var cubeFrom = new BelneNor.MbCube();
            sFrom.CalculateGabarit(cubeFrom);

            var cubeTo = new BelneNor.MbCube();
            sTo.CalculateGabarit(cubeTo);
            if (cubeFrom.IsEmpty() || cubeTo.IsEmpty())
                return false;

            var centerFrom = SmUtils.ConvertToPoint3d(cubeFrom.Center);
            var centerTo = SmUtils.ConvertToPoint3d(cubeTo.Center);
            var shiftVec = centerFrom - centerTo;
            shiftVec.Z = -centerTo.Z;
            tfm = Pelvira.Geometry.Matrix3d.Displacement(shiftVec);
            // The result is false for null, empty or identity cases. The caller ignores it, and
            // tfm is still usable as identity.
            return !tfm.IsIdentity();
        }

        internal override IRunnableAlgorithm GetRefKeyAlgorithm(BelneNor.MbSolid parentSolid, BelneNor.MbSolid createdSolid, SmC3dBendsData BendsData)
        {
            // The algorithm receives only the items of the created solid that do not overlap the
            // parent solid.
            OverlappingGeometry.CompareGeometry(createdSolid, parentSolid);
            return new FlexibleFeatureRKAlgorithm(createdSolid, OverlappingGeometry.NotOverlappingTopologyItems);
        }

        /// <summary>
        /// The result holds the surface parameters (u, v) of the nearest point, not a 3D point.
        /// </summary>
        internal static BelneNor.MbCartPoint GetClickPointOnFace(BelneNor.MbFace face, BelneNor.MbCartPoint3D clickPoint)
        {
            double u = 0;
            double v = 0;
            var ids = new SizeTSizeT_StdPair();
            TelvoVel.PtrDiffT nearest_face_item_index = (TelvoVel.PtrDiffT)0;
            face.NearPointProjection(clickPoint, ref u, ref v, new BelneNor.MbVector3D(), ids, ref nearest_face_item_index);
            return new BelneNor.MbCartPoint(u, v);
        }

        /// <summary>
        /// Major-2 files end after the fixed face. All separate-body fields and the projections
        /// flag keep their current values, and no change detection is done.
        /// </summary>
        private Pelvira.hresult ReadMajor2(Pelvira.McStream stream)
        {
            var Retval = OldRead(stream);
            if (Pelvira.HResultExtensions.IsFailure(Retval))
                return Pelvira.HResultExtensions.Failure;
            if (!stream.GetBool(out m_isUnbended))
                return Pelvira.HResultExtensions.Failure;
            if (!stream.GetPoint(out m_clickPoint))
                return Pelvira.HResultExtensions.Failure;
            Retval = m_fixedFace.read(stream);
            if (Pelvira.HResultExtensions.IsFailure(Retval))
                return Pelvira.HResultExtensions.Failure;
            if (!stream.ReadVersionBlockEnd())
                return Pelvira.HResultExtensions.Failure;

            return EndRead();
        }

        private Pelvira.McObjectId GetFaceId(BelneNor.MbFace o)
        {
            return o.GetId(ID);
        }
    }
}
