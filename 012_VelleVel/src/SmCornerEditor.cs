/*
 * Builds the dialog for closing sheet-metal corners. The constructor creates a corner selector
 * seeded with the feature's edge IDs. Each selection replaces EdgeIDs with a fresh list and then
 * invokes the dispatcher's doUpdateVariableFromEditor handler, if one is attached.
 * CreateUIElements lists a gap variable, two flags, two closing-type enums and the selector. The
 * overlap-side flag appears only for the WeldOverlay corner type.
 */
using VelleVel.Selectors;
using VelleVel.Services.Validation;
using Pelvira.Mc3D;
using Pelvira.UserInterface;
using System.Collections.Generic;
using System.Linq;
using static Pelvira.Util;

namespace VelleVel
{
    internal class SmCornerEditor : IEditor
    {
        private readonly SmCorner m_feature;
        private readonly CLIDispatcher m_cLIDispatcher;
        private ISelector m_cornerBendSelector;

        public SmCornerEditor(SmCorner feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;

            m_cornerBendSelector = selectorFactory.CreateForCorner(m_feature.EdgeIDs, m_feature, colorGraphics, e =>
            {
                // The edges are stored before the notification, so the handler sees the updated
                // selection.
                m_feature.EdgeIDs = e.ToList();
                // The null-conditional call skips the notification when no handler is attached.
                m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke();
            });
        }

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            List<IUiElementInfo> uiInfo = new List<IUiElementInfo>();

            // This overload takes no sub-object and binds Gap on the feature directly, together
            // with its variable ID.
            VariableElement glueGapElem = new VariableElement(m_feature,
                () => m_feature.m_idVarGap,
                GetNameOf((() => m_feature.Gap)),
                1098, Resources.Strings.param_gap);
            glueGapElem.SetCategory(Resources.Strings.category_continuationOfBend);
            uiInfo.Add(glueGapElem);

            uiInfo.Add(
                BoolElement.Create<bool>(
                    m_feature,
                    () => m_feature.IsProlong)
                .SetLocalName(Resources.Strings.param_prologMiddle)
                .SetIdCommand(SmCommandId.param_prologMiddle)
                .Build());
            // The visibility lambda reads CornerType on each check, so switching the corner type
            // in the row below toggles this row.
            uiInfo.Add(
                BoolElement.Create<bool>(
                    m_feature,
                    () => m_feature.IsOverlapSide)
                .SetLocalName(Resources.Strings.param_overlapSide)
                .SetIdCommand(SmCommandId.param_overlapSide)
                .SetVisibility(() => m_feature.CornerType == SheetSolidCloseCornerType.WeldOverlay)
                .Build());

            uiInfo.Add(
                EnumElement.Create<SheetSolidCloseCornerType>(
                    m_feature,
                    () => m_feature.CornerType)
                .SetLocalName(Resources.Strings.param_CloseCornerWayEnd)
                .SetIdCommand(SmCommandId.param_CloseCornerWayEnd)
                .Build());
            // Uses the literal command ID 1014 rather than a named constant.
            uiInfo.Add(
                EnumElement.Create<SheetSolidCloseBendsType>(
                    m_feature,
                    () => m_feature.BendsType)
                .SetLocalName(Resources.Strings.param_CloseBendsWayEnd)
                .SetIdCommand(1014)
                .Build());

            uiInfo.Add(
                SelectorElement.Create(m_cornerBendSelector, m_cLIDispatcher)
                .SetLocalName(Resources.Strings.selector_angleOfBend)
                .SetIdCommand(SmCommandId.selector_angleOfBend)
                .Build());

            return uiInfo;
        }

        /// <summary>
        /// Uses the shorter six-argument constructor with a fixed size of 335 by 285.
        /// </summary>
        public UserInterface.SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            return new UserInterface.SolidFeatureWindowViewModel(
                elementsBuilder,
                335.0,
                285.0,
                Resources.DialogStrings.title_closingCorners,
                "SmCornerDialog",
                "SM_CORNER_HELP"
                );
        }
    }
}
