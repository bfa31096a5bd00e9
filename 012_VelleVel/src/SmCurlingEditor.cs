/*
 * Builds the dialog for a sheet-metal curling feature. The constructor creates an edge selector
 * whose callback passes the picked edges to SetEdges and then invokes the dispatcher's variable
 * update, if one is attached. CreateUIElements starts with the selector, coefficient, direction
 * flag and curling type. It then adds radius, length and angle variables whose visibility lambdas
 * read CurlingType, IsEqualRadius and IsCuttingCorners on each check. As a result, the curling
 * type decides which of the two radii, two lengths and the sweeping angle appear, and changing it
 * reshapes the dialog without rebuilding the list.
 */
using VelleVel.Selectors;
using VelleVel.Services.Validation;
using Pelvira.Mc3D;
using Pelvira.UserInterface;
using System.Collections.Generic;
using static Pelvira.Util;

namespace VelleVel
{
    internal class SmCurlingEditor : IEditor
    {
        private readonly SmCurling m_feature;
        private readonly CLIDispatcher m_cLIDispatcher;
        private ISelector m_edgeSelector;

        public SmCurlingEditor(SmCurling feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;

            // The argument order differs from the other factories: the feature comes before the
            // edge IDs.
            m_edgeSelector = selectorFactory.CreateForCurling(m_feature, m_feature.EdgesId, colorGraphics, e =>
            {
                // SetEdges runs before the update call, so any refreshed values are computed from
                // the new edges.
                m_feature.SetEdges(e);
                m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke();
            });
        }

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            // The first four elements are built in a collection initializer. The rest are appended
            // below in display order.
            List<IUiElementInfo> uiInfo = new List<IUiElementInfo>()
           {
               SelectorElement.Create(m_edgeSelector, m_cLIDispatcher)
                              .SetLocalName(Resources.Strings.selector_edge)
                              .SetIdCommand(SmCommandId.selector_edge)
                              .Build(),

               NumberElement.Create<double>(
                            m_feature,
                            () => m_feature.Coefficient)
                            .SetLocalName(Resources.Strings.param_Coefficient)
                            .SetTolerance(0.0001)
                            .SetMaxValue(1.0)
                            .SetIdCommand(SmCommandId.param_Coefficient)
                            .SetCategory(Resources.Strings.category_curling_bendingParameters)
                            .Build(),

               BoolElement.Create<bool>(
                            m_feature,
                            () => m_feature.IsReversedDirection)
                            .SetLocalName(Resources.Strings.param_invertDirection)
                            .SetIdCommand(SmCommandId.param_direction)
                            .SetCategory(Resources.Strings.category_curling_bendingParameters)
                            .Build(),

               EnumElement.Create<SheetSolidCurlingType>(
                            m_feature,
                            () => m_feature.CurlingType)
                            .SetLocalName(Resources.Strings.param_curling_type)
                            .SetPrefix("enum_curlingType_")
                            .SetIdCommand(SmCommandId.param_curling_type)
                            .SetCategory(Resources.Strings.category_curling_bendingParameters)
                            .Build()
           };

            VariableElement varRadius = new VariableElement(
                m_feature,
                m_feature.Radius,
                () => m_feature.m_idVarRadius,
                GetNameOf((() => m_feature.Radius.Length)),
                1116,
                Resources.Strings.param_curling_radius);
            // The radius is hidden only for the None type and may not go below 0.0002.
            varRadius.DoCheckVisibility = () => m_feature.CurlingType != SheetSolidCurlingType.None;
            varRadius.SetCategory(Resources.Strings.category_curling_bendingParameters);
            varRadius.MinValue = 0.0002;
            uiInfo.Add(varRadius);

            VariableElement varLength = new VariableElement(
                m_feature,
                () => m_feature.m_idVarLength,
                GetNameOf((() => m_feature.BendLength)),
                1117,
                Resources.Strings.param_curling_flangeLength);
            // The first flange length is hidden for Loop and VariableRadiusLoop and shown for
            // every other type, including None.
            varLength.DoCheckVisibility = () => m_feature.CurlingType != SheetSolidCurlingType.Loop &&
                                                m_feature.CurlingType != SheetSolidCurlingType.VariableRadiusLoop;
            varLength.SetCategory(Resources.Strings.category_curling_bendingParameters);
            uiInfo.Add(varLength);

            // Shown only for VariableRadiusCurl and VariableRadiusLoop. For those two types it
            // decides whether the second radius appears.
            uiInfo.Add(
                BoolElement.Create<bool>(
                            m_feature,
                            () => m_feature.IsEqualRadius)
                            .SetLocalName(Resources.Strings.param_curling_equalRadius)
                            .SetIdCommand(SmCommandId.param_curling_equalRadius)
                            .SetCategory(Resources.Strings.category_curling_bendingParameters)
                            .SetVisibility(() => (m_feature.CurlingType == SheetSolidCurlingType.VariableRadiusCurl ||
                                                  m_feature.CurlingType == SheetSolidCurlingType.VariableRadiusLoop))
                            .Build());

