/*
 * Draws a cross-section of a linked slab as a rectangle between a start point and an end point.
 * The rectangle is shifted and stacked along a perpendicular direction, using the slab's offset,
 * thickness and material layers. The slab is held by object ID and resolved on each access.
 * Linking registers this object as a reactor, so when the slab is erased the section erases
 * itself, and a property-change event copies the slab's colour, line weight, layer and line type.
 * Properties shown for the section are a filtered subset of the slab's own properties plus Length
 * and Representation. Placement uses a two-point input jig with a live preview.
 */
using Pelvira.Architecture.DynamicProperties;
using Pelvira.Architecture.Tools;
using Pelvira.CustomObjectBase;
using Pelvira.DataServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Constants;
using Pelvira;
using Pelvira.Units;
using Pelvira.Runtime;
using Pelvira.Architecture.ViewModels;

namespace Pelvira.Architecture
{
    [CustomEntity(
        "C6E46465-E0A9-40ac-8937-DD6E25EA81D0",
        "SlabCrossSection",
        "Pelvira.Architecture.Properties.Resources.resources/SlabCrossSectionClassName")]
    internal class McSlabBaseCrossSection
        : McOverlappedBase
        , IAreaObject
        , IMcDynamicProperties
        , IMaterialLayersObject
    {
        /// <summary>
        /// Only major 1 is read on load; any other major returns e_MakeMeProxy.
        /// </summary>
        private const int MajorVersion = 1;
        private const int MinorVersion = 0;

        #region Поля
        /// <summary>
        /// Holds McObjectId.Null while unlinked; the Slab getter resolves it to an object each
        /// time.
        /// </summary>
        private McObjectId _slabId;
        /// <summary>
        /// When the two end points are equal, Length is 0 and GetLengthDir falls back to the X
        /// axis.
        /// </summary>
        private Point3d _startPoint;
        private Point3d _endPoint;
        /// <summary>
        /// Rebuilt on every GetProperties call; the Slab setter replaces it with an empty list when
        /// unlinking.
        /// </summary>
        private List<McDynamicProperty> _dynamicProperties;
        /// <summary>
        /// Chooses in OnDraw between one full-thickness rectangle and one rectangle per material
        /// layer.
        /// </summary>
        private SlabCrossSectionRepresentation _representation;
        #endregion

        #region Конструкторы и инициализация
        /// <summary>
        /// Passes flags 0, so onCreate applies the style defaults.
        /// </summary>
        public McSlabBaseCrossSection()
            : base(Constants.ObjectOverlays.OverlayModeEnum.IntLowestCross_IntArea_FakeIntCross_IntFakeArea)
        {
            onCreate(0);
        }

        public McSlabBaseCrossSection(CreateObjectFlags flags)
            : base(Constants.ObjectOverlays.OverlayModeEnum.IntLowestCross_IntArea_FakeIntCross_IntFakeArea)
        {
            onCreate(flags);
        }

        private void onCreate(CreateObjectFlags flags)
        {
            // With NoDefaultParams set, scale, DScale and layer are left as the base set them.
            if ((flags & CreateObjectFlags.NoDefaultParams) == 0)
            {
                DbEntity.Scale = Pelvira.DatabaseServices.McObjectManager.CurrentStyle.Scale;
                DbEntity.DScale = Pelvira.DatabaseServices.McObjectManager.CurrentStyle.MeasureScale;
                DbEntity.Layer = string.Empty;
            }
        }
        #endregion

        #region Свойства
        public McSlabBase Slab
        {
            // Gives null when the ID is null or does not resolve to a McSlabBase.
            get => _slabId.GetObjectOfType<McSlabBase>();
            set
            {
                if (value == null)
                {
                    // Unlinking an already unlinked section changes nothing and does not call
                    // TryModify.
                    if (Slab != null)
                    {
                        if (!TryModify())
                            return;
                        // The reactor is removed from the old slab so it stops notifying this
                        // section, and the property list is reset to empty.
                        Slab.DbEntity.RemoveReactor(ID, true);
                        _slabId = McObjectId.Null;
                        _dynamicProperties = new List<McDynamicProperty>();
                    }
                }
                else if (_slabId != value.ID)
                {
                    // Assigning the slab that is already linked is a no-op. Otherwise the reactor
                    // moves from the old slab to the new one, so OnPersistentReactor follows the
                    // new slab.
                    if (!TryModify())
                        return;

                    Slab?.DbEntity.RemoveReactor(ID, true);
                    value.DbEntity.AddReactor(ID, true);
                    _slabId = value.ID;
                }
            }
        }

        public Point3d StartPoint
        {
            get => _startPoint;
            set
            {
                if (_startPoint != value)
                {
                    if (!TryModify()) return;
                    _startPoint = value;
                }
            }
        }

        public Point3d EndPoint
        {
            get => _endPoint;
            set
            {
                if (_endPoint != value)
                {
                    if (!TryModify()) return;
                    _endPoint = value;
                }
            }
        }

        /// <summary>
        /// Uses whichever perpendicular GetPerpendicularVector returns. Offset, thickness and
        /// material layers are all stacked along this direction, so it turns when the section line
        /// turns.
        /// </summary>
        public Vector3d TopDirection // Вычисляется перпендикулярно длине поперечного сечения 
        {
            get
            {
                Vector3d lengthDirection = GetLengthDir();
                Vector3d topDirection = lengthDirection.GetPerpendicularVector();
                return topDirection.GetNormal();
            }
        }

        public double Length
        {
            get => _startPoint.DistanceTo(_endPoint);
            set
            {
                // Keeps the start point and direction and moves only the end point. Negative
                // values and values equal to the current length (within FEQ) are ignored. For
                // example, start (0,0,0) and end (2,0,0) with Length set to 5 gives end (5,0,0). A
                // zero-length section moves along X.
                if (value >= 0 && !Util.FEQ(value, this.Length))
                {
                    if (!TryModify()) return;
                    Vector3d lengthDir = GetLengthDir();
                    _endPoint = _startPoint + lengthDir * value;
                }
            }
        }

        public SlabCrossSectionRepresentation Representation
        {
            get => _representation;
            set
            {
                if (_representation != value)
                {
                    if (!TryModify()) return;
                    _representation = value;
                }
            }
        }

        public MaterialLayerCollectionBase Materials
        {
            // Passes through to the slab; without a slab the getter gives null and the setter does
            // nothing.
            get => Slab?.Materials;
            set { if (Slab != null) Slab.Materials = value; }
        }

        public bool ComponentsAreReversed
        {
            // Gives false without a slab, and the setter then does nothing.
            get => Slab?.ComponentsAreReversed ?? false;
            set { if (Slab != null) Slab.ComponentsAreReversed = value; }
        }
        #endregion

        /// <summary>
        /// Returns true whatever TryModify(0u) does, so every "if (!TryModify()) return;" guard in
        /// this class goes on.
        /// </summary>
        public bool TryModify()
        {
            TryModify(0u);
            return true;
        }
        #region Переопределение методов (OnDraw, OnTransform, OnEvent и др.)
        public override void OnDraw(GeometryBuilder dc)
        {
            // Clearing first means an unlinked section draws nothing at all.
            dc.Clear();
            McSlabBase slab = Slab;
            if (slab == null) return;

            // A thickness equal to zero within FEQ draws only the start-to-end line.
            if (Util.FEQ(slab.Thickness, 0.0))
            {
                dc.Color = Colors.ByObject;
                dc.LineType = LineTypes.ByObject;
                dc.LineWidth = LineWeights.ByObject;
                dc.DrawPolyline(new Point3d[] { _startPoint, _endPoint });
                return;
            }

            // Расчет основной линии (отметки толщины)
            Point3d p0 = GetCrossSectionBottomLeftCorner(slab);

            // With no material layers, or with WithoutMaterialLayers chosen, one rectangle of the
            // slab's full thickness is drawn.
            if (!slab.Materials.Any() || Representation ==
                SlabCrossSectionRepresentation.WithoutMaterialLayers)
            {
                // Рисуем единый прямоугольник  
                dc.Color = Colors.ByObject;
                dc.LineType = LineTypes.ByObject;
                dc.LineWidth = LineWeights.ByObject;
                dc.DrawPolyline(GetLayerRect(p0, slab.Thickness));
            }
            else
            {
                // Отрисовка слоев материалов 
                Point3d p = p0;
                // Counts drawn primitives: each layer outline takes one number and each visible
                // hatch takes the next. For example, two layers with hidden first hatch get 0, 1,
                // 2.
                int nDrawArg = 0;

                foreach (MaterialLayer mlayer in slab.Materials)
                {
                    dc.Color = Colors.ByObject;
                    dc.LineType = LineTypes.ByObject;
                    dc.LineWidth = LineWeights.ByObject;

                    Polyline3d layer = GetLayerRect(p, mlayer.Width);
                    dc.DrawPolyline(layer, nDrawArg++);

                    // A layer without its own hatch uses the slab's HatchGeomEntity instead.
                    EntityGeometry hatch = mlayer.Hatch;
                    if (hatch == null)
                        hatch = slab.HatchGeomEntity;

                    if (hatch.Visible)
                    {
                        // Draws from a Clone of HatchGeom, with the layer rectangle added as its
                        // contour and its spacing and pattern scale multiplied by the entity
                        // scale. For example, Spacing 3 at Scale 100 draws at 300.
                        Hatch h = (Hatch)hatch.HatchGeom.Clone();
                        h.Contours.AddRange(new List<Polyline3d>() { layer });
                        h.Spacing *= this.DbEntity.Scale;
                        h.PatternScale *= this.DbEntity.Scale;

                        dc.Color = hatch.Color;
                        dc.LineWidth = hatch.Weight;
                        dc.LineType = hatch.GetLineType();
                        dc.DrawGeometry(new EntityGeometry(h), nDrawArg++);
                    }
                    // The next layer starts on top of this one. For example, widths 100 and 50 put
                    // the second layer at p0 + 100·TopDirection, with its top at 150.
                    p += TopDirection * mlayer.Width;
                }
            }
        }

        /// <summary>
        /// Only the two points are transformed; TopDirection is computed again from them, so the
        /// layers follow the transform.
        /// </summary>
        public override void OnTransform(Matrix3d tfm)
        {
            if (!TryModify()) return;
            _startPoint = _startPoint.TransformBy(tfm);
            _endPoint = _endPoint.TransformBy(tfm);
        }

        public override hresult OnEvent(McEntity.Events ev, object param)
        {
            // Other events are ignored, and the method returns 0 in every case.
            if (ev == McEntity.Events.Properties_Changed)
            {
                McSlabBase slab = Slab;
                if (slab != null)
                {
                    // Синхронизация свойств поперечного сечения со свойствами родителя 
                    DbEntity.Color = slab.DbEntity.Color;
                    DbEntity.LineWeight = slab.DbEntity.LineWeight;
                    DbEntity.Layer = slab.DbEntity.Layer;
                    DbEntity.LineTypeName = slab.DbEntity.LineTypeName;
                }
            }
            return 0;
        }

        public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lInsertType)
        {
            // Editing is passed to the linked slab's editor; with no slab it fails.
            McSlabBase slab = Slab;
            if (slab == null)
                return hresult.e_Fail;
            if (!TryModify())
                return hresult.e_Fail;

            return slab.OnEdit();
        }
        #endregion

