using BelneNor;
using Mc3D = Pelvira.Mc3D;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using Mc3DApp;
using VelleVel.Extensions;
using VelleVel.Resources;
using VelleVel.RefKeyAlgorithm;
using McSheetMetall3d;
using McSheetMetall3d.PublishClasses;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;


namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Представляет деталь с участием линейчатой поверхности
    /// </summary>
#if NET48
    [Custom3dFeature(Version = 102)]
#endif
#if NETCOREAPP || NET5_0_OR_GREATER
    [Mc3D.Custom3dFeature(Version = 102)]
#endif


    public abstract class SmRuledBase : SmSheetMetalFeature, Pelvira.Mc3D.ISmRuledBase
    {
        private double m_thickness = 3.0; //Толщина детали
        private double m_radius = 10.0; //Радиус сгиба
                                        // параметр хранит SheetMetalBends
                                        #region список сгибов.


        private BendCollection m_bendCollection;

        public IEnumerable<SheetMetalBend> Bends { get => m_bendCollection; }
        #endregion
        private double m_height = 100.0;
        private bool m_isOppositeDirection = false;
        private double m_distanceSurface = 0.0;
        private double m_coneAngle = 0.0;
        private GapShell m_gapShell;
        private double m_segmentCount = 3;//параметр регулировочного числа
        private double m_coefficient = 0.4; // Коэффициент положения нейтрального слоя
        private bool m_isCylindricBends;
        private bool m_isGuideByNorm = true;
        private bool m_isGenerByNorm = true;
        private bool m_isJoinByVertm;
        private Mc3D.SheetSolidRuledSegmentationType m_segmentationMethod;
        public Pelvira.McObjectId m_idVarThickness; // идентификатор переменной толщина листа
        public Pelvira.McObjectId m_idVarRadius; // идентификатор переменной "Радиус сгиба"
        private FEVContainer m_face;
        private bool m_isContourArc = false;
        private bool m_isContourCircle = false;
        private bool m_isContourClosed = false;
        private bool m_canSegmented = false;
        private bool m_allowSegmentation = false;
        private ProfileContainer m_profileContainer;

        protected SmRuledBase(int refKeyAlgorithmVersion) : base(refKeyAlgorithmVersion)
        {
            m_bendCollection = new BendCollection();
            m_gapShell = new GapShell(this);
            m_face = new FEVContainer();
            m_profileContainer = new ProfileContainer();
            AddToGeometryContainerCollection(m_face);
            AddToGeometryContainerCollection(m_profileContainer);
        }

        public Pelvira.McObjectId FaceID
        {
            get => m_face.ID;
            set 
            {
                if(m_face.ID != value)
                this.ChangeGeometry(() => { m_face.SetPart(value, ID); });
            } 
        }

        protected FEVContainer FacePart => m_face;
        protected ProfileContainer ProfileContainer => m_profileContainer;

        private bool m_changeDirection = false;

        public bool ChangeDirection
        {
            get => m_changeDirection;
            set => this.ChangeValue(ref m_changeDirection, value);
        }

        public double Coefficient
        {
            get => m_coefficient;

            set => this.ChangeValue(ref m_coefficient, value);
        }

        public bool IsOppositeDirection
        {
            get => m_isOppositeDirection;
            set => this.ChangeValue(ref m_isOppositeDirection, value);
        }
        public bool IsCylindricBends
        {
            get => m_isCylindricBends;

            set => this.ChangeValue(ref m_isCylindricBends, value);
        }

        public double Height
        {
            get => m_height;

            set => this.ChangeValue(ref m_height, value);
        }
        public double DistanceSurface
        {
            get => m_distanceSurface;

            set => this.ChangeValue(ref m_distanceSurface, value);
        }
        public double ConeAngle
        {
            get => m_coneAngle;

            set => this.ChangeValue(ref m_coneAngle, value);
        }
        public double Thickness
        {
            get => m_thickness;

            set => this.ChangeValue(ref m_thickness, value);
        }

        public double Radius
        {
            get => m_radius;

            set => this.ChangeValue(ref m_radius, value);
        }

        public bool IsGuideByNorm
        {
            get => m_isGuideByNorm;

            set => this.ChangeValue(ref m_isGuideByNorm, value);
        }

        public bool IsGenerByNorm
        {
            get => m_isGenerByNorm;

            set => this.ChangeValue(ref m_isGenerByNorm, value);
        }

        public GapShell Gap => m_gapShell;

        public bool IsContourArc
        {
            get => m_isContourArc;
            protected set
            {
                if(m_isContourArc != value)
                {
                    m_isContourArc = value;
                    NotifyPropertyChanged(() => IsContourArc);
                }
            }
        }

        public bool IsContourCircle
        {
            get => m_isContourCircle;
            protected set
            {
                if (m_isContourCircle != value)
                {
                    m_isContourCircle = value;
                    NotifyPropertyChanged(() => IsContourCircle);
                }
            }
        }

        public bool IsContourClosed
        {
            get => m_isContourClosed;
            protected set
            {
                if (m_isContourClosed != value)
                {
                    m_isContourClosed = value;
                    NotifyPropertyChanged(() => IsContourClosed);
                }
            }
        }

        public bool CanSegmented
        {
            get => m_canSegmented;
            protected set
            {
                if (m_canSegmented != value)
                {
                    m_canSegmented = value;
                    NotifyPropertyChanged(() => CanSegmented);
                }
            }
        }

        public bool IsJoinByVertm
        {
            get => m_isJoinByVertm;
            set => this.ChangeValue(ref m_isJoinByVertm, value);
        }

        public bool IsAllowSegmentation
        {
            get => m_allowSegmentation;
            set
            {

                if (this.ChangeValue(ref m_allowSegmentation, value)
                        && m_gapShell.ShiftType == Mc3D.SheetSolidGapShiftType.gsLength)
                    m_gapShell.ShiftType = Mc3D.SheetSolidGapShiftType.gsRatio;
            }
        }

        public double SegmentValue
        {
            get
            {
                var segmentContours
                    = GetContourSegments().FirstOrDefault(x => x.IsA() == MbePlaneType.Arc);
                if (segmentContours is not null)
                    return ActionSheet.CalculateSegmentationParameter(segmentContours,
                        MbeSegmentationMethod.sm_Quantity, m_segmentCount, GetMbeSegmentationMethod());

                return 0;
            }

            set
            {
                var segmentContours
                    = GetContourSegments().FirstOrDefault(x => x.IsA() == MbePlaneType.Arc);

                if (segmentContours is not null)
                {
                    var seg = ActionSheet.CalculateSegmentationParameter(
                        segmentContours, GetMbeSegmentationMethod(), value, MbeSegmentationMethod.sm_Quantity);

                    this.ChangeValue(ref m_segmentCount, seg);
                }

            }
        }

        private MbeSegmentationMethod GetMbeSegmentationMethod()
        {
            switch (SegmentationMethod)
            {
                case Mc3D.SheetSolidRuledSegmentationType.sm_Height:
                    return MbeSegmentationMethod.sm_Height;
                case Mc3D.SheetSolidRuledSegmentationType.sm_Length:
                    return MbeSegmentationMethod.sm_Length;
                case Mc3D.SheetSolidRuledSegmentationType.sm_Angle:
                    return MbeSegmentationMethod.sm_Angle;
                case Mc3D.SheetSolidRuledSegmentationType.sm_Quantity:
                    return MbeSegmentationMethod.sm_Quantity;
                default:
                    return MbeSegmentationMethod.sm_Quantity;

            }
        }


        public Mc3D.SheetSolidRuledSegmentationType SegmentationMethod
        {
            get => m_segmentationMethod;
            set => this.ChangeValue(ref m_segmentationMethod, value);

        }

        protected uint SegmentCount => (uint)m_segmentCount;

        /// <inheritdoc/>
        public override Pelvira.hresult write(Pelvira.McStream stream)
        {
            // версия сохранения
            if (!stream.PutVersion(3, 2))
                return hresult.e_Fail;

            if (base.write(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.PutDouble(m_thickness))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_radius))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_height))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_coneAngle))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_segmentCount))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_distanceSurface))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_coefficient))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isGuideByNorm))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isGenerByNorm))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isCylindricBends))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isJoinByVertm))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isOppositeDirection))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isContourArc))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isContourCircle))
                return hresult.e_Fail;
            if (!stream.PutBool(m_isContourClosed))
                return hresult.e_Fail;
            if (!stream.PutBool(m_canSegmented))
                return hresult.e_Fail;
            if (!stream.PutBool(m_allowSegmentation))
                return hresult.e_Fail;


            if (m_profileContainer.write(stream).IsFailure())
                return hresult.e_Fail;

            if (m_face.write(stream).IsFailure())
                return hresult.e_Fail;

            if (m_bendCollection.write(stream).IsFailure())
                return hresult.e_Fail;

            if (m_gapShell.write(stream).IsFailure())
                return hresult.e_Fail;
            if (!stream.PutEnumerable(m_segmentationMethod))
                return hresult.e_Fail;
            //version 2
            stream.PutBool(m_changeDirection);
            if (!stream.WriteVersionBlockEnd())
                return hresult.e_Fail;

            return hresult.s_Ok;
        }

        /// <inheritdoc/>
        public override Pelvira.hresult read(Pelvira.McStream stream)
        {
        //     Считывает из потока данных в свойства объекта Pelvira.Mc3D.McFeature
        //     и aggregated объекта значения, которые были записаны из свойств объекта Pelvira.Mc3D.McFeature
        //     и aggregated объекта методом Pelvira.Mc3D.McFeature.Write(Pelvira.McStream).
        //     Значение ID объекта Pelvira.Mc3D.McFeature параметра не изменяется.
        //     
        //     Параметры:
        //       stream:
        //       Поток данных, содержащий данные в формате предыдущей версии McFeature.Write.
        //     
        //     Возвращаемое значение:
        //     E:Pelvira.hresult.s_Ok, если функция успешно выполнилась, иначе - кода ошибки.
        
            if (!stream.GetVersion(out var vMajor, out var vMinor))
                return hresult.eReadFailed;
            var segmentationMethod = Mc3D.SheetSolidRuledSegmentationType.sm_Quantity;
            if (vMajor == 2)
                return ReadMajor2(stream);
            if (vMajor != 3)
                // если читаем созданное более новым MC3D, то
                // не умеем его читать и не можем сделать правильной
                // сборки, выходим с ошибкой
                return hresult.eReadFailed;

            if (base.read(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.GetDouble(out double _thick))
                return hresult.e_Fail;

            if (!stream.GetDouble(out double _radius))
                return hresult.e_Fail;

            if (!stream.GetDouble(out double _height))
                return hresult.e_Fail;
            if (!stream.GetDouble(out double _coneAngle))
                return hresult.e_Fail;
            if (!stream.GetDouble(out double _segmentCount))
                return hresult.e_Fail;

            if (!stream.GetDouble(out double _distance))
                return hresult.e_Fail;

            if (!stream.GetDouble(out double _coeff))
                return hresult.e_Fail;

            if (!stream.GetBool(out var _guidebynorm))
                return hresult.e_Fail;

            if (!stream.GetBool(out var _generbynorm))
                return hresult.e_Fail;
            if (!stream.GetBool(out var _iscylindric))
                return hresult.e_Fail;

            if (!stream.GetBool(out var _isJoinByVertm))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool _isOppositeDirection))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool _isContourArc))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool _isContourCircle))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool _isContourClosed))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool _canSegmented))
                return hresult.e_Fail;
            if (!stream.GetBool(out bool _allowSegmentation))
                return hresult.e_Fail;

            var old_profileId = m_profileContainer.ID;
            if (m_profileContainer.read(stream).IsFailure())
                return hresult.e_Fail;
            var face = new FEVContainer();
            if (face.read(stream).IsFailure())
                return hresult.e_Fail;

            var bends = new BendCollection();
            if (bends.read(stream).IsFailure())
                return hresult.e_Fail;
            var gap = new GapShell(this);
            if (gap.read(stream).IsFailure())
                return hresult.e_Fail;

            if (vMinor >= 1
                && !stream.GetEnumerable(out segmentationMethod))
                return hresult.e_Fail;

            if (vMinor >= 2
                && !stream.GetBool(out m_changeDirection))
                return hresult.e_Fail;

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            // если это создание объекта по его идентификатору базы данных -
            // сравниваем значения параметров предыдущей версии и текущей, чтобы установить, 
            // надо ли перестроить модель
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.ForObject)
            {
                if (m_thickness != _thick ||
                    m_radius != _radius ||
                    m_height != _height ||
                    m_coneAngle != _coneAngle ||
                    m_segmentCount != _segmentCount ||
                    m_distanceSurface != _distance ||
                    m_coefficient != _coeff ||
                    m_isGuideByNorm != _guidebynorm ||
                    m_isGenerByNorm != _generbynorm ||
                    m_isCylindricBends != _iscylindric ||
                    m_isJoinByVertm != _isJoinByVertm ||
                    m_isOppositeDirection != _isOppositeDirection ||
                    m_isContourArc != _isContourArc ||
                    m_isContourCircle != _isContourCircle ||
                    m_isContourClosed != _isContourClosed ||
                    m_canSegmented != _canSegmented ||
                    m_allowSegmentation != _allowSegmentation ||
                    m_profileContainer.ID != old_profileId ||
                    m_profileContainer.UpdateGeometry() ||
                    !m_face.Equals(face) ||
                    !m_bendCollection.Equals(bends) ||
                    !m_gapShell.Equals(gap) ||
                    m_segmentationMethod != segmentationMethod
                    )
                    GeomChanged = true;
            }
            // устанавливаем прочитанные
            m_thickness = _thick;
            m_radius = _radius;
            m_height = _height;
            m_coneAngle = _coneAngle;
            m_segmentCount = _segmentCount;
            m_distanceSurface = _distance;
            m_coefficient = _coeff;
            m_isGuideByNorm = _guidebynorm;
            m_isGenerByNorm = _generbynorm;
            m_isCylindricBends = _iscylindric;
            m_isJoinByVertm = _isJoinByVertm;
            m_isOppositeDirection = _isOppositeDirection;
            m_isContourArc = _isContourArc;
            m_isContourCircle = _isContourCircle;
            m_isContourClosed = _isContourClosed;
            m_canSegmented = _canSegmented;
            m_allowSegmentation = _allowSegmentation;


            ReplaceGeometryContainerInCollection(m_face, face);

            m_face = face;
            m_bendCollection = bends;
            m_gapShell = gap;
            m_segmentationMethod = segmentationMethod;


            return hresult.s_Ok;
        }

        override internal IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid,
            MbSolid createdSolid, SmC3dBendsData BendsData)
        {
            return new CreateSheetSolidRKAlgorithm(createdSolid,
                                                      m_profileContainer,
                                                      0.0, out _);
        }

        protected override void CreateBends(MbSolid oldSolid, MbSolid newSolid, SmC3dBendsData _BendsData)
        {
            m_bendCollection.Clear();
            m_bendCollection.AddRange(CreateBendsBySurfaces(newSolid, Coefficient));
        }

        protected List<MbCurve> GetContourSegments() // получение сегментов контура.
        {
            m_profileContainer.UpdateGeometry();

            List<MbCurve> contourSegments = new List<MbCurve>();
            if (!ProfileContainer.ID.IsNull)
            {
                var compositionCurve = m_profileContainer.GetProfile().GetMbContours().ToList();
                if (compositionCurve.Count > 0)
                {
                    compositionCurve[0].GetSegments(contourSegments);
                }
            }
            return contourSegments;
        }

        private IEnumerable<MbSMBendNames_RPArray> GroupBendNames(SmRuledBendsData BendsData)
        {
            List<MbSMBendNames_RPArray> bendGroups = new List<MbSMBendNames_RPArray>();
            //сгибы не в группе.
            foreach (var bend in BendsData.m_resultBends
                    .Where(x => x.groupNumber == uint.MaxValue))
            {
                bendGroups.Add(new MbSMBendNames_RPArray(new List<MbSMBendNames>() { bend }));
            }

            //сгибы в группах
            Dictionary<uint, MbSMBendNames_RPArray> groups
                = new Dictionary<uint, MbSMBendNames_RPArray>();
            foreach (var bend in BendsData.m_resultBends
                    .Where(x => x.groupNumber != uint.MaxValue))
            {
                if (!groups.ContainsKey(bend.groupNumber))
                    groups.Add(bend.groupNumber, new MbSMBendNames_RPArray());

                groups[bend.groupNumber].Add(bend);

            }


            bendGroups.AddRange(groups.Values);

            return bendGroups;
        }

        #region Read
        private hresult ReadMajor2(McStream stream)
        {
            if (OldRead(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_thickness))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_radius))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_height))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_coneAngle))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_segmentCount))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_distanceSurface))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_coefficient))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isGuideByNorm))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isGenerByNorm))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isCylindricBends))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isJoinByVertm))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isOppositeDirection))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isContourArc))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isContourCircle))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_isContourClosed))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_canSegmented))
                return hresult.e_Fail;
            if (!stream.GetBool(out m_allowSegmentation))
                return hresult.e_Fail;

            if (m_profileContainer.read(stream).IsFailure())
                return hresult.e_Fail;
            if (m_face.read(stream).IsFailure())
                return hresult.e_Fail;

            if (m_bendCollection.read(stream).IsFailure())
                return hresult.e_Fail;
            if (m_gapShell.read(stream).IsFailure())
                return hresult.e_Fail;

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            return EndRead();
        }
        #endregion
        public McObjectId ProfileID
        {
            get => m_profileContainer.ID;
            set
            {
                var profile = value.GetObjectOfType<Mc3D.SketchProfile>();
                if (profile != null)
                    profile.ResetSketchPlanarEntityID(ID);

                if (m_profileContainer.SetProfileID(value, this) == hresult.s_Ok)
                    this.ChangeGeometry(() => { m_profileContainer.ID = value; });
            }
        }

        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            List<Pelvira.McObjectId> list = new List<Pelvira.McObjectId>();
            if (!m_profileContainer.ID.IsNull)
                list.Add(m_profileContainer.ID);

            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarThickness.IsNull)
                    list.Add(m_idVarThickness);

                if (!m_idVarRadius.IsNull)
                    list.Add(m_idVarRadius);
            }

            return list;
        }


        #region Methods for the reactor mechanism
        /// <inheritdoc/>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            idsFrom.Clear();
            if (!m_idVarThickness.IsNull)
                idsFrom.Add(m_idVarThickness);
            if (!m_idVarRadius.IsNull)
                idsFrom.Add(m_idVarRadius);

            return false;
        }

        /// <inheritdoc/>
        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);

            {
                McObjectId oid = this.ID;
                var document = oid.IdHostDoc.GetObjectOfType<McDocument>();
                var varMgr = document?.GetDocumentVariablesManager();

                if (varMgr == null)
                    return;
                double newValue = Thickness;

                if (ProcessReactorForVariable(varMgr, EventType, ObjFrom.ID, m_idVarThickness, ref newValue, 0, MaxLength))
                    Thickness = newValue;

                newValue = Radius;
                if (ProcessReactorForVariable(varMgr, EventType, ObjFrom.ID, m_idVarRadius, ref newValue, 0, MaxLength))
                    Radius = newValue;
            }
        }

        /// <inheritdoc/>
        protected override void UpdateVariables()
        {
            McObjectId oid = this.ID;
            var document = oid.IdHostDoc.GetObjectOfType<McDocument>();
            var varManager = document?.GetDocumentVariablesManager();
            if (varManager != null) //если есть менеджер выполняем обновление переменных
            {
                varManager.OnUpdateVariable(ID, ref m_idVarThickness,
                    Thickness, 0, MaxLength, Pelvira.DatabaseServices.DocumentVariables.VariableValueType.Length, Resources.Strings.param_thickness);
                varManager.OnUpdateVariable(ID, ref m_idVarRadius,
                    Radius, 0, MaxLength, Pelvira.DatabaseServices.DocumentVariables.VariableValueType.Radius, Resources.Strings.param_Radius);
            }
        }


        #endregion
        #region Параметры последующей доработки
        public double GetContourLength()
        {
            return Gap.ContourLength;
        }

        public void SetContourLength(double value)
        {
            Gap.ContourLength = value;
        }

        public double GetShiftValue()
        {
            return Gap.ShiftValue;
        }

        public void SetShiftValue(double value)
        {
            Gap.ShiftValue = value;
        }

        public Mc3D.SheetSolidGapShiftType GetGapShiftType()
        {
            return Gap.ShiftType;
        }

        public void SetGapShiftType(Mc3D.SheetSolidGapShiftType value)
        {
            Gap.ShiftType = value;
        }

        public McObjectId RadiusVarID => m_idVarRadius;

        public McObjectId ThicknessVarID => m_idVarThickness;

        public override Pelvira.Mc3D.PartFeatureOperation PartOperation => Mc3D.PartFeatureOperation.Join;

        #endregion
    }

}
