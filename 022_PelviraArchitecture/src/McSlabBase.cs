/*
 * Defines the shared behaviour of slab entities: a body contour made of one external and any
 * number of internal polylines, optional embedded elements and material layers, and sloping-plane
 * data built from a pivot axis. Property setters call TryModify, change a field, then raise
 * DynamicPropertyChanged or GeometryPropertiesChanged. Area, volume and perimeter are cached
 * behind a flag mask that contour, thickness, material and embedded-element changes clear. Nested
 * dynamic-property classes expose the slab's members to the property window by reading and writing
 * the owner's properties, and grip classes map grip drags back onto contour points and pivot axis
 * ends. Placement, drawing, transformation, erase and versioned serialization connect the slab to
 * the host document through McOverlappedBase overrides.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Renlelia.Settings;
using Pelvira.AplicationServices;
using Pelvira.Architecture.Controls;
using Pelvira.Architecture.DynamicProperties;
using Pelvira.Architecture.Materials;
using Pelvira.Architecture.Properties;
using Pelvira.Architecture.Tools;
using Pelvira.Architecture.ViewModels;
using Pelvira.Constants;
using Pelvira.CustomObjectBase;
using Pelvira.DataServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Symbols;
using Pelvira.Services;
using static Pelvira.CustomObjectBase.McBaseGrip;

namespace Pelvira.Architecture
{
    // Inside the namespace: a global native struct McUnits would clash with the alias at file level.
    using McUnits = Pelvira.Units;
    public abstract partial class McSlabBase : McOverlappedBase, IAreaObject, IMcDynamicProperties, IMaterialLayersObject
    {
        #region Constants

        /// <summary>
        /// Edge angle limits in degrees. The EdgeAngle setter clamps to them, while
        /// EdgeAngleDynamicProperty rejects values outside them instead of clamping.
        /// </summary>
        public const double MaxEdgeAngle = 90;
        public const double MinEdgeAngle = -90;
        /// <summary>
        /// Slope angle limits in degrees, [0, 90]. SlopeAngle clamps to them, and
        /// SlopeAngleDynamicProperty refuses values beyond them.
        /// </summary>
        public const double MaxSlopeAngle = 90;
        public const double MinSlopeAngle = 0;
        /// <summary>
        /// Shortest allowed pivot axis, in drawing units. The pivot point setters stretch the axis
        /// back to this length, and manual placement uses it as the side of the default square
        /// contour.
        /// </summary>
        private const double PivotAxisMinLength = 100;

        /// <summary>
        /// Version written by OnMcSerialization. OnMcDeserialization refuses a newer major version
        /// and uses the minor number to decide which optional keys to read: Floor from minor 2,
        /// ComponentsAreReversed from minor 1.
        /// </summary>
        private const int MajorVersion = 1;
        private const int MinorVersion = 2;

        #endregion

        #region Nested Types

        /// <summary>
        /// Selects what Redraw refreshes: the slab entity itself, the cross-section objects
        /// registered as its reactors, or both with All.
        /// </summary>
        [Flags]
        public enum RedrawOptions
        {
            None = 0,
            Slab = 1 << 0,
            SlabCrossSections = 1 << 1,
            All = Slab | SlabCrossSections,
        }

        /// <summary>
        /// Bits of the cache mask for derived measures. A set bit means the matching cached field
        /// may be returned as is. Areas and Volumes group the gross and net bits, so one call can
        /// clear both.
        /// </summary>
        [Flags]
        public enum GeometricValues
        {
            Perimeter = 1 << 0,
            GrossArea = 1 << 1,
            GrossVolume = 1 << 2,
            NetArea = 1 << 3,
            NetVolume = 1 << 4,
            Areas = GrossArea | NetArea,
            Volumes = GrossVolume | NetVolume,
            All = Perimeter | Areas | Volumes
        }

        /// <summary>
        /// Strings passed to GetProperty, GetPropertyValue and SetPropertyValue, which match them
        /// against each property's Name. Several differ from the C# member they refer to (Mark is
        /// "Label"), so lookups must use these constants.
        /// </summary>
        public static class DynamicPropertyNames
        {
            public const string AxisAlignment = nameof(AxisAlignment);
            public const string Designation = "sDesignation";
            public const string EdgeAngle = nameof(EdgeAngle);
            public const string EdgeType = nameof(EdgeType);
            public const string Elevation = nameof(Elevation);
            public const string Mark = "Label";
            public const string Note = "sNote";
            public const string OffsetFromAxis = nameof(OffsetFromAxis);
            public const string PartNumber = "sStandart";
            public const string PivotAxisIsVisible = nameof(PivotAxisIsVisible);
            public const string RefNo = "sPosition";
            public const string SlopeAngle = nameof(SlopeAngle);
            public const string Thickness = nameof(Thickness);
            public const string Floor = "Floor";
        }

        #endregion

        #region Instance Fields

        /// <summary>
        /// Defaults: the axis sits at the slab bottom and the edge is perpendicular, so
        /// OffsetFromAxis and EdgeAngle both read 0 until changed.
        /// </summary>
        private SlabAxisAlignment _axisAlignment = SlabAxisAlignment.Bottom;
        /// <summary>
        /// Body contour. It stays null until BodyContour is first read or assigned, and
        /// ContourIsValid treats null as no geometry.
        /// </summary>
        private Symbols.LocationLoops _contour;
        private double _elevation;
        private SlabEdgeType _edgeType = SlabEdgeType.Perpendicular;
        private double _edgeAngle;
        /// <summary>
        /// Cached derived measures. Their property getters refresh them whenever the matching bit
        /// in _geometricValuesValidationFlags is not set.
        /// </summary>
        private double _grossArea;
        private double _grossVolume;
        private double _netArea;
        private double _netVolume;
        private double _offsetFromAxis;
        private double _perimeter;
        /// <summary>
        /// Pivot axis ends for sloping slabs. Both start at the origin, and the point setters keep
        /// them at least PivotAxisMinLength apart.
        /// </summary>
        private Point3d _pivotAxisEndPoint = Point3d.Origin;
        private Point3d _pivotAxisStartPoint = Point3d.Origin;
        private bool _isPivotAxisVisible = false;
        private double _slopeAngle;
        /// <summary>
        /// Thickness used only while the slab has no material layers. With layers, Thickness
        /// returns the sum of the layer widths instead.
        /// </summary>
        private double _thickness = 150;
        /// <summary>
        /// Cache mask of GeometricValues bits. InvalidateGeometricValues clears bits, and
        /// IsGeometricValuesValid needs every requested bit to be set.
        /// </summary>
        private GeometricValues _geometricValuesValidationFlags;
        /// <summary>
        /// Created lazily by DynamicProperties through the virtual CreateDynamicProperties.
        /// </summary>
        private List<McDynamicProperty> _dynamicProperties;
        private SlabEmbeddedElementCollection _embeddedElements;
        private EntityGeometry _hatchGeomEntity;
        private MaterialLayerCollection _materials;
        private bool _bCmponentsAreReversed;

        #endregion

        #region Instance Properties

        /// <summary>
        /// Supplied by each concrete slab. When true, grips for the pivot axis and slope direction
        /// are offered and four slope-related dynamic properties are added.
        /// </summary>
        protected abstract bool IsSloping { get; }

        protected abstract string LocalizedDesignation { get; }

        protected abstract string MarksDbPath { get; }

        protected abstract void InitDefaultParameters();

        #endregion

        #region Construction

        /// <summary>
        /// Passes percentage overlay mode to McOverlappedBase. The flags argument is not read here,
        /// and the fields take their declared defaults.
        /// </summary>
        protected McSlabBase(CreateObjectFlags flags) : base(Constants.ObjectOverlays.OverlayModeEnum.Percentage)
        {
        }

        #endregion

        #region Instance Properties

        /// <summary>
        /// Геометрический контур ограничения объекта.
        /// </summary>
        /// <value>Контур ограничения объекта.</value>
        public override OverlayContoursList Contours
        {
            // Rebuilds the base list on every read. The list is cleared, then filled with the
            // external contour, the internal contours and each embedded element's contours, in
            // that order. It is left empty when the body contour fails ContourIsValid.
            get
            {
                OverlayContoursList list = base.Contours;
                list.Clear();

                if (ContourIsValid)
                {
                    list.Add(BodyContour.External);
                    {
                        foreach (var contour in BodyContour.Internal)
                            list.Add(contour);
                    }

                    foreach (var contour in GetEmbeddedElemntsContours())
                        list.Add(contour);
                }

                return list;
            }
        }

        /// <summary>
        /// A contour counts as usable only when it exists, has an external polyline with at least
        /// three points, and has a non-null internal list. Area, perimeter, drawing, grips and
        /// placement all check this first.
        /// </summary>
        private bool ContourIsValid
        {
            get
            {
                if (_contour == null)
                    return false;

                if (_contour.External == null)
                    return false;

                if (_contour.External.Points.Count < 3)
                    return false;

                if (_contour.Internal == null)
                    return false;

                return true;
            }
        }

        public LocationLoops BodyContour
        {
            // Reading never returns null. A missing contour is replaced by one with an empty
            // external polyline, which still fails ContourIsValid.
            get { return _contour ?? (_contour = new LocationLoops(new Polyline3d())); }
            set
            {
                // The check is by reference, so editing the current LocationLoops in place raises
                // no events. The grip code therefore assigns a new LocationLoops so the caches are
                // cleared and GeometryPropertiesChanged is raised.
                if (!ReferenceEquals(_contour, value))
                {
                    if (!TryModify())
                        return;

                    _contour = value;
                    // Guarantees an external polyline even when the assigned loops carry none.
                    if (_contour.External == null)
                        _contour.External = new Polyline3d();

                    InvalidateGeometricValues(GeometricValues.All);
                    OnGeometryPropertiesChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Created on first read and wired so that any embedded element geometry change clears the
        /// net area and net volume caches.
        /// </summary>
        public SlabEmbeddedElementCollection EmbeddedElements
        {
            get
            {
                if (_embeddedElements == null)
                {
                    _embeddedElements = new SlabEmbeddedElementCollection(this);
                    _embeddedElements.GeometryPropertiesChanged += EmbeddedGeometryChangedHandler;
                }

                return _embeddedElements;
            }
        }
        /// <summary> Штриховка </summary>
        public EntityGeometry HatchGeomEntity
        {
            // The default hatch is built lazily with spacing 100, line type and weight -1, and
            // hidden, so a slab starts without a visible hatch.
            get
            {
                if (_hatchGeomEntity == null)
                {
                    _hatchGeomEntity = new EntityGeometry(new Hatch()
                    {
                        Spacing = 100,
                    });

                    _hatchGeomEntity.LineType = -1;
                    _hatchGeomEntity.Weight = -1;
                    _hatchGeomEntity.Visible = false;
                }
                return _hatchGeomEntity;
            }

            set
            {
                if (_hatchGeomEntity != value)
                {
                    if (!TryModify())
                        return;

                    _hatchGeomEntity = value;
                }
            }
        }

        public bool HatchIsVisible
        {
            // Reads the field rather than HatchGeomEntity, so asking for visibility does not
            // create a hatch. A missing hatch counts as hidden.
            get { return _hatchGeomEntity?.Visible ?? false; }
            set
            {
                if (HatchIsVisible != value)
                {
                    if (!TryModify())
                        return;

                    // Goes through HatchGeomEntity, so a hatch is created the first time it is
                    // asked to be shown.
                    HatchGeomEntity.Visible = value;
                }
            }
        }

        /// <summary>
        /// Выравнивание перекрытия относительно оси.
        /// </summary>
        /// <value>Выравнивание перекрытия относительно оси.</value>
        public SlabAxisAlignment AxisAlignment
        {
            get { return _axisAlignment; }
            set
            {
                // Because && short-circuits, TryModify runs only when the value actually differs.
                if (_axisAlignment != value && TryModify())
                {
                    // The event args capture the old value before the field is overwritten.
                    var eventArgs = new DynamicPropertyChangedEventArgs(DynamicPropertyNames.AxisAlignment,
                        _axisAlignment, value);

                    _axisAlignment = value;
                    OnDynamicPropertyChanged(eventArgs);
                }
            }
        }

        /// <summary>
        /// Угол наклона торцевой грани перекрытия.
        /// </summary>
        /// <remarks>
        /// Отрицательные значения соответствуют скосу выше уровня перекрытия.
        /// Для типов кромок отличных от <see cref="SlabEdgeType.Custom"/> вычисляется по свойству <see cref="SlopeAngle"/>
        /// и изменяется при его изменении.
        /// 
        /// Диапазон допустимых углов: [-90...90].
        /// Устанавливаемые значения за пределами допустимых диапазонов сокращаются до их фактических экстремумов.
        /// </remarks>
        /// <value>Угол наклона торцевой грани перекрытия в градусах.</value>
        public double EdgeAngle
        {
            get
            {
                // The stored angle matters only for Custom edges. Perpendicular gives 0 and
                // Vertical follows SlopeAngle, so with a 30 degree slope a Vertical edge reads 30.
                switch (EdgeType)
                {
                    case SlabEdgeType.Custom:
                        return _edgeAngle;
                    case SlabEdgeType.Perpendicular:
                        return 0;
                    case SlabEdgeType.Vertical:
                        return SlopeAngle;
                    default:
                        return 0;
                }
            }
            set
            {
                // Writes are ignored unless the edge type is Custom, so EdgeType must be set
                // first. Values at or beyond the limits are clamped: 120 is stored as 90, and -95
                // as -90.
                if (EdgeType == SlabEdgeType.Custom && _edgeAngle.FNE(value) && TryModify())
                {
                    var eventArgs = new DynamicPropertyChangedEventArgs(DynamicPropertyNames.EdgeAngle, _edgeAngle,
                        value);
                    if (value.FGE(MaxEdgeAngle)) value = MaxEdgeAngle;
                    else if (value.FLE(MinEdgeAngle)) value = MinEdgeAngle;

                    _edgeAngle = value;
                    OnDynamicPropertyChanged(eventArgs);
                }
            }
        }

        /// <summary>
        /// Тип кромки.
        /// </summary>
        /// <value>Тип кромки.</value>
        public SlabEdgeType EdgeType
        {
            get { return _edgeType; }
            set
            {
                if (_edgeType != value && TryModify())
                {
                    var eventArgs = new DynamicPropertyChangedEventArgs(DynamicPropertyNames.EdgeType, _edgeType, value);

                    _edgeType = value;
                    OnDynamicPropertyChanged(eventArgs);
                }
            }
        }

        /// <summary>
        /// Отметка относительно общего начала координат.
        /// </summary>
        /// <value>Отметка относительно общего начала координат.</value>
        public double Elevation
        {
            get { return _elevation; }
            set
            {
                // Elevation only updates the field and raises DynamicPropertyChanged. It clears no
                // geometric caches, because none of the area or volume computations here read it.
                if (!_elevation.FEQ(value) && TryModify())
                {
                    var eventArgs = new DynamicPropertyChangedEventArgs(DynamicPropertyNames.Elevation, _elevation,
                        value);

                    _elevation = value;
                    OnDynamicPropertyChanged(eventArgs);
                }
            }
        }

        /// <summary>
        /// Площадь по внешнему контуру.
        /// </summary>
        /// <value>Площадь по внешнему контуру.</value>
        public double GrossArea
        {
            get
            {
                // Recomputed from the body contour whenever the GrossArea bit is clear. An
                // unusable contour gives 0.
                if (!IsGeometricValuesValid(GeometricValues.GrossArea))
                {
                    if (ContourIsValid)
                        _grossArea = BodyContour.GetArea();
                    else
                        _grossArea = 0;
                }

                return _grossArea;
            }
        }

        /// <summary>
        /// Объем по внешнему контуру.
        /// </summary>
        /// <value>Объем по внешнему контуру.</value>
        public double GrossVolume
        {
            get
            {
                if (!IsGeometricValuesValid(GeometricValues.GrossArea))
                {
                    // Gross volume is gross area times Thickness. For example, 20,000,000 square
                    // units at thickness 150 gives 3,000,000,000.
                    if (ContourIsValid)
                        _grossVolume = GrossArea * Thickness;
                    else
                        _grossVolume = 0;
                }

                return _grossVolume;
            }
        }

        /// <summary>
        /// Площадь с учетом проемов и включений.
        /// </summary>
        /// <value>Площадь с учетом проемов и включений.</value>
        public double NetArea
        {
            get
            {
                // Gross area minus the area of each Opening element; other embedding types leave
                // the area unchanged. With a gross area of 20,000,000 and one opening of
                // 1,000,000, the net area is 19,000,000.
                if (!IsGeometricValuesValid(GeometricValues.NetArea))
                {
                    if (ContourIsValid)
                    {
                        _netArea = GrossArea;
                        foreach (SlabEmbeddedElement element in EmbeddedElements)
                        {
                            if (element.EmbeddingType == SlabElementEmbeddingType.Opening)
                                _netArea -= element.Area;
                        }
                    }
                    else
                        _netArea = 0;
                }

                return _netArea;
            }
        }

        /// <summary>
        /// Объем с учетом проемов и включений.
        /// </summary>
        /// <value>Объем с учетом проемов и включений.</value>
        public double NetVolume
        {
            get
            {
                if (!IsGeometricValuesValid(GeometricValues.NetVolume))
                {
                    if (ContourIsValid)
                    {
                        _netVolume = GrossVolume;
                        foreach (SlabEmbeddedElement element in EmbeddedElements)
                        {
                            // Each element contributes its area times its own height. Free
                            // elements add it, Opening and IncludeIgnoreHoles subtract it, and
                            // other types are ignored. An opening of area 1,000,000 and height 150
                            // removes 150,000,000.
                            double elementVolume = element.Area * element.Height;
                            switch (element.EmbeddingType)
                            {
                                case SlabElementEmbeddingType.Free:
                                    _netVolume += elementVolume;
                                    break;
                                case SlabElementEmbeddingType.Opening:
                                case SlabElementEmbeddingType.IncludeIgnoreHoles:
                                    _netVolume -= elementVolume;
                                    break;
                            }
                        }
                    }
                    else
                        _netVolume = 0;
                }

                return _netVolume;
            }
        }

        /// <summary>
        /// Смещение по высоте.
        /// </summary>
        /// <value>Смещение по высоте.</value>
        public double OffsetFromAxis
        {
            get
            {
                // The offset is derived from the alignment. With thickness 150, Top gives -150,
                // Center gives -75 and Bottom gives 0, while Custom returns the stored value.
                switch (AxisAlignment)
                {
                    case SlabAxisAlignment.Top:
                        return -Thickness;
                    case SlabAxisAlignment.Center:
                        return -Thickness / 2;
                    case SlabAxisAlignment.Bottom:
                        return 0;
                    case SlabAxisAlignment.Custom:
                    default:
                        return _offsetFromAxis;
                }
            }
            set
            {
                // Writes are ignored unless the alignment is Custom, because every other alignment
                // computes the offset from Thickness.
                if (AxisAlignment == SlabAxisAlignment.Custom
                    && _offsetFromAxis != value
                    && TryModify())
                {
                    var eventArgs = new DynamicPropertyChangedEventArgs(DynamicPropertyNames.OffsetFromAxis,
                        _offsetFromAxis, value);

                    _offsetFromAxis = value;
                    OnDynamicPropertyChanged(eventArgs);
                }
            }
        }

        /// <summary>
        /// Периметр.
        /// </summary>
        /// <value>Периметр.</value>
        public double Perimeter
        {
            get
            {
                // Perimeter is the length of the external polyline alone; internal contours and
                // embedded elements are not added.
                if (!IsGeometricValuesValid(GeometricValues.Perimeter))
                {
                    if (ContourIsValid)
                        _perimeter = BodyContour.External.Length;
                    else
                        _perimeter = 0;
                }

                return _perimeter;
            }
        }

        public bool PivotAxisIsVisible
        {
            get { return _isPivotAxisVisible; }
            set
            {
                if (_isPivotAxisVisible != value && TryModify())
                {
                    var eventArgs = new DynamicPropertyChangedEventArgs(
                        DynamicPropertyNames.PivotAxisIsVisible, _isPivotAxisVisible, value);

                    _isPivotAxisVisible = value;
                    OnDynamicPropertyChanged(eventArgs);
                }
            }
        }

        /// <summary>
        /// Угол наклона по направлению уклона.
        /// </summary>
        /// <value>Угол наклона по направлению уклона.</value>
        public double SlopeAngle
        {
            get { return _slopeAngle; }
            set
            {
                if (_slopeAngle.FNE(value) && TryModify())
                {
                    var eventArgs = new DynamicPropertyChangedEventArgs(DynamicPropertyNames.SlopeAngle, _slopeAngle,
                        value);
                    // Values at or above 90 are stored as 90, and values at or below 0 as 0.
                    // SlopeAngle clears no geometric caches.
                    if (value.FGE(MaxSlopeAngle)) value = MaxSlopeAngle;
                    else if (value.FLE(MinSlopeAngle)) value = MinSlopeAngle;

                    _slopeAngle = value;
                    OnDynamicPropertyChanged(eventArgs);
                }
            }
        }

        /// <summary>
        /// Номинальная толщина перекрытия.
        /// </summary>
        /// <value>Номинальная толщина перекрытия.</value>
        public double Thickness
        {
            get
            {
                // With material layers, the thickness is the sum of their widths and _thickness is
                // ignored. For example, layers of 20, 100 and 30 give 150.
                if (Materials.Any())
                    return Materials.Aggregate(0.0, (totalThickness, materialLayer) =>
                        totalThickness += materialLayer.Width);
                else
                    return _thickness;
            }
            set
            {
                // Thickness cannot be set while layers exist; the layer widths must be changed
                // instead. Negative values are ignored.
                if (Materials.Any())
                    return;

                if (!Thickness.FEQ(value) && value >= 0 && TryModify())
                {
                    var eventArgs = new DynamicPropertyChangedEventArgs(DynamicPropertyNames.Thickness, _thickness,
                        value);

                    _thickness = value;
                    // Only the volume bits are cleared, since areas do not depend on thickness.
                    // Embedded elements are then told that their Height may have changed.
                    InvalidateGeometricValues(GeometricValues.Volumes);
                    OnDynamicPropertyChanged(eventArgs);
                    OnGeometryPropertiesChanged(EventArgs.Empty);

                    NotifyEmbeddedElements(ChangedSlabProperty.Thickness);
                }
            }
        }

        /// <summary>
        /// Материалы.
        /// </summary>
        /// <value>Слои материала.</value>
        public MaterialLayerCollectionBase Materials
        {
            get
            {
                // The field is assigned before SubscribeToMaterialEvents runs, so that method's
                // own read of Materials finds it and does not recurse into this getter.
                if (_materials == null)
                {
                    _materials = new MaterialLayerCollection();
                    SubscribeToMaterialEvents();
                }

                return _materials;
            }
            set
            {
                if (!ReferenceEquals(value, _materials))
                {
                    if (!TryModify())
                        return;

                    // Handlers are removed from the old collection and its layers before it is
                    // replaced, so the old layers stop driving this slab. A value that is not a
                    // MaterialLayerCollection, including null, becomes an empty collection.
                    UnsubscribeFromMaterialEvents();
                    _materials = value as MaterialLayerCollection ?? new MaterialLayerCollection();
                    SubscribeToMaterialEvents();
                    InvalidateGeometricValues(GeometricValues.Volumes);
                    OnGeometryPropertiesChanged(EventArgs.Empty);

                    NotifyEmbeddedElements(ChangedSlabProperty.Thickness);
                }
            }
        }

        public bool ComponentsAreReversed
        {
            get { return _bCmponentsAreReversed; }
            set
            {
                if (_bCmponentsAreReversed != value)
                {
                    if (!TryModify())
                        return;

                    _bCmponentsAreReversed = value;
                }
            }
        }

        /// <summary>
        /// Built on first access through CreateDynamicProperties, so IsSloping must already give
        /// its final answer by then.
        /// </summary>
        public ICollection<McDynamicProperty> DynamicProperties
        {
            get
            {
                if (_dynamicProperties == null)
                    _dynamicProperties = CreateDynamicProperties();

                return _dynamicProperties;
            }
        }

        public Point3d PivotAxisEndPoint
        {
            get { return _pivotAxisEndPoint; }
            set
            {
                // After the end moves, an axis shorter than PivotAxisMinLength is stretched by
                // moving the start back along the same direction. Example: start (0,0,0) and new
                // end (30,40,0) give length 50 and unit vector (0.6,0.8), so the start becomes
                // (-30,-40,0).
                if (_pivotAxisEndPoint != value && TryModify())
                {
                    _pivotAxisEndPoint = value;

                    Vector3d pivotVector = PivotAxisVector;
                    if (pivotVector.Length < PivotAxisMinLength)
                    {
                        pivotVector = pivotVector.GetNormal() * PivotAxisMinLength;
                        _pivotAxisStartPoint = _pivotAxisEndPoint - pivotVector;
                    }
                }
            }
        }

        public Point3d PivotAxisStartPoint
        {
            get { return _pivotAxisStartPoint; }
            set
            {
                if (_pivotAxisStartPoint != value && TryModify())
                {
                    _pivotAxisStartPoint = value;

                    // Mirrors the end setter: here the start stays where it was put, and the end
                    // is pushed out to keep the axis at least PivotAxisMinLength long.
                    Vector3d pivotVector = PivotAxisVector;
                    if (pivotVector.Length < PivotAxisMinLength)
                    {
                        pivotVector = pivotVector.GetNormal() * PivotAxisMinLength;
                        _pivotAxisEndPoint = _pivotAxisStartPoint + pivotVector;
                    }
                }
            }
        }

        private Vector3d PivotAxisVector
        {
            get { return _pivotAxisEndPoint - _pivotAxisStartPoint; }
        }

        private Point3d SlopeDirectionEndPoint
        {
            // The direction grip sits at the axis midpoint plus the slope direction vector.
            get { return SlopeDirectionStartPoint + SlopeDirectionVector; }
        }

        private Point3d SlopeDirectionStartPoint
        {
            get { return PivotAxisStartPoint + PivotAxisVector / 2; }
        }

        public Vector3d SlopeDirectionVector
        {
            get
            {
                // The unit axis direction is turned by -π/2 about Z and scaled to a third of the
                // axis length. Axis (0,0,0)-(300,0,0) gives unit vector (1,0,0), which turns to
                // (0,-1,0); times 100 this is (0,-100,0).
                Vector3d vector = PivotAxisVector;
                vector = vector.GetNormal();
                vector = vector.RotateBy(-Math.PI / 2, Vector3d.ZAxis) * SlopeDirectionVectorLength;
                return vector;
            }
        }

        private double SlopeDirectionVectorLength
        {
            get { return PivotAxisVector.Length / 3; }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Backing delegate for DynamicPropertyChanged, raised through OnDynamicPropertyChanged.
        /// </summary>
        private event DynamicPropertyChangedEventHandler _dynamicPropertyChanged;

        public event DynamicPropertyChangedEventHandler DynamicPropertyChanged
        {
            add { _dynamicPropertyChanged += value; }
            remove { _dynamicPropertyChanged -= value; }
        }

        #region Static Methods

        #region Команды

        /// <summary>
        /// Создаёт поперечное сечение перекрытия - комманда.
        /// </summary>
        public static void CreateCrossSectionCmd()
        {
            // Prompts for a slab and does nothing when the selection is cancelled or is not a
            // McSlabBase. Otherwise a new cross-section bound to the slab is placed.
            McObjectId id = McObjectManager.SelectObject("Select cross sectioned slab:");

            if (id.IsNull)
                return;

            McSlabBase slab = id.GetObjectOfType<McSlabBase>();

            if (slab == null)
                return;

            McSlabBaseCrossSection crossSection = new McSlabBaseCrossSection { Slab = slab };

            crossSection.PlaceObject();
        }

        #endregion

        #region Методы отрисовки

        /// <summary>
        /// Draws the external loop, then every internal loop of the given area, as separate
        /// polylines.
        /// </summary>
        private static void DrawHoledArea(LocationLoops holedArea, GeometryBuilder dc)
        {
            dc.DrawPolyline(holedArea.External);
            {
                foreach (var contour in holedArea.Internal)
                    dc.DrawPolyline(contour);
            }
        }
        #endregion

        #endregion

        public void ConstructBodyContour()
        {
            // The chosen build method is remembered in McRegStorage under the slab class name. A
            // stored string that names a ContourBuildMethod member is used; anything else falls
            // back to the enum default.
            const string settingsName = "ContourBuildMethod";

            McRegStorage settings = new McRegStorage(true, Resources.SlabClassName);
            settings.TryGetValue(settingsName, out object method);

            var bMethodIsValid = false;
            if (method is string && Enum.IsDefined(typeof(ContourBuildMethod), method))
                bMethodIsValid = true;

            ContourBuildMethod buildMethod;
            {
                if (bMethodIsValid)
                    buildMethod = (ContourBuildMethod)Enum.Parse(typeof(ContourBuildMethod), (string)method);
                else
                    buildMethod = default(ContourBuildMethod);
            }

            McContourBuilder builder = new McContourBuilder();
            // Assigning through BodyContour triggers its change handling. The method the builder
            // reports as last used is written back, so the next slab starts from it.
            BodyContour = builder.BuildContour(buildMethod);
            settings[settingsName] = builder.GetLastMethod();
        }

        private double DistFromTop(SlabAxisAlignment axisAlignment)
        {
            // Distance from the slab axis to its top face, Thickness plus OffsetFromAxis. With
            // thickness 150, Bottom gives 150, Center gives 75 and Top gives 0.
            return Thickness + OffsetFromAxis;
        }

        private IEnumerable<Polyline3d> GetEmbeddedElemntsContours()
        {
            return EmbeddedElements.SelectMany(element => element.Contours);
        }

        public double GetTopSideElevation()
        {
            // At elevation 3000 and thickness 150 with Center alignment, the top side is at 3075.
            return Elevation + DistFromTop(AxisAlignment);
        }

        private void InvalidateGeometricValues(GeometricValues values)
        {
            // Clears the given bits so that the next read of each affected measure recomputes it.
            // Other bits are left untouched.
            _geometricValuesValidationFlags &= ~values;
        }

        private bool IsGeometricValuesValid(GeometricValues values)
        {
            // True only if every requested bit is set, so asking for Areas needs both the gross
            // and the net area bits.
            return (_geometricValuesValidationFlags & values) == values;
        }

        private enum ChangedSlabProperty
        {
            Thickness,
        }

        /// <summary>
        /// Maps a slab property change to the embedded element property it affects. A thickness
        /// change becomes a Height change notification on every embedded element.
        /// </summary>
        private void NotifyEmbeddedElements(ChangedSlabProperty property)
        {
            string embeddedElementProperty = null;
            if (property == ChangedSlabProperty.Thickness)
                embeddedElementProperty = nameof(SlabEmbeddedElement.Height);

            if (embeddedElementProperty != null && EmbeddedElements != null)
                foreach (SlabEmbeddedElement element in EmbeddedElements)
                    element.OnPropertyChanged(embeddedElementProperty);
        }

        internal void Redraw(RedrawOptions options)
        {
            // Redrawing the slab needs TryModify to succeed before DbEntity.Update. If it fails,
            // the method returns without touching the cross-sections.
            if ((options & RedrawOptions.Slab) == RedrawOptions.Slab)
            {
                if (!TryModify())
                    return;

                DbEntity.Update();
            }

            if ((options & RedrawOptions.SlabCrossSections) != 0)
            {
                // Cross-sections are found among the entity's reactors, and reactors of other
                // types are skipped. Passing All updates the slab first, then each cross-section.
                foreach (McObjectId crossSectionId in DbEntity.GetReactors())
                {
                    McSlabBaseCrossSection crossSection = crossSectionId.GetObjectOfType<McSlabBaseCrossSection>();
                    if (crossSection != null)
                        crossSection.Redraw();
                }
            }
        }

        /// <summary>
        /// Hooks the collection and every layer already in it; layers added later are hooked by
        /// Materials_CollectionChanged. Calls must pair with UnsubscribeFromMaterialEvents, since
        /// += adds a duplicate handler each time.
        /// </summary>
        private void SubscribeToMaterialEvents()
        {
            if (Materials != null)
            {
                Materials.MemberChanging += Materials_MemberChanging;
                Materials.CollectionChanged += Materials_CollectionChanged;

                foreach (MaterialLayer materialLayer in Materials)
                {
                    materialLayer.MemberChanging += Materials_MemberChanging;
                    materialLayer.PropertyChanged += MaterialLayer_PropertyChanged;
                }
            }
        }

        private void UnsubscribeFromMaterialEvents()
        {
            if (Materials != null)
            {
                Materials.MemberChanging -= Materials_MemberChanging;
                Materials.CollectionChanged -= Materials_CollectionChanged;

                foreach (MaterialLayer materialLayer in Materials)
                {
                    materialLayer.MemberChanging -= Materials_MemberChanging;
                    materialLayer.PropertyChanged -= MaterialLayer_PropertyChanged;
                }
            }
        }

        #region Методы, перегружаемые из McOverlappedBase

        #region Методы McEntity

        #region Методы манипулирования узловыми точками

        /// <summary> Инициализирует массив точек характерных для объекта. </summary>
        /// <param name="info">Коллекция, содержащая перечень узловых точек объекта. Все точки дополнительно размещаются в этом списке.</param>
        /// <returns>Возвращает <span class="keyword">true</span> в случае успешного завершения метода.</returns>
        public override bool GetGripPoints(GripPointsInfo info)
        {
            // Builds smart grips for the external contour with contour index -1 and grip offset 0.
            // Each internal contour then gets its own index and an offset equal to the number of
            // grips already added, so numbering runs through all loops in order.
            if (!ContourIsValid)
                return false;

            foreach (var grip in McContourSmartGrip<McSlabBase>.GetGrips4Contour(BodyContour.External, -1, 0, MoveContourGrip))
                info.AppendGrip(grip);
            {
                for (int item = 0; item < BodyContour.Internal.Count; item++)
                {
                    Polyline3d contour = BodyContour.Internal[item];
                    int offset = info.Grips.Count;
                    foreach (var grip in McContourSmartGrip<McSlabBase>.GetGrips4Contour(contour, item, offset, MoveContourGrip))
                        info.AppendGrip(grip);
                }
            }

            // Sloping slabs also get two draggable pivot-axis grips, plus a command grip at the
            // slope direction end that points back along the direction vector.
            if (IsSloping)
            {
                info.AppendGrip(SlabPlaneGrip.CreateAxisStartGrip(PivotAxisStartPoint, SlabPlaneGrip_Move));
                info.AppendGrip(SlabPlaneGrip.CreateAxisEndGrip(PivotAxisEndPoint, SlabPlaneGrip_Move));
                info.AppendGrip(SlabPlaneGrip.CreateDirectionGrip(SlopeDirectionEndPoint, SlopeDirectionVector * -1,
                    SlabPlaneGrip_Command));
            }

            return true;
        }

        private void MoveContourGrip(McSlabBase slab, McBaseGrip grip, Vector3d offset)
        {
            // Index -1 selects the external contour, and 0 to Internal.Count-1 an internal one.
            // Any other index, or a SmartMouseMove that reports no change, leaves the slab as it
            // was.
            if (!(grip is McContourSmartGrip<McSlabBase> contourGrip))
                return;

            int gripContourIndex = contourGrip.IndexContour;

            LocationLoops contour = slab.BodyContour;
            Polyline3d movedContour = null;
            if (gripContourIndex == -1)
                movedContour = contour.External;
            else if (gripContourIndex >= 0 && gripContourIndex < contour.Internal.Count)
                movedContour = contour.Internal[gripContourIndex];
            else
                return;

            if (!contourGrip.SmartMouseMove(slab, movedContour, offset))
                return;

            // SmartMouseMove edits the polyline inside the current loops, so a new LocationLoops
            // instance is assigned to pass BodyContour's reference check. Embedded elements are
            // then updated.
            slab.BodyContour = new LocationLoops(contour);
            slab.UpdateEmbeddedElements();
        }

        /// <summary> Возвращает список узловых точек объекта. </summary>
        /// <returns>Возвращает список точек характерных для объекта на данный момент.</returns>
        public override List<Point3d> OnGetGripPoints()
        {
            // Points are listed in the order OnMoveGripPoints decodes: all external vertices, then
            // each internal contour's vertices in turn. An unusable contour returns null rather
            // than an empty list.
            if (!ContourIsValid)
                return null;

            List<Point3d> points = new List<Point3d>();

            for (int item = 0; item < BodyContour.External.Points.Count; item++)
                points.Add(BodyContour.External.Points[item]);
            {
                for (int nContour = 0; nContour < BodyContour.Internal.Count; ++nContour)
                {
                    Polyline3d contour = BodyContour.Internal[nContour];

                    for (int nPoint = 0; nPoint < contour.Points.Count; ++nPoint)
                        points.Add(contour.Points[nPoint]);
                }
            }

            return points;
        }

        /// <summary>  Перемещает списко точек объекта. </summary>
        /// <param name="indexes">Индексы перемещаемых точек.</param>
        /// 
        /// <param name="offset">Смещение в виде вектора. Каждая точка в списке на это значение будет перемещена.</param>
        /// <param name="bStretch"><span class="keyword">true</span>, если осуществляется перемещение, иначе - <span class="keyword">false</span>.</param>
        public override void OnMoveGripPoints(List<int> indexes, Vector3d offset, bool bStretch)
        {
            // Only stretch moves are applied; other calls leave the contour unchanged.
            if (!bStretch)
                return;


            Polyline3d externalContour = BodyContour.External;
            List<Polyline3d> internalContours = BodyContour.Internal;
            // Indexes below the external point count address external vertices, and higher ones
            // are walked through the internal contours. With 4 external points and internal loops
            // of 3 and 5 points, index 5 is point 1 of the first loop and index 8 is point 1 of
            // the second.
            foreach (int index in indexes)
            {
                if (index >= 0 && index < externalContour.Points.Count) // грани биты внешнего контура
                {
                    externalContour.Points.MoveGripPointsAt(new[] { index }, offset);
                }
                else
                {
                    int lastIndex = externalContour.Points.Count;
                    for (int i = 0; i < internalContours.Count; ++i)
                    {
                        Polyline3d c = internalContours[i];

                        int tint = lastIndex + c.Points.Count;

                        if (index >= lastIndex && index < tint) // Грани биты внутреннего контура
                        {
                            c.Points.MoveGripPointsAt(new[] { index - lastIndex }, offset);
                            break;
                        }

                        lastIndex = tint;
                    }
                }
            }

            // A new LocationLoops is assigned so the edited polylines pass BodyContour's reference
            // check and the caches are cleared.
            BodyContour = new LocationLoops(externalContour, internalContours);
        }

        #endregion

        #region Метод TryModify
        /// <summary> Проверяет доступность объекта для модификации и подготавливает его. </summary>
        public bool TryModify()
        {
            // Calls the base check with 0, then returns true whatever the base call did, so the
            // guards in this class's setters proceed.
            base.TryModify(0u);
            return true;
        }
        #endregion

        #region Метод OnDraw

        /// <summary> Отрисовывает объект. </summary>
        /// <param name="dc"></param>
        public override void OnDraw(GeometryBuilder dc)
        {
            // The output is cleared first so each draw starts empty. With an unusable contour,
            // nothing is drawn.
            dc.Clear();
            if (ContourIsValid)
            {
                // The outline takes its colour, line type and weight from the entity.
                dc.Color = Colors.ByObject;
                dc.LineType = LineTypes.ByObject;
                dc.LineWidth = LineWeights.ByObject;

                DrawHoledArea(BodyContour, dc);

                List<Polyline3d> contours = GetEmbeddedElemntsContours().ToList();
                foreach (Polyline3d contour in contours)
                    dc.DrawPolyline(contour);

                if (HatchIsVisible)
                {
                    // The hatch boundaries are every body loop with positive area, plus every
                    // embedded element contour.
                    List<Polyline3d> HatchContour = BodyContour.GetAllContours()
                        .Where(contour => contour.GetArea() > 0).ToList();
                    HatchContour.AddRange(contours);

                    // Boundaries and the DbEntity.Scale factor are applied to a clone rather than
                    // to the stored template, so they do not pile up across draws. Spacing 100 at
                    // scale 2 draws with spacing 200.
                    Hatch hatch = (Hatch)_hatchGeomEntity.HatchGeom.Clone();
                    hatch.Contours.AddRange(HatchContour);
                    hatch.Spacing *= DbEntity.Scale;
                    hatch.PatternScale *= DbEntity.Scale;

                    dc.Color = _hatchGeomEntity.Color;
                    dc.LineWidth = _hatchGeomEntity.Weight;
                    dc.DrawGeometry((EntityGeometry)hatch, 1);
                }
            }
        }
        #endregion

        #region Метод OnErase

        /// <summary> Вызывается перед удалением объекта. </summary>
        public override void OnErase()
        {
            // Mark objects referenced by mark properties are erased with the slab, before the base
            // erase runs. Ids that no longer resolve to an entity are skipped.
            foreach (var markProp in DynamicProperties.OfType<MarkDynamicProperty>())
            {
                McObject mcObject = markProp.MarkId.GetObject();
                if (mcObject != null)
                {
                    var dbEntity = mcObject.Cast<McDbEntity>();
                    if (dbEntity != null)
                        dbEntity.Erase();
                }
            }

            base.OnErase();
        }
        #endregion

        #region Метод OnEvent

        /// <summary> Обрабатывает определённые события объекта. </summary>
        /// <param name="ev">Идентификатор события.
        /// <para>Как минимум должно обрабатываться событие <span class="code">Events.SET_DEFAULT_SETTINGS</span>.
        /// В случае обработки этого  события должен вызываться <span class="code">OnSetVarsDefault()</span>.</para></param>
        /// <param name="param">Параметр</param>
        /// <returns>Если выполнение метода прошло успешно - S_OK.</returns>
        public override hresult OnEvent(Events ev, object param)
        {
            // Only SET_DEFAULT_SETTINGS has an effect, handing default setup to the concrete slab.
            // Every event returns S_OK.
            if (ev == Events.SET_DEFAULT_SETTINGS)
                InitDefaultParameters();
            return hresult.S_OK;
        }

        internal hresult OnEditCore(SlabBaseEditDialogViewModel viewModel, Point3d pnt, EditFlags editFlags)
        {
            hresult hRes = hresult.S_OK;

            try
            {
                // Changes made in the dialog share one undo point. Confirming refreshes all
                // objects; cancelling rolls the changes back and returns E_ABORT.
                using (McUndoPoint up = new McUndoPoint(true))
                {
                    if (DialogManager.Instance.ShowDialog<SlabEditDialog>(
                            McContext.MainWindow().Handle, viewModel))
                    {
                        McObjectManager.UpdateAll();
                    }
                    else
                    {
                        up.Undo();
                        hRes = hresult.E_ABORT;
                    }
                }
            }
            finally
            {
                // Runs even if the dialog throws, so the view model never keeps a reference to
                // this slab.
                viewModel.Slab = null;
            }

            return hRes;
        }
        #endregion

        #region Методы сериализации / десериализации объекта

        #region Константы сериализации

        /// <summary>
        /// Storage keys. Inner contours are written as the prefix plus their index, for example
        /// InnerContour0 and InnerContour1.
        /// </summary>
        private const string OuterContourName = "OuterContour";

        /// <summary> Количество внутренних контуров. </summary>
        private const string QtyInnerContoursName = "InnerContourCount";

        /// <summary> Префикс названия внутреннего контура. </summary>
        private const string InnerContourPrefixName = "InnerContour";

        private const string PivotAxisIsVisibleName = "PivotAxisIsVisible";
        private const string AxisAlignmentName = "AxisAlignment";
        private const string AxisPoint1Name = "PivotAxisPoint1";
        private const string AxisPoint2Name = "PivotAxisPoint2";
        private const string ContourName = "Contour";
        private const string ElevationName = "Elevation";
        private const string EdgeAngleName = "EdgeAngle";
        private const string EdgeTypeName = "EdgeType";
        private const string HatchName = "HatchGeometry";
        private const string OffsetFromAxisName = "OffsetFromAxis";
        private const string SlopeAngleName = "SlopeAngle";
        private const string ThicknessName = "Thickness";
        private const string EmbeddedElementsName = "EmbeddedElements";
        private const string MaterialsName = "Materials";
        private const string ComponentsAreReversedName = "ComponentsAreReversed";

        #endregion

        /// <summary> Десериализует объект из хранилища. </summary>
        /// <param name="info">Хранилище для данных объекта.</param>
        /// <returns>Результат операции.</returns>
        public override hresult OnMcDeserialization(McSerializationInfo info)
        {
            // Base data is read first; the version check that follows governs the rest of the
            // load.
            info.GetObject("McOverlappedBase", this, typeof(McOverlappedBase));

            if (!info.GetVersion(out int major, out int minor))
                return hresult.E_FAIL;

            // A newer major version is refused with a dedicated code. Only the current major
            // version is read, and an older major falls through to E_FAIL.
            if (major > MajorVersion)
                return hresult.SMCERR_FailedToLoadDataVersionNotSupported;

            if (major == MajorVersion)
            {
                // Text values go through SetPropertyValue, so they land in the dynamic property
                // objects rather than in fields. Any missing key fails the whole load.
                if (!info.GetValue("Name", out string tmpName))
                    return hresult.E_FAIL;
                SetPropertyValue(DynamicPropertyNames.Designation, tmpName);

                if (!info.GetValue("Note", out string tmpNote))
                    return hresult.E_FAIL;
                SetPropertyValue(DynamicPropertyNames.Note, tmpNote);

                if (!info.GetValue("RefNo", out string tmpRefNo))
                    return hresult.E_FAIL;
                SetPropertyValue(DynamicPropertyNames.RefNo, tmpRefNo);

                if (!info.GetValue("PartNumber", out string tmpPartNumber))
                    return hresult.E_FAIL;
                SetPropertyValue(DynamicPropertyNames.PartNumber, tmpPartNumber);

                // Floor is read only from data with minor version 2 or later, and only applied
                // when a storey property exists.
                if (minor > 1)
                {
                    if (!info.GetValue("Floor", out string floor))
                        return hresult.E_FAIL;

                    StoreyDynamicProperty storeyProp = GetProperty(DynamicPropertyNames.Floor) as StoreyDynamicProperty;
                    if (storeyProp != null)
                    {
                        storeyProp.SetValue(floor, false);
                    }
                }

                if (!info.GetValue("MarkTemplateName", out string markName))
                    return hresult.E_FAIL;

                McObjectId markId = default;
                if (!info.GetValue("MarkTemplateId", ref markId))
                    return hresult.E_FAIL;

                // The mark's template id is set before its name, and both are applied only when
                // the slab has a mark property.
                MarkDynamicProperty markProp = GetProperty(DynamicPropertyNames.Mark) as MarkDynamicProperty;
                if (markProp != null)
                {
                    markProp.MarkId = markId;
                    markProp.SetValue(markName);
                }

                object aligment = null;
                if (!info.GetValue(AxisAlignmentName, out aligment))
                    return hresult.E_FAIL;
                // Enum values come back as objects and are unboxed. Fields are assigned directly,
                // bypassing the setters, so no TryModify call or change event runs while loading.
                _axisAlignment = (SlabAxisAlignment)aligment;

                if (!info.GetValue(ElevationName, out _elevation))
                    return hresult.E_FAIL;

                object type = null;
                if (!info.GetValue(EdgeTypeName, out type))
                    return hresult.E_FAIL;
                _edgeType = (SlabEdgeType)type;

                if (!info.GetValue(EdgeAngleName, out _edgeAngle))
                    return hresult.E_FAIL;

                if (!info.GetValue(OffsetFromAxisName, out _offsetFromAxis))
                    return hresult.E_FAIL;

                if (!info.GetValue(PivotAxisIsVisibleName, out _isPivotAxisVisible))
                    return hresult.E_FAIL;

                if (!info.GetValue(AxisPoint1Name, ref _pivotAxisStartPoint))
                    return hresult.E_FAIL;

                if (!info.GetValue(AxisPoint2Name, ref _pivotAxisEndPoint))
                    return hresult.E_FAIL;

                if (!info.GetValue(SlopeAngleName, out _slopeAngle))
                    return hresult.E_FAIL;

                if (!info.GetValue(ThicknessName, out _thickness))
                    return hresult.E_FAIL;

                // Fresh objects are created and filled from storage, replacing whatever the slab
                // held before.
                _hatchGeomEntity = new EntityGeometry();
                if (!info.GetObject(HatchName, _hatchGeomEntity))
                    return hresult.E_FAIL;

                Polyline3d externalContour = new Polyline3d();
                if (!info.GetObject(OuterContourName, externalContour))
                    return hresult.E_FAIL;

                if (!info.GetValue(QtyInnerContoursName, out int innerCount))
                    return hresult.E_FAIL;

                List<Polyline3d> innerContours = new List<Polyline3d>();
                // Inner contours are read by index, from 0 up to the stored count minus one.
                for (int d = 0; d < innerCount; ++d)
                {
                    var contour = new Polyline3d();
                    if (!info.GetObject(string.Format("{0}{1}", InnerContourPrefixName, d), contour))
                        return hresult.E_FAIL;

                    innerContours.Add(contour);
                }

                _contour = new LocationLoops(externalContour, innerContours);

                // The embedded collection and the materials are rebuilt, then rewired with the
                // same handlers that the lazy getters attach.
                _embeddedElements = new SlabEmbeddedElementCollection(this);
                if (!info.GetObject(EmbeddedElementsName, _embeddedElements))
                    return hresult.E_FAIL;

                _embeddedElements.GeometryPropertiesChanged += EmbeddedGeometryChangedHandler;

                _materials = new MaterialLayerCollection();
                if (!info.GetObject(MaterialsName, _materials))
                    return hresult.E_FAIL;
                SubscribeToMaterialEvents();

                // ComponentsAreReversed exists from minor version 1 on; older data leaves the
                // field at its current value.
                if ((minor >= 1) && (!info.GetValue(ComponentsAreReversedName, out _bCmponentsAreReversed)))
                    return hresult.E_FAIL;


                // All cached measures are marked stale, because the loaded geometry replaced what
                // they were computed from.
                InvalidateGeometricValues(GeometricValues.All);

                return hresult.S_OK;
            }

            return hresult.E_FAIL;
        }



        /// <summary> Сериализация объекта. </summary>
        /// <param name="info">Хранилище для данных объекта.</param>
        /// <returns>Результат операции.</returns>
        public override hresult OnMcSerialization(McSerializationInfo info)
        {
            // Writes the base data, then the version, then the keys the loader reads; the derived
            // measures are not stored.
            info.Add("McOverlappedBase", this, typeof(McOverlappedBase));
            info.AddVersion(MajorVersion, MinorVersion);

            info.Add("Name", GetPropertyValue(DynamicPropertyNames.Designation));
            info.Add("Note", GetPropertyValue(DynamicPropertyNames.Note));
            info.Add("RefNo", GetPropertyValue(DynamicPropertyNames.RefNo));
            info.Add("PartNumber", GetPropertyValue(DynamicPropertyNames.PartNumber));
            info.Add("Floor", GetPropertyValue(DynamicPropertyNames.Floor));

            // Mark data is written only when a mark property exists.
            MarkDynamicProperty markProp = GetProperty(DynamicPropertyNames.Mark) as MarkDynamicProperty;
            if (markProp != null)
            {
                info.Add("MarkTemplateId", markProp.MarkId);
                info.Add("MarkTemplateName", markProp.GetValue());
            }

            info.Add(AxisAlignmentName, _axisAlignment);
            info.Add(ElevationName, _elevation);
            info.Add(EdgeTypeName, _edgeType);
            info.Add(EdgeAngleName, _edgeAngle);
            info.Add(OffsetFromAxisName, _offsetFromAxis);
            info.Add(PivotAxisIsVisibleName, _isPivotAxisVisible);
            info.Add(AxisPoint1Name, _pivotAxisStartPoint);
            info.Add(AxisPoint2Name, _pivotAxisEndPoint);
            info.Add(SlopeAngleName, _slopeAngle);
            // The stored _thickness is written, not the layer sum that Thickness returns.
            info.Add(ThicknessName, _thickness);
            // The hatch getter is used here, so a slab without a hatch gets the default one
            // created and saved.
            info.Add(HatchName, HatchGeomEntity);

            info.Add(OuterContourName, BodyContour.External);
            info.Add(QtyInnerContoursName, BodyContour.Internal.Count);
            for (int d = 0; d < BodyContour.Internal.Count; ++d)
                info.Add(string.Format("{0}{1}", InnerContourPrefixName, d), BodyContour.Internal[d]);

            info.Add(EmbeddedElementsName, EmbeddedElements);
            info.Add(MaterialsName, Materials);
            info.Add(ComponentsAreReversedName, _bCmponentsAreReversed);

            return hresult.S_OK;
        }
        #endregion

        #region Метод OnPersistentReactor

        /// <summary> Вызывается в ответ на изменение или удаление объектов, на которые ссылается данный объект с помощью персистентного реактора. </summary>
        /// <param name="ent">Объект, который был изменён или удалён.</param>
        /// <param name="erased">Если <span class="keyword">true</span>, то объект был удалён, иначе - изменён.</param>
        public override void OnPersistentReactor(McDbObject ent, bool erased)
        {
            // Reacts only to objects registered as embedded elements. A modified element needs
            // nothing here. An erased one is dropped from the collection, its reactor link back to
            // this slab is removed, and the net measures are marked stale.
            if (EmbeddedElements.Contains(ent.ID) == false)
                return;

            if (!TryModify())
                return;

            if (erased)
            {
                EmbeddedElements.Remove(ent.ID);
                ent.RemoveReactor(base.ID, false);
                InvalidateGeometricValues(GeometricValues.NetArea | GeometricValues.NetVolume);
            }
        }
        #endregion

        #region Метод OnTransform

        /// <summary> Вызывается при трансформации объекта. </summary>
        /// <param name="tfm">Матрица трансформации.</param>
        public override void OnTransform(Matrix3d tfm)
        {
            // Transforms are skipped for slabs that have no database id yet.
            if (base.ID.IsNull)
                return;

            if (!TryModify())
                return;

            // The contour is replaced by whatever TransformBy returns.
            if (_contour != null)
                _contour = _contour.TransformBy(tfm);

            foreach (SlabEmbeddedElement element in EmbeddedElements)
            {
                // Embedded elements and marks that McObjectManager reports as part of a group
                // operation are left to that operation; the others are transformed along with the
                // slab.
                if (McObjectManager.IsInGroupOperation(element.ElementId) == false)
                {
                    var elementObject = element.ElementId.GetObject();
                    if (elementObject != null)
                    {
                        McDbEntity dbEntity = elementObject.Cast<McDbEntity>();
                        if (dbEntity != null)
                            dbEntity.Transform(tfm);
                    }
                }
            }

            foreach (MarkDynamicProperty markProp in DynamicProperties.OfType<MarkDynamicProperty>())
            {
                if (McObjectManager.IsInGroupOperation(markProp.MarkId) == false)
                {
                    var mcObject = markProp.MarkId.GetObject();
                    // Marker objects are moved as whole entities, whereas annotations only have
                    // their text position transformed.
                    var marker = mcObject as McUMarker;
                    if (marker != null)
                        marker.DbEntity.Transform(tfm);
                    else
                    {
                        var annotation = mcObject as McAnnotation;
                        if (annotation != null)
                        {
                            annotation.TextPosition = annotation.TextPosition.TransformBy(tfm);
                        }
                    }
                }
            }

            // The pivot points go through their setters, so the minimum axis length still holds
            // after a scaling transform.
            PivotAxisStartPoint = PivotAxisStartPoint.TransformBy(tfm);
            PivotAxisEndPoint = PivotAxisEndPoint.TransformBy(tfm);
        }
        #endregion

        #region Методы размещения и модификации объекта

        #region Метод PlaceObject - Обобщенная команда ввода объекта

        /// <summary> Обобщенная команда ввода объекта. </summary>
        /// <returns>Возвращает <span class="keyword">S_OK</span>, если объект успешно введён.</returns>
        public override hresult PlaceObject()
        {
            // Default placement uses eNone, which builds the contour with ConstructBodyContour.
            return PlaceObject(PlaceFlags.eNone);
        }

        /// <summary> Вводит объект в базу данных. </summary>
        /// <param name="lInsertType">Режим ввода объекта.</param>
        /// <returns>Возвращает <span class="keyword">S_OK</span> в случае успешного ввода объекта.</returns>
        public override hresult PlaceObject(PlaceFlags lInsertType)
        {
            // Adding the entity to the current document comes first; if that fails, nothing else
            // is done.
            if (!DbEntity.AddToCurrentDocument())
                return hresult.E_FAIL;

            DatabaseServices.InputJig.PropertyInpector.SetSource(this);
            DatabaseServices.InputJig.PropertyInpector.UpdateProperties();
            // eNone builds the contour with the remembered build method, and Manual puts a 100 by
            // 100 rectangle at the origin. Any other flag keeps the current contour.
            switch (lInsertType)
            {
                case PlaceFlags.eNone:
                    ConstructBodyContour();
                    break;
                case PlaceFlags.Manual:
                {
                    Polyline3d contour = Polyline3d.CreateRectangle(new Point3d(), 
                        new Point3d(PivotAxisMinLength, PivotAxisMinLength, 0));

                    BodyContour = new LocationLoops(contour);
                    break;
                }
            }
            
            // A usable contour finishes placement: the first mark property gets its first valid
            // value and the entity is updated. Otherwise the newly added entity is erased and
            // E_FAIL is returned.
            if (ContourIsValid)
            {

                MarkDynamicProperty markProperty = DynamicProperties.OfType<MarkDynamicProperty>().FirstOrDefault();

                if (markProperty != null)
                    markProperty.SetFirstValidValue();

                DbEntity.Update();
                return hresult.S_OK;
            }

            DbEntity.Erase();

            return hresult.E_FAIL;
        }
        #endregion
        #endregion
        #endregion
        #endregion

        #region Методы интерфейса IAreaObject

        /// <summary>  Возвращает контуры проемов в виде списка контуров вырезов. </summary>
        /// <returns>Cписок контуров.</returns>
        public List<Polyline3d> GetArea()
        {
            // Returns every loop of the body contour as a new list.
            return BodyContour.GetAllContours().ToList();
        }

        /// <summary>  Возвращает список внутренних объектов. </summary>
        /// <returns>Cписок объектов.</returns>
        public List<McObjectId> GetInsideObjects()
        {
            // Метод не вызывается Мультикадом.
            return null;
        }

        /// <summary> Вырезает в объекте контура. </summary>
        /// <param name="contour">Cписок контуров.</param>
        /// <param name="bInside">Контуры вставлять.</param>
        public bool Cut(Polyline3d contour, bool bInside)
        {
            // Метод не вызывается Мультикадом.
            return false;
        }
        #endregion

        #region Методы интерфейса dynprops.IMcDynamicProperties

        private event EventHandler _geometryPropertiesChanged;

        public event EventHandler GeometryPropertiesChanged
        {
            add { _geometryPropertiesChanged += value; }
            remove { _geometryPropertiesChanged -= value; }
        }

        /// <summary> Динамические параметры объекта. </summary>
        /// <param name="exclusive">Динамические параметры добавляются в окно свойств и существующие параметры удаляются.</param>
        public ICollection<McDynamicProperty> GetProperties(out bool exclusive)
        {
            exclusive = true;
            return DynamicProperties;
        }

        /// <summary> Доступ к динамическому свойству по имени. </summary>
        /// <param name="name">Имя динамического свойства.</param>
        /// <returns>Динамическое свойство </returns>
        public McDynamicProperty GetProperty(string name)
        {
            // Returns the first property whose Name equals the given string exactly, or null.
            return DynamicProperties != null
                ? DynamicProperties.FirstOrDefault(prop => prop.Name == name)
                : null;
        }

        protected virtual List<McDynamicProperty> CreateDynamicProperties()
        {
            // Common properties in display order. Sloping slabs add pivot visibility, edge type,
            // edge angle and slope angle before the offset and the read-only measures.
            var properties = new List<McDynamicProperty>
            {
                new StoreyDynamicProperty(this),
                new DesignationDynamicProperty(this, LocalizedDesignation),
                new ThicknessDynamicProperty(this),
                new AxisAlignmentDynamicProperty(this),
                new ElevationDynamicProperty(this),
                new NoteDynamicProperty(this, string.Empty),
                new RefNoDynamicProperty(this, Resources.Slab_RefNoProperty_DefaultValue),
                new PartNumberDynamicProperty(this, string.Empty),
                new MarkDynamicProperty(this, MarksDbPath, MarkDynamicProperty.NoMarkTemplateName, McObjectId.Null),
                new HatchIsVisibleDynamicProperty(this),
            };

            if (IsSloping)
            {
                properties.Add(new PivotAxisIsVisibleDynamicProperty(this));
                properties.Add(new EdgeTypeDynamicProperty(this));
                properties.Add(new EdgeAngleDynamicProperty(this));
                properties.Add(new SlopeAngleDynamicProperty(this));
            }

            properties.Add(new OffsetFromAxisDynamicProperty(this));
            properties.Add(new PerimeterDynamicProperty(this));
            properties.Add(new NetAreaDynamicProperty(this));
            properties.Add(new GrossAreaDynamicProperty(this));
            properties.Add(new NetVolumeDynamicProperty(this));
            properties.Add(new GrossVolumeDynamicProperty(this));

            return properties;
        }

        /// <summary> Вернуть значение динамического свойства. </summary>
        /// <param name="propertyName">Имя динамического свойства.</param>
        /// <returns>Значение динамического свойства.</returns>
        public object GetPropertyValue(string propertyName)
        {
            McDynamicProperty prop = GetProperty(propertyName);
            // Returns null when no property has that name.
            return prop != null ? prop.GetValue() : null;
        }

        /// <summary> Устанавливает значение динамического свойства. </summary>
        /// <param name="propertyName">Имя динамического свойства.</param>
        /// <param name="value">Значение динамического свойства.</param>
        public void SetPropertyValue(string propertyName, object value)
        {
            McDynamicProperty prop = GetProperty(propertyName);

            // Unknown names are ignored without error.
            if (prop != null)
                prop.SetValue(value);
        }
        #endregion

        protected virtual void OnDynamicPropertyChanged(DynamicPropertyChangedEventArgs e)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            DynamicPropertyChangedEventHandler handler = _dynamicPropertyChanged;

            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnGeometryPropertiesChanged(EventArgs e)
        {
            EventHandler handler = _geometryPropertiesChanged;

            if (handler != null)
                handler(this, e);
        }

        private void EmbeddedGeometryChangedHandler(object sender, EventArgs e)
        {
            // Embedded geometry affects only the net values, so the gross bits stay valid.
            InvalidateGeometricValues(GeometricValues.NetArea | GeometricValues.NetVolume);
            OnGeometryPropertiesChanged(EventArgs.Empty);
        }

        private void MaterialLayer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only width changes affect thickness and therefore volume; other layer property
            // changes are ignored.
            switch (e.PropertyName)
            {
                case nameof(MaterialLayer.Width):
                case nameof(MaterialLayer.WidthIsRelative):
                    InvalidateGeometricValues(GeometricValues.Volumes);

                    OnGeometryPropertiesChanged(EventArgs.Empty);
                    break;
            }
            
        }

        private void Materials_CollectionChanged(object sender, CollectionChangedEventArgs<MaterialLayer> e)
        {
            // Added layers are hooked and removed ones unhooked, so the layer handlers follow
            // collection membership. Any change action then clears the volume bits.
            if (e.ChangeAction == CollectionChangedAction.Added)
            {
                foreach (MaterialLayer material in e.ChangedItems)
                {
                    material.MemberChanging += Materials_MemberChanging;
                    material.PropertyChanged += MaterialLayer_PropertyChanged;
                }
                
            }
            else if (e.ChangeAction == CollectionChangedAction.Removed)
            {
                foreach (MaterialLayer material in e.ChangedItems)
                {
                    material.MemberChanging -= Materials_MemberChanging;
                    material.PropertyChanged -= MaterialLayer_PropertyChanged;
                }
                
            }

            InvalidateGeometricValues(GeometricValues.Volumes);

            OnGeometryPropertiesChanged(EventArgs.Empty);
        }

        private void Materials_MemberChanging(object sender, TryModifyCancelEventArgs e)
        {
            // A layer change is cancelled through e.Cancel when the slab cannot be modified;
            // otherwise the volume bits are cleared before the change lands.
            if (TryModify())
                InvalidateGeometricValues(GeometricValues.Volumes);
            else
                e.Cancel = true;
        }

        #region Помощники

        /// <summary>
        /// Property window entry for AxisAlignment. Reads and writes go straight to the owner's
        /// property, which raises the change event.
        /// </summary>
        internal class AxisAlignmentDynamicProperty : EnumDynamicProperty<McSlabBase, SlabAxisAlignment>
        {
            public const string PropertyName = DynamicPropertyNames.AxisAlignment;

            public AxisAlignmentDynamicProperty(McSlabBase owner)
                : base(owner, DynamicPropertyNames.AxisAlignment, Resources.Slab_AxisAlignmentProperty_DisplayName,
                    Resources.Slab_AxisAlignmentProperty_Description, Resources.PropertyCategory_Geometry)
            {
            }

            public override ExAttributesProperties ExtendedAtributes
            {
                get { return ExAttributesProperties.Readonly | ExAttributesProperties.System; }
            }

            protected override SlabAxisAlignment GetValueBase()
            {
                return Owner.AxisAlignment;
            }

            protected override bool SetValueBase(SlabAxisAlignment value)
            {
                Owner.AxisAlignment = value;
                return true;
            }
        }

        internal class EdgeAngleDynamicProperty : TypedDynamicProperty<McSlabBase, double>
        {
            public const string PropertyName = DynamicPropertyNames.EdgeAngle;

            public EdgeAngleDynamicProperty(McSlabBase owner)
                : base(owner, DynamicPropertyNames.EdgeAngle, Resources.Slab_EdgeAngleProperty_DisplayName,
                    Resources.Slab_EdgeAngleProperty_Description, Resources.PropertyCategory_Geometry)
            {
            }

            public override ExAttributesProperties ExtendedAtributes
            {
                get { return ExAttributesProperties.Readonly; }
            }

            public override bool IsReadOnly
            {
                // Editable only for Custom edges, matching the owner setter, which ignores writes
                // for other edge types.
                get { return Owner.EdgeType != SlabEdgeType.Custom; }
            }

            public override McUnits.MeasureCategory UnitCategory
            {
                get { return McUnits.MeasureCategory.Angular; }
            }

            public override McUnits.Name UnitName
            {
                get { return McUnits.Name.DegreeM; }
            }

            protected override double GetValueBase()
            {
                return Owner.EdgeAngle;
            }

            protected override bool SetValueBase(double rValue)
            {
                // Out-of-range input is rejected and reported as a failure, rather than clamped as
                // the owner setter would do.
                if (rValue.FGT(MaxEdgeAngle) || rValue.FLT(MinEdgeAngle))
                    return false;

                Owner.EdgeAngle = rValue;
                return true;
            }
        }

        internal class EdgeTypeDynamicProperty : EnumDynamicProperty<McSlabBase, SlabEdgeType>
        {
            public const string PropertyName = DynamicPropertyNames.EdgeType;

            public EdgeTypeDynamicProperty(McSlabBase owner)
                : base(owner, DynamicPropertyNames.EdgeType, Resources.Slab_EdgeTypeProperty_DisplayName,
                    Resources.Slab_EdgeTypeProperty_Description, Resources.PropertyCategory_Geometry)
            {
            }

            public override ExAttributesProperties ExtendedAtributes
            {
                get { return ExAttributesProperties.Readonly | ExAttributesProperties.System; }
            }

            protected override SlabEdgeType GetValueBase()
            {
                return Owner.EdgeType;
            }

            protected override bool SetValueBase(SlabEdgeType value)
            {
                Owner.EdgeType = value;
                return true;
            }
        }

        internal class ElevationDynamicProperty : TypedDynamicProperty<McSlabBase, double>
        {
            public const string PropertyName = DynamicPropertyNames.Elevation;

            public ElevationDynamicProperty(McSlabBase owner)
                : base(owner, DynamicPropertyNames.Elevation, Resources.ElevationProperty_DisplayName,
                    Resources.Slab_ElevationProperty_Description, string.Empty)
            {
            }

            public override ExAttributesProperties ExtendedAtributes
            {
                get { return ExAttributesProperties.Readonly | ExAttributesProperties.System; }
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            public override McUnits.MeasureCategory UnitCategory
            {
                get { return McUnits.MeasureCategory.Linear; }
            }

            protected override double GetValueBase()
            {
                return Owner.Elevation;
            }

            protected override bool SetValueBase(double value)
            {
                Owner.Elevation = value;
                return true;
            }
        }

        internal class GrossAreaDynamicProperty : TypedDynamicProperty<McSlabBase, double>
        {
            /// <summary>
            /// Read-only. GetValueBase scales the owner's gross area by the Areal factor from the
            /// default unit to the unit named here.
            /// </summary>
            public const string PropertyName = nameof(GrossArea);

            public GrossAreaDynamicProperty(McSlabBase owner)
                : base(owner, nameof(GrossArea), Resources.Slab_GrossAreaProperty_DisplayName,
                    Resources.Slab_GrossAreaProperty_Description, Resources.PropertyCategory_Geometry)
            {
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override McUnits.MeasureCategory UnitCategory
            {
                get { return McUnits.MeasureCategory.Areal; }
            }

            public override McUnits.Name UnitName
            {
                get { return McUnits.Name.MeterSq; }
            }

            protected override double GetValueBase()
            {
                return McUnits.UnitUtils.GetUnitFactor(McUnits.MeasureCategory.Areal, McUnits.Name.Default, McUnits.Name.MeterSq) *
                       Owner.GrossArea;
            }
        }

        /// <summary>
        /// Read-only display of GrossVolume, scaled by the Volumetric factor from the default unit
        /// to the unit named here.
        /// </summary>
        internal class GrossVolumeDynamicProperty : TypedDynamicProperty<McSlabBase, double>
        {
            public const string PropertyName = nameof(GrossVolume);

            public GrossVolumeDynamicProperty(McSlabBase owner)
                : base(owner, nameof(GrossVolume), Resources.Slab_GrossVolumeProperty_DisplayName,
                    Resources.Slab_GrossVolumeProperty_Description, Resources.PropertyCategory_Geometry)
            {
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override McUnits.MeasureCategory UnitCategory
            {
                get { return McUnits.MeasureCategory.Volumetric; }
            }

            public override McUnits.Name UnitName
            {
                get { return McUnits.Name.MeterSq; }
            }

            protected override double GetValueBase()
            {
                return McUnits.UnitUtils.GetUnitFactor(McUnits.MeasureCategory.Volumetric, McUnits.Name.Default, McUnits.Name.MeterSq) *
                       Owner.GrossVolume;
            }
        }
        internal class HatchIsVisibleDynamicProperty : TypedDynamicProperty<McSlabBase, bool>
        {
            public const string PropertyName = nameof(HatchIsVisible);

            public HatchIsVisibleDynamicProperty(McSlabBase owner) :
                base(owner, nameof(HatchIsVisible), Resources.HatchIsVisibleProperty_DisplayName,
                    Resources.HatchIsVisibleProperty_Description, string.Empty)
            { }

            public override ExAttributesProperties ExtendedAtributes
            {
                get { return ExAttributesProperties.Readonly | ExAttributesProperties.System; }
            }

            public override bool IsReadOnly
            {
                get { return false; }
            }

            protected override bool GetValueBase()
            {
                return Owner.HatchIsVisible;
            }

            /// <summary>
            /// Toggles the hatch display; turning it on creates the default hatch if none exists.
            /// </summary>
            protected override bool SetValueBase(bool value)
            {
                Owner.HatchIsVisible = value;
                return true;
            }
        }
        /// <summary>
        /// Read-only display of NetArea, scaled by the same Areal factor as the gross area.
        /// </summary>
        internal class NetAreaDynamicProperty : TypedDynamicProperty<McSlabBase, double>
        {
            public const string PropertyName = nameof(NetArea);

            public NetAreaDynamicProperty(McSlabBase owner)
                : base(owner, nameof(NetArea), Resources.Slab_NetAreaProperty_DisplayName,
                    Resources.Slab_NetAreaProperty_Description, Resources.PropertyCategory_Geometry)
            {
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override McUnits.MeasureCategory UnitCategory
            {
                get { return McUnits.MeasureCategory.Areal; }
            }

            public override McUnits.Name UnitName
            {
                get { return McUnits.Name.MeterSq; }
            }

            protected override double GetValueBase()
            {
                return McUnits.UnitUtils.GetUnitFactor(McUnits.MeasureCategory.Areal, McUnits.Name.Default, McUnits.Name.MeterSq) *
                       Owner.NetArea;
            }
        }

        /// <summary>
        /// Read-only display of NetVolume, scaled by the same Volumetric factor as the gross
        /// volume.
        /// </summary>
        internal class NetVolumeDynamicProperty : TypedDynamicProperty<McSlabBase, double>
        {
            public const string PropertyName = nameof(NetVolume);

            public NetVolumeDynamicProperty(McSlabBase owner)
                : base(owner, nameof(NetVolume), Resources.Slab_NetVolumeProperty_DisplayName,
                    Resources.Slab_NetVolumeProperty_Description, Resources.PropertyCategory_Geometry)
            {
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override McUnits.MeasureCategory UnitCategory
            {
                get { return McUnits.MeasureCategory.Volumetric; }
            }

            public override McUnits.Name UnitName
            {
                get { return McUnits.Name.MeterSq; }
            }

            protected override double GetValueBase()
            {
                return McUnits.UnitUtils.GetUnitFactor(McUnits.MeasureCategory.Volumetric, McUnits.Name.Default, McUnits.Name.MeterSq) *
                       Owner.NetVolume;
            }
        }

        internal class OffsetFromAxisDynamicProperty : TypedDynamicProperty<McSlabBase, double>
        {
            public const string PropertyName = DynamicPropertyNames.OffsetFromAxis;

            public OffsetFromAxisDynamicProperty(McSlabBase owner) : base(owner,
                DynamicPropertyNames.OffsetFromAxis, Resources.OffsetFromAxisProperty_DisplayName,
                Resources.OffsetFromAxisProperty_Description, Resources.PropertyCategory_Geometry)
            {
            }

            public override bool IsReadOnly
            {
                // Editable only with Custom alignment; for any other alignment the value is
                // computed from Thickness.
                get { return Owner.AxisAlignment != SlabAxisAlignment.Custom; }
            }

            public override McUnits.MeasureCategory UnitCategory
            {
                get { return McUnits.MeasureCategory.Linear; }
            }

            protected override double GetValueBase()
            {
                return Owner.OffsetFromAxis;
            }

            protected override bool SetValueBase(double value)
            {
                Owner.OffsetFromAxis = value;
                return true;
            }
        }

        internal class PerimeterDynamicProperty : TypedDynamicProperty<McSlabBase, double>
        {
            public const string PropertyName = nameof(Perimeter);

            public PerimeterDynamicProperty(McSlabBase owner)
                : base(owner, nameof(Perimeter), Resources.Slab_PerimeterProperty_DisplayName,
                    Resources.Slab_PerimeterProperty_DisplayName, Resources.PropertyCategory_Geometry)
            {
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override McUnits.MeasureCategory UnitCategory
            {
                get { return McUnits.MeasureCategory.Linear; }
            }

            public override McUnits.Name UnitName
            {
                get { return McUnits.Name.MeterSq; }
            }

            /// <summary>
            /// Read-only display of the external contour length, scaled by a Linear unit factor.
            /// </summary>
            protected override double GetValueBase()
            {
                return McUnits.UnitUtils.GetUnitFactor(McUnits.MeasureCategory.Linear, McUnits.Name.Default, McUnits.Name.MeterSq) *
                       Owner.Perimeter;
            }
        }

        internal class PivotAxisIsVisibleDynamicProperty : TypedDynamicProperty<McSlabBase, bool>
        {
            public const string PropertyName = DynamicPropertyNames.PivotAxisIsVisible;

            public PivotAxisIsVisibleDynamicProperty(McSlabBase owner) :
                base(owner, DynamicPropertyNames.PivotAxisIsVisible,
                    Resources.Slab_PivotAxisIsVisibleProperty_DisplayName,
                    Resources.Slab_PivotAxisIsVisibleProperty_Description, string.Empty)
            {
            }

            public override ExAttributesProperties ExtendedAtributes
            {
                get { return ExAttributesProperties.Readonly; }
            }

            public override McUnits.MeasureCategory UnitCategory
            {
                get { return McUnits.MeasureCategory.Undefined; }
            }

            protected override bool GetValueBase()
            {
                return Owner.PivotAxisIsVisible;
            }

            /// <summary>
            /// Writes straight to the owner's PivotAxisIsVisible, which raises
            /// DynamicPropertyChanged when the value changes.
            /// </summary>
            protected override bool SetValueBase(bool value)
            {
                Owner.PivotAxisIsVisible = value;
                return true;
            }
        }

        internal class SlopeAngleDynamicProperty : TypedDynamicProperty<McSlabBase, double>
        {
            public const string PropertyName = DynamicPropertyNames.SlopeAngle;

            public SlopeAngleDynamicProperty(McSlabBase owner)
                : base(owner, DynamicPropertyNames.SlopeAngle, Resources.Slab_SlopeAngleProperty_DisplayName,
                    Resources.Slab_SlopeAngleProperty_Description, Resources.PropertyCategory_Geometry)
            {
            }

            public override ExAttributesProperties ExtendedAtributes
            {
                get { return ExAttributesProperties.Readonly; }
            }

            public override McUnits.MeasureCategory UnitCategory
            {
                get { return McUnits.MeasureCategory.Angular; }
            }

            public override McUnits.Name UnitName
            {
                get { return McUnits.Name.DegreeM; }
            }

            protected override double GetValueBase()
            {
                return Owner.SlopeAngle;
            }

            /// <summary>
            /// Rejects angles outside [0, 90] instead of clamping them.
            /// </summary>
            protected override bool SetValueBase(double rValue)
            {
                if (rValue.FGT(MaxSlopeAngle) || rValue.FLT(MinSlopeAngle))
                    return false;

                Owner.SlopeAngle = rValue;
                return true;
            }
        }

        internal class ThicknessDynamicProperty : TypedDynamicProperty<McSlabBase, double>
        {
            public const string PropertyName = DynamicPropertyNames.Thickness;

            public ThicknessDynamicProperty(McSlabBase owner)
                : base(owner, DynamicPropertyNames.Thickness, Resources.ThicknessProperty_DisplayName,
                    null, Resources.PropertyCategory_Geometry)
            {
            }

            public override ExAttributesProperties ExtendedAtributes
            {
                get { return ExAttributesProperties.Readonly | ExAttributesProperties.System; }
            }

            /// <summary>
            /// Read-only while material layers exist, because Thickness is then their width sum and
            /// the owner setter ignores writes.
            /// </summary>
            public override bool IsReadOnly
            {
                get { return Owner.Materials.Any(); }
            }

            public override McUnits.MeasureCategory UnitCategory
            {
                get { return McUnits.MeasureCategory.Linear; }
            }

            protected override double GetValueBase()
            {
                return Owner.Thickness;
            }

            protected override bool SetValueBase(double value)
            {
                Owner.Thickness = value;
                return true;
            }
        }

        #endregion
        #region Построитель грипов

        #region Грипы плоскости слоя

        /// <summary>
        /// Command grip handler. Swapping the pivot ends reverses the axis, and since the slope
        /// direction is the axis turned a quarter turn, the slope direction flips too.
        /// </summary>
        private void SlabPlaneGrip_Command(McSlabBase obj, SlabPlaneGrip grip)
        {
            if (obj.ID.IsNull)
                return;

            var startPoint = PivotAxisStartPoint;
            PivotAxisStartPoint = PivotAxisEndPoint;
            PivotAxisEndPoint = startPoint;
        }

        /// <summary>
        /// Drag handler. The grip's target decides which pivot end moves to the grip's original
        /// position plus the drag offset, and the setter enforces the minimum axis length.
        /// Direction grips are not moved here.
        /// </summary>
        private void SlabPlaneGrip_Move(McSlabBase obj, SlabPlaneGrip grip, Vector3d offset)
        {
            if (obj.ID.IsNull)
                return;

            switch (grip.Target)
            {
                case SlabPlaneGrip.GripTarget.AxisStart:
                    PivotAxisStartPoint = grip.Position + offset;
                    break;
                case SlabPlaneGrip.GripTarget.AxisEnd:
                    PivotAxisEndPoint = grip.Position + offset;
                    break;
            }
        }

        /// <summary>
        /// Grip type for the pivot axis ends and the slope direction. Instances come only from the
        /// factory methods, which wrap the typed delegates into the base grip callbacks.
        /// </summary>
        private sealed class SlabPlaneGrip : McSmartGrip<McSlabBase>
        {
            public enum GripTarget
            {
                AxisStart,
                AxisEnd,
                Direction
            }

            public delegate void MoveDelegate(McSlabBase obj, SlabPlaneGrip grip, Vector3d offset);

            public delegate void CommandDelegate(McSlabBase obj, SlabPlaneGrip grip);

            public GripTarget Target { get; private set; }

            private SlabPlaneGrip(Point3d position, GripTarget target) : base(position)
            {
                Target = target;
            }

            public static SlabPlaneGrip CreateAxisStartGrip(Point3d position, MoveDelegate moveDelegate)
            {
                var grip = new SlabPlaneGrip(position, GripTarget.AxisStart);
                grip.Color = Color.LightBlue;
                // The base callback passes a generic grip, so it is cast back to SlabPlaneGrip
                // before the slab handler is called.
                grip.MoveGrip = (slabBase, g, offset) => { moveDelegate(slabBase, g as SlabPlaneGrip, offset); };
                return grip;
            }

            public static SlabPlaneGrip CreateAxisEndGrip(Point3d position, MoveDelegate moveDelegate)
            {
                var grip = new SlabPlaneGrip(position, GripTarget.AxisEnd);
                grip.Color = Color.LightBlue;
                grip.MoveGrip = (slabBase, g, offset) => { moveDelegate(slabBase, g as SlabPlaneGrip, offset); };
                return grip;
            }

            public static SlabPlaneGrip CreateDirectionGrip(Point3d position, Vector3d direction,
                CommandDelegate commandDelegate)
            {
                // A rhombus command grip oriented along the given direction; activating it runs
                // the command delegate instead of starting a drag.
                var grip = new SlabPlaneGrip(position, GripTarget.Direction)
                {
                    Type = GripType.Command,
                    Appearance = GripAppearance.Rhombus,
                    Direction = direction,
                    Color = Color.LightBlue
                };

                grip.OnCommand = (slabBase, cmdId, g) => { commandDelegate(slabBase, g as SlabPlaneGrip); };

                return grip;
            }
        }

        #endregion

        #endregion


        #endregion
    }
}