        #region Сериализация и Десериализация
        public override hresult OnMcDeserialization(McSerializationInfo info)
        {
            // The version is read first because OnMcSerialization writes it first, and no base
            // state is stored.
            if (!info.GetVersion(out int major, out int minor))
                return hresult.e_Fail;

            McObjectId oid = default;

            switch (major)
            {
                case 1:
                    {
                        if (!info.GetValue("SlabId", ref oid))
                            return hresult.e_Fail;

                        McSlabBase slab = oid.GetObjectOfType<McSlabBase>();
                        // The ID is kept only if it resolves to a McSlabBase; otherwise _slabId
                        // keeps its earlier value.
                        if (slab != null)
                        {
                            _slabId = slab.ID;
                        }

                        if (!info.GetValue("StartPoint", ref _startPoint))
                            return hresult.e_Fail;

                        if (!info.GetValue("EndPoint", ref _endPoint))
                            return hresult.e_Fail;

                        if (!info.GetValue("RepresentationType", out object oRep))
                            return hresult.e_Fail;

                        // The value is read as object and cast back to the enum.
                        _representation = (SlabCrossSectionRepresentation)oRep;

                        break;
                    }
                default:
                    return hresult.e_MakeMeProxy;
            }

            return hresult.s_Ok;
        }

        public override hresult OnMcSerialization(McSerializationInfo info)
        {
            info.AddVersion(MajorVersion, MinorVersion);

            // Keys and their order must stay in line with the reads in OnMcDeserialization.
            info.Add("SlabId", _slabId);
            info.Add("StartPoint", _startPoint);
            info.Add("EndPoint", _endPoint);
            info.Add("RepresentationType", _representation);

            return hresult.s_Ok;
        }
        #endregion

