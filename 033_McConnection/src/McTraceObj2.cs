/*
 * Defines a route entity whose shape is a centerline polyline held by a McLongObjectAssistant,
 * plus per-segment offset counts that shift each segment sideways by a multiple of an offset step.
 * Drawing, snapping, path queries and parameter lookups each check whether any offset count
 * applies; if one does, they work on a polyline rebuilt by GetOffsetCurves and
 * MakeComplexOffsetPolyline instead of the centerline. Each end can be bound through McGeomParam
 * to equipment, a connector or another trace. Grip drags rebind the ends through
 * UpdateAlignParamState, and reactor notifications from bound objects pull the ends back onto them
 * through CorrectDirection, Correct2LastPoints and CorrectTraceAttachPosition. An attach angle or
 * distance of -1 means "not set", and an unset distance makes the end correction a plain point
 * snap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Constants;
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.NativeLineTypes;
using Pelvira.Runtime;
using McConnection.Properties;
using LineTypes = Pelvira.NativeLineTypes.LineTypes;

namespace McConnection
{
    /// <summary>
    /// Registered custom entity type. The constructors start in eContoursBoundsOnly overlay mode,
    /// and UpdateOverlayMode switches to eBothContoursAndBounds whenever the centerline is not a
    /// flat polyline in the Z=0 plane with a +Z normal.
    /// </summary>
    [CustomEntity(626, "00DB649A-633B-43CF-9C45-D29D6E5FDF2C", "McTrace2", "McConnection.Properties.Resources.resources/IDS_TRACE")]
    public class McTraceObj2 : McDynPropObject2, IPathEntity
    {
        /// <summary>
        /// Written as Major/Minor on save. On load, a Major greater than _MajorVer is rejected, and
        /// only Major 2 reads the member fields back.
        /// </summary>
        private const int _MajorVer = 2, _MinorVer = 1;
        #region Fields
        /// <summary>
        /// Static two-way caches between line type values and their display names. InitLinetypes
        /// fills them lazily, and every instance shares them.
        /// </summary>
        static Dictionary<LineTypes, string> m_mapLt2Name = new Dictionary<LineTypes, string>();
        static Dictionary<string, LineTypes> m_mapName2Lt = new Dictionary<string, LineTypes>();
        /// <summary>
        /// Owns the centerline polyline, the line type, the measure parameters and the drawing,
        /// grip and snap logic; most overrides forward to it. onCreate creates it and links it back
        /// to this object with SetLongObject.
        /// </summary>
        private McLongObjectAssistant m_assist = null;
        /// <summary>
        /// Привязка траектории к оборудованию/коннектору в начальной точке
        /// </summary>
        protected McGeomParam m_paramStart;
        /// <summary>
        /// Привязка траектории к оборудованию/коннектору в конечной точке
        /// </summary>
        protected McGeomParam m_paramEnd;
        /// <summary>
        /// Угол присоединения в начальной точке
        /// </summary>
        protected double m_rAttachAngleStart;
        /// <summary>
        /// Угол присоединения в конечной точке
        /// </summary>
        protected double m_rAttachAngleEnd;
        /// <summary>
        /// Расстояние присоединения в начальной точке
        /// </summary>
        protected double m_rAttachDistanceStart;
        /// <summary>
        /// Расстояние присоединения в конечной точке
        /// </summary>
        protected double m_rAttachDistanceEnd;
        /// <summary>
        /// Расстояние смещения от осевой линии трассы
        /// </summary>
        protected double m_rOffsetStep;
        /// <summary>
        /// Список с количествами смещения для каждого сегмента осевой линии трассы
        /// </summary>
        protected List<int> m_listSegmentOffsetCount;
        /// <summary>
        /// Указывает будет ли прокладываться трасса в одно или в два направления
        /// </summary>
        protected bool m_bDirectional;
        /// <summary>
        /// Used by CorrectTraceAttachPosition. When the fractional part of the bound parameter
        /// exceeds LargeRelativeDelta, the attach point is evaluated at LargeRelativeParam instead
        /// of the parameter derived from the attach distance.
        /// </summary>
        public static double LargeRelativeParam = 0.99999999999999;
        public static double LargeRelativeDelta = 0.9999999999999;

        /// <summary>
        /// Угол отрезка соеденяющего дуги и сегмента полилинии
        /// </summary>
        public static double ChamferAngle = 45.0;
        #endregion
        #region Properties
        /// <summary>
        /// Возвращает TypeID объекта полученный от Pelvira
        /// </summary>
        public static Guid TypeID => McCustomBase.GetTypeID(typeof(McTraceObj2));
        /// <summary>
        /// Возвращает объект длинного ObjectAssistant для работы с LineType
        /// </summary>
        public McLongObjectAssistant Assist
        {
            get => m_assist;
            internal set => m_assist = value;
        }
        /// <summary>
        /// Полилиния объекта McTrace
        /// </summary>
        public Polyline3d Trace
        {
            get => Assist.Polyline;
            set
            {
                // Setting the centerline sets the eDeserialized net-state bit and then recomputes
                // the overlay mode, because the new geometry may switch between flat and 3D.
                Assist.Polyline = value;
                m_ObjectNetState |= (uint)RxNetState.eDeserialized;

                UpdateOverlayMode();
            }
        }
        /// <summary>
        /// Начальная привязка
        /// </summary>
        public McGeomParam ParamStart
        {
            get => m_paramStart;
            set
            {
                // Every setter in this region silently drops the new value when TryModify fails,
                // so reading the property back is the only way to tell whether the change took
                // effect.
                if (!this.TryModify()) return;

                m_paramStart = value;
            }
        }
        /// <summary>
        /// Конечная привязка
        /// </summary>
        public McGeomParam ParamEnd
        {
            get => m_paramEnd;
            set
            {
                if (!this.TryModify()) return;

                m_paramEnd = value;
            }
        }
        /// <summary>
        /// Угол выхода из прикрепляемого объекта в начале трассы
        /// </summary>
        [Browsable(false)]
        public double AttachAngleStart
        {
            get => m_rAttachAngleStart;
            set
            {
                if (!this.TryModify()) return;

                m_rAttachAngleStart = value;
            }
        }
        /// <summary>
        /// Угол выхода из прикрепляемого объекта в конце трассы маршрута
        /// </summary>
        [Browsable(false)]
        public double AttachAngleEnd
        {
            get => m_rAttachAngleEnd;
            set
            {
                if (!this.TryModify()) return;

                m_rAttachAngleEnd = value;
            }
        }
        /// <summary>
        /// Расстояние присоединения в начальной точке
        /// </summary>
        [Browsable(false)]
        public double AttachDistanceStart
        {
            get => m_rAttachDistanceStart;
            set
            {
                if (!this.TryModify()) return;

                m_rAttachDistanceStart = value;
            }
        }
        /// <summary>
        /// Расстояние присоединения в конечной точке
        /// </summary>
        [Browsable(false)]
        public double AttachDistanceEnd
        {
            get => m_rAttachDistanceEnd;
            set
            {
                if (!this.TryModify()) return;

                m_rAttachDistanceEnd = value;
            }
        }
        /// <summary>
        /// m_rOffsetStep is kept unscaled, and the getter returns it in display units. For the two
        /// measure line types it divides by DScale; for all others it multiplies by Scale. The
        /// setter applies the inverse, so a set followed by a get returns the same value.
        /// </summary>
        [Browsable(false)]
        public double OffsetStep
        {
            get
            {
                if (IsMeasureLinetype())
                    return m_rOffsetStep / DbEntity.DScale;
                return m_rOffsetStep * DbEntity.Scale;
            }
            // Example: with Scale = 2 and a non-measure line type, setting 10 stores 5, and
            // reading back returns 10 again.
            set
            {
                if (!this.TryModify()) return;

                if (IsMeasureLinetype())
                    m_rOffsetStep = value * DbEntity.DScale;
                else
                    m_rOffsetStep = value / DbEntity.Scale;
            }
        }

        /// <summary>
        /// True only when an assistant exists and its line type is one of the two semi-arrow
        /// measure types. This decides whether OffsetStep and the offset grips use DScale or Scale.
        /// </summary>
        public bool IsMeasureLinetype()
        {
            if (m_assist != null)
                switch (m_assist.Linetype)
                {
                    case LineTypes.McMeasureSemiArrowSimple:
                    case LineTypes.McMeasureSemiArrowComplex:
                        return true;
                }

            return false;
        }

        /// <summary>
        /// Список с количествами смещения для каждого сегмента осевой линии трассы
        /// </summary>
        [Browsable(false)]
        internal List<int> SegmentOffsetCountList
        {
            get => m_listSegmentOffsetCount;
            set
            {
                if (!this.TryModify()) return;

                // A null list is ignored, and the previous list stays in place.
                if (value != null)
                    m_listSegmentOffsetCount = value;
            }
        }

        /// <summary>
        /// Returns true, meaning draw and query the plain centerline, when there is no polyline, no
        /// segments, no count list, or a list whose length differs from the segment count.
        /// Otherwise it returns true only if every count is zero. Example: 3 segments with counts
        /// [0, 2] count as all zero, because the lengths differ.
        /// </summary>
        internal bool IsAllZeroOffsets(Polyline3d polyOrigin)
        {
            if (null == polyOrigin || polyOrigin.Segments.Count == 0)
                return true;
            if (m_listSegmentOffsetCount == null)
                return true;

            bool bAllZero = true;
            if (m_listSegmentOffsetCount.Count == polyOrigin.Segments.Count)
                foreach (var nOffsetCount in m_listSegmentOffsetCount)
                {
                    if (nOffsetCount != 0)
                    {
                        bAllZero = false;
                        break;
                    }
                }
            return bAllZero;
        }

        [Browsable(false)]
        public bool Directional
        {
            get => m_bDirectional;
            set
            {
                if (!this.TryModify()) return;

                m_bDirectional = value;
            }
        }
        #endregion
        #region IPathEntity Members
        /// <summary>
        /// Path handed out through IPathEntity. It is null without an assistant, the joined offset
        /// polyline when any segment count applies, and the assistant's own centerline otherwise.
        /// </summary>
        public Polyline3d GetEntityPath()
        {
            if (m_assist == null)
                return null;

            Polyline3d polyOrigin = m_assist.Polyline;

            //Обработка смещений
            if (!IsAllZeroOffsets(polyOrigin))
                return MakeComplexOffsetPolyline(polyOrigin);

            return polyOrigin;
        }
        #endregion
        #region Creation
        /// <summary>
        /// Both constructors start in eContoursBoundsOnly overlay mode and run the same
        /// initialisation.
        /// </summary>
        public McTraceObj2() : base(OverlayModeEnum.eContoursBoundsOnly)
        {
            onCreate(CreateObjectFlags.eNone);
        }
        public McTraceObj2(CreateObjectFlags flags) : base(OverlayModeEnum.eContoursBoundsOnly)
        {
            onCreate(flags);
        }

        private void onCreate(CreateObjectFlags flags)
        {
            InitNetCommonProperties();

            ZOrder = 5001;//похер на то что Pelvira display ordering а не zorder

            // The assistant must exist before ChamferAngle is pushed to its Maker. When Maker is
            // null, the chamfer angle is simply not set.
            m_assist = new McLongObjectAssistant();
            Assist.SetLongObject(this);
            Assist.Linetype = LineTypes.McLinetypeByLayer;

            var mkr = Assist.Maker;
            if (null != mkr)
                mkr.ChamferAngle = ChamferAngle;

            m_paramStart = new McGeomParam();
            m_paramEnd = new McGeomParam();
            // -1 marks the attach angles and distances as unset. OnPersistentReactor and
            // CorrectTraceAttachPosition test the sign of these values to decide whether to apply
            // them.
            m_rAttachAngleStart = -1.0;
            m_rAttachAngleEnd = -1.0;
            m_rAttachDistanceStart = -1.0;
            m_rAttachDistanceEnd = -1.0;
            // The default step of 1 is stored unscaled. The offset count list starts empty, which
            // IsAllZeroOffsets treats as no offsets.
            m_rOffsetStep = 1.0;
            m_listSegmentOffsetCount = new List<int>();
            m_bDirectional = false;

            // Scale, measure scale and an empty layer come from the current style only when the
            // object is not created as a database clone. The temporary trace built in
            // OnGetOsnapPoints passes the clone flag and so skips this step.
            if ((flags & CreateObjectFlags.eDbClone) == 0)
            {
                DbEntity.Scale = McObjectManager.CurrentStyle.Scale;
                DbEntity.DScale = McObjectManager.CurrentStyle.MeasureScale;
                DbEntity.Layer = string.Empty;
            }
        }
        #endregion
        #region Persistence
        /// <summary>
        /// Saves the base state first under DynPropObject, then the version numbers and the fields;
        /// the offset list is written as an int array. The key names must stay in step with
        /// OnMcDeserialization.
        /// </summary>
        public override hresult OnMcSerialization(McSerializationInfo info)
        {
            info.Add("DynPropObject", this, typeof(McTraceObj2).BaseType);
            info.Add("Major", _MajorVer);
            info.Add("Minor", _MinorVer);
            info.Add("Assist", m_assist);
            info.Add("paramStart", m_paramStart);
            info.Add("paramEnd", m_paramEnd);
            info.Add("AttachAS", m_rAttachAngleStart);
            info.Add("AttachAE", m_rAttachAngleEnd);
            info.Add("AttachDS", m_rAttachDistanceStart);
            info.Add("AttachDE", m_rAttachDistanceEnd);
            info.Add("OffsetStep", m_rOffsetStep);
            info.Add("OffsetArr", m_listSegmentOffsetCount.ToArray());
            info.Add("Direct", m_bDirectional);

            return hresult.s_Ok;
        }

        /// <summary>
        /// Restores the base part, then reads and checks the version. A missing version value, or a
        /// Major newer than _MajorVer, fails before any field is touched.
        /// </summary>
        public override hresult OnMcDeserialization(McSerializationInfo info)
        {
            info.GetObject("DynPropObject", this, typeof(McTraceObj2).BaseType);
            int major = -1, minor = -1;

            if (!info.GetValue("Major", out major)) return hresult.e_Fail;
            if (!info.GetValue("Minor", out minor)) return hresult.e_Fail;
            if (major > _MajorVer) return hresult.e_Fail;

            // For version 2 every key is required, and the first missing one returns e_Fail.
            // Values are read straight into the members, so fields read before the failure are
            // already overwritten.
            if (major == 2)
            {
                if (!info.GetObject("Assist", m_assist))
                    return hresult.e_Fail;
                if (!info.GetObject("paramStart", m_paramStart))
                    return hresult.e_Fail;
                if (!info.GetObject("paramEnd", m_paramEnd))
                    return hresult.e_Fail;
                if (!info.GetValue("AttachAS", ref m_rAttachAngleStart))
                    return hresult.e_Fail;
                if (!info.GetValue("AttachAE", ref m_rAttachAngleEnd))
                    return hresult.e_Fail;
                if (!info.GetValue("AttachDS", ref m_rAttachDistanceStart))
                    return hresult.e_Fail;
                if (!info.GetValue("AttachDE", ref m_rAttachDistanceEnd))
                    return hresult.e_Fail;

                if (!info.GetValue("OffsetStep", ref m_rOffsetStep))
                    return hresult.e_Fail;

                // The existing list object is refilled rather than replaced, so a reference handed
                // out earlier by SegmentOffsetCountList sees the loaded counts.
                if (m_listSegmentOffsetCount == null)
                    m_listSegmentOffsetCount = new List<int>();
                else
                    m_listSegmentOffsetCount.Clear();
                int[] listOffsetCount = null;
                if (!info.GetValue("OffsetArr", ref listOffsetCount))
                    return hresult.e_Fail;
                m_listSegmentOffsetCount.Clear();
                m_listSegmentOffsetCount.AddRange(listOffsetCount);

                if (!info.GetValue("Direct", ref m_bDirectional))
                    return hresult.e_Fail;

                return hresult.s_Ok;
            }

            if (Assist == null)
                m_assist = new McLongObjectAssistant();
            if (Assist.GetLongObject() == null)
                Assist.SetLongObject(this);

            var mkr = Assist.Maker;
            if (null != mkr)
                mkr.ChamferAngle = ChamferAngle;

            UpdateOverlayMode();

            return hresult.e_Fail;
        }
        #endregion
        #region Inherited
        /// <summary>
        /// Applies a value edited in the property grid. After the base class handles it, the
        /// property name picks the member to update, and any other name is looked up among the
        /// assistant's measure parameters.
        /// </summary>
        public override void OnSetNewPropertyValue(McDynPropertyImpl2 propSeted)
        {
            base.OnSetNewPropertyValue(propSeted);

            string name = propSeted.Name;

            // The custom line type may arrive as an int, a LineTypes value or a string. A string
            // is taken as a database line type name and stored on the entity; the custom type is
            // then reset to ByLayer, and ByLayer is also written back into the property value.
            if (name == NetKeys.CustomLinetype)
            {
                if (propSeted.Value is int)
                    Assist.Linetype = (LineTypes)((int)(propSeted.Value));
                else if (propSeted.Value is LineTypes)
                    Assist.Linetype = (LineTypes)(propSeted.Value);
                else if (propSeted.Value is string s)
                {
                    DbEntity.LineTypeName = s;
                    propSeted.Value = Assist.Linetype = LineTypes.McLinetypeByLayer;
                }
            }
            else if (name == nameof(OffsetStep))
            {
                // The incoming value is in display units. It is scaled here, and the OffsetStep
                // setter divides by the same factor, so m_rOffsetStep ends up equal to the value
                // entered. Example: Scale 2 and value 10 give val 20, which is stored as 10.
                double val = (double)propSeted.Value;
                if (IsMeasureLinetype())
                    val /= DbEntity.DScale;
                else
                    val *= DbEntity.Scale;
                OffsetStep = val;
            }
            else if (name == nameof(Directional))
                Directional = (bool)propSeted.Value;
            else
            {
                // Any other name is matched against each assistant parameter's system name, and
                // only the first match is updated.
                var collParams = Assist.Parameters;
                if (collParams.Count > 0)
                {
                    bool bFound = false;
                    for (int i = 0; i < collParams.Count; i++)
                    {
                        var par = collParams[i];
                        string sysName = Assist.GetParamSystemName(par.typeParam);
                        if (sysName == name)
                        {
                            // Text alignment strings are converted with the matching type
                            // converter and the invariant culture. Text size is multiplied by
                            // DScale before storing. Other values are stored as given.
                            if (par.typeMeasure == MeasureParameterTypes.VerticalTextAlign && propSeted.Value is string vertText)
                                par.Value = new McVertTextAlignTypeConverter().ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, vertText);
                            else if (par.typeMeasure == MeasureParameterTypes.HorizontalTextAlign && propSeted.Value is string horzText)
                                par.Value = new McHorzTextAlignTypeConverter().ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, horzText);
                            else if (par.typeMeasure == MeasureParameterTypes.TextSize)
                                par.Value = (double)propSeted.Value * DbEntity.DScale;
                            else
                                par.Value = propSeted.Value;
                            bFound = true;
                            break;
                        }
                    }
                    // The collection is assigned back only when a match was found, so the
                    // assistant receives the change through its Parameters setter.
                    if (bFound)
                        Assist.Parameters = collParams;
                }
            }
        }

        /// <summary>
        /// Both filter methods report the trace property class, and the list contains exactly that
        /// one value.
        /// </summary>
        public override int GetDefaultClassFilter()
        {
            return DynPropTypes.DYNPROP_TRACE;
        }

        public override List<int> GetClassFilterList()
        {
            return new List<int> { GetDefaultClassFilter() };
        }

        /// <summary>
        /// Walks every enum value from from to to, inclusive. It switches the given assistant's
        /// line type to each value to read its name and records the pair in both maps. A null
        /// assistant or a reversed range returns false with the maps untouched. A repeated name
        /// makes Dictionary.Add throw.
        /// </summary>
        static bool _AddLinetypes(McLongObjectAssistant assist, LineTypes from, LineTypes to)
        {
            if (assist == null || from > to)
                return false;
            for (LineTypes l = from; l <= to; ++l)
            {
                assist.Linetype = l;
                string s = assist.LinetypeName;
                m_mapLt2Name.Add(l, s);
                m_mapName2Lt.Add(s, l);
            }
            return true;
        }

        /// <summary>
        /// Builds the caches on first use, and rebuilds them from scratch whenever either map is
        /// empty. They cover ByLayer plus the contiguous range McCableShortdash to McCableMeasure.
        /// A throwaway assistant is used, so no real trace's line type changes.
        /// </summary>
        private static void InitLinetypes()
        {
            if (m_mapLt2Name.Count == 0 || m_mapName2Lt.Count == 0)
            {
                m_mapLt2Name.Clear(); m_mapName2Lt.Clear();
                var assist = new McLongObjectAssistant();
                _AddLinetypes(assist, LineTypes.McLinetypeByLayer, LineTypes.McLinetypeByLayer);
                _AddLinetypes(assist, LineTypes.McCableShortdash, LineTypes.McCableMeasure);
            }
        }

        /// <summary>
        /// Returns a new list on every call, holding the names in the dictionary's enumeration
        /// order.
        /// </summary>
        public static List<string> GetAllLineTypes()
        {
            InitLinetypes();
            return m_mapLt2Name.Values.ToList();
        }

        /// <summary>
        /// An unknown type yields an empty string rather than null.
        /// </summary>
        public static string GetLinetypeName(LineTypes t)
        {
            InitLinetypes();
            string s = null;
            if (m_mapLt2Name.TryGetValue(t, out s))
                return s;
            return string.Empty;
        }

        /// <summary>
        /// An unknown name yields (LineTypes)(-1); the ByLayer starting value is only the out
        /// target. A null name makes the dictionary throw ArgumentNullException.
        /// </summary>
        public static LineTypes GetLinetypeByName(string s)
        {
            InitLinetypes();
            LineTypes ltp = LineTypes.McLinetypeByLayer;
            if (m_mapName2Lt.TryGetValue(s, out ltp))
                return ltp;
            return (LineTypes)(-1);
        }

        /// <summary>
        /// Treats a polyline as 3D unless it is planar within Main.tol and its plane has origin Z
        /// of zero and a normal along +Z. Null or segment-free input returns false. Example: a flat
        /// polyline at elevation 5 is reported as 3D, and so is one whose plane normal is -Z.
        /// </summary>
        protected bool IsPolyline3d(Polyline3d poly)
        {
            if (null == poly)
                return false;
            if (poly.Segments.Count < 1)
                return false;
            Plane3d plane = null;
            bool bIs3d = !poly.IsPlanar(out plane, Main.tol);
            if (!bIs3d && null != plane)
                if (Util.FNE(0, plane.Origin.Z) || !plane.Normal.IsCodirectionalTo(Vector3d.ZAxis, Main.tol))
                    bIs3d = true;
            return bIs3d;
        }

        /// <summary>
        /// Chooses the overlay mode from the centerline shape and writes it, after TryModify, only
        /// when it differs from the current mode. Returns whether the mode changed. Objects without
        /// a database ID are left alone and return false.
        /// </summary>
        protected bool UpdateOverlayMode()
        {
            if (this.ID.IsNull)
                return false;

            OverlayModeEnum currentOverlay = OverlayMode, newOverlay = currentOverlay;

            if (IsPolyline3d(Assist.Polyline))
                newOverlay = OverlayModeEnum.eBothContoursAndBounds;
            else
                newOverlay = OverlayModeEnum.eContoursBoundsOnly;

            if (newOverlay != currentOverlay)
            {
                this.TryModify();
                OverlayMode = newOverlay;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every event is forwarded to the assistant, and success is reported whatever the
        /// assistant does.
        /// </summary>
        public override hresult OnEvent(McEntity.Events ev, object param)
        {
            if (Assist != null)
                Assist.OnEvent(ev, param);
            return hresult.s_Ok;
        }
        #endregion
        #region GripAndSnap
        /// <summary>
        /// Rebuilds the graphics from scratch. A 3D centerline is drawn as a plain polyline by the
        /// builder; a flat one goes through the assistant, which renders the line type.
        /// </summary>
        public override void OnDraw(GeometryBuilder Builder)
        {
            Contours.Clear();
            Builder.Clear();

            Builder.Color = Colors.ByObject;
            Builder.LineType = Pelvira.Constants.LineTypes.ByObject;
            Builder.LineWidth = LineWeights.ByObject;

            Polyline3d polyOrigin = Assist.Polyline;
            // An empty centerline leaves the builder cleared with nothing drawn.
            if (polyOrigin.Segments.Count == 0)
                return;

            bool bIs3d = IsPolyline3d(polyOrigin);
            if (bIs3d)
                Builder.Is3d = true;

            //Обработка смещений
            if (!IsAllZeroOffsets(polyOrigin))
            {
                Polyline3d polyOffset = MakeComplexOffsetPolyline(polyOrigin);

                if (bIs3d)
                    Builder.DrawPolyline(polyOffset);
                else
                {
                    // For flat traces with offsets, the assistant's polyline is swapped to the
                    // offset shape only while drawing and then restored. The stored centerline,
                    // which the offset counts are based on, therefore stays unchanged.
                    Assist.Polyline = polyOffset;
                    Assist.OnDraw(Builder);
                    Assist.Polyline = polyOrigin;
                }
            }
            else
            {
                if (bIs3d)
                    Builder.DrawPolyline(polyOrigin);
                else
                    Assist.OnDraw(Builder);
            }
        }

        /// <summary>
        /// Transforms the centerline inside the assistant, then sets the net-state bit and
        /// refreshes the overlay mode, the same way the Trace setter does.
        /// </summary>
        public override void OnTransform(Matrix3d tfm)
        {
            Assist.OnTransform(tfm);
            m_ObjectNetState |= (uint)RxNetState.eDeserialized;

            UpdateOverlayMode();
        }

        public override List<Point3d> OnGetGripPoints() => Assist.OnGetGripPoints();

        /// <summary>
        /// The move vector is 3D and can take vertices out of the Z=0 plane, so the overlay mode is
        /// refreshed afterwards.
        /// </summary>
        public override void OnMoveGripPoints(List<int> indexes, Vector3d offset, bool Stretch)
        {
            Assist.OnMoveGripPoints(indexes, offset, Stretch);
            UpdateOverlayMode();
        }

        /// <summary>
        /// Collects contour grips for the centerline vertices and tags the start and end grips so
        /// MoveGripsHandler can rebind those ends. Offset control grips are added only for flat
        /// traces, and MoveGripsHandler is installed for all grips.
        /// </summary>
        public override bool GetGripPoints(GripPointsInfo info)
        {
            //вершины полилинии
            foreach (var grip in McContourSmartGrip<McTraceObj2>.GetGrips4Contour(Assist.Polyline, 0, 0, MoveContourGrip))
                info.AppendGrip(grip);

            // The start grip is the one with Id 0. The end grip is the last grip in the list with
            // Normal appearance, searched from the back.
            McBaseGrip gripStart = null;
            for (int i = 0; i < info.Grips.Count; i++)
                if (info.Grips[i].Id == 0)
                {
                    gripStart = info.Grips[i];
                    break;
                }
            if (gripStart != null)
            {
                gripStart.Tag = TraceGripTags.Start;

                gripStart.Color = Main.ColorGripIntel;
            }

            McBaseGrip gripEnd = null;
            for (int i = info.Grips.Count - 1; i >= 0; --i)
                if (info.Grips[i].Appearance == McBaseGrip.GripAppearance.Normal)
                {
                    gripEnd = info.Grips[i];
                    break;
                }
            if (gripEnd != null)
            {
                gripEnd.Tag = TraceGripTags.End;

                gripEnd.Color = Main.ColorGripIntel;
            }

            var polyOrigin = Assist.Polyline;

            //пассивные грипы с указанием куда будет смещаться
            Plane3d plane = null;
            // Repeats the flat-in-Z=0 test of IsPolyline3d; offset grips are offered only when the
            // trace passes it.
            bool bIs3d = !polyOrigin.IsPlanar(out plane, Main.tol);
            if (!bIs3d && null != plane)
                if (Util.FNE(0, plane.Origin.Z) || !plane.Normal.IsCodirectionalTo(Vector3d.ZAxis, Main.tol))
                    bIs3d = true;

            if (!bIs3d)
            {
                var grips = GetOffsetControlGrips();
                if (grips != null)
                    foreach (var grip in grips)
                        info.AppendGrip(grip);
            }

            info.MoveGrips = MoveGripsHandler;

            return true;
        }

        /// <summary>
        /// Lets the contour grip edit the polyline. The result is written back only when the grip
        /// reports a change and the trace can be opened for modification.
        /// </summary>
        private void MoveContourGrip(McTraceObj2 objTrace, McBaseGrip grip, Vector3d offset)
        {
            var gripContour = grip as McContourSmartGrip<McTraceObj2>;
            if (gripContour == null)
                return;

            var polyNew = objTrace.Assist.Polyline;
            bool bIsChanged = gripContour.SmartMouseMove(objTrace, polyNew, offset);
            if (!bIsChanged)
                return;

            if (!objTrace.TryModify())
                return;

            objTrace.Assist.Polyline = polyNew;
        }

        /// <summary>
        /// Handles a drag of any mix of grips: offset grips update the per-segment counts, and
        /// start and end grips rebind those ends. A zero-length move does nothing.
        /// </summary>
        public void MoveGripsHandler(object obj, List<McBaseGrip> grips, Vector3d offset)
        {
            var objTrace = obj as McTraceObj2;
            if (objTrace == null)
                return;

            if (offset.IsZeroLength(Main.tol))
                return;

            objTrace.TryModify();

            McBaseGrip gripStart = null, gripEnd = null;
            bool bIsOffsetHandle = false;
            // Grips are classified by Tag: OffsetGripInfo marks an offset grip, and TraceGripTags
            // marks a bound end. Other grips are ignored here.
            foreach (var grip in grips)
            {
                if (grip.Tag is OffsetGripInfo)
                    bIsOffsetHandle = true;
                else if (grip.Tag is TraceGripTags)
                {
                    if (TraceGripTags.Start == (TraceGripTags)grip.Tag)
                        gripStart = grip;
                    else if (TraceGripTags.End == (TraceGripTags)grip.Tag)
                        gripEnd = grip;
                }
            }

            if (bIsOffsetHandle)
            {
                var listOffset = objTrace.SegmentOffsetCountList;
                int nSegments = objTrace.Trace.Segments.Count;
                //проверка отставания количества значений смещения относительно количества сегментов
                if (nSegments != listOffset.Count)
                {
                    // A count list that does not match the segment count is replaced by all zeros,
                    // which discards the previous counts. This keeps the indexed writes below
                    // within range.
                    listOffset.Clear();
                    for (int i = 0; i < nSegments; i++)
                        listOffset.Add(0);
                }

                var offsetStep = objTrace.OffsetStep;
                foreach (var grip in grips)
                {
                    if (grip.Tag is OffsetGripInfo)
                    {
                        var gripInfo = grip.Tag as OffsetGripInfo;
                        // Only grips whose Id equals the stored segment index are processed;
                        // GetOffsetControlGrips sets both to the segment index.
                        if (gripInfo.idxSeg == grip.Id)
                        {
                            // The dragged position is rebuilt from AltPosition, the unoffset
                            // anchor, plus the mouse offset. It is then projected onto the axis
                            // through ptOrigin along vOffsetPlus. A projection more than 90° away
                            // from vOffsetPlus makes the count negative.
                            var vec = grip.AltPosition + offset - gripInfo.ptOrigin;
                            var vecPlus = new Line3d(gripInfo.ptOrigin, gripInfo.ptOrigin + gripInfo.vOffsetPlus).ClosestPointTo(gripInfo.ptOrigin + vec) - gripInfo.ptOrigin;//проекция
                            int nMultPlus = 1;
                            if (vecPlus.GetAngleTo(gripInfo.vOffsetPlus) > Math.PI / 2)
                                nMultPlus = -1;
                            // Rounds to the nearest whole step, with exact halves rounding up.
                            // Example: step 10 and a projected length of 15 give 1.5 + 0.5001 =
                            // 2.0001, so the count is 2; a length of 14.9 gives 1.9901, so the
                            // count is 1.
                            int nOffsetCount = (int)(vecPlus.Length / offsetStep + 0.5001);
                            listOffset[gripInfo.idxSeg] = nOffsetCount * nMultPlus;
                        }
                    }
                }
                // Assigned through the property, so the TryModify check and the null guard apply.
                objTrace.SegmentOffsetCountList = listOffset;
            }

            // Only objects that already have a database ID are rebound.
            if (!objTrace.ID.IsNull)
            {
                //привязка начала
                if (gripStart != null)
                {
                    var prm = objTrace.ParamStart;
                    // UpdateAlignParamState may replace prm. After it is stored, the placer
                    // recomputes attach distance and angle against the bound trace, and both
                    // values overwrite the old ones. The cast yields null when the bound object is
                    // not a trace.
                    if (UpdateAlignParamState(gripStart, offset, ref prm))
                    {
                        objTrace.ParamStart = prm;

                        //update attachangle property
                        var objTraceAlign = objTrace.ParamStart.ID.GetObject() as McTraceObj2;
                        var placer = new McTraceCustomPlacer(objTrace);
                        double attachDistance = -1.0, attachAngle = -1.0;
                        placer.CalcSpecialAttachParametersToTrace(objTraceAlign, objTrace.ParamStart, true, ref attachDistance, ref attachAngle);
                        objTrace.AttachDistanceStart = attachDistance;
                        objTrace.AttachAngleStart = attachAngle;
                        placer.Dispose();
                    }
                }
                //привязка конца
                if (gripEnd != null)
                {
                    var prm = objTrace.ParamEnd;
                    if (UpdateAlignParamState(gripEnd, offset, ref prm))
                    {
                        objTrace.ParamEnd = prm;

                        //update attachangle property
                        var objTraceAlign = objTrace.ParamEnd.ID.GetObject() as McTraceObj2;
                        var placer = new McTraceCustomPlacer(objTrace);
                        double attachDistance = -1.0, attachAngle = -1.0;
                        placer.CalcSpecialAttachParametersToTrace(objTraceAlign, objTrace.ParamEnd, true, ref attachDistance, ref attachAngle);
                        objTrace.AttachDistanceEnd = attachDistance;
                        objTrace.AttachAngleEnd = attachAngle;
                        placer.Dispose();
                    }
                }
            }

            // Sets the eDeserialized net-state bit on the dragged trace, as the Trace setter does,
            // before the overlay refresh.
            objTrace.ObjNetState |= (uint)RxNetState.eDeserialized;

            UpdateOverlayMode();
        }

        /// <summary>
        /// When offsets apply, snap points come from a temporary clone-flagged trace that carries
        /// the offset polyline, so snaps land on the drawn shape. The output list is cleared first
        /// in both cases.
        /// </summary>
        public override bool OnGetOsnapPoints(OsnapMode osnapMode, Point3d pickPoint, Point3d lastPoint
            , List<Point3d> osnapPoints)
        {
            osnapPoints.Clear();
            var polyOrigin = Assist.Polyline;
            //Обработка смещений
            if (!IsAllZeroOffsets(polyOrigin))
                return new McTraceObj2(CreateObjectFlags.eDbClone)
                {
                    Assist = { Polyline = MakeComplexOffsetPolyline(polyOrigin)
                }}.Assist.OnGetOsnapPoints(osnapMode, pickPoint, lastPoint, osnapPoints);

            return Assist.OnGetOsnapPoints(osnapMode, pickPoint, lastPoint, osnapPoints);
        }

        /// <summary>
        /// Построение полилинии смещения относительно базовой осевой линии трассы
        /// </summary>
        /// <param name="polyOrigin">Осевая линия трассы</param>
        /// <returns>Смещенная полилиния</returns>
        public Polyline3d MakeComplexOffsetPolyline(Polyline3d polyOrigin)
        {
            // Joins consecutive offset curves. For each pair, the previous and current curves are
            // trimmed or extended to where their unbounded lines or full circles meet, and the
            // last added segment is replaced by its trimmed form before the trimmed current curve
            // is appended. Pairs that cannot be met get a straight connector instead. No curves
            // give an empty polyline.
            Point3d ptEndPrev = new Point3d(), ptStartNext = new Point3d();
            Polyline3d polyRawOfSet = new Polyline3d();

            var curvesOffset = GetOffsetCurves(polyOrigin, null);
            if(curvesOffset.Count > 0)
            polyRawOfSet.Segments.AddCurve((Curve3d)curvesOffset[0].Clone());

            //соединение кривых
            for (int i = 1; i < curvesOffset.Count; ++i)
            {
                // The previous curve is read back from the result, so each join starts from the
                // already trimmed predecessor rather than from the raw offset curve.
                Curve3d curvePrev = polyRawOfSet.Segments[polyRawOfSet.Segments.Count - 1], curveCurr = curvesOffset[i];
                if (null == curvePrev || null == curveCurr)
                    continue;
                bool bIsDone = true;
                LineSeg3d li0 = curvePrev as LineSeg3d, li1 = curveCurr as LineSeg3d;
                CircArc3d ci0 = curvePrev as CircArc3d, ci1 = curveCurr as CircArc3d;
                //два отрезка прямых
                if (null != li0 && null != li1)
                {
                    Point3d ptMid = Point3d.Origin;
                    // Two lines meet at the intersection of their infinite extensions. Example:
                    // offset segments (0,10)-(90,10) and (100,0)-(100,-100) meet at (100,10). They
                    // become (0,10)-(100,10) and (100,10)-(100,-100).
                    if (li0.Direction.IsParallelTo(li1.Direction, Main.tol))//параллельны
                        bIsDone = false;
                    else if (!li0.Line.IntersectWith(li1.Line, ref ptMid, Main.tol))//не пересекаются
                        bIsDone = false;
                    else
                    {
                        polyRawOfSet.Segments.RemoveLastSegment();
                        polyRawOfSet.Segments.AddSegment(new LineSeg3d(li0.StartPoint, ptMid));//новый маршрут
                        polyRawOfSet.Segments.AddSegment(new LineSeg3d(ptMid, li1.EndPoint));
                    }
                }
                //прямая и дуга
                else if (null != li0 && null != ci1)
                {
                    var count = 0;
                    var ptCand1 = Point3d.Origin;
                    var ptCand2 = Point3d.Origin;
                    var ptResult = Point3d.Origin;
                    // The line is intersected with the arc's full circle. With two hits, the one
                    // nearer the line's end is used, and the first hit wins ties within 0.0001 on
                    // the squared distances.
                    if (!new CircArc3d(ci1.Center, ci1.Normal, ci1.Radius).IntersectWith(li0.Line, ref count, ref ptCand1, ref ptCand2, Main.tol))
                        bIsDone = false;
                    else if (1 == count)
                        ptResult = ptCand1;
                    else if (2 == count)
                    {
                        double d1 = (ptCand1 - li0.EndPoint).LengthSqrd, d2 = (ptCand2 - li0.EndPoint).LengthSqrd;
                        if (Util.FLE(d1, d2, 0.0001))
                            ptResult = ptCand1;
                        else
                            ptResult = ptCand2;
                    }
                    else
                        bIsDone = false;
                    if (bIsDone)
                    {
                        polyRawOfSet.Segments.RemoveLastSegment();
                        //сегмент прямой
                        polyRawOfSet.Segments.AddSegment(new LineSeg3d(li0.StartPoint, ptResult));
                        //сегмент дуги
                        Vector3d vec0 = ptResult - ci1.Center, vec1 = ci1.EndPoint - ci1.Center;
                        // The arc keeps its center, normal, radius and end point but restarts at
                        // the hit. Its sweep is the angle from the hit to the original end,
                        // measured about the arc normal.
                        double rAng = vec0.GetAngleTo(vec1, ci1.Normal);
                        polyRawOfSet.Segments.AddSegment(new CircArc3d(ci1.Center, ci1.Normal, vec0, ci1.Radius, 0, rAng));
                    }
                }
                //дуга и прямая
                else if (null != ci0 && null != li1)
                {
                    var count = 0;
                    var ptCand1 = Point3d.Origin;
                    var ptCand2 = Point3d.Origin;
                    var ptResult = Point3d.Origin;
                    // For an arc followed by a line, the hit nearest the line's start is kept. The
                    // arc is cut from its original start to the hit, and the line runs from the
                    // hit to its original end.
                    if (!new CircArc3d(ci0.Center, ci0.Normal, ci0.Radius).IntersectWith(li1.Line, ref count, ref ptCand1, ref ptCand2, Main.tol))
                        bIsDone = false;
                    else if (1 == count)
                        ptResult = ptCand1;
                    else if (2 == count)
                    {
                        double d1 = (ptCand1 - li1.StartPoint).LengthSqrd, d2 = (ptCand2 - li1.StartPoint).LengthSqrd;
                        if (Util.FLE(d1, d2, 0.0001))
                            ptResult = ptCand1;
                        else
                            ptResult = ptCand2;
                    }
                    else
                        bIsDone = false;
                    if (bIsDone)
                    {
                        polyRawOfSet.Segments.RemoveLastSegment();
                        //сегмент дуги
                        Vector3d vec0 = ci0.StartPoint - ci0.Center, vec1 = ptResult - ci0.Center;
                        double rAng = vec0.GetAngleTo(vec1, ci0.Normal);
                        polyRawOfSet.Segments.AddSegment(new CircArc3d(ci0.Center, ci0.Normal, vec0, ci0.Radius, 0, rAng));
                        //сегмент прямой
                        polyRawOfSet.Segments.AddSegment(new LineSeg3d(ptResult, li1.EndPoint));
                    }
                }
                //дуга и дуга
                else if (null != ci0 && null != ci1)
                {
                    var count = 0;
                    var ptCand1 = Point3d.Origin;
                    var ptCand2 = Point3d.Origin;
                    var ptResult = Point3d.Origin;
                    var arc0 = new CircArc3d(ci0.Center, ci0.Normal, ci0.Radius);
                    var arc1 = new CircArc3d(ci1.Center, ci1.Normal, ci1.Radius);
                    // For two arcs, the full circles are intersected and the hit nearest the first
                    // arc's end is used. The first arc is rebuilt from its start to the hit, and
                    // the second from the hit to its end.
                    if (!arc0.IntersectWith(arc1, ref count, ref ptCand1, ref ptCand2, Main.tol))
                        bIsDone = false;
                    else if (1 == count)
                        ptResult = ptCand1;
                    else if (2 == count)
                    {
                        double d1 = (ptCand1 - ci0.EndPoint).LengthSqrd, d2 = (ptCand2 - ci0.EndPoint).LengthSqrd;
                        if (Util.FLE(d1, d2, 0.0001))
                            ptResult = ptCand1;
                        else
                            ptResult = ptCand2;
                    }
                    else
                        bIsDone = false;
                    if (bIsDone)
                    {
                        polyRawOfSet.Segments.RemoveLastSegment();
                        //сегмент дуги0
                        Vector3d vec0 = ci0.StartPoint - ci0.Center, vec1 = ptResult - ci0.Center;
                        double rAng = vec0.GetAngleTo(vec1, ci0.Normal);
                        polyRawOfSet.Segments.AddSegment(new CircArc3d(ci0.Center, ci0.Normal, vec0, ci0.Radius, 0, rAng));
                        //сегмент дуги1
                        vec0 = ptResult - ci1.Center;
                        vec1 = ci1.EndPoint - ci1.Center;
                        rAng = vec0.GetAngleTo(vec1, ci1.Normal);
                        polyRawOfSet.Segments.AddSegment(new CircArc3d(ci1.Center, ci1.Normal, vec0, ci1.Radius, 0, rAng));
                    }
                }

                // Parallel lines, a missing intersection, or a hit count other than one or two
                // fall back to a straight segment from the previous end to the current start. A
                // copy of the current curve is then appended unchanged.
                if (!bIsDone)//соединить без фаски
                {
                    curvePrev.HasEndPoint(ref ptEndPrev);
                    curveCurr.HasStartPoint(ref ptStartNext);
                    polyRawOfSet.Segments.AddSegment(new LineSeg3d(ptEndPrev, ptStartNext));//новый маршрут
                    polyRawOfSet.Segments.AddCurve((Curve3d)curveCurr.Clone());
                }
            }
            return polyRawOfSet;
        }

        /// <summary>
        /// Построение последовательности смещений удовлетворяющей количествам смещений для сегментов
        /// </summary>
        /// <param name="polyOrigin">Полилиния осевой линии</param>
        /// <returns>Коллекция кривых представляющих собой последовательность смещений удовлетворяющую количествам смещений для сегментов</returns>
        public List<Curve3d> GetOffsetCurves(Polyline3d polyOrigin, object oSpecialOffset)
        {
            // Produces exactly one entry per centerline segment, in order, so index i always
            // matches segment i. A segment that is null, has a zero offset, or whose offset fails
            // keeps its original curve.
            var resultOfsetCurves = new List<Curve3d>();//результат
            double rOffsetStep = OffsetStep;

            for (int i = 0; i < polyOrigin.Segments.Count; ++i)
            {
                Curve3d curveCurr = polyOrigin.Segments[i];
                resultOfsetCurves.Add(curveCurr);

                int nOffsetCnt = 0;
                if (i < m_listSegmentOffsetCount.Count)
                    nOffsetCnt = m_listSegmentOffsetCount[i];
                // The distance is oSpecialOffset when given, which must be a boxed double, or
                // otherwise the step times the segment's count. Counts missing from a short list
                // count as 0. Example: step 2.5 and count -2 give an offset distance of -5.
                var precision = oSpecialOffset != null ? (double)oSpecialOffset : (rOffsetStep * nOffsetCnt);
                if (null == curveCurr || Util.FEQ(precision, 0, 0.0001))
                    continue;
                var polyTemp = new Polyline3d();
                polyTemp.Segments.AddCurve(curveCurr);
                // Each segment is offset on its own through a one-segment polyline, and only the
                // first segment of the first candidate is used.
                var polyCandidates = polyTemp.GetTrimmedOffset(precision);
                if (polyCandidates is null || polyCandidates.Count == 0 || polyCandidates[0].Segments.Count <= 0)
                    continue;//если не удалось посчитать смещение, оставляю как есть
                resultOfsetCurves[resultOfsetCurves.Count - 1] = polyCandidates[0].Segments[0];
            }
            return resultOfsetCurves;
        }

        /// <summary>
        /// Возвращает коллекцию грипов управления смещением
        /// </summary>
        private List<McBaseGrip> GetOffsetControlGrips()
        {
            // Offsets every segment by a fixed 0.01 only to learn which side a positive count
            // moves to. The grip direction is then chosen to match that side.
            var polyOrigin = Assist.Polyline;
            var curvesOffset100 = GetOffsetCurves(polyOrigin, 0.01);
            var grips = new List<McBaseGrip>();
            for (int i = 0; i < polyOrigin.Segments.Count; ++i)
            {
                Vector3d normOffset = Vector3d.Identity;
                Point3d pOffsetOrigin = Point3d.Origin, pOffset100 = Point3d.Origin;
                var curveOrigin = polyOrigin.Segments[i];
                if (null != curveOrigin)
                {
                    //границы интервала от начала сегмента
                    Interval ival = curveOrigin.GetInterval();
                    double tmin = 0, tmax = 0;
                    ival.GetBounds(ref tmin, ref tmax);
                    //параметр для вычисления дифференциалов
                    double tparam = tmin + 0.25 * (tmax - tmin);
                    //начало нормали
                    List<Vector3d> vec1 = null;
                    // Point and tangent are taken a quarter of the way through the segment's
                    // parameter range. The 0.01 offset curve is sampled at the same fraction of
                    // its own range.
                    pOffsetOrigin = curveOrigin.EvalPoint(tparam, 1, ref vec1);
                    //касательная в оригинальной точке
                    if (vec1 != null && vec1.Count > 0)
                        normOffset = vec1[0];
                    if (!normOffset.IsZeroLength(Main.tol))
                    {
                        var curve = curvesOffset100[i];
                        if (null != curve)
                        {
                            //границы интервала от начала сегмента
                            var ival100 = curve.GetInterval();
                            double tmin100 = 0, tmax100 = 0;
                            ival100.GetBounds(ref tmin100, ref tmax100);
                            //конец нормали
                            pOffset100 = curve.EvalPoint(tmin100 + 0.25 * (tmax100 - tmin100));
                            // The two sampled points give a rough offset direction. The tangent
                            // turned by 90° in the plane through the segment ends and the offset
                            // point gives an exact normal. Of its two senses, the one closer to
                            // the rough direction becomes vOffsetPlus, the direction of positive
                            // counts.
                            var normNorm = (pOffset100 - pOffsetOrigin).GetNormal();
                            Point3d pSegBegin = new Point3d(), pSegEnd = new Point3d();
                            if (curveOrigin.HasStartPoint(ref pSegBegin) && curveOrigin.HasEndPoint(ref pSegEnd))
                            {
                                //плоскость сегмента
                                var plane = new Plane3d(pSegBegin, pOffset100, pSegEnd);
                                //поворот на 90 градусов
                                var normNormPlus = normOffset.RotateBy(Math.PI / 2, plane.Normal).GetNormal();
                                var normNormMinus = -normNormPlus;

                                double rAngPlus = normNorm.GetAngleTo(normNormPlus);
                                double rAngMinus = normNorm.GetAngleTo(normNormMinus);
                                var useOffset = (rAngPlus < rAngMinus) ? normNormPlus : normNormMinus;

                                var tag = new OffsetGripInfo();
                                tag.idxSeg = i;
                                tag.ptOrigin = pOffsetOrigin;
                                tag.vOffsetPlus = useOffset;

                                var grip = new McBaseGrip();
                                grip.Id = i;
                                int nOffset = 0;
                                if (i < m_listSegmentOffsetCount.Count)
                                    nOffset = m_listSegmentOffsetCount[i];
                                // The grip sits at anchor + direction × OffsetStep × count; for
                                // example, step 10 and count -2 place it 20 units against
                                // vOffsetPlus. AltPosition keeps the anchor that MoveGripsHandler
                                // projects from.
                                grip.Position = pOffsetOrigin + useOffset * OffsetStep * nOffset;
                                grip.ToolTip = string.Empty;
                                grip.Direction = useOffset;
                                // The grip is invisible, drawn with a rubber band and not directly
                                // movable. Its Id and its tag both carry the segment index that
                                // MoveGripsHandler checks.
                                grip.Appearance = McBaseGrip.GripAppearance.Invisible | McBaseGrip.GripAppearance.Rubber;
                                grip.Color = Main.ColorGripIntel;
                                grip.Type = McBaseGrip.GripType.Stretch;

                                grip.AltPosition = pOffsetOrigin;

                                grip.DrawRubber = true;
                                grip.IsMovable = false;
                                grip.Tag = tag;

                                grips.Add(grip);
                            }
                        }
                    }
                }
            }
            return grips;
        }

        /// <summary>
        /// Re-evaluates an end binding for a grip dropped at grip.Position + offset. A trace
        /// binding follows the drop along that trace and is released, together with its reactor,
        /// only when the point is off the trace. Connector and equipment bindings are always
        /// released. With no binding left, nearby objects are searched, and the first match is
        /// bound and given a reactor. Returns false only for null arguments.
        /// </summary>
        internal override bool UpdateAlignParamState(McBaseGrip grip, Vector3d offset, ref McGeomParam paramAlign)
        {
            if (null == grip || null == paramAlign)
                return false;

            McObjectId id = paramAlign.ID;
            var ent = paramAlign.ID.GetObject() as McEntity;
            if (ent is McTraceObj2)
            {
                var objTraceAlign = ent as McTraceObj2;
                var param = objTraceAlign.DbEntity.GetParamAtPoint(grip.Position + offset);
                if (null == param)
                {
                    objTraceAlign.TryModify();
                    objTraceAlign.DbEntity.RemoveReactor(this.ID, true);
                    paramAlign.Purge();
                }
                else
                    paramAlign = param;
            }
            else if (ent is McConnectorObj2 || ent is McEquipmentObj2)
            {
                ent.TryModify();
                ent.DbEntity.RemoveReactor(this.ID, true);
                paramAlign.Purge();
            }
            // The search box is this trace's bounds stretched to the drop point, in the active
            // document. This trace and the object bound before the drag are skipped, so one move
            // cannot rebind to the object it just released.
            if (paramAlign.ID.IsNull)
            {
                //если не было привязки - попытаемся найти
                var filter = new ObjectFilter();
                filter.Bound = DbEntity.BoundingBox;
                filter.Bound.ExtendTo(grip.Position + offset);
                filter.AddDoc(McDocumentsManager.GetActiveDoc());

                var ids = McObjectManager.SelectObjects(filter);
                foreach (var idSel in ids)
                {
                    if (idSel == ID)
                        continue;
                    if (idSel == id)
                        continue;
                    var objSel = idSel.GetObject() as McDynPropObject2;
                    if (null == objSel)
                        continue;

                    McGeomParam param = null;
                    //ближайшая трасса или коннектор
                    if (objSel is McTraceObj2)
                        param = objSel.DbEntity.GetParamAtPoint(grip.Position + offset);
                    else if (objSel is McConnectorObj2)
                    {
                        // A connector is bound only when connection is allowed and its UCS origin
                        // coincides with the drop point within Main.tol.
                        if (IsEnableConnectionTo(this, objSel))
                            if ((objSel as McConnectorObj2).ucsOrigin.IsEqualTo(grip.Position + offset, Main.tol))
                            {
                                param = new McGeomParam();
                                param.ID = idSel;
                            }
                    }
                    else if (objSel is McEquipmentObj2)
                    {
                        var objEquip = objSel as McEquipmentObj2;
                        // Equipment is bound when it has a nearest connector for this trace.
                        // Otherwise it is bound when connection is allowed and the drop point lies
                        // inside its bounding box. The parameter carries only the equipment ID.
                        var objConnector = objEquip.GetNearestConnector(grip.Position + offset, this);
                        if (null != objConnector)
                        {
                            param = new McGeomParam();
                            param.ID = idSel;
                        }
                        else if (IsEnableConnectionTo(this, objEquip))
                        {
                            Point3d pnt = grip.Position + offset;
                            if (objEquip.DbEntity.BoundingBox.Contains(pnt))
                            {
                                param = new McGeomParam();
                                param.ID = idSel;
                            }
                        }
                    }

                    if (null != param)
                    {
                        // Before binding, relation properties are copied from the target, and this
                        // trace is registered on it as a persistent reactor, so later changes to
                        // the target reach OnPersistentReactor.
                        this.UpdateRelationPropertiesFrom(objSel);
                        objSel.TryModify();
                        objSel.DbEntity.AddReactor(this.ID, true);
                        paramAlign = param;
                        break;
                    }
                }
            }
            return true;
        }
        #endregion
        #region User Commands
        /// <summary>
        /// Runs interactive placement through the assistant with the placer's jig. A negative
        /// result erases the new entity and returns that code. On success the placer is finalised
        /// and the trace is registered with the physical manager.
        /// </summary>
        public override hresult PlaceObject(McEntity.PlaceFlags lInsertType)
        {
            this.OnPlaceStart();
            var placer = new McTraceCustomPlacer(this);
            hresult hrRes = Assist.PlaceObject(lInsertType, null, placer.m_jig);
            if (hrRes < 0)
            {
                placer.Dispose();
                this.DbEntity.Erase();
                return hrRes;
            }
            placer.FinalizePlaceObject(true);
            placer.Dispose();

            Main.NetSwitcher.ActiveManager.MgrPhys.AddObject(this);
            //добавить в список для себя, чтобы обновить хэндлы маркеров без рекурсивного вызова PlaceObject.
            Main.Objects4RebuildMarkers.Add(this.ID);

            return hrRes;
        }

        /// <summary>
        /// Continues drawing from the current end. The last point is duplicated so the assistant
        /// has a fresh vertex to place, and placement runs in finish mode with an ExtendObject
        /// parameter.
        /// </summary>
        public hresult ExtendObject()
        {
            List<ExValue> parAssist = new List<ExValue>();
            parAssist.Add(new ExValue("ExtendObject", 1.0));
            var poly = Assist.Polyline;
            poly.Points.Add(poly.Points.LastPoint);
            Assist.Polyline = poly;

            var placer = new McTraceCustomPlacer(this);

            hresult hrPlace = Assist.PlaceObject(McEntity.PlaceFlags.eCreateFinish,
                                            parAssist, placer.m_jig);
            placer.FinalizePlaceObject(false);
            placer.Dispose();

            return hrPlace;
        }

        /// <summary>
        /// Opens the universal template form in edit mode for this object alone. Returns s_False
        /// when the form cannot initialise or the dialog is closed with anything but OK.
        /// </summary>
        public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lInsertType)
        {
            var ofrm = new UniversalObjectTemplateForm();
            if (!ofrm.InitTask(UniversalObjectTemplateForm.TaskModes.EditObjects, new McObjectId[] { this.ID }))
                return hresult.s_False;
            DialogResult dlgRes = ofrm.ShowDialog(McContext.MainWindow());
            if (DialogResult.OK != dlgRes)
                return hresult.s_False;
            return hresult.s_Ok;
        }
        #endregion
        /// <summary>
        /// Called when a bound object changes. The assistant is notified first; then whichever end
        /// is bound to that object is pulled back onto it, and the entity is updated once if either
        /// end moved.
        /// </summary>
        public override void OnPersistentReactor(McDbObject ent, bool Erased)
        {
            if (ent == null || Assist == null)
                return;
            Assist.OnPersistentReactor(ent, Erased);

            var polyOrigin = Trace;
            bool bIsChanged = false;
            if (ent.ID == m_paramStart.ID && polyOrigin.Points.Count > 0)
            {
                var entAlign = ent.ID.GetObject() as McEntity;
                if (entAlign is McEquipmentObj2)
                {
                    var objEquip = entAlign as McEquipmentObj2;
                    // Equipment: when the first point is off the equipment origin, the end segment
                    // is re-aimed through CorrectDirection. The minimum offset is half the length
                    // from the box base point to its center. If CorrectDirection refuses, only the
                    // first point is moved onto the origin.
                    Point3d ptNew = polyOrigin.Points[0];
                    if (!ptNew.IsEqualTo(objEquip.ucsOrigin, Main.tol))
                    {
                        if (!TryModify())
                            return;
                        var bb = objEquip.DbEntity.BoundingBox;
                        var vecHalfBBOxHorz = bb.BasePoint - bb.Center;
                        double dMinOffset = vecHalfBBOxHorz.Length * 0.5;
                        if (!CorrectDirection(polyOrigin, objEquip.ucsOrigin, Vector3d.Identity, dMinOffset, true))
                            polyOrigin.Points[0] = objEquip.ucsOrigin;
                        Trace = polyOrigin;
                        bIsChanged = true;
                    }
                }
                else if (entAlign is McConnectorObj2)
                {
                    var objConn = entAlign as McConnectorObj2;
                    Point3d ptNew = polyOrigin.Points[0];
                    // Connector: the trace must start at the connector origin and leave along its
                    // Direction, and either mismatch realigns the first segment. The minimum
                    // offset is twice the base-to-center length.
                    var vecDir0 = polyOrigin.Points[1] - ptNew;
                    var vecDir = vecDir0.GetNormal();
                    if (!ptNew.IsEqualTo(objConn.ucsOrigin, Main.tol) || !vecDir.IsCodirectionalTo(objConn.Direction, Main.tol))
                    {
                        if (!TryModify())
                            return;
                        var bb = objConn.DbEntity.BoundingBox;
                        var vecHalfBBOxHorz = bb.BasePoint - bb.Center;
                        double dMinOffset = vecHalfBBOxHorz.Length * 2.0;
                        if (!CorrectDirection(polyOrigin, objConn.ucsOrigin, objConn.Direction, dMinOffset, true))
                            polyOrigin.Points[0] = objConn.ucsOrigin;
                        Trace = polyOrigin;
                        bIsChanged = true;
                    }
                }
                else if (entAlign is McTraceObj2)
                {
                    var objTraceAlign = entAlign as McTraceObj2;
                    
                    // Trace: with the attach distance unset (negative), the first point simply
                    // snaps to the point of the bound parameter. Otherwise
                    // CorrectTraceAttachPosition rebuilds the end from the stored distance and
                    // angle.
                    if (Math.Sign(m_rAttachDistanceStart) == -1)
                    {
                        Point3d pAlign = objTraceAlign.DbEntity.GetPointAtParam(m_paramStart);
                        Point3d pTrace = polyOrigin.Points[0];
                        if (!pTrace.IsEqualTo(pAlign, Main.tol))
                        {
                            if (!TryModify())
                                return;

                            polyOrigin.Points[0] = pAlign;
                            Trace = polyOrigin;
                            bIsChanged = true;
                        }
                    }
                    else if (CorrectTraceAttachPosition(objTraceAlign, polyOrigin, true))
                    {
                        if (!TryModify())
                            return;

                        Trace = polyOrigin;
                        bIsChanged = true;
                    }
                }
            }
            // The end side mirrors the start side. It uses the last point and, for connectors, the
            // direction from the last point back to the point before it.
            if (ent.ID == m_paramEnd.ID && polyOrigin.Points.Count > 1)
            {
                var entAlign = ent.ID.GetObject() as McEntity;
                if (entAlign is McEquipmentObj2)
                {
                    var objEquip = entAlign as McEquipmentObj2;
                    if (!polyOrigin.Points[polyOrigin.Points.Count - 1].IsEqualTo(objEquip.ucsOrigin, Main.tol))
                    {
                        if (!TryModify())
                            return;
                        var bb = objEquip.DbEntity.BoundingBox;
                        var vecHalfBBOxHorz = bb.BasePoint - bb.Center;
                        double dMinOffset = vecHalfBBOxHorz.Length * 0.5;
                        if (false == CorrectDirection(polyOrigin, objEquip.ucsOrigin, Vector3d.Identity, dMinOffset, false))
                            polyOrigin.Points[polyOrigin.Points.Count - 1] = objEquip.ucsOrigin;
                        Trace = polyOrigin;
                        bIsChanged = true;
                    }
                }
                if (entAlign is McConnectorObj2)
                {
                    var objConn = entAlign as McConnectorObj2;
                    Point3d ptNew = polyOrigin.Points[polyOrigin.Points.Count - 1];
                    var vecDir0 = polyOrigin.Points[polyOrigin.Points.Count - 2] - ptNew;
                    var vecDir = vecDir0.GetNormal();
                    if (!ptNew.IsEqualTo(objConn.ucsOrigin, Main.tol) || !vecDir.IsCodirectionalTo(objConn.Direction, Main.tol))
                    {
                        if (!TryModify())
                            return;
                        var bb = objConn.DbEntity.BoundingBox;
                        var vecHalfBBOxHorz = bb.BasePoint - bb.Center;
                        double dMinOffset = vecHalfBBOxHorz.Length * 2.0;
                        if (false == CorrectDirection(polyOrigin, objConn.ucsOrigin, objConn.Direction, dMinOffset, false))
                            polyOrigin.Points[polyOrigin.Points.Count - 1] = objConn.ucsOrigin;
                        Trace = polyOrigin;
                        bIsChanged = true;
                    }
                }
                else if (entAlign is McTraceObj2)
                {
                    var objTraceAlign = entAlign as McTraceObj2;

                    if (Math.Sign(m_rAttachDistanceEnd) == -1)
                    {
                        var pAlign = objTraceAlign.DbEntity.GetPointAtParam(m_paramEnd);
                        Point3d pTrace = polyOrigin.Points[polyOrigin.Points.Count - 1];
                        if (!pTrace.IsEqualTo(pAlign, Main.tol))
                        {
                            if (!TryModify())
                                return;

                            polyOrigin.Points[polyOrigin.Points.Count - 1] = pAlign;
                            Trace = polyOrigin;
                            bIsChanged = true;
                        }
                    }
                    else if (CorrectTraceAttachPosition(objTraceAlign, polyOrigin, false))
                    {
                        if (!TryModify())
                            return;

                        Trace = polyOrigin;
                        bIsChanged = true;
                    }
                }
            }
            if (bIsChanged)
                this.DbEntity.Update();
        }

        /// <summary>
        /// Добавление привязываемых связанных с текущим объектом объектов в коллекцию для последующического их обновления во избежание рекурсивного вызова
        /// </summary>
        public override HashSet<McDynPropObject2> GetInteractObjects()
        {
            // Adds the objects bound at either end to the base set. Unbound ends and IDs that do
            // not resolve to a McDynPropObject2 are skipped.
            HashSet<McDynPropObject2> hsRes = base.GetInteractObjects();
            if (!m_paramStart.ID.IsNull)
            {
                var objStart = m_paramStart.ID.GetObject() as McDynPropObject2;
                if (null != objStart)
                    hsRes.Add(objStart);
            }
            if (!m_paramEnd.ID.IsNull)
            {
                var objEnd = m_paramEnd.ID.GetObject() as McDynPropObject2;
                if (null != objEnd)
                    hsRes.Add(objEnd);
            }
            return hsRes;
        }

        /// <summary>
        /// Geometry conversion goes to the assistant. A null geometry or a missing assistant
        /// returns false.
        /// </summary>
        public override bool SetAsPrimitive(EntityGeometry ent, List<McObjectId> idsOnPrimitive)
        {
            if (null == ent || Assist == null)
                return false;
            return Assist.SetAsPrimitive(ent, idsOnPrimitive);
        }
        public override EntityGeometry GetAsPrimitive()
        {
            return Assist.GetAsPrimitive();
        }

        /// <summary>
        /// When offsets apply, the parameter is computed on a temporary trace that carries the
        /// offset polyline. Its ID is then replaced with this trace's ID, so the result refers to
        /// this object.
        /// </summary>
        public override McGeomParam OnGetParamAtPoint(Point3d pnt)
        {
            //Обработка смещений
            var polyOrigin = Assist.Polyline;
            if (!IsAllZeroOffsets(polyOrigin))
            {
                var res = new McTraceObj2()
                {
                    Assist = { Polyline = MakeComplexOffsetPolyline(polyOrigin) }
                }.Assist.OnGetParamAtPoint(pnt);
                if (null != res)
                    res.ID = ID;
                return res;
            }
            return Assist.OnGetParamAtPoint(pnt);
        }
        /// <summary>
        /// Point lookup uses the same kind of temporary offset trace, so parameters from
        /// OnGetParamAtPoint resolve on the offset shape.
        /// </summary>
        public override hresult OnGetPointAtParam(ref Point3d pnt, McGeomParam param, ref EntityGeometry geom)
        {
            //Обработка смещений
            var polyOrigin = Assist.Polyline;
            if (!IsAllZeroOffsets(polyOrigin))
                return new McTraceObj2()
                {
                    Assist = { Polyline = MakeComplexOffsetPolyline(polyOrigin) }
                }.Assist.OnGetPointAtParam(ref pnt, param, ref geom);
            return Assist.OnGetPointAtParam(ref pnt, param, ref geom);
        }

        /// <summary>
        /// Realigns one end of the trace through Correct2LastPoints. It rejects null, fewer than
        /// two points, no segments, or a zero direction. On a single-segment trace whose other end
        /// is bound it refuses, because moving both points of that segment would also move the
        /// other bound end.
        /// </summary>
        protected bool CorrectDirection(Polyline3d polyTrace, Point3d ptNew, Vector3d vNew, double rMinOffset, bool bCorrectStart)
        {
            if (null == polyTrace)
                return false;
            int nSegments = polyTrace.Segments.Count, nPoints = polyTrace.Points.Count;
            if (nPoints < 2 || nSegments < 1 || vNew.IsZeroLength(Main.tol))
                return false;
            if (nPoints == 2 || nSegments == 1)
            {
                if (bCorrectStart && !m_paramEnd.IsNull)
                    return false;
                if (!bCorrectStart && !m_paramStart.IsNull)
                    return false;
            }
            if (Correct2LastPoints(polyTrace, ptNew, vNew, rMinOffset, bCorrectStart))
                return true;
            return false;
        }

        /// <summary>
        /// Moves the end vertex to ptNew and the neighbouring vertex to ptNew + vNew ×
        /// max(rMinOffset, current gap), so the end segment leaves along vNew. Arc end segments are
        /// refused. Example: end (0,0), neighbour (3,0), ptNew (10,0), vNew (0,1) and rMinOffset 5
        /// give neighbour (10,5) and end (10,0).
        /// </summary>
        protected bool Correct2LastPoints(Polyline3d polyTrace, Point3d ptNew, Vector3d vNew, double rMinOffset, bool bCorrectStart)
        {
            List<Point3d> pts = null;
            polyTrace.Points.GetGripPoints(out pts);
            if (pts == null)
                return false;
            uint nIdx0 = 0;
            int  nIdx1 = 0, nIdx2 = 1;
            // For the end side, the segment checked is the last segment, and the vertices are the
            // last two grip points.
            if (!bCorrectStart)
            {
                nIdx0 = (uint)(polyTrace.Segments.Count - 1);
                nIdx1 = pts.Count - 1;
                nIdx2 = pts.Count - 2;
            }
            var segType = polyTrace.Segments.SegType(nIdx0);
            if (SegPlType.eArc == segType)//нельзя сглаживать дуги
                return false;

            Point3d pt1 = pts[nIdx1];
            Point3d pt2 = pts[nIdx2];

            double rDist12 = pt2.DistanceTo(pt1);
            var ptpt2 = ptNew + vNew * Math.Max(rMinOffset, rDist12);//расчет positionpt2

            // The neighbour is moved first, using the gap measured before either move.
            int[] pIndxs = new int[] { nIdx2 };
            polyTrace.Points.MoveGripPointsAt(pIndxs, ptpt2 - pt2);

            pIndxs[0] = nIdx1;
            polyTrace.Points.MoveGripPointsAt(pIndxs, ptNew - pt1);
            return true;
        }

        /// <summary>
        /// Places one end of this trace on another trace, at the stored attach distance along the
        /// bound segment and leaving at the stored attach angle. Returns true when the polyline was
        /// adjusted or already matched. Returns false when the geometry cannot be evaluated or the
        /// tangents are parallel.
        /// </summary>
        protected bool CorrectTraceAttachPosition(McTraceObj2 objTraceAttach, Polyline3d polyTrace, bool bStartAttach)
        {
            if (null == objTraceAttach)
                return false;
            var prmAttach = bStartAttach ? m_paramStart : m_paramEnd;
            if (null == prmAttach)
                return false;
            var rAttachDist = bStartAttach ? m_rAttachDistanceStart : m_rAttachDistanceEnd;
            var rAttachAng = bStartAttach ? m_rAttachAngleStart : m_rAttachAngleEnd;

            //определяем позицию, куда нужно выйти привязкой
            //трасса-привязка
            var ptPrm0 = new Point3d();
            var ptPrm1 = new Point3d();
            // The integer part of the bound parameter selects the segment of the other trace; the
            // fraction only decides whether the near-end override applies. The attach distance is
            // clamped to that segment's length. Example: Param 2.6 picks segment 2 with fraction
            // 0.6.
            int nIdxAttach = (int)prmAttach.Param;
            double rPrm = prmAttach.Param - nIdxAttach;
            var curve = objTraceAttach.Trace.Segments.GetSegAt((uint)nIdxAttach, true);
            if (null == curve)
                return false;

            var intvl = curve.GetInterval();
            double dParam0 = 0, dParam1 = 0;
            intvl.GetBounds(ref dParam0, ref dParam1);
            double rLength = curve.Length(dParam0, dParam1);
            var vNorm = new List<Vector3d>();
            double dAttachDistCorrect = Math.Min(rAttachDist, rLength);
            double dAttachParam = curve.ParamAtLength(0, dAttachDistCorrect);//Точка привязки T
            if (rPrm > LargeRelativeDelta)
                dAttachParam = LargeRelativeParam;
            ptPrm0 = curve.EvalPoint(dAttachParam, 1, ref vNorm);

            if (vNorm.Count < 1)
                return false;
            Vector3d vTagentTheir = vNorm[0];

            double dEpsilon = 0.0001;

            //текущая трасса
            var polyOrigin = Trace;

            // This trace's own tangent is taken 0.0001 inside its start, or at its total length
            // minus 0.0001 for the end side.
            double dTraceParam = bStartAttach ? dEpsilon : polyOrigin.Length - dEpsilon;
            ptPrm1 = polyOrigin.EvalPoint(dTraceParam, 1, ref vNorm);

            if (vNorm.Count < 1)
                return false;
            var vTagentMy = vNorm[0];

            // The cross product serves as the rotation axis. Parallel tangents give no axis, so
            // nothing is corrected.
            var vec = vTagentTheir.CrossProduct(vTagentMy);
            if (vec.IsZeroLength(Main.tol))
                return false;

            double dTangentAng = vTagentTheir.GetAngleTo(vTagentMy, vec);
            bool isEqual = ptPrm0.IsEqualTo(ptPrm1, Main.tol);
            bool isAngle = true;
            // An unset (negative) angle accepts any angle between the tangents; a set one must
            // match within 0.0001.
            if (Math.Sign(rAttachAng) > -1)
                isAngle = Util.FEQ(dTangentAng, rAttachAng, 0.0001);
            if (isEqual && isAngle)
                return true;

            //Вектор будет образован поворотом и всегда будет указывать в противоположную часть от объекта прикрепленного трассой
            var vTagentTheirRotated = vTagentTheir;
            // The target direction is the other trace's tangent rotated by the attach angle about
            // that axis, and it is reversed for the end side.
            if (Math.Sign(rAttachAng) > -1)
                vTagentTheirRotated = vTagentTheir.RotateBy(rAttachAng, vec);
            
            if (!bStartAttach)
                vTagentTheirRotated = -vTagentTheirRotated;
            double dMinOffset = 0.0;//расстояние между вершинами у нас 0
            int nSegIdx = bStartAttach ? 0 : polyTrace.Segments.Count - 1;
            var curveSegIdx = polyTrace.Segments.GetSegAt((uint)nSegIdx, true);
            if (null != curveSegIdx)
            {
                var intvlSegIdx = curveSegIdx.GetInterval();
                double dPrm0 = 0, dPrm1 = 0;
                intvlSegIdx.GetBounds(ref dPrm0, ref dPrm1);
                // The current length of the end segment is passed as the minimum offset, so the
                // neighbouring vertex keeps its distance from the end.
                dMinOffset = curveSegIdx.Length(dPrm0, dPrm1);//в смысле расчета полилинии применяется расстояние между двумя вершинами
            }

            return Correct2LastPoints(polyTrace, ptPrm0, vTagentTheirRotated.GetNormal(), dMinOffset, bStartAttach);
        }

        #region ICategorizeProperties Members

        /// <summary>
        /// Returns a fresh set holding the base class's names, or an empty set when the base
        /// returns null.
        /// </summary>
        public override HashSet<string> GetUntemplatedProperties()
        {
            var hsRes = new HashSet<string>();
            var hsBase = base.GetUntemplatedProperties();
            if (hsBase != null)
                foreach (var s in hsBase)
                    hsRes.Add(s);
            return hsRes;
        }
        #endregion

        /// <summary>
        /// The extend item is offered only while the end of the trace is unbound; otherwise the
        /// menu is empty.
        /// </summary>
        public override List<Pelvira.DatabaseServices.ContextMenuItem> GetContextMenu()
        {
            List<ContextMenuItem> listCntMenu = new List<ContextMenuItem>();

            if (m_paramEnd.ID.IsNull)
            {
                listCntMenu.Add(new ContextMenuItem(Resources.IDS_EXTEND_TRACE, 
                    "ExtendTrace", 0, true, false));
            }
            return listCntMenu;
        }
    }
}
