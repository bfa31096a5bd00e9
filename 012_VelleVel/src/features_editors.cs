/*
 * Builds the parameter panels for three feature editors: edge bend, hole and jalousie. Each editor
 * keeps the feature it edits and a CLIDispatcher, and its constructor makes a selector whose
 * callback writes the picked geometry back into the feature. CreateUIElements returns a new list
 * of element descriptors, each bound through lambdas to a feature property or to a sub-object such
 * as a side, radius, angle or release. Visibility and minimum-value delegates capture the feature,
 * so they are checked against its state whenever the UI calls them, not when the list is built.
 * GetViewModel wraps an elements builder with fixed settings for each dialog.
 */
namespace VelleVel
{
    using VelleVel.Resources;
    using VelleVel.Selectors;
    using VelleVel.UserInterface;
    using Pelvira;
    using Pelvira.Mc3D;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Editor for an SmEdge feature, with parameters grouped by category; several location elements
    /// only make sense when exactly one edge is selected.
    /// </summary>
    internal class SmEdgeEditor : IEditor
    {
        /// <summary>
        /// The feature being edited; every element and the selector callback read and write through
        /// this one instance.
        /// </summary>
        readonly SmEdge m_feature;
        readonly CLIDispatcher m_cLIDispatcher;
        /// <summary>
        /// Created once in the constructor and shared by every list that CreateUIElements returns.
        /// </summary>
        ISelector m_edgeSelector;

        public SmEdgeEditor(
            SmEdge feature,
            CLIDispatcher cLIDispatcher,
            IColorGraphics colorGraphics,
            SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;
            // The callback first stores the new edges in the feature and then raises
            // doUpdateVariableFromEditor, so the handler sees the updated edges; the
            // null-conditional call does nothing when no handler is attached.
            m_edgeSelector = selectorFactory.CreateForEdge(
                m_feature,
                m_feature.EdgesId,
                colorGraphics,
                (e) =>
                {
                    m_feature.SetEdges(e);
                    m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke();
                });
        }

        /// <summary>
        /// Makes a new list on each call and returns the elements in the order they are added here;
        /// the selector element comes first.
        /// </summary>
        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            List<IUiElementInfo> li = new List<IUiElementInfo>();

            li.Add(SelectorElement.Create(m_edgeSelector, m_cLIDispatcher).
                SetLocalName(Strings.selector_edge).SetIdCommand(10001).Build());

            // Re-enumerates EdgesId each time it is called; with zero or two or more edges it
            // returns false, which hides the bend-location type and the elements that depend on
            // it.
            Func<bool> hasOneEdge = () => m_feature.EdgesId.Count() == 1;// One edge selected

            li.Add(EnumElement.Create(m_feature, () => m_feature.BendLocationType).
                SetLocalName(Strings.param_typeBendLocation).SetIdCommand(1089).SetVisibility(hasOneEdge).Build());

            // With one edge, the left distance shows for eOneSide or eSymmetrical, the right
            // distance for eOneSide or eAsym, and the bend width for eCenter, eSymmetrical or
            // eAsym. For example, eSymmetrical shows the left distance and the width, eOneSide
            // shows both distances but no width, and eCenter shows only the width.
            li.Add(NumberElement.Create(m_feature.LeftSide, () => m_feature.LeftSide.Distance).
                SetLocalName(Strings.param_distanceSideL).SetTolerance(Service.dTol3d).SetMinValue(-50000000).SetIdCommand(1031).
                SetVisibility(() => hasOneEdge() && (m_feature.BendLocationType == SheetSolidBendLocationType.eOneSide
                || m_feature.BendLocationType == SheetSolidBendLocationType.eSymmetrical)).Build());

            li.Add(NumberElement.Create(m_feature.RightSide, () => m_feature.RightSide.Distance).
               SetLocalName(Strings.param_distanceSideR).SetTolerance(Service.dTol3d).SetMinValue(-50000000).SetIdCommand(1032).
                SetVisibility(() => hasOneEdge() && (m_feature.BendLocationType == SheetSolidBendLocationType.eOneSide ||
                m_feature.BendLocationType == SheetSolidBendLocationType.eAsym)).Build());