        public override void OnPersistentReactor(McDbObject ent, bool isErased)
        {
            // Only notifications from the linked slab are handled, and erasing that slab erases
            // this section too.
            if (ent.ID == _slabId)
            {
                if (!TryModify())
                    return;
                if (isErased)
                    DbEntity.Erase();
            }
        }

        public override bool GetGripPoints(GripPointsInfo info)
        {
            // Ручка начальной точки (КТ0) 
            info.AppendGrip(new McSmartGrip<McSlabBaseCrossSection>(
                _startPoint,
                delegate (McSlabBaseCrossSection slabCrossSection, McBaseGrip grip, Vector3d offset)
                {
                    // Each grip moves its end point by the drag offset through the property
                    // setter.
                    slabCrossSection.TryModify();
                    slabCrossSection.StartPoint += offset;
                }));

            // Ручка конечной точки (КТ1) 
            info.AppendGrip(new McSmartGrip<McSlabBaseCrossSection>(
                _endPoint,
                delegate (McSlabBaseCrossSection slabCrossSection, McBaseGrip grip, Vector3d offset)
                {
                    slabCrossSection.TryModify();
                    slabCrossSection.EndPoint += offset;
                }));
            return true;
        }

        /// <summary>
        /// Without flags, placement takes the interactive eNone path.
        /// </summary>
        public override hresult PlaceObject() => PlaceObject(McEntity.PlaceFlags.eNone);

