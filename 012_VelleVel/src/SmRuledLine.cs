/*
 * Builds a sheet-metal ruled shell between two profiles: the base profile and a second profile
 * held in its own container. Rebuild does nothing until both profile IDs are set. BuildSolid then
 * calls CreateRuledValues, which reads the first contour of each profile and sets the closure,
 * circle, arc and segmentation flags, the gap shift and the breaks. It also runs a trial ruled
 * build that fills the bend names with radius, cone angle and coefficient, and then hands
 * everything to ActionSheet.CreateRuledSolid. The gap interval can be bound to a document variable
 * whose ID is saved, listed as a dependency and reactor source, and synced both ways.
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
        "A88CD61F-771C-488E-8DCD-ADE170432E3B",
        nameof(SmRuledLine),
        "VelleVel.Resources.Strings.resources/SmRuledLine")]
    public class SmRuledLine : SmRuledBase, IBends, ISmRuledLine
    {
        /// <summary>
        /// Holds the second profile. It is created and registered in OnCreate, so it exists before
        /// SecondProfileID, read, write or any build touches it.
        /// </summary>
        private ProfileContainer m_secondProfileContainer;
        /// <summary>
        /// ID of the document variable bound to Gap.Interval, or Null when unbound; it is saved in
        /// the minor-version-1 part of the stream.
        /// </summary>
        public McObjectId m_idVarGap;
        public SmRuledLine() : this(CreateObjectFlags.Default) { }
        /// <summary>
        /// Each constructor path ends in OnCreate, so the second profile container is always
        /// created at construction.
        /// </summary>
        public SmRuledLine(CreateObjectFlags flags) : base(3)
        {
            OnCreate(flags);
        }
        public static Guid TypeID { get => McCustom3dFeature.GetTypeID(typeof(SmRuledLine)); }
        public override string _SystemName => nameof(SmRuledLine);
        public override string GetClassName() => Resources.Strings.SmRuledLine;
        public McObjectId SecondProfileID
        {
            get => m_secondProfileContainer.ID;
            set
            {
                // The incoming profile's sketch planar entity is reset to this feature's ID first;
                // if the ID does not resolve to a SketchProfile, the null-conditional skips this
                // step.
                value.GetObjectOfType<SketchProfile>()?.ResetSketchPlanarEntityID(ID);
                // The new ID is stored only when the container returns S_OK for it, and the
                // assignment is wrapped in ChangeGeometry.
                if (m_secondProfileContainer.SetProfileID(value, this) == hresult.S_OK)
                    this.ChangeGeometry(() => m_secondProfileContainer.ID = value);
            }
        }
        public override hresult write(McStream stream)
        {
            // Layout is a 2.1 version header, base data, second profile container, then the
            // thickness, radius and gap variable IDs, and a block end; read expects exactly this
            // order.
            if (!stream.PutVersion(2, 1)) return hresult.E_FAIL;
            if (base.write(stream).IsFailure()) return hresult.E_FAIL;
            if (m_secondProfileContainer.write(stream).IsFailure()) return hresult.E_FAIL;
            stream.PutId(m_idVarThickness);
            stream.PutId(m_idVarRadius);
            stream.PutId(m_idVarGap);
            if (!stream.WriteVersionBlockEnd()) return hresult.E_FAIL;
            return hresult.S_OK;
        }
        public override hresult read(McStream stream)
        {
            // Only major version 2 is accepted; the minor version dov decides whether the variable
            // IDs follow.
            if (!stream.GetVersion(out short pVer, out short dov)) return hresult.E_FAIL;
            if (pVer != 2) return hresult.E_FAIL;
            if (base.read(stream).IsFailure()) return hresult.E_FAIL;
            // Kept so that a second profile swapped in by this read can be detected after the
            // block ends.
            var oldSecondProfId = m_secondProfileContainer.ID;
            if (m_secondProfileContainer.read(stream).IsFailure()) return hresult.E_FAIL;

            // The IDs are cleared first, so data with minor version 0 loads with no variable links
            // rather than old ones.
            m_idVarThickness = McObjectId.Null;
            m_idVarRadius = McObjectId.Null;
            m_idVarGap = McObjectId.Null;
            if (dov >= 1)
            {
                if (!stream.GetId(ref m_idVarThickness)) return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarRadius)) return hresult.E_FAIL;
                if (!stream.GetId(ref m_idVarGap)) return hresult.E_FAIL;
            }
            if (!stream.ReadVersionBlockEnd()) return hresult.E_FAIL;
            // Outside any command, a read that changes the second profile ID marks the geometry as
            // changed.
            if (McObjectManager.CurrentCommandMode == McObjectManager.CommandMode.None && oldSecondProfId != m_secondProfileContainer.ID)
                GeomChanged = true;
            return EndRead();
        }
        internal override void Rebuild()
        {
            // Both profiles are required; with either one Null, the base rebuild is not run at
            // all.
            if (ProfileID.IsNull || SecondProfileID.IsNull) return;
            base.Rebuild();
        }
        protected override MbResultType BuildSolid(MbSolid currentSolid, ref MbSolid createdSolid, out bool NeedToUniteCreateSolid, out SmC3dBendsData BendsData)
        {
            QueryFevGeometryDependsOn();
            NeedToUniteCreateSolid = false;
            // The m_resultBends array is filled during CreateRuledValues by
            // FillValuesForTwoContours, then passed again to the final CreateRuledSolid call, so
            // the final build sees the radius, cone angle and coefficient set there.
            SmRuledBendsData smRuledBendsData = new SmRuledBendsData();
            BendsData = smRuledBendsData;
            smRuledBendsData.m_resultBends = new MbSMBendNames_RPArray();
            MbRuledSolidValues mbRuledSolidValues = CreateRuledValues(smRuledBendsData);
            // The normal contour returned by the builder is not used here.
            MbContour pNormContour = null;
            return ActionSheet.CreateRuledSolid(mbRuledSolidValues, new MbSNameMaker(), smRuledBendsData.m_resultBends, ref pNormContour, ref createdSolid);
        }
        /// <summary>
        /// Reference keys come from both profile containers, the gap shift value and whether arc
        /// segmentation is possible.
        /// </summary>
        internal override IRunnableAlgorithm GetRefKeyAlgorithm(MbSolid parentSolid, MbSolid createdSolid, SmC3dBendsData BendsData)
            => new RuledRKAlgorithm(createdSolid, ProfileContainer, m_secondProfileContainer, Gap.ShiftValue, CanSegmented);
        /// <summary>
        /// Runs a trial ruled build on the parameters, then fills BendsData.m_resultBends with bend
        /// names from both contours and their breaks. Either failure is logged and returns early,
        /// so the bends then get no radius, cone angle or coefficient.
        /// </summary>
        private void FillValuesForTwoContours(MbRuledSolidValues parameters, SmRuledBendsData BendsData)
        {
            MbContour pNormContour = null;
            MbSolid createdSolid = null;
            var mr = ActionSheet.CreateRuledSolid(parameters, new MbSNameMaker(), BendsData.m_resultBends, ref pNormContour, ref createdSolid);

            if (mr != MbResultType.rt_Success)
            {
                Logger.LogWarning("Не удалось построить предварительную обечайку: {0}", mr);
                return;
            }
            if (!ActionSheet.FillBendNamesArray(parameters.contour1, parameters.placement1, parameters.breaks1, parameters.contour2, parameters.placement2, parameters.breaks2, new MbSNameMaker(), BendsData.m_resultBends))
            {
                Logger.LogWarning("Не удалось заполнить сгибы.");
                return;
            }

            foreach (var item in BendsData.m_resultBends)
            {
                // Entries whose segName2 equals uint.MaxValue keep their radius and cone angle;
                // every entry gets the coefficient k.
                if (item.segName2 != uint.MaxValue)
                {
                    item.radius = Radius;
                    item.coneAngle = ConeAngle;
                }
                item.k = Coefficient;
            }
        }
        /// <summary>
        /// Only the first contour of each profile is used, and First() throws if a profile yields
        /// no contours.
        /// </summary>
        private MbRuledSolidValues CreateRuledValues(SmRuledBendsData BendsData)
        {
            var profile = ProfileContainer.GetProfile();
            var contourFirst = profile.GetMbContours().First();
            var firstPlacement = profile.GetPlacementC3d();
            List<MbCurve> firstSegments = new List<MbCurve>();
            contourFirst.GetSegments(firstSegments);
            // The gap contour length comes from the first contour only, and is set before
            // CalculateGapShift uses Gap.
            Gap.ContourLength = contourFirst.GetMetricLength();

            var profileSecond = m_secondProfileContainer.GetProfile();
            var contourSecond = profileSecond.GetMbContours().First();
            var secondPlacement = profileSecond.GetPlacementC3d();
            List<MbCurve> secondSegments = new List<MbCurve>();
            contourSecond.GetSegments(secondSegments);

            // Segmentation is possible when either contour has at least one arc segment.
            CanSegmented = firstSegments.Any(x => x.IsA() == MbePlaneType.Arc) ||
                           secondSegments.Any(x => x.IsA() == MbePlaneType.Arc);
            IsContourClosed = contourFirst.IsClosed() && contourSecond.IsClosed();
            var contour1Radius = contourFirst.GetRadius();
            var contour2Radius = contourSecond.GetRadius();
            // A non-default GetRadius on both contours gives a circle when both are closed, or an
            // arc when they are not both closed. CalculateGapShift reads these flags, so they must
            // be set first.
            IsContourCircle = IsContourClosed && contour1Radius != default && contour2Radius != default;
            IsContourArc = !IsContourClosed && contour1Radius != default && contour2Radius != default;

            CalculateGapShift(contourFirst, out double shiftGap, out MbRuledSolidValues.MbeGapShiftType gapShiftType);

            Double_SArray breaks1 = new Double_SArray(), breaks2 = new Double_SArray();
            // Breaks stay empty unless segmentation is both allowed and possible. A failed split
            // is only logged, and the build goes on.
            if (IsAllowSegmentation && CanSegmented)
            {
                var mr = ActionSheet.SplitContoursIntoSegments(contourFirst, breaks1, contourSecond, breaks2, new MbSNameMaker(), new SizeT_SArray(), new SizeT_SArray(), SegmentCount, Gap.Interval);
                if (mr != MbResultType.rt_Success)
                    Logger.LogWarning("Не удалось аппроксимировать контур.");
            }
            // Both senses are flipped together (0 becomes 1, anything else becomes 0), so the two
            // contours keep their relative orientation.
            if (ChangeDirection)
            {
                contourFirst.sense = contourFirst.sense == 0 ? 1 : 0;
                contourSecond.sense = contourSecond.sense == 0 ? 1 : 0;
            }
            // ConeAngle goes through Util.A2R, Height is negated when IsOppositeDirection is set,
            // and the trailing 0 and null pass no base distance or surface.
            var parameters = new MbRuledSolidValues(firstPlacement, contourFirst, breaks1, secondPlacement, contourSecond, breaks2, Thickness, Radius, Util.A2R(ConeAngle),
                IsOppositeDirection ? -Height : Height, Gap.Interval, shiftGap, gapShiftType, IsGuideByNorm, IsGenerByNorm, IsCylindricBends, IsJoinByVertm, 0, null);
            // The trial build runs after the direction flip, so it uses the same contours as the
            // final build.
            FillValuesForTwoContours(parameters, BendsData);
            return parameters;
        }
        /// <summary>
        /// Open contours keep the default shift of -1 with ByHeight. A circle gets
        /// Gap.ShiftValueToRatio with ByGapByRatio. Other closed contours get a ratio from
        /// GetShiftValueToSegmentRatio with gsRatio. Circle is tested first because IsContourCircle
        /// also requires IsContourClosed.
        /// </summary>
        private void CalculateGapShift(MbContour contour, out double shiftGap, out MbRuledSolidValues.MbeGapShiftType gapShiftType)
        {
            shiftGap = -1;
            gapShiftType = MbRuledSolidValues.MbeGapShiftType.ByHeight;
            if (IsContourCircle)
            {
                shiftGap = Gap.ShiftValueToRatio;
                gapShiftType = MbRuledSolidValues.MbeGapShiftType.ByGapByRatio;
            }
            else if (IsContourClosed)
            {
                shiftGap = Gap.GetShiftValueToSegmentRatio(contour);
                gapShiftType = MbRuledSolidValues.MbeGapShiftType.gsRatio;
            }
        }
        /// <summary>
        /// Cloned objects skip the layer assignment; others take the layer from string parameter
        /// 22619.
        /// </summary>
        private void OnCreate(CreateObjectFlags createObjectFlags)
        {
            Name = Strings.SmRuledLine;
            m_secondProfileContainer = new ProfileContainer();
            AddToGeometryContainerCollection(m_secondProfileContainer);
            if (createObjectFlags != CreateObjectFlags.Cloned)
                DbEntity.Layer = McParamManager.GetStringParam(22619);
        }
        /// <summary>
        /// Adds the second profile ID and, when NeedAddVarsToDependsOnList allows it, the gap
        /// variable ID to the base list; Null IDs are skipped.
        /// </summary>
        public override List<McObjectId> GetDependsOn(bool AutoReplaceSubentIdByParentId, bool RigidGeomDependsOnly)
        {
            List<McObjectId> ObjsList = base.GetDependsOn(AutoReplaceSubentIdByParentId, RigidGeomDependsOnly);
            if (!m_secondProfileContainer.ID.IsNull)
                ObjsList.Add(m_secondProfileContainer.ID);
            if (NeedAddVarsToDependsOnList(RigidGeomDependsOnly))
            {
                if (!m_idVarGap.IsNull)
                    ObjsList.Add(m_idVarGap);
            }
            return ObjsList;
        }
        /// <summary>
        /// The gap variable is listed as a reactor source so that OnReactor receives its events;
        /// this always returns false, whatever the base returns.
        /// </summary>
        public override bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            base.OnGetReactorsToThis(idsFrom);
            if (!m_idVarGap.IsNull)
                idsFrom.Add(m_idVarGap);
            return false;
        }
        public override void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
            base.OnReactor(ObjFrom, EventType);

            // Without a document variables manager there is nothing to sync.
            var vman = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (vman == null)
                return;

            // Gap.Interval is written back only when ProcessReactorForVariable returns true for
            // this event and m_idVarGap, with limits 0.0001 and MaxLength.
            double gap_ = Gap.Interval;
            if (ProcessReactorForVariable(vman, EventType, ObjFrom.ID, m_idVarGap, ref gap_, 0.0001, MaxLength))
                Gap.Interval = gap_;
        }

        /// <summary>
        /// Pushes Gap.Interval to its variable with the same limits as OnReactor; m_idVarGap is
        /// passed by ref, so the manager can set or replace it.
        /// </summary>
        protected override void UpdateVariables()
        {
            base.UpdateVariables();

            var vman = ID.IdHostDoc.GetObjectOfType<McDocument>()?.GetDocumentVariablesManager();
            if (vman != null)
                vman.OnUpdateVariable(ID, ref m_idVarGap, Gap.Interval, 0.0001, MaxLength, VariableValueType.AngleOrDistance, Strings.param_GapValue);
        }
        public McObjectId GapVarID => m_idVarGap;
    }
}
