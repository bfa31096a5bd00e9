/*
 * Builds the editing panel for a ruled sheet-metal feature. The constructor creates a profile
 * selector and a surface selector, each seeded with the id already stored on the feature and each
 * given a callback that writes a new pick back to that feature. CreateUIElements then returns one
 * flat list of selector, variable, flag, enum and number elements in the order they are added, all
 * bound to the feature or to its Gap object. Many entries carry visibility predicates that close
 * over the feature, so a single list covers every extrusion type and contour shape. GetViewModel
 * wraps an elements builder with the dialog title, dialog name and help key.
 */
namespace VelleVel
{
    using System;
    using System.Collections.Generic;
    using Pelvira;
    using Pelvira.Mc3D;
    using VelleVel.Extensions;
    using VelleVel.Resources;
    using VelleVel.Selectors;
    using VelleVel.UserInterface;

    /// <summary>
    /// Класс редактора для фичи <see cref="SmRuledSolid"/>.
    /// </summary>
    class SmRuledSolidEditor : IEditor
    {
        #region Fields

        /// <summary>
        /// Feature read and written by every element and selector here; it is set once in the
        /// constructor and captured by all the visibility predicates below.
        /// </summary>
        private readonly SmRuledSolid m_feature;

        /// <summary>
        ///  Вспомогательный класс для отправки комманд.
        /// </summary>
        private readonly CLIDispatcher m_cLIDispatcher;

        /// <summary>
        /// Объект для выбора наброска.
        /// </summary>
        private ISelector m_profileSelector;

        /// <summary>
        /// Объект для выбора поверхности.
        /// </summary>
        private ISelector m_surfaceSelector;

        #endregion Fields

        #region ConstructorDestructor

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="feature"> Редактируемая фича. </param>
        /// <param name="cLIDispatcher"> CLIDispatcher. </param>
        public SmRuledSolidEditor(SmRuledSolid feature, CLIDispatcher cLIDispatcher,
            IColorGraphics colorGraphics, ProfileCache profileCache, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;
            // Both selectors start from the ids currently on the feature, so earlier picks are
            // preselected; their callbacks assign each newly chosen id straight to FaceID or
            // ProfileID.
            m_surfaceSelector = selectorFactory.CreateSurfaceSelectorForRuled(m_feature.FaceID, m_feature, colorGraphics, (McObjectId f) => m_feature.FaceID = f);
            m_profileSelector = selectorFactory.CreateForRuled(m_feature.ProfileID, m_feature, profileCache, (McObjectId f) => m_feature.ProfileID = f);
        }

        #endregion ConstructorDestructor

        #region Properties


        #endregion Properties

        #region Methods

        /// <inheritdoc/>
        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            List<IUiElementInfo> elements = [];

            // The profile selector is added first and has no visibility predicate, so it is
            // present for every extrusion type.
            SelectorElement profile = SelectorElement.Create(m_profileSelector, m_cLIDispatcher)
                .SetLocalName(Strings.selector_sketch)
                .SetIdCommand(CommandId.sketch)
                .Build();
            elements.Add(profile);

            // The surface pick applies only in Surface mode; the predicate reads ExtrusionType
            // when it is evaluated rather than when the list is built, so changing the enum
            // further down affects it without rebuilding the list.
            SelectorElement surface = SelectorElement.Create(m_surfaceSelector, m_cLIDispatcher)
                .SetLocalName(Strings.selector_surface)
                .SetIdCommand(CommandId.surfaceRuled)
                .SetVisibility(() => m_feature.ExtrusionType == SheetSolidRuledExtrusionType.Surface)
                .Build();
            elements.Add(surface);

            #region Settings

            VariableElement d1 = new(m_feature, () => m_feature.m_idVarThickness,
                Pelvira.Util.GetNameOf(() => m_feature.Thickness),
                CommandId.editor_thickness,
                Strings.param_thickness);
            elements.Add(d1);

