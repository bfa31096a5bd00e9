/*
 * Builds a sheet-metal ruled shell from a single profile, optionally starting from a selected
 * face's surface when ExtrusionType is Surface. CreateRuledValues gathers the contour, placement,
 * breaks, mapped gap shift type and base surface. BuildSolid passes them to
 * ActionSheet.CreateRuledSolid without bend data, then uses the normal contour it returns to set
 * the gap contour length and the closure, circle and arc flags. Height and cone angle can be bound
 * to document variables, whose IDs are saved, reported as dependencies and reactor sources, and
 * synced in both directions.
 */
using VelleVel.Extensions;
using VelleVel.RefKeyAlgorithm;
using VelleVel.Resources;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.DocumentVariables;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    [CustomEntity(
        "BB9FB028-C476-4635-A066-0E2EBCAFF54C",
        nameof(SmRuledSolid),
        "VelleVel.Resources.Strings.resources/SmRuledSolid")]
    public class SmRuledSolid : SmRuledBase, IBends, ISmRuledSolid
    {
        /// <summary>
        /// Variable IDs for Height and ConeAngle; Null means unbound.
        /// </summary>
        public McObjectId m_idVarHeight, m_idVarAngle;
        public SmRuledSolid() : this(CreateObjectFlags.Default) { }
        public SmRuledSolid(CreateObjectFlags flags) : base(3)
        {
            OnCreate(flags);
        }
        public static Guid TypeID { get => McCustom3dFeature.GetTypeID(typeof(SmRuledSolid)); }
        public override string _SystemName => nameof(SmRuledSolid);
        public SheetSolidRuledExtrusionType ExtrusionType
        {
            get => m_extrusionType;
            set
            {
                // The notification is raised only when ChangeValue returns true.
                if (this.ChangeValue(ref m_extrusionType, value))
                    NotifyPropertyChanged(() => ExtrusionType);
            }
        }
        /// <summary>
        /// New objects start in Bend mode, in which no base surface is passed to the builder.
        /// </summary>
        private SheetSolidRuledExtrusionType m_extrusionType = SheetSolidRuledExtrusionType.Bend;
        public override string GetClassName() => Resources.Strings.SmRuledSolid;
        public override hresult write(McStream stream)
        {
            // Layout is a 2.1 version header, base data, the extrusion type, then the thickness,
            // radius, height and angle variable IDs, and a block end; read follows the same order.
            if (!stream.PutVersion(2, 1)) return hresult.E_FAIL;
            if (base.write(stream).IsFailure()) return hresult.E_FAIL;
            if (!stream.PutEnumerable(m_extrusionType)) return hresult.E_FAIL;
            stream.PutId(m_idVarThickness);
            stream.PutId(m_idVarRadius);
            stream.PutId(m_idVarHeight);
            stream.PutId(m_idVarAngle);
            if (!stream.WriteVersionBlockEnd()) return hresult.E_FAIL;
            return hresult.S_OK;
        }
        public override hresult read(McStream stream)
        {
            if (!stream.GetVersion(out short pVer, out short dov)) return hresult.E_FAIL;
            if (pVer != 2) return hresult.E_FAIL;
            if (base.read(stream).IsFailure()) return hresult.E_FAIL;
            // The type is read into a local so the current m_extrusionType can be compared before
            // it is overwritten.
            SheetSolidRuledExtrusionType enervalue = default;
            if (!stream.GetEnumerable(out enervalue)) return hresult.E_FAIL;

            // The IDs are cleared first, so data with minor version 0 loads with no variable
            // links.
            m_idVarThickness = McObjectId.Null;
            m_idVarRadius = McObjectId.Null;
            m_idVarHeight = McObjectId.Null;
            m_idVarAngle = McObjectId.Null;
            if (dov >= 1)
            {
                if (!stream.GetId(ref m_idVarThickness)) return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarRadius)) return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarHeight)) return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarAngle)) return hresult.E_FAIL;
            }
            if (!stream.ReadVersionBlockEnd()) return hresult.E_FAIL;
            // Outside any command, a changed extrusion type marks the geometry as changed.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.None && m_extrusionType != enervalue)
                GeomChanged = true;
            m_extrusionType = enervalue;
            return EndRead();
        }
        internal override void Rebuild()
        {
            // Only the one profile is required here.
            if (ProfileID.IsNull) return;
            base.Rebuild();
        }
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            QueryFevGeometryDependsOn();
            // No bend data is produced; the bend names array passed to the builder is discarded.
            BendsData = null;
            NeedToUniteCreateSolid = false;
            MbRuledSolidValues mbRuledSolidValues = CreateRuledValues();
            MbContour pNormContour = null;
            var mr = ActionSheet.CreateRuledSolid(mbRuledSolidValues, new MbSNameMaker(), new MbSMBendNames_RPArray(), ref pNormContour, ref createdSolid);

            // The flags come from the normal contour the builder returns. If none is returned,
            // ContourLength and the flags keep their earlier values.
            if (pNormContour != null)
            {
                Gap.ContourLength = pNormContour.GetMetricLength();
                var radius = pNormContour.GetRadius();
                IsContourClosed = pNormContour.IsClosed();
                IsContourCircle = IsContourClosed && radius != default;
                IsContourArc = !IsContourClosed && radius != default;
            }
            return mr;
        }
        /// <summary>
        /// Reference keys use only the single profile container.
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
            => new RuledRKAlgorithm(createdSolid, ProfileContainer, Gap.ShiftValue, CanSegmented);
        private MbRuledSolidValues CreateRuledValues()
        {
            var contourPlace = ProfileContainer.GetProfile();
            var contour = contourPlace.GetMbContours().First();
            var placement = contourPlace.GetPlacementC3d();
            List<MbCurve> segments = new List<MbCurve>();
            contour.GetSegments(segments);
            // Segmentation is possible when the contour has at least one arc segment.
            CanSegmented = segments.Any(x => x.IsA() == MbePlaneType.Arc);

            // The face is looked up in every mode, but its surface is used only in Surface mode. A
            // missing face leaves baseSurface null while distanceBase is still set.
            var face = FacePart.ID.ConvertToC3D<MbFace>();
            MbSurface baseSurface = null;
            double distanceBase = 0;
            if (ExtrusionType == SheetSolidRuledExtrusionType.Surface)
            {
                if (face != null) baseSurface = face.surface;
                distanceBase = DistanceSurface;
            }

            Double_SArray breaks = new Double_SArray(), breaks2 = new Double_SArray();
            if (IsAllowSegmentation && CanSegmented)
            {
                // The same contour is passed as both sides, so both break arrays are computed for
                // one contour. A failed split is logged as an error and the build continues.
                var mr = ActionSheet.SplitContoursIntoSegments(contour, breaks, contour, breaks2, new MbSNameMaker(), new SizeT_SArray(), new SizeT_SArray(), SegmentCount, Gap.Interval);
                if (mr != MbResultType.rt_Success)
                    Logger.LogError("Не удалось аппроксимировать контур.");
            }
            // ByWidth maps to ByHeight, and any unlisted value keeps ByGapByRatio, the same as
            // ByGap.
            MbRuledSolidValues.MbeGapShiftType gapShiftType = MbRuledSolidValues.MbeGapShiftType.ByGapByRatio;
            switch (Gap.ShiftType)
            {
                case SheetSolidGapShiftType.gsAngle:
                    gapShiftType = MbRuledSolidValues.MbeGapShiftType.gsAngle;
                    break;
                case SheetSolidGapShiftType.gsRatio:
                    gapShiftType = MbRuledSolidValues.MbeGapShiftType.gsRatio;
                    break;
                case SheetSolidGapShiftType.ByWidth:
                    gapShiftType = MbRuledSolidValues.MbeGapShiftType.ByHeight;
                    break;
                case SheetSolidGapShiftType.ByGap:
                    gapShiftType = MbRuledSolidValues.MbeGapShiftType.ByGapByRatio;
                    break;
                default:
                    break;
            }
            if (ChangeDirection)
                contour.sense = contour.sense == 0 ? 1 : 0;
            // The second placement and contour are null. The cone angle is negated after
            // conversion, the opposite sign to the two-profile feature. The base distance and
            // surface are non-default only in Surface mode.
            return new MbRuledSolidValues(placement, contour, breaks, null, null, breaks2, Thickness, Radius, -Util.A2R(ConeAngle), IsOppositeDirection ? -Height : Height,
                Gap.Interval, Gap.ShiftValue, gapShiftType, IsGuideByNorm, IsGenerByNorm, IsCylindricBends, IsJoinByVertm, distanceBase, baseSurface);
        }
        /// <summary>
        /// There is no second profile container here; cloned objects skip the layer taken from
        /// string parameter 22619.
        /// </summary>
        private void OnCreate(CreateObjectFlags createObjectFlags)
        {
            Name = Strings.SmRuledSolid;
            if (createObjectFlags != CreateObjectFlags.Cloned)
                DbEntity.Layer = McParamManager.GetStringParam(22619);
        }
        /// <summary>
        /// Adds the height and angle variable IDs when NeedAddVarsToDependsOnList allows it,
        /// skipping Null ones.
        /// </summary>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            List<McObjectId> ObjsList = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);

            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarHeight.IsNull)
                    ObjsList.Add(m_idVarHeight);
                if (!m_idVarAngle.IsNull)
                    ObjsList.Add(m_idVarAngle);
            }
            return ObjsList;
        }
        /// <summary>
        /// Both variables are listed as reactor sources; this always returns false.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            base.OnGetReactorsToThis(idsFrom);
            if (!m_idVarHeight.IsNull)
                idsFrom.Add(m_idVarHeight);
            if (!m_idVarAngle.IsNull)
                idsFrom.Add(m_idVarAngle);
            return false;
        }
        /// <summary>
        /// Each variable is checked separately: height within 0 to MaxLength, cone angle within -90
        /// to 90. A property is written back only when its call returns true.
        /// </summary>
        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);

            var vman = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (vman == null)
                return;

            double heig_ = Height;
            if (ProcessReactorForVariable(vman, EventType, ObjFrom.ID, m_idVarHeight, ref heig_, 0, MaxLength))
                Height = heig_;

            double angl_ = ConeAngle;
            if (ProcessReactorForVariable(vman, EventType, ObjFrom.ID, m_idVarAngle, ref angl_, -90, 90))
                ConeAngle = angl_;
        }

        /// <summary>
        /// Uses the same limits as OnReactor; the cone angle is registered as Angular and the
        /// height as AngleOrDistance.
        /// </summary>
        protected override void UpdateVariables()
        {
            base.UpdateVariables();

            var vman = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (vman != null)
            {
                vman.OnUpdateVariable(ID, ref m_idVarHeight, Height, 0, MaxLength, VariableValueType.AngleOrDistance, Strings.param_Height);
                vman.OnUpdateVariable(ID, ref m_idVarAngle, ConeAngle, -90, 90, VariableValueType.Angular, Strings.param_ConeAngle);
            }
        }
        public McObjectId AngleVarID => m_idVarAngle;
        public McObjectId HeightVarID => m_idVarHeight;

        /// <summary>
        /// This class has no gap variable, so these accessors go straight to Gap.Interval and a set
        /// value is not mirrored to any variable.
        /// </summary>
        public double GetGapValue() => Gap.Interval;

        public void SetGapValue(double value)
        {
            Gap.Interval = value;
        }
    }
}
