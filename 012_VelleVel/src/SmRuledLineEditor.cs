/*
 * Builds the editing elements for an SmRuledLine feature, which needs two profiles picked. The
 * constructor creates two RuledContourSelector instances over a shared profile cache and links
 * their events. Starting one selection shows the other profile. Finishing one while the other is
 * still empty starts the other selector element. Those handlers use m_firstSelectorElement and
 * m_secondSelectorElement, which are assigned only in CreateUIElements, so that method has to run
 * before a selection finishes. The other elements bind thickness, radius, flags, gap settings and
 * segmentation elements to the feature.
 */
using VelleVel.Selectors;
using VelleVel.UserInterface;
using Pelvira.Mc3D;
using System.Collections.Generic;
using Resources = VelleVel.Resources.Strings;
using DialogResources = VelleVel.Resources.DialogStrings;
using MCCommands = Pelvira.CommandID;

namespace VelleVel
{
    using Util = Pelvira.Util; using Strings = VelleVel.Resources.Strings;
    internal class SmRuledLineEditor : IEditor
    {
        private readonly SmRuledLine m_feature;
        private readonly CLIDispatcher m_cLIDispatcher;
        /// <summary>
        /// The two selectors are created in the constructor and refer to each other through the
        /// event handlers.
        /// </summary>
        private RuledContourSelector m_firstProfileSelector;
        private RuledContourSelector m_secondProfileSelector;
        /// <summary>
        /// Null until CreateUIElements assigns them. The constructor's FinishSelection handlers
        /// call Start on them.
        /// </summary>
        private SelectorElement m_firstSelectorElement;
        private SelectorElement m_secondSelectorElement;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="feature">Прямая композитная сборка листовых тел</param>
        /// <param name="cLIDispatcher">CLI Диспетчер</param>
        /// <param name="profileCache">Кэш для хранения состояния контуров и линий, подсвеченных подсветкой редактора</param>
        public SmRuledLineEditor(
            SmRuledLine feature,
            CLIDispatcher cLIDispatcher,
            ProfileCache profileCache, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;
            // Each selector starts from the feature's current profile id and gets a callback that
            // writes the new pick to ProfileID or SecondProfileID.
            m_firstProfileSelector = selectorFactory.CreateForRuled(m_feature.ProfileID, m_feature, profileCache, GiveFirstId);
            m_secondProfileSelector = selectorFactory.CreateForRuled(m_feature.SecondProfileID, m_feature, profileCache, GiveSecondId);

            // While the first profile is being picked, the second profile is shown for reference.
            m_firstProfileSelector.StartSelection += (_, __) => m_secondProfileSelector.ShowProfile();

            m_firstProfileSelector.FinishSelection += (_, __) =>
            {
                // If the first profile is now picked and the second is not, the second selector
                // element starts so picking moves on. If the first is still empty, or both are
                // picked, the second profile's display is hidden again.
                if (m_firstProfileSelector.IsSelected && !m_secondProfileSelector.IsSelected)
                {
                    m_secondSelectorElement.Start();
                }
                else
                {
                    m_secondProfileSelector.HideProfile();
                }
            };

            // The reverse of the first selector's wiring: while the second is being picked, the
            // first profile is shown.
            m_secondProfileSelector.StartSelection += (_, __) => m_firstProfileSelector.ShowProfile();

            m_secondProfileSelector.FinishSelection += (_, __) =>
            {
                // Mirrors the first handler. A second pick with no first pick starts the first
                // element; otherwise the first profile is hidden.
                if (m_secondProfileSelector.IsSelected && !m_firstProfileSelector.IsSelected)
                {
                    m_firstSelectorElement.Start();
                }
                else
                {
                    m_firstProfileSelector.HideProfile();
                }
            };

            void GiveFirstId(Pelvira.McObjectId e) => m_feature.ProfileID = e;

            void GiveSecondId(Pelvira.McObjectId e) => m_feature.SecondProfileID = e;
        }

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            var elements = new List<IUiElementInfo>();

            // Kept in a field because the selection handlers call Start on it. Each call replaces
            // the stored element.
            m_firstSelectorElement = SelectorElement.Create(m_firstProfileSelector, m_cLIDispatcher).SetLocalName(Strings.selector_sketch1).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_SELECTCONTOUR_BASE).Build();
            elements.Add(m_firstSelectorElement);