        public override hresult PlaceObject(McEntity.PlaceFlags lInsertType)
        {
            // Only eNone is supported; any other placement flag returns e_Fail.
            if (lInsertType == McEntity.PlaceFlags.eNone)
            {
                InputJig jig = new InputJig();
                jig.SetInputOptions(InputJig.InputReturnMode.ReturnEachPoint | InputJig.InputReturnMode.DynDimInput);
                jig.ForceInputNumbers = true;
                // The property inspector shows this section during input and is reset to null
                // after the second point.
                InputJig.PropertyInpector.SetSource(this);

                InputResult result = jig.GetPoint("Select first point:");
                if (result.Result != InputResult.ResultCode.Normal)
                    return hresult.e_Fail;

                StartPoint = result.Point;
                // The section is added to the document after the first point so it can be
                // previewed, and it is excluded from the jig's own input.
                this.DbEntity.AddToCurrentDocument();
                jig.ExcludeObject(this.ID);

                // Each mouse move sets EndPoint and redraws, so the preview follows the cursor.
                jig.MouseMove = delegate (object sender, InputEventArgs e)
                {
                    TryModify();
                    EndPoint = e.Point;
                    DbEntity.Update();
                    InputJig.PropertyInpector.UpdateProperties();
                };

                result = jig.GetPoint("Select second point:");
                if (result.Result != InputResult.ResultCode.Normal)
                {
                    // Cancelling the second point erases the entity that was already added after
                    // the first point.
                    DbEntity.Erase();
                    return hresult.e_Fail;
                }
                EndPoint = result.Point;
                InputJig.PropertyInpector.SetSource(null);
            }
            else
                return hresult.e_Fail;
            return hresult.s_Ok;
        }
        #region Производные области и зоны
        /// <summary>
        /// Gives one full-thickness rectangle whatever the layers or representation are, and an
        /// empty list when unlinked.
        /// </summary>
        public List<Polyline3d> GetArea()
        {
            List<Polyline3d> areas = new List<Polyline3d>();
            McSlabBase slab = Slab;
            if (slab != null)
            {
                Point3d bottomLeftCorner = GetCrossSectionBottomLeftCorner(slab);
                areas.Add(GetLayerRect(bottomLeftCorner, slab.Thickness));
            }
            return areas;
        }

        /// <summary>
        /// There are no contained objects, and cutting is not supported.
        /// </summary>
        public List<McObjectId> GetInsideObjects() => null;
        public bool Cut(Polyline3d contour, bool bInside) => false;
        #endregion
        #region Динамические свойства
        public ICollection<McDynamicProperty> GetProperties(out bool isExclusive)
        {
            // isExclusive is true, so only this list is offered; the list is rebuilt from the
            // current slab on each call.
            isExclusive = true;
            InitSlabDynamicProperties(Slab);
            return _dynamicProperties;
        }

        /// <summary>
        /// Rebuilds the list on every lookup and gives null when no property has that name.
        /// </summary>
        public McDynamicProperty GetProperty(string name) =>
            GetProperties(out _).FirstOrDefault(prop => prop.Name == name);

        internal void Redraw()
        {
            // The guard always goes on here because TryModify always returns true.
            if (!TryModify())
                return;
            DbEntity.Update();
        }

        #region Динамические свойства

