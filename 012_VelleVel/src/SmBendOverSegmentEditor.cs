/*
 * Builds the dialog for a bend-over-segment sheet-metal feature. The constructor creates a
 * fold-line selector seeded with the feature's profile and fold face IDs, and its callback stores
 * only the picked profile ID back into the feature. CreateUIElements returns, in display order:
 * angle type and value, coefficient, radius type and value, fixed side, release and displacement
 * choices, an optional group of segment-length and slot rows, and last the selector. Visibility
 * lambdas read the feature on each check, so changing the bend side or the segment-length flag
 * shows or hides dependent rows without rebuilding the list.
 */
using VelleVel.Selectors;
using VelleVel.Services.Validation;
using VelleVel.UserInterface;
using Pelvira;
using Pelvira.Mc3D;
using Pelvira.UserInterface;
using System.Collections.Generic;
using static Pelvira.Util;
using Strings = VelleVel.Resources.Strings;

namespace VelleVel
{
    internal class SmBendOverSegmentEditor : IEditor
    {
        /// <summary>
        /// Static, so it is shared by every instance. While it is true, CreateUIElements adds the
        /// segment-length flag and its three slot rows.
        /// </summary>
        static bool s_AllowCreationUsingLineSegLength = true;
        private readonly SmBendOverSegment m_feature;
        private readonly CLIDispatcher m_cLIDispatcher;
        private ISelector m_foldLineSelector;

        public SmBendOverSegmentEditor(SmBendOverSegment feature, CLIDispatcher cLIDispatcher, ProfileCache profileCache, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;

            // Only ProfileID is written back here. The fold face IDs given to the selector are not
            // updated by this callback.
            m_foldLineSelector = selectorFactory.CreateForFoldLine(m_feature.ProfileID, m_feature.FoldFacesIDs, m_feature, profileCache, colorGraphics, e =>
            {
                m_feature.ProfileID = e.ProfileID;
            });
        }

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            List<IUiElementInfo> uiInfo = new List<IUiElementInfo>();

            // Bound to the Angle object rather than the feature, because AngleType is read from
            // Angle.
            uiInfo.Add(
                EnumElement.Create<SheetSolidAngleType>(
                    m_feature.Angle,
                    () => m_feature.Angle.AngleType)
                .SetLocalName(Strings.param_angleType)
                .SetIdCommand(SmCommandId.param_angleType)
                .Build());

            // Binds Angle.Degree together with the feature's angle variable ID. The lambda passed
            // to GetNameOf names the bound property.
            VariableElement varAngleDegree = new VariableElement(
                m_feature,
                m_feature.Angle,
                () => m_feature.m_idVarAngle,
                GetNameOf((() => m_feature.Angle.Degree)),
                1004,
                Strings.param_Angle);
            // The angle is capped at 360, and no lower bound is set here.
            varAngleDegree.MaxValue = 360f;
            varAngleDegree.Tolerance = 5.729577951308232e-05;
            uiInfo.Add(varAngleDegree);

            // The coefficient is capped at 1 and compared with a tolerance of 0.0001. No minimum
            // is set in this chain.
            uiInfo.Add(
                NumberElement.Create<double>(
                    m_feature,
                    () => m_feature.Coefficient)
                .SetLocalName(Strings.param_Coefficient)
                .SetTolerance(0.0001)
                .SetMaxValue(1)
                .SetIdCommand(SmCommandId.param_Coefficient)
                .Build());

            uiInfo.Add(
                EnumElement.Create<SheetSolidRadiusType>(
                    m_feature.Radius,
                    () => m_feature.Radius.RadiusType)
                .SetLocalName(Strings.param_radiusType)
                .SetIdCommand(SmCommandId.param_radiusType)
                .Build());

            VariableElement varRadius = new VariableElement(
                m_feature,
                m_feature.Radius,
                () => m_feature.m_idVarRadius,
                GetNameOf((() => m_feature.Radius.Length)),
                1068,
                Strings.param_Radius);
            // The radius may not go below 0.0002, and no upper bound is set here.
            varRadius.MinValue = 0.0002;
            uiInfo.Add(varRadius);

            // BendSideType also drives visibility further down: when it is Center, the
            // displacement row and all three slot rows are hidden.
            uiInfo.Add(
                EnumElement.Create<SheetSolidBendSideType>(
                    m_feature,
                    () => m_feature.BendSideType)
                .SetLocalName(Strings.param_fixedSide)
                .SetIdCommand(SmCommandId.param_bendOverSegment_BendSideType)
                .SetPrefix("enum_bendOverSegment_")
                .Build());