            m_secondSelectorElement = SelectorElement.Create(m_secondProfileSelector, m_cLIDispatcher).SetLocalName(Strings.selector_sketch2).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_SELECTCONTOUR_SECOND_BASE).Build();
            elements.Add(m_secondSelectorElement);

            // Bound to m_idVarThickness, with the name taken from Thickness.
            var elementThickness = new VariableElement(m_feature, () => m_feature.m_idVarThickness, Util.GetNameOf(() => m_feature.Thickness), MCCommands.MCADCMD_SMCOMMAND_LINETHICKNESS, Strings.param_thickness);
            elements.Add(elementThickness);

            var radius = new VariableElement(m_feature, () => m_feature.m_idVarRadius, Util.GetNameOf(() => m_feature.Radius), MCCommands.MCADCMD_SMCOMMAND_LINECYLINDERRADIUS, Strings.param_Radius);
            elements.Add(radius);

            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsCylindricBends).SetLocalName(Strings.param_cykBends).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_LINECYLINDERS).Build());
            // Coefficient is limited to the range 0 to 1.
            elements.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient).SetLocalName(Strings.param_Coefficient).SetMinValue(0).SetMaxValue(1).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_LINECOEFFICIENT).Build());
            elements.Add(BoolElement.Create(m_feature, () => m_feature.ChangeDirection).SetLocalName(Strings.param_ruledBase_changeDirection).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_LINEDIRECTION).Build());
            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsGuideByNorm).SetLocalName(Strings.param_GuideByNorm).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_LINENORMAL).Build());
            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsGenerByNorm).SetLocalName(Strings.param_generByNorm).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_RULED_BASE_IS_GENER_NORM).Build());

            // Uses the overload that also receives m_feature.Gap, and the property name comes from
            // Gap.Interval. Minimum 0.0001.
            var gapInterval = new VariableElement(m_feature, m_feature.Gap, () => m_feature.m_idVarGap, Util.GetNameOf(() => m_feature.Gap.Interval), MCCommands.MCADCMD_SMCOMMAND_LENGTH_GAP, Strings.param_GapValue) { MinValue = 0.0001 };
            elements.Add(gapInterval);

            // This element and the next are bound to the same ShiftType property with visibility
            // that cannot overlap. A closed non-circular contour offers gsLength and gsRatio. A
            // closed circular contour also offers gsAngle. On an open contour neither is shown.
            elements.Add(EnumElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftType).SetLocalName(Strings.param_GapShiftType).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_SETTYPEGAPSHIFT).SetCategory(Strings.category_edges).SetVisibility(() => m_feature.IsContourClosed && !m_feature.IsContourCircle).UseData(SheetSolidGapShiftType.gsLength, SheetSolidGapShiftType.gsRatio).Build());
            elements.Add(EnumElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftType).SetLocalName(Strings.param_GapShiftType).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_SETTYPEGAPSHIFT).SetCategory(Strings.category_edges).SetVisibility(() => m_feature.IsContourClosed && m_feature.IsContourCircle).UseData(SheetSolidGapShiftType.gsLength, SheetSolidGapShiftType.gsRatio, SheetSolidGapShiftType.gsAngle).Build());
            // The three ShiftValue elements match the three shift types, so at most one is
            // visible. The angle form needs a closed circular contour, converts radians to degrees
            // and is capped at 360. For example, a closed circle with gsRatio shows only the
            // percent form that follows.
            elements.Add(NumberElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftValue).SetLocalName(Strings.param_GapShift).SetTolerance(Service.dTol3d).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_GAP_SHIFT_ANGLE_1).SetCategory(Strings.category_edges).SetMaxValue(360).UseConverter<RadianToDegreeConverter>().DisplayPropertyValue().SetVisibility(() => m_feature.Gap.ShiftType == SheetSolidGapShiftType.gsAngle && m_feature.IsContourCircle && m_feature.IsContourClosed).Build());
            // The ratio form is shown as a percent through RatioToPercentConverter and capped at
            // 100. It needs a closed contour, whether circular or not.
            elements.Add(NumberElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftValue).SetLocalName(Strings.param_GapShift).SetTolerance(Service.dTol3d).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_GAP_SHIFT_PERCENT).SetCategory(Strings.category_edges).SetMaxValue(100).UseConverter<RatioToPercentConverter>().DisplayPropertyValue().SetVisibility(() => m_feature.Gap.ShiftType == SheetSolidGapShiftType.gsRatio && m_feature.IsContourClosed).Build());
            // The length form has no converter or maximum and needs only a closed contour with
            // gsLength.
            elements.Add(NumberElement.Create(m_feature.Gap, () => m_feature.Gap.ShiftValue).SetLocalName(Strings.param_GapShift).SetTolerance(Service.dTol3d).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_GAP_SHIFT_INTERVAL).SetCategory(Strings.category_edges).DisplayPropertyValue().SetVisibility(() => m_feature.Gap.ShiftType == SheetSolidGapShiftType.gsLength && m_feature.IsContourClosed).Build());

            // The segmentation elements are appended last, one at a time in the order the creator
            // returns them.
            var segementationElements = SegmentationElementsCreator.CreateSegmentationElements(m_feature);
            foreach (var element in segementationElements)
            {
                elements.Add(element);
            }

            return elements;
        }

        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            // Passes the numbers 300 and 550, the title, the dialog key "SmRuledLineDialog", the
            // help key "SM_RULED_LINE_HELP" and an empty last argument.
            return new SolidFeatureWindowViewModel(elementsBuilder, 300, 550, DialogResources.title_ruledLine, "SmRuledLineDialog", "SM_RULED_LINE_HELP", string.Empty);
        }
    }
}
