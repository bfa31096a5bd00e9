/*
 * Builds the property panel for a sheet corner-closing feature. The constructor wires a
 * corner-bend selector whose callback replaces the feature's edge list and then notifies the
 * dispatcher. CreateUIElements returns a new list of gap, flag, enum and selector elements bound
 * to that same feature. GetViewModel hands the caller's elements builder to the dialog view model
 * with this dialog's title, name and help key.
 */
using VelleVel.Selectors;
using VelleVel.UserInterface;
using Pelvira;
using Pelvira.Mc3D;
using System.Collections.Generic;
using System.Linq;

using Strings = VelleVel.Resources.Strings;

namespace VelleVel
{
    internal class SmCornerEditor : IEditor
    {
        readonly SmCorner m_feature;
        readonly CLIDispatcher m_cLIDispatcher;

        ISelector m_cornerBendSelector;

        public SmCornerEditor(SmCorner feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
        {
            m_feature = feature;
            m_cLIDispatcher = cLIDispatcher;

            // ToList copies the picked edges into a new list before storing it, so the feature
            // does not keep the selector's sequence object; the ?. skips the refresh when no
            // doUpdateVariableFromEditor handler is attached.
            m_cornerBendSelector = selectorFactory.CreateForCorner(m_feature.EdgeIDs, m_feature,
                                                                   colorGraphics, e => { m_feature.EdgeIDs = e.ToList(); m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke(); });
        }

        public IEnumerable<IUiElementInfo> CreateUIElements()
        {
            List<IUiElementInfo> elementList = new List<IUiElementInfo>();

            // This overload takes no value object, only the id lambda and the name of Gap, and the
            // element is placed in the bend-continuation category.
            var cornerProlong = new VariableElement(m_feature, () => m_feature.m_idVarGap,
                                                Pelvira.Util.GetNameOf(() => m_feature.Gap), Commands.Command_Corner_Gap, Strings.param_gap);
            cornerProlong.SetCategory(Strings.category_continuationOfBend);

            elementList.Add(cornerProlong);

            elementList.Add(BoolElement.Create(m_feature, () => m_feature.IsProlong)
                .SetLocalName(Strings.param_prologMiddle)
                .SetIdCommand(Commands.Command_Corner_IsProlong)
                .Build());

            // Visible only while CornerType is Overlap, so it follows the enum added just after
            // it.
            elementList.Add(BoolElement.Create(m_feature, () => m_feature.IsOverlapSide)
                .SetLocalName(Strings.param_overlapSide)
                .SetIdCommand(Commands.Command_Corner_IsOverlapSide)
                .SetVisibility(() => m_feature.CornerType == SheetSolidCloseCornerType.Overlap)
                .Build());

            elementList.Add(EnumElement.Create(m_feature, () => m_feature.CornerType)
                .SetLocalName(Strings.param_CloseCornerWayEnd)
                .SetIdCommand(Commands.Command_Corner_CornerType)
                .Build());

            elementList.Add(EnumElement.Create(m_feature, () => m_feature.BendsType)
                .SetLocalName(Strings.param_CloseBendsWayEnd)
                .SetIdCommand(Commands.Command_Corner_BendsType)
                .Build());

            // Uses the literal command id 10009 where the other elements take named Commands
            // constants.
            elementList.Add(SelectorElement.Create(m_cornerBendSelector, m_cLIDispatcher)
                .SetLocalName(Strings.selector_angleOfBend)
                .SetIdCommand(10009)
                .Build());

            return elementList;
        }

        public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
        {
            return new SolidFeatureWindowViewModel(elementsBuilder,
               300,
               340,
               VelleVel.Resources.DialogStrings.title_closingCorners,
               "SmCornerDialog",
               "SM_CORNER_HELP", "");
        }
    }
}
