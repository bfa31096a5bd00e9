/*
 * Builds the property panel for a sheet curling feature, bound throughout to one SmCurling
 * instance. The constructor wires an edge selector whose callback passes the picks to SetEdges and
 * then asks the dispatcher to refresh variables if a handler is attached. CreateUIElements puts
 * the selector first, then the coefficient, direction and curling type. Radius, length and angle
 * fields follow, and their visibility lambdas read CurlingType, IsEqualRadius or IsCuttingCorners
 * each time they run, so one list serves every curling type. GetViewModel passes the caller's
 * builder into the dialog view model with this dialog's title, name, help key and two extra
 * arguments.
 */
using VelleVel.Selectors;
using VelleVel.UserInterface;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D;
using System.Collections.Generic;
using Strings = VelleVel.Resources.Strings;

namespace VelleVel
{
    internal class SmCurlingEditor : IEditor
    {
        readonly SmCurling m_feature;
        readonly CLIDispatcher m_cLIDispatcher;

        ISelector m_edgeSelector;

        public SmCurlingEditor(SmCurling feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;

            // Unlike the other selector factories, this one takes the feature before the edge ids;
            // how the picked edges are stored is left to the feature's own SetEdges.
            m_edgeSelector = selectorFactory.CreateForCurling(m_feature, m_feature.EdgesId,
                                                              colorGraphics,
                                                              e => { m_feature.SetEdges(e); m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke(); });
        }

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            // The selector is placed through a collection initializer, so the edge pick is always
            // the first element, whereas the other editors append it last.
            var elementList = new List<IUiElementInfo>()
            {
                SelectorElement.Create(m_edgeSelector, m_cLIDispatcher)
                    .SetLocalName(Strings.selector_edge)
                    .SetIdCommand(Commands.Command_Curling_EdgeProfileSelect)
                    .Build()
            };

            // Uses the ConvexConcave command id, with the same coefficient tolerance and maximum
            // as the bend editors.
            elementList.Add(NumberElement.Create(m_feature, () => m_feature.Coefficient)
                        .SetLocalName(Strings.param_Coefficient)
                        .SetTolerance(dTol_Constants.dTOLcoefKfactor)
                        .SetMaxValue(dTol_Constants.dMAXcoefKfactor)
                        .SetIdCommand(Commands.Command_ConvexConcave_Coefficient)
                        .SetCategory(Strings.category_curling_bendingParameters)
                        .Build());

            elementList.Add(BoolElement.Create(m_feature, () => m_feature.IsReversedDirection)
                .SetLocalName(Strings.param_invertDirection)
                .SetIdCommand(Commands.Command_Curling_IsReversedDirection)
                .SetCategory(Strings.category_curling_bendingParameters)
                .Build());

            elementList.Add(EnumElement.Create(m_feature,
                                              () => m_feature.CurlingType)
                            .SetLocalName(Strings.param_curling_type)
                            .SetPrefix("enum_curlingType_")
                            .SetIdCommand(Commands.Command_Curling_CurlingType)
                            .SetCategory(Strings.category_curling_bendingParameters)
                            .Build());


            // Hidden only for SingleBend. Traced per type: Convex shows R1, L1, the equal-radius
            // flag and L2, and shows R2 only when IsEqualRadius is false; ClosedOverlapping shows
            // R1, the flag, the sweeping angle and conditionally R2, but neither length;
            // SingleBend shows L1 and neither radius.
            var parameterR1 = new VariableElement(m_feature, m_feature.Radius,
                                                  () => m_feature.m_idVarRadius,
                                                 Pelvira.Util.GetNameOf(() => m_feature.Radius.Length), Commands.Command_Curling_Radius, Strings.param_curling_radius);
            parameterR1.DoCheckVisibility = () => m_feature.CurlingType != SheetSolidCurlingType.SingleBend;
            parameterR1.SetCategory(Strings.category_curling_bendingParameters);
            parameterR1.MinValue = 0.0002;
            elementList.Add(parameterR1);

            // Takes the overload without a value object, so the edited value is named by
            // BendLength itself; hidden for ClosedOverlapping and Sweeping, shown for every other
            // curling type.
            var parameterL1 = new VariableElement(m_feature,
                                                () => m_feature.m_idVarLength,
                                                Pelvira.Util.GetNameOf(() => m_feature.BendLength), Commands.Command_Curling_BendLength, Strings.param_curling_flangeLength);
            parameterL1.DoCheckVisibility = () => { return !(m_feature.CurlingType == SheetSolidCurlingType.ClosedOverlapping) && !(m_feature.CurlingType == SheetSolidCurlingType.Sweeping); };
            parameterL1.SetCategory(Strings.category_curling_bendingParameters);
            elementList.Add(parameterL1);

