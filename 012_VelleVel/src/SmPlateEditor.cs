/*
 * Builds the plate dialog from a thickness-placement toggle, a variable-backed thickness and a
 * sketch selector. The selector is a ContourFaceSelector created directly rather than through a
 * factory. Its Select handler stores the chosen profile on the feature and then asks the
 * dispatcher to refresh variables.
 */
using VelleVel.Selectors;
using VelleVel.UserInterface;
using Pelvira;
using Pelvira.Mc3D;
using System;
using System.Collections.Generic;
using Resources = VelleVel.Resources;

namespace VelleVel
{
  class SmPlateEditor : IEditor
  {
    private readonly SmPlate m_feature;
    private readonly CLIDispatcher m_cLIDispatcher;
    private readonly ContourFaceSelector m_profileSelector;

    public SmPlateEditor(SmPlate feature, CLIDispatcher cLIDispatcher)
    {
      m_feature = feature;
      m_cLIDispatcher = cLIDispatcher;
      
      m_profileSelector = new ContourFaceSelector(m_feature.ProfileID, m_feature);
      m_profileSelector.Select += (_, e) =>
      {
        // The profile is stored before the refresh, so listeners read the new value.
        m_feature.ProfileID = e;
        m_cLIDispatcher.doUpdateVariableFromEditor?.Invoke();
      };
    }

    public IEnumerable<IUiElementInfo> CreateUIElements()
    {
      var elements = new List<IUiElementInfo>
      {
        BoolElement.Create(m_feature, () => m_feature.InThickness)
          .SetLocalName(Resources.Strings.param_inThickness)
          .SetIdCommand(VelleVel.CommandIDs.InThickness)
          .SetVisibility(() => ! m_feature.OnlySetThickness)
          .Build(),
      };

      VariableElement varElementLength = new VariableElement(m_feature,
        () => { return m_feature.m_idVarThickness; },
        Util.GetNameOf(() => m_feature.Thickness),
        VelleVel.CommandIDs.VariableThickness, Resources.Strings.param_thickness);
      // Thickness shows whenever OnlySetThickness is true, which is when the toggle is hidden, and
      // otherwise only while InThickness is off. With both flags false, the toggle and the
      // thickness both show, and turning InThickness on hides the thickness.
      varElementLength.DoCheckVisibility =
        () => !m_feature.InThickness || m_feature.OnlySetThickness;
      elements.Add(varElementLength);

      elements.Add(SelectorElement.Create(m_profileSelector, m_cLIDispatcher)
        .SetLocalName(Resources.Strings.selector_sketch)
        .SetIdCommand(VelleVel.CommandIDs.Sketch)
        .Build());

      return elements;
    }

    public SolidFeatureWindowViewModel GetViewModel(IElementsBuilder elementsBuilder)
    {
      return new SolidFeatureWindowViewModel(elementsBuilder, 300, 250,
        Resources.DialogStrings.title_plate,
        "SmPlateDialog", "SM_PLATE_HELP", String.Empty);
    }
  }
}
