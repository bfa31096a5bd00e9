/*
 * Builds the editing elements for an SmRib feature. The constructor creates one edge selector; its
 * callback writes each picked edge back into the feature. CreateUIElements returns selector,
 * variable, enum, bool and number elements bound to the feature's properties. Many elements carry
 * visibility predicates that read the feature's current CreateRibType or its bool flags, so which
 * rows apply follows the feature's live state. GetViewModel wraps an element builder in a window
 * view model with a fixed size, a title and dialog and help keys.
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
    /// <summary>
    /// Редактор для SmRib
    /// </summary>
    internal class SmRibEditor : IEditor
    {
        /// <summary>
        /// The feature that every element reads and writes, and the object the selector's callback
        /// updates.
        /// </summary>
        private readonly SmRib m_feature;
        private readonly CLIDispatcher m_cLIDispatcher;
        /// <summary>
        /// Created once in the constructor and shared by every element list that CreateUIElements
        /// builds.
        /// </summary>
        private readonly ISelector m_bendEdgeSelector;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="feature">Индексируемый элемент</param>
        /// <param name="cLIDispatcher">CLIDispatcher</param>
        /// <param name="colorGraphics">Отображение объектов текущим цветом подсветки</param>
        public SmRibEditor(SmRib feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;
            // The selector starts from the feature's current EdgeID, so an edge that is already
            // chosen is shown. GiveBaseId is passed as the callback that stores a newly picked
            // edge id in m_feature.EdgeID. C# lets the local function be used here even though it
            // is declared below.
            m_bendEdgeSelector = selectorFactory.CreateForRib(m_feature.EdgeID, m_feature, colorGraphics, GiveBaseId);

            void GiveBaseId(Pelvira.McObjectId e) => m_feature.EdgeID = e;
        }
        /// <summary>
        /// Each call builds a new list, and the order of the additions is the order returned. The
        /// elements hold lambdas over m_feature, so values and visibility are read from the feature
        /// when they are evaluated, not when the list is built.
        /// </summary>
        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            var elements = new List<IUiElementInfo>
            {
                SelectorElement.Create(m_bendEdgeSelector, m_cLIDispatcher).SetLocalName(Strings.selector_Bending_Edge).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_SELECT_MODEL_EDGE).Build(),
            };

            // Bound to m_idVarPosition, with the property name taken from Position through
            // GetNameOf. It is flagged as a percentage and capped at 100.
            var variableOffsetRibs = new VariableElement(m_feature, () => m_feature.m_idVarPosition, Util.GetNameOf(() => m_feature.Position), MCCommands.MCADCMD_SMCOMMAND_VARIABLE_OFFSET_RIBS, Strings.param_offsetRibs)
            {
                Percent = true,
                MaxValue = 100
            };
            elements.Add(variableOffsetRibs);

            elements.Add(EnumElement.Create<SheetSolidCreateModeRibType>(m_feature, () => m_feature.CreateRibType).SetLocalName(Strings.param_ribCreateMode).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_OPERATIONTYPERIBS).SetCategory(Strings.category_profile).Build());
            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsReversedDirection).SetLocalName(Strings.param_direction).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_REVERSEOPERATIONDIR).SetCategory(Strings.category_profile).Build());

            var variableLength1 = new VariableElement(m_feature, () => m_feature.m_idVarLength1, Util.GetNameOf(() => m_feature.Length1), MCCommands.MCADCMD_SMCOMMAND_GETVAR_LENGTH_INDENTATION_1, Strings.param_lengthOfIndentation1)
            {
                // Length 1 belongs to both prism variants. It is shown for RibPrismProfile and
                // RibPrismAndCylindricProfile and hidden for RibFreeProfile.
                DoCheckVisibility = () => (m_feature.CreateRibType == SheetSolidCreateModeRibType.RibPrismProfile ||
                m_feature.CreateRibType == SheetSolidCreateModeRibType.RibPrismAndCylindricProfile)
            };
            variableLength1.SetCategory(Strings.category_profile);
            elements.Add(variableLength1);

            var variableLength2 = new VariableElement(m_feature, () => m_feature.m_idVarLength2, Util.GetNameOf(() => m_feature.Length2), MCCommands.MCADCMD_SMCOMMAND_GETVAR_LENGTH_INDENTATION_2, Strings.param_lengthOfIndentation2)
            {
                // Length 2 is shown only for RibPrismAndCylindricProfile. With that type both
                // lengths appear, while RibPrismProfile shows only length 1.
                DoCheckVisibility = () => m_feature.CreateRibType ==
                SheetSolidCreateModeRibType.RibPrismAndCylindricProfile
            };
            variableLength2.SetCategory(Strings.category_profile);
            elements.Add(variableLength2);

            var depthProfile = new VariableElement(m_feature, () => m_feature.m_idVarDepthProfile, Util.GetNameOf(() => m_feature.DepthProfile), MCCommands.MCADCMD_SMCOMMAND_DEPTH_PROFILE, Strings.param_depthProfile)
            {
                // Depth is shown only for RibFreeProfile.
                DoCheckVisibility = () => m_feature.CreateRibType == SheetSolidCreateModeRibType.RibFreeProfile
            };
            depthProfile.SetCategory(Strings.category_profile);
            elements.Add(depthProfile);

            var angleProfile = new VariableElement(m_feature, () => m_feature.m_idVarAngleProfile, Util.GetNameOf(() => m_feature.AngleProfile), MCCommands.MCADCMD_SMCOMMAND_ANGLE_PROFILE, Strings.param_angleProfile)
            {
                // Capped at 180 and given a fixed tolerance. The profile angle is shown for
                // RibFreeProfile and RibPrismProfile and hidden for RibPrismAndCylindricProfile.
                Tolerance = 5.729577951308232e-05,
                MaxValue = 180,
                DoCheckVisibility = () => m_feature.CreateRibType == SheetSolidCreateModeRibType.RibFreeProfile ||
                m_feature.CreateRibType == SheetSolidCreateModeRibType.RibPrismProfile,
            };
            angleProfile.SetCategory(Strings.category_profile);
            elements.Add(angleProfile);

            // This flag drives the visibility of the two deflection elements that follow.
            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsAllowProfileDeflection).SetLocalName(Strings.param_allowProfileDeflection).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_CHECKPROFILEDEFLECTION).SetCategory(Strings.category_profile).Build());

            var depthDeflection = new VariableElement(m_feature, () => m_feature.m_idVarDepthOfDeflection, Util.GetNameOf(() => m_feature.DepthOfDeflection), MCCommands.MCADCMD_SMCOMMAND_DEPTH_DEFLECTION, Strings.param_depthOfDeflection)
            {
                // A percentage capped at 100, shown only while IsAllowProfileDeflection is true.
                Percent = true,
                MaxValue = 100,
                DoCheckVisibility = () => m_feature.IsAllowProfileDeflection
            };
            depthDeflection.SetCategory(Strings.category_profile);
            elements.Add(depthDeflection);

            var radiusOfDeflection = new VariableElement(m_feature, () => m_feature.m_idVarRadiusOfDeflection, Util.GetNameOf(() => m_feature.RadiusOfDeflection), MCCommands.MCADCMD_SMCOMMAND_GETVAR_ALLOWPROFILEDEF, Strings.param_radiusOfDeflection)
            {
                // Shown only while IsAllowProfileDeflection is true, like the depth of deflection
                // element.
                DoCheckVisibility = () => m_feature.IsAllowProfileDeflection
            };
            radiusOfDeflection.SetCategory(Strings.category_profile);
            elements.Add(radiusOfDeflection);

            // Although the local is named thickness, it is bound to m_idVarThickness, takes its
            // property name from Width and is labelled param_Width. It has a fixed MinValue of
            // 0.0001.
            var thickness = new VariableElement(m_feature, () => m_feature.m_idVarThickness, Util.GetNameOf(() => m_feature.Width), MCCommands.MCADCMD_SMCOMMAND_PROFILE_WIDTH, Strings.param_Width)
            {
                MinValue = 0.0001
            };
            // Adds a second lower limit that is read from the feature's current MetalThickness
            // each time it is needed.
            thickness.DoGetDynamicMinimalValue = () => m_feature.MetalThickness;
            thickness.SetCategory(Strings.category_section);
            elements.Add(thickness);

            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsAllowRibConvex).SetLocalName(Strings.param_allowRibConvex).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_RIB_CONV).SetCategory(Strings.category_section).Build());
            // The convex radius has a minimum of 0.0002 and is visible only while IsAllowRibConvex
            // is set.
            elements.Add(NumberElement.Create(m_feature, () => m_feature.RadiusRibConvex).SetLocalName(Strings.param_radiusRibConvex).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_RADIUS_CONVEX).SetCategory(Strings.category_section).SetMinValue(0.0002).SetVisibility(() => m_feature.IsAllowRibConvex).Build());
            elements.Add(BoolElement.Create(m_feature, () => m_feature.IsAllowSideConcave).SetLocalName(Strings.param_allowSideConcave).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_RIB_CONCAVE).SetCategory(Strings.category_section).Build());
            // The concave radius is visible only while IsAllowSideConcave is set, and no minimum
            // is given for it.
            elements.Add(NumberElement.Create(m_feature, () => m_feature.RadiusSideConcave).SetLocalName(Strings.param_radiusSideConcave).SetIdCommand(MCCommands.MCADCMD_SMCOMMAND_RADIUS_CONCAVE).SetCategory(Strings.category_section).SetVisibility(() => m_feature.IsAllowSideConcave).Build());

            // Uses the same tolerance as the profile angle.
            var angle = new VariableElement(m_feature, () => m_feature.m_idVarAngle, Util.GetNameOf(() => m_feature.Angle), MCCommands.MCADCMD_SMCOMMAND_GETVAR_RIB_ANGLE, Strings.param_Angle)
            {
                Tolerance = 5.729577951308232e-05
            };
            angle.SetCategory(Strings.category_section);
            // Set after the initializer, the cap is 360, wider than the 180 used for the profile
            // angle.
            angle.MaxValue = 360;
            elements.Add(angle);

            return elements;
        }

        /// <summary>
        /// Passes the numbers 300 and 600, the title, the dialog key "SmRibDialog" and the help key
        /// "SM_RIB_HELP".
        /// </summary>
        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            // This dialog has an empty help command.
            return new SolidFeatureWindowViewModel(elementsBuilder, 300, 600, DialogResources.title_rib, "SmRibDialog", "SM_RIB_HELP", "");
        }
    }
}