            // Visible for the same two types whose R2 field it can hide; for Concave this flag is
            // hidden while R2 stays visible.
            elementList.Add(BoolElement.Create(m_feature, () => m_feature.IsEqualRadius)
                            .SetLocalName(Strings.param_curling_equalRadius)
                            .SetIdCommand(Commands.Command_ConvexConcave_IsEqualRadius)
                            .SetCategory(Strings.category_curling_bendingParameters)
                            .SetVisibility(() => (m_feature.CurlingType == SheetSolidCurlingType.Convex || m_feature.CurlingType == SheetSolidCurlingType.ClosedOverlapping))
                            .Build());

            // R2 binds to its own Radius2 object and variable id, so it carries a separate value
            // from R1 even when both are shown.
            var parameterR2 = new VariableElement(m_feature, m_feature.Radius2,
                                                () => m_feature.m_idVarRadius2,
                                                Pelvira.Util.GetNameOf(() => m_feature.Radius2.Length), Commands.Command_Curling_Radius2, Strings.param_curling_radius2);

            // Shown for convex and closed overlapping only when the radii are not set equal; always
            // shown for concave, whatever the equal-radius flag says.
            parameterR2.DoCheckVisibility = () => (!m_feature.IsEqualRadius && (m_feature.CurlingType == SheetSolidCurlingType.Convex || m_feature.CurlingType == SheetSolidCurlingType.ClosedOverlapping))
                                                  || (m_feature.CurlingType == SheetSolidCurlingType.Concave);
            parameterR2.SetCategory(Strings.category_curling_bendingParameters);
            parameterR2.MinValue = 0.0002;
            elementList.Add(parameterR2);

            var parameterL2 = new VariableElement(m_feature,
                                                () => m_feature.m_idVarLength2,
                                                Pelvira.Util.GetNameOf(() => m_feature.BendLength2), Commands.Command_Curling_BendLength2, Strings.param_curling_flangeLength2);
            // L2 appears only for Convex and Concave, so Sweeping and ClosedOverlapping show
            // neither length field.
            parameterL2.DoCheckVisibility = () => { return ((m_feature.CurlingType == SheetSolidCurlingType.Convex) || (m_feature.CurlingType == SheetSolidCurlingType.Concave)); };
            parameterL2.SetCategory(Strings.category_curling_bendingParameters);
            elementList.Add(parameterL2);

            // The cutting-corners name doubles as the category, grouping this flag with the
            // cutting angle apart from the bending parameters.
            elementList.Add(BoolElement.Create(m_feature, () => m_feature.IsCuttingCorners)
                            .SetLocalName(Strings.param_curling_cuttingCorners)
                            .SetIdCommand(Commands.Command_Curling_IsCuttingCorners)
                            .SetCategory(Strings.param_curling_cuttingCorners)
                            .Build());

            var parameterAngle1 = new VariableElement(m_feature, m_feature.CuttingAngle,
                                                () => m_feature.m_idVarCuttingAngle,
                                                Pelvira.Util.GetNameOf(() => m_feature.CuttingAngle.Degree), Commands.Command_Curling_CuttingAngle, Strings.param_curling_cuttingAngle);
            parameterAngle1.DoCheckVisibility = () => m_feature.IsCuttingCorners;
            parameterAngle1.SetCategory(Strings.param_curling_cuttingCorners);
            parameterAngle1.Tolerance = 5.729577951308232e-05;
            // The range stops just inside plus and minus 90, so exactly 90 or -90 lies outside it;
            // the field is shown only while IsCuttingCorners is true.
            parameterAngle1.MinValue = -89.9999999;
            parameterAngle1.MaxValue = 89.9999999;
            elementList.Add(parameterAngle1);

            var parameterSweepingAngle = new VariableElement(m_feature, m_feature.SweepingAngle,
                                                             () => m_feature.m_idVarSweepingAngle, Pelvira.Util.GetNameOf(() => m_feature.SweepingAngle.Degree),
                                                             Commands.Command_Curling_SweepingAngle, Strings.param_curling_sweepingAngle);
            // Shown for Sweeping and ClosedOverlapping, capped at 360 with no lower bound set
            // here, and given the same tolerance as the cutting angle.
            parameterSweepingAngle.DoCheckVisibility = () => { return ((m_feature.CurlingType == SheetSolidCurlingType.Sweeping)
                                                                    || (m_feature.CurlingType == SheetSolidCurlingType.ClosedOverlapping)); };
            parameterSweepingAngle.SetCategory(Strings.category_curling_bendingParameters);
            parameterSweepingAngle.Tolerance = 5.729577951308232e-05;
            parameterSweepingAngle.MaxValue = 360;
            elementList.Add(parameterSweepingAngle);

            return elementList;
        }

        /// <summary>
        /// Builds a new view model on each call and adds an empty string and true after the help
        /// key; the corner editor passes only the empty string, and the bend-over-segment editor
        /// passes neither.
        /// </summary>
        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            return new SolidFeatureWindowViewModel(elementsBuilder,
               320,
               800,
               VelleVel.Resources.DialogStrings.title_curling,
               "SmCurlingDialog",
               "SM_Curling_HELP", "", true);
        }
    }
}