            VariableElement d2 = new(m_feature, () => m_feature.m_idVarRadius,
                Pelvira.Util.GetNameOf(() => m_feature.Radius),
                CommandId.editor_bendRadius,
                Strings.param_Radius);
            elements.Add(d2);

            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsCylindricBends)
                .SetLocalName(Strings.param_cykBends)
                .SetIdCommand(CommandId.cykBends)
                .Build());

            // ExtrusionType drives most of the visibility below: ThroughFace shows the
            // opposite-direction flag, the height and the cone angle, while Surface shows the
            // surface selector and the surface distance.
            elements.Add(EnumElement.Create(m_feature, () => m_feature.ExtrusionType)
                .SetLocalName(Strings.param_extrusionType)
                .SetIdCommand(CommandId.extrusionType)
                .Build());

            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsOppositeDirection)
                .SetLocalName(Strings.param_oppositeDirection)
                .SetIdCommand(CommandId.isOppositeDirection)
                .SetVisibility(() => m_feature.ExtrusionType == SheetSolidRuledExtrusionType.ThroughFace)
                .Build());

            elements.Add(BoolElement.Create(m_feature, () => m_feature.ChangeDirection)
                .SetLocalName(Strings.param_ruledBase_changeDirection)
                .SetIdCommand(CommandId.changeDirection)
                .Build());

            var h1 = new VariableElement(m_feature, () => m_feature.m_idVarHeight,
                Pelvira.Util.GetNameOf(() => m_feature.Height),
                CommandId.editor_height,
                Strings.param_Height);
            // VariableElement takes its visibility through the DoCheckVisibility property instead
            // of a builder call; height shows only for ThroughFace.
            h1.DoCheckVisibility = () => m_feature.ExtrusionType == SheetSolidRuledExtrusionType.ThroughFace;
            elements.Add(h1);

            // The minimum of -50,000,000 lets the surface distance go negative, and comparisons
            // use the shared Service.dTol3d tolerance.
            elements.Add(NumberElement.Create(m_feature, () => m_feature.DistanceSurface)
                .SetLocalName(Strings.param_distanceSurface)
                .SetTolerance(Service.dTol3d)
                .SetMinValue(-50_000_000)
                .SetIdCommand(CommandId.distanceSurface)
                .SetVisibility(() => m_feature.ExtrusionType == SheetSolidRuledExtrusionType.Surface)
                .Build());

            VariableElement h2 = new(m_feature, () => m_feature.m_idVarAngle,
                Pelvira.Util.GetNameOf(() => m_feature.ConeAngle),
                CommandId.editor_angle,
                Strings.param_ConeAngle);
            // Cone angle is bounded to -90..90; the tolerance 180/π/1,000,000 ≈ 0.0000573 is one
            // millionth of a radian expressed in degrees.
            h2.MinValue = -90;
            h2.MaxValue = 90;
            h2.Tolerance = 180 / Math.PI / 1_000_000;
            h2.DoCheckVisibility = () => m_feature.ExtrusionType == SheetSolidRuledExtrusionType.ThroughFace;
            elements.Add(h2);

            // Coefficient is limited to the closed range 0 to 1.
            elements.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient)
                .SetLocalName(Strings.param_Coefficient)
                .SetMinValue(0)
                .SetMaxValue(1)
                .SetIdCommand(CommandId.editor_coefficient)
                .Build());

            // The guide-by-normal flag and most gap settings below show only for a closed contour,
            // and they are all grouped under the edges category.
            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsGuideByNorm)
                .SetLocalName(Strings.param_GuideByNorm)
                .SetIdCommand(CommandId.isGuideByNorm)
                .SetVisibility(() => m_feature.IsContourClosed)
                .SetCategory(Strings.category_edges)
                .Build());

            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsGenerByNorm)
                .SetLocalName(Strings.param_generByNorm)
                .SetIdCommand(CommandId.isGenerByNorm)
                .SetCategory(Strings.category_edges)
                .Build());

            // Gap elements bind to m_feature.Gap rather than to the feature, so their edits land
            // on the Gap object; the interval must be at least 0.0001.
            elements.Add(NumberElement.Create(m_feature.Gap, () => m_feature.Gap.Interval)
                .SetLocalName(Strings.param_GapValue)
                .SetTolerance(Service.dTol3d)
                .SetMinValue(0.0001)
                .SetVisibility(() => m_feature.IsContourClosed)
                .SetIdCommand(CommandId.IsGapIntervalLinear)
                .SetCategory(Strings.category_edges)
                .Build());

            // Two enum elements bind the same ShiftType and differ only in the IsContourCircle
            // condition, so at most one is visible: a non-circular closed contour offers
            // ConstantLength and ConstantCount.
            elements.Add(EnumElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftType)
                 .SetLocalName(Strings.param_GapShiftType)
                 .SetIdCommand(CommandId.IsGapShiftTypeCircle)
                 .SetCategory(Strings.category_edges)
                 .SetVisibility(() => m_feature.IsContourClosed && !m_feature.IsContourCircle)
                 .UseData(SheetSolidGapShiftType.ConstantLength, SheetSolidGapShiftType.ConstantCount)
                 .Build());

            // Circular variant: it adds ConstantAngle, which matches the angle input below, since
            // that input also requires a circular contour.
            elements.Add(EnumElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftType)
                .SetLocalName(Strings.param_GapShiftType)
                .SetIdCommand(CommandId.IsGapShiftTypeCircle)
                .SetCategory(Strings.category_edges)
                .SetVisibility(() => m_feature.IsContourClosed && m_feature.IsContourCircle)
                .UseData(SheetSolidGapShiftType.ConstantLength, SheetSolidGapShiftType.ConstantCount, SheetSolidGapShiftType.ConstantAngle)
                .Build());

            // Three number elements share Gap.ShiftValue and are distinguished by ShiftType, so at
            // most one shows at a time; this one is for ConstantAngle, goes through
            // RadianToDegreeConverter and has a maximum of 360.
            elements.Add(NumberElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftValue)
                .SetLocalName(Strings.param_GapShift)
                .SetTolerance(Service.dTol3d)
                .SetIdCommand(CommandId.GapShiftAngle)
                .SetCategory(Strings.category_edges)
                .SetMaxValue(360)
                .UseConverter<RadianToDegreeConverter>()
                .DisplayPropertyValue()
                .SetVisibility(() => m_feature.Gap.ShiftType == SheetSolidGapShiftType.ConstantAngle && m_feature.IsContourCircle && m_feature.IsContourClosed)
                .Build());

            // Variant for ConstantCount: it passes through RatioToPercentConverter and has a
            // maximum of 100.
            elements.Add(NumberElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftValue)
                .SetLocalName(Strings.param_GapShift)
                .SetTolerance(Service.dTol3d)
                .SetIdCommand(CommandId.GapShiftRatio)
                .SetCategory(Strings.category_edges)
                .SetMaxValue(100)
                .UseConverter<RatioToPercentConverter>()
                .DisplayPropertyValue()
                .SetVisibility(() => m_feature.Gap.ShiftType == SheetSolidGapShiftType.ConstantCount && m_feature.IsContourClosed)
                .Build());

            // Variant for ConstantLength: no converter and no maximum are set, only the
            // Service.dTol3d tolerance.
            elements.Add(NumberElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftValue)
                .SetLocalName(Strings.param_GapShift)
                .SetTolerance(Service.dTol3d)
                .SetIdCommand(CommandId.GapShiftLength)
                .SetCategory(Strings.category_edges)
                .DisplayPropertyValue()
                .SetVisibility(() => m_feature.Gap.ShiftType == SheetSolidGapShiftType.ConstantLength && m_feature.IsContourClosed)
                .Build());

            // Segmentation elements for the same feature come from SegmentationElementsCreator and
            // are appended after the gap settings, so they end the list.
            foreach (var element in SegmentationElementsCreator.CreateSegmentationElements(m_feature))
            {
                elements.Add(element);
            }

            #endregion

            return elements;
        }

        /// <inheritdoc/>
        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            // Of the four editors here, only this one passes mirrored: true; the dialog name and
            // help key are fixed strings.
            return new(elementsBuilder,
                 300, 550,
                 DialogStrings.title_ruled, "SmRuledDialog",
                 "SM_RULED_HELP", string.Empty, mirrored: true);
        }

        #endregion Methods

    }
}