            // UseData limits the offered releases to No, Square and Spherical.
            uiInfo.Add(
                EnumElement.Create<SheetSolidReleaseType>(
                    m_feature,
                    () => m_feature.ReleaseType)
                .SetLocalName(Strings.param_ReleaseType)
                .SetIdCommand(SmCommandId.param_ReleaseType)
                .UseData(
                    SheetSolidReleaseType.No,
                    SheetSolidReleaseType.Square,
                    SheetSolidReleaseType.Spherical)
                .Build());

            // Hidden whenever the bend side is Center. For example, choosing Center in the
            // fixed-side row hides this row on the next visibility check.
            uiInfo.Add(
                EnumElement.Create<SheetSolidDisplacementType>(
                    m_feature,
                    () => m_feature.DisplacementType)
                .SetLocalName(Strings.param_displacementType)
                .SetIdCommand(SmCommandId.param_displacementType)
                .SetVisibility(() => m_feature.BendSideType != SheetSolidBendSideType.Center)
                .Build());

            if (s_AllowCreationUsingLineSegLength)
            {
                // Uses the literal command ID 1038 rather than an SmCommandId constant.
                uiInfo.Add(
                    BoolElement.Create<bool>(
                        m_feature,
                        () => m_feature.IsBySegmentLength)
                    .SetLocalName(Strings.param_shortSeg)
                    .SetIdCommand(1038)
                    .Build());

                // This row and the two slot rows below share one rule: they are visible only when
                // IsBySegmentLength is set and the bend side is not Center. All three go in the
                // freeing category.
                uiInfo.Add(
                    BoolElement.Create<bool>(
                        m_feature,
                        () => m_feature.IsGapRound)
                    .SetLocalName(Strings.param_roundedFoldRelease)
                    .SetIdCommand(SmCommandId.param_roundedFoldRelease)
                    .SetCategory(Strings.category_freeing)
                    .SetVisibility(() => m_feature.IsBySegmentLength &&
                                            m_feature.BendSideType != SheetSolidBendSideType.Center)
                    .Build());

                // Slot depth and width use Service.dTol3d as their tolerance instead of the fixed
                // 0.0001 used for the coefficient.
                uiInfo.Add(
                    NumberElement.Create<double>(
                        m_feature,
                        () => m_feature.GapDepth)
                    .SetLocalName(Strings.param_depthSlot)
                    .SetTolerance(Service.dTol3d)
                    .SetIdCommand(SmCommandId.param_depthSlot)
                    .SetCategory(Strings.category_freeing)
                    .SetVisibility(() => m_feature.IsBySegmentLength &&
                                            m_feature.BendSideType != SheetSolidBendSideType.Center)
                    .Build());

                uiInfo.Add(
                    NumberElement.Create<double>(
                        m_feature,
                        () => m_feature.GapWidth)
                    .SetLocalName(Strings.param_widthSlot)
                    .SetTolerance(Service.dTol3d)
                    .SetIdCommand(SmCommandId.param_widthSlot)
                    .SetCategory(Strings.category_freeing)
                    .SetVisibility(() => m_feature.IsBySegmentLength &&
                                            m_feature.BendSideType != SheetSolidBendSideType.Center)
                    .Build());
            }

            // Added after all parameter rows, so the selector is the last element in the list.
            uiInfo.Add(
                SelectorElement.Create(m_foldLineSelector, m_cLIDispatcher)
                .SetLocalName(Strings.selector_facesAndFoldline)
                .SetIdCommand(SmCommandId.selector_foldLine)
                .Build());

            return uiInfo;
        }

        /// <summary>
        /// The fixed size is 350 by 515, and the minimum size follows eDefValueOrXAML.
        /// </summary>
        public UserInterface.SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            return new UserInterface.SolidFeatureWindowViewModel(
                elementsBuilder,
                350.0,
                515.0,
                Resources.DialogStrings.title_overSegment,
                "SmBendOverSegmentDialog",
                "SM_BEND_OVER_SEGMENT_HELP",
                string.Empty,
                false,
                UserInterface.SolidFeatureWindowViewModel.eWindowMinSize.eDefValueOrXAML
                );
        }
    }
}