            VariableElement varRadius2 = new VariableElement(
                m_feature,
                m_feature.Radius2,
                () => m_feature.m_idVarRadius2,
                GetNameOf((() => m_feature.Radius2.Length)),
                1119,
                Resources.Strings.param_curling_radius2);
            // Always shown for VariableRadiusWrap. For VariableRadiusCurl or VariableRadiusLoop it
            // is shown only when IsEqualRadius is off. For example, VariableRadiusLoop with
            // IsEqualRadius set hides it, while VariableRadiusWrap ignores the flag.
            varRadius2.DoCheckVisibility = () => m_feature.CurlingType == SheetSolidCurlingType.VariableRadiusWrap ||
                                                 (!m_feature.IsEqualRadius &&
                                                   (m_feature.CurlingType == SheetSolidCurlingType.VariableRadiusCurl ||
                                                    m_feature.CurlingType == SheetSolidCurlingType.VariableRadiusLoop));
            varRadius2.SetCategory(Resources.Strings.category_curling_bendingParameters);
            varRadius2.MinValue = 0.0002;
            uiInfo.Add(varRadius2);

            VariableElement varLength2 = new VariableElement(
                m_feature,
                () => m_feature.m_idVarLength2,
                GetNameOf((() => m_feature.BendLength2)),
                1118,
                Resources.Strings.param_curling_flangeLength2);
            // The second length shows for VariableRadiusCurl and VariableRadiusWrap but not for
            // VariableRadiusLoop, matching how the first length excludes the loop types.
            varLength2.DoCheckVisibility = () => m_feature.CurlingType == SheetSolidCurlingType.VariableRadiusCurl ||
                                                 m_feature.CurlingType == SheetSolidCurlingType.VariableRadiusWrap;
            varLength2.SetCategory(Resources.Strings.category_curling_bendingParameters);
            uiInfo.Add(varLength2);

            // Its category string is the same as its label, and the cutting angle below uses that
            // category too, so the two are grouped together.
            uiInfo.Add(
                BoolElement.Create<bool>(
                            m_feature,
                            () => m_feature.IsCuttingCorners)
                            .SetLocalName(Resources.Strings.param_curling_cuttingCorners)
                            .SetIdCommand(SmCommandId.param_curling_cuttingCorners)
                            .SetCategory(Resources.Strings.param_curling_cuttingCorners)
                            .Build());

            VariableElement varCuttingAngle = new VariableElement(
                m_feature,
                m_feature.CuttingAngle,
                () => m_feature.m_idVarCuttingAngle,
                GetNameOf((() => m_feature.CuttingAngle.Degree)),
                1114,
                Resources.Strings.param_curling_cuttingAngle);
            // The cutting angle appears only while IsCuttingCorners is set.
            varCuttingAngle.DoCheckVisibility = () => m_feature.IsCuttingCorners;
            varCuttingAngle.SetCategory(Resources.Strings.param_curling_cuttingCorners);
            varCuttingAngle.Tolerance = 5.729577951308232e-05;
            // The range stays just inside -90 to 90, so neither 90 nor -90 can be entered.
            varCuttingAngle.MinValue = -89.9999999;
            varCuttingAngle.MaxValue = 89.9999999;
            uiInfo.Add(varCuttingAngle);

            VariableElement varSweepingAngle = new VariableElement(
                m_feature,
                m_feature.SweepingAngle,
                () => m_feature.m_idVarSweepingAngle,
                GetNameOf((() => m_feature.SweepingAngle.Degree)),
                1115,
                Resources.Strings.param_curling_sweepingAngle);
            // The sweeping angle shows only for Loop and VariableRadiusLoop. It is capped at 360,
            // and no lower bound is set.
            varSweepingAngle.DoCheckVisibility = () => m_feature.CurlingType == SheetSolidCurlingType.Loop ||
                                                       m_feature.CurlingType == SheetSolidCurlingType.VariableRadiusLoop;
            varSweepingAngle.SetCategory(Resources.Strings.category_curling_bendingParameters);
            varSweepingAngle.Tolerance = 5.729577951308232e-05;
            varSweepingAngle.MaxValue = 360d;
            uiInfo.Add(varSweepingAngle);

            return uiInfo;
        }

        /// <summary>
        /// The fixed size is 365 by 480. Unlike the bend dialog, it passes true and eDefValueOrXAML
        /// instead of false and UseDefWidthHeight.
        /// </summary>
        public UserInterface.SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            return new UserInterface.SolidFeatureWindowViewModel(
                elementsBuilder,
                365.0,
                480.0,
                Resources.DialogStrings.title_curling,
                "SmCurlingDialog",
                "SM_Curling_HELP",
                string.Empty,
                true,
                UserInterface.SolidFeatureWindowViewModel.eWindowMinSize.eDefValueOrXAML
                );
        }
    }
}