        private void InitSlabDynamicProperties(McSlabBase slab)
        {
            _dynamicProperties = new List<McDynamicProperty>();

            if (slab != null)
            {
                // Получаем свойства родительского объекта 
                var props = slab.GetProperties(out bool isExclusive);
                // The slab's own property objects are reused, so editing them on the section
                // changes the slab; properties not in the list are hidden.
                foreach (McDynamicProperty prop in props)
                {
                    // Фильтруем свойства, которые можно редактировать на поперечном сечении 
                    if (prop is NoteDynamicProperty ||
                        prop is RefNoDynamicProperty ||
                        prop is DesignationDynamicProperty ||
                        prop is PartNumberDynamicProperty ||
                        prop is McSlabBase.ThicknessDynamicProperty ||
                        prop is McSlabBase.AxisAlignmentDynamicProperty ||
                        prop is McSlabBase.ElevationDynamicProperty ||
                        prop is McSlabBase.OffsetFromAxisDynamicProperty ||
                        prop is McSlab.TypeDynamicProperty)
                        _dynamicProperties.Add(prop);
                }
            }

            // Добавляем специфические свойства сечения
            _dynamicProperties.Add(new LengthDynamicProperty(this));
            // Length and Representation are added even when no slab is linked.
            _dynamicProperties.Add(new RepresentationDynamicProperty(this));
        }

        #endregion

        #region Динамические свойства (Классы)

        internal class LengthDynamicProperty
            : TypedDynamicProperty<McSlabBaseCrossSection, double>
        {
            public const string PropertyName = "Length";

            public LengthDynamicProperty(McSlabBaseCrossSection owner)
                : base(
                    owner,
                    PropertyName,
                    Pelvira.Architecture.Properties.Resources.SlabCrossSection_LengthProperty_DisplayName,
                    Pelvira.Architecture.Properties.Resources.SlabCrossSection_LengthProperty_Description,
                    Pelvira.Architecture.Properties.Resources.PropertyCategory_Geometry)
            {
            }

            /// <summary>
            /// Uses a custom format with linear units, so the length shows in drawing length units.
            /// </summary>
            public override ExAttributesProperties ExtendedAtributes => ExAttributesProperties.EA_CUSTOM_FORMAT;
            public override bool IsReadOnly => false;
            public override MeasureCategory UnitCategory => MeasureCategory.Linear;

            protected override double GetValueBase() => Owner.Length;

            protected override bool SetValueBase(double value)
            {
                // Goes through the Length setter, which ignores negative values while this method
                // still returns true.
                Owner.Length = value;
                return true;
            }
        }

        internal class RepresentationDynamicProperty
            : EnumDynamicProperty<McSlabBaseCrossSection, SlabCrossSectionRepresentation>
        {
            public const string PropertyName = "Representation";

            public RepresentationDynamicProperty(McSlabBaseCrossSection owner)
                : base(
                    owner,
                    PropertyName,
                    Pelvira.Architecture.Properties.Resources.RepresentationProperty_DisplayName,
                    null,
                    string.Empty)
            {
            }

            protected override SlabCrossSectionRepresentation GetValueBase() => Owner.Representation;

            protected override bool SetValueBase(SlabCrossSectionRepresentation value)
            {
                Owner.Representation = value;
                return true;
            }
        }

        #endregion
        #endregion
        // Внутренние геометрические хелперы
        private Vector3d GetLengthDir()
        {
            // Equal points have no direction, so the X axis is used instead.
            if (!_startPoint.IsEqualTo(_endPoint))
                return _startPoint.GetVectorTo(_endPoint).GetNormal();
            return new Vector3d(1.0, 0.0, 0.0); // Направление по умолчанию 
        }

        private Polyline3d GetLayerRect(Point3d bottomLeftCorner, double thickness)
        {
            Vector3d lengthDirection = GetLengthDir();
            // Corners run bottom-left, top-left, top-right, bottom-right. With length direction X,
            // TopDirection T, Length 1000 and thickness 200, they are p, p+200T, p+200T+1000X,
            // p+1000X.
            Point3d topLeftCorner = bottomLeftCorner + (TopDirection * thickness);
            Point3d topRightCorner = topLeftCorner + (lengthDirection * Length);
            Point3d bottomRightCorner = bottomLeftCorner + (lengthDirection * Length);

            Polyline3d rect = new Polyline3d(new Point3d[] {
                bottomLeftCorner, topLeftCorner, topRightCorner, bottomRightCorner });
            rect.SetClosed(true);
            return rect;
        }

        /// <summary>
        /// Shifts the start point by the slab's OffsetFromAxis along TopDirection. For example, an
        /// offset of -100 puts the bottom edge 100 units on the side opposite TopDirection.
        /// </summary>
        private Point3d GetCrossSectionBottomLeftCorner(McSlabBase slab)
            => _startPoint + (TopDirection * slab.OffsetFromAxis);
    }
}
