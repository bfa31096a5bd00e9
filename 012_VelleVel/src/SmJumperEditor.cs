/*
 * Builds the dialog contents for a jumper feature: an edge selector, a coefficient, a jumper type,
 * four variable-backed sizes and two toggles. The selector callback replaces the feature's edge
 * list with a copy of the selection and then asks the dispatcher to refresh variables. Visibility
 * of the size fields is decided by delegates that read the feature's flags and JumpingType when
 * evaluated, so changing the type shows or hides fields without rebuilding the list.
 */
using VelleVel.Resources;
using VelleVel.Selectors;
using VelleVel.UserInterface;
using Pelvira;
using Pelvira.Mc3D;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace VelleVel
{
  class SmJumperEditor : IEditor
  {
    private readonly SmJumper m_feature;
    private readonly CLIDispatcher m_cLIDispatcher;
    private ISelector m_edgeSelector;

    public SmJumperEditor(SmJumper feature, CLIDispatcher cLIDispatcher, IColorGraphics colorGraphics, SelectorFactory selectorFactory)
    {
      m_feature = feature;
      m_cLIDispatcher = cLIDispatcher;
      m_edgeSelector = selectorFactory.CreateForJumper(
        m_feature, m_feature.EdgeIDs, colorGraphics,
        (e) => { m_feature.EdgeIDs = new List<McObjectId>(e);
          m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke();
        });
    }

    public IEnumerable<IUiElementInfo> CreateUIElements()
    {
      // These three elements are placed first through the collection initializer, so the selector
      // heads the dialog, followed by the coefficient and the type.
      var elements = new List<IUiElementInfo>
      {
        SelectorElement.Create(m_edgeSelector, m_cLIDispatcher)
          .SetLocalName(Strings.selector_edge)
          .SetIdCommand(CommandIDs.EdgeAsProfile)
          .Build(),
        NumberElement.Create(m_feature, () => m_feature.Coefficient)
          .SetLocalName(Strings.param_Coefficient)
          .SetTolerance(0.0001)
          .SetMaxValue(1.0)
          .SetIdCommand(CommandIDs.Coefficient)
          .Build(),
        EnumElement.Create(m_feature, () => m_feature.JumpingType)
          .SetLocalName(Strings.param_jumper_type)
          .SetPrefix("enum_jumperType_")
          .SetIdCommand(CommandIDs.TypeJumper)
          .Build()
      };

      // Length and radius each show only while the feature's ShowLength or ShowRadius flag is set.
      // Both accept values from 0.0002 up to 5e+07.
      var varElementLength = new VariableElement(m_feature,
        () => { return m_feature.m_idVarLength; },
        Util.GetNameOf(() => m_feature.Length),
        1121, Strings.param_jumper_length);
      varElementLength.DoCheckVisibility = () => m_feature.ShowLength;
      varElementLength.MinValue = 0.0002;
      varElementLength.MaxValue = 5e+07;
      elements.Add(varElementLength);

      var varElementRadius = new VariableElement(m_feature,
        () => { return m_feature.m_idVarRadius; },
        Util.GetNameOf(() => m_feature.Radius),
        1116, Strings.param_curling_radius);
      varElementRadius.DoCheckVisibility = () => m_feature.ShowRadius;
      varElementRadius.MinValue = 0.0002;
      varElementRadius.MaxValue = 5e+07;
      elements.Add(varElementRadius);

      var varElementWidth = new VariableElement(m_feature,
        () => { return m_feature.m_idVarWidth; },
        Util.GetNameOf(() => m_feature.Width),
        1122, Strings.param_jumper_width);
      // Width and shift apply only to the Arc and Straight jumper types, and any other type hides
      // both.
      varElementWidth.DoCheckVisibility = () =>
        m_feature.JumpingType == SheetSolidJumpingType.Arc ||
        m_feature.JumpingType == SheetSolidJumpingType.Straight;
      varElementWidth.MinValue = 0.0002;
      varElementWidth.MaxValue = 5e+07;
      elements.Add(varElementWidth);

      var varElementShift = new VariableElement(m_feature,
        () => { return m_feature.m_idVarShift; },
        Util.GetNameOf(() => m_feature.Shift),
        1123, Strings.param_jumper_shift);
      varElementShift.DoCheckVisibility = () =>
        m_feature.JumpingType == SheetSolidJumpingType.Arc ||
        m_feature.JumpingType == SheetSolidJumpingType.Straight;
      // Shift is bounded between 0 and 1, unlike the other sizes, which share the 0.0002 to 5e+07
      // range.
      varElementShift.MinValue = 0;
      varElementShift.MaxValue = 1;
      elements.Add(varElementShift);

      // Reversing direction is offered only for the Straight type. For example, Arc shows width
      // and shift but not this toggle.
      elements.Add(BoolElement.Create(m_feature, () => m_feature.IsReversedDirection)
        .SetLocalName(Strings.param_jumper_changeDirection)
        .SetIdCommand(SmCommandId.param_jumper_changeDirection)
        .SetVisibility(() => m_feature.JumpingType == SheetSolidJumpingType.Straight)
        .Build());

      // The merge toggle is hidden while IsDependentUnitedSolids is true.
      elements.Add(BoolElement.Create(m_feature, () => m_feature.UnitedSolids)
        .SetLocalName(Strings.param_jumper_merge)
        .SetIdCommand(SmCommandId.param_jumper_merge)
        .SetVisibility(() => !m_feature.IsDependentUnitedSolids)
        .Build());

      return elements;
    }

    public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
    {
      return new SolidFeatureWindowViewModel(elementsBuilder, 320, 800,
        DialogStrings.title_jumper, "SmJumperDialog", "SM_Jumper_HELP", string.Empty, true);
    }
  }
}