            li.Add(NumberElement.Create(m_feature, () => m_feature.BendWidth).
                SetLocalName(Strings.param_bendWidth).SetTolerance(Service.dTol3d).SetIdCommand(1095).
                SetVisibility(() => hasOneEdge() && (m_feature.BendLocationType == SheetSolidBendLocationType.eCenter ||
                m_feature.BendLocationType == SheetSolidBendLocationType.eSymmetrical ||
                m_feature.BendLocationType == SheetSolidBendLocationType.eAsym)).Build());

            li.Add(BoolElement.Create(m_feature, () => m_feature.IsReversedDirection).
                SetLocalName(Strings.param_invertDirection).SetIdCommand(1025).Build());

            // The "enum_lengthType_" prefix is passed with the enum, while the overlap enum
            // further down uses the shorter "enum_" prefix.
            li.Add(EnumElement.Create(m_feature, () => m_feature.LengthType).
                SetLocalName(Strings.param_lengthType).SetPrefix("enum_lengthType_").SetIdCommand(1060).
                SetCategory(Strings.category_continuationOfBend).Build());

            // Unlike NumberElement, a VariableElement gets an accessor for the feature's
            // variable-id field plus the property name from Util.GetNameOf, rather than a getter
            // for the value.
            VariableElement lengthElement = new VariableElement(m_feature, () => m_feature.m_idVarLength,
                Util.GetNameOf(() => m_feature.Length), 1057, Strings.param_Length);
            lengthElement.SetCategory(Strings.category_continuationOfBend);
            li.Add(lengthElement);

            li.Add(EnumElement.Create(m_feature.Radius, () => m_feature.Radius.RadiusType).
                SetLocalName(Strings.param_radiusType).SetIdCommand(1072).SetCategory(Strings.category_angleAndRadius).Build());

            // The radius and angle elements also pass their sub-object (Radius, Angle) next to the
            // feature, while their id fields stay on m_feature.
            VariableElement radiusElement = new VariableElement(m_feature, m_feature.Radius, () => m_feature.m_idVarRadius,
                Util.GetNameOf(() => m_feature.Radius.Length), 1068, Strings.param_Radius);
            // The radius must be at least 0.0002, so zero is rejected.
            radiusElement.MinValue = 0.0002;
            radiusElement.SetCategory(Strings.category_angleAndRadius);
            li.Add(radiusElement);

            li.Add(EnumElement.Create(m_feature.Angle, () => m_feature.Angle.AngleType).
                SetLocalName(Strings.param_angleType).SetIdCommand(1008).SetCategory(Strings.category_angleAndRadius).Build());

            VariableElement angleElement = new VariableElement(m_feature, m_feature.Angle, () => m_feature.m_idVarAngle,
                Util.GetNameOf(() => m_feature.Angle.Degree), 1004, Strings.param_Angle);
            angleElement.Tolerance = 5.729577951308232e-05;//1e-6 radians in degree
            // Angles are capped at 360 degrees; no minimum is set here.
            angleElement.MaxValue = 360.0;
            angleElement.SetCategory(Strings.category_angleAndRadius);
            li.Add(angleElement);

            li.Add(EnumElement.Create(m_feature, () => m_feature.DisplacementType).
                SetLocalName(Strings.param_displacementType).SetIdCommand(1028).SetCategory(Strings.category_locationBend).Build());

            VariableElement displacementElement = new VariableElement(m_feature, () => m_feature.m_idVarOffset,
                Util.GetNameOf(() => m_feature.Displacement), 1027, Strings.param_Displacement);
            displacementElement.SetCategory(Strings.category_locationBend);
            // The displacement value shows only for eOutsideSizeFromInvBend or eOutsideSize; for
            // the other displacement types only the type selector remains.
            displacementElement.DoCheckVisibility =
                () =>
                {
                    return m_feature.DisplacementType == SheetSolidDisplacementEdgeType.eOutsideSizeFromInvBend
                    || m_feature.DisplacementType == SheetSolidDisplacementEdgeType.eOutsideSize;
                };
            li.Add(displacementElement);

            // The coefficient is capped at 1 and compared with a tolerance of 0.0001; no lower
            // bound is set.
            li.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient).
                SetLocalName(Strings.param_Coefficient).SetTolerance(0.0001).SetMaxValue(1).SetIdCommand(1020).Build());

            li.Add(BoolElement.Create(m_feature.LeftSide, () => m_feature.LeftSide.BendExtension).
                SetLocalName(Strings.param_bendExtensionLeft).SetIdCommand(1036).SetCategory(Strings.category_lateralFace).Build());
            // For the left side, bend slope and slope both run from -90 to 90 and show only while
            // BendExtension is false, while widening shows only when it is true. Toggling the
            // checkbox therefore swaps the two slopes for the widening field.
            VariableElement bslopeLeftElement = new VariableElement(m_feature, m_feature.LeftSide, () => m_feature.m_idVarBendSlopeLeft,
                Util.GetNameOf(() => m_feature.LeftSide.BendSlope), 1082, Strings.param_bendSlopeLeft);
            bslopeLeftElement.MinValue = -90;
            bslopeLeftElement.MaxValue = 90;
            bslopeLeftElement.SetCategory(Strings.category_lateralFace);
            bslopeLeftElement.DoCheckVisibility = () => { return !m_feature.LeftSide.BendExtension; };
            li.Add(bslopeLeftElement);
            VariableElement slopeLeftElement = new VariableElement(m_feature, m_feature.LeftSide, () => m_feature.m_idVarSlopeLeft,
                Util.GetNameOf(() => m_feature.LeftSide.Slope), 1084, Strings.param_slopeLeft);
            slopeLeftElement.MinValue = -90;
            slopeLeftElement.MaxValue = 90;
            slopeLeftElement.SetCategory(Strings.category_lateralFace);
            slopeLeftElement.DoCheckVisibility = () => { return !m_feature.LeftSide.BendExtension; };
            li.Add(slopeLeftElement);
            li.Add(NumberElement.Create(m_feature.LeftSide, () => m_feature.LeftSide.Widening).
                SetLocalName(Strings.param_wideningLeft).SetTolerance(Service.dTol3d).SetMinValue(-50000000).
                SetIdCommand(1092).SetCategory(Strings.category_lateralFace).SetVisibility(() => m_feature.LeftSide.BendExtension).Build());

            // The right side mirrors the left, with its own id fields and command ids.
            li.Add(BoolElement.Create(m_feature.RightSide, () => m_feature.RightSide.BendExtension).
                SetLocalName(Strings.param_bendExtensionRight).SetIdCommand(1037).SetCategory(Strings.category_lateralFace).Build());
            VariableElement bslopeRightElement = new VariableElement(m_feature, m_feature.RightSide, () => m_feature.m_idVarBendSlopeRight,
                Util.GetNameOf(() => m_feature.RightSide.BendSlope), 1083, Strings.param_bendSlopeRight);
            bslopeRightElement.MinValue = -90;
            bslopeRightElement.MaxValue = 90;
            bslopeRightElement.SetCategory(Strings.category_lateralFace);
            bslopeRightElement.DoCheckVisibility = () => { return !m_feature.RightSide.BendExtension; };
            li.Add(bslopeRightElement);
            VariableElement slopeRightElement = new VariableElement(m_feature, m_feature.RightSide, () => m_feature.m_idVarSlopeRight,
                    Util.GetNameOf(() => m_feature.RightSide.Slope), 1085, Strings.param_slopeRight);
            slopeRightElement.MinValue = -90;
            slopeRightElement.MaxValue = 90;
            slopeRightElement.SetCategory(Strings.category_lateralFace);
            slopeRightElement.DoCheckVisibility = () => { return !m_feature.RightSide.BendExtension; };
            li.Add(slopeRightElement);
            li.Add(NumberElement.Create(m_feature.RightSide, () => m_feature.RightSide.Widening).
                SetLocalName(Strings.param_wideningRight).SetTolerance(Service.dTol3d).SetMinValue(-50000000).
                SetIdCommand(1093).SetCategory(Strings.category_lateralFace).SetVisibility(() => m_feature.RightSide.BendExtension).Build());

            li.Add(EnumElement.Create(m_feature, () => m_feature.OverlapingsProcessingType).
                SetLocalName(Strings.param_OverlappingsProcessing).SetIdCommand(1109).SetPrefix("enum_").
                SetCategory(Strings.category_lateralFace).Build());
            // The gap width must be zero or more and shows only for the eSlot or
            // ePartialProcessing overlap handling.
            li.Add(NumberElement.Create(m_feature, () => m_feature.GapWidth).
                SetLocalName(Strings.param_widthSlot).SetTolerance(Service.dTol3d).SetMinValue(0).SetIdCommand(1110).
                SetVisibility(() => m_feature.OverlapingsProcessingType == SheetSolidOverlapingsProcessingType.eSlot ||
                m_feature.OverlapingsProcessingType == SheetSolidOverlapingsProcessingType.ePartialProcessing).
                SetCategory(Strings.category_lateralFace).Build());

            // The visibility delegate always returns true, so it never hides the closing-corner
            // elements. The begin, middle and end groups are appended in that order.
            ClosingCornerElenementFactory closingCornerElenementFactory = new ClosingCornerElenementFactory(m_feature);
            Func<bool> visibiltyFunc = () => { return true; };

            IEnumerable<IUiElementInfo> bendBeginGroup = closingCornerElenementFactory.CreateBegin(visibiltyFunc);
            foreach (IUiElementInfo element in bendBeginGroup)
            {
                li.Add(element);
            }
            IEnumerable<IUiElementInfo> bendMiddleGroup = closingCornerElenementFactory.CreateMiddle(visibiltyFunc);
            foreach (IUiElementInfo element in bendMiddleGroup)
            {
                li.Add(element);
            }
            IEnumerable<IUiElementInfo> bendEndGroup = closingCornerElenementFactory.CreateEnd(visibiltyFunc);
            foreach (IUiElementInfo element in bendEndGroup)
            {
                li.Add(element);
            }

            // Rounded fold release, slot width, slot depth and include-bend-width all show only
            // while Allow is true; the release type after them shows either way.
            li.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.Allow).
                SetLocalName(Strings.param_bendRelease).SetIdCommand(1074).SetCategory(Strings.category_freeing).Build());
            li.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.RoundedFoldRelease).
                SetLocalName(Strings.param_roundedFoldRelease).SetIdCommand(1078).SetCategory(Strings.category_freeing).
                SetVisibility(() => { return m_feature.BendRelease.Allow; }).Build());
            li.Add(NumberElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.WidthSlot).
                SetLocalName(Strings.param_widthSlot).SetTolerance(Service.dTol3d).SetIdCommand(1096).SetCategory(Strings.category_freeing).
                SetVisibility(() => { return m_feature.BendRelease.Allow; }).Build());
            li.Add(NumberElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.DepthSlot).
                SetLocalName(Strings.param_depthSlot).SetTolerance(Service.dTol3d).SetIdCommand(1024).SetCategory(Strings.category_freeing).
                SetVisibility(() => { return m_feature.BendRelease.Allow; }).Build());
            li.Add(BoolElement.Create(m_feature.BendRelease, () => m_feature.BendRelease.IncludeBendWidth).
                SetLocalName(Strings.param_includeBendWidth).SetIdCommand(1052).SetCategory(Strings.category_freeing).
                SetVisibility(() => { return m_feature.BendRelease.Allow; }).Build());
            li.Add(EnumElement.Create(m_feature, () => m_feature.ReleaseType).SetLocalName(Strings.param_ReleaseType).
                SetCategory(Strings.category_freeing).SetIdCommand(1075).Build());

            return li;
        }

        /// <inheritdoc />
        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            // Of the three editors in this namespace, only this dialog passes true for the flag
            // that follows the empty string.
            return new SolidFeatureWindowViewModel(elementsBuilder,
                                                   410,
                                                   450,
                                                   DialogStrings.title_bendEdge,
                                                   "SmEdgeDialog",
                                                   "SM_EDGE_HELP",
                                                   string.Empty,
                                                   true,
                                                   SolidFeatureWindowViewModel.eWindowMinSize.eDefValueOrXAML);
        }
    }//class SmEdgeEditor

    /// <summary>
    /// Editor for an SmHole feature. Its selector is built directly, not through SelectorFactory.
    /// </summary>
    internal class SmHoleEditor : IEditor
    {
        readonly SmHole m_feature;
        readonly CLIDispatcher m_cLIDispatcher;
        /// <summary>
        /// Set once in the constructor. Its Select handler writes only the profile id and, unlike
        /// the edge editor's callback, raises no dispatcher update.
        /// </summary>
        SpaceContourSelector m_profileSelector;
        #region ctor

        public SmHoleEditor(
            SmHole feature,
            CLIDispatcher cLIDispatcher)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;
            m_profileSelector = new SpaceContourSelector(m_feature.ProfileID,
                                                         m_feature);
            m_profileSelector.Select += (s, e) => m_feature.ProfileID = e.SketchProfileId;
        }
        #endregion// ctor

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            // InThickness shows only when IsAvailableInThickness is true. The direction flag and
            // the thickness value are hidden only when InThickness and IsAvailableInThickness are
            // both true. For example, if thickness mode is unavailable, both stay visible even
            // with InThickness set.
            List<IUiElementInfo> li = new List<IUiElementInfo>
            {
                BoolElement.Create(m_feature, () => m_feature.IsCutting).
                SetLocalName(Strings.param_cutting).SetIdCommand(1038).Build(),
                BoolElement.Create(m_feature, () => m_feature.InThickness).SetLocalName(Strings.param_inThickness).SetIdCommand(1054).
                                SetVisibility(() => m_feature.IsAvailableInThickness).Build(),
                BoolElement.Create(m_feature, () => m_feature.IsOppositeDirection).
                SetLocalName(Strings.param_invertDirection).SetIdCommand(1065).SetVisibility(() => !m_feature.InThickness || !m_feature.IsAvailableInThickness).Build(),
            };

            VariableElement varElementThickness = new VariableElement(m_feature, () => m_feature.m_idVarThickness,
                Util.GetNameOf(() => m_feature.Thickness), 1087, Strings.param_thickness);
            // Uses the same condition as the direction checkbox, so the thickness value and the
            // direction flag always appear and disappear together.
            varElementThickness.DoCheckVisibility = () => !m_feature.InThickness || !m_feature.IsAvailableInThickness;
            varElementThickness.Tolerance = Service.dTol3d;
            li.Add(varElementThickness);

            // The sketch selector comes after the parameters, unlike the edge editor, where the
            // selector comes first.
            li.Add(SelectorElement.Create(m_profileSelector, m_cLIDispatcher).
                            SetLocalName(Strings.selector_sketch).SetIdCommand(10007)
                            .Build());
            return li;
        }

        /// <inheritdoc />
        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            // Same minimum-size mode as the edge dialog; the flag is false here.
            return new SolidFeatureWindowViewModel(elementsBuilder,
                                                   300,
                                                   285,
                                                   DialogStrings.title_hole,
                                                   "SmHoleDialog",
                                                   "SM_HOLE_HELP",
                                                   string.Empty,
                                                   false,
                                                   SolidFeatureWindowViewModel.eWindowMinSize.eDefValueOrXAML);
        }
    } //class SmHoleEditor

    /// <summary>
    /// Editor for an SmJalousie feature. Its sketch selector comes from SelectorFactory, and the
    /// callback assigns the chosen id straight to SketchID.
    /// </summary>
    internal class SmJalousieEditor : IEditor
    {
        readonly SmJalousie m_feature;
        readonly CLIDispatcher m_cLIDispatcher;
        readonly ISelector m_sketchSelector;

        #region ctor
        public SmJalousieEditor(
            SmJalousie feature,
            CLIDispatcher cLIDispatcher,
            IColorGraphics colorGraphics,
            SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;
            m_sketchSelector = selectorFactory.CreateForJalousie(m_feature.SketchID, m_feature, colorGraphics,
                (e) => m_feature.SketchID = e);
        }

        #endregion//ctor
        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            List<IUiElementInfo> li = new List<IUiElementInfo>();

            VariableElement windowWidth = new VariableElement(m_feature, () => m_feature.m_idVarWidth,
                Util.GetNameOf(() => m_feature.Width), 1094, Strings.param_Width);
            // The width's lower bound comes from GetMetalThickness through a delegate, so it
            // follows the current feature state rather than a fixed MinValue.
            windowWidth.DoGetDynamicMinimalValue = () => m_feature.GetMetalThickness();
            li.Add(windowWidth);

            VariableElement hightElement = new VariableElement(m_feature, () => m_feature.m_idVarHeight,
                Util.GetNameOf(() => m_feature.Height), 1050, Strings.param_Height);
            // The height's lower bound comes from GetMinimalHeight, and NeedValidating is set so
            // values below it are flagged.
            hightElement.DoGetDynamicMinimalValue = () => m_feature.GetMinimalHeight();
            hightElement.NeedValidating = true;
            li.Add(hightElement);

            VariableElement filletRadiusElement = new VariableElement(m_feature, () => m_feature.m_idVarRadius,
                Util.GetNameOf(() => m_feature.FilletRadius), 1041, Strings.param_filletRadius);
            li.Add(filletRadiusElement);

            li.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient).
                SetLocalName(Strings.param_Coefficient).SetTolerance(0.0001).SetMaxValue(1).SetIdCommand(1020).Build());

            li.Add(BoolElement.Create(m_feature, () => m_feature.IsReversedDirection).
                SetLocalName(Strings.param_reverse).SetIdCommand(1076).Build());
            li.Add(BoolElement.Create(m_feature, () => m_feature.IsOppositeSide).
                SetLocalName(Strings.param_Side).SetIdCommand(1080).Build());
            // The norm-to-thickness option shows only while stretching is off.
            li.Add(BoolElement.Create(m_feature, () => m_feature.IsNormToThick).
                SetLocalName(Strings.param_normToThick).SetIdCommand(1063).SetVisibility(() => { return !m_feature.IsStretching; }).Build());
            li.Add(BoolElement.Create(m_feature, () => m_feature.IsStretching).
                SetLocalName(Strings.param_stretching).SetIdCommand(1086).Build());
            EnumElement heightTypeElement = EnumElement.Create(m_feature, () => m_feature.HeightType).
                SetLocalName(Strings.param_heightType).SetIdCommand(1051).Build();
            li.Add(heightTypeElement);
            li.Add(SelectorElement.Create(m_sketchSelector, m_cLIDispatcher).
                SetLocalName(Strings.selector_sketch).SetIdCommand(10007).Build());

            // When the height type changes, the height element's validation error is checked
            // again. The error can then change without the height being edited. The handler uses
            // the local hightElement, so it must be attached after that element exists.
            heightTypeElement.OnValueChanged += (s, e) =>
            {
                hightElement.UpdateValueValidationError();
            };

            return li;
        }

        /// <inheritdoc />
        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            // Unlike the other two dialogs, this one uses eUseDefWidth for its minimum-size mode.
            return new SolidFeatureWindowViewModel(elementsBuilder,
                                                   325,
                                                   380,
                                                   DialogStrings.title_jalousie,
                                                   "SmJalousieDialog",
                                                   "SM_JALOUSIE_HELP",
                                                   string.Empty,
                                                   false,
                                                   SolidFeatureWindowViewModel.eWindowMinSize.eUseDefWidth);
        }
    }//class SmJalousieEditor
}
